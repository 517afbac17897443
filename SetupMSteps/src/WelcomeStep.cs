/*
 * A setup wizard's first page. When it is built, it looks for an installed management service and
 * compares that service's file version with this assembly's version. From that it picks one
 * InstallationMode: install, upgrade, reinstall, or one of two blocked modes. For an upgrade it
 * then runs settings validators, a UAC registry check and a policy scan, and any of these can drop
 * the mode to NotUpgradeable. Localize_ and Activate read upgradeMode_ to choose the page text and
 * whether Next is enabled. ValidateBeforeMovingNext checks the stored license before an upgrade
 * continues, and opens a license dialog when that check fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Console.Policy;
using Caltavex.Common;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Licensing;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;
using Syncfusion.Windows.Forms.Tools;
using System.Configuration;


namespace Caltavex
{
    public class WelcomeStep : BaseStep, IUpgrade
    {
        #region Constants

        /// <summary>
        /// Lowest installed service version that can still be upgraded. CheckInstalledVersion_
        /// marks anything below it NonUpgradeable before any other comparison runs.
        /// </summary>
        public static readonly Version MIN_UPGRADEABLE_VERSION_ = new Version(3, 3, 56042, 50769);

        /// <summary>
        /// These six values are passed to StretchBorders as left, right, bottom and top. The left
        /// bar and the center panel each get their own left and right values but share the top and
        /// bottom ones.
        /// </summary>
        public const int STRETCHER_LEFT_BAR_LEFT_BORDER = 1;
        public const int STRETCHER_LEFT_BAR_RIGHT_BORDER = 174;
        public const int STRETCHER_CENTER_PANEL_LEFT_BORDER = 345;
        public const int STRETCHER_CENTER_PANEL_RIGHT_BORDER = 1;
        public const int STRETCHER_TOP_BORDER = 300;
        public const int STRETCHER_BOTTOM_BORDER = 1;

        private const string INSTALLATION_ACTION_DLL_PATH = @"bin\Admin.App.Install.ServerInstallationActions.dll";

        private const string DBMAINTENANCE_RESOURCE_NAME = @"Admin.App.DBMaintenance.Strings";

        #region UAC constants

        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that IsUACEnabled_ opens. The two value names below are
        /// read from it.
        /// </summary>
        private const string UAC_REG_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
        private const string UAC_ENABLED_REG_VALUE = @"EnableLUA";
        private const string UAC_LEVEL_REG_VALUE = @"ConsentPromptBehaviorAdmin";

        #endregion

        #region Policy constants

        /// <summary>
        /// Resource set and key whose localized value IsScramblsRelated_ compares against
        /// classification names.
        /// </summary>
        private const string POLICY_ENTITIES_LOCALIZER_RESOURCE_NAME = "Caltavex.Common.Policy.PolicyEntitiesLocalizer.Strings";

        private const string NON_SCRAMBLED_FILES_CLASSIFICATION_NAME = "Prevent_Non_Encrypted_File_Transfers_Name";

        #endregion

        /// <summary>
        /// Keys into resourceManager_. Localize_, IsUpgrade_ and the policy checks pass them to
        /// LocalizationUtils.GetString, sometimes with format arguments.
        /// </summary>
        private static class Strings
        {
            public const string WelcomeStep_titleLbl = "WelcomeStep_titleLbl";

            public const string WelcomeStep_installStatusLabel_upgarde = "WelcomeStep_installStatusLabel_upgarde";
            public const string WelcomeStep_installStatusLabel_reinstall = "WelcomeStep_installStatusLabel_reinstall";

            public const string WelcomeStep_topLabel = "WelcomeStep_topLabel";
            public const string WelcomeStep_topLabel_upgrade = "WelcomeStep_topLabel_upgrade";
            public const string WelcomeStep_topLabel_reinstall = "WelcomeStep_topLabel_reinstall";

            public const string WelcomeStep_middleLbl = "WelcomeStep_middleLbl";
            public const string WelcomeStep_UpgradeBackupRecommendation = "WelcomeStep_UpgradeBackupRecommendation";

            public const string WelcomeStep_bottomLbl = "WelcomeStep_bottomLbl";
            public const string WelcomeStep_bottomLbl_upgrade = "WelcomeStep_bottomLbl_upgrade";
            public const string WelcomeStep_bottomLbl_reinstall = "WelcomeStep_bottomLbl_reinstall";

            public const string WelcomeStep_Error_Caption = "WelcomeStep_Error_Caption";

            public const string WelcomeStep_Error_InvalideUpgradeSettings_Prefix = "WelcomeStep_Error_InvalideUpgradeSettings_Prefix";
            public const string WelcomeStep_Error_InvalidVersion = "WelcomeStep_Error_InvalidVersion";

            public const string WelcomeStep_middleLbl_NonUpgradeVersion = "WelcomeStep_middleLbl_NonUpgradeVersion";
            public const string WelcomeStep_installStatusLabel_NonUpgradeVersion = "WelcomeStep_installStatusLabel_NonUpgradeVersion";
            public const string WelcomeStep_topLabel_NonUpgradeVersion = "WelcomeStep_topLabel_NonUpgradeVersion";

            public const string WelcomeStep_RoleGroup_SuperAdmin = "BaseVersionHandler_RoleGroup_SuperAdmin";

            public const string WelcomeStep_UAC_Enabled_Caption = "WelcomeStep_UAC_Enabled_Caption";
            public const string WelcomeStep_UAC_Enabled_Error = "WelcomeStep_UAC_Enabled_Error";

            public const string WelcomeStep_Warning_Caption = "WelcomeStep_Warning_Caption";
            public const string WelcomeStep_UpgradeSettings_Warning_Prefix = "WelcomeStep_UpgradeSettings_Warning_Prefix";
            public const string WelcomeStep_UpgradeSettings_Warning_Suffix = "WelcomeStep_UpgradeSettings_Warning_Suffix";

            public const string WelcomeStep_installStatusLabel_ServerConfigNotSupported = "WelcomeStep_installStatusLabel_ServerConfigNotSupported";
            public const string WelcomeStep_topLabel_ServerConfigNotSupported = "WelcomeStep_topLabel_ServerConfigNotSupported";

            public const string WelcomeStep_HasAccosiatedBuiltinPoliciesWithScrambls_Error = "WelcomeStep_HasAccosiatedBuiltinPoliciesWithScrambls_Error";
            public const string WelcomeStep_HasCustomPoliciesWithBuiltinScramblsClassification_Error = "WelcomeStep_HasCustomPoliciesWithBuiltinScramblsClassification_Error";
            public const string WelcomeStep_HasCustomPoliciesWithScrambls_Error = "WelcomeStep_HasCustomPoliciesWithScrambls_Error";
            public const string WelcomeStep_HasCustomScramblsClassifications_Error = "WelcomeStep_HasCustomScramblsClassifications_Error";

            public const string WelcomeStep_Scrambls_Error_Caption = "WelcomeStep_Scrambls_Error_Caption";
        }

        #endregion

        #region Fields

        /// <summary>
        /// The images that were on the panels before any resize, captured after Brand_ ran.
        /// WelcomeStep_Resize stretches from these every time instead of from the panels' current
        /// images.
        /// </summary>
        private Image originalLeftBarImage_;
        private StretchBorders stretchLeftBarBorders_;

        private Image originalCenterPanelImage_;
        private StretchBorders stretchCenterPanelBorders_;

        /// <summary>
        /// All three stay empty unless CheckInstalledVersion_ reaches the matching branch.
        /// installationDir_ is stored lower-cased and without a trailing separator.
        /// </summary>
        private string installationDir_ = string.Empty;
        private string upgradeVersion_ = string.Empty;
        private string nonUpgradeableVersion_ = string.Empty;

        /// <summary>
        /// The one piece of state that drives the page: text, Next button, license check and the
        /// step result. Until a service is found it holds the enum's default value.
        /// </summary>
        private InstallationMode upgradeMode_;

        /// <summary>
        /// Null unless the license dialog's handler is called with install set to true.
        /// </summary>
        private LicensingUpgradeData licensingData_;

        /// <summary>
        /// Loaded only by ReloadDBInfo. Every database access in this class runs in Upgrade mode,
        /// which is set only after that load succeeds.
        /// </summary>
        private DBInfo dbInfo_;

        private string dbInfoString_ = string.Empty;

        /// <summary>
        /// Read-only after the constructor, which loads it from the policy-entities resource set.
        /// </summary>
        private readonly string nonScrambledFilesClassificationName_;

        #endregion

        #region Control Fields

        private System.ComponentModel.IContainer components;
        private BorderLayout mainBorderLayout_;
        private Panel leftPanel_;
        private Panel centerPanel_;
        private BorderLayout centerBorderLayout_;
        private Panel textPanel_;
        private GridBagLayout textGridBagLayout_;
        private Label installStatusLabel_;
        private Label topLabel_;
        private Label middleLbl_;
        private Label bottomLbl_;
        private BorderLayout leftBorderLayout_;
        private PictureBox logoPictueBox_;
        private Label titleLbl_;

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters here. tracer_ must be set before Brand_ logs with it, and Brand_ must swap
        /// in the branded images before the originals are captured for stretching. IsUpgrade_ fills
        /// upgradeMode_ and dbInfo_ before ValidateInstallation_ uses them. result_ is copied last
        /// so it includes any downgrade to NotUpgradeable.
        /// </summary>
        public WelcomeStep(Tracer tracer)
        {
            tracer_ = tracer;

            InitializeComponent();

            Brand_();

#pragma warning disable 618
            ResourceManager policyEntitiesLocalizerResourceManager =
                Caltavex.Utils.Resources.LocalizationUtils.OpenResource(POLICY_ENTITIES_LOCALIZER_RESOURCE_NAME);
#pragma warning restore 618

            nonScrambledFilesClassificationName_ = LocalizationUtils.GetString(policyEntitiesLocalizerResourceManager, NON_SCRAMBLED_FILES_CLASSIFICATION_NAME);

            originalLeftBarImage_ = leftPanel_.BackgroundImage;
            originalCenterPanelImage_ = centerPanel_.BackgroundImage;

            stretchLeftBarBorders_ = new StretchBorders(STRETCHER_LEFT_BAR_LEFT_BORDER, STRETCHER_LEFT_BAR_RIGHT_BORDER, STRETCHER_BOTTOM_BORDER, STRETCHER_TOP_BORDER);
            stretchCenterPanelBorders_ = new StretchBorders(STRETCHER_CENTER_PANEL_LEFT_BORDER, STRETCHER_CENTER_PANEL_RIGHT_BORDER, STRETCHER_BOTTOM_BORDER, STRETCHER_TOP_BORDER);

            // Is upgrade
            IsUpgrade_();

            ValidateInstallation_();
            Localize_();

            result_ = (int)upgradeMode_;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on Next. Only Upgrade needs a license check; every other mode passes straight
        /// through. The license key, public key and install date are read from the database
        /// configuration. If any item is missing or has the wrong type, the catch leaves keyStatus
        /// as LicenseDoesntExist, and the flow continues on to the license dialog.
        /// </summary>
        public override bool ValidateBeforeMovingNext()
        {
            if (UpgradeMode != InstallationMode.Upgrade)
            {
                return true;
            }

            using (DBManager dbManager = new DBManager(DBProviderFactory.GetDBProvider(tracer_, dbInfo_), tracer_))
            using (var config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, null, Encoding.Unicode.GetBytes(dbInfo_.Password)).Unwrap())
            {
                var keyStatus = LicenseKeyStatus.LicenseDoesntExist;
                var machineFingerprint = string.Empty;
                try
                {
                    var licenseKey64 = (string)config["licensingLicenseKey"];
                    tracer_.Info("license key found");
                    var licensePublicKey = (string)config["licensingPublicKey"];
                    tracer_.Info("license public key found: {0}", licensePublicKey);
                    var licenseInstallDate = (DateTime)config["licensingInstallation"];
                    tracer_.Info("license install date found ({0})", licenseInstallDate);

                    // A key stored without an algorithm id counts as Default. It is tried with
                    // SHA-1 first and then SHA-2, and the first one that validates is written back
                    // so later reads skip the guessing.
                    var algorithId = AlgorithmId.Default;
                    if (config.HasItem("licensingSignatureAlgorithm"))
                    {
                        algorithId = (AlgorithmId)config["licensingSignatureAlgorithm"];
                    }

                    if (algorithId == AlgorithmId.Default)
                    {
                        // Validate with SHA-1 and if succeed, upgrade signature algorithm to SHA-1
                        ValidateLicenseKey_(ref keyStatus, ref machineFingerprint, licenseKey64, licensePublicKey, licenseInstallDate, AlgorithmId.Sha1);
                        if (keyStatus == LicenseKeyStatus.Valid)
                        {
                            UpdateDBConfig_(config, AlgorithmId.Sha1);
                        }
                        else
                        {
                            // If SHA-1 fails, validate with SHA-2 and if succeed, upgrade signature algorithm to SHA-2
                            ValidateLicenseKey_(ref keyStatus, ref machineFingerprint, licenseKey64, licensePublicKey, licenseInstallDate, AlgorithmId.Sha2);
                            if (keyStatus == LicenseKeyStatus.Valid)
                            {
                                UpdateDBConfig_(config, AlgorithmId.Sha2);
                            }
                        }
                    }
                    else
                    {
                        ValidateLicenseKey_(ref keyStatus, ref machineFingerprint, licenseKey64, licensePublicKey, licenseInstallDate, algorithId);
                    }
                }
                catch (Exception e)
                {
                    tracer_.Warning(e, "Key could not be extracted from the DB");
                }

                // After these attempts, machineFingerprint holds the fingerprint from the last
                // algorithm tried, or is still empty if reading the configuration threw first.
                tracer_.Info("Key status is: {0}", keyStatus);
                
                if (keyStatus == LicenseKeyStatus.Valid)
                {
                    return true;
                }

                // The fallback public key comes from ExtraFiles, inside a subfolder named by
                // ExtraFilesPath.Licensing, next to this assembly. File.ReadAllText throws if the
                // file is absent.
                var thisDir = Path.GetDirectoryName(this.GetType().Assembly.Location);
                var extraFilesDir = Path.Combine(thisDir, "ExtraFiles");
                var licensingDir = Path.Combine(                    
                    extraFilesDir,
                    ExtraFilesPath.Licensing.ToString());

                var licensingPublicKeyPath = Path.Combine(licensingDir, "LicensingPublicKey.txt");
                var licensingPublicKey = File.ReadAllText(licensingPublicKeyPath);

                if (string.IsNullOrEmpty(machineFingerprint))
                {
                    machineFingerprint = LicensingUtils.GetMachineFingerprint(AlgorithmId.Sha2);
                }

                // The dialog calls this handler with each key the user enters. It recomputes the
                // SHA-2 fingerprint every time. With install set, it records the key, the file's
                // public key, the current time and SHA-2 in licensingData_ for later steps, then
                // returns GetLicensingInfo. Otherwise it returns GetLicensingInfoIfValid, checked
                // against the given user name and email.
                var validateLicenseHandler = new UpdateLicenseForm.ValidateLicenseHandler(
                    (licenseKey64, userName, email, install) =>
                    {
                        machineFingerprint = LicensingUtils.GetMachineFingerprint(AlgorithmId.Sha2);
                        if (install)
                        {
                            licensingData_ = new LicensingUpgradeData();
                            licensingData_.LicensingPublicKey = licensingPublicKey;
                            licensingData_.LicensingKey64 = licenseKey64;
                            licensingData_.LicensingInstallationDate = DateTime.Now;
                            licensingData_.SignatureAlgorithmId = AlgorithmId.Sha2;

                            tracer_.Info("Successfully got license key");
                            return LicensingUtils.GetLicensingInfo(
                                licenseKey64,
                                DateTime.Now,
                                machineFingerprint);
                        }

                        return LicensingUtils.GetLicensingInfoIfValid(licenseKey64, DateTime.Now, machineFingerprint, userName, email, licensingPublicKey, AlgorithmId.Sha2);
                    });

                using(UpdateLicenseForm updateLicenseFrom = new UpdateLicenseForm(validateLicenseHandler, machineFingerprint, string.Empty, tracer_)) {                
                    // Update license Form color with Wizard color, which is not yet updated.
                    updateLicenseFrom.BackColor = BackColor;

                    // The step lets the wizard move on only when the dialog closes with OK.
                    return DialogResult.OK == updateLicenseFrom.ShowDialog();
                }
                
            }
        }

        /// <summary>
        /// Writes the chosen algorithm id back to the database configuration, with the write held
        /// between acquiring and releasing the modification lock.
        /// </summary>
        private void UpdateDBConfig_(IConfiguration dbConfig, AlgorithmId algorithmId)
        {
            dbConfig.AcquireModificationLock();
            dbConfig["licensingSignatureAlgorithm"] = algorithmId;
            dbConfig.ReleaseModificationLock();
        }

        /// <summary>
        /// Results come back through ref parameters. The fingerprint depends on the algorithm, so
        /// it is computed again for each attempt. User name and email are passed as null for this
        /// check of a stored key.
        /// </summary>
        private void ValidateLicenseKey_(ref LicenseKeyStatus keyStatus, ref string machineFingerprint, string licenseKey64, string licensePublicKey, DateTime licenseInstallDate, AlgorithmId algorithmId)
        {
            machineFingerprint = LicensingUtils.GetMachineFingerprint(algorithmId);
            tracer_.Info("machine fingerprint is '{0}' using {1} algorithm", machineFingerprint, algorithmId);
            keyStatus = LicensingUtils.ValidateLicenseKey(
                licenseKey64,
                licenseInstallDate,
                machineFingerprint,
                null,
                null,
                licensePublicKey,
                algorithmId);
        }

        /// <summary>
        /// Sets the title to 14-point bold and the status label to 10-point bold, both in the
        /// control's own font family.
        /// </summary>
        private void WelcomeStep_Load(object sender, EventArgs e)
        {
            titleLbl_.Font = new Font(this.Font.FontFamily, 14, FontStyle.Bold, GraphicsUnit.Point);
            installStatusLabel_.Font = new Font(this.Font.FontFamily, 10, FontStyle.Bold, GraphicsUnit.Point);
        }

        /// <summary>
        /// Each panel is re-stretched only while it has a positive width and height, for example
        /// not while it is collapsed to zero.
        /// </summary>
        private void WelcomeStep_Resize(object sender, EventArgs e)
        {
            if (leftPanel_.Size.Height > 0 && leftPanel_.Size.Width > 0)
            {
                leftPanel_.BackgroundImage = ImageStretcher.GetStretchedImage(originalLeftBarImage_, leftPanel_.Size, stretchLeftBarBorders_);
            }
            if (centerPanel_.Size.Height > 0 && centerPanel_.Size.Width > 0)
            {
                centerPanel_.BackgroundImage = ImageStretcher.GetStretchedImage(originalCenterPanelImage_, centerPanel_.Size, stretchCenterPanelBorders_);
            }
        }

        /// <summary>
        /// Fills the labels for the current upgradeMode_. In Upgrade mode the middle text is the
        /// backup recommendation, a blank line (NewLine twice), then the usual middle text.
        /// NonUpgradeable passes nonUpgradeableVersion_ as a format argument to its top text.
        /// Reinstall and both blocked modes share the reinstall bottom text. Only Install hides the
        /// status label.
        /// </summary>
        protected void Localize_()
        {
            titleLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_titleLbl);
            switch (upgradeMode_)
            {
                case InstallationMode.Install:
                    installStatusLabel_.Visible = false;
                    topLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_topLabel);
                    middleLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_middleLbl);
                    bottomLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_bottomLbl);
                    break;
                case InstallationMode.Upgrade:
                    installStatusLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_installStatusLabel_upgarde);
                    topLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_topLabel_upgrade);
                    middleLbl_.Text = string.Format("{0}{1}{1}{2}",
                        LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_UpgradeBackupRecommendation),
                        Environment.NewLine,
                        LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_middleLbl));
                    bottomLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_bottomLbl_upgrade);
                    break;
                case InstallationMode.Reinstall:
                    installStatusLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_installStatusLabel_reinstall);
                    topLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_topLabel_reinstall);
                    middleLbl_.Text = "";
                    bottomLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_bottomLbl_reinstall);
                    break;
                case InstallationMode.NonUpgradeable:
                    installStatusLabel_.Text = LocalizationUtils.GetString(resourceManager_,
                                                                            Strings.
                                                                                WelcomeStep_installStatusLabel_NonUpgradeVersion);
                    topLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_topLabel_NonUpgradeVersion, nonUpgradeableVersion_);
                    middleLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_middleLbl_NonUpgradeVersion);
                    bottomLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_bottomLbl_reinstall);
                    break;
                case InstallationMode.NotUpgradeable:
                    installStatusLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_installStatusLabel_ServerConfigNotSupported);
                    topLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_topLabel_ServerConfigNotSupported);
                    middleLbl_.Text = string.Empty;
                    bottomLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_bottomLbl_reinstall);
                    break;
            }
        }

        /// <summary>
        /// Replaces the designer images with branded ones and applies the shared foreground color
        /// to the text controls.
        /// </summary>
        protected void Brand_()
        {
            leftPanel_.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_LEFT_BANNER")));
            logoPictueBox_.Image = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_LOGO")));
            centerPanel_.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_RIGHT_BANNER")));
            Color color = ControlUtils.CommonForegroundColor;
            centerPanel_.ForeColor = color;
            titleLbl_.ForeColor = color;
            topLabel_.ForeColor = color;
            middleLbl_.ForeColor = color;
            bottomLbl_.ForeColor = color;

            // The logo stays visible when the branding text cannot be read or converted to a
            // boolean. The failure is only logged.
            bool useInstallationLogo = true;

            try
            {
                useInstallationLogo = Convert.ToBoolean(BrandingUtils.GetText("UseInstallationLogo"));
            }
            catch (Exception e)
            {
                tracer_.Error(e);
            }
            logoPictueBox_.Visible = useInstallationLogo;
        }
        
        /// <summary>
        /// Probes the first service name, and the second only if the first yields no result. An
        /// exception thrown while loading the upgrade data is caught in CheckServiceInfo_, which
        /// then returns false, so the second name is tried as well.
        /// </summary>
        private void IsUpgrade_()
        {
            if (!CheckServiceInfo_("Caltavex.LocalService"))
            {
                CheckServiceInfo_("Caltavex.Protector.Admin.App.ManagementServer.LocalService");
            }

            // Every validator runs against one database configuration. A failed validator adds its
            // MessageString to the error text. A passing validator that still left a non-empty
            // MessageString adds it to the warnings. MessageString is read only after Validate
            // returns.
            if (upgradeMode_ == InstallationMode.Upgrade)
            {
                List<IUpgradeValidator> validatorList = BuildValidatorList_();
                StringBuilder message = new StringBuilder(LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_Error_InvalideUpgradeSettings_Prefix));
                message.AppendLine();
                StringBuilder warningMessage = new StringBuilder(LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_UpgradeSettings_Warning_Prefix));
                bool isAllValid = true;
                bool isWithWarnings = false;
                using (DBManager dbManager = new DBManager(DBProviderFactory.GetDBProvider(tracer_, dbInfo_), tracer_))
                using (IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, null, Encoding.Unicode.GetBytes(dbInfo_.Password)).Unwrap())
                {
                    foreach (IUpgradeValidator validator in validatorList)
                    {
                        if (!validator.Validate(dbConfig))
                        {
                            message.AppendLine(validator.MessageString);
                            isAllValid = false;
                        }
                        else if (!string.IsNullOrEmpty(validator.MessageString))
                        {
                            warningMessage.AppendLine(validator.MessageString);
                            isWithWarnings = true;
                        }
                    }
                }

                // Any failure blocks the upgrade after one error dialog. With warnings only, the
                // user chooses, and No also blocks the upgrade.
                if (!isAllValid)
                {
                    UIUtils.ShowErrorDialog(
                        LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_Error_Caption),
                        message.ToString());
                    upgradeMode_ = InstallationMode.NotUpgradeable;
                }
                else
                {
                    if (isWithWarnings)
                    {
                        warningMessage.AppendLine(LocalizationUtils.GetString(resourceManager_,
                            Strings.WelcomeStep_UpgradeSettings_Warning_Suffix));
                        DialogResult msgResult = MessageBoxUtils.ShowYesNoWarning(warningMessage.ToString(),
                            LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_Warning_Caption));
                        if (msgResult == DialogResult.No)
                        {
                            upgradeMode_ = InstallationMode.NotUpgradeable;
                        }
                    }
                }
            }
        }

        private List<IUpgradeValidator> BuildValidatorList_()
        {
            List<IUpgradeValidator> validatorList = new List<IUpgradeValidator>(4);
            validatorList.Add(new LanguageValidator(resourceManager_, tracer_));
            tracer_.Info("Add LanguageValidator");
            validatorList.Add(new DomainCredentialsValidator(resourceManager_, tracer_));
            tracer_.Info("Add DomainCredentialsValidator");
            validatorList.Add(new BasePolicyValidator(resourceManager_, tracer_));
            tracer_.Info("Add BasePolicyValidator");

            if (new Version(upgradeVersion_) < new Version(3, 4))
            {
                tracer_.Info("Legacy server is lower than 3.4");

                validatorList.Add(new CAIntegrationValidator(resourceManager_, tracer_));
                tracer_.Info("Add CAIntegrationValidator");

                validatorList.Add(new PolicyServerValidator(resourceManager_, tracer_));
                tracer_.Info("Add PolicyServerValidator");
            }

            return validatorList;
        }

        /// <summary>
        /// Returns true only when the service exists, its executable is found after quote marks are
        /// stripped from the registered path, and CheckInstalledVersion_ finishes without throwing.
        /// Every exception is logged and turned into false.
        /// </summary>
        private bool CheckServiceInfo_(string serviceName)
        {
            bool serviceFound = false;
            try
            {
                tracer_.Info("look for Service- {0}", serviceName);
                if (ServiceUtils.IsServiceExist(serviceName))
                {
                    tracer_.Info("Service found- {0}", serviceName);
                    string serviceStartName, serviceStartMode, servicePath;
                    ServiceUtils.GetServiceInformation(serviceName, out servicePath, out serviceStartName,
                                                        out serviceStartMode);
                    servicePath = servicePath.Replace("\"", string.Empty);
                    tracer_.Info("Service path- {0}", servicePath);

                    if (File.Exists(servicePath))
                    {
                        CheckInstalledVersion_(servicePath);
                        serviceFound = true;
                    }
                }
            }
            catch (Exception x)
            {
                serviceFound = false;
                tracer_.Error("Failed to check service- {0}: {1}",serviceName, x.ToString());
            }
            return serviceFound;
        }

        /// <summary>
        /// Sorts the installed service into one of three outcomes. Below MIN_UPGRADEABLE_VERSION_
        /// it is NonUpgradeable. Older than this assembly it is an upgrade candidate. Equal or
        /// newer means Reinstall.
        /// </summary>
        private void CheckInstalledVersion_(string servicePath)
        {
            Version serviceVersion = new Version(FileVersionInfo.GetVersionInfo(servicePath).FileVersion);
            Version thisInstallVersion = GetType().Assembly.GetName().Version;
            tracer_.Info("Service version- {0}", serviceVersion.ToString());

            if (serviceVersion < MIN_UPGRADEABLE_VERSION_)
            {
                upgradeMode_ = InstallationMode.NonUpgradeable;
                nonUpgradeableVersion_ = serviceVersion.ToString();
                return;
            }

            if (thisInstallVersion > serviceVersion)
            {
                string strPrefixes = ConfigurationManager.AppSettings[WizardManager.ConfigKeys.upgradeableVersionPrefixes.ToString()];
                if (!string.IsNullOrEmpty(strPrefixes))
                {
                    bool versionInRange = false;
                    string versionString = serviceVersion.ToString();
                    string[] upgradeablePrefixes = strPrefixes.Split(',');
                    
                    foreach (string prefix in upgradeablePrefixes)
                    {                        
                        if (!string.IsNullOrEmpty(prefix) && versionString.StartsWith(prefix))
                        {
                            versionInRange = true;
                            break;
                        }
                    }
                    if (!versionInRange)
                    {
                        upgradeMode_ = InstallationMode.NonUpgradeable;
                        nonUpgradeableVersion_ = serviceVersion.ToString();
                        return;
                    }
                }


                // The mode becomes Upgrade only once the database info is loaded, so a path without
                // the expected folder name or a missing dbinfo.xml throws with the mode unchanged.
                servicePath = servicePath.ToLower();
                // Cuts the lower-cased path just before the separator that comes before the last
                // "management server\". Example: "c:\apps\x\management server\bin\s.exe" gives
                // "c:\apps\x".
                installationDir_ = servicePath.Substring(0, servicePath.LastIndexOf("Management Server\\".ToLower())-1);
                string installDir = Path.Combine(installationDir_, @"Management Server\");
                string binPath = Path.Combine(installDir, @"bin\");
                UpdateAppConfig_(binPath);
                upgradeVersion_ = serviceVersion.ToString();

                ReloadDBInfo();
                upgradeMode_ = InstallationMode.Upgrade;
                return;
            }

            upgradeMode_ = InstallationMode.Reinstall;
        }

        /// <summary>
        /// Removing the setting before adding it leaves ExternalBinPath with only the new value.
        /// RefreshSection makes ConfigurationManager.AppSettings in this process return it. A
        /// failure is only logged and does not stop the upgrade.
        /// </summary>
        private void UpdateAppConfig_(string binPath)
        {
            try
            {
                System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings.Remove("ExternalBinPath");
                config.AppSettings.Settings.Add("ExternalBinPath", binPath);
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Error during _UpdateAppConfig");
            }
        }

        /// <summary>
        /// Runs after IsUpgrade_ and can only lower the mode. The UAC prompt comes first, and
        /// answering Yes blocks the setup without running the policy scan.
        /// </summary>
        private void ValidateInstallation_()
        {
            if (IsUACEnabled_())
            {
                DialogResult res = MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_UAC_Enabled_Error),
                                                    LocalizationUtils.GetString(resourceManager_, Strings.WelcomeStep_UAC_Enabled_Caption),
                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                // No goes on with the setup, so an upgrade still gets the encryption-policy check
                // below.
                if (res == DialogResult.Yes)
                {
                    upgradeMode_ = InstallationMode.NotUpgradeable;
                    return;
                }
            }

            if (upgradeMode_ == InstallationMode.Upgrade && IsScramblsInUse_())
            {
                upgradeMode_ = InstallationMode.NotUpgradeable;
            }
        }

        /// <summary>
        /// True only when the key exists and both EnableLUA and ConsentPromptBehaviorAdmin convert
        /// to non-zero. A missing value comes back as null, Convert.ToInt32 turns that into 0, and
        /// the method returns false. Errors are logged and also give false.
        /// </summary>
        private bool IsUACEnabled_()
        {
            try
            {
                using (RegistryKey uacKey = Registry.LocalMachine.OpenSubKey(UAC_REG_KEY))
                {
                    if (uacKey == null)
                    {
                        return false;
                    }

                    if (Convert.ToInt32(uacKey.GetValue(UAC_ENABLED_REG_VALUE)) == 0)
                    {
                        return false;
                    }

                    if (Convert.ToInt32(uacKey.GetValue(UAC_LEVEL_REG_VALUE)) == 0)
                    {
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Builds a policy manager from the upgrade database, with an in-memory layer supplying the
        /// built-in policy settings name. It then checks the inspector and discovery policies
        /// together.
        /// </summary>
        private bool IsScramblsInUse_()
        {
            IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, dbInfo_);
            using (PooledDBManagerFactory pooledDBManagerFactory = PooledDBManagerFactory.Instance(tracer_, dbProvider))
            using (IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, pooledDBManagerFactory.AcquireConnectedDBManager(), null).Unwrap())
            using (IConfiguration builtInPolicyDefaultSettingsConfig = new ReadWriteMemoryConfiguration())
            {
                builtInPolicyDefaultSettingsConfig.AcquireModificationLock();
                builtInPolicyDefaultSettingsConfig["builtinPolicySettingsName"] = "Global Policy Settings";
                builtInPolicyDefaultSettingsConfig.ReleaseModificationLock();

                using (IConfiguration policyManagerConfig = new ReadOnlyLayeredConfiguration(builtInPolicyDefaultSettingsConfig, dbConfig))
                using (IPolicyDataSource policyDataSource = new DBPolicyDataSource(tracer_, pooledDBManagerFactory, dbConfig["exportImportPlugIns"] as string))
                {
                    IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_, pooledDBManagerFactory);
                    using (IPolicyPublisher policyPublisher = new PolicyPublisher(tracer_, new PublishChainProvider()))
                    using (PolicyManagerServer policyManagerServer = new PolicyManagerServer(tracer_, policyManagerConfig, policyDataSource, policyPublisher, policyServerDataSource))
                    {
                        DlpPolicy[] policies = policyManagerServer.GetPoliciesMetadata("$$$inspector");
                        int inspectorPoliciesCount = policies.Length;
                        DlpPolicy[] discoveryPolicies = policyManagerServer.GetPoliciesMetadata("$$$discovery");
                        // Joins the two arrays into one. Example: 3 inspector and 2 discovery
                        // policies give length 5, with the discovery entries at indexes 3 and 4.
                        Array.Resize(ref policies, policies.Length + discoveryPolicies.Length);
                        discoveryPolicies.CopyTo(policies, inspectorPoliciesCount);

                        // The checks short-circuit, so only the first one that finds something
                        // shows its warning, and the checks after it do not run.
                        if (HasAccosiatedBuiltinPoliciesWithScrambls_(policyManagerServer, policies) ||
                            HasCustomPoliciesWithBuiltinScramblsClassification_(policyManagerServer, policies) ||
                            HasCustomPoliciesWithScrambls_(policyManagerServer, policies) ||
                            HasCustomScramblsClassifications_(policyManagerServer))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at built-in policies that have associations. A policy is listed if any rule
        /// uses a related classification or has the recipient Scramble action. The dictionaries act
        /// as name sets, so each name appears once and the byte value carries no meaning.
        /// </summary>
        private bool HasAccosiatedBuiltinPoliciesWithScrambls_(PolicyManagerServer policyManagerServer, DlpPolicy[] policies)
        {
            Dictionary<string, byte> scramblsPolicies = new Dictionary<string, byte>();
            Dictionary<string, byte> scramblsClassifications = new Dictionary<string, byte>();

            foreach (DlpPolicy policy in policies)
            {
                if (policy.BuiltIn && policy.AssociationsCount != 0)
                {
                    IList<DataSecurityRule> dataSecurityRules = DlpPolicyUtils.GetAllPolicySecurityRules(policy, policyManagerServer);

                    foreach (DataSecurityRule dataSecurityRule in dataSecurityRules)
                    {
                        IList<ClassificationRule> classifications = DlpPolicyUtils.GetSecurityRuleClassifications(dataSecurityRule);

                        foreach (ClassificationRule classification in classifications)
                        {
                            if (IsScramblsRelated_(classification))
                            {
                                scramblsClassifications[classification.Name] = 0x01;
                                scramblsPolicies[policy.Name] = 0x01;
                            }
                        }

                        if (HasScramblsEncryptAction_(policy, dataSecurityRule))
                        {
                            scramblsPolicies[policy.Name] = 0x01;
                        }
                    }
                }
            }

            if (scramblsPolicies.Count > 0)
            {
                StringBuilder messageScramblsPolicies = new StringBuilder();

                foreach (string policy in scramblsPolicies.Keys)
                {
                    // Each name goes on its own line, and the joined list becomes the localized
                    // message's format argument.
                    messageScramblsPolicies.AppendFormat("{0}\n", policy);
                }

                string message = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_HasAccosiatedBuiltinPoliciesWithScrambls_Error, messageScramblsPolicies.ToString());
                string caption = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_Scrambls_Error_Caption);

                MessageBoxUtils.ShowWarning(message, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks only at custom policies that use a classification that is both built-in and
        /// related. Both the classification names and the policy names are passed to the message,
        /// classifications first.
        /// </summary>
        private bool HasCustomPoliciesWithBuiltinScramblsClassification_(PolicyManagerServer policyManagerServer, DlpPolicy[] policies)
        {
            Dictionary<string, byte> scramblsPolicies = new Dictionary<string, byte>();
            Dictionary<string, byte> scramblsClassifications = new Dictionary<string, byte>();

            foreach (DlpPolicy policy in policies)
            {
                if (!policy.BuiltIn)
                {
                    IList<DataSecurityRule> dataSecurityRules = DlpPolicyUtils.GetAllPolicySecurityRules(policy, policyManagerServer);

                    foreach (DataSecurityRule dataSecurityRule in dataSecurityRules)
                    {
                        IList<ClassificationRule> classifications = DlpPolicyUtils.GetSecurityRuleClassifications(dataSecurityRule);

                        foreach (ClassificationRule classification in classifications)
                        {
                            if (classification.BuiltIn && IsScramblsRelated_(classification))
                            {
                                scramblsClassifications[classification.Name] = 0x01;
                                scramblsPolicies[policy.Name] = 0x01;
                            }
                        }
                    }
                }
            }

            if (scramblsPolicies.Count > 0)
            {
                StringBuilder messageScramblsPolicies = new StringBuilder();
                StringBuilder messageScramblsClassifications = new StringBuilder();

                foreach (string policy in scramblsPolicies.Keys)
                {
                    messageScramblsPolicies.AppendFormat("{0}\n", policy);
                }

                foreach (string classification in scramblsClassifications.Keys)
                {
                    messageScramblsClassifications.AppendFormat("{0}\n", classification);
                }

                string message = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_HasCustomPoliciesWithBuiltinScramblsClassification_Error,
                    messageScramblsClassifications.ToString(), messageScramblsPolicies.ToString());
                string caption = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_Scrambls_Error_Caption);

                MessageBoxUtils.ShowWarning(message, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Custom policies whose rules use any related classification, built-in or not, or the
        /// recipient Scramble action. It runs only if the two checks before it found nothing.
        /// </summary>
        private bool HasCustomPoliciesWithScrambls_(PolicyManagerServer policyManagerServer, DlpPolicy[] policies)
        {
            Dictionary<string, byte> scramblsPolicies = new Dictionary<string, byte>();
            Dictionary<string, byte> scramblsClassifications = new Dictionary<string, byte>();

            foreach (DlpPolicy policy in policies)
            {
                if (!policy.BuiltIn)
                {
                    IList<DataSecurityRule> dataSecurityRules = DlpPolicyUtils.GetAllPolicySecurityRules(policy, policyManagerServer);

                    foreach (DataSecurityRule dataSecurityRule in dataSecurityRules)
                    {
                        IList<ClassificationRule> classifications = DlpPolicyUtils.GetSecurityRuleClassifications(dataSecurityRule);

                        foreach (ClassificationRule classification in classifications)
                        {
                            if (IsScramblsRelated_(classification))
                            {
                                scramblsClassifications[classification.Name] = 0x01;
                                scramblsPolicies[policy.Name] = 0x01;
                            }
                        }

                        if (HasScramblsEncryptAction_(policy, dataSecurityRule))
                        {
                            scramblsPolicies[policy.Name] = 0x01;
                        }
                    }
                }
            }

            if (scramblsPolicies.Count > 0)
            {
                StringBuilder messageScramblsPolicies = new StringBuilder();

                foreach (string policy in scramblsPolicies.Keys)
                {
                    messageScramblsPolicies.AppendFormat("{0}\n", policy);
                }

                string message = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_HasCustomPoliciesWithScrambls_Error, messageScramblsPolicies.ToString());
                string caption = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_Scrambls_Error_Caption);

                MessageBoxUtils.ShowWarning(message, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans every classification rule, not only those used by policies. It flags custom ones
        /// whose predicate tree tests for the file format, and does not check against the localized
        /// classification name.
        /// </summary>
        private bool HasCustomScramblsClassifications_(PolicyManagerServer policyManagerServer)
        {
            Dictionary<string, byte> scramblsClassifications = new Dictionary<string, byte>();

            IList<ClassificationRule> classifications = DlpPolicyUtils.GetAllClassificationRules(policyManagerServer);

            foreach (ClassificationRule classification in classifications)
            {
                if (!classification.BuiltIn && HasScramblsFileTypePredicate_(classification.Predicate))
                {
                    scramblsClassifications[classification.Name] = 0x01;
                }
            }

            if (scramblsClassifications.Count > 0)
            {
                StringBuilder messageScramblsClassifications = new StringBuilder();

                foreach (string classification in scramblsClassifications.Keys)
                {
                    messageScramblsClassifications.AppendFormat("{0}\n", classification);
                }

                string message = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_HasCustomScramblsClassifications_Error, messageScramblsClassifications.ToString());
                string caption = LocalizationUtils.GetString(resourceManager_,
                    Strings.WelcomeStep_Scrambls_Error_Caption);

                MessageBoxUtils.ShowWarning(message, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A rule counts only when its channel is PrivateRecipient or ExternalRecipient and its
        /// action is Scramble. A rule without a channel returns false.
        /// </summary>
        private bool HasScramblsEncryptAction_(DlpPolicy policy, DataSecurityRule rule)
        {
            object destination;
            Channels? channel = DlpPolicyUtils.GetSecurityRuleChannel(rule, out destination);

            if (channel.HasValue &&
                (channel == Channels.PrivateRecipient || channel == Channels.ExternalRecipient))
            {
                if (rule.Action == SecurityActions.Scramble)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first search over the predicate tree. A context predicate matches when it is
        /// defined on the FileType reserved definition and one of its values equals the
        /// FileFormats.Scramblded name. A complex predicate matches when any child does. Any other
        /// predicate type returns false.
        /// </summary>
        private bool HasScramblsFileTypePredicate_(BasePredicate predicate)
        {
            if (predicate.Type == PredicateTypes.ContextPredicate)
            {
                ContextPredicate contextPredicate = predicate as ContextPredicate;
                if (contextPredicate.ParameterValuesDefinition.Name == ReservedDefinitions.FileType.ToString())
                {
                    foreach (DefItem defItem in contextPredicate.Values)
                    {
                        if (defItem.Value == FileFormats.Scramblded.ToString())
                        {
                            return true;
                        }
                    }
                }
            }
            else if (predicate.Type == PredicateTypes.ComplexPredicate)
            {
                ComplexPredicate complexPredicate = predicate as ComplexPredicate;
                foreach (BasePredicate childPredicate in complexPredicate.Children)
                {
                    if (HasScramblsFileTypePredicate_(childPredicate))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A classification counts if its name exactly equals the localized string loaded in the
        /// constructor, or if its predicate tree contains the file-type test.
        /// </summary>
        private bool IsScramblsRelated_(ClassificationRule classification)
        {
            if (classification.Name == nonScrambledFilesClassificationName_)
            {
                return true;
            }

            return HasScramblsFileTypePredicate_(classification.Predicate);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Back is always off on this first page. Next is off for Reinstall, NonUpgradeable and
        /// NotUpgradeable, and on for every other mode.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            back_.Enabled = false;
            cancel_.Enabled = true;
            if (upgradeMode_ == InstallationMode.Reinstall ||
                upgradeMode_ == InstallationMode.NonUpgradeable ||
                upgradeMode_ == InstallationMode.NotUpgradeable)
            {
                next_.Enabled = false;
            }
            else
            {
                next_.Enabled = true;
            }
        }

        #endregion

        #region Props

        public InstallationMode UpgradeMode
        {
            get { return upgradeMode_; }
        }

        public string InstallationDir
        {
            get { return installationDir_; }
        }

        public string UpgradeVersion { get { return upgradeVersion_; } }

        /// <summary>
        /// The database info serialized to an XML string by ReloadDBInfo. It stays empty until that
        /// runs.
        /// </summary>
        public string DBInfoString { get { return dbInfoString_; } }

        public LicensingUpgradeData LicensingData
        {
            get { return licensingData_; }
        }

        #endregion

        /// <summary>
        /// Reads dbinfo.xml from the bin folder under installationDir_'s Management Server folder.
        /// installationDir_ must already be set, and Load throws if the file is missing. With
        /// XmlResolver set to null, external resources named in the document are not fetched.
        /// </summary>
        public void ReloadDBInfo()
        {
            XmlDocument dbInfoXml = new XmlDocument();
            dbInfoXml.XmlResolver = null;
            string dbPath = Path.Combine(Path.Combine(installationDir_, @"Management Server\"), @"bin\dbinfo.xml");
            tracer_.Info("Load dbinfo from {0}", dbPath);
            dbInfoXml.Load(dbPath);
            dbInfo_ = new DBInfo(dbInfoXml.DocumentElement);
            dbInfoString_ = XmlUtils.ToString(dbInfo_.ToXml(true).DocumentElement, false);
        }

        #region Control Methods

        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region windows designer
        /// <summary>
        /// Designer layout: a 175-pixel left bar with the logo docked at the bottom, and a center
        /// panel with the title on top over a four-row grid of status, top, middle and bottom
        /// labels. Brand_ and Localize_ replace the images and texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeStep));
            this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.leftPanel_ = new System.Windows.Forms.Panel();
            this.logoPictueBox_ = new System.Windows.Forms.PictureBox();
            this.centerPanel_ = new System.Windows.Forms.Panel();
            this.titleLbl_ = new System.Windows.Forms.Label();
            this.textPanel_ = new System.Windows.Forms.Panel();
            this.installStatusLabel_ = new System.Windows.Forms.Label();
            this.topLabel_ = new System.Windows.Forms.Label();
            this.middleLbl_ = new System.Windows.Forms.Label();
            this.bottomLbl_ = new System.Windows.Forms.Label();
            this.centerBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.textGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.leftBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
            this.leftPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictueBox_)).BeginInit();
            this.centerPanel_.SuspendLayout();
            this.textPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.centerBorderLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftBorderLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).ContainerControl = this;
            this.mainBorderLayout_.HGap = 0;
            this.mainBorderLayout_.VGap = 0;
            // 
            // leftPanel_
            // 
            this.leftPanel_.BackColor = System.Drawing.Color.Transparent;
            this.leftPanel_.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_leftPanel.BackgroundImage")));
            this.leftPanel_.Controls.Add(this.logoPictueBox_);
            this.leftPanel_.Location = new System.Drawing.Point(0, 0);
            this.leftPanel_.Name = "_leftPanel";
            this.mainBorderLayout_.SetPosition(this.leftPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Left);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).SetPreferredSize(this.leftPanel_, new System.Drawing.Size(175, 216));
            this.leftPanel_.Size = new System.Drawing.Size(175, 472);
            this.leftPanel_.TabIndex = 0;
            // 
            // logoPictueBox_
            // 
            this.logoPictueBox_.Image = ((System.Drawing.Image)(resources.GetObject("_logoPictueBox.Image")));
            this.logoPictueBox_.Location = new System.Drawing.Point(20, 421);
            this.logoPictueBox_.Name = "_logoPictueBox";
            this.leftBorderLayout_.SetPosition(this.logoPictueBox_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).SetPreferredSize(this.logoPictueBox_, new System.Drawing.Size(135, 36));
            this.logoPictueBox_.Size = new System.Drawing.Size(155, 36);
            this.logoPictueBox_.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.logoPictueBox_.TabIndex = 0;
            this.logoPictueBox_.TabStop = false;
            // 
            // centerPanel_
            // 
            this.centerPanel_.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_centerPanel.BackgroundImage")));
            this.centerPanel_.Controls.Add(this.titleLbl_);
            this.centerPanel_.Controls.Add(this.textPanel_);
            this.centerPanel_.ForeColor = System.Drawing.Color.White;
            this.centerPanel_.Location = new System.Drawing.Point(175, 0);
            this.centerPanel_.Name = "_centerPanel";
            this.mainBorderLayout_.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).SetPreferredSize(this.centerPanel_, new System.Drawing.Size(200, 100));
            this.centerPanel_.Size = new System.Drawing.Size(473, 472);
            this.centerPanel_.TabIndex = 1;
            // 
            // titleLbl_
            // 
            this.titleLbl_.AutoSize = true;
            this.titleLbl_.BackColor = System.Drawing.Color.Transparent;
            this.titleLbl_.ForeColor = System.Drawing.Color.White;
            this.titleLbl_.Location = new System.Drawing.Point(10, 40);
            this.titleLbl_.Name = "_titleLbl";
            this.centerBorderLayout_.SetPosition(this.titleLbl_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).SetPreferredSize(this.titleLbl_, new System.Drawing.Size(80, 13));
            this.titleLbl_.Size = new System.Drawing.Size(87, 13);
            this.titleLbl_.TabIndex = 2;
            this.titleLbl_.Text = "TitleTitleTitleTitle";
            // 
            // textPanel_
            // 
            this.textPanel_.BackColor = System.Drawing.Color.Transparent;
            this.textPanel_.Controls.Add(this.installStatusLabel_);
            this.textPanel_.Controls.Add(this.topLabel_);
            this.textPanel_.Controls.Add(this.middleLbl_);
            this.textPanel_.Controls.Add(this.bottomLbl_);
            this.textPanel_.Location = new System.Drawing.Point(10, 53);
            this.textPanel_.Name = "_textPanel";
            this.centerBorderLayout_.SetPosition(this.textPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).SetPreferredSize(this.textPanel_, new System.Drawing.Size(200, 100));
            this.textPanel_.Size = new System.Drawing.Size(443, 399);
            this.textPanel_.TabIndex = 1;
            // 
            // installStatusLabel_
            // 
            this.installStatusLabel_.BackColor = System.Drawing.Color.Transparent;
            this.textGridBagLayout_.SetConstraints(this.installStatusLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 0), 0, 0, false));
            this.installStatusLabel_.Location = new System.Drawing.Point(0, 16);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetMinimumSize(this.installStatusLabel_, new System.Drawing.Size(100, 23));
            this.installStatusLabel_.Name = "_installStatusLabel";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetPreferredSize(this.installStatusLabel_, new System.Drawing.Size(100, 23));
            this.installStatusLabel_.Size = new System.Drawing.Size(443, 23);
            this.installStatusLabel_.TabIndex = 0;
            this.installStatusLabel_.Text = "Install Status";
            // 
            // topLabel_
            // 
            this.topLabel_.BackColor = System.Drawing.Color.Transparent;
            this.textGridBagLayout_.SetConstraints(this.topLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 0), 0, 0, false));
            this.topLabel_.ForeColor = System.Drawing.Color.White;
            this.topLabel_.Location = new System.Drawing.Point(0, 54);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetMinimumSize(this.topLabel_, new System.Drawing.Size(100, 23));
            this.topLabel_.Name = "_topLabel";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetPreferredSize(this.topLabel_, new System.Drawing.Size(100, 23));
            this.topLabel_.Size = new System.Drawing.Size(443, 89);
            this.topLabel_.TabIndex = 0;
            this.topLabel_.Text = "Top text here Top text here Top text here Top text here Top text here Top text here Top text here Top text here Top text here Top text here Top text here ";
            // 
            // middleLbl_
            // 
            this.middleLbl_.BackColor = System.Drawing.Color.Transparent;
            this.textGridBagLayout_.SetConstraints(this.middleLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.middleLbl_.ForeColor = System.Drawing.Color.White;
            this.middleLbl_.Location = new System.Drawing.Point(0, 143);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetMinimumSize(this.middleLbl_, new System.Drawing.Size(100, 100));
            this.middleLbl_.Name = "_middleLbl";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetPreferredSize(this.middleLbl_, new System.Drawing.Size(100, 100));
            this.middleLbl_.Size = new System.Drawing.Size(443, 166);
            this.middleLbl_.TabIndex = 0;
            this.middleLbl_.Text = resources.GetString("_middleLbl.Text");
            this.middleLbl_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bottomLbl_
            // 
            this.textGridBagLayout_.SetConstraints(this.bottomLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.bottomLbl_.ForeColor = System.Drawing.Color.White;
            this.bottomLbl_.Location = new System.Drawing.Point(0, 309);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetMinimumSize(this.bottomLbl_, new System.Drawing.Size(100, 23));
            this.bottomLbl_.Name = "_bottomLbl";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).SetPreferredSize(this.bottomLbl_, new System.Drawing.Size(100, 23));
            this.bottomLbl_.Size = new System.Drawing.Size(443, 89);
            this.bottomLbl_.TabIndex = 0;
            this.bottomLbl_.Text = resources.GetString("_bottomLbl.Text");
            this.bottomLbl_.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // centerBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).BottomMargin = 20;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).ContainerControl = this.centerPanel_;
            this.centerBorderLayout_.HGap = 0;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).HorzFarMargin = 20;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).HorzNearMargin = 10;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).TopMargin = 40;
            this.centerBorderLayout_.VGap = 0;
            // 
            // textGridBagLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.textGridBagLayout_)).ContainerControl = this.textPanel_;
            // 
            // leftBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).BottomMargin = 15;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).ContainerControl = this.leftPanel_;
            this.leftBorderLayout_.HGap = 0;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).HorzNearMargin = 20;
            this.leftBorderLayout_.VGap = 0;
            // 
            // WelcomeStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.centerPanel_);
            this.Controls.Add(this.leftPanel_);
            this.Name = "WelcomeStep";
            this.Size = new System.Drawing.Size(648, 472);
            this.Load += new System.EventHandler(this.WelcomeStep_Load);
            this.Resize += new System.EventHandler(this.WelcomeStep_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
            this.leftPanel_.ResumeLayout(false);
            this.leftPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictueBox_)).EndInit();
            this.centerPanel_.ResumeLayout(false);
            this.centerPanel_.PerformLayout();
            this.textPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.centerBorderLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftBorderLayout_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
