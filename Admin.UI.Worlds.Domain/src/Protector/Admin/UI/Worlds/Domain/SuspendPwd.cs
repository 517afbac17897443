/*
 * Shows a dialog that asks the domain manager for a one-time suspension password for a named
 * computer and displays it so the user can copy it or send it by email. Before use, the host sets
 * DomainMgr and Tracer and calls Localize, which stores the resource manager and fills the
 * duration list. HostName can then pre-fill the computer name. Typing a name enables Generate.
 * Generate passes the name, note and duration to GetNextOTP and formats the returned bytes as the
 * password. Server errors are turned into localized dialogs, and one of them can raise InitOTP so
 * the host can initialize the client.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

using Caltavex.Protector.Admin.UI.Controls.Domain;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;

using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;

using Caltavex.Common.Domain;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    /// <summary>
    /// Dialog for granting a suspension password to a client computer.
    /// </summary>
    public class SuspendPwd : Form 
    {
        /// <summary>
        /// Passed to GetNextOTP as its expiration argument on every Generate click.
        /// </summary>
        private const int DEFAULT_EXPIRATION_IN_DAYS = 30;

        #region Consts
        /// <summary>
        /// The directory holding the executing assembly; consoleconfig.xml is looked up beside it.
        /// </summary>
        public static readonly string AppBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static readonly string ConfigFile = Path.Combine(AppBase, "consoleconfig.xml");
        /// <summary>
        /// The key in the config file whose value, when non-empty, replaces the resource-based
        /// email subject.
        /// </summary>
        public static readonly string SuspensionMailSubjectReplace = "SuspensionMailSubjectReplace";
        /// <summary>
        /// The key in the config file whose value, when non-empty, is used as a String.Format
        /// pattern for the email body, with five arguments.
        /// </summary>
        public static readonly string SuspensionMailBodyReplace = "SuspensionMailBodyReplace";
        
        #endregion

        #region Members
        /// <summary>
        /// Written only through DomainMgr and used by the Generate handler, so it must be assigned
        /// before the user can click Generate.
        /// </summary>
        private Caltavex.Common.Domain.IDomainManager _domainMgr;
        /// <summary>
        /// Holds the per-class clone made by the Tracer setter. The generate error path checks it
        /// for null, but the copy-control error handler does not.
        /// </summary>
        private Tracer _tracer;
        /// <summary>
        /// Stored by Localize and reused later for error and email text, so Localize must run
        /// before either of those paths.
        /// </summary>
        private ResourceManager _resourceMgr;
        #endregion

        #region Controls
        private Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
        private System.Windows.Forms.Panel _bottomPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _bottomGridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _closeBtn;
        private System.Windows.Forms.Panel _upperPanel;
        private System.Windows.Forms.Panel _centerPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _compLabel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _durationLabel;
        private System.Windows.Forms.Panel _suspentionPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _suspentionGridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox _durationDropDown;
        private System.Windows.Forms.Panel _compPanel;
        private System.Windows.Forms.Panel _durationPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _compGridBagLayout;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _durationGridBagLayout;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _centerGridBagLayout;
        private System.Windows.Forms.Panel _notePanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _generateBtn;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _pwdGridBagLayout;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _noteGidBagLayout;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _noteLabel;
        private Xceed.Editors.WinTextBox _noteTextBox;
        /// <summary>
        /// The drop-down button of the duration combo box, also passed to
        /// LayoutComboBox.SetDropDownSize.
        /// </summary>
        private Xceed.Editors.WinButton dropDownButton2;
        private Xceed.Editors.WinTextBox _compTextBox;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _hlpPictureBox;
        private Caltavex.UI.Common.Controls.Basic.CopyPasswordControl _copyPasswordControl;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Strings
        /// <summary>
        /// Resource keys only. Each constant's value equals its name and is resolved through
        /// LocalizationUtils with _resourceMgr.
        /// </summary>
        private abstract class Strings
		{
			public const string SuspendPwd_closeBtn = "SuspendPwd_closeBtn";

			public const string SuspendPwd_compLabel = "SuspendPwd_compLabel";
			public const string SuspendPwd_durationLabel = "SuspendPwd_durationLabel";
			public const string SuspendPwd_browseBtn = "SuspendPwd_browseBtn";
			public const string SuspendPwd_pwdGroupBox = "SuspendPwd_pwdGroupBox";
			public const string SuspendPwd_copyPwdBtn = "SuspendPwd_copyPwdBtn";
			public const string SuspendPwd_emailBtn = "SuspendPwd_emailBtn";
			public const string SuspendPwd_noteLabel = "SuspendPwd_noteLabel";
			public const string SuspendPwd_generateBtn = "SuspendPwd_generateBtn";

			public const string SuspendPwd = "SuspendPwd";
            /// <summary>
            /// These five period keys are added to the combo box in this order. The selected index
            /// is cast straight to OTPTimePeriods, so the order must match that enum's numeric
            /// values.
            /// </summary>
            public const string SuspendPwd_TimePeriod_Period15minutes = "SuspendPwd_TimePeriod_Period15minutes";
            public const string SuspendPwd_TimePeriod_Period2Hours = "SuspendPwd_TimePeriod_Period2Hours";
            public const string SuspendPwd_TimePeriod_Period6Hours = "SuspendPwd_TimePeriod_Period6Hours";
            public const string SuspendPwd_TimePeriod_Period1Day = "SuspendPwd_TimePeriod_Period1Day";
            public const string SuspendPwd_TimePeriod_Period1Week = "SuspendPwd_TimePeriod_Period1Week";
            

        public const string SuspendPwd_Erros_InvalidCompName = "SuspendPwd_Erros_InvalidCompName";
            public const string SuspendPwd_Erros_InitError = "SuspendPwd_Erros_InitError";
            public const string SuspendPwd_Erros_AccessDeniedCompartment = "SuspendPwd_Erros_AccessDeniedCompartment";
            public const string SuspendPwd_Erros_UnknownError = "SuspendPwd_Erros_UnknownError";
            public const string SuspendPwd_Errors_AccessDenied = "SuspendPwd_Errors_AccessDenied";
            public const string SuspendPwd_Errors_NameUnknown = "SuspendPwd_Errors_NameUnknown";

			public const string SuspendPwd_Email_Subject = "SuspendPwd_Email_Subject";
			public const string SuspendPwd_Email_ComputerLbl = "SuspendPwd_Email_ComputerLbl";
			public const string SuspendPwd_Email_PeriodLbl = "SuspendPwd_Email_PeriodLbl";
			public const string SuspendPwd_Email_NotesLbl = "SuspendPwd_Email_NotesLbl";
			public const string SuspendPwd_Email_PasswordLbl = "SuspendPwd_Email_PasswordLbl";
			public const string SuspendPwd_Email_DateLbl = "SuspendPwd_Email_DateLbl";


		}
		#endregion //Strings

		#region Events
		/// <summary>
		/// Raised with the computer name when the server reports AppsOTP_CannotInit and the user
		/// answers Yes. It is invoked without a null check, so a handler must be attached before
		/// that path can run.
		/// </summary>
		public delegate void InitOTPDelegate(string computerName);
        public event InitOTPDelegate InitOTP;
        #endregion

		#region Publics methods
		/// <summary>
		/// Hooks the email formatter into the copy control, sets the form icon, and replaces the
		/// help topic that the designer code sets with the suspension-password topic.
		/// </summary>
		public SuspendPwd()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_copyPasswordControl.EmailFormatter = new Caltavex.UI.Common.Controls.Basic.CopyPasswordControl.EmailFormatterHandler( _EmailFormatter );
			Icon = ControlUtils.CompanyIcon;
			_hlpPictureBox.HelpTopic = HelpTopics.ClientsWorld.GrantSuspensionPassword;
        }
		
		/// <summary>
		/// Sets all visible texts from resources and then fills the duration list. Each call
		/// appends five more period entries, because the list is never cleared.
		/// </summary>
		public void Localize(ResourceManager resourceMgr)
		{
			_resourceMgr = resourceMgr;

			// general
			_closeBtn.Text = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_closeBtn);
			_compLabel.Text = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_compLabel);
			_durationLabel.Text = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_durationLabel);
			_copyPasswordControl.Title = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_pwdGroupBox);
			_copyPasswordControl.CopyText = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_copyPwdBtn);
			_copyPasswordControl.SendEmailText = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_emailBtn);
			_noteLabel.Text = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_noteLabel);
			_generateBtn.Text = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_generateBtn);

			Text = LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd);

			_UpdatePeriodStrings();
		}
		
		#endregion //Publics methods

		#region Properites
		/// <summary>
		/// Write-only; the dialog never reads the manager back out.
		/// </summary>
		public Caltavex.Common.Domain.IDomainManager DomainMgr
		{
			set
			{
				_domainMgr = value;
			}
		}

		/// <summary>
		/// Assigning a non-empty name raises TextChanged on the text box, which enables Generate as
		/// a side effect.
		/// </summary>
		public string HostName
		{
			set
			{
                _compTextBox.TextBoxArea.Text = value;
			}
		}

		
		/// <summary>
		/// The getter returns the clone, not the instance that was assigned.
		/// </summary>
		public Tracer Tracer
		{
			get
			{
				return _tracer;
			}
			set
			{
				// Cloning under the class name gives this dialog its own tracer; value must be
				// non-null for the call to succeed.
				_tracer = value.Clone( typeof(SuspendPwd).Name );
			}
		}

        
		#endregion //Properites
		
		#region Privates methods
        /// <summary>
        /// Returns the dialog to its starting state. Generate stays disabled until the name text
        /// changes to something non-empty, and the password group is disabled.
        /// </summary>
        public void Reset()
        {
            _compTextBox.TextBoxArea.Text = "";
            _compTextBox.Enabled = true;            
            _durationDropDown.Enabled = true;
            _noteTextBox.TextBoxArea.Text = "";
            _generateBtn.Enabled = false;
            _copyPasswordControl.Password = "";
            _EnabeldPwdGroup(false);
        }

		#region Ctrl handlers
		private void _closeBtn_Click(object sender, System.EventArgs e)
		{
            Close();
		}

		/// <summary>
		/// Requests a password and builds its text form. The index is printed as four hex digits,
		/// then the bytes follow in groups of two. For example, ind=5 and bytes 1A 2B 3C 4D give
		/// "0005-1A2B-3C4D". With an odd byte count the last byte is dropped, because the loop
		/// stops at Length-2. An empty array yields just "0005".
		/// </summary>
		private void _generateBtn_Click(object sender, System.EventArgs e)
		{
			byte[] mix;
			int ind;
			try
			{
                _domainMgr.GetNextOTP(_compTextBox.TextBoxArea.Text, _noteTextBox.TextBoxArea.Text,
                    (OTPTimePeriods)Enum.ToObject(typeof(OTPTimePeriods), _durationDropDown.SelectedIndex), DEFAULT_EXPIRATION_IN_DAYS, out mix, out ind);

					// BitConverter gives "1A-2B-3C-4D"; splitting on '-' leaves one two-character
					// hex string per byte.
					string[] arr = BitConverter.ToString(mix).Split(new Char[] {'-'});

					string hexstr = ind.ToString("X4"); // need by decoding to be with 4 characters
					for ( int i = 0; i <= arr.Length - 2 ; i += 2 )
					{
						hexstr += "-" + arr[i] + arr[i + 1];
					}

					_copyPasswordControl.Password = hexstr;
					_EnabeldPwdGroup( true );
			}
			catch( Exception exception )
			{
				bool showDialog = true;

				// The type must match exactly, so a subclass of SOperationAbortedException falls
				// through to the generic unknown-error dialog.
				if ( exception.GetType() == typeof( SOperationAbortedException ) )
				{
					SOperationAbortedException soaException = exception as SOperationAbortedException;

					if ( Errors.UnsupportedOTP == soaException.Error  )
					{
						// Rethrows to the caller with the stack intact, which skips both the
						// generic dialog and the tracing below.
						throw;
					}
					else if ( Errors.AccessDeniedCompartment == soaException.Error )
					{
						UIUtils.ShowErrorDialog( Text, LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Erros_AccessDeniedCompartment, _compTextBox.TextBoxArea.Text ) );
						showDialog = false;
					}
					else if ( Errors.AppsOTP_CannotInit == soaException.Error  )
					{
						// Asks whether to initialize the client. A Yes answer hands the typed name
						// to InitOTP subscribers.
						DialogResult res = MessageBoxUtils.ShowQuestion( LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Erros_InitError ), this.Text, MessageBoxButtons.YesNo );
						if( res == DialogResult.Yes )
						{
							InitOTP( _compTextBox.TextBoxArea.Text );
						}
						showDialog = false;
					}
					else if ( Errors.InvalidComputerName == soaException.Error  )
					{
						// The error text comes from the exception itself and is formatted with the
						// typed computer name.
						UIUtils.ShowErrorDialog( Text, LocalizationUtils.GetErrorText( _resourceMgr, soaException, _compTextBox.TextBoxArea.Text ) );
						showDialog = false;
					}
					else if ( Errors.AccessDenied == soaException.Error  )
					{
						UIUtils.ShowErrorDialog( Text, LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Errors_AccessDenied ) );
						showDialog = false;
					}
					else if ( Errors.NameUnknown == soaException.Error  )
					{
						UIUtils.ShowErrorDialog( Text, LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Errors_NameUnknown ) );
						showDialog = false;
					}
				}

				// Reached for non-SOperationAbortedException errors and for error codes that none
				// of the branches above handle.
				if ( showDialog )
					UIUtils.ShowErrorDialog( Text, LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Erros_UnknownError, ExceptionUtils.GetMessage( exception ) ) );

				if ( Tracer != null )
					_tracer.Error( exception );
			}
		}

		#endregion //Ctrl handlers

		private void _compTextBox_TextBoxArea_TextChanged(object sender, System.EventArgs e)
		{
            // Any non-empty text enables Generate, including text that is only whitespace.
            _generateBtn.Enabled = _compTextBox.TextBoxArea.Text != "";	
		}

		/// <summary>
		/// Forwards copy-control failures to the tracer; Tracer must have been set before such an
		/// error occurs.
		/// </summary>
		private void _copyPasswordControl_OnError(object sender, Caltavex.UI.Common.Controls.Basic.CopyPasswordControl.ErrorEventArgs e)
		{
			_tracer.Error(e.InnerException);
		}

		/// <summary>
		/// Builds the email subject and body each time the copy control asks for them. The config
		/// file is reread on every call, so edits to it take effect without restarting. A body from
		/// the file receives, in order, the computer name, the period text, the note, the password
		/// and the current UTC date as {0} to {4}.
		/// </summary>
		private void _EmailFormatter(object sender, out string emailSubject, out string emailBody)
		{
			IConfiguration cfg = new ReadOnlyXmlFileBasedConfiguration(ConfigFile, null);
			string strSubject = Convert.ToString(cfg[SuspensionMailSubjectReplace]);
			string strBody = Convert.ToString(cfg[SuspensionMailBodyReplace]);
			// Line breaks in the note become spaces so the note stays on a single line of the
			// message.
			string note = _noteTextBox.TextBoxArea.Text.Replace( System.Environment.NewLine, " " );

			// if email body is specified in the configuration file then use it allong with arguments replacement
			if( strBody != string.Empty )
			{
				// Reads column 0 of the selected combo item, so a duration must be selected, which
				// Localize ensures by selecting index 0.
				emailBody =  String.Format ( strBody, _compTextBox.TextBoxArea.Text, (_durationDropDown.SelectedItem[0] as string ), note, _copyPasswordControl.Password, ClientWorld.DateTimeStringFormat( DateTime.Now.ToUniversalTime() ) );			
			}
			else
			{
				// if email body format is to be defined in code then build it here
				emailBody = "";
		
				string strTemp;
				// Each field ends with %0A%0A, the percent-encoded form of two line feeds, rather
				// than real newline characters. The date line, which comes last, gets none.
				strTemp = String.Format( "{0}   {1}{2}", LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Email_ComputerLbl ), _compTextBox.TextBoxArea.Text, "%0A%0A" );
				emailBody += strTemp;
			
				strTemp = String.Format( "{0}   {1}{2}", LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Email_PeriodLbl ), _durationDropDown.SelectedItem[0] as string, "%0A%0A" );
				emailBody += strTemp;
			
				strTemp = String.Format( "{0}   {1}{2}", LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Email_NotesLbl ), note, "%0A%0A" );
				emailBody += strTemp;
			
				strTemp = String.Format( "{0}   {1}{2}", LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Email_PasswordLbl ), _copyPasswordControl.Password, "%0A%0A" );
				emailBody += strTemp;
				
                strTemp = String.Format("{0}   {1}", LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_Email_DateLbl), ClientWorld.DateTimeStringFormat(DateTime.Now.ToUniversalTime()));
				emailBody += strTemp;
			}

			// if email subject is specified in the configuration file then ise it
			if( strSubject != string.Empty )
			{
				emailSubject = strSubject;
			}
			else	// take default text taken from the resources
			{
				emailSubject = LocalizationUtils.GetString( _resourceMgr, Strings.SuspendPwd_Email_Subject );
			}
		}

		#endregion //Privates methods

        private void _UpdatePeriodStrings()
        {
            this._durationDropDown.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_TimePeriod_Period15minutes) }));
            this._durationDropDown.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_TimePeriod_Period2Hours) }));
            this._durationDropDown.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_TimePeriod_Period6Hours) }));
            this._durationDropDown.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_TimePeriod_Period1Day) }));
            this._durationDropDown.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { LocalizationUtils.GetString(_resourceMgr, Strings.SuspendPwd_TimePeriod_Period1Week) }));
            // Runs after the items are added so the drop-down is sized for the localized texts.
            LayoutComboBox.SetDropDownSize(_durationDropDown, dropDownButton2);
            // Selecting the first entry makes the default period index 0 and guarantees
            // SelectedItem is set for the email formatter.
            this._durationDropDown.SelectedIndex = 0;
        }

        /// <summary>
        /// Ends with Enabled equal to enable. The first assignment sets the opposite value, so the
        /// property really changes even when it already held enable.
        /// </summary>
        private void _EnabeldPwdGroup(bool enable)
        {
            _copyPasswordControl.Enabled = ( !(enable));
            _copyPasswordControl.Enabled = enable;            
        }


        /// <summary>
        /// Disposes the designer container, which owns the layout managers created with it, before
        /// the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuspendPwd));
            this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._bottomPanel = new System.Windows.Forms.Panel();
            this._hlpPictureBox = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._closeBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._upperPanel = new System.Windows.Forms.Panel();
            this._suspentionPanel = new System.Windows.Forms.Panel();
            this._compPanel = new System.Windows.Forms.Panel();
            this._compLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._compTextBox = new Xceed.Editors.WinTextBox();
            this._durationPanel = new System.Windows.Forms.Panel();
            this._durationLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._durationDropDown = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton2 = new Xceed.Editors.WinButton();
            this._centerPanel = new System.Windows.Forms.Panel();
            this._copyPasswordControl = new Caltavex.UI.Common.Controls.Basic.CopyPasswordControl();
            this._notePanel = new System.Windows.Forms.Panel();
            this._noteLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._noteTextBox = new Xceed.Editors.WinTextBox();
            this._generateBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._suspentionGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._compGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._durationGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._centerGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._pwdGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._noteGidBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
            this._bottomPanel.SuspendLayout();
            this._upperPanel.SuspendLayout();
            this._suspentionPanel.SuspendLayout();
            this._compPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._compTextBox)).BeginInit();
            this._durationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._durationDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._durationDropDown.DropDownControl)).BeginInit();
            this._durationDropDown.SuspendLayout();
            this._centerPanel.SuspendLayout();
            this._notePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._noteTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._suspentionGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._compGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._durationGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._centerGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pwdGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._noteGidBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainBorderLayout
            // 
            this._mainBorderLayout.BottomMargin = 5;
            this._mainBorderLayout.ContainerControl = this;
            this._mainBorderLayout.HGap = 0;
            this._mainBorderLayout.HorzFarMargin = 5;
            this._mainBorderLayout.HorzNearMargin = 5;
            this._mainBorderLayout.TopMargin = 5;
            this._mainBorderLayout.VGap = 0;
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._hlpPictureBox);
            this._bottomPanel.Controls.Add(this._closeBtn);
            this._bottomPanel.Location = new System.Drawing.Point(5, 268);
            this._bottomPanel.Name = "_bottomPanel";
            this._mainBorderLayout.SetPosition(this._bottomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this._mainBorderLayout.SetPreferredSize(this._bottomPanel, new System.Drawing.Size(264, 32));
            this._bottomPanel.Size = new System.Drawing.Size(282, 32);
            this._bottomPanel.TabIndex = 0;
            // 
            // _bottomGridBagLayout
            // 
            this._bottomGridBagLayout.SetConstraints(this._hlpPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._hlpPictureBox.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
            this._hlpPictureBox.HelpTopic = "HelpTopics_General_Base";
            this._hlpPictureBox.Location = new System.Drawing.Point(0, 3);
            this._hlpPictureBox.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
            this._hlpPictureBox.Name = "_hlpPictureBox";
            this._hlpPictureBox.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
            this._hlpPictureBox.Pressed = false;
            this._hlpPictureBox.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
            this._hlpPictureBox.Size = new System.Drawing.Size(26, 26);
            this._hlpPictureBox.TabIndex = 3;
            this._hlpPictureBox.TabStop = false;
            // 
            // _closeBtn
            // 
            this._closeBtn.AutoSize = true;
            this._bottomGridBagLayout.SetConstraints(this._closeBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeBtn.HGap = 15;
            this._closeBtn.Location = new System.Drawing.Point(218, 4);
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.Size = new System.Drawing.Size(64, 23);
            this._closeBtn.TabIndex = 1;
            this._closeBtn.Text = "Close";
            this._closeBtn.UIStyle = Xceed.UI.UIStyle.Office2000;
            this._closeBtn.Click += new System.EventHandler(this._closeBtn_Click);
            // 
            // _upperPanel
            // 
            this._upperPanel.Controls.Add(this._suspentionPanel);
            this._upperPanel.Location = new System.Drawing.Point(5, 5);
            this._upperPanel.Name = "_upperPanel";
            this._mainBorderLayout.SetPosition(this._upperPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this._mainBorderLayout.SetPreferredSize(this._upperPanel, new System.Drawing.Size(200, 59));
            this._upperPanel.Size = new System.Drawing.Size(282, 59);
            this._upperPanel.TabIndex = 1;
            // 
            // _suspentionPanel
            // 
            this._suspentionPanel.Controls.Add(this._compPanel);
            this._suspentionPanel.Controls.Add(this._durationPanel);
            this._suspentionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._suspentionPanel.Location = new System.Drawing.Point(0, 0);
            this._suspentionPanel.Name = "_suspentionPanel";
            this._suspentionPanel.Size = new System.Drawing.Size(282, 59);
            this._suspentionPanel.TabIndex = 0;
            // 
            // _suspentionGridBagLayout
            // 
            this._suspentionGridBagLayout.SetConstraints(this._compPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._compPanel.Controls.Add(this._compLabel);
            this._compPanel.Controls.Add(this._compTextBox);
            this._compPanel.Location = new System.Drawing.Point(0, 0);
            this._suspentionGridBagLayout.SetMinimumSize(this._compPanel, new System.Drawing.Size(208, 26));
            this._compPanel.Name = "_compPanel";
            this._suspentionGridBagLayout.SetPreferredSize(this._compPanel, new System.Drawing.Size(208, 26));
            this._compPanel.Size = new System.Drawing.Size(282, 26);
            this._compPanel.TabIndex = 0;
            // 
            // _compLabel
            // 
            this._compLabel.AutoSize = true;
            this._compGridBagLayout.SetConstraints(this._compLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._compLabel.Location = new System.Drawing.Point(0, 6);
            this._compLabel.Name = "_compLabel";
            this._compLabel.Size = new System.Drawing.Size(84, 13);
            this._compLabel.TabIndex = 0;
            this._compLabel.Text = "Computer name:";
            // 
            // _compTextBox
            // 
            this._compGridBagLayout.SetConstraints(this._compTextBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._compTextBox.Controls.Add(this._compTextBox.TextBoxArea);
            this._compTextBox.DropDownButton = null;
            this._compTextBox.Location = new System.Drawing.Point(92, 3);
            this._compGridBagLayout.SetMinimumSize(this._compTextBox, new System.Drawing.Size(190, 20));
            this._compTextBox.Name = "_compTextBox";
            this._compGridBagLayout.SetPreferredSize(this._compTextBox, new System.Drawing.Size(190, 20));
            this._compTextBox.Size = new System.Drawing.Size(190, 20);
            this._compTextBox.TabIndex = 2;
            this._compTextBox.TextBoxArea.MaxLength = 150;
            this._compTextBox.TextBoxArea.Name = "";
            this._compTextBox.TextBoxArea.TabIndex = 0;
            this._compTextBox.TextBoxArea.TextChanged += new System.EventHandler(this._compTextBox_TextBoxArea_TextChanged);
            this._compTextBox.UIStyle = Xceed.UI.UIStyle.Office2000;
            // 
            // _durationPanel
            // 
            this._suspentionGridBagLayout.SetConstraints(this._durationPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._durationPanel.Controls.Add(this._durationLabel);
            this._durationPanel.Controls.Add(this._durationDropDown);
            this._durationPanel.Location = new System.Drawing.Point(0, 28);
            this._suspentionGridBagLayout.SetMinimumSize(this._durationPanel, new System.Drawing.Size(208, 30));
            this._durationPanel.Name = "_durationPanel";
            this._suspentionGridBagLayout.SetPreferredSize(this._durationPanel, new System.Drawing.Size(208, 30));
            this._durationPanel.Size = new System.Drawing.Size(282, 30);
            this._durationPanel.TabIndex = 0;
            // 
            // _durationLabel
            // 
            this._durationLabel.AutoSize = true;
            this._durationGridBagLayout.SetConstraints(this._durationLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._durationLabel.Location = new System.Drawing.Point(0, 8);
            this._durationLabel.Name = "_durationLabel";
            this._durationLabel.Size = new System.Drawing.Size(95, 13);
            this._durationLabel.TabIndex = 0;
            this._durationLabel.Text = "Suspend client for:";
            // 
            // _durationDropDown
            // 
            this._durationDropDown.AllowFreeText = false;
            this._durationDropDown.AutosizeColumn = 0;
            this._durationGridBagLayout.SetConstraints(this._durationDropDown, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._durationDropDown.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Duration", typeof(string), 119, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this._durationDropDown.Font = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this._durationDropDown.Controls.Add(this._durationDropDown.TextBoxArea);
            this._durationDropDown.Controls.Add(this.dropDownButton2);
            this._durationDropDown.DropDownButton = this.dropDownButton2;
            this._durationDropDown.DropDownControl.AllowCellNavigation = true;
            this._durationDropDown.DropDownControl.TabIndex = 0;
            this._durationDropDown.DropDownControl.UIStyle = Xceed.UI.UIStyle.Office2000;
            this._durationDropDown.DropDownResizable = false;
            this._durationDropDown.Location = new System.Drawing.Point(157, 5);
            this._durationDropDown.MaxDropDownItems = 5;
            this._durationGridBagLayout.SetMinimumSize(this._durationDropDown, new System.Drawing.Size(119, 20));
            this._durationDropDown.Name = "_durationDropDown";
            this._durationGridBagLayout.SetPreferredSize(this._durationDropDown, new System.Drawing.Size(119, 20));
            this._durationDropDown.Size = new System.Drawing.Size(125, 20);
            this._durationDropDown.TabIndex = 1;
            this._durationDropDown.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this._durationDropDown.TextBoxArea.HideCaret = true;
            this._durationDropDown.TextBoxArea.Name = "";
            this._durationDropDown.TextBoxArea.ReadOnly = true;
            this._durationDropDown.TextBoxArea.TabIndex = 0;
            this._durationDropDown.UIStyle = Xceed.UI.UIStyle.Office2000;
            // 
            // dropDownButton2
            // 
            this.dropDownButton2.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton2.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton2.CanSelect = false;
            this.dropDownButton2.CausesValidation = false;
            this.dropDownButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton2.Location = new System.Drawing.Point(107, 0);
            this.dropDownButton2.Name = "dropDownButton2";
            this.dropDownButton2.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton2.TabIndex = 4;
            // 
            // _centerPanel
            // 
            this._centerPanel.Controls.Add(this._copyPasswordControl);
            this._centerPanel.Controls.Add(this._notePanel);
            this._centerPanel.Controls.Add(this._generateBtn);
            this._centerPanel.Location = new System.Drawing.Point(5, 64);
            this._centerPanel.Name = "_centerPanel";
            this._mainBorderLayout.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this._mainBorderLayout.SetPreferredSize(this._centerPanel, new System.Drawing.Size(200, 75));
            this._centerPanel.Size = new System.Drawing.Size(282, 204);
            this._centerPanel.TabIndex = 1;
            // 
            // _centerGridBagLayout
            // 
            this._centerGridBagLayout.SetConstraints(this._copyPasswordControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._copyPasswordControl.CopyText = "Copy Password";
            this._copyPasswordControl.Location = new System.Drawing.Point(0, 113);
            this._centerGridBagLayout.SetMinimumSize(this._copyPasswordControl, new System.Drawing.Size(288, 88));
            this._copyPasswordControl.Name = "_copyPasswordControl";
            this._copyPasswordControl.Password = "";
            this._centerGridBagLayout.SetPreferredSize(this._copyPasswordControl, new System.Drawing.Size(288, 88));
            this._copyPasswordControl.SendEmailText = "Send by Email";
            this._copyPasswordControl.Size = new System.Drawing.Size(282, 88);
            this._copyPasswordControl.TabIndex = 2;
            this._copyPasswordControl.Title = "Suspend Password";
            this._copyPasswordControl.OnError += new Caltavex.UI.Common.Controls.Basic.CopyPasswordControl.ErrorHandler(this._copyPasswordControl_OnError);
            // 
            // _notePanel
            // 
            this._centerGridBagLayout.SetConstraints(this._notePanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 2D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._notePanel.Controls.Add(this._noteLabel);
            this._notePanel.Controls.Add(this._noteTextBox);
            this._notePanel.Location = new System.Drawing.Point(0, 0);
            this._centerGridBagLayout.SetMinimumSize(this._notePanel, new System.Drawing.Size(150, 100));
            this._notePanel.Name = "_notePanel";
            this._centerGridBagLayout.SetPreferredSize(this._notePanel, new System.Drawing.Size(280, 80));
            this._notePanel.Size = new System.Drawing.Size(282, 86);
            this._notePanel.TabIndex = 0;
            // 
            // _noteLabel
            // 
            this._noteLabel.AutoSize = true;
            this._noteGidBagLayout.SetConstraints(this._noteLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._noteLabel.Location = new System.Drawing.Point(0, 0);
            this._noteLabel.Name = "_noteLabel";
            this._noteLabel.Size = new System.Drawing.Size(33, 13);
            this._noteLabel.TabIndex = 0;
            this._noteLabel.Text = "Note:";
            // 
            // _noteTextBox
            // 
            this._noteGidBagLayout.SetConstraints(this._noteTextBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._noteTextBox.Controls.Add(this._noteTextBox.TextBoxArea);
            this._noteTextBox.DropDownButton = null;
            this._noteTextBox.Location = new System.Drawing.Point(0, 21);
            this._noteGidBagLayout.SetMinimumSize(this._noteTextBox, new System.Drawing.Size(200, 56));
            this._noteTextBox.Name = "_noteTextBox";
            this._noteGidBagLayout.SetPreferredSize(this._noteTextBox, new System.Drawing.Size(200, 56));
            this._noteTextBox.Size = new System.Drawing.Size(282, 64);
            this._noteTextBox.TabIndex = 2;
            this._noteTextBox.TextBoxArea.Multiline = true;
            this._noteTextBox.TextBoxArea.Name = "";
            this._noteTextBox.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._noteTextBox.TextBoxArea.TabIndex = 0;
            this._noteTextBox.UIStyle = Xceed.UI.UIStyle.Office2000;
            // 
            // _generateBtn
            // 
            this._generateBtn.AutoSize = true;
            this._centerGridBagLayout.SetConstraints(this._generateBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._generateBtn.Enabled = false;
            this._generateBtn.HGap = 15;
            this._generateBtn.Location = new System.Drawing.Point(198, 87);
            this._generateBtn.Name = "_generateBtn";
            this._generateBtn.Size = new System.Drawing.Size(84, 23);
            this._generateBtn.TabIndex = 1;
            this._generateBtn.Text = "Generate";
            this._generateBtn.UIStyle = Xceed.UI.UIStyle.Office2000;
            this._generateBtn.Click += new System.EventHandler(this._generateBtn_Click);
            this._bottomGridBagLayout.ContainerControl = this._bottomPanel;
            this._suspentionGridBagLayout.ContainerControl = this._suspentionPanel;
            this._compGridBagLayout.ContainerControl = this._compPanel;
            this._durationGridBagLayout.ContainerControl = this._durationPanel;
            this._centerGridBagLayout.ContainerControl = this._centerPanel;
            this._noteGidBagLayout.ContainerControl = this._notePanel;
            // 
            // SuspendPwd
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._closeBtn;
            this.ClientSize = new System.Drawing.Size(292, 305);
            this.Controls.Add(this._upperPanel);
            this.Controls.Add(this._bottomPanel);
            this.Controls.Add(this._centerPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuspendPwd";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Grant Suspend Password";
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
            this._bottomPanel.ResumeLayout(false);
            this._upperPanel.ResumeLayout(false);
            this._suspentionPanel.ResumeLayout(false);
            this._compPanel.ResumeLayout(false);
            this._compPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._compTextBox)).EndInit();
            this._durationPanel.ResumeLayout(false);
            this._durationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._durationDropDown.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._durationDropDown)).EndInit();
            this._durationDropDown.ResumeLayout(false);
            this._centerPanel.ResumeLayout(false);
            this._notePanel.ResumeLayout(false);
            this._notePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._noteTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._suspentionGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._compGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._durationGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._centerGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pwdGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._noteGidBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
