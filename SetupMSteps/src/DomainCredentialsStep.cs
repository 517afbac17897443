/*
 * Provides one page of a setup wizard where the user enters a Windows domain account (user name,
 * password and domain). Activate prefills the boxes once from the restore or database-credentials
 * step, depending on the installation mode. Each text change re-enables or disables the Next
 * button. When the user presses Next, the entered account is checked: a Windows identity must be
 * obtained for it, it must be a local administrator, it is given the service logon right, and its
 * password must pass a command-line parameter check. The property getters return the typed values
 * or, for blank boxes, the values held by the database credentials step.
 */
using System;
using System.IO;
using System.Management;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.Editors;

using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Licensing;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	/// <summary>
	/// Wizard page built on BaseStep, which supplies resourceManager_, tracer_, title_ and the
	/// next_ button used below.
	/// </summary>
	public class DomainCredentialsStep : BaseStep
	{
		#region Const

		// Help
		private const uint DOMAIN_CREDENTIAL_HELP_TOPIC_KEY = 402;

		#endregion Const

		#region Members
		
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblInfo;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblExplainCredentials;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFillCredentials;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblUserName;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblPassword;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDomain;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNote;
		private Xceed.Editors.WinTextBox txtUserName;
		private Xceed.Editors.WinTextBox txtPassword;
		private Xceed.Editors.WinTextBox txtDomain;
		private System.Windows.Forms.Panel pnlPlaceholderBottom;
		private System.Windows.Forms.Panel pnlPlaceholderRight;
		private Font linkNormalFont_;
		private Font linkUnderlineFont_;

		/// <summary>
		/// Cleared at the end of the first UpdateDomainInfo_ call, so the prefill switch runs once
		/// per instance.
		/// </summary>
		private bool firstInit_ = true;
		/// <summary>
		/// The three other wizard steps are kept only as sources of stored values; this page never
		/// changes their state except through InitCredentials.
		/// </summary>
		private RestoreStep restoreStep_;
		private DatabaseCredentialsStep databaseCredentialsStep_;
		private InstallModeStep installModeStep_;
		#endregion Members

		#region Strings

		/// <summary>
		/// Resource keys, not display text; each is looked up through LocalizationUtils.GetString
		/// with resourceManager_.
		/// </summary>
		private abstract class Strings
		{
			public const string DomainCredentialsStep_Title = "DomainCredentialsStep_Title";
			public const string DomainCredentialsStep_lblInfo = "DomainCredentialsStep_lblInfo";
			public const string DomainCredentialsStep_lblExplainCredentials = "DomainCredentialsStep_lblExplainCredentials";
			public const string DomainCredentialsStep_lblFillCredentials = "DomainCredentialsStep_lblFillCredentials";
			public const string DomainCredentialsStep_lblUserName = "DomainCredentialsStep_lblUserName";
			public const string DomainCredentialsStep_lblPassword = "DomainCredentialsStep_lblPassword";
			public const string DomainCredentialsStep_lblConfirmPassword = "DomainCredentialsStep_lblConfirmPassword";
			public const string DomainCredentialsStep_lblDomain = "DomainCredentialsStep_lblDomain";
			public const string DomainCredentialsStep_lblNote = "DomainCredentialsStep_lblNote";
			public const string DomainCredentialsStep_InvalidCredentials = "DomainCredentialsStep_InvalidCredentials";
			public const string DomainCredentialsStep_InvalidPassword = "DomainCredentialsStep_InvalidPassword";
			public const string DomainCredentialsStep_InvalidCredentials_Caption = "DomainCredentialsStep_InvalidCredentials_Caption";
			public const string DomainCredentialsStep_NotLocalAdmin = "DomainCredentialsStep_NotLocalAdmin";
			public const string DomainCredentialsStep_HelpNotFound = "DomainCredentialsStep_HelpNotFound";
		}

		#endregion

		/// <summary>
		/// The three steps are read later, not here; installModeStep_ must hold an InstallationMode
		/// result before first activation.
		/// </summary>
		public DomainCredentialsStep(RestoreStep restoreStep, DatabaseCredentialsStep databaseCredentialsStep, InstallModeStep installModeStep)
		{
			// The references are stored before InitializeComponent because TextChanged handlers
			// wired there end in UpdateControls, and the property getters read
			// databaseCredentialsStep_.
			restoreStep_ = restoreStep;
			databaseCredentialsStep_ = databaseCredentialsStep;
			installModeStep_ = installModeStep;

			InitializeComponent();

			// Runs after InitializeComponent because it sets text on labels that only exist once
			// the designer code has created them.
			Initialize();
		}
		
		#region Properties

		public string UserName
		{
			// An empty box falls back to the value held by the database credentials step, so
			// callers get a stored value even when the field was left blank; the same rule applies
			// to Password and Domain.
			get
			{
				// Only an exactly empty string falls back; a box holding a single space returns "
				// ".
				if(!txtUserName.TextBoxArea.Text.Equals(string.Empty))
				{
					return txtUserName.TextBoxArea.Text;
				}
				return databaseCredentialsStep_.DomainUserName;
			}
		}

		public string Password
		{
			get
			{
				if(!txtPassword.TextBoxArea.Text.Equals(string.Empty))
				{
					return txtPassword.TextBoxArea.Text;
				}
				return databaseCredentialsStep_.DomainPassword;
			}
		}

		public string Domain
		{
			get
			{
				if(!txtDomain.TextBoxArea.Text.Equals(string.Empty))
				{
					return txtDomain.TextBoxArea.Text;
				}
				return databaseCredentialsStep_.DomainName;
			}
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Stores the domain account from dbInfo in the database credentials step; the property
		/// getters fall back to those values while the boxes here are empty.
		/// </summary>
		public void InitCredentials(Caltavex.Utils.DB.DBInfo dbInfo)
		{
			// Delegates entirely to the database credentials step; nothing on this page is
			// updated, so already-typed text still takes priority in the getters.
			databaseCredentialsStep_.SetDomainCredentials(dbInfo);
		}

		/// <summary>
		/// Prefilling runs before UpdateControls so the Next button reflects the restored user name
		/// and domain.
		/// </summary>
		public override void Activate()
		{
			base.Activate();
			UpdateDomainInfo_();
			UpdateControls();
			// Focus starts in the user name box on every activation, including after going Back.
			ActiveControl = txtUserName;
		}
		
		// May be overriden to do validation when the user press "Next".
		public override bool ValidateBeforeMovingNext()
		{
			// Every failed check clears ret without returning, so two failures in one attempt show
			// two message boxes in a row.
			bool ret = true;

			// Each check reads the UserName, Domain and Password getters, so blank boxes are
			// validated against the fallback values from the database credentials step.
			try
			{
				// Try to extract windows identity
				Win32PrincipalUtils.GetWindowsIdentity(
					UserName, Domain, Password);
				tracer_.Info("Windows identity was successfully retrieved");
				tracer_.Info("Check if {0}\\{1} is local administrator.",Domain,UserName);
				// The admin check runs only after GetWindowsIdentity returned; a bad account or
				// password throws there and lands in the catch, so the user sees the generic
				// invalid-credentials message instead of the not-local-admin one.
				if(!Win32PrincipalUtils.IsAdminUser(UserName,Domain, Password))
				{
					ret = false;
					string msg = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_NotLocalAdmin);
					MessageBoxUtils.ShowError(this, msg,
						LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_InvalidCredentials_Caption));
					tracer_.Error(msg);
				}
				// Add SeServiceLogonRight permission to the account
				Win32PrincipalUtils.AddAccountPermission(null, WinEnvUtils.GetFullUserName(UserName, Domain),"SeServiceLogonRight");
				
				// The password is checked separately for command-line use; it can be a valid
				// Windows password and still fail here, and that error is reported after the
				// identity and admin checks.
				if(!TextUtils.ValidateCommandLineParam(Password))
				{
					ret = false;
					string msg = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_InvalidPassword);
					MessageBoxUtils.ShowError(this, msg,
						LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_InvalidCredentials_Caption));
					tracer_.Error(msg);
				}
			}
			catch(Exception ex)
			{
				ret = false;
				string msg = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_InvalidCredentials);
				MessageBoxUtils.ShowError(this, msg,
					LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_InvalidCredentials_Caption));
				tracer_.Warning(ex, msg);
			}

			// False keeps the wizard on this page; the message boxes have already been shown by
			// then.
			return ret;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion Overrides

		#region Methods

		#region Private Methods

		/// <summary>
		/// Designer layout in a GridBagLayout grid, where the first two constraint arguments are
		/// the column and row. Column 0 holds the labels, column 1 the three 216-pixel text boxes
		/// on rows 3 to 5, and column 2 a right placeholder whose horizontal weight of 1 takes the
		/// spare width. The bottom placeholder on row 7 has a vertical weight of 1 and takes the
		/// spare height. For example, lblInfo at (0, 0) spans 3 columns across the top. Each box
		/// accepts at most 255 characters, and the password box masks input with '*'.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblInfo = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.lblExplainCredentials = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblFillCredentials = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblUserName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblPassword = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblDomain = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblNote = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtUserName = new Xceed.Editors.WinTextBox();
			this.txtPassword = new Xceed.Editors.WinTextBox();
			this.txtDomain = new Xceed.Editors.WinTextBox();
			this.pnlPlaceholderBottom = new System.Windows.Forms.Panel();
			this.pnlPlaceholderRight = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDomain)).BeginInit();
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
			// lblInfo
			// 
			this.lblInfo.BackColor = System.Drawing.SystemColors.Control;
			this.gridBagLayout.SetConstraints(this.lblInfo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblInfo.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblInfo.Location = new System.Drawing.Point(15, 15);
			this.gridBagLayout.SetMinimumSize(this.lblInfo, new System.Drawing.Size(370, 14));
			this.lblInfo.Name = "lblInfo";
			this.gridBagLayout.SetPreferredSize(this.lblInfo, new System.Drawing.Size(370, 14));
			this.lblInfo.Size = new System.Drawing.Size(370, 14);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.TabStop = false;
			// 
			// lblExplainCredentials
			// 
			this.lblExplainCredentials.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblExplainCredentials, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblExplainCredentials.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblExplainCredentials.ForeColor = System.Drawing.Color.Blue;
			this.lblExplainCredentials.Location = new System.Drawing.Point(15, 34);
			this.lblExplainCredentials.Name = "lblExplainCredentials";
			this.lblExplainCredentials.Size = new System.Drawing.Size(103, 13);
			this.lblExplainCredentials.TabIndex = 1;
			this.lblExplainCredentials.Text = "lblExplainCredentials";
			this.lblExplainCredentials.MouseLeave += new System.EventHandler(this.lblExplainCredentials_MouseLeave);
			this.lblExplainCredentials.Click += new System.EventHandler(this.lblExplainCredentials_Click);
			this.lblExplainCredentials.MouseEnter += new System.EventHandler(this.lblExplainCredentials_MouseEnter);
			// 
			// lblFillCredentials
			// 
			this.lblFillCredentials.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblFillCredentials, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 10), 0, 0, false));
			this.lblFillCredentials.Location = new System.Drawing.Point(15, 62);
			this.lblFillCredentials.Name = "lblFillCredentials";
			this.lblFillCredentials.Size = new System.Drawing.Size(81, 13);
			this.lblFillCredentials.TabIndex = 2;
			this.lblFillCredentials.Text = "lblFillCredentials";
			// 
			// lblUserName
			// 
			this.lblUserName.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblUserName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 10, 5), 0, 0, false));
			this.lblUserName.Location = new System.Drawing.Point(45, 88);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(67, 13);
			this.lblUserName.TabIndex = 3;
			this.lblUserName.Text = "lblUserName";
			this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblPassword, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 10, 5), 0, 0, false));
			this.lblPassword.Location = new System.Drawing.Point(45, 113);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(63, 13);
			this.lblPassword.TabIndex = 4;
			this.lblPassword.Text = "lblPassword";
			this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDomain
			// 
			this.lblDomain.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblDomain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 10, 20), 0, 0, false));
			this.lblDomain.Location = new System.Drawing.Point(45, 138);
			this.lblDomain.Name = "lblDomain";
			this.lblDomain.Size = new System.Drawing.Size(53, 13);
			this.lblDomain.TabIndex = 6;
			this.lblDomain.Text = "lblDomain";
			this.lblDomain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNote
			// 
			this.lblNote.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblNote, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblNote.Location = new System.Drawing.Point(15, 175);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(40, 13);
			this.lblNote.TabIndex = 7;
			this.lblNote.Text = "lblNote";
			// 
			// txtUserName
			// 
			this.gridBagLayout.SetConstraints(this.txtUserName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtUserName.DropDownButton = null;
			this.txtUserName.Location = new System.Drawing.Point(122, 85);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(216, 20);
			this.txtUserName.TabIndex = 0;
			this.txtUserName.TabStop = true;
			this.txtUserName.TextBoxArea.MaxLength = 255;
			this.txtUserName.TextBoxArea.Name = "";
			this.txtUserName.TextBoxArea.SelectOnFocus = true;
			this.txtUserName.TextBoxArea.TabIndex = 0;
			this.txtUserName.TextBoxArea.TextChanged += new System.EventHandler(this.txtUserName_TextBoxArea_TextChanged);
			this.txtUserName.UIStyle = Xceed.UI.UIStyle.MicrosoftXP;
			// 
			// txtPassword
			// 
			this.gridBagLayout.SetConstraints(this.txtPassword, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.txtPassword.DropDownButton = null;
			this.txtPassword.Location = new System.Drawing.Point(122, 110);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(216, 20);
			this.txtPassword.TabIndex = 1;
			this.txtPassword.TabStop = true;
			this.txtPassword.TextBoxArea.MaxLength = 255;
			this.txtPassword.TextBoxArea.Name = "";
			this.txtPassword.TextBoxArea.PasswordChar = '*';
			this.txtPassword.TextBoxArea.SelectOnFocus = true;
			this.txtPassword.TextBoxArea.TabIndex = 0;
			this.txtPassword.TextBoxArea.TextChanged += new System.EventHandler(this.txtPassword_TextBoxArea_TextChanged);
			this.txtPassword.UIStyle = Xceed.UI.UIStyle.MicrosoftXP;
			// 
			// txtDomain
			// 
			this.gridBagLayout.SetConstraints(this.txtDomain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 20), 0, 0, false));
			this.txtDomain.DropDownButton = null;
			this.txtDomain.Location = new System.Drawing.Point(122, 135);
			this.txtDomain.Name = "txtDomain";
			this.txtDomain.Size = new System.Drawing.Size(216, 20);
			this.txtDomain.TabIndex = 2;
			this.txtDomain.TabStop = true;
			this.txtDomain.TextBoxArea.MaxLength = 255;
			this.txtDomain.TextBoxArea.Name = "";
			this.txtDomain.TextBoxArea.SelectOnFocus = true;
			this.txtDomain.TextBoxArea.TabIndex = 0;
			this.txtDomain.TextBoxArea.TextChanged += new System.EventHandler(this.txtDomain_TextBoxArea_TextChanged);
			this.txtDomain.UIStyle = Xceed.UI.UIStyle.MicrosoftXP;
			// 
			// pnlPlaceholderBottom
			// 
			this.gridBagLayout.SetConstraints(this.pnlPlaceholderBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceholderBottom.Location = new System.Drawing.Point(15, 188);
			this.gridBagLayout.SetMinimumSize(this.pnlPlaceholderBottom, new System.Drawing.Size(32, 24));
			this.pnlPlaceholderBottom.Name = "pnlPlaceholderBottom";
			this.gridBagLayout.SetPreferredSize(this.pnlPlaceholderBottom, new System.Drawing.Size(32, 24));
			this.pnlPlaceholderBottom.Size = new System.Drawing.Size(32, 149);
			this.pnlPlaceholderBottom.TabIndex = 12;
			// 
			// pnlPlaceholderRight
			// 
			this.gridBagLayout.SetConstraints(this.pnlPlaceholderRight, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.pnlPlaceholderRight.Location = new System.Drawing.Point(338, 87);
			this.gridBagLayout.SetMinimumSize(this.pnlPlaceholderRight, new System.Drawing.Size(24, 16));
			this.pnlPlaceholderRight.Name = "pnlPlaceholderRight";
			this.gridBagLayout.SetPreferredSize(this.pnlPlaceholderRight, new System.Drawing.Size(24, 16));
			this.pnlPlaceholderRight.Size = new System.Drawing.Size(47, 16);
			this.pnlPlaceholderRight.TabIndex = 13;
			// 
			// DomainCredentialsStep
			// 
			this.Controls.Add(this.pnlPlaceholderRight);
			this.Controls.Add(this.pnlPlaceholderBottom);
			this.Controls.Add(this.txtDomain);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblDomain);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.lblFillCredentials);
			this.Controls.Add(this.lblExplainCredentials);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblNote);
			this.Name = "DomainCredentialsStep";
			this.Size = new System.Drawing.Size(400, 352);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDomain)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Loads the page title and every label text from resources and sets up the two link fonts.
		/// </summary>
		private void Initialize()
		{
			// The link label is underlined at rest and loses the underline under the mouse; both
			// fonts are built once from the control font and swapped by the hover handlers.
			linkNormalFont_ = new Font(Font, FontStyle.Regular);
			// Both fonts derive from the page Font at construction time.
			linkUnderlineFont_ = new Font(Font, FontStyle.Underline);

			lblExplainCredentials.Font = linkUnderlineFont_;

			// title_ is a BaseStep field; the help error dialog below also uses it as its caption.
			title_ = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_Title);
			
			lblInfo.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblInfo);
			lblExplainCredentials.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblExplainCredentials);
			lblFillCredentials.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblFillCredentials);
			lblUserName.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblUserName);
			lblPassword.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblPassword);
			lblDomain.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblDomain);
			lblNote.Text = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_lblNote);
		}

		/// <summary>
		/// Removing the underline on hover is the only hover feedback besides the hand cursor set
		/// in InitializeComponent.
		/// </summary>
		private void lblExplainCredentials_MouseEnter(object sender, EventArgs e)
		{
			lblExplainCredentials.Font = linkNormalFont_;
		}

		private void lblExplainCredentials_MouseLeave(object sender, EventArgs e)
		{
			lblExplainCredentials.Font = linkUnderlineFont_;
		}

		/// <summary>
		/// Called from Activate and from every TextChanged handler.
		/// </summary>
		private void UpdateControls()
		{
			// Starts true and is ANDed with each length test, so any empty box leaves it false;
			// for example, user "svc", password "" and domain "CORP" give false.
			bool enableNext = true;

			// Next stays disabled until all three boxes hold at least one character; whitespace
			// counts as content here.
			enableNext &= (txtUserName.TextBoxArea.Text.Length > 0);
			enableNext &= (txtPassword.TextBoxArea.Text.Length > 0);
			enableNext &= (txtDomain.TextBoxArea.Text.Length > 0);

			// next_ can be null before the wizard attaches its buttons, and the TextChanged
			// handlers fire as soon as prefilling sets the text.
			if(next_ != null)
			{
				// Only Next is touched; the Back and Cancel buttons are left as the base class set
				// them.
				next_.Enabled = enableNext;
			}
			
		}

		/// <summary>
		/// The three TextChanged handlers all funnel into UpdateControls, so prefilled text and
		/// typing are treated alike.
		/// </summary>
		private void txtUserName_TextBoxArea_TextChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void txtPassword_TextBoxArea_TextChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void txtDomain_TextBoxArea_TextChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Reads installModeStep_.Result on the first call, so that step must already have a result
		/// when this page is first activated.
		/// </summary>
		private void UpdateDomainInfo_()
		{
			// Fields are prefilled only on the first activation, so going Back and Next again
			// keeps whatever the user typed instead of restoring the stored values.
			if (true == firstInit_)
			{
				// The password is never prefilled in either mode; in restore mode only the user
				// name and domain come from the restore step.
				InstallationMode im = (InstallationMode)installModeStep_.Result;
				// The two modes read from different steps: RESTORE_FULL uses restoreStep_,
				// UPGRADE_DB uses databaseCredentialsStep_.
				switch (im)
				{
					case InstallationMode.RESTORE_FULL:
						txtUserName.TextBoxArea.Text = restoreStep_.DomainUserName;
						txtDomain.TextBoxArea.Text = restoreStep_.DomainName;
						break;
					case InstallationMode.UPGRADE_DB:
						txtUserName.TextBoxArea.Text = databaseCredentialsStep_.DomainUserName;
						txtDomain.TextBoxArea.Text = databaseCredentialsStep_.DomainName;
						break;
					// Any other mode leaves the boxes empty, so Next stays disabled until the user
					// types all three values.
					default:
						// Do nothing
						break;
				}

				//mark first init as completed
				firstInit_ = false;
			}
		}

		/// <summary>
		/// Opens the help topic numbered DOMAIN_CREDENTIAL_HELP_TOPIC_KEY from the help file that
		/// sits beside the running assembly.
		/// </summary>
		private void lblExplainCredentials_Click(object sender, EventArgs e)
		{
			try
			{
				// Get the path to the WebHelp.
				string webHelp = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), ManagementServerConstants.ConsoleUpdaterUserHelpName);
				// The localized name is derived from the neutral path; when that file does not
				// exist, the check below falls back to the neutral file.
				string localizedWebHelp = LocalizationUtils.GetLocalizedFileName(webHelp);
				// When no localized copy of the help file exists, the neutral file beside the
				// assembly is used.
				if (!File.Exists(localizedWebHelp))
				{
					localizedWebHelp = webHelp;
				}
				// Display the Domain Credentials help topic.
				ChmUtils.DisplayContextHelp(this, localizedWebHelp, DOMAIN_CREDENTIAL_HELP_TOPIC_KEY);
			}
			catch(Exception ex)
			{
				// Any failure to locate or open help is shown with the exception text rather than
				// rethrown, so a missing help file never stops the wizard.
				MessageBoxUtils.ShowError(this,
					LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsStep_HelpNotFound,
					ExceptionUtils.GetMessage(ex)), this.title_);
			}
		}

		#endregion

		#endregion
	}
}
