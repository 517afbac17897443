/*
 * Adds Protector policy columns to the main domain grid and policy rows to the item properties
 * grid. The constructor reads the localized component name and registers three column keys with
 * the base class. AddMainGridColumns adds five columns, including two localized last-update
 * columns. AddInfoGridItems adds rows only for the "Products" component and only for hosts that
 * the served-with-feature callback accepts for Protector. Dispose releases the policy grid images
 * before the base class cleans up.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Resources;
using Xceed.Grid;

namespace Caltavex
{
    class ProtectorVisualPlugin : BasicVisualPlugin
    {
        /// <summary>
        /// Localized component name, read once in the constructor and passed as the third argument
        /// of every grid.Add call in AddInfoGridItems.
        /// </summary>
        private readonly string componentName_;

        public ProtectorVisualPlugin( DomainGrid.IsServedWithFeature isServedCallback )
            : base( isServedCallback )
        {
            componentName_ = LocalizationUtils.GetString( resourceManager_, Strings.COMPONENT_NAME );

            InitGridColumns_();
        }

        public override void AddMainGridColumns( GridControl grid, ColumnsConfig config )
        {
            IFormatProvider formattingProvider = new DistinguishedNameFormatter();

            // One viewer instance is shared by both last-update columns, and one formatter by the
            // three name and type columns.
            LocalizedTimeCellViewer timeViewer = new LocalizedTimeCellViewer();
            AddColumn_( grid, config, "EffectivePolicyName", typeof( String ), null, null, formattingProvider );
            AddColumn_( grid, config, "EffectivePolicyType", typeof( Int32 ), policyGridImages_, null, formattingProvider );
            // The last-update columns use the overload that takes an explicit localized title and
            // a width of 120.
            AddColumn_( grid, config, "EffectivePolicyLastUpdate", LocalizationUtils.GetString( resourceManager_, Strings.COLUMNS_EFFECTIVE_POLICY_LAST_UPDATED ), typeof( String ), timeViewer, null, null, 120 );
            // Added as String, matching its details value that is shown through ToString, so the
            // grid column type and the row text agree.
            AddColumn_( grid, config, "UpdatedMachinePolicyName", typeof( String ), null, null, formattingProvider );
            AddColumn_( grid, config, "UpdatedMachinePolicyLastUpdate", LocalizationUtils.GetString( resourceManager_, Strings.COLUMNS_MACHINE_POLICY_LAST_UPDATED ), typeof( String ), timeViewer, null, null, 120 );
        }

        public override void AddInfoGridItems( Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid grid, string components, DataRow row )
        {
            if ( components != "Products" )
            {
                return;
            }

            // Host name and hardware type come from the row, so a host the callback rejects gets
            // no Protector rows at all.
            if (!isServedCallback_(row.Cells["HostName"].Value.ToString(), Convert.ToInt32(row.Cells["HardwareType"].Value), Caltavex.Common.ApplicationFeatures.Protector))
            {
                return;
            }

            // With a type present, the row gets the image chosen by SetEffectivePolicyInfo_ from
            // the cast type; this branch reads EffectivePolicyName without checking it, so it
            // relies on the name being set whenever the type is.
            if ( !IsNullOrEmpty_( row, "EffectivePolicyType" ) )
            {
                grid.Add( LocalizationUtils.GetString( resourceManager_, Strings.EFFECTIVE_POLICY_TITLE ), row.Cells["EffectivePolicyName"].Value.ToString(), componentName_, SetEffectivePolicyInfo_( (DisplayPolicyType)row.Cells["EffectivePolicyType"].Value ) );
            }
            else
            {
                // Without a type, the Effective Policy row is still added, with the name or an
                // empty string and no image, so past both checks this title always appears.
                grid.Add( LocalizationUtils.GetString( resourceManager_, Strings.EFFECTIVE_POLICY_TITLE ), IsNullOrEmpty_( row, "EffectivePolicyName" ) ? string.Empty : row.Cells[ "EffectivePolicyName" ].Value.ToString(), componentName_ );
            }

            if (!IsNullOrEmpty_(row, "UpdatedMachinePolicyName"))
            {
                // The machine policy row always uses the first image of policyTypeImages_, a
                // different list from the one given to the type column.
                grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.MACHINE_POLICY_TITLE), row.Cells["UpdatedMachinePolicyName"].Value.ToString(), componentName_, policyTypeImages_.Images[0]);
            }
            else
            {
                grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.MACHINE_POLICY_TITLE), string.Empty, componentName_);
            }
        }

        /// <summary>
        /// Registers the three policy column keys with the base class before any grid is built; the
        /// two last-update columns are not registered here.
        /// </summary>
        private void InitGridColumns_()
        {
            AddMainGridColumn_( "EffectivePolicyName" );
            AddMainGridColumn_( "EffectivePolicyType" );
            AddMainGridColumn_( "UpdatedMachinePolicyName" );
        }

        public override void Dispose()
        {
            // Released before base.Dispose so the images are freed while this plugin is still
            // intact.
            policyGridImages_.Dispose();

            base.Dispose();
        }

        #region Strings container

        /// <summary>
        /// Resource keys looked up through resourceManager_; being abstract, the container is never
        /// instantiated.
        /// </summary>
        private abstract class Strings
        {
            public const string COMPONENT_NAME = "ComponentNames_Protector";
            public const string MACHINE_POLICY_TITLE = "ClientWorld_machinePolicyTitle";
            public const string EFFECTIVE_POLICY_TITLE = "ClientWorld_effectivePolicyTitle";
            public const string COLUMNS_EFFECTIVE_POLICY_LAST_UPDATED = "ClientWorld_mainGrid_Columns_EffectivePolicyLastUpdated";
            public const string COLUMNS_MACHINE_POLICY_LAST_UPDATED = "ClientWorld_mainGrid_Columns_MachinePolicyLastUpdated";
        }

        #endregion
    }
}
