/*
 * Edits the Read and Write permissions of the external-hard-drives device group in a fixed-size
 * dialog, for two separate action sets: file-type control and file shadowing. The caller fills
 * four checkbox flags from a SecurityPolicyFormatter with LoadFromFormatter, shows the form, then
 * calls ApplyToFormatter. ApplyToFormatter compares the flags with the policy and then writes them
 * back. _GetFileRead and _GetFileWrite map each flag to one bit of one set, and
 * _SetFilePermissions writes both sets back. Localize replaces the placeholder captions from a
 * resource manager.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using Qios.DevSuite.Components;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Dialog for the read and write flags of file-type control and file shadowing on the
	/// ExternalHardDrives group. The policy is only touched through LoadFromFormatter and
	/// ApplyToFormatter.
	/// </summary>
	public class ExternalHardDrivesPermissions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds resource keys, not display text; Localize passes them to GetString to fetch the
		/// localized strings.
		/// </summary>
		public abstract class Strings
		{
			public const string ExternalHardDrivesPermissionsForm_Text = "ExternalHD_Permissions";
			public const string ExternalHardDrivesPermissionsForm_OK = "ExternalHardDrives_OK";
			public const string ExternalHardDrivesPermissionsForm_Cancel = "ExternalHardDrives_Cancel";
		}

		

		//localization stuff
		private ResourceManager _resourceManager;
		
		/// <summary>
		/// Puts the file-type control in row 0 across four columns, and the help button, spacer, OK
		/// and Cancel in row 1, columns 0 to 3, as set by the constraints in InitializeComponent.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _okButton;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _cancelButton;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _helpButton;
		/// <summary>
		/// This empty panel sits in row 1, column 1, with a horizontal weight of 1, so it takes up
		/// the spare width and pushes OK and Cancel to the right edge.
		/// </summary>
		private System.Windows.Forms.Panel _bottomPlaceHolder;
		/// <summary>
		/// Holds the four flags that the dialog edits; every read and write of the policy goes
		/// through this control's properties.
		/// </summary>
		private FileTypePermissionsControl _fileTypePermissionsControl;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExternalHardDrivesPermissions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Force the form in it's default size - 626, 287 on any DPI settings
			this.AutoScaleMode = AutoScaleMode.None;
            
			// This is set after InitializeComponent because _helpButton is created there; before
			// that call the field is still null.
			_helpButton.HelpTopic = Caltavex.UI.Common.HelpTopics.CommonControls.Base;
		}

		/// <summary>
		/// Must run before the form is shown, otherwise the title and buttons keep their designer
		/// placeholder texts.
		/// </summary>
		public void Localize(ResourceManager resourceMgr)
		{
			_resourceManager = resourceMgr;

			// In Windows Forms, child controls that do not set their own Font take on the form's
			// font.
			this.Font = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;

			this.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager,Strings.ExternalHardDrivesPermissionsForm_Text);

			_cancelButton.Text	= Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, Strings.ExternalHardDrivesPermissionsForm_Cancel);
			_okButton.Text		= Caltavex.Utils.Resources.LocalizationUtils.GetString(_resourceManager, Strings.ExternalHardDrivesPermissionsForm_OK);

			// Runs after both captions are set so the widths fit the localized texts.
			LayoutXPButton.SetButtonsWidthToMax(_cancelButton,_okButton);
		}

		public void Localize()
		{
			// Resource base name is the executing assembly's name plus ".Strings".
			this.Localize(Caltavex.Utils.Resources.LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name+".Strings"));
		}

		/// <summary>
		/// Each flag reflects only the Read or Write bit of its action set; other bits are not
		/// shown in the dialog.
		/// </summary>
		public void LoadFromFormatter(SecurityPolicyFormatter policyFormatter)
		{
            // The file-type control set feeds the two plain flags; each helper call reads the
            // action set from the formatter again.
            _fileTypePermissionsControl.ApplyToWrite       = _GetFileWrite(policyFormatter,false);
            _fileTypePermissionsControl.ApplyToRead        = _GetFileRead(policyFormatter,false);

            // Passing shadow = true reads the shadowing set for the two LogAlertShadow flags.
            _fileTypePermissionsControl.ApplyToReadLogAlertShadow   = _GetFileRead(policyFormatter,true);
            _fileTypePermissionsControl.ApplyToWriteLogAlertShadow  = _GetFileWrite(policyFormatter,true);
		}

		/// <summary>
		/// Returns true if any of the four flags differed from the policy when called; the policy
		/// is written in either case.
		/// </summary>
		public bool ApplyToFormatter(SecurityPolicyFormatter policyFormatter)
		{
            // Must run before _SetFilePermissions; afterwards the policy matches the control and
            // this would always be false.
            bool res = _PermissionsChanged(policyFormatter);
            // Writes even when nothing changed; the result only reports whether any of the four
            // flags differed.
            _SetFilePermissions(policyFormatter);

            return res;
		}

        /// <summary>
        /// These properties change only the child control; the policy is updated by
        /// ApplyToFormatter.
        /// </summary>
        public bool ApplyToWrite
        {
            // A pass-through to the child control, so the value shown is the value used.
            get{return _fileTypePermissionsControl.ApplyToWrite;}
            set{_fileTypePermissionsControl.ApplyToWrite = value;}
        }
        
        public bool ApplyToRead
        {
            get{return _fileTypePermissionsControl.ApplyToRead;}
            set{_fileTypePermissionsControl.ApplyToRead = value;}
        }

        public bool ApplyToWriteLogAlertShadow
        {
            get{return _fileTypePermissionsControl.ApplyToWriteLogAlertShadow;}
            set{_fileTypePermissionsControl.ApplyToWriteLogAlertShadow = value;}
        }

        public bool ApplyToReadLogAlertShadow
        {
            get{return _fileTypePermissionsControl.ApplyToReadLogAlertShadow;}
            set{_fileTypePermissionsControl.ApplyToReadLogAlertShadow = value;}
        }

        public override Color BackColor 
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                // Keeps the embedded control's background matching the form.
                _fileTypePermissionsControl.BackColor = value;
            }
        }
	


        #region Overrides

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The grid-bag layout is built with this container, so disposing the container also
            // disposes the layout.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            // The base Form disposes the child controls held in its Controls collection.
            base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExternalHardDrivesPermissions));
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._okButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._cancelButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._helpButton = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._bottomPlaceHolder = new System.Windows.Forms.Panel();
            this._fileTypePermissionsControl = new Caltavex.UI.Common.Controls.SecurityPolicy.FileTypePermissionsControl();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.BottomMargin = 5;
            this._mainGridBagLayout.ContainerControl = this;
            this._mainGridBagLayout.HorzFarMargin = 5;
            this._mainGridBagLayout.HorzNearMargin = 5;
            this._mainGridBagLayout.TopMargin = 5;
            this._mainGridBagLayout.SetConstraints(this._okButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.HGap = 15;
            this._okButton.Location = new System.Drawing.Point(418, 257);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(88, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "_okButton";
            this._okButton.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // _cancelButton
            // 
            this._mainGridBagLayout.SetConstraints(this._cancelButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.HGap = 15;
            this._cancelButton.Location = new System.Drawing.Point(511, 257);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(110, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.Text = "_cancelButton";
            this._cancelButton.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // _helpButton
            // 
            this._mainGridBagLayout.SetConstraints(this._helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._helpButton.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
            this._helpButton.Location = new System.Drawing.Point(5, 256);
            this._mainGridBagLayout.SetMinimumSize(this._helpButton, new System.Drawing.Size(26, 26));
            this._helpButton.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
            this._helpButton.Name = "_helpButton";
            this._helpButton.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
            this._mainGridBagLayout.SetPreferredSize(this._helpButton, new System.Drawing.Size(26, 26));
            this._helpButton.Pressed = false;
            this._helpButton.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
            this._helpButton.Size = new System.Drawing.Size(26, 26);
            this._helpButton.TabIndex = 3;
            // 
            // _bottomPlaceHolder
            // 
            this._mainGridBagLayout.SetConstraints(this._bottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._bottomPlaceHolder.Location = new System.Drawing.Point(31, 266);
            this._mainGridBagLayout.SetMinimumSize(this._bottomPlaceHolder, new System.Drawing.Size(200, 5));
            this._bottomPlaceHolder.Name = "_bottomPlaceHolder";
            this._mainGridBagLayout.SetPreferredSize(this._bottomPlaceHolder, new System.Drawing.Size(200, 5));
            this._bottomPlaceHolder.Size = new System.Drawing.Size(387, 5);
            this._bottomPlaceHolder.TabIndex = 3;
            // 
            // _fileTypePermissionsControl
            // 
            this._fileTypePermissionsControl.ApplyToRead = false;
            this._fileTypePermissionsControl.ApplyToReadLogAlertShadow = false;
            this._fileTypePermissionsControl.ApplyToWrite = false;
            this._fileTypePermissionsControl.ApplyToWriteLogAlertShadow = false;
            this._fileTypePermissionsControl.BlockUnsupportedBurningFormats = false;
            this._mainGridBagLayout.SetConstraints(this._fileTypePermissionsControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._fileTypePermissionsControl.IsCDDVD = false;
            this._fileTypePermissionsControl.Location = new System.Drawing.Point(5, 5);
            this._mainGridBagLayout.SetMinimumSize(this._fileTypePermissionsControl, new System.Drawing.Size(416, 280));
            this._fileTypePermissionsControl.Name = "_fileTypePermissionsControl";
            this._mainGridBagLayout.SetPreferredSize(this._fileTypePermissionsControl, new System.Drawing.Size(416, 280));
            this._fileTypePermissionsControl.ShowApplyToWriteLogAlertShadow = true;
            this._fileTypePermissionsControl.ShowBlockUnsupportedBurningFormats = false;
            this._fileTypePermissionsControl.Size = new System.Drawing.Size(616, 246);
            this._fileTypePermissionsControl.TabIndex = 0;
            // 
            // ExternalHardDrivesPermissions
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(626, 287);
            this.Controls.Add(this._fileTypePermissionsControl);
            this.Controls.Add(this._bottomPlaceHolder);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExternalHardDrivesPermissions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ExternalHardDrivesPermissions";
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// The || chain stops at the first mismatch. Example: the stored file-type set holds only
        /// Read and both plain flags are on. The first test is equal, the second differs, so it
        /// returns true without reading the shadowing set.
        /// </summary>
        private bool _PermissionsChanged(SecurityPolicyFormatter policyFormatter)
        {
            return (_fileTypePermissionsControl.ApplyToRead != _GetFileRead(policyFormatter,false))||
                (_fileTypePermissionsControl.ApplyToWrite != _GetFileWrite(policyFormatter,false))||
                (_fileTypePermissionsControl.ApplyToWriteLogAlertShadow != _GetFileWrite(policyFormatter,true))||
                (_fileTypePermissionsControl.ApplyToReadLogAlertShadow  != _GetFileRead(policyFormatter,true));
        }

		/// <summary>
		/// shadow selects the shadowing action set, otherwise the file-type control set; the None
		/// start value is always overwritten.
		/// </summary>
		private bool _GetFileRead(SecurityPolicyFormatter policyFormatter,bool shadow)
		{
            FileTypeControlActions fileACtions = FileTypeControlActions.None;
            if (shadow)
            {
                fileACtions= policyFormatter.GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.ExternalHardDrives);
            }
            else
            {
                fileACtions= policyFormatter.GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.ExternalHardDrives);
            }

			// Tests only the Read bit, whatever else is stored. Example: Read|Write gives true;
			// Write alone gives false.
			return ((fileACtions  & FileTypeControlActions.Read)!=0);
		}

		/// <summary>
		/// Mirrors _GetFileRead: the same choice of set through shadow, but it tests the Write bit.
		/// </summary>
		private bool _GetFileWrite(SecurityPolicyFormatter policyFormatter,bool shadow)
		{
            FileTypeControlActions fileACtions = FileTypeControlActions.None;
            if (shadow)
            {
                fileACtions= policyFormatter.GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.ExternalHardDrives);
            }
            else
            {
                fileACtions= policyFormatter.GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.ExternalHardDrives);
            }
 			// Example: Write|Read gives true; Read alone gives false.
 			return ((fileACtions  & FileTypeControlActions.Write)!=0);
		}

		/// <summary>
		/// Read-modify-write: only the Read and Write bits are replaced, so other flags already
		/// stored for the group survive. Example: stored Read plus another flag, with ApplyToWrite
		/// on and ApplyToRead off, gives Write plus that flag.
		/// </summary>
		private void _SetFilePermissions(SecurityPolicyFormatter policyFormatter)
		{
            FileTypeControlActions fileActions= policyFormatter.GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.ExternalHardDrives);

            // Each flag either sets its bit with |= or clears it with &= ~, so the result does not
            // depend on the stored bit. Example: stored Write with ApplyToWrite off leaves Write
            // cleared.
            if (_fileTypePermissionsControl.ApplyToWrite)
            {
                fileActions  |= FileTypeControlActions.Write;
            }
            else
            {
                fileActions &= ~FileTypeControlActions.Write;
            }

            if (_fileTypePermissionsControl.ApplyToRead)
            {
                fileActions  |= FileTypeControlActions.Read;
            }
            else
            {
                fileActions &= ~FileTypeControlActions.Read;
            }

            // The file-type set is saved here, before the shadowing set is read; the two sets are
            // stored through separate calls.
            policyFormatter.SetFileTypeControlActionOfStorageDevicesActivity(
                BuiltinStorageDeviceGroups.ExternalHardDrives,
                fileActions);

            // Shadowing actions are a separate set, updated the same way after the file-type
            // control set is saved.
            FileTypeControlActions shadowFileActions= policyFormatter.GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.ExternalHardDrives);

            // Uses the same set-or-clear pattern, driven by the LogAlertShadow flags.
            if (_fileTypePermissionsControl.ApplyToWriteLogAlertShadow)
            {
                shadowFileActions  |= FileTypeControlActions.Write;
            }
            else
            {
                shadowFileActions &= ~FileTypeControlActions.Write;
            }

            if (_fileTypePermissionsControl.ApplyToReadLogAlertShadow)
            {
                shadowFileActions  |= FileTypeControlActions.Read;
            }
            else
            {
                shadowFileActions &= ~FileTypeControlActions.Read;
            }

            // Saves the shadowing set; any bits other than Read and Write come through unchanged
            // from the value read above.
            policyFormatter.SetFileShadowingActionsOfStorageDevices(
                BuiltinStorageDeviceGroups.ExternalHardDrives,
                shadowFileActions);

		}

        
	}
}
