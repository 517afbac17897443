/*
 * Shows a keys-backup group box that holds an explanatory label and a backup button. A border
 * layout centres the group box in the control, and a grid bag layout places the label and button
 * inside it. The constructor builds the controls, opens the string resource, and then swaps the
 * designer text for localized strings. A settings manager can be assigned through a property.
 */
#region Using

using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Syncfusion.Windows.Forms.Tools;

#endregion

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	public class KeysBackupControl : System.Windows.Forms.UserControl
	{
		System.Resources.ResourceManager _resourceManager;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox _groupBox;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelKeysBackup;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonBackupNow;

		private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
		private System.ComponentModel.IContainer components;

		ISettingsManager _settingsManager;
		/// <summary>
		/// Write-only: callers can assign the manager but cannot read it back.
		/// </summary>
		public ISettingsManager SettingsManager
		{
			set
			{
				_settingsManager = value;
			}
		}

		public KeysBackupControl()
		{  
            // Creates the child controls; _Localize writes their text, so this has to run first.
            InitializeComponent();

			ControlUtils.ReduceFlickering(this);
			// Must be opened before _Localize, which reads every displayed string from this
			// resource.
			_resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
			_Localize();
		}

		private void _Localize()
		{
			// Set on the control so that child controls inheriting its font show the localized
			// text in the normal font.
			Font = LocalizationUtils.NormalFont;

            // Replaces the designer placeholder text.
            _groupBox.Text = LocalizationUtils.GetString(_resourceManager, "KeysBackup");

            // Turned off before the text is set, so the label keeps the size the grid bag layout
            // gives it rather than growing to fit the localized text.
            _labelKeysBackup.AutoSize = false;
            _labelKeysBackup.Text = LocalizationUtils.GetString(_resourceManager, "KeysBackupControl_LabelText");

            // The button is AutoSize, so it resizes to fit the localized caption.
            _buttonBackupNow.Text = LocalizationUtils.GetString(_resourceManager, "BackupNow");
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns both layout managers created in InitializeComponent, so
				// disposing it releases them.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// In the grid bag, the label sits in column 0 with weight 1 and takes any spare width. The
		/// button sits in column 1 with weight 0 and keeps its own size.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._groupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this._buttonBackupNow = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._labelKeysBackup = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this._groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this._groupBox;
            // 
            // _groupBox
            // 
            this._groupBox.Controls.Add(this._buttonBackupNow);
            this._groupBox.Controls.Add(this._labelKeysBackup);
            this._groupBox.Location = new System.Drawing.Point(0, 0);
            this._groupBox.MinimumSize = new System.Drawing.Size(520, 72);
            this._groupBox.Name = "_groupBox";
            this.borderLayout1.SetPosition(this._groupBox, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this._groupBox.PreferredSize = new System.Drawing.Size(520, 72);
            this._groupBox.Size = new System.Drawing.Size(520, 72);
            this._groupBox.TabIndex = 0;
            this._groupBox.TabStop = false;
            this._groupBox.Text = "layoutGroupBox1";
            // 
            // _buttonBackupNow
            // 
            this._buttonBackupNow.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._buttonBackupNow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 20, 10, 0), 0, 0, false));
            this._buttonBackupNow.HGap = 15;
            this._buttonBackupNow.Location = new System.Drawing.Point(406, 20);
            this._buttonBackupNow.Name = "_buttonBackupNow";
            this._buttonBackupNow.Size = new System.Drawing.Size(104, 23);
            this._buttonBackupNow.TabIndex = 1;
            this._buttonBackupNow.Text = "Backup Now...";
            this._buttonBackupNow.UIStyle = Xceed.UI.UIStyle.StandardBlue;
            // 
            // _labelKeysBackup
            // 
            this.gridBagLayout1.SetConstraints(this._labelKeysBackup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 20, 0, 10), 0, 0, false));
            this._labelKeysBackup.Location = new System.Drawing.Point(10, 20);
            this.gridBagLayout1.SetMinimumSize(this._labelKeysBackup, new System.Drawing.Size(855, 16));
            this._labelKeysBackup.Name = "_labelKeysBackup";
            this.gridBagLayout1.SetPreferredSize(this._labelKeysBackup, new System.Drawing.Size(855, 16));
            this._labelKeysBackup.Size = new System.Drawing.Size(855, 16);
            this._labelKeysBackup.TabIndex = 0;
            this._labelKeysBackup.Text = "It is highly important to backup the system encryption keys at least once.\\nIf yo" +
                "u haven\'t performed keys backup during installation, make sure to do it as soon" +
                " as possible.";
            // 
            // borderLayout1
            // 
            this.borderLayout1.ContainerControl = this;
            this.borderLayout1.HGap = 0;
            this.borderLayout1.VGap = 0;
            // 
            // KeysBackupControl
            // 
            this.Controls.Add(this._groupBox);
            this.Name = "KeysBackupControl";
            this.Size = new System.Drawing.Size(520, 72);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this._groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
            this.ResumeLayout(false);

		}

	
	}
}
