/*
 * Builds the wizard page that collects a backup schedule, a backup folder and a backup password,
 * then checks them before the wizard may move on. The constructor loads the password policy from
 * an XML app setting, creates a default ScheduledBackupConfiguration and keeps the domain
 * credentials step; Localize_ fills the combos and sets the default schedule. The selection
 * handlers copy each change into backupConfig_ and refresh the next backup label.
 * ValidateBeforeMovingNext checks the password, turns the path into a UNC path and tests write
 * access while impersonating the domain account, and the wizard then reads
 * ScheduledBackupConfiguration and ScheduledBackupPassword.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Security.Principal;

using System.Security.AccessControl;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using Syncfusion.Windows.Forms.Tools;
using Xceed.UI;
using Xceed.Editors;

using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.WinOS;

namespace Caltavex
{
	/// <summary>
	/// Setup wizard step that configures the scheduled system backup.
	/// </summary>
	public class ScheduledSystemBackupStep : BaseStep
	{
        /// <summary>
        /// Built in the constructor from the XML policy and handed to passwordConfirmationControl_
        /// in Localize_, so it must exist before Localize_ runs.
        /// </summary>
        private Caltavex.Utils.PasswordChecker.PasswordChecker passwordChecker_;
        /// <summary>
        /// Holds the type, day, time and path; the handlers write into it and
        /// ScheduledBackupConfiguration serializes it.
        /// </summary>
        private ScheduledBackupConfiguration backupConfig_;

        /// <summary>
        /// Stays null until a validation with backup enabled passes; a later failed validation does
        /// not clear it.
        /// </summary>
        private string password_;

        /// <summary>
        /// Replaced on every validation with backup enabled and disposed by the using block in
        /// ValidateServerWriteAccess_, so it is only meant for use during that call.
        /// </summary>
        private WindowsUserImpersonator impersonator_;

        /// <summary>
        /// Its user name, domain and password are read at validation time, not when this step is
        /// built.
        /// </summary>
        private DomainCredentialsStep domainCredentialsStep_;

        /// <summary>
        /// The combo items are kept as fields so the BackupType and DayOfWeek setters can select an
        /// item by reference.
        /// </summary>
        private ComboBoxItem cbItemDaily_;
        private ComboBoxItem cbItemWeekly_;
        private ComboBoxItem cbItemMonthly_;
        private ComboBoxItem cbItemSunday_;
        private ComboBoxItem cbItemMonday_;
        private ComboBoxItem cbItemTuesday_;
        private ComboBoxItem cbItemWednesday_;
        private ComboBoxItem cbItemThursday_;
        private ComboBoxItem cbItemFriday_;
        private ComboBoxItem cbItemSaturday_;

        /// <summary>
        /// Designer container that owns the GridBagLayout managers; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblDescription_;
        /// <summary>
        /// Checked means no scheduled backup; ScheduledBackupSet and the click handler both read it
        /// inverted.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox cbxDoNotPerformScheduledBackup_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gboxScheduleBackup_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblScheduledBackup_;
        private System.Windows.Forms.Panel panelSchedule_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNextBackup_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNextBackupValue_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblBackupPath_;
        private System.Windows.Forms.Panel panelPath_;
        private Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl passwordConfirmationControl_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblPath_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnBrowse_;
        private Xceed.Editors.WinTextBox txtBackupPath_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblSchedule_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cbBackupType_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblOn_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cbDayOfWeek_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cbDayOfMonth_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAt_;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl timeAt_;
        /// <summary>
        /// Hidden and of zero size, placed in the same column 6 cell as panel1.
        /// </summary>
        private System.Windows.Forms.Panel panelPush;
        /// <summary>
        /// Has horizontal weight 1 and fills that way in column 6, so it takes the spare width at
        /// the end of the schedule row.
        /// </summary>
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// The domain step is passed in so its credentials can be used to impersonate the account
        /// when the backup path is tested.
        /// </summary>
        public ScheduledSystemBackupStep(DomainCredentialsStep domainCredentialsStep)
        {
            // Runs first so every control exists before the Font assignment and before Localize_
            // adds items and sets values.
            InitializeComponent();

            // init password checker
            string strPolicyFile = System.Configuration.ConfigurationManager.AppSettings[WizardManager.ConfigKeys.passwordRestrictionsConfig.ToString()];
            // LoadXml parses the setting's value as XML text itself, not as a file name; malformed
            // XML throws an XmlException and the step cannot be constructed.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(strPolicyFile);
            // Must be created before Localize_, which gives it to the password control.
            passwordChecker_ = new PasswordChecker(xmlDoc);

            // default values
            backupConfig_ = new ScheduledBackupConfiguration(string.Empty);

            // Replaces the fixed font set in InitializeComponent with the step's own font.
            passwordConfirmationControl_.Font = Font;
            
            domainCredentialsStep_ = domainCredentialsStep;

            // localize
            this.Localize_();
        }

		#region overrides

        /// <summary>
        /// Returns true at once when scheduled backup is turned off, so none of the path, password
        /// or access checks run and the stored password stays unset.
        /// </summary>
        public override bool ValidateBeforeMovingNext()
        {
            if (!ScheduledBackupSet)
            {
                return true;
            }
            // The impersonator is built from the credentials of the domain step each time this
            // runs, so any change made on that step is picked up. It is created before any check
            // because the invalid path message below shows its user name.
            impersonator_ = new WindowsUserImpersonator(domainCredentialsStep_.UserName, domainCredentialsStep_.Domain, domainCredentialsStep_.Password);

            // The password is checked first; a bad password stops here before the path is examined
            // or any network access is tried.
            if ( !passwordConfirmationControl_.ValidatePassword() )
            {
                // The password control is relied on to tell the user why the password failed; no
                // message is shown here.
                return false;
            }

            // The configuration first gets the path text as typed; once every check below has
            // passed it is replaced by the checked UNC path.
            this.backupConfig_.BackupPath = this.txtBackupPath_.TextBoxArea.Text;

            // The trimmed copy serves only the check below; the steps after it read the text box
            // again as typed.
            string backupPath_ = txtBackupPath_.TextBoxArea.Text.Trim();
            // An empty or whitespace-only path, or one with characters Path.GetInvalidPathChars
            // reports, is rejected before any lookup of the drive.
            if (backupPath_.Equals(string.Empty) || backupPath_.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                // Shares its message and title with the write access failure in
                // ValidateServerWriteAccess_, both naming the impersonated user.
                MessageBox.Show(this,
                                LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_InvalidPath_Text, impersonator_.User),
                                LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_InvalidPath_Title),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // get UNC path
                string uncBackupPath_;
                try
                {
                    // A path on a mapped drive, such as a drive letter mapped to a share, is
                    // replaced by its UNC form, and the text box is updated so the user sees the
                    // path that was actually checked.
                    uncBackupPath_ = WinEnvUtils.GetUncOfMappedDrivePath(txtBackupPath_.TextBoxArea.Text);
                    txtBackupPath_.TextBoxArea.Text = uncBackupPath_;
                }
                catch
                {
                    // When the lookup throws, the text is used as typed, so a path that is already
                    // UNC still gets through to the check below.
                    uncBackupPath_ = txtBackupPath_.TextBoxArea.Text;
                }
                // fail if given relative path
                if (uncBackupPath_.StartsWith("\\\\") == false)
                {
                    // A path such as C:\Backups that doesn't become a UNC path is rejected here,
                    // while \\server\share\backups goes on to the write test.
                    MessageBox.Show(this,
                                    LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_LocalPath_Text),
                                    LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_LocalPath_Title),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // check FS access to path with credentials
                if (!ValidateServerWriteAccess_(uncBackupPath_))
                {
                    // ValidateServerWriteAccess_ has already shown its message, so none is shown
                    // here.
                    return false;
                }
                this.backupConfig_.BackupPath = uncBackupPath_;


            // The password is kept only after every check has passed, so ScheduledBackupPassword
            // stays null while validation fails.
            this.password_ = passwordConfirmationControl_.Password;

            return true;
        }

        #endregion

        #region privates

        #region properties

        /// <summary>
        /// Read after validation; when the last validation failed after the path step, BackupPath
        /// may still hold the text as typed rather than a checked UNC path.
        /// </summary>
        public string ScheduledBackupConfiguration
        {
            // Serialized from backupConfig_, which the selection handlers keep in step with the
            // controls.
            get { return this.backupConfig_.ToXml().OuterXml; }
        }

        /// <summary>
        /// Returns null while no validation with backup enabled has passed.
        /// </summary>
        public string ScheduledBackupPassword
        {
            get { return password_; }
        }

        /// <summary>
        /// True when the "do not perform" box is unchecked; the box name states the opposite of its
        /// displayed text.
        /// </summary>
        public bool ScheduledBackupSet
        {
			get { return !cbxDoNotPerformScheduledBackup_.Checked; }
        }

        #endregion

        #region utils

        /// <summary>
        /// Runs once from the constructor; each call would add the combo items again, giving
        /// duplicates.
        /// </summary>
        private void Localize_()
        {
            // Each text is looked up by key from resourceManager_ through LocalizationUtils, with
            // the keys held in Strings.
            this.title_ = LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_Title);
            gboxScheduleBackup_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_GroupboxTitle);
            lblDescription_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_lblDescription_Config);

            this.passwordConfirmationControl_.TopLabel = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_PasswordConfirmationCtrl_SysConfigBackup_TopLabel);
            // The policy loaded in the constructor is passed on here so the control can check the
            // typed password against it.
            this.passwordConfirmationControl_.PasswordCheckerObject = this.passwordChecker_;

            this.cbxDoNotPerformScheduledBackup_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_lblPerformBackups);
            lblOn_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_lblOn);
            lblAt_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_lblAt);
            lblNextBackup_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_lblNextBackup);
            lblBackupPath_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_lblBackupPath);
            btnBrowse_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ScheduledBackupConfigurationStep_btnBrowse);

            // backup type combo
            cbItemDaily_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(ScheduleType.Daily), (int)ScheduleType.Daily });
            // Each item has two columns, the display text and the enum as an int, matching the
            // Value and Tag columns set up for the combo in InitializeComponent.
            cbItemWeekly_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(ScheduleType.Weekly), (int)ScheduleType.Weekly });
            cbItemMonthly_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(ScheduleType.Monthly), (int)ScheduleType.Monthly });
            // Items are added in Daily, Weekly, Monthly order; the BackupType setter selects by
            // these references, not by index.
            cbBackupType_.Items.Add(cbItemDaily_);
            cbBackupType_.Items.Add(cbItemWeekly_);
            cbBackupType_.Items.Add(cbItemMonthly_);
            
            // days of week combo
            cbItemSunday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Sunday), (int)DayOfWeek.Sunday });
            cbItemMonday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Monday), (int)DayOfWeek.Monday });
            cbItemTuesday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Tuesday), (int)DayOfWeek.Tuesday });
            cbItemWednesday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Wednesday), (int)DayOfWeek.Wednesday });
            cbItemThursday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Thursday), (int)DayOfWeek.Thursday });
            cbItemFriday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Friday), (int)DayOfWeek.Friday });
            cbItemSaturday_ = new ComboBoxItem(new object[] { ScheduledBackupConfigurationUtils.ToString(DayOfWeek.Saturday), (int)DayOfWeek.Saturday });
            // Sunday is added first, so the item order follows DayOfWeek numbering from Sunday as
            // 0 to Saturday as 6.
            cbDayOfWeek_.Items.Add(cbItemSunday_);
            cbDayOfWeek_.Items.Add(cbItemMonday_);
            cbDayOfWeek_.Items.Add(cbItemTuesday_);
            cbDayOfWeek_.Items.Add(cbItemWednesday_);
            cbDayOfWeek_.Items.Add(cbItemThursday_);
            cbDayOfWeek_.Items.Add(cbItemFriday_);
            cbDayOfWeek_.Items.Add(cbItemSaturday_);

            // days of month combo
            for (int i = 1; i <= 31; ++i)
            {
                // Each item has one int column matching the combo's single Value column; 31 is
                // offered whatever the month length, and how a short month is handled is up to the
                // configuration.
                cbDayOfMonth_.Items.Add(new object[] { i });
            }

            // defaults
            this.BackupType = ScheduleType.Daily;
            // A day of week and a day of month are preselected even for a daily schedule, so both
            // getters have a selection when the user later switches the type.
            this.DayOfWeek = DayOfWeek.Sunday;
            this.DayOfMonth = 1;
            // Only the time of day matters here; the 1900-01-01 date part is a placeholder and the
            // default run time is 01:00.
            this.timeAt_.Value = new DateTime(1900, 1, 1, 1, 0, 0);

            // Set again here after InitializeComponent, so the buttons stay hidden whatever the
            // designer holds.
            this.passwordConfirmationControl_.ShowButtons = false;
            
        }

        private void cbBackupType_SelectedItemChanged(object sender, System.EventArgs e)
        {
            // The cast reads the TAG column, so every item in this combo must carry a ScheduleType
            // value as an int.
            ScheduleType backupType = (ScheduleType)cbBackupType_.SelectedItem[WinComboBox.TAG];
            // Only the day picker that fits the schedule type is shown and reachable by Tab. Daily
            // hides both pickers and the "on" label.
            switch ( backupType )
            {
                // Daily needs no day, so both day pickers are hidden and skipped by Tab.
                case ScheduleType.Daily:
                    lblOn_.Visible = false;
                    cbDayOfWeek_.Visible = false;
                    cbDayOfMonth_.Visible = false;
                    cbDayOfWeek_.TabStop = false;
                    cbDayOfMonth_.TabStop = false;
                    break;
                case ScheduleType.Weekly:
                    lblOn_.Visible = true;
                    cbDayOfWeek_.Visible = true;
                    cbDayOfMonth_.Visible = false;
                    cbDayOfWeek_.TabStop = true;
                    cbDayOfMonth_.TabStop = false;
                    break;
                case ScheduleType.Monthly:
                    lblOn_.Visible = true;
                    cbDayOfWeek_.Visible = false;
                    cbDayOfMonth_.Visible = true;
                    cbDayOfWeek_.TabStop = false;
                    cbDayOfMonth_.TabStop = true;
                    break;
            }

            // The type is copied into the configuration before the label is refreshed, so the next
            // backup time shown always uses the new type.
            this.backupConfig_.BackupType = this.BackupType;
            // Called after the switch so the label uses the type just stored in backupConfig_.
            this.UpdateNextBackup_();
        }

        private void UpdateNextBackup_()
        {
            // NextBackup is worked out by the configuration from its type, day and time settings,
            // so each handler must update backupConfig_ before calling this.
            lblNextBackupValue_.Text = backupConfig_.NextBackup.ToString();
        }

        /// <summary>
        /// Runs even while this picker is hidden, so backupConfig_ keeps the last chosen weekday
        /// whatever the type is.
        /// </summary>
        private void cbDayOfWeek_SelectedItemChanged(object sender, System.EventArgs e)
        {
            backupConfig_.DayOfWeek = this.DayOfWeek;
            UpdateNextBackup_();
        }

        /// <summary>
        /// Like the weekday handler, the chosen day is kept even while the type is Daily or Weekly.
        /// </summary>
        private void cbDayOfMonth_SelectedItemChanged(object sender, System.EventArgs e)
        {
            backupConfig_.DayOfMonth = this.DayOfMonth;
            UpdateNextBackup_();
        }

        /// <summary>
        /// The whole DateTime is handed to the configuration, date part included, and NextBackup is
        /// recomputed from it.
        /// </summary>
        private void timeAt_OnValueChanged(object sender, System.EventArgs e)
        {
            backupConfig_.TimeOfDay = timeAt_.Value;
            UpdateNextBackup_();
        }

        /// <summary>
        /// The getter casts the Tag column of the selected item, so it needs an item selected.
        /// </summary>
        private ScheduleType BackupType
        {
            get { return (ScheduleType)cbBackupType_.SelectedItem[WinComboBox.TAG]; }
            // A value outside the three cases leaves the selection unchanged.
            set
            {
                switch (value)
                {
                    case ScheduleType.Daily:
                        cbBackupType_.SelectedItem = cbItemDaily_;
                        break;
                    case ScheduleType.Weekly:
                        cbBackupType_.SelectedItem = cbItemWeekly_;
                        break;
                    case ScheduleType.Monthly:
                        cbBackupType_.SelectedItem = cbItemMonthly_;
                        break;
                }
            }
        }

        /// <summary>
        /// The property has the same name as its type; C# still resolves DayOfWeek.Sunday in this
        /// class to the enum value because a member named like its type may stand for either.
        /// </summary>
        private DayOfWeek DayOfWeek
        {
            get { return (DayOfWeek)cbDayOfWeek_.SelectedItem[WinComboBox.TAG]; }
            // All seven days are mapped to the items built in Localize_, so any valid DayOfWeek
            // selects an item.
            set
            {
                switch (value)
                {
                    case DayOfWeek.Sunday:
                        cbDayOfWeek_.SelectedItem = cbItemSunday_;
                        break;
                    case DayOfWeek.Monday:
                        cbDayOfWeek_.SelectedItem = cbItemMonday_;
                        break;
                    case DayOfWeek.Tuesday:
                        cbDayOfWeek_.SelectedItem = cbItemTuesday_;
                        break;
                    case DayOfWeek.Wednesday:
                        cbDayOfWeek_.SelectedItem = cbItemWednesday_;
                        break;
                    case DayOfWeek.Thursday:
                        cbDayOfWeek_.SelectedItem = cbItemThursday_;
                        break;
                    case DayOfWeek.Friday:
                        cbDayOfWeek_.SelectedItem = cbItemFriday_;
                        break;
                    case DayOfWeek.Saturday:
                        cbDayOfWeek_.SelectedItem = cbItemSaturday_;
                        break;
                }
            }
        }

        /// <summary>
        /// Each item holds a boxed int, so the cast in the getter matches the values added in
        /// Localize_.
        /// </summary>
        private int DayOfMonth
        {
            // Reads the VALUE column, the only column this combo has; the getter throws if nothing
            // is selected.
            get { return (int)cbDayOfMonth_.SelectedItem[WinComboBox.VALUE]; }
            // Selects by ValueMember "Value", so the value must be an int from 1 to 31 to match an
            // item.
            set { cbDayOfMonth_.SelectedValue = value; }
        }

        /// <summary>
        /// The using block disposes the dialog after it closes, whether the user confirmed or
        /// cancelled.
        /// </summary>
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            using(FolderBrowserDialog folderBrowserDlg = new FolderBrowserDialog())
            {
				folderBrowserDlg.Description = LocalizationUtils.GetString( resourceManager_, Strings.ScheduledBackupConfigurationStep_SelectFolderDescription );
				// The dialog opens at the current path text, which may already be a UNC path.
				folderBrowserDlg.SelectedPath = txtBackupPath_.TextBoxArea.Text;

				// On cancel the text box keeps its current path.
				if (folderBrowserDlg.ShowDialog(this) == DialogResult.OK)
				{
					// get UNC path, or mapped root drive
					string uncPath;
					try
					{
						// The chosen folder is turned into its UNC path when it is on a mapped
						// drive. A local folder falls back to the path as chosen and is rejected
						// later, when the step is validated.
						uncPath = WinEnvUtils.GetUncOfMappedDrivePath(folderBrowserDlg.SelectedPath);
					}
					catch
					{
						uncPath = folderBrowserDlg.SelectedPath;
					}
					// The chosen path is only written to the text box here; all checks run in
					// ValidateBeforeMovingNext.
					this.txtBackupPath_.TextBoxArea.Text = uncPath;
				}


            }
        }

        /// <summary>
        /// Returns true only when the write test passes as the domain account. Any failure,
        /// including an exception, shows the invalid path message naming the impersonated user.
        /// </summary>
        private bool ValidateServerWriteAccess_(string path)
        {
            // Starts true so the finally block shows the message only when the test returns false
            // or an exception sets it false.
            bool success = true;
            try
            {
                // The domain account is given read and execute rights on the directory of this
                // assembly before impersonation starts, so that code loaded from there can still
                // be read while running as that account.
                AddIOAccessToSetupDir_();
                // Impersonation is started after the ACL change, which therefore runs under the
                // setup process's own account.
                impersonator_.Impersonate();
                // The using block disposes the impersonator once the test is done, whether the
                // test passes or throws.
                using (impersonator_)
                {
                    // The directory write test runs while the domain account is impersonated, so
                    // its result reflects that account's rights.
                    success = ServerUtils.TestDirectoryAccess(path, DirectoryAccessType.Write);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into a failed result so the wizard stays on
                // this step.
                tracer_.Warning(ex, "Failed validating directory access rights");
                success = false;
            }
            finally
            {
                if ( !success )
                {
                    // Shown from the finally block so a false test result and an exception both
                    // give the same message.
                    MessageBox.Show(this,
                                    LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_InvalidPath_Text, impersonator_.User),
                                    LocalizationUtils.GetString(resourceManager_, Strings.ScheduledBackupConfigurationStep_InvalidPath_Title),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // The value goes back to ValidateBeforeMovingNext, which stops on false without a
            // second message.
            return success;
        }

        /// <summary>
        /// Adds an allow rule on the directory of the executing assembly for the domain account,
        /// inherited by subfolders and files. A new rule is added each time the step is validated.
        /// </summary>
        private void AddIOAccessToSetupDir_()
        {

            // The rule is added only to the directory of this assembly; the backup path itself is
            // not changed.
            try
            {
                // The account name is formatted from the same user name and domain the
                // impersonator uses.
                string impersonatedUser = Win32PrincipalUtils.FormatWindowsIdentityName(domainCredentialsStep_.UserName, domainCredentialsStep_.Domain);

                // Assembly.Location is the file of this assembly, so the directory taken is the
                // one that holds it.
                string setupDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                DirectoryInfo setupDirInfo = new DirectoryInfo(setupDir);
                // GetAccessControl reads the current ACL into memory; AddAccessRule changes only
                // that copy, and nothing is written to disk until SetAccessControl below.
                DirectorySecurity setupDirSecurity = setupDirInfo.GetAccessControl();
                setupDirSecurity.AddAccessRule(new FileSystemAccessRule(impersonatedUser,
                                                                        FileSystemRights.Synchronize |
                                                                        FileSystemRights.ReadAttributes |
                                                                        FileSystemRights.ReadData |
                                                                        FileSystemRights.ReadExtendedAttributes |
																		FileSystemRights.ReadPermissions | 
																		FileSystemRights.ExecuteFile,
                                                                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, 
                                                                        PropagationFlags.None,
                                                                        AccessControlType.Allow));
                // Writes the changed ACL back to the directory; with ContainerInherit,
                // ObjectInherit and no propagation flags the rule covers the directory, its
                // subfolders and its files.
                setupDirInfo.SetAccessControl(setupDirSecurity);
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the write test still runs and reports its own
                // result.
                tracer_.Warning(ex, "Failed adding the Read permission to setup directory");
            }

        }

        /// <summary>
        /// Enables or disables the whole group box, so the schedule, path and password controls
        /// follow the checkbox together; the designer leaves the box unchecked, so the group starts
        /// enabled.
        /// </summary>
        private void cbxPerformScheduledBackup__Click(object sender, System.EventArgs e)
        {
			// The group box is enabled only while the "do not perform" box is unchecked.
			gboxScheduleBackup_.Enabled = !cbxDoNotPerformScheduledBackup_.Checked;
           
        }


        #endregion

        #endregion

        #region Dispose + InitializeComponent

        /// <summary>
        /// Releases the designer container and the layout managers registered with it;
        /// impersonator_ is disposed separately in ValidateServerWriteAccess_.
        /// </summary>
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblDescription_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
			this.cbxDoNotPerformScheduledBackup_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.gboxScheduleBackup_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
			this.passwordConfirmationControl_ = new Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl();
			this.panelPath_ = new System.Windows.Forms.Panel();
			this.btnBrowse_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.txtBackupPath_ = new Xceed.Editors.WinTextBox();
			this.lblBackupPath_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblNextBackupValue_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblNextBackup_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panelSchedule_ = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelPush = new System.Windows.Forms.Panel();
			this.timeAt_ = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
			this.lblAt_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblOn_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.cbBackupType_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.cbDayOfWeek_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.cbDayOfMonth_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.gblScheduledBackup_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gblPath_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gblSchedule_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
			this.gboxScheduleBackup_.SuspendLayout();
			this.panelPath_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtBackupPath_)).BeginInit();
			this.panelSchedule_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbBackupType_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackupType_.DropDownControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek_.DropDownControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth_.DropDownControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblScheduledBackup_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblPath_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblSchedule_)).BeginInit();
			this.SuspendLayout();
			// 
			// gblMain_
			// 
			this.gblMain_.ContainerControl = this;
			this.gblMain_.SetConstraints(this.lblDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 0), 0, 0, false));
			this.lblDescription_.Location = new System.Drawing.Point(5, 5);
			this.gblMain_.SetMinimumSize(this.lblDescription_, new System.Drawing.Size(256, 40));
			this.lblDescription_.Name = "lblDescription_";
			this.gblMain_.SetPreferredSize(this.lblDescription_, new System.Drawing.Size(256, 40));
			this.lblDescription_.Size = new System.Drawing.Size(485, 40);
			this.lblDescription_.TabIndex = 0;
			// 
			// cbxDoNotPerformScheduledBackup_
			// 
			this.cbxDoNotPerformScheduledBackup_.CalculateSizeUsingBoldFont = true;
			this.cbxDoNotPerformScheduledBackup_.Checked = false;
			this.cbxDoNotPerformScheduledBackup_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.gblMain_.SetConstraints(this.cbxDoNotPerformScheduledBackup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 5), 0, 0, false));
			this.cbxDoNotPerformScheduledBackup_.HGap = 6;
			this.cbxDoNotPerformScheduledBackup_.Location = new System.Drawing.Point(5, 45);
			this.gblMain_.SetMinimumSize(this.cbxDoNotPerformScheduledBackup_, new System.Drawing.Size(480, 24));
			this.cbxDoNotPerformScheduledBackup_.Name = "cbxDoNotPerformScheduledBackup_";
			this.cbxDoNotPerformScheduledBackup_.PreferredSize = new System.Drawing.Size(480, 24);
			this.gblMain_.SetPreferredSize(this.cbxDoNotPerformScheduledBackup_, new System.Drawing.Size(480, 24));
			this.cbxDoNotPerformScheduledBackup_.Size = new System.Drawing.Size(480, 24);
			this.cbxDoNotPerformScheduledBackup_.TabIndex = 0;
			this.cbxDoNotPerformScheduledBackup_.Text = "Perform backup";
			this.cbxDoNotPerformScheduledBackup_.Click += new System.EventHandler(this.cbxPerformScheduledBackup__Click);
			// 
			// gboxScheduleBackup_
			// 
			this.gblMain_.SetConstraints(this.gboxScheduleBackup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 10), 0, 0, false));
			this.gboxScheduleBackup_.Controls.Add(this.passwordConfirmationControl_);
			this.gboxScheduleBackup_.Controls.Add(this.panelPath_);
			this.gboxScheduleBackup_.Controls.Add(this.lblBackupPath_);
			this.gboxScheduleBackup_.Controls.Add(this.lblNextBackupValue_);
			this.gboxScheduleBackup_.Controls.Add(this.lblNextBackup_);
			this.gboxScheduleBackup_.Controls.Add(this.panelSchedule_);
			this.gboxScheduleBackup_.Location = new System.Drawing.Point(10, 74);
			this.gblMain_.SetMinimumSize(this.gboxScheduleBackup_, new System.Drawing.Size(470, 259));
			this.gboxScheduleBackup_.Name = "gboxScheduleBackup_";
			this.gboxScheduleBackup_.PreferredSize = new System.Drawing.Size(470, 259);
			this.gblMain_.SetPreferredSize(this.gboxScheduleBackup_, new System.Drawing.Size(470, 259));
			this.gboxScheduleBackup_.Size = new System.Drawing.Size(470, 259);
			this.gboxScheduleBackup_.TabIndex = 1;
			this.gboxScheduleBackup_.TabStop = false;
			this.gboxScheduleBackup_.Text = "Scheduled backup";
			// 
			// passwordConfirmationControl_
			// 
			this.passwordConfirmationControl_.BackColor = System.Drawing.SystemColors.Control;
			this.gblScheduledBackup_.SetConstraints(this.passwordConfirmationControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 5), 1, 1, false));
			this.passwordConfirmationControl_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.passwordConfirmationControl_.Location = new System.Drawing.Point(5, 143);
			this.gblScheduledBackup_.SetMinimumSize(this.passwordConfirmationControl_, new System.Drawing.Size(465, 100));
			this.passwordConfirmationControl_.Name = "passwordConfirmationControl_";
			this.gblScheduledBackup_.SetPreferredSize(this.passwordConfirmationControl_, new System.Drawing.Size(465, 100));
			this.passwordConfirmationControl_.ShowButtons = false;
			this.passwordConfirmationControl_.ShowPolicyDescription = false;
			this.passwordConfirmationControl_.Size = new System.Drawing.Size(460, 111);
			this.passwordConfirmationControl_.TabIndex = 5;
			// 
			// panelPath_
			// 
			this.gblScheduledBackup_.SetConstraints(this.panelPath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.panelPath_.Controls.Add(this.btnBrowse_);
			this.panelPath_.Controls.Add(this.txtBackupPath_);
			this.panelPath_.Location = new System.Drawing.Point(92, 93);
			this.gblScheduledBackup_.SetMinimumSize(this.panelPath_, new System.Drawing.Size(383, 40));
			this.panelPath_.Name = "panelPath_";
			this.gblScheduledBackup_.SetPreferredSize(this.panelPath_, new System.Drawing.Size(200, 40));
			this.panelPath_.Size = new System.Drawing.Size(373, 40);
			this.panelPath_.TabIndex = 4;
			// 
			// btnBrowse_
			// 
			this.btnBrowse_.AutoSize = true;
			this.gblPath_.SetConstraints(this.btnBrowse_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 0), 0, 0, false));
			this.btnBrowse_.HGap = 15;
			this.btnBrowse_.Location = new System.Drawing.Point(249, 11);
			this.btnBrowse_.Name = "btnBrowse_";
			this.btnBrowse_.Size = new System.Drawing.Size(96, 23);
			this.btnBrowse_.TabIndex = 0;
			this.btnBrowse_.Text = "btnBrowse_";
			this.btnBrowse_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.btnBrowse_.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtBackupPath_
			// 
			this.gblPath_.SetConstraints(this.txtBackupPath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this.txtBackupPath_.DropDownButton = null;
			this.txtBackupPath_.Location = new System.Drawing.Point(28, 11);
			this.gblPath_.SetMinimumSize(this.txtBackupPath_, new System.Drawing.Size(216, 23));
			this.txtBackupPath_.Name = "txtBackupPath_";
			this.gblPath_.SetPreferredSize(this.txtBackupPath_, new System.Drawing.Size(216, 23));
			this.txtBackupPath_.Size = new System.Drawing.Size(216, 23);
			this.txtBackupPath_.TabIndex = 0;
			this.txtBackupPath_.TextBoxArea.Name = "";
			this.txtBackupPath_.TextBoxArea.TabIndex = 0;
			this.txtBackupPath_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// lblBackupPath_
			// 
			this.lblBackupPath_.AutoSize = true;
			this.gblScheduledBackup_.SetConstraints(this.lblBackupPath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this.lblBackupPath_.Location = new System.Drawing.Point(5, 109);
			this.lblBackupPath_.Name = "lblBackupPath_";
			this.lblBackupPath_.Size = new System.Drawing.Size(82, 13);
			this.lblBackupPath_.TabIndex = 3;
			this.lblBackupPath_.Text = "lblBackupPath_";
			// 
			// lblNextBackupValue_
			// 
			this.lblNextBackupValue_.AutoSize = true;
			this.gblScheduledBackup_.SetConstraints(this.lblNextBackupValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
			this.lblNextBackupValue_.Location = new System.Drawing.Point(92, 65);
			this.lblNextBackupValue_.Name = "lblNextBackupValue_";
			this.lblNextBackupValue_.Size = new System.Drawing.Size(109, 13);
			this.lblNextBackupValue_.TabIndex = 2;
			this.lblNextBackupValue_.Text = "lblNextBackupValue_";
			// 
			// lblNextBackup_
			// 
			this.lblNextBackup_.AutoSize = true;
			this.gblScheduledBackup_.SetConstraints(this.lblNextBackup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 5), 0, 0, false));
			this.lblNextBackup_.Location = new System.Drawing.Point(5, 65);
			this.lblNextBackup_.Name = "lblNextBackup_";
			this.lblNextBackup_.Size = new System.Drawing.Size(82, 13);
			this.lblNextBackup_.TabIndex = 1;
			this.lblNextBackup_.Text = "lblNextBackup_";
			// 
			// panelSchedule_
			// 
			this.gblScheduledBackup_.SetConstraints(this.panelSchedule_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 15, 5, 0), 0, 0, false));
			this.panelSchedule_.Controls.Add(this.panel1);
			this.panelSchedule_.Controls.Add(this.panelPush);
			this.panelSchedule_.Controls.Add(this.timeAt_);
			this.panelSchedule_.Controls.Add(this.lblAt_);
			this.panelSchedule_.Controls.Add(this.lblOn_);
			this.panelSchedule_.Controls.Add(this.cbBackupType_);
			this.panelSchedule_.Controls.Add(this.cbDayOfWeek_);
			this.panelSchedule_.Controls.Add(this.cbDayOfMonth_);
			this.panelSchedule_.Location = new System.Drawing.Point(5, 15);
			this.gblScheduledBackup_.SetMinimumSize(this.panelSchedule_, new System.Drawing.Size(200, 30));
			this.panelSchedule_.Name = "panelSchedule_";
			this.gblScheduledBackup_.SetPreferredSize(this.panelSchedule_, new System.Drawing.Size(200, 30));
			this.panelSchedule_.Size = new System.Drawing.Size(460, 30);
			this.panelSchedule_.TabIndex = 0;
			// 
			// panel1
			// 
			this.gblSchedule_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(6, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(403, 10);
			this.gblSchedule_.SetMinimumSize(this.panel1, new System.Drawing.Size(57, 10));
			this.panel1.Name = "panel1";
			this.gblSchedule_.SetPreferredSize(this.panel1, new System.Drawing.Size(57, 10));
			this.panel1.Size = new System.Drawing.Size(57, 10);
			this.panel1.TabIndex = 5;
			// 
			// panelPush
			// 
			this.gblSchedule_.SetConstraints(this.panelPush, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(6, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panelPush.Location = new System.Drawing.Point(0, 0);
			this.panelPush.Name = "panelPush";
			this.panelPush.Size = new System.Drawing.Size(0, 0);
			this.panelPush.TabIndex = 4;
			this.panelPush.Visible = false;
			// 
			// timeAt_
			// 
			this.timeAt_.BackColor = System.Drawing.Color.White;
			this.gblSchedule_.SetConstraints(this.timeAt_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.timeAt_.Location = new System.Drawing.Point(340, 5);
			this.timeAt_.Name = "timeAt_";
			this.timeAt_.ShowSeconds = false;
			this.timeAt_.Size = new System.Drawing.Size(63, 19);
			this.timeAt_.TabIndex = 3;
			this.timeAt_.Value = new System.DateTime(2011, 4, 3, 15, 43, 16, 825);
			this.timeAt_.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeAt_OnValueChanged);
			// 
			// lblAt_
			// 
			this.lblAt_.AutoSize = true;
			this.gblSchedule_.SetConstraints(this.lblAt_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.lblAt_.Location = new System.Drawing.Point(302, 8);
			this.lblAt_.Name = "lblAt_";
			this.lblAt_.Size = new System.Drawing.Size(33, 13);
			this.lblAt_.TabIndex = 2;
			this.lblAt_.Text = "lblAt_";
			// 
			// lblOn_
			// 
			this.lblOn_.AutoSize = true;
			this.gblSchedule_.SetConstraints(this.lblOn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.lblOn_.Location = new System.Drawing.Point(90, 8);
			this.lblOn_.Name = "lblOn_";
			this.lblOn_.Size = new System.Drawing.Size(37, 13);
			this.lblOn_.TabIndex = 1;
			this.lblOn_.Text = "lblOn_";
			// 
			// cbBackupType_
			// 
			this.cbBackupType_.AllowFreeText = false;
			this.cbBackupType_.AutoSize = true;
			this.cbBackupType_.AutosizeColumn = 0;
			this.cbBackupType_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(string), 80, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Tag", typeof(int), 0, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			this.gblSchedule_.SetConstraints(this.cbBackupType_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this.cbBackupType_.DisplayFormat = "%Value%";
			this.cbBackupType_.DropDownControl.TabIndex = 0;
			this.cbBackupType_.DropDownResizable = false;
			this.cbBackupType_.Location = new System.Drawing.Point(5, 5);
			this.cbBackupType_.Name = "cbBackupType_";
			this.cbBackupType_.Size = new System.Drawing.Size(80, 20);
			this.cbBackupType_.TabIndex = 0;
			this.cbBackupType_.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
			this.cbBackupType_.TextBoxArea.HideCaret = true;
			this.cbBackupType_.TextBoxArea.Name = "";
			this.cbBackupType_.TextBoxArea.ReadOnly = true;
			this.cbBackupType_.TextBoxArea.TabIndex = 0;
			this.cbBackupType_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.cbBackupType_.SelectedItemChanged += new System.EventHandler(this.cbBackupType_SelectedItemChanged);
			// 
			// cbDayOfWeek_
			// 
			this.cbDayOfWeek_.AllowFreeText = false;
			this.cbDayOfWeek_.AutoSize = true;
			this.cbDayOfWeek_.AutosizeColumn = 0;
			this.cbDayOfWeek_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(string), 80, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Tag", typeof(int), 0, -1, Xceed.Editors.ColumnSortDirection.None, false)});
			this.gblSchedule_.SetConstraints(this.cbDayOfWeek_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.cbDayOfWeek_.DisplayFormat = "%Value%";
			this.cbDayOfWeek_.DropDownControl.TabIndex = 0;
			this.cbDayOfWeek_.DropDownResizable = false;
			this.cbDayOfWeek_.Location = new System.Drawing.Point(132, 5);
			this.cbDayOfWeek_.Name = "cbDayOfWeek_";
			this.cbDayOfWeek_.Size = new System.Drawing.Size(80, 20);
			this.cbDayOfWeek_.TabIndex = 0;
			this.cbDayOfWeek_.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
			this.cbDayOfWeek_.TextBoxArea.HideCaret = true;
			this.cbDayOfWeek_.TextBoxArea.Name = "";
			this.cbDayOfWeek_.TextBoxArea.ReadOnly = true;
			this.cbDayOfWeek_.TextBoxArea.TabIndex = 0;
			this.cbDayOfWeek_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.cbDayOfWeek_.SelectedItemChanged += new System.EventHandler(this.cbDayOfWeek_SelectedItemChanged);
			// 
			// cbDayOfMonth_
			// 
			this.cbDayOfMonth_.AllowFreeText = false;
			this.cbDayOfMonth_.AutoSize = true;
			this.cbDayOfMonth_.AutosizeColumn = 0;
			this.cbDayOfMonth_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(int), 80, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			this.gblSchedule_.SetConstraints(this.cbDayOfMonth_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.cbDayOfMonth_.DisplayFormat = "%Value%";
			this.cbDayOfMonth_.DropDownControl.TabIndex = 0;
			this.cbDayOfMonth_.DropDownResizable = false;
			this.cbDayOfMonth_.Location = new System.Drawing.Point(217, 5);
			this.cbDayOfMonth_.MaxDropDownItems = 10;
			this.cbDayOfMonth_.Name = "cbDayOfMonth_";
			this.cbDayOfMonth_.Size = new System.Drawing.Size(80, 20);
			this.cbDayOfMonth_.TabIndex = 0;
			this.cbDayOfMonth_.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
			this.cbDayOfMonth_.TextBoxArea.HideCaret = true;
			this.cbDayOfMonth_.TextBoxArea.Name = "";
			this.cbDayOfMonth_.TextBoxArea.ReadOnly = true;
			this.cbDayOfMonth_.TextBoxArea.TabIndex = 0;
			this.cbDayOfMonth_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.cbDayOfMonth_.ValueMember = "Value";
			this.cbDayOfMonth_.SelectedItemChanged += new System.EventHandler(this.cbDayOfMonth_SelectedItemChanged);
			// 
			// gblScheduledBackup_
			// 
			this.gblScheduledBackup_.ContainerControl = this.gboxScheduleBackup_;
			// 
			// gblPath_
			// 
			this.gblPath_.ContainerControl = this.panelPath_;
			// 
			// gblSchedule_
			// 
			this.gblSchedule_.ContainerControl = this.panelSchedule_;
			// 
			// ScheduledSystemBackupStep
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gboxScheduleBackup_);
			this.Controls.Add(this.lblDescription_);
			this.Controls.Add(this.cbxDoNotPerformScheduledBackup_);
			this.Name = "ScheduledSystemBackupStep";
			this.Size = new System.Drawing.Size(490, 343);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
			this.gboxScheduleBackup_.ResumeLayout(false);
			this.gboxScheduleBackup_.PerformLayout();
			this.panelPath_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtBackupPath_)).EndInit();
			this.panelSchedule_.ResumeLayout(false);
			this.panelSchedule_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbBackupType_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackupType_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfWeek_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDayOfMonth_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblScheduledBackup_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblPath_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblSchedule_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #region strings

        /// <summary>
        /// Each constant is a resource key whose text equals its own name, looked up through
        /// LocalizationUtils.GetString with resourceManager_.
        /// </summary>
        private static class Strings
        {
            public const string ScheduledBackupConfigurationStep_Title = "ScheduledBackupConfigurationStep_Title";
            public const string ScheduledBackupConfigurationStep_lblDescription_Config = "ScheduledBackupConfigurationStep_lblDescription_Config";
            public const string ScheduledBackupConfigurationStep_lblPerformBackups = "ScheduledBackupConfigurationStep_lblPerformBackups";
            public const string ScheduledBackupConfigurationStep_lblOn = "ScheduledBackupConfigurationStep_lblOn";
            public const string ScheduledBackupConfigurationStep_lblAt = "ScheduledBackupConfigurationStep_lblAt";
            public const string ScheduledBackupConfigurationStep_lblNextBackup = "ScheduledBackupConfigurationStep_lblNextBackup";
            public const string ScheduledBackupConfigurationStep_lblBackupPath = "ScheduledBackupConfigurationStep_lblBackupPath";
            public const string ScheduledBackupConfigurationStep_btnBrowse = "ScheduledBackupConfigurationStep_btnBrowse";
            public const string ScheduledBackupConfigurationStep_SelectFolderDescription = "ScheduledBackupConfigurationStep_SelectFolderDescription";
            public const string ScheduledBackupConfigurationStep_PasswordConfirmationCtrl_SysConfigBackup_TopLabel = "ScheduledBackupConfigurationStep_PasswordConfirmationCtrl_SysConfigBackup_TopLabel";
            /// <summary>
            /// Takes the impersonated user name as a format argument at both places where it is
            /// shown.
            /// </summary>
            public const string ScheduledBackupConfigurationStep_InvalidPath_Text = "ScheduledBackupConfigurationStep_InvalidPath_Text";
            public const string ScheduledBackupConfigurationStep_InvalidPath_Title = "ScheduledBackupConfigurationStep_InvalidPath_Title";
            public const string ScheduledBackupConfigurationStep_LocalPath_Text = "ScheduledBackupConfigurationStep_LocalPath_Text";
            public const string ScheduledBackupConfigurationStep_LocalPath_Title = "ScheduledBackupConfigurationStep_LocalPath_Title";
            public const string ScheduledBackupConfigurationStep_GroupboxTitle = "ScheduledBackupConfigurationStep_GroupboxTitle";
        }

        #endregion

        #endregion
	}
}
