/*
 * Lets an administrator pick a target file and a confirmed password, then asks the settings
 * manager to write a server system configuration backup to that file. PerformBackup is the entry
 * point: it builds the dialog, stores the settings manager in a static field and the optional
 * validator in the instance, and shows the dialog modally. The OK state of the embedded password
 * control is worked out again whenever the path or password boxes change. Pressing OK runs the
 * validator and then the backup, and the dialog result becomes OK only if the backup call returned
 * without an exception. GetBackupFileName builds the default name that the Browse button offers.
 */
namespace Caltavex.Protector.Admin.App.UI.Controls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Reflection;
	using System.Resources;
	using System.Globalization;
	using Caltavex.UI.Common.Controls.Basic;
	using Caltavex.UI.Common.Controls.Layout;
	using Caltavex.Utils.Resources;
	using Caltavex.UI.Common.Utils;

	public class SystemBackupForm : Form
	{
		#region Designer

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private LayoutLabel _labelPath;
		private Xceed.Editors.WinTextBox _textBoxPath;
		private LayoutXPButton _buttonBrowse;
		private PasswordConfirmationControl _passwordConfirmationControl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Resources.ResourceManager _resourceManager;
        private SaveFileDialog _saveFileDlg;

        /// <summary>
        /// Static, so it is shared by all instances and holds whatever PerformBackup set last. The
        /// Browse and OK handlers read it, so it must be set before the dialog is shown.
        /// </summary>
        private static ISettingsManager _settingsManager;
        private string _kbp_str_fileType;
        /// <summary>
        /// Optional; when it is null, _Validate accepts every path and password.
        /// </summary>
        private ValidatePathHandler _validater;

		
		/// <summary>
		/// _resourceManager must be opened before _Localize and _CreateSaveFileDialog run, because
		/// both read it. The final call sets the starting OK state, which stays disabled while the
		/// path box is empty.
		/// </summary>
		public SystemBackupForm()
		{
			InitializeComponent();

			// The Escape key maps to the password control's Cancel button, not to a button of this
			// form.
			CancelButton = _passwordConfirmationControl.CancelButton;

			this._SetPasswordConfirmationEvents();

			this._resourceManager = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + @".Strings");

			this._Localize();

            this._CreateSaveFileDialog();

			this._ConfirmationControlTextBoxesChanged(null, null);
		}

        /// <summary>
        /// The parts are server id, date and extension, in that order. For example, id "abc" and
        /// extension "bak" give "abc_&lt;date&gt;.bak".
        /// </summary>
        internal static readonly string FilePrefixFormat = "{0}_{1}.{2}";


        /// <summary>
        /// Receives the directory part of the chosen path and the password. Returning false keeps
        /// the dialog open without running a backup.
        /// </summary>
        public delegate bool ValidatePathHandler (string path, string password);

        /// <summary>
        /// performs System Backup with management dialogs
        /// </summary>
        /// <param name="settingsManager">the settings manager used to perform the backup</param>
        /// <param name="validator">validates the selected path and password before the backup</param>
        public static void PerformBackup(ISettingsManager settingsManager, ValidatePathHandler validator)
        {
            SystemBackupForm dlg = new SystemBackupForm();

            dlg.BackColor = ControlUtils.CommonBackgroundColor;
            dlg.Icon = ControlUtils.CompanyIcon;
            dlg.Validator = validator;

            // Assigned before ShowDialog so that the Browse and OK handlers find it while the
            // modal loop runs.
            SystemBackupForm._settingsManager = settingsManager;

            dlg.ShowDialog();
        }



        /// <summary>
        /// Passes the colour on to the password control so the embedded control matches the form.
        /// The designer's BackColor assignment also goes through this setter.
        /// </summary>
        public override Color BackColor 
        {
            set
            {
                base.BackColor = value;
                this._passwordConfirmationControl.BackColor = value;
            } 
            get { return base.BackColor; }
        }
      

        public ValidatePathHandler Validator
        {
            set { _validater = value; } 
        }



        /// <summary>
        /// create backup file name which contains the server ID, server localtime date and the given prefix, with the format "serverUniqueId_date.prefix"
        /// </summary>
        /// <param name="settingsManager">a configured SettingsManager from which the server ID will be retrieved</param>
        /// <param name="prefix">the file name prefix</param>
        /// <returns>a file name according to the above format</returns>
        public static string GetBackupFileName(ISettingsManager settingsManager, String prefix)
        {
            // Reads the serverUniqueId entry of the server configuration and passes it as the
            // second argument of the two-string overload.
            Caltavex.Utils.Config.IConfiguration serverConfig = settingsManager.ServerConfig;
            return GetBackupFileName(prefix, serverConfig["serverUniqueId"].ToString());
        }

        /// <summary>
        /// create backup file name which contains the provided server ID, server localtime date and the given prefix, with the format "serverUniqueId_date.prefix"
        /// </summary>
        /// <param name="serverUniqueId">a specified server ID</param>
        /// <param name="prefix">the file name prefix</param>
        /// <returns>a file name according to the above format</returns>
        public static String GetBackupFileName(String prefix, String serverUniqueId)
        {
            // An empty date is the fallback. If formatting the date throws, the name becomes, for
            // example, "abc_.bak".
            String date = "";
            try
            {
                // The culture's date separator is replaced by hyphens so the short date can be
                // part of a file name; for example, parts separated by "/" come out separated by
                // "-".
                date = DateTime.Now.ToShortDateString().Replace(DateTimeFormatInfo.CurrentInfo.DateSeparator, "-"); 
            }
            catch
            {
            }

            // Mind the parameter order: prefix is the extension and goes last, while
            // serverUniqueId goes first.
            return String.Format(FilePrefixFormat, serverUniqueId, date, prefix);
        }


		/// <summary>
		/// Passes the call on to the validator when one is set; with no validator, every input is
		/// accepted.
		/// </summary>
		private bool _Validate (string path, string password)
		{
			bool retVal = true;
			if (_validater != null)
			{
				retVal = _validater(path, password);
			}

			return retVal;
		}

		private void _SetPasswordConfirmationEvents()
		{
			this._passwordConfirmationControl.OK_Clicked +=new EventHandler(_OK_Clicked);
			this._passwordConfirmationControl.Cancel_Clicked +=new EventHandler(_Cancel_Clicked);
			this._passwordConfirmationControl.TextBoxesChanged +=new EventHandler(_ConfirmationControlTextBoxesChanged);
		}

        /// <summary>
        /// Builds the Browse dialog once. _kbp_str_fileType is kept because the Browse handler uses
        /// it as the extension of the suggested name.
        /// </summary>
        private void _CreateSaveFileDialog()
        {
            // save file dialog
            this._saveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this._saveFileDlg.CheckFileExists = false;

            string caltavexSystemBackup = LocalizationUtils.GetString(this._resourceManager, "CaltavexSystemBackup");
            _kbp_str_fileType = LocalizationUtils.GetString(this._resourceManager, "CaltavexSystemBackup_FileType");
            string allFiles = LocalizationUtils.GetString(this._resourceManager, "AllFiles");
            // Two filter entries: the localized backup type limited to *.<type>, and all files.
            this._saveFileDlg.Filter = caltavexSystemBackup + " (*." + _kbp_str_fileType + ")|*." + _kbp_str_fileType + "| " + allFiles + " (*.*)|*.*";
            this._saveFileDlg.FilterIndex = 0;
            this._saveFileDlg.ValidateNames = true;
            this._saveFileDlg.Title = LocalizationUtils.GetString(this._resourceManager, "SystemBackupControl_FileBrowseDialog_Title");
        }

        private void _Localize()
        {
            this.Font = LocalizationUtils.NormalFont;
            this._passwordConfirmationControl.Font = LocalizationUtils.NormalFont;

            this.Text = LocalizationUtils.GetString(this._resourceManager, "SystemBackupFormHeader");
            this._passwordConfirmationControl.TopLabel = LocalizationUtils.GetString(this._resourceManager, "PasswordIsRequired");
            this._buttonBrowse.Text = LocalizationUtils.GetString(this._resourceManager, "Browse");
            this._labelPath.Text = LocalizationUtils.GetString(this._resourceManager, "SelectFileToSavePassword");
            this._passwordConfirmationControl.HelpTopic = HelpTopics.CommonAppControls.SystemBackup;
        }

		private void _OK_Clicked(object sender, EventArgs e)
		{
			if (_PerformSystemBackup())
			{
				DialogResult = DialogResult.OK;
			}
		}

		private void _Cancel_Clicked(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Also called directly, with null arguments, from the constructor and from the path box
		/// handler; neither argument is used.
		/// </summary>
		private void _ConfirmationControlTextBoxesChanged(object sender, EventArgs e)
		{
			string path = _textBoxPath.TextBoxArea.Text;

			// OK needs a non-empty path that holds no character from Path.GetInvalidPathChars,
			// plus whatever the password control reports as valid. A path made only of spaces
			// still passes this check.
			_passwordConfirmationControl.OKEnabledStatus = (!path.Equals(string.Empty) && 
															path.IndexOfAny(Path.GetInvalidPathChars()) == -1 &&
															_passwordConfirmationControl.IsValidArgs);
		}

		private void _TextBoxPathChanged(object sender, EventArgs e)
		{
			_ConfirmationControlTextBoxesChanged(null, null);
		}


		/// <summary>
		/// Both dialog fields are cleared first so that values from an earlier browse do not carry
		/// over.
		/// </summary>
		private void _buttonBrowse_Click(object sender, System.EventArgs e)
		{
			this._saveFileDlg.FileName = "";
			this._saveFileDlg.InitialDirectory = "";
			
			String defaultPath = "";

			if (_textBoxPath.TextBoxArea.Text.Trim().Length == 0)
			{
				// the path textbox is empty -- suggest a reasonable default filename
                defaultPath = SystemBackupForm.GetBackupFileName(SystemBackupForm._settingsManager, this._kbp_str_fileType);
			}
			else
			{
				// the path textbox is not empty -- try resolve default path/file from it.
				defaultPath = _textBoxPath.TextBoxArea.Text;
			}

			// An existing file is preselected, and an existing directory opens as the start
			// folder. A path that is neither leaves both fields empty.
			if (File.Exists(defaultPath))
			{
				// path is a file
				this._saveFileDlg.FileName = defaultPath;
			}
			else if (Directory.Exists(defaultPath))
			{
				// path is a directory
				this._saveFileDlg.InitialDirectory = defaultPath;
			}

			// Show the saveFile dialog box
			DialogResult dlgResult = this._saveFileDlg.ShowDialog(Parent);

			// Setting the text raises TextChanged, which works out the OK state again for the new
			// path.
			if (dlgResult == DialogResult.OK)
			{
				// put the file path in the text box
				this._textBoxPath.TextBoxArea.Text = this._saveFileDlg.FileName;
			}
		}


		
		/// <summary>
		/// Returns true only when the settings manager call returns normally. On failure a message
		/// is shown, and false keeps the dialog open.
		/// </summary>
		private bool _PerformSystemBackup()
		{
			bool retVal = false;

			string path = _textBoxPath.TextBoxArea.Text;

			// The validator gets only the directory part; for example, C:\b\x.bak gives C:\b, and
			// a bare file name gives an empty string.
			if (!path.Equals(string.Empty) && _Validate(Path.GetDirectoryName(path), _passwordConfirmationControl.Password))
			{	
				try 
				{
					_settingsManager.BackupServerSystemConfiguration(path, _passwordConfirmationControl.Password);
					retVal = true;
				}
				catch (IOException)
				{
					// Any IOException is reported as a disk-space problem, whatever its cause.
					string errMsg = LocalizationUtils.GetString(this._resourceManager, "NotEnoughDiskSpace_Text");
					string errTitle = LocalizationUtils.GetString(this._resourceManager, "NotEnoughDiskSpace_Title");

					MessageBoxUtils.ShowError(errMsg, errTitle);
				}
				catch (ArgumentException)
				{
					string errMsg = LocalizationUtils.GetString(this._resourceManager, "IllegalServerSystemBackupPath_Text");
					string errTitle = LocalizationUtils.GetString(this._resourceManager, "IllegalServerSystemBackupPath_Title");

					MessageBox.Show(errMsg, errTitle);
				}
				catch
				{
					// Catches every other exception from the backup call and turns it into a
					// generic error message.
					string errMsg = LocalizationUtils.GetString(this._resourceManager, "BackupError_Text");
					string errTitle = LocalizationUtils.GetString(this._resourceManager, "BackupError_Title");

					MessageBox.Show(errMsg, errTitle);
				}
			}

			return retVal;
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
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._textBoxPath = new Xceed.Editors.WinTextBox();
            this._buttonBrowse = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._labelPath = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._passwordConfirmationControl = new Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxPath)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).ContainerControl = this;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).HorzFarMargin = 10;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).HorzNearMargin = 10;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).TopMargin = 15;
            // 
            // _textBoxPath
            // 
            gridBagLayout1.SetConstraints(this._textBoxPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._textBoxPath.DropDownButton = null;
            this._textBoxPath.Location = new System.Drawing.Point(10, 29);
            gridBagLayout1.SetMinimumSize(this._textBoxPath, new System.Drawing.Size(345, 22));
            this._textBoxPath.Name = "_textBoxPath";
            gridBagLayout1.SetPreferredSize(this._textBoxPath, new System.Drawing.Size(345, 22));
            this._textBoxPath.Size = new System.Drawing.Size(357, 22);
            this._textBoxPath.TabIndex = 1;
            this._textBoxPath.TextBoxArea.Name = "";
            this._textBoxPath.TextBoxArea.TabIndex = 0;
            this._textBoxPath.TextBoxArea.TextChanged += new System.EventHandler(this._TextBoxPathChanged);
            // 
            // _buttonBrowse
            // 
            this._buttonBrowse.AutoSize = true;
            gridBagLayout1.SetConstraints(this._buttonBrowse, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this._buttonBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._buttonBrowse.HGap = 15;
            this._buttonBrowse.Location = new System.Drawing.Point(377, 28);
            this._buttonBrowse.Name = "_buttonBrowse";
            this._buttonBrowse.Size = new System.Drawing.Size(123, 25);
            this._buttonBrowse.TabIndex = 0;
            this._buttonBrowse.Text = "layoutXPButton1";
            this._buttonBrowse.UIStyle = Xceed.UI.UIStyle.Flat;
            this._buttonBrowse.Click += new System.EventHandler(this._buttonBrowse_Click);
            // 
            // _labelPath
            // 
            this._labelPath.AutoSize = true;
            gridBagLayout1.SetConstraints(this._labelPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._labelPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._labelPath.Location = new System.Drawing.Point(10, 15);
            this._labelPath.Name = "_labelPath";
            this._labelPath.Size = new System.Drawing.Size(67, 13);
            this._labelPath.TabIndex = 1;
            this._labelPath.Text = "layoutLabel1";
            // 
            // _passwordConfirmationControl
            // 
            this._passwordConfirmationControl.BackColor = System.Drawing.Color.FromArgb(((byte)(222)), ((byte)(224)), ((byte)(226)));
            gridBagLayout1.SetConstraints(this._passwordConfirmationControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._passwordConfirmationControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._passwordConfirmationControl.Location = new System.Drawing.Point(10, 53);
            gridBagLayout1.SetMinimumSize(this._passwordConfirmationControl, new System.Drawing.Size(416, 132));
            this._passwordConfirmationControl.Name = "_passwordConfirmationControl";
            gridBagLayout1.SetPreferredSize(this._passwordConfirmationControl, new System.Drawing.Size(416, 132));
            this._passwordConfirmationControl.ShowButtons = true;
            this._passwordConfirmationControl.ShowPolicyDescription = false;
            this._passwordConfirmationControl.Size = new System.Drawing.Size(490, 132);
            this._passwordConfirmationControl.TabIndex = 2;
            // 
            // SystemBackupForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(222)), ((byte)(224)), ((byte)(226)));
            this.ClientSize = new System.Drawing.Size(510, 185);
            this.Controls.Add(this._buttonBrowse);
            this.Controls.Add(this._textBoxPath);
            this.Controls.Add(this._labelPath);
            this.Controls.Add(this._passwordConfirmationControl);
            this.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemBackupForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SystemBackupForm";
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxPath)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        #endregion
    }
}
