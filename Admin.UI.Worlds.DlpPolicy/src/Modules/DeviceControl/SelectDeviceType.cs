/*
 * A small modal form that asks the user to pick one of three device group types and reports the
 * choice as a GroupTypes value. InitializeComponent builds the controls, and Localize replaces
 * their designer captions with resource strings. The Load handler sets the icon and gives the OK
 * and Cancel buttons equal widths. Callers can hide the Media option through ShowMedia before
 * showing the form.
 */
using System;
using System.Windows.Forms;
using Caltavex.Common;
using static Caltavex.Common.Policy.CustomGroup;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
    public partial class SelectDeviceType : Form
    {
        #region Strings

        /// <summary>
        /// Holds the resource keys that Localize looks up. Declaring it abstract keeps the holder
        /// from being instantiated.
        /// </summary>
        private abstract class Strings
        {
            public const string SelectionDeviceType_BtnNext = "SelectionDeviceType_BtnNext";
            public const string SelectionDeviceType_BtnCancel = "SelectionDeviceType_BtnCancel";

            public const string SelectionDeviceType_RbtnDeviceModel = "SelectionDeviceType_RbtnDeviceModel";
            public const string SelectionDeviceType_RbtnDistinctDevice = "SelectionDeviceType_RbtnDistinctDevice";
            public const string SelectionDeviceType_RbtnMedia = "SelectionDeviceType_RbtnMedia";

            public const string SelectionDeviceType_FormCaption = "SelectionDeviceType_FormCaption";
        }

        #endregion Strings

        #region ctors

        public SelectDeviceType()
        {
            InitializeComponent();
        }

        #endregion ctors

        #region Localization

        /// <summary>
        /// Call this after construction and before showing the form; until then, the controls keep
        /// their hard-coded English captions.
        /// </summary>
        public void Localize(System.Resources.ResourceManager resourceManager)
        {
            this.rbtnDeviceModel_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.SelectionDeviceType_RbtnDeviceModel);
            this.rbtnDistinctDevice_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.SelectionDeviceType_RbtnDistinctDevice);
            this.rbtnMedia_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.SelectionDeviceType_RbtnMedia);

            this.btnNext_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.SelectionDeviceType_BtnNext);
            this.btnCancel_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.SelectionDeviceType_BtnCancel);

            this.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.SelectionDeviceType_FormCaption);
        }

        #endregion Localization

        #region Public Properties

        /// <summary>
        /// The buttons are checked in the order DeviceModel, then DistinctDevice. Any other state,
        /// including none of them checked, yields Media. DeviceModel starts checked from the
        /// designer, so an unchanged dialog reports DeviceModel.
        /// </summary>
        public GroupTypes DeviceType
        {
            get
            {
                if (this.rbtnDeviceModel_.Checked)
                    return GroupTypes.DeviceModel;

                if (this.rbtnDistinctDevice_.Checked)
                    return GroupTypes.DistinctDevice;

                return GroupTypes.Media;
            }
        }

        /// <summary>
        /// Reads and writes the Media button's Visible property directly and changes nothing else.
        /// </summary>
        public bool ShowMedia
        {
            get
            {
                return rbtnMedia_.Visible;
            }
            set
            {
                rbtnMedia_.Visible = value;
            }
        }
        #endregion Public Properties

        #region Event handlers

        private void SelectDeviceType_Load(object sender, EventArgs e)
        {
            //Show Popup-Menu and Title-Icons
            this.Icon = ControlUtils.CompanyIcon;

            // Done at load time, after any Localize call has replaced the captions, so the widths
            // match the final text of both buttons.
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { this.btnNext_, this.btnCancel_ });
        }

        #endregion Event handlers
    }
}
