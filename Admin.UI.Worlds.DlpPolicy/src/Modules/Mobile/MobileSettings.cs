/*
 * A policy property tab that shows and edits the mobile section of a DLP policy. The host first
 * sets Context, which supplies the resource manager and the policy, and sets Editable, then calls
 * Initialize. Initialize localizes the captions, reads the mobile body's settings into the
 * authorization combo box and the device-limit check box, and subscribes to the check box's
 * changes. User edits raise SettingsChanged. Save copies the control values back into the same
 * settings object and writes the body back to the policy with its version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile
{
    public class MobileSettings : UserControl, IPolicyPropertyTab
    {
        /// <summary>
        /// Kept only as given; only the Context setter reads it, to pull out the resource manager
        /// and the policy.
        /// </summary>
        Dictionary<PolicyPropertiesContextItems, object> context_;
        Caltavex.Common.Policy.DlpPolicy dlpPolicy_;
        ResourceManager resourceManager_;
        /// <summary>
        /// Null until Initialize runs, and the selection handler checks for that. Afterwards it is
        /// the very object taken from the body, so SetSettings_ changes it in place.
        /// </summary>
        MobilePolicySettings settings_;
        IDictionary<MobileAuthorizationMethod, string> localizedAuthorizationText_;
        /// <summary>
        /// Null until Localize_ runs, so TabName has no text before Initialize.
        /// </summary>
        string title_;
        bool editable_;

        /// <summary>
        /// Builds the controls only; the tab needs Context, Editable and Initialize before it shows
        /// real data.
        /// </summary>
        public MobileSettings()
        {
            InitializeComponent();
        }

        #region IPolicyPropertyTab members

        public Control TabObject
        {
            get { return this; }
        }

        public string TabName
        {
            get { return title_; }
        }

        /// <summary>
        /// Always true, so this tab never blocks a save.
        /// </summary>
        public bool BeforeSave()
        {
            return true;
        }

        /// <summary>
        /// SetSettings_ runs first so settings_ holds the current control values before it is put
        /// into the body that is saved.
        /// </summary>
        public void Save()
        {
            SetSettings_();

            // The body is fetched again with the same key as in Initialize. The cast throws
            // InvalidCastException if the policy holds a different body type under that key.
            MobilePolicyBody newBody = (MobilePolicyBody) dlpPolicy_.GetBody("$$$mobile");

            newBody.Settings = settings_;
            dlpPolicy_.SetBody(newBody, MobilePolicyBody.Version);
        }

        public void SaveCompleted()
        {
        }

        /// <summary>
        /// Context and Editable must be set before this runs, because it reads dlpPolicy_,
        /// resourceManager_ and editable_.
        /// </summary>
        public void Initialize()
        {
            // Localize_ must come before the selection below: it adds the two combo items that
            // SetAuthorizationComboBox_ searches, and it fills localizedAuthorizationText_, which
            // the selection-changed handler reads.
            Localize_(resourceManager_);

            MobilePolicyBody body = (MobilePolicyBody) dlpPolicy_.GetBody("$$$mobile");

            // A reference, not a copy: SetSettings_ later writes into this object.
            settings_ = body.Settings;

            // Raises SelectedValueChanged, which sets the explanation label. settings_ is already
            // set and matches the choice, so no SettingsChanged is raised. For example, a stored
            // Manual selects item 0, and 0 equals the stored value.
            SetAuthorizationComboBox_(settings_.AuthorizationMethod);

            cbUserLimit_.Checked = settings_.UseMultipleDeviceLimit;
            // The control works in long values, while the saved value comes back from
            // cbUserLimit_.Value.
            cbUserLimit_.Value = (long)settings_.MultipleDeviceLimit;

            // With Editable false, both input controls stay read-only for the user, but Save still
            // writes their values.
            cbAuthorizationMethod_.Enabled = editable_;
            cbUserLimit_.Enabled = editable_;
            // The up-down follows the check box here and again in CheckBoxChanged_ on every
            // change.
            cbUserLimit_.EnableUpDown = cbUserLimit_.Checked;

            // Subscribing after the values are set keeps the initial Checked assignment from
            // raising SettingsChanged. Each further Initialize call adds one more subscription.
            cbUserLimit_.Changed += new LayoutCheckBoxWithUpDownControl.ChangedEventHandler(CheckBoxChanged_);
        }

        public event EventHandler SettingsChanged;

        public Dictionary<PolicyPropertiesContextItems, object> Context
        {
            set
            {
                context_ = value;
                // The indexer throws KeyNotFoundException if either key is missing, and "as"
                // yields null for a value of the wrong type.
                resourceManager_ = context_[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;
                dlpPolicy_ = context_[PolicyPropertiesContextItems.DlpPolicy] as Common.Policy.DlpPolicy;
            }
        }

        public void Activated()
        {
        }

        public string HelpTopic
        {
            get
            {
                return HelpTopics.PolicyWorld.MobilePolicy.MobileSettings;
            }   
        }

        public bool Editable
        {
            set
            {
                editable_ = value;
            }
        }

        /// <summary>
        /// Always false for this tab.
        /// </summary>
        public bool IsForceAllowed
        {
            get
            {
                return false;
            }
        }

        #endregion       

        
        #region Private Methods

        /// <summary>
        /// Runs on any change to the check box or the number and always reports SettingsChanged,
        /// even if the new values equal the saved ones.
        /// </summary>
        void CheckBoxChanged_(object sender, EventArgs e)
        {
            cbUserLimit_.EnableUpDown = cbUserLimit_.Checked;
            OnSettingsChanged_();
        }

        void Localize_(ResourceManager resourceManager)
        {
            title_ = LocalizationUtils.GetString(resourceManager, Strings.Title);

            lblAuthorization_.Caption = LocalizationUtils.GetString(resourceManager, Strings.AuthorizationSection);
            lblAuthorizationMethod_.Text = LocalizationUtils.GetString(resourceManager, Strings.AuthorizationMethod);
            lblAuthorizationNote_.Text = LocalizationUtils.GetString(resourceManager, Strings.AuthorizationNote);

            // The second column holds the integer that is cast back to MobileAuthorizationMethod
            // on selection and on save, so 0 and 1 must match the Manual and Automatic enum
            // values.
            cbAuthorizationMethod_.Items.Add(new object[] { LocalizationUtils.GetString(resourceManager, MobileAuthorizationMethod.Manual), 0 });
            cbAuthorizationMethod_.Items.Add(new object[] { LocalizationUtils.GetString(resourceManager, MobileAuthorizationMethod.Automatic), 1 });

            SetLocalizedAuthorizationText_(resourceManager);

            lblSecuritySettings_.Caption = LocalizationUtils.GetString(resourceManager, Strings.SecuritySetttingsSection);
            cbUserLimit_.Prefix = LocalizationUtils.GetString(resourceManager, Strings.UserLimitPrefix);
            cbUserLimit_.Suffix = LocalizationUtils.GetString(resourceManager, Strings.UserLimitSuffix);
            cbUserLimit_.Note = LocalizationUtils.GetString(resourceManager, Strings.UserLimitNote);
        }

        void SetLocalizedAuthorizationText_(ResourceManager resourceManager)
        {
            // A new dictionary each time keeps Add from throwing on duplicate keys if the strings
            // are loaded again.
            localizedAuthorizationText_ = new Dictionary<MobileAuthorizationMethod, string>();
            localizedAuthorizationText_.Add(MobileAuthorizationMethod.Automatic, LocalizationUtils.GetString(resourceManager, Strings.AutomaticAuthorizationText));
            localizedAuthorizationText_.Add(MobileAuthorizationMethod.Manual, LocalizationUtils.GetString(resourceManager, Strings.ManualAuthorizationText));
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        void OnSettingsChanged_()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Matching compares the boxed int in the "Value" column with the enum cast to int, so both
        /// sides must be int for Equals to succeed. If no item matches, the current selection stays
        /// as it is.
        /// </summary>
        void SetAuthorizationComboBox_(MobileAuthorizationMethod mobileAuthorizationMethod)
        {
            foreach (Xceed.Editors.ComboBoxItem item in cbAuthorizationMethod_.Items)
            {
                if (item["Value"].Equals((int)mobileAuthorizationMethod))
                {
                    cbAuthorizationMethod_.SelectedItem = item;
                }
            }
        }

        void SetSettings_()
        {
            // Reverses the mapping in Localize_: the stored integer becomes the enum value again.
            settings_.AuthorizationMethod = (MobileAuthorizationMethod)cbAuthorizationMethod_.SelectedItem["Value"];
            settings_.UseMultipleDeviceLimit = cbUserLimit_.Checked;
            // The designer bounds this value to 1 through 99.
            settings_.MultipleDeviceLimit = cbUserLimit_.Value;
        }

        #endregion

        #region Private event handlers
        
        void cbAuthorizationMethod__SelectedValueChanged(object sender, EventArgs e)
        {
            // The designer wires this handler, so it can fire before Initialize. The null check on
            // settings_ then keeps it from raising SettingsChanged.
            MobileAuthorizationMethod mobileAuthorizationMethod = (MobileAuthorizationMethod)cbAuthorizationMethod_.SelectedItem["Value"];
            
            // Only Automatic and Manual have entries, so any other stored value throws
            // KeyNotFoundException here.
            lblAuthorizationText_.Text = localizedAuthorizationText_[mobileAuthorizationMethod];

            // Compares with settings_, which changes only on Save. For example, if Manual (0) is
            // stored and the user picks Automatic (1), 1 differs from 0, so SettingsChanged is
            // raised; picking Manual again raises nothing.
            if (settings_ != null && mobileAuthorizationMethod != settings_.AuthorizationMethod)
            {
                OnSettingsChanged_();
            }
        }

        #endregion

        #region LocalizedStrings

        /// <summary>
        /// Every member is passed to LocalizationUtils.GetString in Localize_ or
        /// SetLocalizedAuthorizationText_.
        /// </summary>
        enum Strings
        {
            Title,
            AuthorizationSection,
            SecuritySetttingsSection,
            AuthorizationMethod,
            AutomaticAuthorizationText,
            ManualAuthorizationText,
            UserLimitPrefix,
            UserLimitSuffix,
            UserLimitNote,
            AuthorizationNote
        }

        #endregion

        /// <summary>
        /// Disposes the designer container, which holds gblMain_; base.Dispose handles the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Owner of designer components such as gblMain_; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel lblSecuritySettings_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblEnrolementNote_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblEnrolementExplanation_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cbAuthorizationMethod_;
        private Xceed.Editors.WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAuthorizationMethod_;
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel lblAuthorization_;
        private System.Windows.Forms.Panel pnlBottom;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBoxWithUpDownControl cbUserLimit_;
        private System.Windows.Forms.Panel panel1;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblAuthorizationNote_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAuthorizationText_;

        /// <summary>
        /// Lays out a grid-bag form. The combo box has a visible "Name" column and a zero-width int
        /// "Value" column, and only Name is displayed through DisplayFormat. cbUserLimit_ is
        /// limited to 1 through 99. Placeholder captions stay until Localize_ replaces them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblSecuritySettings_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.lblEnrolementNote_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.lblEnrolementExplanation_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.cbAuthorizationMethod_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.lblAuthorizationMethod_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblAuthorization_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.cbUserLimit_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBoxWithUpDownControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblAuthorizationNote_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.lblAuthorizationText_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAuthorizationMethod_)).BeginInit();
            this.cbAuthorizationMethod_.SuspendLayout();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            this.gblMain_.SetConstraints(this.lblSecuritySettings_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblSecuritySettings_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.lblSecuritySettings_.Caption = "lblSecuritySettings_";
            this.lblSecuritySettings_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSecuritySettings_.ForeColor = System.Drawing.Color.White;
            this.lblSecuritySettings_.IsMostLeftLabel = false;
            this.lblSecuritySettings_.Location = new System.Drawing.Point(0, 97);
            this.lblSecuritySettings_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.lblSecuritySettings_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.gblMain_.SetMinimumSize(this.lblSecuritySettings_, new System.Drawing.Size(50, 20));
            this.lblSecuritySettings_.Name = "lblSecuritySettings_";
            this.lblSecuritySettings_.NorthLineVisible = true;
            this.gblMain_.SetPreferredSize(this.lblSecuritySettings_, new System.Drawing.Size(50, 20));
            this.lblSecuritySettings_.Size = new System.Drawing.Size(628, 20);
            this.lblSecuritySettings_.SouthLineVisible = true;
            this.lblSecuritySettings_.TabIndex = 10;
            this.lblSecuritySettings_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.gblMain_.SetConstraints(this.pnlBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 4, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottom.Location = new System.Drawing.Point(0, 169);
            this.gblMain_.SetMinimumSize(this.pnlBottom, new System.Drawing.Size(628, 246));
            this.pnlBottom.Name = "pnlBottom";
            this.gblMain_.SetPreferredSize(this.pnlBottom, new System.Drawing.Size(628, 246));
            this.pnlBottom.Size = new System.Drawing.Size(628, 241);
            this.pnlBottom.TabIndex = 13;
            this.gblMain_.SetConstraints(this.lblEnrolementNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblEnrolementNote_.Location = new System.Drawing.Point(0, 100);
            this.gblMain_.SetMinimumSize(this.lblEnrolementNote_, new System.Drawing.Size(256, 14));
            this.lblEnrolementNote_.Name = "lblEnrolementNote_";
            this.gblMain_.SetPreferredSize(this.lblEnrolementNote_, new System.Drawing.Size(256, 14));
            this.lblEnrolementNote_.Size = new System.Drawing.Size(628, 14);
            this.lblEnrolementNote_.TabIndex = 7;
            this.gblMain_.SetConstraints(this.lblEnrolementExplanation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblEnrolementExplanation_.Location = new System.Drawing.Point(0, 54);
            this.lblEnrolementExplanation_.Name = "lblEnrolementExplanation_";
            this.lblEnrolementExplanation_.Size = new System.Drawing.Size(256, 14);
            this.lblEnrolementExplanation_.TabIndex = 3;
            this.cbAuthorizationMethod_.AllowFreeText = false;
            this.cbAuthorizationMethod_.AutoSize = true;
            this.cbAuthorizationMethod_.AutosizeColumn = 0;
            this.cbAuthorizationMethod_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Name", typeof(string), 50, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Value", typeof(int), 0, -1, Xceed.Editors.ColumnSortDirection.None, false)});
            this.gblMain_.SetConstraints(this.cbAuthorizationMethod_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.cbAuthorizationMethod_.Controls.Add(this.dropDownButton1);
            this.cbAuthorizationMethod_.DisplayFormat = "%Name%";
            this.cbAuthorizationMethod_.DropDownButton = this.dropDownButton1;
            this.cbAuthorizationMethod_.DropDownControl.TabIndex = 0;
            this.cbAuthorizationMethod_.DropDownResizable = false;
            this.cbAuthorizationMethod_.Location = new System.Drawing.Point(125, 30);
            this.cbAuthorizationMethod_.Name = "cbAuthorizationMethod_";
            this.cbAuthorizationMethod_.Size = new System.Drawing.Size(216, 20);
            this.cbAuthorizationMethod_.TabIndex = 2;
            this.cbAuthorizationMethod_.TextBoxArea.HideCaret = true;
            this.cbAuthorizationMethod_.TextBoxArea.Name = "";
            this.cbAuthorizationMethod_.TextBoxArea.ReadOnly = true;
            this.cbAuthorizationMethod_.TextBoxArea.TabIndex = 0;
            this.cbAuthorizationMethod_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.cbAuthorizationMethod_.SelectedValueChanged += new System.EventHandler(this.cbAuthorizationMethod__SelectedValueChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.DropDown, Xceed.Editors.ButtonImageType.DropDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(197, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            this.gblMain_.SetConstraints(this.lblAuthorizationMethod_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblAuthorizationMethod_.AutoSize = true;
            this.lblAuthorizationMethod_.Location = new System.Drawing.Point(0, 33);
            this.lblAuthorizationMethod_.Name = "lblAuthorizationMethod_";
            this.lblAuthorizationMethod_.Size = new System.Drawing.Size(120, 13);
            this.lblAuthorizationMethod_.TabIndex = 1;
            this.lblAuthorizationMethod_.Text = "lblAuthorizationMethod_";
            this.gblMain_.SetConstraints(this.lblAuthorization_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.lblAuthorization_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.lblAuthorization_.Caption = "lblAuthorization_";
            this.lblAuthorization_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuthorization_.ForeColor = System.Drawing.Color.White;
            this.lblAuthorization_.IsMostLeftLabel = false;
            this.lblAuthorization_.Location = new System.Drawing.Point(0, 0);
            this.lblAuthorization_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.lblAuthorization_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.gblMain_.SetMinimumSize(this.lblAuthorization_, new System.Drawing.Size(50, 20));
            this.lblAuthorization_.Name = "lblAuthorization_";
            this.lblAuthorization_.NorthLineVisible = true;
            this.gblMain_.SetPreferredSize(this.lblAuthorization_, new System.Drawing.Size(50, 20));
            this.lblAuthorization_.Size = new System.Drawing.Size(628, 20);
            this.lblAuthorization_.SouthLineVisible = true;
            this.lblAuthorization_.TabIndex = 0;
            this.lblAuthorization_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbUserLimit_.Checked = false;
            this.gblMain_.SetConstraints(this.cbUserLimit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.cbUserLimit_.Location = new System.Drawing.Point(0, 122);
            this.cbUserLimit_.MaxValue = ((long)(99));
            this.gblMain_.SetMinimumSize(this.cbUserLimit_, new System.Drawing.Size(135, 42));
            this.cbUserLimit_.MinValue = ((long)(1));
            this.cbUserLimit_.Name = "cbUserLimit_";
            this.cbUserLimit_.Note = "layoutLabel1";
            this.gblMain_.SetPreferredSize(this.cbUserLimit_, new System.Drawing.Size(135, 42));
            this.cbUserLimit_.Prefix = "prefix";
            this.cbUserLimit_.Size = new System.Drawing.Size(628, 42);
            this.cbUserLimit_.Suffix = "suffix";
            this.cbUserLimit_.TabIndex = 14;
            this.cbUserLimit_.Value = ((long)(1));
            this.gblMain_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(341, 32);
            this.gblMain_.SetMinimumSize(this.panel1, new System.Drawing.Size(269, 15));
            this.panel1.Name = "panel1";
            this.gblMain_.SetPreferredSize(this.panel1, new System.Drawing.Size(269, 15));
            this.panel1.Size = new System.Drawing.Size(287, 15);
            this.panel1.TabIndex = 15;
            this.gblMain_.SetConstraints(this.lblAuthorizationNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.lblAuthorizationNote_.Location = new System.Drawing.Point(0, 73);
            this.gblMain_.SetMinimumSize(this.lblAuthorizationNote_, new System.Drawing.Size(256, 14));
            this.lblAuthorizationNote_.Name = "lblAuthorizationNote_";
            this.gblMain_.SetPreferredSize(this.lblAuthorizationNote_, new System.Drawing.Size(256, 14));
            this.lblAuthorizationNote_.Size = new System.Drawing.Size(628, 14);
            this.lblAuthorizationNote_.TabIndex = 17;
            this.lblAuthorizationText_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblAuthorizationText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.lblAuthorizationText_.Location = new System.Drawing.Point(0, 55);
            this.lblAuthorizationText_.Name = "lblAuthorizationText_";
            this.lblAuthorizationText_.Size = new System.Drawing.Size(105, 13);
            this.lblAuthorizationText_.TabIndex = 16;
            this.lblAuthorizationText_.Text = "lblAuthorizationText_";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.lblAuthorizationNote_);
            this.Controls.Add(this.lblAuthorizationText_);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cbUserLimit_);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.lblSecuritySettings_);
            this.Controls.Add(this.lblEnrolementNote_);
            this.Controls.Add(this.lblEnrolementExplanation_);
            this.Controls.Add(this.cbAuthorizationMethod_);
            this.Controls.Add(this.lblAuthorizationMethod_);
            this.Controls.Add(this.lblAuthorization_);
            this.Name = "MobileSettings";
            this.Size = new System.Drawing.Size(628, 410);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAuthorizationMethod_)).EndInit();
            this.cbAuthorizationMethod_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
