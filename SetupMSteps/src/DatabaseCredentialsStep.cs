/*
 * A wizard page that takes a database server, SQL or Windows credentials and an optional domain,
 * and decides whether the setup may move on. The wizard calls ValidateBeforeMovingNext, which runs
 * Validate_. Connect_ first proves that the server answers. ValidateCatalog_ then probes whether
 * the catalog exists by creating and dropping it, and ValidateSchemaVersion_ reads the stored
 * configuration to compare versions and the encryption password hash. The resulting
 * DatabaseStatus, together with the installation mode read in Activate, selects an error message,
 * a yes/no prompt or a two-option dialog. After a fully valid check, the stored service account
 * and admin group sit in fields exposed as properties, and DeleteExistDB records the user's
 * overwrite answer.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Config;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Resources;

using Caltavex.UI.Common.Utils;

using Caltavex.Backend.Server.DB;

namespace Caltavex
{
    /// <summary>
    /// This is sut step of the setup wizard, here we check that we can access the DB with the domain credentials
    /// and validate that the DB schema exist, if not we create it.
    /// also here we set the domain credentials (domain name\user) and password. 
    /// at the end of this step the service should have all the credentials.
    /// </summary>
    public class DatabaseCredentialsStep : Caltavex.BaseStep
    {

        #region Strings
        /// <summary>
        /// Resource keys, not display text: each constant is looked up through
        /// LocalizationUtils.GetString with resourceManager_, so changing a constant's value needs
        /// a matching resource entry.
        /// </summary>
        private abstract class Strings
        {
            // Labels
            public const string DatabaseCredentialsStep_title = "DatabaseCredentialsStep_title";
            public const string DatabaseCredentialsStep_description = "DatabaseCredentialsStep_description";
            public const string DatabaseCredentialsStep_dbServerLbl = "DatabaseCredentialsStep_dbServerLbl";
            public const string DatabaseCredentialsStep_dbServerDescription = "DatabaseCredentialsStep_dbServerDescription";
            public const string DatabaseCredentialsStep_authenticationMode = "DatabaseCredentialsStep_authenticationMode";
            public const string DatabaseCredentialsStep_sqlRadioBtn = "DatabaseCredentialsStep_sqlRadioBtn";
            public const string DatabaseCredentialsStep_windowsRadioBtn = "DatabaseCredentialsStep_windowsRadioBtn";
            public const string DatabaseCredentialsStep_userNameLbl = "DatabaseCredentialsStep_userNameLbl";
            public const string DatabaseCredentialsStep_passwordLbl = "DatabaseCredentialsStep_passwordLbl";
            public const string DatabaseCredentialsStep_domainLbl = "DatabaseCredentialsStep_domainLbl";
            public const string DatabaseCredentialsStep_validationLbl = "DatabaseCredentialsStep_validationLbl";

            // Messages:
            public const string DatabaseCredentialsStep_Error_Caption = "DatabaseCredentialsStep_Error_Caption";
            public const string DatabaseCredentialsStep_Valid_Error_Caption = "DatabaseCredentialsStep_Valid_Error_Caption";
            public const string DatabaseCredentialsStep_Error_General = "DatabaseCredentialsStep_Error_General";
            public const string DatabaseCredentialsStep_Error_Access = "DatabaseCredentialsStep_Error_Access";
            public const string DatabaseCredentialsStep_Error_IO = "DatabaseCredentialsStep_Error_IO";

            // Messages- Datavase Exist Dialogs
            public const string DatabaseCredentialsStep_Overwrite_Error_Caption = "DatabaseCredentialsStep_Overwrite_Error_Caption";
            public const string DatabaseCredentialsStep_Overwrite_Error = "DatabaseCredentialsStep_Overwrite_Error";
            public const string DatabaseCredentialsStep_Error_NotExist_Invalide = "DatabaseCredentialsStep_Error_NotExist_Invalide";
            public const string DatabaseCredentialsStep_Error_NotExist_Cluster = "DatabaseCredentialsStep_Error_NotExist_Cluster";
            public const string DatabaseCredentialsStep_Error_WrongCryptoPwd = "DatabaseCredentialsStep_Error_WrongCryptoPwd";
            public const string DatabaseCredentialsStep_Error_WrongCryptoPwd_Caption = "DatabaseCredentialsStep_Error_WrongCryptoPwd_Caption";
            public const string DatabaseCredentialsStep_DBExist_Caption = "DatabaseCredentialsStep_DBExist_Caption";
            public const string DatabaseCredentialsStep_DBExist_InvalidVer = "DatabaseCredentialsStep_DBExist_InvalidVer";
            public const string DatabaseCredentialsStep_DBExist_TryRestore = "DatabaseCredentialsStep_DBExist_TryRestore";

            // Messages- New flow Dialog
            public const string DatabaseCredentialsStep_Dialog_Description = "DatabaseCredentialsStep_Dialog_Description";
            public const string DatabaseCredentialsStep_Dialog_Question = "DatabaseCredentialsStep_Dialog_Question";
            public const string DatabaseCredentialsStep_Dialog_OverwriteOption = "DatabaseCredentialsStep_Dialog_OverwriteOption";
            public const string DatabaseCredentialsStep_Dialog_RestoreOption = "DatabaseCredentialsStep_Dialog_RestoreOption";
            public const string DatabaseCredentialsStep_Dialog_OK = "DatabaseCredentialsStep_Dialog_OK";
            public const string DatabaseCredentialsStep_Dialog_Cancel = "DatabaseCredentialsStep_Dialog_Cancel";
        }
        #endregion

        #region Inner Definitions

        /// <summary>
        /// Mirrors the two radio buttons, and RadioButton_CheckedChanged_ keeps type_ in step with
        /// them; only Windows makes the domain field required.
        /// </summary>
        public enum AuthenticationType
        {
            MsSql,
            Windows
        }

        /// <summary>
        /// Outcome of Connect_. Error means the server or catalog could not be reached or created.
        /// EmptyDatabase means the catalog did not exist. Invalid means the stored version differs
        /// or reading the configuration threw. WrongEncryptionPassword means the stored hash did
        /// not match. Valid means every check passed.
        /// </summary>
        private enum DatabaseStatus
        {
            Error, Invalid, Valid, EmptyDatabase, WrongEncryptionPassword
        }

        #endregion Inner Definitions

        #region Controls

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
        private System.Windows.Forms.Panel vPH_;
        private System.Windows.Forms.Panel hPH_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel description_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel dbServerLbl_;
        private Caltavex.UI.Common.Controls.XP.XpTextBox dbServerTxtBox_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel dbServerDescription_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel authenticationMode_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton sqlRadioBtn_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton windowsRadioBtn_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel userNameLbl_;
        private Caltavex.UI.Common.Controls.XP.XpTextBox userNameTxtBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel passwordLbl_;
        private Caltavex.UI.Common.Controls.XP.XpTextBox passwordTxtBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel domainLbl_;
        private Caltavex.UI.Common.Controls.XP.XpTextBox domainTxtBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel validationLbl_;

        #endregion Controls

        #region Variable Definitions

        /// <summary>
        /// Kept equal to the radio selection; ValidateText_ reads it to decide whether the domain
        /// box must be filled.
        /// </summary>
        private AuthenticationType type_;

        /// <summary>
        /// Read from OnGetInstallMode on each Activate. Validate_ branches on it, so it must be
        /// current before ValidateBeforeMovingNext runs.
        /// </summary>
        private InstallationMode mode_;
        /// <summary>
        /// These four values are cleared at the start of every Connect_ and filled only by
        /// SetDomainCredentials_ after a fully valid schema, so they hold data only after a Valid
        /// result.
        /// </summary>
        private string domainName_;
        private string domainPassword_;
        private string domainUserName_;
        private string adminGroup_;
        /// <summary>
        /// Catalog name that Initialize_ sets from branding text. Connect_ may switch it to the
        /// legacy name, and the switch persists for later calls, GetDBInfo_ and DBInfoString.
        /// </summary>
        private string dbSchemaName_ = "";

        /// <summary>
        /// Read only in Activate, to prefill the host of an external database chosen for a restore
        /// from file.
        /// </summary>
        private RestoreStep restoreStep_;

        /// <summary>
        /// Cursor saved by Validate_ and put back by RestoreCursor_ before any dialog appears.
        /// </summary>
        private Cursor originalCursor_;

        /// <summary>
        /// Set from the user's overwrite answer in Validate_ and Show2OptionWarningMsg_. Paths that
        /// don't assign it keep the value from an earlier attempt.
        /// </summary>
        private bool deleteExistDB_;

        #endregion Variable Definitions

        #region Constructors

        /// <summary>
        /// InitializeComponent must run before Initialize_, which writes localized text into the
        /// controls it creates.
        /// </summary>
        public DatabaseCredentialsStep(RestoreStep restoreStep)
        {
            restoreStep_ = restoreStep;
            InitializeComponent();
            Initialize_();
        }

        #endregion Constructors

        #region Destructors

        /// <summary>
        /// Disposes the designer container, which the grid-bag layout was created with, only on
        /// explicit disposal.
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

        #endregion Destructors

        #region Component Designer generated code

        /// <summary>
        /// Lays controls on a grid. Labels sit in column 0 and inputs in column 1, with rows 0 to 8
        /// holding the description, the server, the authentication choice and the credentials. vPH_
        /// sits in row 9 with vertical weight 1 and vertical fill, so it takes the spare height and
        /// keeps validationLbl_ in row 10 at the bottom. hPH_ sits in column 2 with horizontal
        /// weight 1 and takes the spare width. The domain label and box start disabled to match the
        /// default SQL choice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.vPH_ = new System.Windows.Forms.Panel();
            this.hPH_ = new System.Windows.Forms.Panel();
            this.description_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.dbServerLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.dbServerTxtBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
            this.dbServerDescription_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.authenticationMode_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.sqlRadioBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.windowsRadioBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.userNameLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.userNameTxtBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
            this.passwordLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.passwordTxtBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
            this.domainLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.domainTxtBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
            this.validationLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 20;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 40;
            this.mainGridBagLayout_.HorzNearMargin = 20;
            this.mainGridBagLayout_.TopMargin = 20;
            // 
            // vPH_
            // 
            this.mainGridBagLayout_.SetConstraints(this.vPH_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.vPH_.Location = new System.Drawing.Point(20, 221);
            this.mainGridBagLayout_.SetMinimumSize(this.vPH_, new System.Drawing.Size(40, 8));
            this.vPH_.Name = "_vPH";
            this.mainGridBagLayout_.SetPreferredSize(this.vPH_, new System.Drawing.Size(40, 8));
            this.vPH_.Size = new System.Drawing.Size(40, 74);
            this.vPH_.TabIndex = 0;
            // 
            // hPH_
            // 
            this.mainGridBagLayout_.SetConstraints(this.hPH_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.hPH_.Location = new System.Drawing.Point(0, 0);
            this.hPH_.Name = "_hPH";
            this.hPH_.Size = new System.Drawing.Size(0, 0);
            this.hPH_.TabIndex = 1;
            // 
            // description_
            // 
            this.description_.BackColor = System.Drawing.SystemColors.Control;
            this.description_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainGridBagLayout_.SetConstraints(this.description_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.description_.Cursor = System.Windows.Forms.Cursors.Default;
            this.description_.Location = new System.Drawing.Point(20, 20);
            this.mainGridBagLayout_.SetMinimumSize(this.description_, new System.Drawing.Size(377, 14));
            this.description_.Name = "_description";
            this.mainGridBagLayout_.SetPreferredSize(this.description_, new System.Drawing.Size(377, 14));
            this.description_.Size = new System.Drawing.Size(377, 14);
            this.description_.TabIndex = 2;
            this.description_.TabStop = false;
            this.description_.Text = "_description";
            // 
            // dbServerLbl_
            // 
            this.dbServerLbl_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.dbServerLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.dbServerLbl_.Location = new System.Drawing.Point(20, 45);
            this.dbServerLbl_.Name = "_dbServerLbl";
            this.dbServerLbl_.Size = new System.Drawing.Size(73, 13);
            this.dbServerLbl_.TabIndex = 3;
            this.dbServerLbl_.Text = "_dbServerLbl:";
            this.dbServerLbl_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dbServerTxtBox_
            // 
            this.mainGridBagLayout_.SetConstraints(this.dbServerTxtBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.dbServerTxtBox_.Location = new System.Drawing.Point(153, 44);
            this.mainGridBagLayout_.SetMinimumSize(this.dbServerTxtBox_, new System.Drawing.Size(100, 20));
            this.dbServerTxtBox_.Name = "_dbServerTxtBox";
            this.mainGridBagLayout_.SetPreferredSize(this.dbServerTxtBox_, new System.Drawing.Size(100, 20));
            this.dbServerTxtBox_.Size = new System.Drawing.Size(244, 20);
            this.dbServerTxtBox_.TabIndex = 0;
            this.dbServerTxtBox_.Text = "";
            this.dbServerTxtBox_.TextChanged += new System.EventHandler(this.TxtBox_TextChanged_);
            // 
            // dbServerDescription_
            // 
            this.dbServerDescription_.BackColor = System.Drawing.SystemColors.Control;
            this.dbServerDescription_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainGridBagLayout_.SetConstraints(this.dbServerDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.dbServerDescription_.Cursor = System.Windows.Forms.Cursors.Default;
            this.dbServerDescription_.Location = new System.Drawing.Point(153, 64);
            this.mainGridBagLayout_.SetMinimumSize(this.dbServerDescription_, new System.Drawing.Size(244, 14));
            this.dbServerDescription_.Name = "_dbServerDescription";
            this.mainGridBagLayout_.SetPreferredSize(this.dbServerDescription_, new System.Drawing.Size(244, 14));
            this.dbServerDescription_.Size = new System.Drawing.Size(244, 14);
            this.dbServerDescription_.TabIndex = 2;
            this.dbServerDescription_.TabStop = false;
            this.dbServerDescription_.Text = "_dbServerDescription";
            // 
            // authenticationMode_
            // 
            this.authenticationMode_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.authenticationMode_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.authenticationMode_.Location = new System.Drawing.Point(20, 88);
            this.authenticationMode_.Name = "_authenticationMode";
            this.authenticationMode_.Size = new System.Drawing.Size(110, 13);
            this.authenticationMode_.TabIndex = 5;
            this.authenticationMode_.Text = "_authenticationMode:";
            this.authenticationMode_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sqlRadioBtn_
            // 
            this.sqlRadioBtn_.AutoSize = true;
            this.sqlRadioBtn_.Checked = true;
            this.mainGridBagLayout_.SetConstraints(this.sqlRadioBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.sqlRadioBtn_.Location = new System.Drawing.Point(40, 106);
            this.sqlRadioBtn_.Name = "_sqlRadioBtn";
            this.sqlRadioBtn_.Size = new System.Drawing.Size(103, 20);
            this.sqlRadioBtn_.TabIndex = 1;
            this.sqlRadioBtn_.TabStop = true;
            this.sqlRadioBtn_.Text = "_sqlRadioBtn";
            this.sqlRadioBtn_.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
            // 
            // windowsRadioBtn_
            // 
            this.windowsRadioBtn_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.windowsRadioBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.windowsRadioBtn_.Location = new System.Drawing.Point(40, 126);
            this.windowsRadioBtn_.Name = "_windowsRadioBtn";
            this.windowsRadioBtn_.Size = new System.Drawing.Size(133, 20);
            this.windowsRadioBtn_.TabIndex = 2;
            this.windowsRadioBtn_.Text = "_windowsRadioBtn";
            this.windowsRadioBtn_.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
            // 
            // userNameLbl_
            // 
            this.userNameLbl_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.userNameLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(45, 0, 10, 5), 0, 0, false));
            this.userNameLbl_.Location = new System.Drawing.Point(65, 154);
            this.userNameLbl_.Name = "_userNameLbl";
            this.userNameLbl_.Size = new System.Drawing.Size(78, 13);
            this.userNameLbl_.TabIndex = 3;
            this.userNameLbl_.Text = "_userNameLbl:";
            this.userNameLbl_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // userNameTxtBox_
            // 
            this.mainGridBagLayout_.SetConstraints(this.userNameTxtBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.userNameTxtBox_.Location = new System.Drawing.Point(153, 151);
            this.mainGridBagLayout_.SetMinimumSize(this.userNameTxtBox_, new System.Drawing.Size(100, 20));
            this.userNameTxtBox_.Name = "_userNameTxtBox";
            this.mainGridBagLayout_.SetPreferredSize(this.userNameTxtBox_, new System.Drawing.Size(100, 20));
            this.userNameTxtBox_.Size = new System.Drawing.Size(244, 20);
            this.userNameTxtBox_.TabIndex = 3;
            this.userNameTxtBox_.TextChanged += new System.EventHandler(this.TxtBox_TextChanged_);
            // 
            // passwordLbl_
            // 
            this.passwordLbl_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.passwordLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(45, 0, 10, 5), 0, 0, false));
            this.passwordLbl_.Location = new System.Drawing.Point(65, 179);
            this.passwordLbl_.Name = "_passwordLbl";
            this.passwordLbl_.Size = new System.Drawing.Size(75, 13);
            this.passwordLbl_.TabIndex = 3;
            this.passwordLbl_.Text = "_passwordLbl:";
            this.passwordLbl_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // passwordTxtBox_
            // 
            this.mainGridBagLayout_.SetConstraints(this.passwordTxtBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.passwordTxtBox_.Location = new System.Drawing.Point(153, 176);
            this.mainGridBagLayout_.SetMinimumSize(this.passwordTxtBox_, new System.Drawing.Size(100, 20));
            this.passwordTxtBox_.Name = "_passwordTxtBox";
            this.passwordTxtBox_.PasswordChar = '*';
            this.mainGridBagLayout_.SetPreferredSize(this.passwordTxtBox_, new System.Drawing.Size(100, 20));
            this.passwordTxtBox_.Size = new System.Drawing.Size(244, 20);
            this.passwordTxtBox_.TabIndex = 4;
            this.passwordTxtBox_.TextChanged += new System.EventHandler(this.TxtBox_TextChanged_);
            // 
            // domainLbl_
            // 
            this.domainLbl_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.domainLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(45, 0, 10, 0), 0, 0, false));
            this.domainLbl_.Enabled = false;
            this.domainLbl_.Location = new System.Drawing.Point(65, 204);
            this.domainLbl_.Name = "_domainLbl";
            this.domainLbl_.Size = new System.Drawing.Size(64, 13);
            this.domainLbl_.TabIndex = 3;
            this.domainLbl_.Text = "_domainLbl:";
            this.domainLbl_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // domainTxtBox_
            // 
            this.mainGridBagLayout_.SetConstraints(this.domainTxtBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 8, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.domainTxtBox_.Enabled = false;
            this.domainTxtBox_.Location = new System.Drawing.Point(153, 201);
            this.mainGridBagLayout_.SetMinimumSize(this.domainTxtBox_, new System.Drawing.Size(100, 20));
            this.domainTxtBox_.Name = "_domainTxtBox";
            this.mainGridBagLayout_.SetPreferredSize(this.domainTxtBox_, new System.Drawing.Size(100, 20));
            this.domainTxtBox_.Size = new System.Drawing.Size(244, 20);
            this.domainTxtBox_.TabIndex = 5;
            this.domainTxtBox_.TextChanged += new System.EventHandler(this.TxtBox_TextChanged_);
            // 
            // validationLbl_
            // 
            this.validationLbl_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.validationLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 10, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.validationLbl_.Location = new System.Drawing.Point(20, 295);
            this.validationLbl_.Name = "_validationLbl";
            this.validationLbl_.Size = new System.Drawing.Size(72, 13);
            this.validationLbl_.TabIndex = 7;
            this.validationLbl_.Text = "_validationLbl";
            // 
            // DatabaseCredentialsStep
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.validationLbl_);
            this.Controls.Add(this.sqlRadioBtn_);
            this.Controls.Add(this.authenticationMode_);
            this.Controls.Add(this.dbServerTxtBox_);
            this.Controls.Add(this.dbServerLbl_);
            this.Controls.Add(this.description_);
            this.Controls.Add(this.hPH_);
            this.Controls.Add(this.vPH_);
            this.Controls.Add(this.dbServerDescription_);
            this.Controls.Add(this.windowsRadioBtn_);
            this.Controls.Add(this.userNameLbl_);
            this.Controls.Add(this.userNameTxtBox_);
            this.Controls.Add(this.passwordLbl_);
            this.Controls.Add(this.passwordTxtBox_);
            this.Controls.Add(this.domainLbl_);
            this.Controls.Add(this.domainTxtBox_);
            this.Name = "DatabaseCredentialsStep";
            this.Size = new System.Drawing.Size(488, 328);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        #region Methods

        #region Initialize

        /// <summary>
        /// this function initialize the UI
        /// </summary>
        private void Initialize_()
        {
            // title_ and resourceManager_ come from BaseStep; each placeholder text set by the
            // designer is replaced here with its localized string.
            this.title_ = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_title);
            description_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_description);
            dbServerLbl_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_dbServerLbl);
            dbServerDescription_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_dbServerDescription);
            authenticationMode_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_authenticationMode);
            sqlRadioBtn_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_sqlRadioBtn);
            windowsRadioBtn_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_windowsRadioBtn);
            userNameLbl_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_userNameLbl);
            passwordLbl_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_passwordLbl);
            domainLbl_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_domainLbl);

            validationLbl_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.DatabaseCredentialsStep_validationLbl);

            // The designer sets Checked before wiring CheckedChanged, and assigning an unchanged
            // value raises no event, so the handler has not run. type_ is therefore set directly.
            sqlRadioBtn_.Checked = true;
            this.type_ = AuthenticationType.MsSql;

            // Default catalog name, which Connect_ checks first.
            dbSchemaName_ = BrandingUtils.GetText("DatabaseName");
        }

        #endregion Initialize

        #region Validation

        /// <summary>
        /// here we validate the UI in the form that we have text in all fields
        /// </summary>
        private void ValidateText_()
        {
            bool enabled = false;
            // Whitespace-only input counts as empty: a password of three spaces trims to length 0
            // and keeps Next disabled. GetDBInfo_ still passes the untrimmed text.
            enabled = (dbServerTxtBox_.Text.Trim().Length > 0 && userNameTxtBox_.Text.Trim().Length > 0 && passwordTxtBox_.Text.Trim().Length > 0);
            // In SQL mode the disabled domain box is ignored.
            if (this.type_ == AuthenticationType.Windows)
            {
                enabled = enabled && (domainTxtBox_.Text.Trim().Length > 0);
            }

            // next_ comes from BaseStep. This runs on every text or radio change and on Activate.
            next_.Enabled = enabled;

        }

        #endregion Validation

        #region Window Handle

        /// <summary>
        /// when need to show a dialog or message box we need to restore the cursor and the form first
        /// otherwise the wait cursor stays over it.
        /// </summary>
        private void RestoreCursor_()
        {
            // Undoes what Validate_ did to the parent form. It runs before each dialog and again
            // in Validate_'s finally block.
            this.ParentForm.Cursor = originalCursor_;
            this.ParentForm.Enabled = true;
        }

        #endregion Window Handle

        #region Check Access

        /// <summary>
        /// this function is the main function of the validate process, here we try to connect to the DB
        /// and we check if the schema is valid, how we validate the schema:
        /// on each service there is a version number- DB ver
        /// the version number is a hard coded in the code
        /// each DB have a version number, from the DB we can get this version
        /// if these two numbers the same "we are happy :)", if not we get error message and can't continue 
        /// </summary>
        /// <returns></returns>
        private bool Validate_()
        {
            bool validate = false;
            // The wait cursor stays while this method blocks the UI thread with the database
            // checks.
            this.ParentForm.Enabled = false;
            originalCursor_ = this.Parent.Cursor;
            this.ParentForm.Cursor = Cursors.WaitCursor;
            try
            {
                //first we try to connect to the DB
                string errMsg = "";

                // errMsg starts as the access-failure text, and only ValidateCatalog_ replaces it
                // for IO or other errors, so Error shows one of those three messages.
                DatabaseStatus status = Connect_(out errMsg);
                switch (status)
                {
                    // validate stays false, so the user remains on this step to correct the input.
                    case DatabaseStatus.Error:
                        //if we got error message we show error msg
                        //we return to user
                        tracer_.Info("Error during connection- {0}", errMsg);
                        ShowErrorMsg_(errMsg, LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_Error_Caption));
                        break;
                    case DatabaseStatus.Invalid:
                        //here we know that we have connection so we have serviceName\DBVersion validation, but the schema\versions are not the same
                        //so we can't use it, we need to erase it and recreate it
                        switch (mode_)
                        {
                            // Yes both accepts the step and marks the existing database for
                            // deletion; No leaves validate false.
                            case InstallationMode.New:
                                {
                                    tracer_.Info("Flow: New Installation, Status: Invalid Database, Options: Overwrite \\ Cancel");
                                    DialogResult result = ShowWarningMsg_(LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_DBExist_InvalidVer));
                                    deleteExistDB_ = result == DialogResult.Yes;
                                    validate = result == DialogResult.Yes;
                                    break;
                                }
                            // Restoring from or joining an existing database needs a matching
                            // schema, so a mismatch only shows an error.
                            case InstallationMode.RestoreDB:
                            case InstallationMode.JoinCluster:
                                {
                                    tracer_.Info("Flow: {0}, Status: Invalid Database, Options: Error message", mode_.ToString());
                                    ShowErrorMsg_(LocalizationUtils.GetString(resourceManager_,
                                                            Strings.DatabaseCredentialsStep_Error_NotExist_Invalide),
                                                            LocalizationUtils.GetString(resourceManager_,
                                                            Strings.DatabaseCredentialsStep_Valid_Error_Caption));
                                    break;
                                }
                            case InstallationMode.RestoreFile:
                                {
                                    tracer_.Info("Flow: Restore from file, Status: Invalid Database, Options: Overwrite \\ Cancel");
                                    DialogResult result = ShowWarningMsg_(LocalizationUtils.GetString(resourceManager_,
                                                            Strings.DatabaseCredentialsStep_DBExist_InvalidVer));
                                    deleteExistDB_ = result == DialogResult.Yes;
                                    validate = result == DialogResult.Yes;
                                    break;
                                }
                        }
                        break;
                    case DatabaseStatus.Valid:
                        {
                            //here we know that we have connection so we have serviceName\DBVersion validation, which mean that we have valid DB
                            switch (mode_)
                            {
                                // Show2OptionWarningMsg_ sets deleteExistDB_ itself and may switch
                                // the wizard to RestoreDB; only OK lets the step proceed.
                                case InstallationMode.New:
                                    {
                                        tracer_.Info("Flow: New Installation, Status: Valid Database, Options: Overwrite \\ Restore \\ Cancel");
                                        validate = (Show2OptionWarningMsg_() == DialogResult.OK);
                                        break;
                                    }
                                // The existing database is used as it is, and deleteExistDB_ is
                                // not touched here.
                                case InstallationMode.RestoreDB:
                                case InstallationMode.JoinCluster:
                                    {
                                        tracer_.Info("Flow: {0}, Status: Valid Database, Options: Continue", mode_.ToString());
                                        validate = true;
                                        break;
                                    }
                                // Restoring a file over a valid database needs explicit consent to
                                // delete it.
                                case InstallationMode.RestoreFile:
                                    {
                                        tracer_.Info("Flow: Restore from file, Status: Valid Database, Options: Overwrite \\ Cancel");
                                        DialogResult result = ShowWarningMsg_(LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_DBExist_TryRestore));
                                        deleteExistDB_ = result == DialogResult.Yes;
                                        validate = result == DialogResult.Yes;
                                        break;
                                    }
                            }
                            break;
                        }
                    // The catalog did not exist. New and file-restore flows go on; flows that rely
                    // on existing data stop with a message.
                    case DatabaseStatus.EmptyDatabase:
                        {
                            switch (mode_)
                            {
                                case InstallationMode.New:
                                case InstallationMode.RestoreFile:
                                    {
                                        tracer_.Info("Flow: New installation or Restore from file, Status: Empty Database, Options: Continue");
                                        validate = true;
                                        break;
                                    }
                                case InstallationMode.RestoreDB:
                                    {
                                        tracer_.Info("Flow: Restore from DB, Status: Empty Database, Options: Error message");
                                        ShowErrorMsg_(LocalizationUtils.GetString(resourceManager_,
                                                                Strings.DatabaseCredentialsStep_Error_NotExist_Invalide),
                                                                LocalizationUtils.GetString(resourceManager_,
                                                                Strings.DatabaseCredentialsStep_Valid_Error_Caption));
                                        break;
                                    }
                                case InstallationMode.JoinCluster:
                                    {
                                        tracer_.Info("Flow: Join to cluster, Status: Empty Database, Options: Error message (try new installation)");
                                        ShowErrorMsg_(LocalizationUtils.GetString(resourceManager_,
                                                                Strings.DatabaseCredentialsStep_Error_NotExist_Cluster),
                                                                LocalizationUtils.GetString(resourceManager_,
                                                                Strings.DatabaseCredentialsStep_Valid_Error_Caption));
                                        break;
                                    }
                            }
                            break;
                        }
                    // Only RestoreDB and JoinCluster have a case here. In New and RestoreFile
                    // modes nothing matches, so validate stays false and no message is shown.
                    case DatabaseStatus.WrongEncryptionPassword:
                        {
                            switch (mode_)
                            {
                                case InstallationMode.RestoreDB:
                                case InstallationMode.JoinCluster:
                                    {
                                        // A second connection reads the stored configuration only
                                        // to put its DBUserName into the message. GetDBInfo_ uses
                                        // dbSchemaName_, which Connect_ may have switched to the
                                        // legacy name.
                                        DBInfo dbInfo = GetDBInfo_();
                                        DBManager dbManager = GetDBManager_(dbInfo);
                                        IConfiguration dbConfig = GetDBConfig_(dbInfo, dbManager);
                                        tracer_.Info("Flow: Restore from DB, Status: WrongEncryptionPassword, Options: Error message");
                                        ShowErrorMsg_(LocalizationUtils.GetString(resourceManager_,
                                                                Strings.DatabaseCredentialsStep_Error_WrongCryptoPwd,
                                                                dbConfig["DBUserName"]),
                                                                LocalizationUtils.GetString(resourceManager_,
                                                                Strings.DatabaseCredentialsStep_Error_WrongCryptoPwd_Caption));
                                        break;
                                    }
                            }
                            break;
                        }
                }

            }
            finally
            {
                // The cursor is always restored, even when no message was shown or an exception
                // escapes. A second call is harmless.
                RestoreCursor_();
            }

            // True only when a case above accepted explicitly; every message-only path returns
            // false.
            return validate;
        }

        private void ShowErrorMsg_(string msg, string caption)
        {
            // The cursor is restored before any dialog opens, or the wait cursor stays over the
            // message box.
            RestoreCursor_();
            MessageBoxUtils.ShowError(this, msg, caption);
        }

        /// <summary>
        /// Yes/No prompt under the caption for an existing database; callers treat only Yes as
        /// consent.
        /// </summary>
        private DialogResult ShowWarningMsg_(string msg)
        {
            RestoreCursor_();
            return MessageBoxUtils.ShowWarning(this, msg,
                                 LocalizationUtils.GetString(resourceManager_,
                                 Strings.DatabaseCredentialsStep_DBExist_Caption),
                                 MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Offers overwrite or restore when a new installation finds a valid database. It returns
        /// the dialog's own result, so Cancel or closing the dialog yields false in Validate_.
        /// </summary>
        private DialogResult Show2OptionWarningMsg_()
        {
            RestoreCursor_();
            using (TwoOptionDialog dialog = new TwoOptionDialog())
            {
                dialog.Title = LocalizationUtils.GetString(resourceManager_,
                                        Strings.DatabaseCredentialsStep_DBExist_Caption);

                dialog.Description = LocalizationUtils.GetString(resourceManager_,
                                            Strings.DatabaseCredentialsStep_Dialog_Description);

                dialog.Question = LocalizationUtils.GetString(resourceManager_,
                                        Strings.DatabaseCredentialsStep_Dialog_Question);

                dialog.FirstOptionText = LocalizationUtils.GetString(resourceManager_,
                                                Strings.DatabaseCredentialsStep_Dialog_OverwriteOption);

                dialog.SecondOptionText = LocalizationUtils.GetString(resourceManager_,
                                                    Strings.DatabaseCredentialsStep_Dialog_RestoreOption);

                dialog.OKString = LocalizationUtils.GetString(resourceManager_,
                                        Strings.DatabaseCredentialsStep_Dialog_OK);

                dialog.CancelString = LocalizationUtils.GetString(resourceManager_,
                                            Strings.DatabaseCredentialsStep_Dialog_Cancel);
                
                //default valid- overwrite
                dialog.FirstOption = true;

                // deleteExistDB_ changes only on OK; on Cancel it keeps its earlier value.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    //The user wants to restore and not to overwrite!
                    if (!dialog.FirstOption)
                    {
                        tracer_.Info("The user change the flow to 'Restore' update 'InstallModeStep'");
                        // Subscribers receive RestoreDB. mode_ is not changed here; it is read
                        // again from OnGetInstallMode on the next Activate.
                        this.FireOnInstallModeChange_(InstallationMode.RestoreDB);

                        deleteExistDB_ = false;
                    }
                    else
                    {
                        deleteExistDB_ = true;
                    }
                }

                return dialog.DialogResult;
            }
        }

        /// <summary>
        /// here we try to connect to the db, and test that the schema is valid
        /// when we return to the "validate" function only if we get ok we change the UI and go to the next step
        /// when we get error or warning meassage we only show it, mean will do nothing
        /// </summary>
        /// <returns></returns>
        private DatabaseStatus Connect_(out string errorMsg)
        {

            // Starts as Valid so that a successful server check falls through to the schema
            // checks.
            DatabaseStatus status = DatabaseStatus.Valid;
            // Clears the domain fields so that a failed check can't leave values from an earlier
            // attempt.
            ResetDoaminInfo_();

            DBInfo dbInfo = GetDBInfo_();
            errorMsg = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_Error_Access);
            // With no catalog named, this first connection tests only the server and credentials.
            // The same dbInfo is reused below, where ValidateCatalog_ gets the schema name
            // separately and ValidateSchemaVersion_ builds its own DBInfo.
            dbInfo.DBName = "";

            // just validate we can connect to the server
            DBManager dbManager = null;
            try
            {
                tracer_.Info("Create DB Manager");
                // If this constructor or GetDBProvider throws, dbManager stays null. The
                // Disconnect call in finally then throws, and the empty catch swallows it.
                dbManager = new DBManager(DBProviderFactory.GetDBProvider(this.tracer_, dbInfo), tracer_);
                tracer_.Info("Connect to DB Server- check if exist");
                dbManager.Connect();
            }
            catch (Exception e)
            {
                status = DatabaseStatus.Error;
                tracer_.Error(e, "Failed to Connect to Database");
            }
            finally
            {
                try
                {
                    // The connection only proves that the server can be reached, so it is closed
                    // right away.
                    dbManager.Disconnect();
                }
                catch
                { }
            }

            if (status != DatabaseStatus.Valid) 
                return status;

            // errorMsg is passed by ref so that ValidateCatalog_ can replace the default access
            // message.
            status = ValidateSchema_(dbSchemaName_, dbInfo, ref errorMsg);
            // Only flows that reuse existing data fall back to the legacy catalog name, and only
            // when the current name does not exist.
            if (mode_ == InstallationMode.RestoreDB || mode_ == InstallationMode.JoinCluster)
            {
                if (status == DatabaseStatus.EmptyDatabase)
                {
                    string legaceSchemaName = BrandingUtils.GetText("LegacyDatabaseName");
                    status = ValidateSchema_(legaceSchemaName, dbInfo, ref errorMsg);
                    // Adopting the legacy name persists in dbSchemaName_, so later calls to
                    // GetDBInfo_, DBInfoString and the WrongEncryptionPassword message use it. If
                    // the legacy catalog is also absent, Validate_ sees EmptyDatabase.
                    if (status == DatabaseStatus.Valid || status == DatabaseStatus.WrongEncryptionPassword)
                    {
                        dbSchemaName_ = legaceSchemaName;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// The version check runs only when ValidateCatalog_ reports that the catalog exists
        /// (Valid); every other status is returned as it is.
        /// </summary>
        private DatabaseStatus ValidateSchema_(string schemaName, DBInfo dbInfo, ref string errorMsg)
        {
            DatabaseStatus status = ValidateCatalog_(schemaName, dbInfo, ref errorMsg);
            if (status != DatabaseStatus.Valid)
                return status;
            else
                return ValidateSchemaVersion_(schemaName, dbInfo);
        }

        /// <summary>
        /// Connects to the named catalog and reads its stored configuration. A version mismatch
        /// gives Invalid and a wrong password hash gives WrongEncryptionPassword; only a full match
        /// fills the domain fields.
        /// </summary>
        private DatabaseStatus ValidateSchemaVersion_(string schemaName, DBInfo dbInfo)
        {
                tracer_.Info("Trying to connect catalog: {0}", schemaName);
                // GetDBManager_ returns a manager whose connection was already opened and closed,
                // or null when the connection failed.
                DBManager dbMgr = GetDBManager_(GetDBInfo_(schemaName));
                if (dbMgr == null)
                {
                    tracer_.Error("Failed to Connect to Catalog: {0}", schemaName);
                    return DatabaseStatus.Error;
                }

                try
                {
                    tracer_.Info("Validate schema {0}", schemaName);
                    // dbInfo is the server-level object from Connect_, and only its password is
                    // used here. The configuration is disposed on leaving the block, including on
                    // the early returns.
                    using (IConfiguration dbConfig = GetDBConfig_(dbInfo, dbMgr))
                    {
                        string version = (string)dbConfig["serverVersion"];
                        if (!this.GetType().Assembly.GetName().Version.Equals(new Version(version)))
                        {
                            tracer_.Info("Invalid schema. Database vertion: {0}", version);
                            return DatabaseStatus.Invalid; 
                        }

                        string passwordHash = (string)dbConfig["cryptoPasswordHash"];

                        // Checked only after the version matches, so a wrong password on an older
                        // database reports Invalid.
                        if (!ServerConfigurationUtils.ValidateHashedDBPassword(dbInfo, passwordHash))
                        {
                            tracer_.Info("Wrong encryption password.");
                            return DatabaseStatus.WrongEncryptionPassword;
                        }

                        SetDomainCredentials_(dbConfig);
                        return DatabaseStatus.Valid;
                    }
                }
                catch (Exception e)
                {
                    //reset the domain credentials inside the service
                    ResetDoaminInfo_();
                    // Any exception, such as a serverVersion that Version can't parse or a failing
                    // configuration read, is reported as Invalid rather than Error.
                    tracer_.Error(e, "Failed to Validate schema {0}", schemaName);
                    return DatabaseStatus.Invalid;
                }
        }

        /// <summary>
        /// The password text is passed as UTF-16 little-endian bytes, two per character ("ab"
        /// becomes 61 00 62 00). The result is unwrapped and cast to IConfiguration.
        /// </summary>
        private IConfiguration GetDBConfig_(DBInfo dbInfo, DBManager dbMgr)
        {
            //get the configuration from the DB
            return (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(this.tracer_, dbMgr, null,
                                                                     Encoding.Unicode.GetBytes(dbInfo.Password)).Unwrap();
        }

        /// <summary>
        /// Proves the connection by opening and closing it, then returns the closed manager for
        /// later use; null means the connection failed.
        /// </summary>
        private DBManager GetDBManager_(DBInfo dbInfo)
        {
            DBManager dbMgr = null;
            try
            {
                dbMgr = new DBManager(DBProviderFactory.GetDBProvider(this.tracer_, dbInfo), tracer_);
                dbMgr.Connect();
            }
            catch(Exception e)
            {
                tracer_.Error(e, "Failed to connect");
                return null;
            }
            finally
            {
                try
                {
                    // Runs on success and failure alike. When the constructor threw, dbMgr is null
                    // and the resulting exception is swallowed.
                    dbMgr.Disconnect();
                }
                catch
                { }
            }
            return dbMgr;
        }

        /// <summary>
        /// Copies the stored service account into the fields behind the public properties.
        /// </summary>
        private void SetDomainCredentials_(IConfiguration dbConfig)
        {
            domainUserName_ = (string)dbConfig["domainUserName"];
            domainName_ = (string)dbConfig["domainUserDomain"];
            domainPassword_ = (string)dbConfig["domainUserPassword"];

            adminGroup_ = (string)dbConfig["singleUserRoleWindowsGroupSid"];
            // The stored value is a SID, and it is turned into an account or group name for
            // AdminGroup.
            adminGroup_ = Win32PrincipalUtils.GetUserOrGroupNameFromSid(adminGroup_);
        }

        /// <summary>
        /// Probes existence by side effect. Creating the catalog succeeds only if it was absent, so
        /// it is dropped again and reported as EmptyDatabase. DBExceptionDatabaseExist means the
        /// catalog exists, which leads on to the version check.
        /// </summary>
        private DatabaseStatus ValidateCatalog_(string schemaName, DBInfo dbInfo, ref string errorMsg)
        {
            DatabaseStatus status = DatabaseStatus.Valid;
            try
            {			
                tracer_.Info("Connect to DB Server- check if catalog {0} exist", schemaName);
                DBUtils.CreateEmptySchema(dbInfo, this.tracer_, schemaName);
                DBUtils.DeleteEmptySchema(dbInfo, this.tracer_, schemaName);
                status = DatabaseStatus.EmptyDatabase;
            }
            catch (DBExceptionDatabaseExist e)
            {
                tracer_.Info(e, "Database exist");
                status = DatabaseStatus.Valid;
            }
            catch (DBExceptionInvalidCredentials e)
            {
                // Leaves errorMsg at the access-failure text set by Connect_.
                tracer_.Error(e, "Invalid database credentials");
                status = DatabaseStatus.Error;
            }
            catch (Caltavex.Utils.Exceptions.DB.DBExceptionIOFailure e)
            {
                tracer_.Error(e, "IO failure");
                // The general message gets the localized IO text as its argument, while the catch
                // below passes the exception's own message.
                errorMsg = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_Error_General, LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_Error_IO));
                status = DatabaseStatus.Error;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "General error in creating database");
                errorMsg = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseCredentialsStep_Error_General, e.Message);
                status = DatabaseStatus.Error;
            }
            finally
            {
                //if we didn't succeed to go to the DB or we can't connect to DB
                if (status == DatabaseStatus.Error)
                {
                    // On Error the catalog may have been created before the failure (for example,
                    // when the drop after the create failed), so it is dropped. A failure here is
                    // only logged, and the Error result stands.
                    try
                    {
                        tracer_.Info("Delete schema after error");
                        DBUtils.DeleteEmptySchema(dbInfo, this.tracer_, schemaName);
                    }
                    catch (Exception ex)
                    {
                        tracer_.Warning(ex, "Failed to delete schema");
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Uses the current dbSchemaName_, which may be the legacy name after Connect_.
        /// </summary>
        private DBInfo GetDBInfo_()
        {
            return GetDBInfo_(dbSchemaName_);
        }

        private DBInfo GetDBInfo_(string schemaName)
        {
            // Domain text is sent only for Windows authentication; for SQL it is blank even if the
            // disabled box holds text.
            string domain = (windowsRadioBtn_.Checked ? this.domainTxtBox_.Text : "");
            return new DBInfo(this.userNameTxtBox_.Text, this.passwordTxtBox_.Text, domain, this.dbServerTxtBox_.Text,
                            schemaName, 0, 5000000, ExternalDBProvider_, true, string.Empty);
        }

        /// <summary>
        /// The provider of the external database server: the setting externalDBProvider of the
        /// setup's .config file (read from the file, whichever configuration system the process
        /// uses), SQL Server without it.
        /// </summary>
        private static DBProviders ExternalDBProvider_
        {
            // The .config file is opened again on every read. An unknown provider name makes
            // Enum.Parse throw ArgumentException, and names are matched case-sensitively.
            get
            {
                System.Configuration.KeyValueConfigurationElement provider = System.Configuration.ConfigurationManager.OpenExeConfiguration(
                    System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings[WizardManager.ConfigKeys.externalDBProvider.ToString()];
                return provider == null || provider.Value.Length == 0 ? DBProviders.MSSql : (DBProviders)Enum.Parse(typeof(DBProviders), provider.Value);
            }
        }

        /// <summary>
        /// Raised only when the user picks restore in Show2OptionWarningMsg_.
        /// </summary>
        private void FireOnInstallModeChange_(InstallationMode mode)
        {
            if (this.OnInstallModeChange != null)
            {
                this.OnInstallModeChange(mode);
            }
        }

        /// <summary>
        /// Defaults to New when nobody subscribes. With several subscribers, each writes the same
        /// out variable, so the last one's value wins.
        /// </summary>
        private InstallationMode GetInstallationMode_()
        {
            InstallationMode mode = InstallationMode.New;
            if (this.OnGetInstallMode != null)
                this.OnGetInstallMode(out mode);
            return mode;
        }

        /// <summary>
        /// Clears the four values behind the public credential properties.
        /// </summary>
        private void ResetDoaminInfo_()
        {
            domainUserName_ = "";
            domainName_ = "";
            domainPassword_ = "";
            adminGroup_ = "";
        }

        #endregion Check Access

        #endregion Methods

        #region Delegates
        /// <summary>
        /// Lets the wizard follow a mode switch made in this step.
        /// </summary>
        public delegate void InstallModeChange(InstallationMode mode);
        public event InstallModeChange OnInstallModeChange;

        /// <summary>
        /// Callback through which this step asks the wizard for the installation mode.
        /// </summary>
        public delegate void GetInstallMode(out InstallationMode mode);
        public event GetInstallMode OnGetInstallMode;
        #endregion Delegates

        #region Event Handlers

        /// <summary>
        /// Both buttons share this handler, so one switch raises it twice. Each run derives the
        /// state from sqlRadioBtn_ alone, so the second run changes nothing.
        /// </summary>
        private void RadioButton_CheckedChanged_(object sender, EventArgs e)
        {
            this.type_ = (this.sqlRadioBtn_.Checked) ? AuthenticationType.MsSql : AuthenticationType.Windows;

            this.domainLbl_.Enabled = (this.type_ == AuthenticationType.Windows);
            this.domainTxtBox_.Enabled = (this.type_ == AuthenticationType.Windows);

            ValidateText_();
        }

        /// <summary>
        /// Shared by all four text boxes, so every keystroke re-evaluates Next.
        /// </summary>
        private void TxtBox_TextChanged_(object sender, EventArgs e)
        {
            ValidateText_();
        }

        #endregion Event Handlers

        #region Test Code
        /// <summary>
        /// Reads the service account for a caller-supplied DBInfo through the same configuration
        /// read, without the version or password checks.
        /// </summary>
        public void SetDomainCredentials(DBInfo dbInfo)
        {
            DBManager dbMgr = GetDBManager_(dbInfo);
            using (IConfiguration dbConfig = GetDBConfig_(dbInfo, dbMgr))
            {
                SetDomainCredentials_(dbConfig);
            }
        }
        #endregion Test Code

        #region BaseStep

        /// <summary>
        /// each step that inherit from had can change it's UI
        /// when we move between steps the wizard call 
        /// the previous step at the "Deactivate" function and the next step "Activate" function
        /// </summary>
        public override void Activate()
        {
            base.Activate();

            // Refreshed on every activation, so going back and choosing a different mode takes
            // effect here.
            mode_ = GetInstallationMode_();
            tracer_.Info("Installation Mode: {0}", mode_.ToString());
            // Only for a file restore whose DBInfo is marked External is the server box prefilled
            // with that host, overwriting what the user typed.
            if (mode_ == InstallationMode.RestoreFile && this.restoreStep_.DBInfo != null && this.restoreStep_.DBInfo.External)
                this.dbServerTxtBox_.Text = this.restoreStep_.DBInfo.DBHost;

            // Re-evaluates Next, since the prefilled host or earlier input may already satisfy the
            // field rules.
            ValidateText_();
        }

        /// <summary>
        /// return DBInfo as string
        /// </summary>
        public string DBInfoString
        {
            get
            {
                // Built from the current text boxes and dbSchemaName_, not from the last validated
                // values.
                return XmlUtils.ToString(GetDBInfo_().ToXml(true).DocumentElement, false);
            }
        }

        /// <summary>
        /// return the database server name
        /// </summary>
        public string ServerName
        {
            get
            {
                return dbServerTxtBox_.Text;
            }
        }

        /// <summary>
        /// Empty until a validation reaches SetDomainCredentials_, and reset at each Connect_; the
        /// same holds for the domain properties below.
        /// </summary>
        public string AdminGroup
        {
            get
            {
                return adminGroup_;
            }
        }

        public string DomainName
        {
            get
            {
                return domainName_;
            }
        }

        public string DomainPassword
        {
            get
            {
                return domainPassword_;
            }
        }

        public string DomainUserName
        {
            get
            {
                return domainUserName_;
            }
        }

        /// <summary>
        /// Meaningful only after ValidateBeforeMovingNext has returned true.
        /// </summary>
        public bool DeleteExistDB
        {
            get
            {
                return deleteExistDB_;
            }
        }

        /// <summary>
        /// when moving between steps the wizard call this function to validate that we can go to the next step
        /// </summary>
        /// <returns></returns>
        public override bool ValidateBeforeMovingNext()
        {
            // Blocks the UI thread while it connects and may show dialogs; false keeps the wizard
            // on this step.
            return Validate_();
        }

        #endregion BaseStep
    }
}
