/*
 * Shows a fixed dialog for editing the CD/DVD file permissions of a SecurityPolicyFormatter, with
 * the checkboxes handled by an embedded FileTypePermissionsControl switched into CD/DVD mode.
 * LoadFromFormatter copies four flags from the formatter into that control, and ApplyToFormatter
 * first checks whether any of them differ and then writes them back. The read flag is kept in the
 * removable-storage file-type control actions, while the write and read-alert flags are kept in
 * the removable-storage shadowing actions. The burning-format flag is a separate boolean security
 * property. One of the Localize overloads must be called to give the caption and buttons their
 * display text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.UI;

using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.HelpTopics;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// CdDvdPermissionsForm is a dialog box for File Type Control CD/DVD permissions.
	/// </summary>
	public class CdDvdPermissionsForm : Form
	{
		/// <summary>
		/// Resource keys looked up by Localize; each constant's value is the same as its name.
		/// </summary>
		public abstract class Strings
		{
			public const string CdDvdPermissionsForm_Text = "CdDvdPermissionsForm_Text";
			public const string CdDvdPermissionsForm_OK = "CdDvdPermissionsForm_OK";
			public const string CdDvdPermissionsForm_Cancel = "CdDvdPermissionsForm_Cancel";
		}

		/// <summary>
		/// Stays null until one of the Localize overloads runs.
		/// </summary>
		private ResourceManager _resourceManager;
		private GridBagLayout _mainGridBagLayout;
		private LayoutXPButton _okButton;
		private LayoutXPButton _cancelButton;
        private HelpButton _helpButton;
		private Panel _bottomPlaceHolder;
		private FileTypePermissionsControl _fileTypePermissionsControl;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// C'tor
		/// </summary>
		public CdDvdPermissionsForm()
		{
			InitializeComponent();
			// Must come after InitializeComponent, which sets IsCDDVD to false; in the other order
			// the control would be left in its non-CD/DVD mode.
			_fileTypePermissionsControl.IsCDDVD = true;
            _helpButton.HelpTopic = CommonControls.Base;
		}

		/// <summary>
		/// Localize Dialog and help controls
		/// </summary>
		/// <remarks>
		/// Use this method if you are hosting under another dialog (this dialog will not inherit its resources by default).
		/// </remarks>
		public void Localize(ResourceManager resourceMgr)
		{
			_resourceManager = resourceMgr;
			Font = LocalizationUtils.NormalFont;
			Text = LocalizationUtils.GetString(_resourceManager, Strings.CdDvdPermissionsForm_Text);
			_cancelButton.Text = LocalizationUtils.GetString(_resourceManager, Strings.CdDvdPermissionsForm_Cancel);
			_okButton.Text = LocalizationUtils.GetString(_resourceManager, Strings.CdDvdPermissionsForm_OK);
			// Runs after the captions are assigned, so both buttons get the width needed by the
			// longer localized text.
			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { _cancelButton, _okButton });
		}

		/// <summary>
		/// Localize Dialog and help controls, using the EMS Strings
		/// </summary>
		/// <remarks>
		/// Use this method if you are not hosting under another dialog.
		/// </remarks>
		public void Localize()
		{
			// Opens the resource set named after this assembly plus ".Strings", for example
			// "MyAssembly.Strings" for an assembly named MyAssembly.
			Localize(LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
		}

		/// <summary>
		/// Uses the same getter and shadow-flag pairs that _CdDvdChanged compares against, so the
		/// load and change-detection rules stay in step.
		/// </summary>
		public void LoadFromFormatter(SecurityPolicyFormatter policyFormatter)
		{
			ApplyToWrite = _GetFileWrite(policyFormatter, true);
			ApplyToRead = _GetFileRead(policyFormatter, false);
			ApplyToReadLogAlertShadow = _GetFileRead(policyFormatter, true);
			BlockUnsupported = _GetBlockUnsupported(policyFormatter);
		}

		/// <returns>True if policy has changed</returns>
		public bool ApplyToFormatter(SecurityPolicyFormatter policyFormatter)
		{
			// Must run before the two setters below; once they have run, the formatter already
			// holds the control's values and the comparison could no longer detect a change.
			bool policyChanged = _CdDvdChanged(policyFormatter);

			_SetFilePermissions(policyFormatter);
			_SetBlockUnsupported(policyFormatter);

			return policyChanged;
		}

		/// <summary>
		/// Determines whether file write operations are allowed.
		/// </summary>
		public bool ApplyToWrite
		{
			get { return _fileTypePermissionsControl.ApplyToWrite; }
			set { _fileTypePermissionsControl.ApplyToWrite = value; }
		}

		/// <summary>
		/// Determines whether file read operations are allowed.
		/// </summary>
		public bool ApplyToRead
		{
			get { return _fileTypePermissionsControl.ApplyToRead; }
			set { _fileTypePermissionsControl.ApplyToRead = value; }
		}

		/// <summary>
		/// Determines whether an alert should be created when file read operations occur.
		/// </summary>
		public bool ApplyToReadLogAlertShadow
		{
			get { return _fileTypePermissionsControl.ApplyToReadLogAlertShadow; }
			set { _fileTypePermissionsControl.ApplyToReadLogAlertShadow = value; }
		}

		/// <summary>
		/// Determines whether the device blocks all unsupported burning formats
		/// </summary>
		public bool BlockUnsupported
		{
			get { return _fileTypePermissionsControl.BlockUnsupportedBurningFormats; }
			set { _fileTypePermissionsControl.BlockUnsupportedBurningFormats = value; }
		}

		/// <summary>
		/// Dialog background color.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// Keeps the embedded permissions control the same color as the dialog around it.
				_fileTypePermissionsControl.BackColor = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Grid layout: row 0 is the permissions control spanning all four columns. Row 1 holds the
		/// help button, a horizontally filling spacer with weight 1 that pushes OK and Cancel to
		/// the right edge, then OK, then Cancel. The write log-alert option is hidden and the
		/// burning-format option is shown.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CdDvdPermissionsForm));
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
            // 
            // _okButton
            // 
            this._mainGridBagLayout.SetConstraints(this._okButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.HGap = 15;
            this._okButton.Location = new System.Drawing.Point(418, 305);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(88, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "_okButton";
            this._okButton.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // _cancelButton
            // 
            this._mainGridBagLayout.SetConstraints(this._cancelButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.HGap = 15;
            this._cancelButton.Location = new System.Drawing.Point(511, 305);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(110, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.Text = "_cancelButton";
            this._cancelButton.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // _helpButton
            // 
            this._mainGridBagLayout.SetConstraints(this._helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._helpButton.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
            this._helpButton.Location = new System.Drawing.Point(5, 304);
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
            this._bottomPlaceHolder.Location = new System.Drawing.Point(31, 314);
            this._mainGridBagLayout.SetMinimumSize(this._bottomPlaceHolder, new System.Drawing.Size(200, 5));
            this._bottomPlaceHolder.Name = "_bottomPlaceHolder";
            this._mainGridBagLayout.SetPreferredSize(this._bottomPlaceHolder, new System.Drawing.Size(200, 5));
            this._bottomPlaceHolder.Size = new System.Drawing.Size(387, 5);
            this._bottomPlaceHolder.TabIndex = 4;
            // 
            // _fileTypePermissionsControl
            // 
            this._fileTypePermissionsControl.ApplyToRead = false;
            this._fileTypePermissionsControl.ApplyToReadLogAlertShadow = false;
            this._fileTypePermissionsControl.ApplyToWrite = false;
            this._fileTypePermissionsControl.ApplyToWriteLogAlertShadow = false;
            this._fileTypePermissionsControl.BlockUnsupportedBurningFormats = false;
            this._mainGridBagLayout.SetConstraints(this._fileTypePermissionsControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._fileTypePermissionsControl.IsCDDVD = false;
            this._fileTypePermissionsControl.Location = new System.Drawing.Point(5, 5);
            this._mainGridBagLayout.SetMinimumSize(this._fileTypePermissionsControl, new System.Drawing.Size(416, 280));
            this._fileTypePermissionsControl.Name = "_fileTypePermissionsControl";
            this._mainGridBagLayout.SetPreferredSize(this._fileTypePermissionsControl, new System.Drawing.Size(416, 280));
            this._fileTypePermissionsControl.ShowApplyToWriteLogAlertShadow = false;
            this._fileTypePermissionsControl.ShowBlockUnsupportedBurningFormats = true;
            this._fileTypePermissionsControl.Size = new System.Drawing.Size(616, 294);
            this._fileTypePermissionsControl.TabIndex = 0;
            // 
            // CdDvdPermissionsForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(626, 335);
            this.Controls.Add(this._fileTypePermissionsControl);
            this.Controls.Add(this._bottomPlaceHolder);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CdDvdPermissionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CdDvdPermissionsForm";
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// True when any of the four control values differs from the value currently stored in the
		/// formatter, read through the same getters LoadFromFormatter uses.
		/// </summary>
		private bool _CdDvdChanged(SecurityPolicyFormatter policyFormatter)
		{
			return
				_fileTypePermissionsControl.ApplyToRead != _GetFileRead(policyFormatter, false) ||
				_fileTypePermissionsControl.ApplyToWrite != _GetFileWrite(policyFormatter, true) ||
				_fileTypePermissionsControl.ApplyToReadLogAlertShadow != _GetFileRead(policyFormatter, true) ||
				_fileTypePermissionsControl.BlockUnsupportedBurningFormats != _GetBlockUnsupported(policyFormatter);
		}

		private bool _GetFileRead(SecurityPolicyFormatter policyFormatter, bool shadow)
		{
			FileTypeControlActions actions = FileTypeControlActions.None;

			if (shadow)
				actions = policyFormatter.GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.RemovableStorage);
			else
				actions = policyFormatter.GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.RemovableStorage);

            // Tests the bit with value 1, while _GetFileWrite tests the bit with value 2; for
            // example, actions with integer value 3 give true from both.
            return ((int)actions & 1) != 0;
		}

		private bool _GetFileWrite(SecurityPolicyFormatter policyFormatter, bool shadow)
		{
			FileTypeControlActions actions = FileTypeControlActions.None;

			if (shadow)
				actions = policyFormatter.GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.RemovableStorage);
			else
				actions = policyFormatter.GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.RemovableStorage);

			return ((int)actions & 2) != 0;
		}

		private void _SetFilePermissions(SecurityPolicyFormatter policyFormatter)
		{
			// Starts from the stored actions so that every bit other than Read keeps its current
			// value.
			FileTypeControlActions actions = policyFormatter.GetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.RemovableStorage);

			if (_fileTypePermissionsControl.ApplyToRead)
				actions |= FileTypeControlActions.Read;
			else
				actions &= ~FileTypeControlActions.Read;

			policyFormatter.SetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.RemovableStorage, actions);

			// The write and read-alert flags are merged into the shadowing action set, not into
			// the control-action set written above.
			actions = policyFormatter.GetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.RemovableStorage);

			if (_fileTypePermissionsControl.ApplyToWrite)
				actions |= FileTypeControlActions.Write;
			else
				actions &= ~FileTypeControlActions.Write;

			if (_fileTypePermissionsControl.ApplyToReadLogAlertShadow)
				actions |= FileTypeControlActions.Read;
			else
				actions &= ~FileTypeControlActions.Read;

			policyFormatter.SetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.RemovableStorage, actions);
		}

        private bool _GetBlockUnsupported(SecurityPolicyFormatter policyFormatter)
        {
            // Expects the property to hold a BooleanPropertyValue, because Value is read directly
            // from the result of the cast.
            BooleanPropertyValue value =
                policyFormatter.GetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.BlockUnsupportedBurningFormats) as BooleanPropertyValue;

            return value.Value;
        }

        private void _SetBlockUnsupported(SecurityPolicyFormatter policyFormatter)
        {
            // Replaces the property with a new value object built from the checkbox state, whether
            // or not that state changed.
            policyFormatter.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.BlockUnsupportedBurningFormats,
                new BooleanPropertyValue(_fileTypePermissionsControl.BlockUnsupportedBurningFormats));
        }
	}
}
