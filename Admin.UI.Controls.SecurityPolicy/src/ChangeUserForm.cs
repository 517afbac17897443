/*
 * Shows a modal dialog that collects a user name, password and domain, and checks them through a
 * validation delegate the caller supplies. OK and Validate start disabled and are enabled only
 * while all three fields hold text. Set ValidateFunction, and AdditionalValidationData if needed,
 * before showing the form. Validate runs the check and reports success; closing with OK runs the
 * check again without a success message. The constructor flag decides whether a failed check on OK
 * asks the user whether to close anyway or keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	public class ChangeUserForm : System.Windows.Forms.Form
	{
		private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonValidate;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonCancel;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _buttonsPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _centerPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelName;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelPassword;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelDomain;
		private Xceed.Editors.WinTextBox _textBox_Domain;
		private Xceed.Editors.WinTextBox _textBox_Password;
		private Xceed.Editors.WinTextBox _textBox_UserName;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_ButtonsPanel;
		private System.Windows.Forms.Panel panel1;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonOK;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel3;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _helpBtn;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Resources.ResourceManager _resourceManager;


		/// <summary>
		/// _ValidateArgs calls this with the domain first, then user name and password, followed by
		/// the interactive flag and AdditionalValidationData unchanged.
		/// </summary>
		public delegate bool ValidateDelegate(string domain, string userName, string password, bool interactive, object additionalData);
		public delegate bool CreateDelegate(string userName, string password, string domain);		

		/// <summary>
		/// Holds resource keys, not display text; each is resolved through
		/// LocalizationUtils.GetString against _resourceManager.
		/// </summary>
		class Strings
		{
			public const string ChangeUserForm_DomainValidationFailed = "ChangeUserForm_DomainValidationFailed";		
			public const string ChangeUserForm_DomainValidationFailed_Caption = "ChangeUserForm_DomainValidationFailed_Caption";
			public const string ChangeUserForm_PasswordsDontMatch = "ChangeUserForm_PasswordsDontMatch";
			public const string ChangeUserForm_PasswordsDontMatch_Caption = "ChangeUserForm_PasswordsDontMatch_Caption";
			public const string ChangeUserForm_ValidationSucceeded = "ChangeUserForm_ValidationSucceeded";
			public const string ChangeUserForm_ValidationSucceeded_Caption = "ChangeUserForm_ValidationSucceeded_Caption";
		}

		/// <summary>
		/// allowInvalidCredentials is read only in ChangeUserForm_Closing, where it chooses between
		/// asking to accept failed credentials and refusing to close.
		/// </summary>
		public ChangeUserForm(bool allowInvalidCredentials)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();			
			// Must be opened before Init, because _SetLocalizedText and _SetButtonsWidth both read
			// strings from this manager.
			_resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			_allowInvalidCredentials = allowInvalidCredentials;
			// Set before Init so that _SetButtonsWidth measures the button captions with this
			// font.
			Font = LocalizationUtils.NormalFont;
			_helpBtn.HelpTopic = HelpTopics.ProtectorPolicy.ChangeUser;

			Init();
		}
		
		public object AdditionalValidationData
		{
			get { return _additionalValidationData; }
			set { _additionalValidationData = value; }
		}

		/// <summary>
		/// When this is null, _ValidateArgs treats any input as valid.
		/// </summary>
		public ValidateDelegate ValidateFunction
		{
			get { return _validateFunc; }
			set { _validateFunc = value; }
		}

		public ChangeUserForm.CreateDelegate CreateFunction
		{
			get { return _createFunc; }
			set { _createFunc = value; }
		}

		public string UserName
		{
			get
			{
				return _textBox_UserName.Text;
			}
			set
			{
				_textBox_UserName.Text = value;
			}
		}

		public string Password
		{
			get
			{
				return _textBox_Password.Text;
			}
			set
			{
				_textBox_Password.Text = value;
			}
		}

		public string Domain
		{
			get
			{
				return _textBox_Domain.Text;
			}
			set
			{
				_textBox_Domain.Text = value;
			}
		}		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeUserForm));
			this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._buttonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._helpBtn = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this._buttonValidate = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.layoutPanel3 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._centerPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this._textBox_Domain = new Xceed.Editors.WinTextBox();
			this._textBox_Password = new Xceed.Editors.WinTextBox();
			this._textBox_UserName = new Xceed.Editors.WinTextBox();
			this._labelDomain = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this._labelPassword = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this._labelName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.GBL_ButtonsPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
			this._buttonsPanel.SuspendLayout();
			this._centerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._textBox_Domain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textBox_Password)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textBox_UserName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// borderLayout1
			// 
			this.borderLayout1.ContainerControl = this;
			this.borderLayout1.HGap = 0;
			this.borderLayout1.VGap = 0;
			// 
			// _buttonsPanel
			// 
			this._buttonsPanel.Controls.Add(this._helpBtn);
			this._buttonsPanel.Controls.Add(this._buttonValidate);
			this._buttonsPanel.Controls.Add(this.layoutPanel1);
			this._buttonsPanel.Controls.Add(this._buttonOK);
			this._buttonsPanel.Controls.Add(this._buttonCancel);
			this._buttonsPanel.Controls.Add(this.layoutPanel3);
			this._buttonsPanel.Location = new System.Drawing.Point(0, 101);
			this._buttonsPanel.Name = "_buttonsPanel";
			this.borderLayout1.SetPosition(this._buttonsPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this._buttonsPanel.PreferredSize = new System.Drawing.Size(352, 40);
			this._buttonsPanel.Size = new System.Drawing.Size(352, 40);
			this._buttonsPanel.TabIndex = 1;
			// 
			// _helpBtn
			// 
			this.GBL_ButtonsPanel.SetConstraints(this._helpBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this._helpBtn.Disable = ((System.Drawing.Image)(resources.GetObject("_helpBtn.Disable")));
			this._helpBtn.Location = new System.Drawing.Point(15, 7);
			this.GBL_ButtonsPanel.SetMinimumSize(this._helpBtn, new System.Drawing.Size(26, 26));
			this._helpBtn.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpBtn.MouseOver")));
			this._helpBtn.Name = "_helpBtn";
			this._helpBtn.Normal = ((System.Drawing.Image)(resources.GetObject("_helpBtn.Normal")));
			this.GBL_ButtonsPanel.SetPreferredSize(this._helpBtn, new System.Drawing.Size(26, 26));
			this._helpBtn.Pressed = false;
			this._helpBtn.Selected = ((System.Drawing.Image)(resources.GetObject("_helpBtn.Selected")));
			this._helpBtn.Size = new System.Drawing.Size(26, 26);
			this._helpBtn.TabIndex = 3;
			// 
			// _buttonValidate
			// 
			this.GBL_ButtonsPanel.SetConstraints(this._buttonValidate, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._buttonValidate.Enabled = false;
			this._buttonValidate.HGap = 15;
			this._buttonValidate.Location = new System.Drawing.Point(51, 8);
			this._buttonValidate.Name = "_buttonValidate";
			this._buttonValidate.Size = new System.Drawing.Size(97, 23);
			this._buttonValidate.TabIndex = 2;
			this._buttonValidate.Text = "Validate...";
			this._buttonValidate.UIStyle = Xceed.UI.UIStyle.System;
			this._buttonValidate.Click += new System.EventHandler(this._Validate_Click);
			// 
			// layoutPanel1
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.GBL_ButtonsPanel.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(0, 0));
			this.layoutPanel1.Name = "layoutPanel1";
			this.GBL_ButtonsPanel.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(0, 0));
			this.layoutPanel1.PreferredSize = new System.Drawing.Size(0, 0);
			this.layoutPanel1.Size = new System.Drawing.Size(0, 0);
			this.layoutPanel1.TabIndex = 0;
			// 
			// _buttonOK
			// 
			this.GBL_ButtonsPanel.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._buttonOK.Enabled = false;
			this._buttonOK.HGap = 15;
			this._buttonOK.Location = new System.Drawing.Point(207, 8);
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Size = new System.Drawing.Size(50, 23);
			this._buttonOK.TabIndex = 1;
			this._buttonOK.Text = "OK";
			this._buttonOK.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// _buttonCancel
			// 
			this.GBL_ButtonsPanel.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.HGap = 15;
			this._buttonCancel.Location = new System.Drawing.Point(262, 8);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(75, 23);
			this._buttonCancel.TabIndex = 0;
			this._buttonCancel.Text = "Cancel";
			this._buttonCancel.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// layoutPanel3
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.layoutPanel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel3.Location = new System.Drawing.Point(0, 0);
			this.GBL_ButtonsPanel.SetMinimumSize(this.layoutPanel3, new System.Drawing.Size(0, 0));
			this.layoutPanel3.Name = "layoutPanel3";
			this.GBL_ButtonsPanel.SetPreferredSize(this.layoutPanel3, new System.Drawing.Size(0, 0));
			this.layoutPanel3.PreferredSize = new System.Drawing.Size(0, 0);
			this.layoutPanel3.Size = new System.Drawing.Size(0, 0);
			this.layoutPanel3.TabIndex = 0;
			// 
			// _centerPanel
			// 
			this._centerPanel.Controls.Add(this.panel1);
			this._centerPanel.Controls.Add(this._textBox_Domain);
			this._centerPanel.Controls.Add(this._textBox_Password);
			this._centerPanel.Controls.Add(this._textBox_UserName);
			this._centerPanel.Controls.Add(this._labelDomain);
			this._centerPanel.Controls.Add(this._labelPassword);
			this._centerPanel.Controls.Add(this._labelName);
			this._centerPanel.Location = new System.Drawing.Point(0, 0);
			this._centerPanel.Name = "_centerPanel";
			this.borderLayout1.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._centerPanel.PreferredSize = new System.Drawing.Size(352, 101);
			this._centerPanel.Size = new System.Drawing.Size(352, 101);
			this._centerPanel.TabIndex = 0;
			// 
			// panel1
			// 
			this.GBL_CenterPanel.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.GBL_CenterPanel.SetMinimumSize(this.panel1, new System.Drawing.Size(48, 16));
			this.panel1.Name = "panel1";
			this.GBL_CenterPanel.SetPreferredSize(this.panel1, new System.Drawing.Size(48, 16));
			this.panel1.Size = new System.Drawing.Size(0, 0);
			this.panel1.TabIndex = 0;
			// 
			// _textBox_Domain
			// 
			this.GBL_CenterPanel.SetConstraints(this._textBox_Domain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._textBox_Domain.DropDownButton = null;
			this._textBox_Domain.Location = new System.Drawing.Point(100, 64);
			this.GBL_CenterPanel.SetMinimumSize(this._textBox_Domain, new System.Drawing.Size(136, 21));
			this._textBox_Domain.Name = "_textBox_Domain";
			this.GBL_CenterPanel.SetPreferredSize(this._textBox_Domain, new System.Drawing.Size(136, 21));
			this._textBox_Domain.Size = new System.Drawing.Size(237, 21);
			this._textBox_Domain.TabIndex = 5;
			this._textBox_Domain.TabStop = true;
			this._textBox_Domain.TextBoxArea.Name = "";
			this._textBox_Domain.TextBoxArea.TabIndex = 0;
			this._textBox_Domain.TextBoxArea.TextChanged += new System.EventHandler(this._PasswordChangedHandler);
			this._textBox_Domain.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// _textBox_Password
			// 
			this.GBL_CenterPanel.SetConstraints(this._textBox_Password, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._textBox_Password.DropDownButton = null;
			this._textBox_Password.Location = new System.Drawing.Point(100, 38);
			this.GBL_CenterPanel.SetMinimumSize(this._textBox_Password, new System.Drawing.Size(136, 21));
			this._textBox_Password.Name = "_textBox_Password";
			this.GBL_CenterPanel.SetPreferredSize(this._textBox_Password, new System.Drawing.Size(136, 21));
			this._textBox_Password.Size = new System.Drawing.Size(237, 21);
			this._textBox_Password.TabIndex = 3;
			this._textBox_Password.TabStop = true;
			this._textBox_Password.TextBoxArea.Name = "";
			this._textBox_Password.TextBoxArea.PasswordChar = '*';
			this._textBox_Password.TextBoxArea.TabIndex = 0;
			this._textBox_Password.TextBoxArea.TextChanged += new System.EventHandler(this._PasswordChangedHandler);
			this._textBox_Password.UIStyle = Xceed.UI.UIStyle.System;
			this._textBox_Password.Enter += new System.EventHandler(this._EnterPasswordTextBoxHandler);
			// 
			// _textBox_UserName
			// 
			this.GBL_CenterPanel.SetConstraints(this._textBox_UserName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._textBox_UserName.DropDownButton = null;
			this._textBox_UserName.Location = new System.Drawing.Point(100, 12);
			this.GBL_CenterPanel.SetMinimumSize(this._textBox_UserName, new System.Drawing.Size(136, 21));
			this._textBox_UserName.Name = "_textBox_UserName";
			this.GBL_CenterPanel.SetPreferredSize(this._textBox_UserName, new System.Drawing.Size(136, 21));
			this._textBox_UserName.Size = new System.Drawing.Size(237, 21);
			this._textBox_UserName.TabIndex = 1;
			this._textBox_UserName.TabStop = true;
			this._textBox_UserName.TextBoxArea.Name = "";
			this._textBox_UserName.TextBoxArea.TabIndex = 0;
			this._textBox_UserName.TextBoxArea.TextChanged += new System.EventHandler(this._PasswordChangedHandler);
			this._textBox_UserName.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// _labelDomain
			// 
			this._labelDomain.AutoSize = true;
			this.GBL_CenterPanel.SetConstraints(this._labelDomain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this._labelDomain.Location = new System.Drawing.Point(15, 70);
			this._labelDomain.Name = "_labelDomain";
			this._labelDomain.Size = new System.Drawing.Size(56, 13);
			this._labelDomain.TabIndex = 4;
			this._labelDomain.Text = "Domain:";
			// 
			// _labelPassword
			// 
			this._labelPassword.AutoSize = true;
			this.GBL_CenterPanel.SetConstraints(this._labelPassword, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this._labelPassword.Location = new System.Drawing.Point(15, 42);
			this._labelPassword.Name = "_labelPassword";
			this._labelPassword.Size = new System.Drawing.Size(66, 13);
			this._labelPassword.TabIndex = 2;
			this._labelPassword.Text = "Password:";
			// 
			// _labelName
			// 
			this._labelName.AutoSize = true;
			this.GBL_CenterPanel.SetConstraints(this._labelName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
			this._labelName.Location = new System.Drawing.Point(15, 16);
			this._labelName.Name = "_labelName";
			this._labelName.Size = new System.Drawing.Size(75, 13);
			this._labelName.TabIndex = 0;
			this._labelName.Text = "User Name:";
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.BottomMargin = 15;
			// 
			// GBL_ButtonsPanel.ContainerControl
			// 
			this.GBL_ButtonsPanel.ContainerControl = this._buttonsPanel;
			this.GBL_ButtonsPanel.HorzFarMargin = 15;
			this.GBL_ButtonsPanel.HorzNearMargin = 15;
			this.GBL_ButtonsPanel.TopMargin = 15;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.BottomMargin = 15;
			// 
			// GBL_CenterPanel.ContainerControl
			// 
			this.GBL_CenterPanel.ContainerControl = this._centerPanel;
			this.GBL_CenterPanel.HorzFarMargin = 15;
			this.GBL_CenterPanel.HorzNearMargin = 15;
			this.GBL_CenterPanel.TopMargin = 15;
			// 
			// ChangeUserForm
			// 
			this.AcceptButton = this._buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(372, 141);
			this.Controls.Add(this._centerPanel);
			this.Controls.Add(this._buttonsPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(360, 168);
			this.Name = "ChangeUserForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ChangeUserForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ChangeUserForm_Closing);
			((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
			this._buttonsPanel.ResumeLayout(false);
			this._centerPanel.ResumeLayout(false);
			this._centerPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._textBox_Domain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textBox_Password)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textBox_UserName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// _SetButtonsWidth runs before the captions are assigned; this order works because it
		/// measures the localized strings directly, not the buttons' current text.
		/// </summary>
		private void _SetLocalizedText()
		{
			this.Text = LocalizationUtils.GetString(_resourceManager, "CHANGE_USER");
			_SetButtonsWidth();
			_buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, "CANCEL");
			_buttonOK.Text = LocalizationUtils.GetString(_resourceManager, "OK");
			_buttonValidate.Text = LocalizationUtils.GetString(_resourceManager, "VALIDATE_WITH_COLON");
			_labelName.Text = LocalizationUtils.GetString(_resourceManager, "USER_NAME");
			_labelPassword.Text = LocalizationUtils.GetString(_resourceManager, "PASSWORD_WITH_COLON");
			_labelDomain.Text = LocalizationUtils.GetString(_resourceManager, "DOMAIN_WITH_COLON");
			_buttonValidate.AutoSize = false;
		}

		private void _SetButtonsWidth()
		{
			string[] strArray = new string[]
				{
					LocalizationUtils.GetString(_resourceManager, "CANCEL"),
					LocalizationUtils.GetString(_resourceManager, "OK")
				};
			// Accessing Handle creates the window handle if needed; the returned width is applied
			// to both Cancel and OK so they match the wider caption.
			int width = Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetStringsWidthToMax(Handle, strArray, Font);
			foreach (Caltavex.UI.Common.Controls.Layout.LayoutXPButton button in new Caltavex.UI.Common.Controls.Layout.LayoutXPButton[] {
                                                                                                                                    	_buttonCancel, 
                                                                                                                                    	_buttonOK
                                                                                                                                    }
			)
			{
				button.AutoSize = false;
				button.Width = width;
			}
		}

		/// <summary>
		/// Returns false as soon as the delegate rejects the input, and then shows no success
		/// message; with no delegate it returns true.
		/// </summary>
		private bool _ValidateArgs(bool showSuccessMessage, bool interactive)
		{
			if (_validateFunc != null)
			{
				if (!_validateFunc(_textBox_Domain.Text, _textBox_UserName.Text, _textBox_Password.Text, interactive, _additionalValidationData))
					return false;
			}

			if (showSuccessMessage)
				MessageBoxUtils.ShowInformation(LocalizationUtils.GetString(_resourceManager, Strings.ChangeUserForm_ValidationSucceeded), LocalizationUtils.GetString(_resourceManager, Strings.ChangeUserForm_ValidationSucceeded_Caption));
			return true;
		}

		/// <summary>
		/// The result is ignored here; this button only reports the outcome and never closes the
		/// form.
		/// </summary>
		private void _Validate_Click(object sender, System.EventArgs e)
		{
			_ValidateArgs(true, true);
		}

		private void Init()
		{
			_textBox_UserName.Focus();

			ControlUtils.ReduceFlickering(this);
			_SetLocalizedText();

			Icon = ControlUtils.CompanyIcon;
		}
		#region Members

		private bool _allowInvalidCredentials;
		private ValidateDelegate _validateFunc;

		private CreateDelegate _createFunc;

		private object _additionalValidationData;
		#endregion
		/// <summary>
		/// Runs on every close, but only a close with DialogResult OK is validated. If
		/// allowInvalidCredentials is true and the check fails, a Yes/No warning appears: No
		/// cancels the close and keeps the dialog open, Yes closes with OK. If
		/// allowInvalidCredentials is false, the check runs interactively and any failure cancels
		/// the close.
		/// </summary>
		private void ChangeUserForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				if (_allowInvalidCredentials)
				{
					if (!_ValidateArgs(false, false))
					{
						DialogResult result = MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(_resourceManager, Strings.ChangeUserForm_DomainValidationFailed), LocalizationUtils.GetString(_resourceManager, Strings.ChangeUserForm_DomainValidationFailed_Caption));
						if (result == DialogResult.No)
						{
							e.Cancel = true;
						}
					}
				}
				else
				{
					if (!_ValidateArgs(false, true))
					{
						e.Cancel = true;
					}
				}
			}
		}

		private void _PasswordChangedHandler(object sender, System.EventArgs e)
		{
			// Wired to all three text boxes, not just the password box. Example: user "a",
			// password "x", domain "" gives false, so both buttons stay disabled.
			bool validationStatus = _textBox_UserName.TextBoxArea.Text != "" && _textBox_Domain.TextBoxArea.Text != "" && _textBox_Password.TextBoxArea.Text != "";
			_SetButtonsState(validationStatus);
		}

		private void _EnterPasswordTextBoxHandler(object sender, System.EventArgs e)
		{
			// The cast assumes the sender is a WinTextBox, which holds because this handler is
			// attached only to the password box's Enter event.
			Xceed.Editors.WinTextBox senderTextBox = (Xceed.Editors.WinTextBox)sender;
			// Selecting all existing text on entry means that typing replaces the old password
			// instead of adding to it.
			senderTextBox.TextBoxArea.Select(0,senderTextBox.Text.Length);
		}

		private void _SetButtonsState(bool enabled)
		{
			// OK and Validate are always toggled together, so credentials can be accepted only
			// when they can also be validated.
			_buttonOK.Enabled = enabled;
			_buttonValidate.Enabled = enabled;
		}
	}
}
