using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Licensing
{
    /// <summary>
    /// Lets the user enter a new license key with the user name and e-mail it was issued to. The
    /// machine fingerprint the key must be issued for is shown for copying. On OK the key is first
    /// validated and only a valid key is then installed; both go through the caller's handler.
    /// </summary>
    public class UpdateLicenseForm : Form
    {
        /// <summary>
        /// Validates the key (install false) or installs it (install true), returning the
        /// license it grants; null or an exception when the key is refused.
        /// </summary>
        public delegate ILicensingInfo ValidateLicenseHandler(string licenseKey64, string userName, string email, bool install);

        private const string RESOURCE_NAME_ = "UI.Common.Strings";

        private readonly ValidateLicenseHandler validateLicense_;
        private readonly string helpTopic_;
        private readonly Tracer tracer_;
        private readonly ResourceManager resourceManager_;
        private readonly TextBox licenseKey_ = new TextBox();
        private readonly TextBox userName_ = new TextBox();
        private readonly TextBox email_ = new TextBox();

        /// <summary>
        /// Creates the form.
        /// </summary>
        /// <param name="validateLicense">Validates and installs the entered key.</param>
        /// <param name="machineFingerprint">The fingerprint of the machine the key is for.</param>
        /// <param name="helpTopic">The help topic of the Help button; empty for no Help button.</param>
        /// <param name="tracer">The tracer refused keys are written to.</param>
        public UpdateLicenseForm(ValidateLicenseHandler validateLicense, string machineFingerprint, string helpTopic, Tracer tracer)
        {
            if (validateLicense == null) throw new ArgumentNullException("validateLicense");
            validateLicense_ = validateLicense;
            helpTopic_ = helpTopic;
            tracer_ = tracer;
            resourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME_);

            Text = GetString_("UpdateLicenseForm_Title");
            Icon = ControlUtils.CompanyIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 300);

            TableLayoutPanel fields = new TableLayoutPanel();
            fields.Dock = DockStyle.Fill;
            fields.Padding = new Padding(10);
            fields.ColumnCount = 2;
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            TextBox fingerprint = new TextBox();
            fingerprint.ReadOnly = true;
            fingerprint.Text = machineFingerprint;
            licenseKey_.Multiline = true;
            licenseKey_.Height = 100;
            licenseKey_.ScrollBars = ScrollBars.Vertical;
            AddField_(fields, "UpdateLicenseForm_MachineFingerprint", fingerprint);
            AddField_(fields, "UpdateLicenseForm_LicenseKey", licenseKey_);
            AddField_(fields, "UpdateLicenseForm_UserName", userName_);
            AddField_(fields, "UpdateLicenseForm_Email", email_);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Padding = new Padding(10, 0, 10, 10);
            Button cancel = AddButton_(buttons, "UpdateLicenseForm_Cancel");
            cancel.DialogResult = DialogResult.Cancel;
            CancelButton = cancel;
            Button ok = AddButton_(buttons, "UpdateLicenseForm_OK");
            ok.Click += ok_Click_;
            AcceptButton = ok;
            if (!string.IsNullOrEmpty(helpTopic))
            {
                AddButton_(buttons, "UpdateLicenseForm_Help").Click += help_Click_;
            }

            Controls.Add(fields);
            Controls.Add(buttons);
        }

        /// <summary>
        /// The license of the installed key; null until a key is installed.
        /// </summary>
        public ILicensingInfo NewLicense { get; private set; }

        private void AddField_(TableLayoutPanel fields, string labelKey, TextBox box)
        {
            Label label = new Label();
            label.Text = GetString_(labelKey);
            label.AutoSize = true;
            box.Dock = DockStyle.Fill;
            fields.Controls.Add(label);
            fields.Controls.Add(box);
        }

        private Button AddButton_(FlowLayoutPanel buttons, string textKey)
        {
            Button button = new Button();
            button.Text = GetString_(textKey);
            buttons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Validates the key and installs it only when it is valid; a refused key keeps the form
        /// open with the reason.
        /// </summary>
        private void ok_Click_(object sender, EventArgs e)
        {
            string key = licenseKey_.Text.Trim();
            string userName = userName_.Text.Trim();
            string email = email_.Text.Trim();
            if (key.Length == 0 || userName.Length == 0 || email.Length == 0)
            {
                MessageBoxUtils.ShowError(this, GetString_("UpdateLicenseForm_MissingFields"), Text);
                return;
            }
            try
            {
                ILicensingInfo license = validateLicense_(key, userName, email, false);
                if (license != null)
                {
                    license = validateLicense_(key, userName, email, true);
                }
                if (license == null)
                {
                    MessageBoxUtils.ShowError(this, GetString_("UpdateLicenseForm_InvalidLicense", string.Empty), Text);
                    return;
                }
                NewLicense = license;
                DialogResult = DialogResult.OK;
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "The license key was refused");
                MessageBoxUtils.ShowError(this, GetString_("UpdateLicenseForm_InvalidLicense", ExceptionUtils.GetMessage(exception)), Text);
            }
        }

        private string GetString_(string key, params object[] args)
        {
            return LocalizationUtils.GetString(resourceManager_, key, args);
        }

        private void help_Click_(object sender, EventArgs e)
        {
            new HelpInvoker().ShowHelp(helpTopic_);
        }
    }
}
