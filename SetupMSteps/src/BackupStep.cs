/*
 * A wizard step where the user picks a file path and password for backing up encryption keys, or
 * ticks a box to skip the backup. The three-argument constructor stores the destination, upgrade
 * and install-mode steps, then localizes the texts. Activate picks the intro text from the upgrade
 * and install modes and fills in a default path under the installation folder.
 * ValidateBeforeMovingNext checks the inputs, and BackupFilePath and BackupFilePassword give the
 * result to whoever reads this step.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex
{
	public class BackupStep : BaseStep
	{		
		#region private members

		// initialized: ctor params
		private DestinationStep		destStep_;
		/// <summary>
		/// Its UpgradeMode decides the intro text and the installation base path; for the
		/// old-product upgrade mode its InstallationDir is the base path.
		/// </summary>
		private IUpgrade			upgrade_;
		/// <summary>
		/// Its Result is compared with the Upgrade and Migration modes to pick the intro text.
		/// </summary>
		private InstallModeStep		installMode_;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label selectPathLbl_;
		private Xceed.Editors.WinTextBox pathTextBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton browseBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox backupGroupBox_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel passwordDescriptionLbl_;
		private System.Windows.Forms.Label passwordLbl_;
		private System.Windows.Forms.Label confirmLbl_;
		private Xceed.Editors.WinTextBox passwordTextBox_;
		private System.Windows.Forms.Label passwordRulesLbl_;
		private Xceed.Editors.WinTextBox confirmTextBox_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel backupLbl_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout2;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox dontBackupCheckBox_;

		#region Strings
		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString with the base class's
		/// resourceManager_.
		/// </summary>
		private abstract class Strings
		{
            public const string BackupStep_Title = "BackupStep_Title";
            public const string BackupStep_backupLbl = "BackupStep_backupLbl";
            public const string BackupStep_backupLbl_upgrade = "BackupStep_backupLbl_upgrade";
            public const string BackupStep_backupLbl_upgradeV3 = "BackupStep_backupLbl_upgradeV3";
            public const string BackupStep_dontBackupCheckBox = "BackupStep_dontBackupCheckBox";
			public const string BackupStep_backupGroupBox = "BackupStep_backupGroupBox";
			public const string BackupStep_selectPathLbl = "BackupStep_selectPathLbl";
            public const string BackupStep_browseBtn = "BackupStep_browseBtn";
            public const string BackupStep_passwordDescriptionLbl = "BackupStep_passwordDescriptionLbl";
            public const string BackupStep_passwordLbl = "BackupStep_passwordLbl";
            public const string BackupStep_confirmLbl = "BackupStep_confirmLbl";
            public const string BackupStep_passwordRulesLbl = "BackupStep_passwordRulesLbl";
			public const string BackupStep_confirmPasswordMessageBox = "BackupStep_confirmPasswordMessageBox";
			public const string BackupStep_invalidBackupPathMessageBox = "BackupStep_invalidBackupPathMessageBox";
			public const string BackupStep_enterInformationMessageBox = "BackupStep_enterInformationMessageBox";
			public const string BackupStep_errorMsg_title = "BackupStep_errorMsg_title";
		}        
		#endregion

		#endregion
		
		#region Properties
		/// <summary>
		/// Empty when the skip box is ticked; otherwise the text box as typed, checked only by
		/// ValidateBeforeMovingNext.
		/// </summary>
		public string BackupFilePath
		{
			get 
			{
				if (dontBackupCheckBox_.Checked)
				{
					return "";
				}
				else
				{
					return pathTextBox_.Text;
				}

			}

		}

		/// <summary>
		/// Never returns an empty string: when the skip box is ticked or the password box is blank,
		/// the value falls through to "a".
		/// </summary>
		public string BackupFilePassword
		{
			get 
			{
				string password = "";
                if (dontBackupCheckBox_.Checked)
                {
                    password = "";
                }
                else
                {
                    password = passwordTextBox_.Text;
				}
                if (password == "")
                {
                    password = "a";
                }

                return password;
			}
		}

		#endregion

		#region Members INITIALIZATION
		/// <summary>
		/// Only builds the controls: upgrade_ and installMode_ stay null and nothing is localized,
		/// so Activate and Localize_ need the three-argument constructor.
		/// </summary>
		public BackupStep()
		{
			InitializeComponent();

		}


		/// <summary>
		/// ctor
		/// </summary>
		public BackupStep(DestinationStep destStep, IUpgrade upgrade, InstallModeStep installModeStep):this()
		{
            // The fields must be set before Localize_, which reads upgrade_ and installMode_.
            destStep_ = destStep;
			upgrade_ = upgrade;
			installMode_ = installModeStep;

            Localize_();
        }
		#endregion

		#region dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}				
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// The designer's default English texts are overwritten by Localize_. One GridBag layout
		/// places the intro label, skip box and group box on this control, and the other places the
		/// path, password and confirm rows inside the group box.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.selectPathLbl_ = new System.Windows.Forms.Label();
			this.pathTextBox_ = new Xceed.Editors.WinTextBox();
			this.browseBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.backupGroupBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
			this.passwordRulesLbl_ = new System.Windows.Forms.Label();
			this.confirmTextBox_ = new Xceed.Editors.WinTextBox();
			this.passwordTextBox_ = new Xceed.Editors.WinTextBox();
			this.confirmLbl_ = new System.Windows.Forms.Label();
			this.passwordLbl_ = new System.Windows.Forms.Label();
			this.passwordDescriptionLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.dontBackupCheckBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.backupLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pathTextBox_)).BeginInit();
			this.backupGroupBox_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.confirmTextBox_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.passwordTextBox_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).BeginInit();
			this.SuspendLayout();
			// 
			// selectPathLbl_
			// 
			this.selectPathLbl_.AutoSize = true;
			this.gridBagLayout2.SetConstraints(this.selectPathLbl_, new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
			this.selectPathLbl_.Location = new System.Drawing.Point(10, 25);
			this.selectPathLbl_.Name = "_selectPathLbl";
			this.selectPathLbl_.Size = new System.Drawing.Size(102, 13);
			this.selectPathLbl_.TabIndex = 0;
			this.selectPathLbl_.Text = "Path for backup file:";
			// 
			// pathTextBox_
			// 
			this.gridBagLayout2.SetConstraints(this.pathTextBox_, new GridBagConstraints(1, 0, 1, 1, 1, 0, AnchorTypes.West, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
			this.pathTextBox_.Controls.Add(this.pathTextBox_.TextBoxArea);
			this.pathTextBox_.DropDownButton = null;
			this.pathTextBox_.Location = new System.Drawing.Point(117, 20);
			this.gridBagLayout2.SetMinimumSize(this.pathTextBox_, new System.Drawing.Size(232, 20));
			this.pathTextBox_.Name = "_pathTextBox";
			this.gridBagLayout2.SetPreferredSize(this.pathTextBox_, new System.Drawing.Size(232, 20));
			this.pathTextBox_.Size = new System.Drawing.Size(274, 23);
			this.pathTextBox_.TabIndex = 1;
			this.pathTextBox_.TextBoxArea.Name = "";
			this.pathTextBox_.TextBoxArea.SelectOnFocus = true;
			this.pathTextBox_.TextBoxArea.TabIndex = 0;
			this.pathTextBox_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// browseBtn_
			// 
			this.browseBtn_.AutoSize = true;
			this.gridBagLayout2.SetConstraints(this.browseBtn_, new GridBagConstraints(2, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(5, 0, 0, 0), 0, 0, false));
			this.browseBtn_.HGap = 15;
			this.browseBtn_.Location = new System.Drawing.Point(396, 20);
			this.browseBtn_.Name = "_browseBtn";
			this.browseBtn_.Size = new System.Drawing.Size(84, 23);
			this.browseBtn_.TabIndex = 0;
			this.browseBtn_.Text = "Browse...";
			this.browseBtn_.UIStyle = Xceed.UI.UIStyle.System;
			this.browseBtn_.Click += new System.EventHandler(this.browseBtn_Click_);
			// 
			// backupGroupBox_
			// 
			this.gridBagLayout1.SetConstraints(this.backupGroupBox_, new GridBagConstraints(0, 2, 1, 1, 1, 1, AnchorTypes.Center, FillType.Both, new Insets(10, 5, 10, 10), 0, 0, false));
			this.backupGroupBox_.Controls.Add(this.passwordRulesLbl_);
			this.backupGroupBox_.Controls.Add(this.confirmTextBox_);
			this.backupGroupBox_.Controls.Add(this.passwordTextBox_);
			this.backupGroupBox_.Controls.Add(this.confirmLbl_);
			this.backupGroupBox_.Controls.Add(this.passwordLbl_);
			this.backupGroupBox_.Controls.Add(this.passwordDescriptionLbl_);
			this.backupGroupBox_.Controls.Add(this.selectPathLbl_);
			this.backupGroupBox_.Controls.Add(this.browseBtn_);
			this.backupGroupBox_.Controls.Add(this.pathTextBox_);
			this.backupGroupBox_.Location = new System.Drawing.Point(15, 110);
			this.backupGroupBox_.MinimumSize = new System.Drawing.Size(490, 229);
			this.gridBagLayout1.SetMinimumSize(this.backupGroupBox_, new System.Drawing.Size(490, 230));
			this.backupGroupBox_.Name = "_backupGroupBox";
			this.backupGroupBox_.PreferredSize = new System.Drawing.Size(490, 230);
			this.gridBagLayout1.SetPreferredSize(this.backupGroupBox_, new System.Drawing.Size(490, 230));
			this.backupGroupBox_.Size = new System.Drawing.Size(490, 230);
			this.backupGroupBox_.TabIndex = 1;
			this.backupGroupBox_.TabStop = false;
			this.backupGroupBox_.Text = "Backup keys";
			// 
			// passwordRulesLbl_
			// 
			this.gridBagLayout2.SetConstraints(this.passwordRulesLbl_, new GridBagConstraints(0, 4, 3, 1, 1, 1, AnchorTypes.West, FillType.Both, new Insets(0, 15, 0, 0), 0, 0, false));
			this.passwordRulesLbl_.Location = new System.Drawing.Point(10, 132);
			this.gridBagLayout2.SetMinimumSize(this.passwordRulesLbl_, new System.Drawing.Size(432, 32));
			this.passwordRulesLbl_.Name = "_passwordRulesLbl";
			this.gridBagLayout2.SetPreferredSize(this.passwordRulesLbl_, new System.Drawing.Size(432, 32));
			this.passwordRulesLbl_.Size = new System.Drawing.Size(470, 88);
			this.passwordRulesLbl_.TabIndex = 0;
			// 
			// confirmTextBox_
			// 
			this.gridBagLayout2.SetConstraints(this.confirmTextBox_, new GridBagConstraints(1, 3, 1, 1, 1, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			this.confirmTextBox_.Controls.Add(this.confirmTextBox_.TextBoxArea);
			this.confirmTextBox_.DropDownButton = null;
			this.confirmTextBox_.Location = new System.Drawing.Point(117, 97);
			this.confirmTextBox_.Name = "_confirmTextBox";
			this.confirmTextBox_.Size = new System.Drawing.Size(150, 20);
			this.confirmTextBox_.TabIndex = 3;
			this.confirmTextBox_.TabStop = true;
			this.confirmTextBox_.TextBoxArea.Name = "";
			this.confirmTextBox_.TextBoxArea.PasswordChar = '*';
			this.confirmTextBox_.TextBoxArea.SelectOnFocus = true;
			this.confirmTextBox_.TextBoxArea.TabIndex = 0;
			this.confirmTextBox_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// passwordTextBox_
			// 
			this.gridBagLayout2.SetConstraints(this.passwordTextBox_, new GridBagConstraints(1, 2, 1, 1, 1, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 5), 0, 0, false));
			this.passwordTextBox_.Controls.Add(this.passwordTextBox_.TextBoxArea);
			this.passwordTextBox_.DropDownButton = null;
			this.passwordTextBox_.Location = new System.Drawing.Point(117, 72);
			this.passwordTextBox_.Name = "_passwordTextBox";
			this.passwordTextBox_.Size = new System.Drawing.Size(150, 20);
			this.passwordTextBox_.TabIndex = 2;
			this.passwordTextBox_.TabStop = true;
			this.passwordTextBox_.TextBoxArea.Name = "";
			this.passwordTextBox_.TextBoxArea.PasswordChar = '*';
			this.passwordTextBox_.TextBoxArea.SelectOnFocus = true;
			this.passwordTextBox_.TextBoxArea.TabIndex = 0;
			this.passwordTextBox_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// confirmLbl_
			// 
			this.confirmLbl_.AutoSize = true;
			this.gridBagLayout2.SetConstraints(this.confirmLbl_, new GridBagConstraints(0, 3, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			this.confirmLbl_.Location = new System.Drawing.Point(10, 100);
			this.confirmLbl_.Name = "_confirmLbl";
			this.confirmLbl_.Size = new System.Drawing.Size(45, 13);
			this.confirmLbl_.TabIndex = 0;
			this.confirmLbl_.Text = "Confirm:";
			// 
			// passwordLbl_
			// 
			this.passwordLbl_.AutoSize = true;
			this.gridBagLayout2.SetConstraints(this.passwordLbl_, new GridBagConstraints(0, 2, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			this.passwordLbl_.Location = new System.Drawing.Point(10, 78);
			this.passwordLbl_.Name = "_passwordLbl";
			this.passwordLbl_.Size = new System.Drawing.Size(56, 13);
			this.passwordLbl_.TabIndex = 0;
			this.passwordLbl_.Text = "Password:";
			// 
			// passwordDescriptionLbl_
			// 
			this.gridBagLayout2.SetConstraints(this.passwordDescriptionLbl_, new GridBagConstraints(0, 1, 3, 1, 0, 0, AnchorTypes.West, FillType.Both, new Insets(0, 5, 0, 0), 0, 0, false));
			this.passwordDescriptionLbl_.Location = new System.Drawing.Point(10, 48);
			this.gridBagLayout2.SetMinimumSize(this.passwordDescriptionLbl_, new System.Drawing.Size(418, 24));
			this.passwordDescriptionLbl_.Name = "_passwordDescriptionLbl";
			this.gridBagLayout2.SetPreferredSize(this.passwordDescriptionLbl_, new System.Drawing.Size(418, 24));
			this.passwordDescriptionLbl_.Size = new System.Drawing.Size(470, 24);
			this.passwordDescriptionLbl_.TabIndex = 0;
			this.passwordDescriptionLbl_.Text = "A password is required to protect the system encryption keys backup file:";
			// 
			// dontBackupCheckBox_
			// 
			this.dontBackupCheckBox_.AutoSize = true;
			this.dontBackupCheckBox_.Checked = false;
			this.dontBackupCheckBox_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.gridBagLayout1.SetConstraints(this.dontBackupCheckBox_, new GridBagConstraints(0, 1, 1, 1, 1, 0, AnchorTypes.West, FillType.None, new Insets(10, 5, 10, 5), 0, 0, false));
			this.dontBackupCheckBox_.HGap = 6;
			this.dontBackupCheckBox_.Location = new System.Drawing.Point(15, 81);
			this.dontBackupCheckBox_.Name = "_dontBackupCheckBox";
			this.dontBackupCheckBox_.Size = new System.Drawing.Size(216, 19);
			this.dontBackupCheckBox_.TabIndex = 0;
			this.dontBackupCheckBox_.Text = "Do not backup encryption keys now";
			this.dontBackupCheckBox_.UIStyle = Xceed.UI.UIStyle.System;
			this.dontBackupCheckBox_.Click += new System.EventHandler(this.dontBackupCheckBox_Click_);
			// 
			// backupLbl_
			// 
			this.backupLbl_.BackColor = System.Drawing.SystemColors.Control;
			this.backupLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridBagLayout1.SetConstraints(this.backupLbl_, new GridBagConstraints(0, 0, 1, 1, 1, 0, AnchorTypes.Center, FillType.Both, new Insets(10, 5, 10, 5), 0, 0, false));
			this.backupLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.backupLbl_.Location = new System.Drawing.Point(15, 15);
			this.gridBagLayout1.SetMinimumSize(this.backupLbl_, new System.Drawing.Size(490, 56));
			this.backupLbl_.Name = "_backupLbl";
			this.gridBagLayout1.SetPreferredSize(this.backupLbl_, new System.Drawing.Size(490, 56));
			this.backupLbl_.Size = new System.Drawing.Size(490, 56);
			this.backupLbl_.TabIndex = 0;
			this.backupLbl_.TabStop = false;
			this.backupLbl_.Text = "To increase your security, Caltavex Protector Management Server installation generates \r\nencryption keys, unique to your organization. Encryption secures the communication \r\nbetween system components.\\n\\nIt is highly recommended to backup these encryption keys \r\nto another computer to enable restoring the server without the need to re-deploy clients.";
			// 
			// gridBagLayout1
			// 
			this.gridBagLayout1.BottomMargin = 10;
			this.gridBagLayout1.ContainerControl = this;
			this.gridBagLayout1.HorzFarMargin = 5;
			this.gridBagLayout1.HorzNearMargin = 5;
			this.gridBagLayout1.TopMargin = 10;
			// 
			// gridBagLayout2
			// 
			this.gridBagLayout2.BottomMargin = 10;
			this.gridBagLayout2.ContainerControl = this.backupGroupBox_;
			this.gridBagLayout2.HorzFarMargin = 10;
			this.gridBagLayout2.HorzNearMargin = 10;
			this.gridBagLayout2.TopMargin = 20;
			// 
			// BackupStep
			// 
			this.Controls.Add(this.backupGroupBox_);
			this.Controls.Add(this.dontBackupCheckBox_);
			this.Controls.Add(this.backupLbl_);
			this.Name = "BackupStep";
			this.Size = new System.Drawing.Size(520, 360);
			((System.ComponentModel.ISupportInitialize)(this.pathTextBox_)).EndInit();
			this.backupGroupBox_.ResumeLayout(false);
			this.backupGroupBox_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.confirmTextBox_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.passwordTextBox_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region private methods
		
		#region Initialization Functions
		private void Localize_()
		{
			title_ = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_Title);

	        // The old-product upgrade mode is checked first and wins over any install-mode result;
	        // Activate repeats the same three-way choice.
	        if (InstallationMode.UpgradeOldCaltavexProduct == upgrade_.UpgradeMode)
	        {
		        backupLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupLbl_upgradeV3);
	        }
	        else 
	        {
		        if (installMode_.Result == (int)InstallModeStep.Mode.Upgrade ||
			        installMode_.Result == (int)InstallModeStep.Mode.Migration)
		        {
			        backupLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupLbl_upgrade);
		        }
		        else
		        {
			        backupLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupLbl);
		        }
	        }

			dontBackupCheckBox_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_dontBackupCheckBox);
			backupGroupBox_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupGroupBox);
			selectPathLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_selectPathLbl);
			browseBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_browseBtn);
			passwordDescriptionLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_passwordDescriptionLbl);
			passwordLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_passwordLbl);
			confirmLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_confirmLbl);

		}
		#endregion


		/// <summary>
		/// Picks the folder that holds the default backup path and that a chosen backup folder may
		/// lie under. For the old-product upgrade it uses upgrade_.InstallationDir; otherwise it
		/// uses the destination step's folder, or the ProgramFiles environment variable plus the
		/// default folder when there is no destination step.
		/// </summary>
		private string GetInstallationBasePath_()
		{
			string path ;

			if (InstallationMode.UpgradeOldCaltavexProduct != upgrade_.UpgradeMode)
			{
				if (destStep_ != null)
				{
					path = destStep_.InstallationFolder;
				}
				else
				{
					path = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles"), InstallationConstants.DefaultInstallFolder);
				}

			}
			else
			{
				path = upgrade_.InstallationDir;
			}
			return path;
		}

		/// <summary>
		/// A password passes when it has at least 5 characters, holds at least one digit and one
		/// non-digit, and passes TextUtils.ValidateCommandLineParam. For example, "abc12" meets the
		/// first two rules, while "12345" fails because it has no non-digit.
		/// </summary>
		private bool ValidatePassword_()
		{
			if (passwordTextBox_.Text.Length < 5)
			{
				return false;
			}

			string password = passwordTextBox_.Text;
			bool alpha = false; // is there a non-numeric character

			bool number = false; // is there a number
			for (int i = 0; i < password.Length; i ++)
			{
				// Both flags are only ever set, never cleared, so one matching character anywhere
				// is enough.
				number |= Char.IsDigit(password[i]);
				alpha |= ! Char.IsDigit(password[i]);
			}

			return (alpha && (number == true) && TextUtils.ValidateCommandLineParam(password));
		}

		private bool ConfirmPassword_()
		{
			return (passwordTextBox_.Text == confirmTextBox_.Text);
		}
		#endregion
		
		#region event handlers

		/// <summary>
		/// shows file dialog to select backup location and file name
		/// </summary>
		private void browseBtn_Click_(object sender, System.EventArgs e)
		{
			FileDialog fileDlg = new SaveFileDialog();

			// The extension is the lower-cased first letter of the branded company name followed
			// by "kb", so a name starting with "Q" gives "qkb".
			string keysFileExt = string.Format("{0}kb", BrandingUtils.GetText("COMPANY_NAME").ToLower()[0]);

			fileDlg.DefaultExt = keysFileExt;
			fileDlg.Filter = string.Format("{0} Keys Backup (*.{1})|*.{1}", 
				BrandingUtils.GetText("COMPANY_NAME"), keysFileExt);

			// The file name is taken only when the dialog returns OK; cancelling leaves the
			// current path as it is.
			fileDlg.FilterIndex = 0;

			if (DialogResult.OK == fileDlg.ShowDialog())
			{
				pathTextBox_.Text = fileDlg.FileName;
			}
		}
		#endregion

		private void dontBackupCheckBox_Click_(object sender, System.EventArgs e)
		{
			// Disabling the group box keeps the path and password controls from being edited while
			// the backup is skipped.
			backupGroupBox_.Enabled = ! dontBackupCheckBox_.Checked;
		}

		#region public methods

		public override void Activate()
		{
			base.Activate();

			// always enabled
			next_.Enabled = true;

            // The intro text is chosen again on every activation, because the upgrade and install
            // modes may change after construction.
            if (InstallationMode.UpgradeOldCaltavexProduct == upgrade_.UpgradeMode)
            {
                backupLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupLbl_upgradeV3);
            }
            else 
            {
                if (installMode_.Result == (int)InstallModeStep.Mode.Upgrade ||
                    installMode_.Result == (int)InstallModeStep.Mode.Migration)
                {
                    backupLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupLbl_upgrade);
                }
                else
				{
                    backupLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_backupLbl);
				}
            }

			// The default path is set only when the box is empty, so a path the user typed or
			// browsed survives leaving and returning to the step. For example, a base of C:\App
			// gives C:\App\Backup Files\keys.skb.
			if (pathTextBox_.Text.Length == 0)
			{
				string path = GetInstallationBasePath_();

				// keys folder
				string relative = @"Backup Files\keys.skb";

				// set initial key backup directory
				pathTextBox_.Text = Path.Combine(path, relative);
			}

		}

        public override bool ValidateBeforeMovingNext()
        {
            // if we don't want to backup there is no need for further validation
            if (dontBackupCheckBox_.Checked) 
            {
                return true;
            }

            // The checks run in order: empty fields, then the path, then the confirmation match,
            // then the password rules, so a mismatch is reported before a weak password.
            if ((passwordTextBox_.Text.Length == 0) ||
				(confirmTextBox_.Text.Length == 0) ||
				(pathTextBox_.Text.Length == 0))
            {
                MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_enterInformationMessageBox),
                    LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_errorMsg_title), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

			// check for a valid path - the destination directory or below
			try
			{
				// Paths are compared in lower case. A folder starting with the installation base
				// path is accepted even if it does not exist yet; any other folder must already
				// exist.
				string dir = Path.GetDirectoryName(pathTextBox_.Text).ToLower();

				if (! dir.StartsWith(GetInstallationBasePath_().ToLower()) &&
					! Directory.Exists(dir))
				{
					throw new DirectoryNotFoundException(dir);
				}

			}
			catch (Exception exc)
			{
				// Any exception from the path handling lands here, including one from an
				// unparsable path or a null directory name. It is logged and shown as an invalid
				// path.
				tracer_.Error(exc, "Failed to validate backup path");

				MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_invalidBackupPathMessageBox, pathTextBox_.Text),
					LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_errorMsg_title), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}

            if (!ConfirmPassword_())
            {
                MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_confirmPasswordMessageBox),
                    LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_errorMsg_title), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

			if (!ValidatePassword_())
			{
				// The password-rules resource key is used as the error text here.
				MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_passwordRulesLbl),
					LocalizationUtils.GetString(resourceManager_, Strings.BackupStep_errorMsg_title), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}

			return true;
		}

		#endregion
	}
}
