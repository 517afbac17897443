/*
 * A setup wizard step that takes a backup or keys file path and its password, checks them, and
 * extracts database connection details, plus domain account and admin group settings for full
 * backups. Typing in either box calls UpdateControls_, which enables Next only when both boxes are
 * filled, and the browse button fills the path box through a file dialog. When the wizard moves
 * on, ValidateBeforeMovingNext checks the file and decrypts the secrets with the password. It then
 * sets DBInfo, IsSYB and the domain properties, which are exposed as public properties. The
 * directory returned by the file check is deleted whatever the outcome.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using System.Xml;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Secrets;
using Xceed.Editors;
using System.Resources;
using Caltavex.Utils;

namespace Caltavex
{
    /// <summary>
    /// Objective                            : Restore Step
    /// </summary>
    public class RestoreStep : BaseStep
    {
        /// <summary>
        /// Resource manager for localization strings
        /// </summary>
        private static class Strings
        {
            /// <summary>
            /// Values here are resource keys, not shown text; Initialize_ and
            /// ValidateBeforeMovingNext resolve them with LocalizationUtils.GetString against
            /// resourceManager_.
            /// </summary>
            public const String TITLE = "RestoreStep_Title";

            public const String KEYS_FILE_PATH = "RestoreStep_lblKeysFilePath";
            public const String KEYS_FILE_PASSWORD = "RestoreStep_lblKeysFilePassword";
            public const String BROWSE = "RestoreStep_Browse";
            public const String TOP_PANEL = "RestoreStep_topPanel";
            public const String VALIDATION_FAILED_CAPTION = "RestoreStep_ValidationFailed_Caption";
            /// <summary>
            /// FILE_DOES_NOT_EXIST is resolved with the entered path as an extra argument, and
            /// FAILED_READING_FROM_KEYS_FILE with the exception message.
            /// </summary>
            public const String FILE_DOES_NOT_EXIST = "RestoreStep_FileDoesNotExist";
            public const String KEYS_FILE_CORRUPTED_OR_INVALID_PASSWORD = "RestoreStep_KeysFileCorruptedOrInvalidPassword";
            public const String FAILED_READING_FROM_KEYS_FILE = "RestoreStep_FailedReadingFromKeysFile";
            public const String FILE_VERSION_ERROR = "RestoreStep_FileVersionError";
            public const String FILE_CONFIGURATION_ERROR = "RestoreStep_FileConfigurationError";
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // Controls
        private GridBagLayout gridBagLayout_;
        private AutoSizeLabel lblKeysFilePath_;
        private WinTextBox txtKeysFilePath_;
        private LayoutXPButton btnBrowseKeysFile_;
        private AutoSizeLabel lblKeysFilePassword_;
        private WinTextBox txtKeysFilePassword_;
        private Panel pnlPlaceholder_;
        private AutoSizeLabel topLbl_;

        /// <summary>
        /// The three domain properties start as empty strings, so readers get String.Empty rather
        /// than null until a full-backup file passes validation. InitializeComponent must run
        /// before Initialize_, because Initialize_ writes text into the controls it creates.
        /// </summary>
        public RestoreStep()
            : base()
        {
            this.DomainUserName = String.Empty;
            this.DomainName = String.Empty;
            this.AdminGroup = String.Empty;

            InitializeComponent();

            Initialize_();
        }

        /// <summary>
        /// Built from the "dbInfo" entry of the decrypted secrets during validation; it stays null
        /// until a validation gets that far.
        /// </summary>
        public DBInfo DBInfo { get; private set; }

        /// <summary>
        /// Read live from the text box, so it reflects the current input rather than the value that
        /// was last validated.
        /// </summary>
        public String KeysFilePath
        {
            get { return txtKeysFilePath_.TextBoxArea.Text; }
        }

        public String KeysFilePassword
        {
            get { return txtKeysFilePassword_.TextBoxArea.Text; }
        }

        public String AdminGroup { get; private set; }

        public String DomainName { get; private set; }
        public String DomainUserName { get; private set; }

        /// <summary>
        /// True after a file whose reported type is not "skb" validates, and false after an "skb"
        /// file does; it is unchanged when validation fails before that branch.
        /// </summary>
        public Boolean IsSYB { get; private set; }
        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblKeysFilePath_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.txtKeysFilePath_ = new Xceed.Editors.WinTextBox();
            this.btnBrowseKeysFile_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.lblKeysFilePassword_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.txtKeysFilePassword_ = new Xceed.Editors.WinTextBox();
            this.pnlPlaceholder_ = new System.Windows.Forms.Panel();
            this.topLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKeysFilePath_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKeysFilePassword_)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout_
            // 
            this.gridBagLayout_.BottomMargin = 15;
            this.gridBagLayout_.ContainerControl = this;
            this.gridBagLayout_.HorzFarMargin = 15;
            this.gridBagLayout_.HorzNearMargin = 15;
            this.gridBagLayout_.TopMargin = 15;
            // 
            // lblKeysFilePath_
            // 
            this.lblKeysFilePath_.AutoSize = true;
            this.gridBagLayout_.SetConstraints(this.lblKeysFilePath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North | Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblKeysFilePath_.Location = new System.Drawing.Point(15, 25);
            this.lblKeysFilePath_.Name = "lblKeysFilePath_";
            this.lblKeysFilePath_.Size = new System.Drawing.Size(78, 13);
            this.lblKeysFilePath_.TabIndex = 0;
            this.lblKeysFilePath_.Text = "lblKeysFilePath";
            // 
            // txtKeysFilePath_
            // 
            this.gridBagLayout_.SetConstraints(this.txtKeysFilePath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North | Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.txtKeysFilePath_.DropDownButton = null;
            this.txtKeysFilePath_.Location = new System.Drawing.Point(15, 39);
            this.gridBagLayout_.SetMinimumSize(this.txtKeysFilePath_, new System.Drawing.Size(216, 20));
            this.txtKeysFilePath_.Name = "txtKeysFilePath_";
            this.gridBagLayout_.SetPreferredSize(this.txtKeysFilePath_, new System.Drawing.Size(216, 20));
            this.txtKeysFilePath_.Size = new System.Drawing.Size(181, 20);
            this.txtKeysFilePath_.TabIndex = 1;
            this.txtKeysFilePath_.TabStop = true;
            // 
            // txtKeysFilePath_.TextBoxArea
            // 
            this.txtKeysFilePath_.TextBoxArea.Name = "";
            this.txtKeysFilePath_.TextBoxArea.SelectOnFocus = true;
            this.txtKeysFilePath_.TextBoxArea.TabIndex = 0;
            this.txtKeysFilePath_.TextBoxArea.TextChanged += new System.EventHandler(this.txtKeysFilePath_TextBoxArea_TextChanged);
            this.txtKeysFilePath_.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
            // 
            // btnBrowseKeysFile_
            // 
            this.btnBrowseKeysFile_.AutoSize = true;
            this.gridBagLayout_.SetConstraints(this.btnBrowseKeysFile_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.btnBrowseKeysFile_.HGap = 15;
            this.btnBrowseKeysFile_.Location = new System.Drawing.Point(201, 38);
            this.btnBrowseKeysFile_.Name = "btnBrowseKeysFile_";
            this.btnBrowseKeysFile_.Size = new System.Drawing.Size(136, 23);
            this.btnBrowseKeysFile_.TabIndex = 0;
            this.btnBrowseKeysFile_.Text = "btnBrowseKeysFile";
            this.btnBrowseKeysFile_.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
            this.btnBrowseKeysFile_.Click += new System.EventHandler(this.btnBrowseKeysFile_Click);
            // 
            // lblKeysFilePassword_
            // 
            this.gridBagLayout_.SetConstraints(this.lblKeysFilePassword_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North | Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblKeysFilePassword_.Location = new System.Drawing.Point(15, 61);
            this.gridBagLayout_.SetMinimumSize(this.lblKeysFilePassword_, new System.Drawing.Size(109, 16));
            this.lblKeysFilePassword_.Name = "lblKeysFilePassword_";
            this.gridBagLayout_.SetPreferredSize(this.lblKeysFilePassword_, new System.Drawing.Size(109, 16));
            this.lblKeysFilePassword_.Size = new System.Drawing.Size(322, 16);
            this.lblKeysFilePassword_.TabIndex = 3;
            this.lblKeysFilePassword_.Text = "lblKeysFilePassword";
            this.lblKeysFilePassword_.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // txtKeysFilePassword_
            // 
            this.gridBagLayout_.SetConstraints(this.txtKeysFilePassword_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North | Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.txtKeysFilePassword_.DropDownButton = null;
            this.txtKeysFilePassword_.Location = new System.Drawing.Point(15, 77);
            this.gridBagLayout_.SetMinimumSize(this.txtKeysFilePassword_, new System.Drawing.Size(150, 20));
            this.txtKeysFilePassword_.Name = "txtKeysFilePassword_";
            this.gridBagLayout_.SetPreferredSize(this.txtKeysFilePassword_, new System.Drawing.Size(150, 20));
            this.txtKeysFilePassword_.Size = new System.Drawing.Size(150, 20);
            this.txtKeysFilePassword_.TabIndex = 2;
            this.txtKeysFilePassword_.TabStop = true;
            // 
            // txtKeysFilePassword_.TextBoxArea
            // 
            this.txtKeysFilePassword_.TextBoxArea.MaxLength = 255;
            this.txtKeysFilePassword_.TextBoxArea.Name = "";
            this.txtKeysFilePassword_.TextBoxArea.PasswordChar = '*';
            this.txtKeysFilePassword_.TextBoxArea.SelectOnFocus = true;
            this.txtKeysFilePassword_.TextBoxArea.TabIndex = 0;
            this.txtKeysFilePassword_.TextBoxArea.TextChanged += new System.EventHandler(this.txtKeysFilePassword_TextBoxArea_TextChanged);
            this.txtKeysFilePassword_.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
            // 
            // pnlPlaceholder_
            // 
            this.gridBagLayout_.SetConstraints(this.pnlPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North | Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceholder_.Location = new System.Drawing.Point(15, 97);
            this.gridBagLayout_.SetMinimumSize(this.pnlPlaceholder_, new System.Drawing.Size(24, 16));
            this.pnlPlaceholder_.Name = "pnlPlaceholder_";
            this.gridBagLayout_.SetPreferredSize(this.pnlPlaceholder_, new System.Drawing.Size(24, 16));
            this.pnlPlaceholder_.Size = new System.Drawing.Size(24, 112);
            this.pnlPlaceholder_.TabIndex = 5;
            // 
            // topLbl_
            // 
            this.topLbl_.BackColor = System.Drawing.SystemColors.Control;
            this.gridBagLayout_.SetConstraints(this.topLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North | Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.topLbl_.Cursor = System.Windows.Forms.Cursors.Default;
            this.topLbl_.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout_.SetMinimumSize(this.topLbl_, new System.Drawing.Size(0, 0));
            this.topLbl_.Name = "_topLbl";
            this.gridBagLayout_.SetPreferredSize(this.topLbl_, new System.Drawing.Size(0, 0));
            this.topLbl_.Size = new System.Drawing.Size(0, 0);
            this.topLbl_.TabIndex = 10;
            // 
            // RestoreStep
            // 
            this.Controls.Add(this.topLbl_);
            this.Controls.Add(this.pnlPlaceholder_);
            this.Controls.Add(this.txtKeysFilePassword_);
            this.Controls.Add(this.lblKeysFilePassword_);
            this.Controls.Add(this.btnBrowseKeysFile_);
            this.Controls.Add(this.txtKeysFilePath_);
            this.Controls.Add(this.lblKeysFilePath_);
            this.Name = "RestoreStep";
            this.Size = new System.Drawing.Size(352, 224);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKeysFilePath_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKeysFilePassword_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Runs once from the constructor and overrides the placeholder texts that
        /// InitializeComponent assigned with localized ones.
        /// </summary>
        private void Initialize_()
        {
            // Initialize title
            title_ = LocalizationUtils.GetString(resourceManager_, Strings.TITLE);

            //Initialize controls
            lblKeysFilePath_.Text = LocalizationUtils.GetString(resourceManager_, Strings.KEYS_FILE_PATH);
            lblKeysFilePassword_.Text = LocalizationUtils.GetString(resourceManager_, Strings.KEYS_FILE_PASSWORD);
            btnBrowseKeysFile_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BROWSE);
            topLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.TOP_PANEL);

        }

        /// <summary>
        /// The dialog starts from the current path text: an existing file is preselected, otherwise
        /// an existing directory becomes the start folder, otherwise the dialog's default applies.
        /// Only OK writes back, and that write fires the TextChanged handler, which refreshes the
        /// Next button.
        /// </summary>
        private void btnBrowseKeysFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = false;

            String companyName = BrandingUtils.GetText("COMPANY_NAME");

            // Filter index 1 selects the first pair, the .syb entry labelled with the branded
            // company name, ahead of "All files".
            ofd.Filter = String.Format("{0} System Backup files (*.syb)|*.syb|All files (*.*)|*.*", companyName);
            ofd.FilterIndex = 1;

            if (System.IO.File.Exists(txtKeysFilePath_.Text))
            {
                ofd.FileName = txtKeysFilePath_.Text;
            }
            else
            {
                if (System.IO.Directory.Exists(txtKeysFilePath_.Text))
                {
                    ofd.InitialDirectory = txtKeysFilePath_.Text;
                }
            }

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                txtKeysFilePath_.TextBoxArea.Text = ofd.FileName;
            }
        }

        /// <summary>
        /// Called before leaving the step. It returns true only when the backup check reports the
        /// file valid and the secrets were read and parsed without an exception. Along the way it
        /// sets DBInfo, IsSYB and the domain properties, and on failure it shows one error box.
        /// </summary>
        public override Boolean ValidateBeforeMovingNext()
        {
            Boolean isFileValid;
            String errorMessage = null;

            //validate if file exists and the password is a valid command line parameter
            if (!System.IO.File.Exists(txtKeysFilePath_.TextBoxArea.Text))
            {
                errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.FILE_DOES_NOT_EXIST, txtKeysFilePath_.TextBoxArea.Text);
                tracer_.Warning(errorMessage);
            }
            else
            {
                if (!TextUtils.ValidateCommandLineParam(txtKeysFilePassword_.TextBoxArea.Text))
                {
                    errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.KEYS_FILE_CORRUPTED_OR_INVALID_PASSWORD);
                    tracer_.Warning("Password contains white spaces or inverted commas");
                }
            }

            // Validate Configuration File
            string fileName = txtKeysFilePath_.TextBoxArea.Text;
            // isFileValid is assigned on every path below: false here, through the out argument in
            // the try, or false in the catch.
            if (!System.IO.File.Exists(fileName))
            {
                isFileValid = false;
                errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.FILE_DOES_NOT_EXIST, fileName);
                tracer_.Warning(errorMessage);
            }
            else
            {
                String basePath = "";
                try
                {
                    // The supported version is passed as text. ValidateConfigurationBackupFile
                    // reports validity and the file's type through out arguments and returns a
                    // base directory, from which the server configuration and secrets files are
                    // read below.
                    int requiredVersion = DBMaintenanceManagerFactory.GetBackupFileVersion(tracer_);

                    String type;
                    basePath = DBUtils.ValidateConfigurationBackupFile(fileName, requiredVersion.ToString(), txtKeysFilePassword_.TextBoxArea.Text, out isFileValid, out type);
                    tracer_.Info("Supported backup version {0}, backup file version {1}", requiredVersion, type);
                    if (!isFileValid)
                    {
                        tracer_.Error("Invalid system backup file");
                        errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.FILE_VERSION_ERROR, fileName);
                    }
                    else
                    {
                        tracer_.Info("Valid system backup file");

                        String secretFile;
                        // For any type other than "skb", the secrets and server configuration are
                        // read from basePath. The domain account and domain come straight from the
                        // backed-up settings, and the admin group name is resolved from its stored
                        // SID.
                        if (type != "skb")
                        {
                            secretFile = System.IO.Path.Combine(basePath, DBConstants.SecretsFileName);

                            using (IConfiguration backedupConfiguration = new ReadOnlyXmlFileBasedConfiguration(System.IO.Path.Combine(basePath, DBConstants.ServerConfigFileName), null))
                            {
                                this.DomainUserName = (String)backedupConfiguration["domainUserName"];
                                this.DomainName = (String)backedupConfiguration["domainUserDomain"];
                                this.AdminGroup = Caltavex.Utils.WinOS.Win32PrincipalUtils.GetUserOrGroupNameFromSid((String)backedupConfiguration["singleUserRoleWindowsGroupSid"]);
                            }

                            // Set for the full-backup branch; the keys-only branch resets it and
                            // the domain and admin values.
                            IsSYB = true;
                        }
                        else
                        {
                            IsSYB = false;
                            this.DomainUserName = String.Empty;
                            this.DomainName = String.Empty;
                            this.AdminGroup = String.Empty;
                            // Here the chosen file itself is read as the encrypted secrets.
                            secretFile = txtKeysFilePath_.TextBoxArea.Text;
                            tracer_.Info("Skipping configuration load since only keys file was supplied");
                        }

                        Byte[] encryptedSecrets;
                        try
                        {
                            encryptedSecrets = System.IO.File.ReadAllBytes(secretFile);
                        }
                        catch (Exception e)
                        {
                            errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.FAILED_READING_FROM_KEYS_FILE, ExceptionUtils.GetMessage(e));
                            tracer_.Warning(e, errorMessage);
                            // The rethrow is caught by the outer handler below, which marks the
                            // file invalid and replaces this message with the configuration error.
                            throw;
                        }

                        // Any exception from decryption, from SecretKeys construction or from
                        // loading the dbInfo XML falls to the outer catch and ends as the
                        // configuration error.
                        Byte[] secretsBlock = BasicCryptoUtils.PasswordDecrypt(encryptedSecrets, txtKeysFilePassword_.TextBoxArea.Text);
                        SecretKeys secrets = new SecretKeys(secretsBlock);

                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(secrets["dbInfo"]);
                        this.DBInfo = new DBInfo(doc.DocumentElement);
                        // The database and service names are replaced by branding values, whatever
                        // the backup recorded.
                        this.DBInfo.DBName = BrandingUtils.GetText("DatabaseName");
                        this.DBInfo.ServiceName = BrandingUtils.GetText("PRODUCT_NAME");
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Fail to validate system backup file\n" + ex);
                    isFileValid = false;
                    errorMessage = LocalizationUtils.GetString(resourceManager_, Strings.FILE_CONFIGURATION_ERROR, fileName);
                }
                finally
                {
                    // Runs on success and on failure. basePath starts empty and Directory.Exists
                    // returns false for an empty string, so nothing is deleted when the call above
                    // threw before returning. The deletion is recursive.
                    if (System.IO.Directory.Exists(basePath))
                    {
                        System.IO.Directory.Delete(basePath, true);
                    }
                }
            }

            // present error if validation failed and return the validation status
            if (!isFileValid)
            {
                // Only a failed check shows the box, and its text is whichever errorMessage was
                // assigned last.
                MessageBoxUtils.ShowError(this, errorMessage, LocalizationUtils.GetString(resourceManager_, Strings.VALIDATION_FAILED_CAPTION));
            }

            return isFileValid;
        }

        /// <summary>
        /// Next is enabled only when both boxes hold at least one character; for example, a path
        /// with an empty password leaves it disabled. Contents are checked only in
        /// ValidateBeforeMovingNext, and nothing changes when next_ is null.
        /// </summary>
        private void UpdateControls_()
        {
            // decide whether to enable/disable
            Boolean bEnable = true;

            // validate if path is not empty
            bEnable &= txtKeysFilePath_.TextBoxArea.Text.Length > 0;

            // validate if password is not empty
            bEnable &= txtKeysFilePassword_.TextBoxArea.Text.Length > 0;

            if (this.next_ != null)
                this.next_.Enabled = bEnable;
        }

        /// <summary>
        /// base.Activate runs first, then the button state is recomputed from the current text, so
        /// re-entering the step shows the right Next state.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            UpdateControls_();
        }

        /// <summary>
        /// Both text handlers refresh the Next button on every change, including the write made by
        /// the browse dialog.
        /// </summary>
        private void txtKeysFilePath_TextBoxArea_TextChanged(Object sender, EventArgs e)
        {
            UpdateControls_();
        }

        private void txtKeysFilePassword_TextBoxArea_TextChanged(object sender, EventArgs e)
        {
            UpdateControls_();
        }
    }
}
