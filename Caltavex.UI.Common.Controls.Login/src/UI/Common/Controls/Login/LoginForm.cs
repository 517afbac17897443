/*
 * Shows a borderless modal login dialog that checks a domain, user name and password through an
 * ILogin, and closes with OK only when that check throws nothing. The caller sets Login and any
 * label or box texts, then calls Execute, which shows the dialog. Clicking the login button runs
 * DoLogin_ on a worker thread while the UI thread keeps pumping messages. DoLogin_ stores any
 * exception in loginException_, and the click handler reads it once the thread ends: a failure
 * raises OnLoginError, which may ask for a retry, and a success sets DialogResult to OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Caltavex.Common.Login;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;



namespace Caltavex.UI.Common.Controls.Login
{
	/// <summary>
	/// The domain, user and password passed to a handler are trimmed; setting tryAgain to true
	/// makes the form run the login again with whatever the text boxes then hold.
	/// </summary>
	public delegate void LoginErrorHandler(object sender, System.Exception ex, string domain, string user, string password, out bool tryAgain);

	public class LoginForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Occurs when an exception was thrown as a result of a failed attempt to log in using user name and password.
		/// </summary>
		public event LoginErrorHandler OnLoginError;
			
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Label domainLabel_;
		private Label userNameLabel_;
		private Label passwordLabel_;
		private Caltavex.UI.Common.Controls.XP.XpTextBox domainTextBox_;
		private Caltavex.UI.Common.Controls.XP.XpTextBox userNameTextBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton loginButton_;
		/// <summary>
		/// Used by DoLogin_ without a null check, so if Login was never set the resulting exception
		/// is caught and reported like a failed login.
		/// </summary>
		private Caltavex.Common.Login.ILogin login_;
		/// <summary>
		/// Written by the worker thread and read on the UI thread only after that thread has ended;
		/// null means the last attempt threw nothing.
		/// </summary>
		private System.Exception loginException_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
		private Label topPlaceHolderLabel_;
		private Panel buttonsPanel_;
		private Panel mainPanel_;
		private XP.XpTextBox passwordTextBox_;
		private GridBagLayout loginGridLayout_;
		private FlowLayout buttonsFlowLayout_;
		private Label serverLbl_;
		private Label serverNameLbl_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelButton_;

		/// <summary>
		/// Initializes the form and its controls, and sets the correct icon, AcceptButton and CancelButton.
		/// </summary>
		public LoginForm()
		{
			InitializeComponent();

			this.loginException_ = null;
			
			this.AcceptButton = this.loginButton_;
			this.CancelButton = this.cancelButton_;
			
			this.Icon = ControlUtils.CompanyIcon;
		}
				
		/// <summary>
		/// Sets the ILogin object that will verify the login credentials.
		/// </summary>
		public ILogin Login
		{
			set
			{
				login_ = value;
			}
		}

		/// <summary>
		/// Sets the text of the server label.
		/// </summary>
		public string ServerLabelText
		{
			set { this.serverLbl_.Text = value;}
		}

		/// <summary>
		/// Sets the text of the domain label.
		/// </summary>
		public string UserDomainText
		{
			set { this.domainLabel_.Text = value; }
		}

		/// <summary>
		/// Sets the text of the user name label.
		/// </summary>
		public string UserNameText
		{
			set { this.userNameLabel_.Text = value; }
		}

		/// <summary>
		/// Sets the text of the user password label.
		/// </summary>
		public string UserPasswordText
		{
			set { this.passwordLabel_.Text = value; }
		}

		/// <summary>
		/// Sets the text of the login button.
		/// </summary>
		public string LoginButtonText
		{
			set {this.loginButton_.Text = value;}
		}

		/// <summary>
		/// Sets the text of the cancel button.
		/// </summary>
		public string CancelButtonText
		{
			set {this.cancelButton_.Text = value;}
		}

		/// <summary>
		/// Sets the text of the domain text box.
		/// </summary>
		public string DomainTextBoxText
		{
			set {this.domainTextBox_.Text = value;}
		}

		/// <summary>
		/// Sets the text of the user name text box.
		/// </summary>
		public string UserNameTextBoxText
		{
			set {this.userNameTextBox_.Text = value;}
		}

		/// <summary>
		/// Sets the text of the server name label.
		/// </summary>
		public string ServerNameLabelText
		{
			set { this.serverNameLbl_.Text = value; }
		}



		/// <summary>
		/// Executes the form as a modal dialog; if execution ends by pressing the OK button,
		/// returns true, and sets the username, domain and password to the values specified by the user.
		/// if execution ends by pressing the Cancel button, returns false, and do not set the
		/// username, domain and password.
		/// </summary>
		/// <param name="name">The user name entered by the user.</param>
		/// <param name="domain">The domain entered by the user.</param>
		/// <param name="password">The password entered by the user.</param>
		public bool Execute(out string name, out string domain, out string password)
		{
			// All three outputs start as null, so a cancelled dialog returns false with null name,
			// domain and password.
			string nameOrNull = null;
			password = null;
			name = domain = nameOrNull;

			// The result is OK only after LoginBtn_Click has set DialogResult following a login
			// that threw nothing; the cancel button carries DialogResult.Cancel.
			if (DialogResult.OK != this.ShowDialog())
			{
				return false;
			}
			else
			{
				// Returned as typed, without the trimming that DoLogin_ applies before calling
				// ILogin.
				name = this.userNameTextBox_.Text;
				domain = this.domainTextBox_.Text;
				password = this.passwordTextBox_.Text;
			}
			
			return true;
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.userNameLabel_ = new System.Windows.Forms.Label();
			this.passwordLabel_ = new System.Windows.Forms.Label();
			this.domainLabel_ = new System.Windows.Forms.Label();
			this.userNameTextBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
			this.domainTextBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
			this.loginButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.topPlaceHolderLabel_ = new System.Windows.Forms.Label();
			this.buttonsPanel_ = new System.Windows.Forms.Panel();
			this.mainPanel_ = new System.Windows.Forms.Panel();
			this.serverNameLbl_ = new System.Windows.Forms.Label();
			this.serverLbl_ = new System.Windows.Forms.Label();
			this.passwordTextBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
			this.loginGridLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.buttonsFlowLayout_ = new Syncfusion.Windows.Forms.Tools.FlowLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
			this.buttonsPanel_.SuspendLayout();
			this.mainPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.loginGridLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonsFlowLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// userNameLabel_
			// 
			this.userNameLabel_.AutoSize = true;
			this.userNameLabel_.BackColor = System.Drawing.Color.Transparent;
			this.loginGridLayout_.SetConstraints(this.userNameLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 7, 0, 0), 0, 0, false));
			this.userNameLabel_.ForeColor = System.Drawing.Color.Black;
			this.userNameLabel_.Location = new System.Drawing.Point(15, 39);
			this.loginGridLayout_.SetMinimumSize(this.userNameLabel_, new System.Drawing.Size(28, 16));
			this.userNameLabel_.Name = "_userNameLabel";
			this.userNameLabel_.Size = new System.Drawing.Size(29, 13);
			this.userNameLabel_.TabIndex = 0;
			this.userNameLabel_.Text = "User";
			// 
			// passwordLabel_
			// 
			this.passwordLabel_.AutoSize = true;
			this.passwordLabel_.BackColor = System.Drawing.Color.Transparent;
			this.loginGridLayout_.SetConstraints(this.passwordLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 7, 10, 7), 0, 0, false));
			this.passwordLabel_.ForeColor = System.Drawing.Color.Black;
			this.passwordLabel_.Location = new System.Drawing.Point(15, 63);
			this.passwordLabel_.Name = "_passwordLabel";
			this.passwordLabel_.Size = new System.Drawing.Size(53, 13);
			this.passwordLabel_.TabIndex = 1;
			this.passwordLabel_.Text = "Password";
			// 
			// domainLabel_
			// 
			this.domainLabel_.AutoSize = true;
			this.domainLabel_.BackColor = System.Drawing.Color.Transparent;
			this.loginGridLayout_.SetConstraints(this.domainLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
			this.domainLabel_.ForeColor = System.Drawing.Color.Black;
			this.domainLabel_.Location = new System.Drawing.Point(15, 85);
			this.domainLabel_.Name = "_domainLabel";
			this.loginGridLayout_.SetPreferredSize(this.domainLabel_, new System.Drawing.Size(43, 16));
			this.domainLabel_.Size = new System.Drawing.Size(43, 13);
			this.domainLabel_.TabIndex = 2;
			this.domainLabel_.Text = "Domain";
			// 
			// userNameTextBox_
			// 
			this.loginGridLayout_.SetConstraints(this.userNameTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 7, 15, 0), 0, 0, false));
			this.userNameTextBox_.Location = new System.Drawing.Point(88, 36);
			this.loginGridLayout_.SetMinimumSize(this.userNameTextBox_, new System.Drawing.Size(168, 20));
			this.userNameTextBox_.Name = "_userNameTextBox";
			this.loginGridLayout_.SetPreferredSize(this.userNameTextBox_, new System.Drawing.Size(168, 20));
			this.userNameTextBox_.Size = new System.Drawing.Size(194, 20);
			this.userNameTextBox_.TabIndex = 0;
			this.userNameTextBox_.TextChanged += new System.EventHandler(this.EnableDisableLoginButton_);
			this.userNameTextBox_.Enter += new System.EventHandler(this.UserNameTextBox_Enter);
			// 
			// domainTextBox_
			// 
			this.loginGridLayout_.SetConstraints(this.domainTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 15, 0), 0, 0, false));
			this.domainTextBox_.Location = new System.Drawing.Point(88, 83);
			this.loginGridLayout_.SetMinimumSize(this.domainTextBox_, new System.Drawing.Size(160, 20));
			this.domainTextBox_.Name = "_domainTextBox";
			this.loginGridLayout_.SetPreferredSize(this.domainTextBox_, new System.Drawing.Size(160, 20));
			this.domainTextBox_.Size = new System.Drawing.Size(194, 20);
			this.domainTextBox_.TabIndex = 2;
			this.domainTextBox_.TextChanged += new System.EventHandler(this.EnableDisableLoginButton_);
			this.domainTextBox_.Enter += new System.EventHandler(this.DomainTextBox_Enter);
			// 
			// loginButton_
			// 
			this.loginButton_.AutoSize = true;
			this.loginButton_.Enabled = false;
			this.loginButton_.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.loginButton_.HGap = 15;
			this.loginButton_.Location = new System.Drawing.Point(133, 5);
			this.loginButton_.Name = "_loginButton";
			this.loginButton_.Size = new System.Drawing.Size(67, 23);
			this.loginButton_.TabIndex = 3;
			this.loginButton_.Text = "Log in";
			this.loginButton_.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
			this.loginButton_.Click += new System.EventHandler(this.LoginBtn_Click);
			// 
			// cancelButton_
			// 
			this.cancelButton_.AutoSize = true;
			this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton_.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton_.HGap = 15;
			this.cancelButton_.Location = new System.Drawing.Point(205, 5);
			this.cancelButton_.Name = "_cancelButton";
			this.cancelButton_.Size = new System.Drawing.Size(72, 23);
			this.cancelButton_.TabIndex = 4;
			this.cancelButton_.Text = "Cancel";
			this.cancelButton_.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
			// 
			// mainBorderLayout_
			// 
			this.mainBorderLayout_.ContainerControl = this;
			this.mainBorderLayout_.HGap = 0;
			this.mainBorderLayout_.VGap = 0;
			// 
			// topPlaceHolderLabel_
			// 
			this.topPlaceHolderLabel_.BackColor = System.Drawing.Color.Transparent;
			this.topPlaceHolderLabel_.Location = new System.Drawing.Point(0, 0);
			this.topPlaceHolderLabel_.Name = "_topPlaceHolderLabel";
			this.mainBorderLayout_.SetPosition(this.topPlaceHolderLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this.mainBorderLayout_.SetPreferredSize(this.topPlaceHolderLabel_, new System.Drawing.Size(100, 53));
			this.topPlaceHolderLabel_.Size = new System.Drawing.Size(297, 53);
			this.topPlaceHolderLabel_.TabIndex = 5;
			// 
			// buttonsPanel_
			// 
			this.buttonsPanel_.BackColor = System.Drawing.Color.Transparent;
			this.buttonsPanel_.Controls.Add(this.loginButton_);
			this.buttonsPanel_.Controls.Add(this.cancelButton_);
			this.buttonsPanel_.Location = new System.Drawing.Point(0, 169);
			this.buttonsPanel_.Name = "_buttonsPanel";
			this.mainBorderLayout_.SetPosition(this.buttonsPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.mainBorderLayout_.SetPreferredSize(this.buttonsPanel_, new System.Drawing.Size(200, 45));
			this.buttonsPanel_.Size = new System.Drawing.Size(297, 45);
			this.buttonsPanel_.TabIndex = 6;
			// 
			// mainPanel_
			// 
			this.mainPanel_.BackColor = System.Drawing.Color.Transparent;
			this.mainPanel_.Controls.Add(this.serverNameLbl_);
			this.mainPanel_.Controls.Add(this.serverLbl_);
			this.mainPanel_.Controls.Add(this.passwordTextBox_);
			this.mainPanel_.Controls.Add(this.userNameLabel_);
			this.mainPanel_.Controls.Add(this.passwordLabel_);
			this.mainPanel_.Controls.Add(this.domainLabel_);
			this.mainPanel_.Controls.Add(this.userNameTextBox_);
			this.mainPanel_.Controls.Add(this.domainTextBox_);
			this.mainPanel_.Location = new System.Drawing.Point(0, 53);
			this.mainPanel_.Name = "_mainPanel";
			this.mainBorderLayout_.SetPosition(this.mainPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.mainBorderLayout_.SetPreferredSize(this.mainPanel_, new System.Drawing.Size(352, 100));
			this.mainPanel_.Size = new System.Drawing.Size(297, 116);
			this.mainPanel_.TabIndex = 7;
			// 
			// serverNameLbl_
			// 
			this.loginGridLayout_.SetConstraints(this.serverNameLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 15, 0), 0, 0, false));
			this.serverNameLbl_.Location = new System.Drawing.Point(88, 13);
			this.loginGridLayout_.SetMinimumSize(this.serverNameLbl_, new System.Drawing.Size(35, 16));
			this.serverNameLbl_.Name = "_serverNameLbl";
			this.loginGridLayout_.SetPreferredSize(this.serverNameLbl_, new System.Drawing.Size(35, 16));
			this.serverNameLbl_.Size = new System.Drawing.Size(194, 16);
			this.serverNameLbl_.TabIndex = 4;
			this.serverNameLbl_.Text = "label1";
			// 
			// serverLbl_
			// 
			this.serverLbl_.AutoSize = true;
			this.loginGridLayout_.SetConstraints(this.serverLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
			this.serverLbl_.ForeColor = System.Drawing.Color.Black;
			this.serverLbl_.Location = new System.Drawing.Point(15, 14);
			this.serverLbl_.Name = "_serverLbl";
			this.serverLbl_.Size = new System.Drawing.Size(38, 13);
			this.serverLbl_.TabIndex = 3;
			this.serverLbl_.Text = "Server";
			// 
			// passwordTextBox_
			// 
			this.loginGridLayout_.SetConstraints(this.passwordTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 15, 0), 0, 0, false));
			this.passwordTextBox_.Location = new System.Drawing.Point(88, 59);
			this.loginGridLayout_.SetMinimumSize(this.passwordTextBox_, new System.Drawing.Size(164, 20));
			this.passwordTextBox_.Name = "_passwordTextBox";
			this.passwordTextBox_.PasswordChar = '*';
			this.loginGridLayout_.SetPreferredSize(this.passwordTextBox_, new System.Drawing.Size(164, 20));
			this.passwordTextBox_.Size = new System.Drawing.Size(194, 20);
			this.passwordTextBox_.TabIndex = 1;
			this.passwordTextBox_.TextChanged += new System.EventHandler(this.EnableDisableLoginButton_);
			this.passwordTextBox_.Enter += new System.EventHandler(this.passwordTextBox_Enter_);
			// 
			// loginGridLayout_
			// 
			this.loginGridLayout_.ContainerControl = this.mainPanel_;
			// 
			// buttonsFlowLayout_
			// 
			this.buttonsFlowLayout_.Alignment = Syncfusion.Windows.Forms.Tools.FlowAlignment.Far;
			this.buttonsFlowLayout_.ContainerControl = this.buttonsPanel_;
			this.buttonsFlowLayout_.HorzFarMargin = 20;
			this.buttonsFlowLayout_.TopMargin = 5;
			// 
			// LoginForm
			// 
			this.AcceptButton = this.loginButton_;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.cancelButton_;
			this.ClientSize = new System.Drawing.Size(297, 214);
 			this.ControlBox = false;
			this.Controls.Add(this.mainPanel_);
			this.Controls.Add(this.buttonsPanel_);
			this.Controls.Add(this.topPlaceHolderLabel_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wave Protector Management Console";
			this.Load += new System.EventHandler(this.LoginForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
			this.buttonsPanel_.ResumeLayout(false);
			this.mainPanel_.ResumeLayout(false);
			this.mainPanel_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.loginGridLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonsFlowLayout_)).EndInit();
			this.ResumeLayout(false);
		
		}
		#endregion

		private void LoginBtn_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Disables input and both buttons so no second attempt can start and the dialog
				// can't be cancelled while the worker thread runs.
				SetControlsState_(false);

				System.Threading.Thread loginThread = new System.Threading.Thread(
					new System.Threading.ThreadStart(DoLogin_));
				
				loginThread.Start();
			    
				// Polls every 200 ms and pumps messages in between, so the form keeps repainting
				// while the login call blocks the worker thread.
				while (loginThread.IsAlive)
				{
					System.Threading.Thread.Sleep(200);
					System.Windows.Forms.Application.DoEvents();
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
				SetControlsState_(true);
			}

			// If no handler is subscribed, a failed attempt leaves the dialog open with no
			// message.
			if(this.loginException_ != null)
			{
				if(OnLoginError != null)
				{
					string domain		= this.domainTextBox_.Text.Trim();
					string user			= this.userNameTextBox_.Text.Trim();
					string password		= this.passwordTextBox_.Text.Trim();

					bool tryAgain;
					OnLoginError(this, this.loginException_, domain, user, password, out tryAgain);

					// The retry calls this handler recursively, so each retry nests one more call
					// on the stack until an attempt succeeds or the handler declines.
					if(tryAgain)
					{
						// Manually re-invoke login
						LoginBtn_Click(sender, e);
					}
				}
			}
			else
			{
				// Setting DialogResult on a modal form closes it, and ShowDialog in Execute then
				// returns OK.
				this.DialogResult = DialogResult.OK;
			}
		}

		private void DoLogin_()
		{
			// Cleared first so an exception left from an earlier attempt isn't read as this
			// attempt's result.
			this.loginException_ = null;
			try
			{
				string domain		= this.domainTextBox_.Text.Trim();
				string user			= this.userNameTextBox_.Text.Trim();
				string password		= this.passwordTextBox_.Text.Trim();

				this.login_.Login(domain, user, password);
			}
			catch (System.Exception ex)
			{
				this.loginException_ = ex;
			}
		}

		private void EnableDisableLoginButton_(object sender, System.EventArgs e)
		{
			// All three boxes must be non-empty; whitespace-only text counts as filled here,
			// although DoLogin_ trims it to empty before the login call.
			this.loginButton_.Enabled =
				(this.userNameTextBox_.TextLength != 0 &&
				this.passwordTextBox_.TextLength != 0 &&
				this.domainTextBox_.TextLength != 0);
		}

		private void LoginForm_Load(object sender, System.EventArgs e)
		{
			// Puts the caret in the user name box when the dialog opens.
			this.ActiveControl = this.userNameTextBox_;

			// Bold versions of the form's own font face and size.
			this.loginButton_.Font = new System.Drawing.Font(this.Font.FontFamily,  this.Font.Size,System.Drawing.FontStyle.Bold);
			this.cancelButton_.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold);
		}

		private void UserNameTextBox_Enter(object sender, System.EventArgs e)
		{
			this.userNameTextBox_.SelectAll();
		}

		private void DomainTextBox_Enter(object sender, System.EventArgs e)
		{
			this.domainTextBox_.SelectAll();
		}

		private void SetControlsState_(bool enable)
		{
			this.userNameTextBox_.Enabled		= enable;
			this.passwordTextBox_.Enabled		= enable;
			this.domainTextBox_.Enabled			= enable;
			this.loginButton_.Enabled			= enable;
			this.cancelButton_.Enabled			= enable;
		}

		private void passwordTextBox_Enter_(object sender, System.EventArgs e)
		{
			// Selects the whole password on entry, as the other boxes do with SelectAll.
			passwordTextBox_.Select(0, this.passwordTextBox_.Text.Length);
		}
	}
}
