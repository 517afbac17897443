/*
 * Lets the user choose a fresh install, a migration from a backup or a cluster setup, and keeps
 * the choice in result_ as an InstallationMode value. Radio changes go through UpdateResult, which
 * also sets the linked restore step's type for migration and cluster. Result blends in that
 * restore step's own result, so a migration reports whichever restore variant it holds. The
 * database credentials step reads and changes the mode through the two events hooked in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex
{
	//Asks the user if it is a fresh install (new DB) or a restore from file (restore DB).
	public class InstallModeStep : BaseStep
	{
		/// <summary>
		/// The install modes under the names other steps compare Result with; each has the value
		/// of the InstallationMode this step reports for it. No choice here installs the management
		/// console alone, so MANAGEMENT_CONSOLE matches no Result.
		/// </summary>
		public enum Mode
		{
			Upgrade = (int)InstallationMode.Upgrade,
			Migration = (int)InstallationMode.BackupRestore_RestoreOnOldDB,
			MANAGEMENT_CONSOLE = -1
		}

		private abstract class Strings
		{
			public const string InstallModeStep_Title				   		= "InstallModeStep_Title";
			public const string InstallModeStep_lblSelectInstallType	  	= "InstallModeStep_lblSelectInstallType";
			public const string InstallModeStep_radioInstall				= "InstallModeStep_radioInstall";
			public const string InstallModeStep_radioMigrate			   	= "InstallModeStep_radioMigrate";
			public const string InstallModeStep_radioCluster				= "InstallModeStep_radioCluster";
			public const string InstallModeStep_lblInstallInfo			  	= "InstallModeStep_lblInstallInfo";
			public const string InstallModeStep_lblMigrateInfo			 	= "InstallModeStep_lblMigrateInfo";
			public const string InstallModeStep_lblClusterInfo				= "InstallModeStep_lblClusterInfo";
		}

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private LayoutLabel lblSelectInstallType;
		private LayoutRadioButton radioInstall;
		private LayoutRadioButton radioMigrate;
		private LayoutRadioButton radioCluster;
		private Label lblInstallInfo;
		private Label lblMigrateInfo;
		private Label lblClusterInfo;
		private Panel pnlBottomPlaceholder;
		private IContainer components = null;
		
		private RestoreModeStep			restoreModeStep_;
		private DatabaseCredentialsStep databaseCredentialsStep_;

		public InstallModeStep(RestoreModeStep restoreModeStep, DatabaseCredentialsStep databaseCredentialsStep)
		{
			//Events - info comming from 'DatabaseCredentialsStep'
			databaseCredentialsStep_ = databaseCredentialsStep;
			databaseCredentialsStep_.OnInstallModeChange += new DatabaseCredentialsStep.InstallModeChange(OnInstallModeChange_);
			// With these hooks in place, the credentials step can query and overwrite this step's
			// mode.
			databaseCredentialsStep_.OnGetInstallMode += new DatabaseCredentialsStep.GetInstallMode(OnGetInstallMode_);
			// Required for Windows Form Designer support
			InitializeComponent();

			// Checks radioInstall, so its handler runs while restoreModeStep_ is still null. Only
			// the Install branch of UpdateResult avoids dereferencing that field, so no other
			// radio may be checked at this point.
			Initialize();

			//First step - default value.
			result_ = (int)InstallationMode.Install;
			restoreModeStep_ = restoreModeStep;
		}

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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblSelectInstallType = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.radioInstall = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.radioMigrate = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.radioCluster = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.lblInstallInfo = new System.Windows.Forms.Label();
			this.lblMigrateInfo = new System.Windows.Forms.Label();
			this.lblClusterInfo = new System.Windows.Forms.Label();
			this.pnlBottomPlaceholder = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.BottomMargin = 20;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 20;
			this.gridBagLayout.HorzNearMargin = 20;
			this.gridBagLayout.TopMargin = 20;
			// 
			// lblSelectInstallType
			// 
			this.lblSelectInstallType.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblSelectInstallType, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 20), 0, 0, false));
			this.lblSelectInstallType.Location = new System.Drawing.Point(20, 20);
			this.lblSelectInstallType.Name = "lblSelectInstallType";
			this.lblSelectInstallType.Size = new System.Drawing.Size(98, 13);
			this.lblSelectInstallType.TabIndex = 0;
			this.lblSelectInstallType.Text = "lblSelectInstallType";
			// 
			// radioInstall
			// 
			this.radioInstall.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.radioInstall, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 20, 5), 0, 0, false));
			this.radioInstall.Location = new System.Drawing.Point(30, 53);
			this.radioInstall.Name = "radioInstall";
			this.radioInstall.Size = new System.Drawing.Size(91, 24);
			this.radioInstall.TabIndex = 0;
			this.radioInstall.TabStop = true;
			this.radioInstall.Text = "radioInstall";
			this.radioInstall.CheckedChanged += new System.EventHandler(this.radioInstall_CheckedChanged);
			// 
			// radioMigrate
			// 
			this.radioMigrate.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.radioMigrate, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 20, 5), 0, 0, false));
			this.radioMigrate.Location = new System.Drawing.Point(30, 127);
			this.radioMigrate.Name = "radioMigrate";
			this.radioMigrate.Size = new System.Drawing.Size(99, 24);
			this.radioMigrate.TabIndex = 1;
			this.radioMigrate.TabStop = true;
			this.radioMigrate.Text = "radioMigrate";
			this.radioMigrate.CheckedChanged += new System.EventHandler(this.radioMigrate_CheckedChanged);
			// 
			// radioCluster
			// 
			this.radioCluster.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.radioCluster, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 20, 5), 0, 0, false));
			this.radioCluster.Location = new System.Drawing.Point(30, 201);
			this.radioCluster.Name = "radioCluster";
			this.radioCluster.Size = new System.Drawing.Size(97, 24);
			this.radioCluster.TabIndex = 2;
			this.radioCluster.TabStop = true;
			this.radioCluster.Text = "radioCluster";
			this.radioCluster.CheckedChanged += new System.EventHandler(this.radioCluster_CheckedChanged);
			// 
			// lblInstallInfo
			// 
			this.gridBagLayout.SetConstraints(this.lblInstallInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
			this.lblInstallInfo.Location = new System.Drawing.Point(149, 58);
			this.gridBagLayout.SetMinimumSize(this.lblInstallInfo, new System.Drawing.Size(64, 64));
			this.lblInstallInfo.Name = "lblInstallInfo";
			this.gridBagLayout.SetPreferredSize(this.lblInstallInfo, new System.Drawing.Size(64, 64));
			this.lblInstallInfo.Size = new System.Drawing.Size(247, 64);
			this.lblInstallInfo.TabIndex = 3;
			this.lblInstallInfo.Text = "lblInstallInfo";
			// 
			// lblMigrateInfo
			// 
			this.gridBagLayout.SetConstraints(this.lblMigrateInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
			this.lblMigrateInfo.Location = new System.Drawing.Point(149, 132);
			this.gridBagLayout.SetMinimumSize(this.lblMigrateInfo, new System.Drawing.Size(72, 64));
			this.lblMigrateInfo.Name = "lblMigrateInfo";
			this.gridBagLayout.SetPreferredSize(this.lblMigrateInfo, new System.Drawing.Size(72, 64));
			this.lblMigrateInfo.Size = new System.Drawing.Size(247, 64);
			this.lblMigrateInfo.TabIndex = 4;
			this.lblMigrateInfo.Text = "lblMigrateInfo";
			// 
			// lblClusterInfo
			// 
			this.gridBagLayout.SetConstraints(this.lblClusterInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
			this.lblClusterInfo.Location = new System.Drawing.Point(149, 206);
			this.gridBagLayout.SetMinimumSize(this.lblClusterInfo, new System.Drawing.Size(72, 64));
			this.lblClusterInfo.Name = "lblClusterInfo";
			this.gridBagLayout.SetPreferredSize(this.lblClusterInfo, new System.Drawing.Size(72, 64));
			this.lblClusterInfo.Size = new System.Drawing.Size(247, 64);
			this.lblClusterInfo.TabIndex = 4;
			this.lblClusterInfo.Text = "lblClusterInfo";
			// 
			// pnlBottomPlaceholder
			// 
			this.gridBagLayout.SetConstraints(this.pnlBottomPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlBottomPlaceholder.Location = new System.Drawing.Point(20, 275);
			this.gridBagLayout.SetMinimumSize(this.pnlBottomPlaceholder, new System.Drawing.Size(40, 24));
			this.pnlBottomPlaceholder.Name = "pnlBottomPlaceholder";
			this.gridBagLayout.SetPreferredSize(this.pnlBottomPlaceholder, new System.Drawing.Size(40, 24));
			this.pnlBottomPlaceholder.Size = new System.Drawing.Size(40, 1);
			this.pnlBottomPlaceholder.TabIndex = 5;
			// 
			// InstallModeStep
			// 
			this.Controls.Add(this.pnlBottomPlaceholder);
			this.Controls.Add(this.lblMigrateInfo);
			this.Controls.Add(this.lblClusterInfo);
			this.Controls.Add(this.lblInstallInfo);
			this.Controls.Add(this.radioMigrate);
			this.Controls.Add(this.radioCluster);
			this.Controls.Add(this.radioInstall);
			this.Controls.Add(this.lblSelectInstallType);
			this.Name = "InstallModeStep";
			this.Size = new System.Drawing.Size(416, 296);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private void Initialize()
		{
			Font bold = new Font(this.Font.Name, this.Font.Size + 2, FontStyle.Bold);

			title_ = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_Title );
			this.lblSelectInstallType.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_lblSelectInstallType );
			this.radioInstall.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_radioInstall );
			this.radioMigrate.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_radioMigrate );
			this.radioCluster.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_radioCluster );

			this.lblInstallInfo.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_lblInstallInfo );
			this.lblMigrateInfo.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_lblMigrateInfo );
			this.lblClusterInfo.Text = LocalizationUtils.GetString( resourceManager_, Strings.InstallModeStep_lblClusterInfo );

			//Bold font
			radioInstall.Font = bold;
			radioMigrate.Font = bold;
			radioCluster.Font = bold;

			// Raises radioInstall_CheckedChanged, so result_ already holds Install before the
			// constructor sets it again.
			radioInstall.Checked = true;
		}

		#region Radio button state-changed
		//'Install' selected.
		private void radioInstall_CheckedChanged(object sender, System.EventArgs e)
		{
			//On selected...
			UpdateResult();
		}
		//'Migrate' selected.
		private void radioMigrate_CheckedChanged(object sender, System.EventArgs e)
		{
			//On selected...
			UpdateResult();
		}
		//'Cluster' selected.
		private void radioCluster_CheckedChanged(object sender, System.EventArgs e)
		{
			//On selected...
			UpdateResult();
		}

		/// <summary>
		/// Reads all three Checked states rather than the sender, so it gives the same answer
		/// whichever button's event fired. When none is checked, as while Activate clears them,
		/// result_ is kept.
		/// </summary>
		private void UpdateResult()
		{
			//On selected...
			if (radioInstall.Checked)
			{
				result_ = (int)InstallationMode.Install;
			} 
			else if (radioMigrate.Checked)
			{
				result_ = (int)InstallationMode.BackupRestore_RestoreOnOldDB;
				//Sets  restore-mode accordingly
				restoreModeStep_.SetType(InstallationMode.BackupRestore_RestoreOnOldDB);
			} 
			else if (radioCluster.Checked)
			{
				result_ = (int)InstallationMode.Cluster;
				//Sets  restore-mode accordingly
				restoreModeStep_.SetType(InstallationMode.Cluster);
			}
		}
		#endregion

		public override bool ValidateBeforeMovingNext()
		{
			// Logs the raw result_, so a migration is logged as restore-on-old even when the
			// restore step holds restore-on-new. Moving on is never blocked here.
			tracer_.Info("Installation Mode- " + ((InstallationMode)result_).ToString());
			return true;
		}

		#region esc-excption from DB-steps
		
		//By selecting corrupted database in step-3, - select clean
		private void OnInstallModeChange_(InstallationMode mode)
		{
			tracer_.Info("Installation mode was change in 'DatabaseCredentialStep'- update relevant components. New status {0}", new object[]{mode.ToString()});
			// Both restore variants become RestoreOnOldDB in result_, the value the migrate radio
			// stands for, while the exact variant goes to the restore step. Modes not listed, such
			// as Cluster, change nothing.
			switch (mode)
			{
				case InstallationMode.BackupRestore_RestoreOnNewDB:
				case InstallationMode.BackupRestore_RestoreOnOldDB:
					result_ = (int)InstallationMode.BackupRestore_RestoreOnOldDB;
					restoreModeStep_.SetType(mode);
					break;
				case InstallationMode.Install:
					result_ = (int)InstallationMode.Install; //Default
					break;
			}
		}
		
		private void OnGetInstallMode_(out InstallationMode mode)
		{
			// Uses Result rather than result_, so the credentials step sees the restore variant
			// during a migration.
			mode = (InstallationMode)Result;
		}
		#endregion

		public override int Result
		{
			get
			{
				// Otherwise the restore step's result wins when it is one of the two restore
				// modes. For example, result_ RestoreOnOldDB with the restore step at
				// RestoreOnNewDB gives RestoreOnNewDB.
				if (result_ == (int)InstallationMode.Install ||
					result_ == (int)InstallationMode.Cluster)
				{
					return result_;
				}
				int res = (restoreModeStep_.Result == (int)InstallationMode.BackupRestore_RestoreOnOldDB ||
					restoreModeStep_.Result == (int)InstallationMode.BackupRestore_RestoreOnNewDB) ? restoreModeStep_.Result : result_;
				return res;
			}
		}
		
		public override void Activate()
		{
			base.Activate();
			// Clearing all three leaves result_ untouched, because UpdateResult ignores the
			// none-checked state, so the switch still sees the stored mode.
			radioInstall.Checked = false;
			radioMigrate.Checked = false;
			radioCluster.Checked = false;
			switch ((InstallationMode)result_)
			{
				case InstallationMode.Install:
					radioInstall.Checked = true;
					break;
				case InstallationMode.Cluster:
					radioCluster.Checked = true;
					break;
				case InstallationMode.BackupRestore_RestoreOnNewDB:
				case InstallationMode.BackupRestore_RestoreOnOldDB:
					// Captured before radioMigrate is checked, because its handler resets the
					// restore step to restore-on-old. Setting the captured value back keeps a
					// restore-on-new choice.
					InstallationMode restoreMode = (InstallationMode)Result;
					radioMigrate.Checked = true;
					restoreModeStep_.SetType(restoreMode);
					break;
			};
		}
	}
}
