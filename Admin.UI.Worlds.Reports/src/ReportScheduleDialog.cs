/*
 * Lets a user edit one report schedule: whether it recurs and from when, mailing of the result,
 * export to a folder, and an immediate Run Now. One of two public constructors builds or receives
 * a schedule and calls InitControls_, which loads its values into the controls and hooks up the
 * mail control's events. Every checkbox, radio or path change goes through UpdateControlsStates_,
 * which recomputes which groups are enabled and whether OK and Run Now can be pressed. Both OK and
 * Run Now go through CommitSchedule_, which checks the form and writes it into schedule_. Run Now
 * then raises OnRunScheduleNow and keeps the controls disabled until RunNowCompleted is called.
 */
using System;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Mail;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Resources;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
	/// <summary>
	/// Dialog that edits one ReportSchedule. IsOK is set only by a successful OK, and Schedule
	/// returns the values taken from the form at the last successful commit.
	/// </summary>
	public class ReportScheduleDialog : Form
	{
		/// <summary>
		/// Holds the resource keys passed to LocalizationUtils.GetString. Each constant's value is
		/// the same as its name, and the class is abstract so it is never instantiated.
		/// </summary>
		private abstract class Strings
		{
			public const string NoScheduleRadioButtonText = "NoScheduleRadioButtonText";
			public const string ScheduleEveryRadioButtonText = "ScheduleEveryRadioButtonText";
			public const string StartingLabel = "StartingLabel";
			public const string AtLabel = "AtLabel";

			public const string MailPublishingGroupBox = "MailPublishingGroupBox";
			public const string PublishCheckBox = "PublishCheckBox";
			public const string ExportFormatLabel = "ExportFormatLabel";

			public const string ReportArchivingGroupBox = "ReportArchivingGroupBox";
			public const string ArchiveCheckBox = "ArchiveCheckBox";
			public const string FolderNameLabel = "FolderNameLabel";
			public const string BrowseButtonText = "BrowseButtonText";

			public const string RunNowButtonText = "RunNowButtonText";
			public const string OkButtonText = "OkButtonText";
			public const string CancelButtonText = "CancelButtonText";

			public const string ReportScheduleDialogTitle = "ReportScheduleDialogTitle";

			public const string RunNowSucceededTitle = "RunNowSucceededTitle";
			public const string RunNowFailedTitle = "RunNowFailedTitle";

			/// <summary>
			/// CommitSchedule_ passes udInterval.Min and udInterval.Max as extra arguments with
			/// this key when it builds the message.
			/// </summary>
			public const string InvalidTimeIntervalText = "InvalidTimeIntervalText";
			public const string InvalidTimeIntervalTitle = "InvalidTimeIntervalTitle";

			public const string InvalidLinkExportFormatText = "InvalidLinkExportFormatText";
			public const string InvalidLinkExportFormatTitle = "InvalidLinkExportFormatTitle";

			public const string ChooseInventoryFolder = "ChooseInventoryFolder";

			public const string DatePicker_Today = "DatePicker_Today";
			public const string DatePicker_None = "DatePicker_None";

			public const string SendOnlyIfNotEmptyText = "SendOnlyIfNotEmptyText";
			public const string SendOnlyLinkText = "SendOnlyLinkText";
			public const string AddLinkToExportFolderText = "AddLinkToExportFolderText";
		}

		private const string OLH_INDEX = "540";

		#region Controls
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblDialog;

		private LayoutXPButton btnCancel;
		private LayoutXPButton btnOk;
		private LayoutXPButton btnRunNow;
		private LayoutPanel topPanel;
		private LayoutGroupBox gbMailPublishing;
		private LayoutGroupBox gbFolderArchiving;

		/// <summary>
		/// Each of these three layouts is bound in InitializeComponent to one container: topPanel,
		/// gbMailPublishing and gbFolderArchiving, in that order.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblTopPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMail;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblArchiving;

		private LayoutRadioButton rbEvery;
		private LayoutRadioButton rbNoSchedule;
		private LayoutLabel lblAt;
		private LayoutLabel lblStarting;

		private LayoutUpDownBox udInterval;
		private LayoutComboBox cbTimeUnits;
		private LayoutDatePicker dpStartDate;
		private LayoutTimeControl timeCreatedFrom;

		private LayoutCheckBox chkPublishByMail;
		private LayoutLabel lblPath;
		private LayoutCheckBox chkArchive;
		private LayoutComboBox cbArchiveFormat;
		private LayoutLabel lblArchiveFormat;
		private LayoutXPButton btnBrowse;
		private Xceed.Editors.WinTextBox tbArchivePath;

		private LayoutPanel pnlBottomSpace;
		private HelpButton btnHelp;
		private LayoutComboBox cbMailFormat;
		private LayoutLabel lblMailFormat;
		private LayoutPanel panelSpaceDown;
		private MailPropertiesControl mailPropertiesControl;
		private LayoutCheckBox cbAddLink;
		private LayoutCheckBox cbOnlyLink;
		private LayoutCheckBox cbSendEmpty;
		#endregion

		private System.Resources.ResourceManager resourceManager_;
		private ReportSchedule schedule_;
		/// <summary>
		/// Called each time a MailManager is built: once in InitControls_ and again in
		/// CommitSchedule_ when mailing is on, so the sender list is fetched anew at commit.
		/// </summary>
		private ReportsWorld.ReceiveSendersListDelegate receiveSendersListHandler_;
		private bool isOK_;
		/// <summary>
		/// CommitSchedule_ calls this with the archive path when archiving is on. A false result
		/// stops the commit.
		/// </summary>
		private ValidateArchivePath ValidatePath_;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Kept so that InitControls_ can pass the handler to the mail control again, even when the
        /// CheckPermissions setter ran before it.
        /// </summary>
        private MailPropertiesControl.CheckPermissionsHandler checkPermissionsHandler_;
		/// <summary>
		/// Enumerated several times: to fill both format combos, to check formats, and to pick the
		/// first allowed one. Its entries are parsed as ReportExportFormats names, so each must be
		/// a name of that enum.
		/// </summary>
		private System.Collections.Generic.IEnumerable<string> formats_;



		/// <summary>
		/// Builds a new schedule for the given report id, starting at today's local midnight.
		/// </summary>
		public ReportScheduleDialog(Object reportId, ReportsWorld.ReceiveSendersListDelegate receiveSendersListHandler,
												System.Resources.ResourceManager resourceManager, ValidateArchivePath callback,
												System.Collections.Generic.IEnumerable<string> formats)
			: this(receiveSendersListHandler, resourceManager, callback, formats)
		{
			DateTime now = DateTime.Now;
			// Local midnight is converted to UTC for storage. For example, in a zone two hours
			// ahead of UTC, midnight on the 10th is stored as 22:00 UTC on the 9th, and
			// InitControls_ turns it back into local midnight for display.
			DateTime today = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Local).ToUniversalTime();
			// The same first allowed format is used for both mail and archive, so a new schedule
			// passes the same-format check for links.
			ReportExportFormats format = GetFirstFormatAllowed_();

			schedule_ = ReportSchedule.GetSchedule(reportId, false, today, 1, ScheduledReportsTimeUnits.Days, String.Empty,
												   MailSender.GetSender(), format, false, null, String.Empty,
												   format, false, true, false, true);

			InitControls_();
		}
		/// <summary>
		/// Edits an existing schedule. Allowed formats are checked before the controls are filled.
		/// </summary>
		public ReportScheduleDialog(ReportSchedule schedule, ReportsWorld.ReceiveSendersListDelegate receiveSendersListHandler,
												System.Resources.ResourceManager resourceManager, ValidateArchivePath callback,
												System.Collections.Generic.IEnumerable<string> formats)
			: this(receiveSendersListHandler, resourceManager, callback, formats)
		{
			schedule_ = ReportSchedule.GetSchedule(schedule);
			// Formats missing from formats_ are replaced with the first allowed one, so the combo
			// boxes never show a format the user cannot pick.
			ValidateSchedule_();
			InitControls_();
		}

		/// <summary>
		/// Shared setup. Both public constructors must assign schedule_ before calling
		/// InitControls_, which reads schedule_.
		/// </summary>
		private ReportScheduleDialog(ReportsWorld.ReceiveSendersListDelegate receiveSendersListHandler,
		                             System.Resources.ResourceManager resourceManager, ValidateArchivePath callback,
		                             System.Collections.Generic.IEnumerable<string> formats)
		{
			formats_ = formats;
			resourceManager_ = resourceManager;
			receiveSendersListHandler_ = receiveSendersListHandler;

			// InitializeComponent must run first, because it creates btnHelp and every other
			// control used by the lines after it.
			InitializeComponent();
			ValidatePath_ = callback;
			// This replaces the general help topic that InitializeComponent sets on btnHelp, so it
			// has to come after that call.
			btnHelp.HelpTopic = Caltavex.Protector.Admin.UI.Worlds.Reports.HelpTopics.ReportsWorld.SchduleReport;
		}

		/// <summary>
		/// This sets the handler on the mail control now and is kept for InitControls_. If it is
		/// set before that method runs, the handler set here is reapplied there.
		/// </summary>
		public MailPropertiesControl.CheckPermissionsHandler CheckPermissions
		{
			set
			{
				checkPermissionsHandler_ = value;
                // mailPropertiesControl already exists at this point because the constructor has
                // run InitializeComponent.
                mailPropertiesControl.CheckPermissions = checkPermissionsHandler_;
			}
		}

		/// <summary>
		/// Before any commit, this holds the schedule built by the constructor, with formats
		/// already replaced in the copy constructor. A failed commit leaves it unchanged.
		/// </summary>
		public ReportSchedule Schedule
		{
			get { return schedule_; }
		}
		public bool IsOK
		{
			get { return isOK_; }
		}

		/// <summary>
		/// The signature matches RunNowCompleted so that Invoke can call that method again on the
		/// UI thread.
		/// </summary>
		private delegate void RunNowCompletedDelegate(bool success, string details);
		/// <summary>
		/// This may be called from a worker thread. Invoke re-enters on the UI thread and waits
		/// until the message box is closed.
		/// </summary>
		public void RunNowCompleted(bool success, string details)
		{
		    // The title is set only in the UI-thread branch. The worker-thread branch just hands
		    // the call over.
		    string title;
			if (this.InvokeRequired)
			{
				RunNowCompletedDelegate d = new RunNowCompletedDelegate(RunNowCompleted);

				this.Invoke(d, new object[] { success, details });
			}
			else
			{
				title = LocalizationUtils.GetString(resourceManager_, success ? Strings.RunNowSucceededTitle
																			  : Strings.RunNowFailedTitle);
				// The window is restored and brought forward so the result box is not hidden
				// behind a minimized or covered dialog.
				WindowState = FormWindowState.Normal;
				this.BringToFront();
				MessageBox.Show(this, details, title);
				// This enables the radio buttons and Cancel again, restores the normal cursor and
				// recomputes every control state. It undoes ToggleAllEnable_(false) from
				// btnRunNow_Click.
				ToggleAllEnable_(true);
			}
		}
		/// <summary>
		/// Fills the controls from schedule_ and sets the localized texts. It then sizes the
		/// buttons and drop-down lists and calls UpdateControlsStates_ once at the end. It needs
		/// schedule_, formats_ and the handlers set by the constructors.
		/// </summary>
		private void InitControls_()
		{
			// Cancel only closes the form. No commit happens, so isOK_ stays false and schedule_
			// is not touched.
			btnCancel.Click += new EventHandler(btnCancel_Click);
			isOK_ = false;
			Icon = ControlUtils.CompanyIcon;

			// The sender list string builds the MailManager that the mail control uses to offer
			// and check senders.
			string sendersListStr = receiveSendersListHandler_();
			mailPropertiesControl.InitControl(resourceManager_, new MailManager(sendersListStr));
			mailPropertiesControl.MailSubject = schedule_.MailSubject;
			mailPropertiesControl.Recipients = schedule_.GetAddressees();
			mailPropertiesControl.From = schedule_.Sender.From;
            mailPropertiesControl.OnApplyMailSenders += new MailPropertiesControl.EventApplyMailSendersHandler(mailPropertiesControl_OnApplyMailSenders);
            mailPropertiesControl.OnGuiStateChanged += new MailPropertiesControl.EventGuiStateChangedHandler(mailPropertiesControl_OnGuiStateChanged);
            mailPropertiesControl.OnValidateMailSender += new MailPropertiesControl.EventValidateMailSender(mailPropertiesControl_OnValidateMailSender);
            mailPropertiesControl.CheckPermissions = checkPermissionsHandler_;

			Text = LocalizationUtils.GetString(resourceManager_, Strings.ReportScheduleDialogTitle);

			lblArchiveFormat.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExportFormatLabel);
			lblAt.Text = LocalizationUtils.GetString(resourceManager_, Strings.AtLabel);
			lblMailFormat.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExportFormatLabel);
			lblPath.Text = LocalizationUtils.GetString(resourceManager_, Strings.FolderNameLabel);
			lblStarting.Text = LocalizationUtils.GetString(resourceManager_, Strings.StartingLabel);

			gbFolderArchiving.Text = LocalizationUtils.GetString(resourceManager_, Strings.ReportArchivingGroupBox);
			gbMailPublishing.Text = LocalizationUtils.GetString(resourceManager_, Strings.MailPublishingGroupBox);
			
			rbEvery.Text = LocalizationUtils.GetString(resourceManager_, Strings.ScheduleEveryRadioButtonText);
			rbNoSchedule.Text = LocalizationUtils.GetString(resourceManager_, Strings.NoScheduleRadioButtonText);
			
			btnBrowse.Text = LocalizationUtils.GetString(resourceManager_, Strings.BrowseButtonText);
			btnOk.Text = LocalizationUtils.GetString(resourceManager_, Strings.OkButtonText);
			btnCancel.Text = LocalizationUtils.GetString(resourceManager_, Strings.CancelButtonText);
			btnRunNow.Text = LocalizationUtils.GetString(resourceManager_, Strings.RunNowButtonText);
			
			chkArchive.Text = LocalizationUtils.GetString(resourceManager_, Strings.ArchiveCheckBox);
			chkPublishByMail.Text = LocalizationUtils.GetString(resourceManager_, Strings.PublishCheckBox);

			dpStartDate.DropDownControl.TodayButton.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatePicker_Today);
			dpStartDate.DropDownControl.NoneButton.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatePicker_None);

			cbSendEmpty.Text = LocalizationUtils.GetString(resourceManager_, Strings.SendOnlyIfNotEmptyText);
			cbOnlyLink.Text = LocalizationUtils.GetString(resourceManager_, Strings.SendOnlyLinkText);
			cbAddLink.Text = LocalizationUtils.GetString(resourceManager_, Strings.AddLinkToExportFolderText);


			cbTimeUnits.Font = LocalizationUtils.NormalFont;
			// The widest button is measured after the localized texts are set. Auto-size is then
			// turned off so the shared width stays fixed.
			int btnWidth = Math.Max(Math.Max(btnCancel.Width, btnOk.Width), btnRunNow.Width);

			btnCancel.AutoSize = false;
			btnOk.AutoSize = false;
			btnRunNow.AutoSize = false;

			btnCancel.Width = btnWidth;
			btnOk.Width = btnWidth;
			btnRunNow.Width = btnWidth;

			udInterval.Value = (long)schedule_.TimeInterval;
			
			System.Array values = Enum.GetValues(typeof(ScheduledReportsTimeUnits));
			// Items are added in the order Enum.GetValues returns them, which is by value. The
			// index of each item is expected to equal its enum value, because SelectedIndex is set
			// from the value and cast back to it in CommitSchedule_. For example, the member with
			// value 2 is item 2.
			foreach (ScheduledReportsTimeUnits value in values)
				cbTimeUnits.Items.Add(LocalizationUtils.GetString(resourceManager_, value.ToString()));
			
			// The visible text is set to the localized name as well as the index, so the box shows
			// the unit name.
			cbTimeUnits.TextBoxArea.Text = LocalizationUtils.GetString(resourceManager_, schedule_.TimeUnit.ToString());
			cbTimeUnits.SelectedIndex = (int)schedule_.TimeUnit;
			
			// Starting is stored in UTC and shown in local time. CommitSchedule_ converts it back
			// with ToUniversalTime.
			DateTime startingTime = schedule_.Starting.ToLocalTime();
			dpStartDate.Value = startingTime;
			timeCreatedFrom.Value = startingTime;
			chkPublishByMail.CheckState = schedule_.MailingActivated ? CheckState.Checked : CheckState.Unchecked;

			// Both combos get the same list in the order of formats_, so a format that can be
			// picked for mail can also be picked for archive.
			foreach (string format in formats_)
			{
			    cbMailFormat.Items.Add(format);
				cbArchiveFormat.Items.Add(format);
	        }

	        // The enum name is shown as the text. In the copy constructor's path ValidateSchedule_
	        // has already made sure this name is in formats_. When formats_ is empty, the
	        // new-schedule path shows CSV.
	        cbMailFormat.TextBoxArea.Text = schedule_.MailFormat.ToString();
			cbArchiveFormat.TextBoxArea.Text = schedule_.ArchiveFormat.ToString();

			chkArchive.CheckState = schedule_.ArchivingActivated ? CheckState.Checked : CheckState.Unchecked;
			tbArchivePath.TextBoxArea.Text = schedule_.ArchivePath;

			rbEvery.Checked = schedule_.ScheduleActivated;
			rbNoSchedule.Checked = !schedule_.ScheduleActivated;
			
			cbAddLink.CheckState = schedule_.AddLink ? CheckState.Checked : CheckState.Unchecked;
			cbOnlyLink.CheckState = schedule_.SendLinkOnly ? CheckState.Checked : CheckState.Unchecked;
			// The box means send only if the report is not empty, so it is the inverse of
			// SendEmptyEmail. CommitSchedule_ inverts it back.
			cbSendEmpty.CheckState = schedule_.SendEmptyEmail ? CheckState.Unchecked : CheckState.Checked;
			
			// Runs after every value is loaded, so the enabled states match the loaded schedule
			// rather than the Indeterminate defaults from InitializeComponent.
			UpdateControlsStates_();

			//Dropdown fizual adjusts +columns adjust

			cbMailFormat.DropDownControl.Width = cbMailFormat.Width - 4;
			// Each item is allowed 16 pixels of height in the list.
			cbMailFormat.DropDownControl.Height = cbMailFormat.Items.Count * 16;
			cbMailFormat.DropDownControl.Columns[0].Width = cbMailFormat.Width - 4;

			cbArchiveFormat.DropDownControl.Width = cbArchiveFormat.Width - 4;
			// For example, three formats give a list 48 pixels high.
			cbArchiveFormat.DropDownControl.Height = cbArchiveFormat.Items.Count * 16;
			cbArchiveFormat.DropDownControl.Columns[0].Width = cbArchiveFormat.Width - 4;

			cbTimeUnits.DropDownControl.Width = cbTimeUnits.Width - 4;
			// The time-unit list uses the combo's own ItemHeight in place of the fixed 16.
			cbTimeUnits.DropDownControl.Height = cbTimeUnits.Items.Count * cbTimeUnits.ItemHeight;
			cbTimeUnits.DropDownControl.Columns[0].Width = cbTimeUnits.Width - 4;
		} // End of InitControls_

		private void btnCancel_Click(System.Object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Each format is checked on its own. An allowed one is kept, and one that is not allowed
		/// becomes the first allowed format. When formats_ is empty, no format is allowed and both
		/// become CSV.
		/// </summary>
		private void ValidateSchedule_()
		{
			ReportExportFormats format = GetFirstFormatAllowed_();

			//Check for archive format
			if (!IsFormatAllowed_(schedule_.ArchiveFormat))
			{
				schedule_.ArchiveFormat = format;
			}

			//Check for mail format
			if (!IsFormatAllowed_(schedule_.MailFormat))
			{
				schedule_.MailFormat = format;
			}
		}//end of ValidateSchedule

		/// <summary>
		/// Returns true if the enum name of format appears in formats_. An empty formats_ gives
		/// false for every format.
		/// </summary>
		private bool IsFormatAllowed_(ReportExportFormats format)
		{
			string strFormat = format.ToString();

			foreach (string f in formats_)
			{
				// This is an exact, case-sensitive match against the enum name.
				if (String.Compare(strFormat, f) == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the first entry of formats_ parsed as an enum name. When formats_ is empty the
		/// result is CSV, and a name that is not an enum member throws.
		/// </summary>
		private ReportExportFormats GetFirstFormatAllowed_()
		{
			ReportExportFormats format = ReportExportFormats.CSV;

			foreach (string f in formats_)
			{
				// The loop exits after the first entry, so at most one parse happens. This parse
				// is case-sensitive, while CommitSchedule_ parses the combo text ignoring case.
				format = (ReportExportFormats)(Enum.Parse(typeof(ReportExportFormats), f));
				break;
			}

			return format;
		}

		/// <summary>
		/// Checks the form and writes it into schedule_. It returns false after showing a message
		/// or after a rejected path. btnOk_Click and btnRunNow_Click both depend on this result.
		/// </summary>
		private bool CommitSchedule_()
		{
			// All edits go to schd. schedule_ is reassigned only after every check has passed, so
			// any early return below leaves schedule_ as it was.
			ReportSchedule schd = ReportSchedule.GetSchedule(schedule_);

			// The bounds come from udInterval, which is 1..1000 in the designer.
			if (udInterval.Value > udInterval.Max || udInterval.Value < udInterval.Min)
			{
				String msg = LocalizationUtils.GetString(resourceManager_, Strings.InvalidTimeIntervalText, udInterval.Min, udInterval.Max);
				String tlt = LocalizationUtils.GetString(resourceManager_, Strings.InvalidTimeIntervalTitle);
				MessageBox.Show(msg, tlt, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Focus is moved back to the interval box so the user can correct it right away.
				udInterval.Focus();
				return false;
			}

			//Check for valid format - a link requires the same mail and archive format
			if (chkPublishByMail.Checked &&
				chkArchive.Checked &&
				cbAddLink.Checked)
			{
				// A link in the mail needs the mail and the export to use the same format. The
				// text is parsed ignoring case, and a name that is not a ReportExportFormats
				// member throws.
				if ((ReportExportFormats)Enum.Parse(typeof(ReportExportFormats), cbMailFormat.TextBoxArea.Text, true) !=
					(ReportExportFormats)Enum.Parse(typeof(ReportExportFormats), cbArchiveFormat.TextBoxArea.Text, true))
				{
					String msg = LocalizationUtils.GetString(resourceManager_, Strings.InvalidLinkExportFormatText);
					String tlt = LocalizationUtils.GetString(resourceManager_, Strings.InvalidLinkExportFormatTitle);
					MessageBox.Show(msg, tlt, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// These three flags are always written, even when the blocks below keep older field
			// values.
			schd.MailingActivated = chkPublishByMail.Checked;
			schd.ArchivingActivated = chkArchive.Checked;
			schd.ScheduleActivated = rbEvery.Checked;
			
			// Mail fields are read only while mailing is on. Otherwise schd keeps the values it
			// already had.
			if (schd.MailingActivated)
			{
				// The From text is resolved to a sender object through a MailManager built from a
				// newly fetched sender list.
				MailManager mngr = new MailManager(receiveSendersListHandler_());
				schd.Sender = mngr.GetSender(mailPropertiesControl.From);
				schd.SetAddressees(mailPropertiesControl.Recipients);
				schd.MailFormat = (ReportExportFormats)Enum.Parse(typeof(ReportExportFormats), cbMailFormat.TextBoxArea.Text, true);
				schd.MailSubject = mailPropertiesControl.MailSubject;
				// The box is inverted back, the same way InitControls_ sets it: checked means
				// SendEmptyEmail false.
				schd.SendEmptyEmail = !cbSendEmpty.Checked;
			}
				
			if (schd.ArchivingActivated)
			{
				schd.ArchiveFormat = (ReportExportFormats)Enum.Parse(typeof(ReportExportFormats), cbArchiveFormat.TextBoxArea.Text, true);
				schd.ArchivePath = tbArchivePath.TextBoxArea.Text;
				// When the path callback rejects the path, the commit stops here and no message is
				// shown by this method.
				if(!ValidatePath_(schd.ArchivePath))
					return false;
			}

			// AddLink and SendLinkOnly are written only when both mail and archive are on.
			// Otherwise the earlier values stay in the schedule.
			if (schd.MailingActivated && schd.ArchivingActivated)
			{
				schd.AddLink = cbAddLink.Checked;
				schd.SendLinkOnly = cbOnlyLink.Checked;
			}

			// The start time, interval and unit are written only for a recurring schedule.
			if (schd.ScheduleActivated)
			{
				DateTime d = dpStartDate.Value;
				// Takes the date from the date picker and the hour and minute from the time
				// control, with seconds set to 0. For example, date 5 March with time 14:30:47
				// becomes 14:30:00 local, which is then converted to UTC.
				DateTime startingLocalTime = new DateTime(d.Year, dpStartDate.Value.Month, dpStartDate.Value.Day, timeCreatedFrom.Value.Hour, timeCreatedFrom.Value.Minute, 0);
				// The combined local time goes back to UTC, matching the ToLocalTime used when
				// loading.
				schd.Starting = startingLocalTime.ToUniversalTime();
				schd.TimeInterval = GetValidTimeInterval_();
				// The index is cast to the enum, which relies on the item order set up in
				// InitControls_.
				schd.TimeUnit = (ScheduledReportsTimeUnits)cbTimeUnits.SelectedIndex;
			}

			// schedule_ is set from the finished copy only here, after every check has passed.
			schedule_ = ReportSchedule.GetSchedule(schd);
			return true;
		}

		/// <summary>
		/// Clamps the value to the range of udInterval, which is 1..1000 in the designer. For
		/// example, 0 gives 1 and 1500 gives 1000. After the range check in CommitSchedule_, only
		/// the last branch is reached.
		/// </summary>
		private uint GetValidTimeInterval_()
		{
			if (udInterval.Value < udInterval.Min)
				return (uint)udInterval.Min;
			else if (udInterval.Value > udInterval.Max)
				return (uint)udInterval.Max;
			else
				return (uint)udInterval.Value;
		}

		/// <summary>
		/// Creates and lays out every control, sets the design-time defaults and wires the event
		/// handlers. These defaults include udInterval limited to 1..1000 and the checkboxes
		/// starting Indeterminate. rbNoSchedule, chkPublishByMail and chkArchive call
		/// Control_StateChanged. rbEvery has no handler, so switching between the two radio buttons
		/// is caught through rbNoSchedule's CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportScheduleDialog));
            this.gblDialog = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.topPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.timeCreatedFrom = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.dpStartDate = new Caltavex.UI.Common.Controls.Layout.LayoutDatePicker();
            this.cbTimeUnits = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.udInterval = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblStarting = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblAt = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.rbNoSchedule = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.rbEvery = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.gbMailPublishing = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.cbSendEmpty = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.cbOnlyLink = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.cbAddLink = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.mailPropertiesControl = new Caltavex.UI.Common.Controls.Basic.MailPropertiesControl();
            this.cbMailFormat = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.lblMailFormat = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.chkPublishByMail = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.gbFolderArchiving = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.panelSpaceDown = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.cbArchiveFormat = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.lblArchiveFormat = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnBrowse = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.tbArchivePath = new Xceed.Editors.WinTextBox();
            this.lblPath = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.chkArchive = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnOk = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnRunNow = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlBottomSpace = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.gblTopPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gblMail = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gblArchiving = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gblDialog)).BeginInit();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpStartDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTimeUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTimeUnits.DropDownControl)).BeginInit();
            this.gbMailPublishing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbMailFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbMailFormat.DropDownControl)).BeginInit();
            this.gbFolderArchiving.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbArchiveFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbArchiveFormat.DropDownControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbArchivePath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblTopPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblMail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblArchiving)).BeginInit();
            this.SuspendLayout();
            // 
            // gblDialog
            // 
            this.gblDialog.ContainerControl = this;
            this.gblDialog.SetConstraints(this.topPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 5), 0, 0, false));
            this.topPanel.Controls.Add(this.timeCreatedFrom);
            this.topPanel.Controls.Add(this.dpStartDate);
            this.topPanel.Controls.Add(this.cbTimeUnits);
            this.topPanel.Controls.Add(this.udInterval);
            this.topPanel.Controls.Add(this.lblStarting);
            this.topPanel.Controls.Add(this.lblAt);
            this.topPanel.Controls.Add(this.rbNoSchedule);
            this.topPanel.Controls.Add(this.rbEvery);
            this.topPanel.Location = new System.Drawing.Point(10, 0);
            this.gblDialog.SetMinimumSize(this.topPanel, new System.Drawing.Size(478, 103));
            this.topPanel.Name = "topPanel";
            this.topPanel.PreferredSize = new System.Drawing.Size(478, 103);
            this.gblDialog.SetPreferredSize(this.topPanel, new System.Drawing.Size(478, 103));
            this.topPanel.Size = new System.Drawing.Size(478, 103);
            this.topPanel.TabIndex = 0;
            this.topPanel.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // timeCreatedFrom
            // 
            this.timeCreatedFrom.AutoSize = true;
            this.timeCreatedFrom.BackColor = System.Drawing.Color.White;
            this.gblTopPanel.SetConstraints(this.timeCreatedFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 10), 0, 0, false));
            this.timeCreatedFrom.Location = new System.Drawing.Point(248, 75);
            this.timeCreatedFrom.Name = "timeCreatedFrom";
            this.timeCreatedFrom.ShowSeconds = false;
            this.timeCreatedFrom.Size = new System.Drawing.Size(63, 19);
            this.timeCreatedFrom.TabIndex = 5;
            this.timeCreatedFrom.Value = new System.DateTime(((int)(2006)), ((int)(1)), ((int)(12)), ((int)(10)), ((int)(40)), ((int)(47)), ((int)(250)));
            // 
            // dpStartDate
            // 
            this.dpStartDate.BackColor = System.Drawing.Color.White;
            this.gblTopPanel.SetConstraints(this.dpStartDate, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 10), 0, 0, false));
            this.dpStartDate.Controls.Add(this.dpStartDate.TextBoxArea);
            this.dpStartDate.DisplayFormatSpecifier = "d";
            this.dpStartDate.DropDownControl.Controls.Add(this.dpStartDate.DropDownControl.MonthHeader.PreviousButton);
            this.dpStartDate.DropDownControl.Controls.Add(this.dpStartDate.DropDownControl.MonthHeader.NextButton);
            this.dpStartDate.DropDownControl.Controls.Add(this.dpStartDate.DropDownControl.MonthHeader.TitleButton);
            this.dpStartDate.DropDownControl.CurrentDate = new System.DateTime(((int)(2007)), ((int)(1)), ((int)(2)), ((int)(23)), ((int)(59)), ((int)(0)), ((int)(0)));
            this.dpStartDate.DropDownControl.FirstMonth = new System.DateTime(((int)(2007)), ((int)(1)), ((int)(1)), ((int)(23)), ((int)(59)), ((int)(0)), ((int)(0)));
            // 
            // dpStartDate.DropDownControl
            // 
            this.dpStartDate.DropDownControl.MonthHeader.Height = 17;
            this.dpStartDate.DropDownControl.SelectedDate = new System.DateTime(((int)(2007)), ((int)(1)), ((int)(2)), ((int)(23)), ((int)(59)), ((int)(0)), ((int)(0)));
            this.dpStartDate.DropDownControl.TabIndex = 0;
            this.dpStartDate.DropDownControl.WeekDaysHeader.DayNames = new string[] {
                        "Mon",
                        "Tue",
                        "Wed",
                        "Thu",
                        "Fri",
                        "Sat",
                        "Sun"};
            this.dpStartDate.DropDownControl.WeekDaysHeader.FirstDayOfWeek = System.DayOfWeek.Sunday;
            this.dpStartDate.DropDownControl.WeekDaysHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.dpStartDate.EditFormatSpecifier = "d";
            this.dpStartDate.LimitWidth = true;
            this.dpStartDate.Location = new System.Drawing.Point(115, 75);
            this.dpStartDate.MinValue = new System.DateTime(((int)(2007)), ((int)(1)), ((int)(2)), ((int)(23)), ((int)(59)), ((int)(0)), ((int)(0)));
            this.dpStartDate.Name = "dpStartDate";
            this.dpStartDate.Size = new System.Drawing.Size(82, 19);
            this.dpStartDate.TabIndex = 4;
            this.dpStartDate.TabStop = true;
            // 
            // dpStartDate.TextBoxArea
            // 
            this.dpStartDate.TextBoxArea.Name = "";
            this.dpStartDate.TextBoxArea.ReadOnly = true;
            this.dpStartDate.TextBoxArea.TabIndex = 4;
            this.dpStartDate.TextBoxArea.TabStop = false;
            this.dpStartDate.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.dpStartDate.Value = new System.DateTime(((int)(2007)), ((int)(1)), ((int)(2)), ((int)(23)), ((int)(59)), ((int)(0)), ((int)(0)));
            // 
            // cbTimeUnits
            // 
            this.cbTimeUnits.AllowFreeText = false;
            this.cbTimeUnits.AutosizeColumn = 0;
            this.cbTimeUnits.BackColor = System.Drawing.Color.White;
            this.cbTimeUnits.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Unit", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.Ascending, true)});
            this.cbTimeUnits.ColumnWidthAdjustment = Xceed.Editors.ColumnWidthAdjustment.ResizeList;
            this.gblTopPanel.SetConstraints(this.cbTimeUnits, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 15, 0, 0), 0, 0, false));
            this.cbTimeUnits.Controls.Add(this.cbTimeUnits.TextBoxArea);
            this.cbTimeUnits.DisplayFormat = "%Unit%";
            this.cbTimeUnits.DropDownControl.TabIndex = 0;
            this.cbTimeUnits.DropDownDirection = Xceed.Editors.DropDownDirection.RightDown;
            this.cbTimeUnits.DropDownResizable = false;
            this.cbTimeUnits.Location = new System.Drawing.Point(173, 40);
            this.cbTimeUnits.Name = "cbTimeUnits";
            this.cbTimeUnits.Size = new System.Drawing.Size(75, 20);
            this.cbTimeUnits.TabIndex = 3;
            this.cbTimeUnits.TabStop = true;
            // 
            // cbTimeUnits.TextBoxArea
            // 
            this.cbTimeUnits.TextBoxArea.HideCaret = true;
            this.cbTimeUnits.TextBoxArea.Name = "";
            this.cbTimeUnits.TextBoxArea.ReadOnly = true;
            this.cbTimeUnits.TextBoxArea.TabIndex = 3;
            this.cbTimeUnits.TextBoxArea.TabStop = false;
            this.cbTimeUnits.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // udInterval
            // 
            this.udInterval.BackColor = System.Drawing.Color.White;
            this.gblTopPanel.SetConstraints(this.udInterval, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 0), 0, 0, false));
            this.udInterval.EnableUnlimited = false;
            this.udInterval.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.udInterval.Location = new System.Drawing.Point(115, 40);
            this.udInterval.Max = ((long)(1000));
            this.udInterval.Min = ((long)(1));
            this.udInterval.Name = "udInterval";
            this.udInterval.Size = new System.Drawing.Size(48, 20);
            this.udInterval.TabIndex = 2;
            this.udInterval.UnlimitedText = "unlimited";
            this.udInterval.Value = ((long)(1));
            // 
            // lblStarting
            // 
            this.lblStarting.AutoSize = true;
            this.gblTopPanel.SetConstraints(this.lblStarting, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 10), 0, 0, false));
            this.lblStarting.Location = new System.Drawing.Point(36, 81);
            this.lblStarting.Name = "lblStarting";
            this.lblStarting.Size = new System.Drawing.Size(43, 13);
            this.lblStarting.TabIndex = 43;
            this.lblStarting.Text = "Starting";
            // 
            // lblAt
            // 
            this.lblAt.AutoSize = true;
            this.gblTopPanel.SetConstraints(this.lblAt, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 10), 0, 0, false));
            this.lblAt.Location = new System.Drawing.Point(214, 81);
            this.lblAt.Name = "lblAt";
            this.lblAt.Size = new System.Drawing.Size(16, 13);
            this.lblAt.TabIndex = 42;
            this.lblAt.Text = "at";
            // 
            // rbNoSchedule
            // 
            this.rbNoSchedule.AutoSize = true;
            this.gblTopPanel.SetConstraints(this.rbNoSchedule, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 10, 0, 0), 0, 0, false));
            this.rbNoSchedule.Location = new System.Drawing.Point(15, 9);
            this.rbNoSchedule.Name = "rbNoSchedule";
            this.rbNoSchedule.Size = new System.Drawing.Size(100, 16);
            this.rbNoSchedule.TabIndex = 0;
            this.rbNoSchedule.TabStop = true;
            this.rbNoSchedule.Text = "No Schedule";
            this.rbNoSchedule.CheckedChanged += new System.EventHandler(this.Control_StateChanged);
            // 
            // rbEvery
            // 
            this.rbEvery.AutoSize = true;
            this.gblTopPanel.SetConstraints(this.rbEvery, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 15, 0, 0), 0, 0, false));
            this.rbEvery.Location = new System.Drawing.Point(15, 42);
            this.rbEvery.Name = "rbEvery";
            this.rbEvery.Size = new System.Drawing.Size(63, 16);
            this.rbEvery.TabIndex = 1;
            this.rbEvery.TabStop = true;
            this.rbEvery.Text = "Every";
            // 
            // gbMailPublishing
            // 
            this.gblDialog.SetConstraints(this.gbMailPublishing, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 8, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 5), 0, 0, false));
            this.gbMailPublishing.Controls.Add(this.cbSendEmpty);
            this.gbMailPublishing.Controls.Add(this.cbOnlyLink);
            this.gbMailPublishing.Controls.Add(this.cbAddLink);
            this.gbMailPublishing.Controls.Add(this.mailPropertiesControl);
            this.gbMailPublishing.Controls.Add(this.cbMailFormat);
            this.gbMailPublishing.Controls.Add(this.lblMailFormat);
            this.gbMailPublishing.Controls.Add(this.chkPublishByMail);
            this.gbMailPublishing.Location = new System.Drawing.Point(10, 108);
            this.gblDialog.SetMinimumSize(this.gbMailPublishing, new System.Drawing.Size(478, 330));
            this.gbMailPublishing.Name = "gbMailPublishing";
            this.gbMailPublishing.PreferredSize = new System.Drawing.Size(478, 330);
            this.gblDialog.SetPreferredSize(this.gbMailPublishing, new System.Drawing.Size(478, 330));
            this.gbMailPublishing.Size = new System.Drawing.Size(478, 330);
            this.gbMailPublishing.TabIndex = 1;
            this.gbMailPublishing.TabStop = false;
            this.gbMailPublishing.Text = "Mail Publishing";
            // 
            // cbSendEmpty
            // 
            this.cbSendEmpty.Checked = true;
            this.cbSendEmpty.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.gblMail.SetConstraints(this.cbSendEmpty, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 10), 0, 0, false));
            this.cbSendEmpty.HGap = 6;
            this.cbSendEmpty.Location = new System.Drawing.Point(5, 301);
            this.cbSendEmpty.Name = "cbSendEmpty";
            this.cbSendEmpty.PreferredSize = new System.Drawing.Size(458, 19);
            this.cbSendEmpty.Size = new System.Drawing.Size(458, 19);
            this.cbSendEmpty.TabIndex = 64;
            this.cbSendEmpty.Text = "Send mail only if report is not empty";
            this.cbSendEmpty.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // cbOnlyLink
            // 
            this.cbOnlyLink.Checked = true;
            this.cbOnlyLink.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.gblMail.SetConstraints(this.cbOnlyLink, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 10), 0, 0, false));
            this.cbOnlyLink.HGap = 6;
            this.cbOnlyLink.Location = new System.Drawing.Point(20, 272);
            this.cbOnlyLink.Name = "cbOnlyLink";
            this.cbOnlyLink.PreferredSize = new System.Drawing.Size(357, 19);
            this.cbOnlyLink.Size = new System.Drawing.Size(357, 19);
            this.cbOnlyLink.TabIndex = 63;
            this.cbOnlyLink.Text = "Only send link in mail body (without results)";
            this.cbOnlyLink.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // cbAddLink
            // 
            this.cbAddLink.Checked = true;
            this.cbAddLink.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.gblMail.SetConstraints(this.cbAddLink, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
            this.cbAddLink.HGap = 6;
            this.cbAddLink.Location = new System.Drawing.Point(5, 242);
            this.cbAddLink.Name = "cbAddLink";
            this.cbAddLink.PreferredSize = new System.Drawing.Size(458, 25);
            this.cbAddLink.Size = new System.Drawing.Size(458, 25);
            this.cbAddLink.TabIndex = 62;
            this.cbAddLink.Text = "Add Link to Export Folder (available only if Export to Folder selected)";
            this.cbAddLink.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.cbAddLink.CheckStateChanged += new System.EventHandler(this.cbAddLink_CheckStateChanged);
            // 
            // mailPropertiesControl
            // 
            this.mailPropertiesControl.BackColor = System.Drawing.Color.FromArgb(((int)(222)), ((int)(224)), ((int)(226)));
            this.gblMail.SetConstraints(this.mailPropertiesControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 5, 5), 0, 0, false));
            this.mailPropertiesControl.From = "";
            this.mailPropertiesControl.Location = new System.Drawing.Point(20, 44);
            this.mailPropertiesControl.MailMngr = null;
            this.mailPropertiesControl.MailSubject = "";
            this.gblMail.SetMinimumSize(this.mailPropertiesControl, new System.Drawing.Size(232, 88));
            this.mailPropertiesControl.Name = "mailPropertiesControl";
            this.gblMail.SetPreferredSize(this.mailPropertiesControl, new System.Drawing.Size(232, 88));
            this.mailPropertiesControl.Recipients = new string[0];
            this.mailPropertiesControl.Size = new System.Drawing.Size(453, 160);
            this.mailPropertiesControl.TabIndex = 7;
            // 
            // cbMailFormat
            // 
            this.cbMailFormat.AllowFreeText = false;
            this.cbMailFormat.AutosizeColumn = 0;
            this.cbMailFormat.BackColor = System.Drawing.Color.White;
            this.cbMailFormat.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Format", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.Ascending, true)});
            this.gblMail.SetConstraints(this.cbMailFormat, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this.cbMailFormat.Controls.Add(this.cbMailFormat.TextBoxArea);
            this.cbMailFormat.DisplayFormat = "%Format%";
            this.cbMailFormat.DropDownControl.TabIndex = 0;
            this.cbMailFormat.DropDownResizable = false;
            this.cbMailFormat.Location = new System.Drawing.Point(115, 209);
            this.gblMail.SetMinimumSize(this.cbMailFormat, new System.Drawing.Size(130, 23));
            this.cbMailFormat.Name = "cbMailFormat";
            this.gblMail.SetPreferredSize(this.cbMailFormat, new System.Drawing.Size(130, 23));
            this.cbMailFormat.Size = new System.Drawing.Size(130, 23);
            this.cbMailFormat.TabIndex = 8;
            this.cbMailFormat.TabStop = true;
            // 
            // cbMailFormat.TextBoxArea
            // 
            this.cbMailFormat.TextBoxArea.HideCaret = true;
            this.cbMailFormat.TextBoxArea.Name = "";
            this.cbMailFormat.TextBoxArea.ReadOnly = true;
            this.cbMailFormat.TextBoxArea.TabIndex = 2;
            this.cbMailFormat.TextBoxArea.TabStop = false;
            this.cbMailFormat.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // lblMailFormat
            // 
            this.lblMailFormat.AutoSize = true;
            this.gblMail.SetConstraints(this.lblMailFormat, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 5, 10), 0, 0, false));
            this.lblMailFormat.Location = new System.Drawing.Point(25, 214);
            this.lblMailFormat.Name = "lblMailFormat";
            this.lblMailFormat.Size = new System.Drawing.Size(75, 13);
            this.lblMailFormat.TabIndex = 61;
            this.lblMailFormat.Text = "Export Format:";
            // 
            // chkPublishByMail
            // 
            this.chkPublishByMail.Checked = true;
            this.chkPublishByMail.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.gblMail.SetConstraints(this.chkPublishByMail, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 20, 0, 0), 0, 0, false));
            this.chkPublishByMail.HGap = 6;
            this.chkPublishByMail.Location = new System.Drawing.Point(5, 20);
            this.chkPublishByMail.Name = "chkPublishByMail";
            this.chkPublishByMail.PreferredSize = new System.Drawing.Size(400, 19);
            this.chkPublishByMail.Size = new System.Drawing.Size(400, 19);
            this.chkPublishByMail.TabIndex = 6;
            this.chkPublishByMail.Text = "Publish by Mail";
            this.chkPublishByMail.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.chkPublishByMail.CheckStateChanged += new System.EventHandler(this.Control_StateChanged);
            // 
            // gbFolderArchiving
            // 
            this.gblDialog.SetConstraints(this.gbFolderArchiving, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 5, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 10), 0, 0, false));
            this.gbFolderArchiving.Controls.Add(this.panelSpaceDown);
            this.gbFolderArchiving.Controls.Add(this.cbArchiveFormat);
            this.gbFolderArchiving.Controls.Add(this.lblArchiveFormat);
            this.gbFolderArchiving.Controls.Add(this.btnBrowse);
            this.gbFolderArchiving.Controls.Add(this.tbArchivePath);
            this.gbFolderArchiving.Controls.Add(this.lblPath);
            this.gbFolderArchiving.Controls.Add(this.chkArchive);
            this.gbFolderArchiving.Location = new System.Drawing.Point(10, 443);
            this.gblDialog.SetMinimumSize(this.gbFolderArchiving, new System.Drawing.Size(478, 126));
            this.gbFolderArchiving.Name = "gbFolderArchiving";
            this.gbFolderArchiving.PreferredSize = new System.Drawing.Size(478, 126);
            this.gblDialog.SetPreferredSize(this.gbFolderArchiving, new System.Drawing.Size(478, 126));
            this.gbFolderArchiving.Size = new System.Drawing.Size(478, 126);
            this.gbFolderArchiving.TabIndex = 2;
            this.gbFolderArchiving.TabStop = false;
            this.gbFolderArchiving.Text = "Report Archiving";
            // 
            // panelSpaceDown
            // 
            this.gblArchiving.SetConstraints(this.panelSpaceDown, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 10), 0, 0, false));
            this.panelSpaceDown.Location = new System.Drawing.Point(310, 89);
            this.gblArchiving.SetMinimumSize(this.panelSpaceDown, new System.Drawing.Size(65, 19));
            this.panelSpaceDown.Name = "panelSpaceDown";
            this.panelSpaceDown.PreferredSize = new System.Drawing.Size(65, 19);
            this.gblArchiving.SetPreferredSize(this.panelSpaceDown, new System.Drawing.Size(65, 19));
            this.panelSpaceDown.Size = new System.Drawing.Size(65, 19);
            this.panelSpaceDown.TabIndex = 62;
            // 
            // cbArchiveFormat
            // 
            this.cbArchiveFormat.AllowFreeText = false;
            this.cbArchiveFormat.AutosizeColumn = 0;
            this.cbArchiveFormat.BackColor = System.Drawing.Color.White;
            this.cbArchiveFormat.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Format", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.Ascending, true)});
            this.cbArchiveFormat.ColumnWidthAdjustment = Xceed.Editors.ColumnWidthAdjustment.ResizeList;
            this.gblArchiving.SetConstraints(this.cbArchiveFormat, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 10), 0, 0, false));
            this.cbArchiveFormat.Controls.Add(this.cbArchiveFormat.TextBoxArea);
            this.cbArchiveFormat.DisplayFormat = "%Format%";
            this.cbArchiveFormat.DropDownControl.TabIndex = 0;
            this.cbArchiveFormat.DropDownDirection = Xceed.Editors.DropDownDirection.RightDown;
            this.cbArchiveFormat.DropDownResizable = false;
            this.cbArchiveFormat.Location = new System.Drawing.Point(100, 89);
            this.gblArchiving.SetMinimumSize(this.cbArchiveFormat, new System.Drawing.Size(210, 19));
            this.cbArchiveFormat.Name = "cbArchiveFormat";
            this.gblArchiving.SetPreferredSize(this.cbArchiveFormat, new System.Drawing.Size(210, 19));
            this.cbArchiveFormat.Size = new System.Drawing.Size(210, 19);
            this.cbArchiveFormat.TabIndex = 13;
            this.cbArchiveFormat.TabStop = true;
            // 
            // cbArchiveFormat.TextBoxArea
            // 
            this.cbArchiveFormat.TextBoxArea.HideCaret = true;
            this.cbArchiveFormat.TextBoxArea.Name = "";
            this.cbArchiveFormat.TextBoxArea.ReadOnly = true;
            this.cbArchiveFormat.TextBoxArea.TabIndex = 3;
            this.cbArchiveFormat.TextBoxArea.TabStop = false;
            this.cbArchiveFormat.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // lblArchiveFormat
            // 
            this.lblArchiveFormat.AutoSize = true;
            this.gblArchiving.SetConstraints(this.lblArchiveFormat, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 10, 0, 10), 0, 0, false));
            this.lblArchiveFormat.Location = new System.Drawing.Point(25, 95);
            this.lblArchiveFormat.Name = "lblArchiveFormat";
            this.lblArchiveFormat.Size = new System.Drawing.Size(75, 13);
            this.lblArchiveFormat.TabIndex = 56;
            this.lblArchiveFormat.Text = "Export Format:";
            // 
            // btnBrowse
            // 
            this.btnBrowse.AutoSize = true;
            this.gblArchiving.SetConstraints(this.btnBrowse, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 15, 0), 0, 0, false));
            this.btnBrowse.HGap = 15;
            this.btnBrowse.Location = new System.Drawing.Point(375, 56);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(88, 23);
            this.btnBrowse.TabIndex = 12;
            this.btnBrowse.Text = "Browse ...";
            this.btnBrowse.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // tbArchivePath
            // 
            this.gblArchiving.SetConstraints(this.tbArchivePath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 10, 0), 0, 0, false));
            this.tbArchivePath.Controls.Add(this.tbArchivePath.TextBoxArea);
            this.tbArchivePath.DropDownButton = null;
            this.tbArchivePath.Location = new System.Drawing.Point(100, 57);
            this.gblArchiving.SetMinimumSize(this.tbArchivePath, new System.Drawing.Size(216, 20));
            this.tbArchivePath.Name = "tbArchivePath";
            this.gblArchiving.SetPreferredSize(this.tbArchivePath, new System.Drawing.Size(216, 20));
            this.tbArchivePath.Size = new System.Drawing.Size(265, 20);
            this.tbArchivePath.TabIndex = 11;
            this.tbArchivePath.TabStop = true;
            // 
            // tbArchivePath.TextBoxArea
            // 
            this.tbArchivePath.TextBoxArea.MaxLength = 255;
            this.tbArchivePath.TextBoxArea.Name = "";
            this.tbArchivePath.TextBoxArea.TabIndex = 1;
            this.tbArchivePath.TextBoxArea.TabStop = false;
            this.tbArchivePath.TextBoxArea.TextChanged += new System.EventHandler(this.tbArchivePath_TextBoxArea_TextChanged);
            this.tbArchivePath.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.gblArchiving.SetConstraints(this.lblPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 10, 0, 0), 0, 0, false));
            this.lblPath.Location = new System.Drawing.Point(25, 61);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(70, 13);
            this.lblPath.TabIndex = 51;
            this.lblPath.Text = "Folder Name:";
            // 
            // chkArchive
            // 
            this.chkArchive.Checked = true;
            this.chkArchive.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.gblArchiving.SetConstraints(this.chkArchive, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 20, 0, 0), 0, 0, false));
            this.chkArchive.HGap = 6;
            this.chkArchive.Location = new System.Drawing.Point(5, 27);
            this.chkArchive.Name = "chkArchive";
            this.chkArchive.PreferredSize = new System.Drawing.Size(300, 19);
            this.chkArchive.Size = new System.Drawing.Size(300, 19);
            this.chkArchive.TabIndex = 10;
            this.chkArchive.Text = "Export to Folder";
            this.chkArchive.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.chkArchive.CheckStateChanged += new System.EventHandler(this.Control_StateChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gblDialog.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomRight, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(416, 579);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnOk
            // 
            this.btnOk.AutoSize = true;
            this.gblDialog.SetConstraints(this.btnOk, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomRight, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.HGap = 15;
            this.btnOk.Location = new System.Drawing.Point(366, 579);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(50, 23);
            this.btnOk.TabIndex = 15;
            this.btnOk.Text = "OK";
            this.btnOk.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnRunNow
            // 
            this.btnRunNow.AutoSize = true;
            this.gblDialog.SetConstraints(this.btnRunNow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.btnRunNow.HGap = 15;
            this.btnRunNow.Location = new System.Drawing.Point(283, 579);
            this.btnRunNow.Name = "btnRunNow";
            this.btnRunNow.Size = new System.Drawing.Size(83, 23);
            this.btnRunNow.TabIndex = 16;
            this.btnRunNow.Text = "Run Now";
            this.btnRunNow.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnRunNow.Click += new System.EventHandler(this.btnRunNow_Click);
            // 
            // pnlBottomSpace
            // 
            this.gblDialog.SetConstraints(this.pnlBottomSpace, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomSpace.Location = new System.Drawing.Point(0, 0);
            this.gblDialog.SetMinimumSize(this.pnlBottomSpace, new System.Drawing.Size(0, 0));
            this.pnlBottomSpace.Name = "pnlBottomSpace";
            this.pnlBottomSpace.PreferredSize = new System.Drawing.Size(0, 0);
            this.gblDialog.SetPreferredSize(this.pnlBottomSpace, new System.Drawing.Size(0, 0));
            this.pnlBottomSpace.Size = new System.Drawing.Size(0, 0);
            this.pnlBottomSpace.TabIndex = 63;
            // 
            // btnHelp
            // 
            this.gblDialog.SetConstraints(this.btnHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
            this.btnHelp.Disable = ((System.Drawing.Image)(resources.GetObject("btnHelp.Disable")));
            this.btnHelp.HelpTopic = "HelpTopics_General_Base";
            this.btnHelp.Location = new System.Drawing.Point(10, 580);
            this.btnHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("btnHelp.MouseOver")));
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Normal = ((System.Drawing.Image)(resources.GetObject("btnHelp.Normal")));
            this.btnHelp.Pressed = false;
            this.btnHelp.Selected = ((System.Drawing.Image)(resources.GetObject("btnHelp.Selected")));
            this.btnHelp.Size = new System.Drawing.Size(22, 22);
            this.btnHelp.TabIndex = 18;
            // 
            // gblTopPanel
            // 
            this.gblTopPanel.ContainerControl = this.topPanel;
            // 
            // gblMail
            // 
            this.gblMail.ContainerControl = this.gbMailPublishing;
            // 
            // gblArchiving
            // 
            this.gblArchiving.ContainerControl = this.gbFolderArchiving;
            // 
            // ReportScheduleDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(222)), ((int)(224)), ((int)(226)));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(498, 607);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.pnlBottomSpace);
            this.Controls.Add(this.btnRunNow);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbFolderArchiving);
            this.Controls.Add(this.gbMailPublishing);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ReportScheduleDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Schedule Report";
            ((System.ComponentModel.ISupportInitialize)(this.gblDialog)).EndInit();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpStartDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTimeUnits.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTimeUnits)).EndInit();
            this.gbMailPublishing.ResumeLayout(false);
            this.gbMailPublishing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbMailFormat.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbMailFormat)).EndInit();
            this.gbFolderArchiving.ResumeLayout(false);
            this.gbFolderArchiving.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbArchiveFormat.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbArchiveFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbArchivePath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblTopPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblMail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblArchiving)).EndInit();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Disposes the components container that holds the layouts, and then the form itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

  
		/// <summary>
		/// Shared handler for the schedule radio buttons and the mail and archive checkboxes. Any
		/// of them can change which groups are enabled.
		/// </summary>
		private void Control_StateChanged(object sender, EventArgs e)
		{
			UpdateControlsStates_();
		}
		/// <summary>
		/// isOK_ becomes true only after CommitSchedule_ succeeds. A failed commit returns before
		/// it is set.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (!CommitSchedule_())
				return;

			isOK_ = true;
			Close();
		}

		public delegate void EventRunScheduleNowHandler(ReportScheduleDialog scheduleDialog);
		/// <summary>
		/// Raised by Run Now with this dialog. The subscriber reads Schedule and must call
		/// RunNowCompleted when finished, because that call enables the controls again.
		/// </summary>
		public event EventRunScheduleNowHandler OnRunScheduleNow;

		/// <summary>
		/// Run Now and OK share CommitSchedule_, so the same checks apply before a run.
		/// </summary>
		private void btnRunNow_Click(object sender, EventArgs e)
		{
			// Run Now commits first, so Schedule changes even if the dialog is then cancelled,
			// while IsOK stays false.
			if (!CommitSchedule_())
				return;

			if (OnRunScheduleNow != null)
			{
				// Controls are disabled before the event is raised, and RunNowCompleted enables
				// them again. If nothing subscribes, the schedule is committed but no run starts.
				ToggleAllEnable_(false);
				OnRunScheduleNow(this);
			}
		}

		private void UpdateOkState_()
		{
			// rbEvery.Enabled is false during a Run Now, so this counts as no schedule then. With
			// no schedule, OK is always allowed. With a schedule, at least one of mail or archive
			// must be on, and each one that is on must be valid.
			bool scheduleEnabled = rbEvery.Checked && rbEvery.Enabled;
			bool publishEnabled = scheduleEnabled && chkPublishByMail.CheckState == CheckState.Checked;
			bool archiveEnabled = scheduleEnabled && chkArchive.CheckState == CheckState.Checked;

			if (!scheduleEnabled)
			{
				btnOk.Enabled = true;
				return;
			}

			if (publishEnabled)
			{
				if (archiveEnabled)
					btnOk.Enabled = ValidateMail_() && ValidateArchive_();
				else
					btnOk.Enabled = ValidateMail_();
			}
			else
			{	
				if (archiveEnabled)
					btnOk.Enabled = ValidateArchive_();
				else
					btnOk.Enabled = false;
			}
		}
		private void UpdateRunNowState_()
		{
			// Run Now needs a schedule and at least one valid output. Otherwise it follows the
			// same rules as OK.
			bool scheduleEnabled = rbEvery.Checked && rbEvery.Enabled;
			bool publishEnabled = scheduleEnabled && chkPublishByMail.CheckState == CheckState.Checked;
			bool archiveEnabled = scheduleEnabled && chkArchive.CheckState == CheckState.Checked;

			if (!scheduleEnabled)
			{
				btnRunNow.Enabled = false;
				return;
			}

			if (publishEnabled)
			{
				if (archiveEnabled)
					btnRunNow.Enabled = ValidateMail_() && ValidateArchive_();
				else
					btnRunNow.Enabled = ValidateMail_();
			}
			else
			{	
				if (archiveEnabled)
					btnRunNow.Enabled = ValidateArchive_();
				else
					btnRunNow.Enabled = false;
			}
		}
		/// <summary>
		/// Central state update, called after any change that affects the form. The three flags are
		/// layered: publishing and archiving count as enabled only when a schedule is enabled.
		/// </summary>
		private void UpdateControlsStates_()
		{
			bool scheduleEnabled = rbEvery.Checked && rbEvery.Enabled;
			bool publishEnabled = scheduleEnabled && chkPublishByMail.CheckState == CheckState.Checked;
			bool archiveEnabled = scheduleEnabled && chkArchive.CheckState == CheckState.Checked;

			// The button states are decided from the checkbox states, not from the enabled state
			// of the groups, so calling them before the group updates does not change their
			// result.
			UpdateRunNowState_();
			UpdateOkState_();
			UpdateSchedControlsStates_(scheduleEnabled);
			UpdateMailControlsStates_(publishEnabled);
			UpdateArchiveControlsStates_(archiveEnabled);

			// A link needs both mail and archive enabled. With either one off, the add-link box
			// and, through the next line, the only-link box are disabled.
			cbAddLink.Enabled = publishEnabled && archiveEnabled;
			// This reads cbAddLink.Enabled, which is set on the line above, so the order of these
			// two lines matters.
			cbOnlyLink.Enabled = (cbAddLink.CheckState == CheckState.Checked) && cbAddLink.Enabled;
		}

		/// <summary>
		/// Covers the mail control, the mail format and the send-if-not-empty box. cbAddLink and
		/// cbOnlyLink are handled in UpdateControlsStates_.
		/// </summary>
		private void UpdateMailControlsStates_(bool enable)
		{
			mailPropertiesControl.Enabled = enable;
			cbMailFormat.Enabled = enable;
			cbSendEmpty.Enabled = enable;
		}
		private void UpdateArchiveControlsStates_(bool enable)
		{
			cbArchiveFormat.Enabled = enable;
			tbArchivePath.Enabled = enable;
			btnBrowse.Enabled = enable;
		}
		/// <summary>
		/// The mail and archive checkboxes are part of this group, so with no schedule they are
		/// greyed out but keep their checked state.
		/// </summary>
		private void UpdateSchedControlsStates_(bool enable)
		{
			udInterval.Enabled = enable;
			cbTimeUnits.Enabled = enable;
			dpStartDate.Enabled = enable;
			timeCreatedFrom.Enabled = enable;
			chkPublishByMail.Enabled = enable;
			chkArchive.Enabled = enable;
		}

		public delegate void EventApplyMailSendersHandler(MailManager manager, System.ComponentModel.CancelEventArgs e);
		/// <summary>
		/// Forwarded from the mail control by mailPropertiesControl_OnApplyMailSenders. The handler
		/// can use e to cancel.
		/// </summary>
		public event EventApplyMailSendersHandler OnApplyMailSenders;
		public delegate bool EventValidateMailSender(MailSender sender, Form parent);
		/// <summary>
		/// Forwarded from the mail control. With no subscriber every sender is accepted.
		/// </summary>
		public event EventValidateMailSender OnValidateMailSender;

		/// <summary>
		/// Only the radio buttons and Cancel are switched directly. Since scheduleEnabled needs
		/// rbEvery.Enabled, disabling rbEvery makes UpdateControlsStates_ disable the schedule,
		/// mail and archive groups as well as Run Now.
		/// </summary>
		private void ToggleAllEnable_(bool enable)
		{
			Cursor c = (enable ? Cursors.Default : Cursors.WaitCursor);

			this.Cursor = c;
			rbEvery.Enabled = rbNoSchedule.Enabled = btnCancel.Enabled = enable;
			UpdateControlsStates_();
		}

		/// <summary>
		/// Returns true when mailing is off, so that UpdateOkState_ can AND it with the archive
		/// check.
		/// </summary>
		private bool ValidateMail_()
		{
			// Indeterminate counts as invalid. The designer starts the checkboxes as
			// Indeterminate, and InitControls_ replaces that with Checked or Unchecked.
			if (chkPublishByMail.CheckState == CheckState.Unchecked)
				return true;
			else if (chkPublishByMail.CheckState == CheckState.Checked)
			{
				// Subject, at least one recipient, sender and format are all required.
				if (mailPropertiesControl.MailSubject.Length < 1 ||
					mailPropertiesControl.Recipients.Length < 1 ||
					mailPropertiesControl.From.Length < 1 ||
					cbMailFormat.TextBoxArea.Text.Length < 1)
					return false;

				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Returns true when archiving is unchecked and false when it is Indeterminate, in the same
		/// way as ValidateMail_.
		/// </summary>
		private bool ValidateArchive_()
		{
			if (chkArchive.CheckState == CheckState.Unchecked)
				return true;
			else if (chkArchive.CheckState == CheckState.Checked)
			{
				// A path and a format are required. Whether the path exists is checked only at
				// commit, through ValidatePath_.
				if (tbArchivePath.TextBoxArea.Text.Length < 1 ||
					cbArchiveFormat.TextBoxArea.Text.Length < 1)
					return false;

				return true;
			}
			else
				return false;
		}


		private void mailPropertiesControl_OnApplyMailSenders(MailManager mailManager, System.ComponentModel.CancelEventArgs e)
		{
			// This is forwarded only when a subscriber exists. Otherwise e is left unchanged.
			if (OnApplyMailSenders != null)
				OnApplyMailSenders(mailManager, e);
		}

        /// <summary>
        /// Changes inside the mail control, such as subject or recipients, affect ValidateMail_, so
        /// the buttons are updated again.
        /// </summary>
        private void mailPropertiesControl_OnGuiStateChanged()
		{
			UpdateControlsStates_();
		}

        private bool mailPropertiesControl_OnValidateMailSender(MailSender sender, Form parent)
		{
			bool retVal = true;

			// When no one subscribes, the sender is accepted.
			if (OnValidateMailSender != null)
				retVal = OnValidateMailSender(sender, parent);

			return retVal;
		}

		/// <summary>
		/// Typing or browsing a path changes ValidateArchive_, so OK and Run Now are updated on
		/// each edit.
		/// </summary>
		private void tbArchivePath_TextBoxArea_TextChanged(object sender, EventArgs e)
		{
			UpdateControlsStates_();
		}

		/// <summary>
		/// Runs when only the add-link box changes, which does not call UpdateControlsStates_.
		/// </summary>
		private void cbAddLink_CheckStateChanged(object sender, EventArgs e)
		{
			// This keeps the same rule as the end of UpdateControlsStates_ when only the add-link
			// box changes.
			cbOnlyLink.Enabled = (cbAddLink.CheckState == CheckState.Checked) && cbAddLink.Enabled;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// The browser is created in a using block so it is disposed after the dialog closes,
			// whether or not a folder was chosen.
			using (BrowseForFolderLauncher folderBrowser = new BrowseForFolderLauncher())
			{
				// The browser opens at the current path. The text box changes only on OK, and that
				// change updates the control states through TextChanged.
				folderBrowser.SelectedPath = tbArchivePath.TextBoxArea.Text;
				folderBrowser.Description = LocalizationUtils.GetString(resourceManager_, Strings.ChooseInventoryFolder);

				if (folderBrowser.ShowDialog(this) == DialogResult.OK)
				{
					tbArchivePath.TextBoxArea.Text = folderBrowser.SelectedPath;
				}
			}
		}
	}
}
