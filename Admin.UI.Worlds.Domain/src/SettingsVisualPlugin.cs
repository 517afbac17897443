/*
 * Shows the settings policy names as two plain string columns of the main domain grid and as
 * properties in the item grid. The constructor reads the localized component name and registers
 * both column keys, and AddMainGridColumns then adds them with no viewer or formatter.
 * AddInfoGridItems acts only for the "Products" component and, unlike the Protector plugin, makes
 * no served-feature check.
 */
using System.Resources;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils.Platform;
using Xceed.Grid;

namespace Caltavex
{
    class SettingsVisualPlugin : BasicVisualPlugin
    {
        private readonly string componentName_;

        public SettingsVisualPlugin( DomainGrid.IsServedWithFeature isServedCallback )
            : base( isServedCallback )
        {
            componentName_ = LocalizationUtils.GetString( resourceManager_, Strings.COMPONENT_NAME );

            AddMainGridColumn_( "SettingsEffectivePolicyName" );
            AddMainGridColumn_( "SettingsMachinePolicyName" );
        }

        public override void AddMainGridColumns( GridControl grid, ColumnsConfig config )
        {
            AddColumn_( grid, config, "SettingsEffectivePolicyName", typeof( string ), null, null, null );
            AddColumn_( grid, config, "SettingsMachinePolicyName", typeof( string ), null, null, null );
        }

        public override void AddInfoGridItems( Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid grid, string components, DataRow row )
        {
            if ( components != "Products" )
            {
                return;
            }

            // Each name becomes a row only when its cell holds a value, so a host with neither
            // gets no settings rows.
            if ( !IsNullOrEmpty_( row, "SettingsEffectivePolicyName" ) )
            {
                // The row title is the MainGridColumns entry for the same key, so it relies on the
                // constructor having registered that key.
                grid.Add( MainGridColumns[ "SettingsEffectivePolicyName" ], row.Cells[ "SettingsEffectivePolicyName" ].Value.ToString(), componentName_ );
            }

            if ( !IsNullOrEmpty_( row, "SettingsMachinePolicyName" ) )
            {
                grid.Add( MainGridColumns[ "SettingsMachinePolicyName" ], row.Cells[ "SettingsMachinePolicyName" ].Value.ToString(), componentName_);
            }
        }

        #region Strings container

        private static class Strings
        {
            public const string COMPONENT_NAME = "ComponentNames_Settings";
        }

        #endregion
    }
}
