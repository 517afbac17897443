/*
 * Presents a wizard page for picking the installation folder, which defaults to the Program Files
 * directory plus a fixed folder name. On each activation it computes the space the install needs
 * from two application-config settings in megabytes. It adds the database share when the shared
 * DatabaseTypeStep holds the internal choice. On moving on, it rejects non-canonical paths and
 * drives whose free space is not strictly above that size. Activate must run before
 * ValidateBeforeMovingNext; otherwise the required size is still 0 and any drive with free space
 * passes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Configuration;

using Caltavex.UI.Common;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex
{
	/// <summary>
	/// Summary description for DestinationStep.
	/// </summary>
	public class DestinationStep : BaseStep
	{
		private abstract class Strings
		{
			public const string DestinationStep_Title = "DestinationStep_Title";
			public const string DestinationStep_lblSelectDestinationFolder = "DestinationStep_lblSelectDestinationFolder";
			public const string DestinationStep_lblInstallFolderText = "DestinationStep_lblInstallFolderText";
			public const string DestinationStep_btnChangeFolder = "DestinationStep_btnChangeFolder";
			public const string DestinationStep_DestinationError = "DestinationStep_DestinationError";
			public const string DestinationStep_insufficientDiskSpace = "DestinationStep_insufficientDiskSpace";

			protected Strings()
			{
			}
		}

		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblSelectDestinationFolder;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblInstallFolderText;
		/// <summary>
		/// The path lives in an editable TextBox, so text the user types is what InstallationFolder
		/// returns and what validation checks.
		/// </summary>
		private System.Windows.Forms.TextBox lblInstallFolder;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnChangeFolder;
		private System.Windows.Forms.PictureBox picIcon;
		private System.Windows.Forms.Panel pnlPlaceholder;
		private System.Windows.Forms.ToolTip tooltip_;

		private InstallModeStep installModeStep_;
		private DatabaseTypeStep databaseTypeStep_;
		/// <summary>
		/// This is 0 until the first Activate and is rewritten by every later one.
		/// </summary>
		private long installationSizeInBytes_;

        /// <summary>
        /// Passes the install mode through only for the management console mode; every other mode
        /// gets the default result.
        /// </summary>
        public override int Result
        {
            get
            {
                return this.installModeStep_.Result == (int)InstallModeStep.Mode.MANAGEMENT_CONSOLE ?
                    this.installModeStep_.Result : BaseStep.DefaultResult;
            }
        }
		public DestinationStep(InstallModeStep installModeStep, DatabaseTypeStep databaseTypeStep)
		{
			// Both steps are held by reference, so Result and Activate read their current choices
			// at call time rather than at construction.
			installModeStep_ = installModeStep;
			databaseTypeStep_ = databaseTypeStep;
			
			InitializeComponent();
			Initialize();
		}

		public string InstallationFolder
		{
			get { return lblInstallFolder.Text; }
		}

		/// <summary>
		/// The required size is recomputed on every activation, so a change of database type on an
		/// earlier page is picked up.
		/// </summary>
		public override void Activate()
		{
			base.Activate();
			// Config values are in megabytes; a missing key converts to 0. For example, 500 MB
			// becomes 500 * 1024 * 1024 = 524,288,000 bytes.
			long installationSize = Convert.ToInt64(ConfigurationManager.AppSettings[WizardManager.ConfigKeys.freeSpaceInMega.ToString()]);
			installationSizeInBytes_ = installationSize * 1024 * 1024;

			// The bundled database lives on the same drive, so its space is added. For example,
			// 500 MB plus 2000 MB gives 2500 MB, which is 2,621,440,000 bytes.
			if (databaseTypeStep_.Result == (int)DatabaseTypeStep.DatabaseType.Internal)
			{
				long databaseNeededSpace = Convert.ToInt64(ConfigurationManager.AppSettings[WizardManager.ConfigKeys.databaseFreeSpaceInMega.ToString()]);
				// Add the database needed space when installing the internal database as well.
				installationSizeInBytes_ += databaseNeededSpace * 1024 * 1024;
			}
		}

        public override bool ValidateBeforeMovingNext()
        {
            // The flag starts false, so the insufficient-space branch and the catch both return
            // false and keep the wizard on this page.
            bool bValid = false;
            try
            {
                // A relative path or one with non-canonical parts differs from its full form and
                // is rejected. The throw lands in the catch below, which shows the destination
                // error.
                string installationFullPath = Path.GetFullPath(InstallationFolder);
                if (installationFullPath != InstallationFolder)
                    throw new Exception();

                // DriveInfo takes the drive root from the folder path, so the folder does not have
                // to exist yet.
                DriveInfo driveInfo = new DriveInfo(InstallationFolder);

                // Reading AvailableFreeSpace on a drive that is missing or not ready throws, which
                // also ends in the destination error.
                tracer_.Info("Installation size- {0}, Available free space {1}", installationSizeInBytes_.ToString(), driveInfo.AvailableFreeSpace.ToString());

                // Free space equal to the required size still fails; strictly more is needed.
                if (driveInfo.AvailableFreeSpace <= installationSizeInBytes_)
                {
                    MessageBoxUtils.ShowError(this, LocalizationUtils.GetString(this.resourceManager_, Strings.DestinationStep_insufficientDiskSpace), LocalizationUtils.GetString(this.resourceManager_, Strings.DestinationStep_Title));
                }
                else
                {
                    bValid = true;
                }
            }
            catch
            {
                // Every failure, whether the path mismatch, a bad path or drive access, shows this
                // same message, with no detail of the cause.
                MessageBoxUtils.ShowError(this, LocalizationUtils.GetString(this.resourceManager_, Strings.DestinationStep_DestinationError), LocalizationUtils.GetString(this.resourceManager_, Strings.DestinationStep_Title));
            }

            return bValid;
        }

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DestinationStep));
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblSelectDestinationFolder = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.picIcon = new System.Windows.Forms.PictureBox();
			this.lblInstallFolderText = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblInstallFolder = new System.Windows.Forms.TextBox();
			this.btnChangeFolder = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.pnlPlaceholder = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.BottomMargin = 15;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 15;
			this.gridBagLayout.HorzNearMargin = 15;
			this.gridBagLayout.TopMargin = 15;
			// 
			// lblSelectDestinationFolder
			// 
			this.lblSelectDestinationFolder.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblSelectDestinationFolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 20), 0, 0, false));
			this.lblSelectDestinationFolder.Location = new System.Drawing.Point(15, 15);
			this.lblSelectDestinationFolder.Name = "lblSelectDestinationFolder";
			this.lblSelectDestinationFolder.Size = new System.Drawing.Size(129, 13);
			this.lblSelectDestinationFolder.TabIndex = 0;
			this.lblSelectDestinationFolder.Text = "lblSelectDestinationFolder";
			this.lblSelectDestinationFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picIcon
			// 
			this.gridBagLayout.SetConstraints(this.picIcon, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 2, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 20, 0), 0, 0, false));
			this.picIcon.Image = ((System.Drawing.Image)(resources.GetObject("picIcon.Image")));
			this.picIcon.Location = new System.Drawing.Point(25, 52);
			this.picIcon.Name = "picIcon";
			this.picIcon.Size = new System.Drawing.Size(32, 32);
			this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picIcon.TabIndex = 1;
			this.picIcon.TabStop = false;
			// 
			// lblInstallFolderText
			// 
			this.lblInstallFolderText.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblInstallFolderText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblInstallFolderText.Location = new System.Drawing.Point(77, 48);
			this.lblInstallFolderText.Name = "lblInstallFolderText";
			this.lblInstallFolderText.Size = new System.Drawing.Size(94, 13);
			this.lblInstallFolderText.TabIndex = 2;
			this.lblInstallFolderText.Text = "lblInstallFolderText";
			this.lblInstallFolderText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblInstallFolder
			// 
			this.gridBagLayout.SetConstraints(this.lblInstallFolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.lblInstallFolder.Location = new System.Drawing.Point(77, 69);
			this.gridBagLayout.SetMinimumSize(this.lblInstallFolder, new System.Drawing.Size(176, 16));
			this.lblInstallFolder.Name = "lblInstallFolder";
			this.gridBagLayout.SetPreferredSize(this.lblInstallFolder, new System.Drawing.Size(176, 16));
			this.lblInstallFolder.Size = new System.Drawing.Size(164, 20);
			this.lblInstallFolder.TabIndex = 1;
			this.lblInstallFolder.Text = "lblInstallFolder";
			// 
			// btnChangeFolder
			// 
			this.btnChangeFolder.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.btnChangeFolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnChangeFolder.HGap = 15;
			this.btnChangeFolder.Location = new System.Drawing.Point(251, 66);
			this.btnChangeFolder.Name = "btnChangeFolder";
			this.btnChangeFolder.Size = new System.Drawing.Size(126, 23);
			this.btnChangeFolder.TabIndex = 0;
			this.btnChangeFolder.Text = "btnChangeFolder";
			this.btnChangeFolder.Click += new System.EventHandler(this.btnChangeFolder_Click);
			// 
			// pnlPlaceholder
			// 
			this.gridBagLayout.SetConstraints(this.pnlPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceholder.Location = new System.Drawing.Point(30, 89);
			this.gridBagLayout.SetMinimumSize(this.pnlPlaceholder, new System.Drawing.Size(32, 24));
			this.pnlPlaceholder.Name = "pnlPlaceholder";
			this.gridBagLayout.SetPreferredSize(this.pnlPlaceholder, new System.Drawing.Size(32, 24));
			this.pnlPlaceholder.Size = new System.Drawing.Size(32, 144);
			this.pnlPlaceholder.TabIndex = 5;
			// 
			// DestinationStep
			// 
			this.Controls.Add(this.pnlPlaceholder);
			this.Controls.Add(this.btnChangeFolder);
			this.Controls.Add(this.lblInstallFolder);
			this.Controls.Add(this.lblInstallFolderText);
			this.Controls.Add(this.picIcon);
			this.Controls.Add(this.lblSelectDestinationFolder);
			this.Name = "DestinationStep";
			this.Size = new System.Drawing.Size(392, 248);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void Initialize()
		{
			title_ = LocalizationUtils.GetString(resourceManager_, Strings.DestinationStep_Title);
			lblSelectDestinationFolder.Text = LocalizationUtils.GetString(resourceManager_, Strings.DestinationStep_lblSelectDestinationFolder);
			lblInstallFolderText.Text = LocalizationUtils.GetString(resourceManager_, Strings.DestinationStep_lblInstallFolderText);
			btnChangeFolder.Text = LocalizationUtils.GetString(resourceManager_, Strings.DestinationStep_btnChangeFolder);

			// The default target is the install folder under the Program Files directory taken
			// from the environment.
			string programFilesPath = Environment.GetEnvironmentVariable("ProgramFiles");

			// If ProgramFiles is unset, string.Format renders the null as empty, giving a path
			// that starts with a backslash. GetFullPath then prefixes the current drive, so
			// validation rejects it until the user picks a folder.
			lblInstallFolder.Text = string.Format("{0}\\{1}", programFilesPath, InstallationConstants.DefaultInstallFolder);
			tooltip_ = new ToolTip();
			// The tooltip shows the full path, which may be wider than the text box. It is set
			// here and in the browse handler only, not when the user types.
			tooltip_.SetToolTip(lblInstallFolder , lblInstallFolder.Text);
		}

		private void btnChangeFolder_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			// The dialog opens at the current path. Cancelling leaves both the text and the
			// tooltip unchanged.
			dlg.SelectedPath = InstallationFolder;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				lblInstallFolder.Text = dlg.SelectedPath;
				// The old tooltip is cleared so it shows only the newly chosen path.
				tooltip_.RemoveAll();
				tooltip_.SetToolTip(lblInstallFolder , lblInstallFolder.Text);
			}
		}


	}
}
