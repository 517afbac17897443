using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Common.Mail;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Edits one alert destination (an EventAction): its name, its type (the kinds the server
    /// dispatches: e-mail, syslog, Windows event log, a program) and the properties that type
    /// needs. The action is changed only when the dialog closes with OK; Test asks the server to
    /// send a test alert to the values shown.
    /// </summary>
    public class AlertDestinationPropertiesDialog : Form
    {
        private static readonly string[] Types_ = { "Email", "Syslog", "EventLog", "Exe" };

        private static readonly Dictionary<string, string[]> Properties_ = new Dictionary<string, string[]>
        {
            { "Email", new[] { "to", "from", "smtpServer", "smtpServerPort", "user", "password" } },
            { "Syslog", new[] { "syslogServer", "syslogServerPort" } },
            { "EventLog", new[] { "hostName" } },
            { "Exe", new[] { "exePath" } },
        };

        private readonly ISettingsManager settingsManager_;
        private readonly EventAction eventAction_;
        private readonly ResourceManager resourceManager_;
        private readonly TextBox nameBox_ = new TextBox();
        private readonly ComboBox typeCombo_ = new ComboBox();
        private readonly TableLayoutPanel propertiesPanel_ = new TableLayoutPanel();
        private readonly Dictionary<string, TextBox> propertyBoxes_ = new Dictionary<string, TextBox>();

        public AlertDestinationPropertiesDialog(ISettingsManager settingsManager, EventAction eventAction)
        {
            settingsManager_ = settingsManager;
            eventAction_ = eventAction;
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            Text = GetString_("Title");
            Icon = ControlUtils.CompanyIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 300);

            AddLabel_("Name", 10, 14);
            nameBox_.SetBounds(130, 10, 260, 20);
            nameBox_.Text = eventAction.Name;
            AddLabel_("Type", 10, 44);
            typeCombo_.SetBounds(130, 40, 260, 21);
            typeCombo_.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (string type in Types_)
            {
                typeCombo_.Items.Add(AlertDestinationUtils.GetLocalizedEventActionType(resourceManager_, type));
            }
            propertiesPanel_.SetBounds(10, 72, 380, 180);
            propertiesPanel_.ColumnCount = 2;
            propertiesPanel_.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            propertiesPanel_.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            Button testBtn = AddButton_("Test", 10, DialogResult.None);
            testBtn.Click += delegate { TestDestination_(); };
            Button okBtn = AddButton_("OK", 230, DialogResult.OK);
            Button cancelBtn = AddButton_("Cancel", 315, DialogResult.Cancel);
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
            Controls.AddRange(new Control[] { nameBox_, typeCombo_, propertiesPanel_ });

            typeCombo_.SelectedIndexChanged += delegate { ShowProperties_(Types_[typeCombo_.SelectedIndex]); };
            typeCombo_.SelectedIndex = Math.Max(0, Array.IndexOf(Types_, eventAction.Type));
        }

        /// <summary>
        /// Checks the user's rights on a resource before the destination is saved; none set lets
        /// every user save.
        /// </summary>
        public MailPropertiesControl.CheckPermissionsHandler CheckPermissions { get; set; }

        /// <summary>
        /// OK needs a name and, when a rights check is set, administration rights; then the
        /// values shown are written to the action, and an e-mail action's sender (its address and
        /// SMTP settings, which the server reads from its mail senders by the action's "from") is
        /// stored on the server.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
            if (nameBox_.Text.Trim().Length == 0)
            {
                MessageBoxUtils.ShowError(GetString_("NameMissing"), Text);
                e.Cancel = true;
                return;
            }
            if (CheckPermissions != null && !CheckPermissions("administration", false))
            {
                MessageBoxUtils.ShowError(GetString_("AccessDenied"), Text);
                e.Cancel = true;
                return;
            }
            if (Types_[typeCombo_.SelectedIndex] == "Email" && !StoreMailSender_())
            {
                MessageBoxUtils.ShowError(GetString_("SenderNotSaved"), Text);
                e.Cancel = true;
                return;
            }
            eventAction_.Name = nameBox_.Text.Trim();
            eventAction_.Type = Types_[typeCombo_.SelectedIndex];
            WriteProperties_(eventAction_);
        }

        /// <summary>
        /// Puts the sender of the address shown, with the SMTP settings shown, in place of the
        /// server's sender of that address and stores the senders (feature "UpdateMailManager").
        /// </summary>
        private bool StoreMailSender_()
        {
            MailSender sender = MailSender.GetSender();
            sender.From = propertyBoxes_["from"].Text.Trim();
            sender.SmtpServer = propertyBoxes_["smtpServer"].Text.Trim();
            sender.SmtpServerPort = propertyBoxes_["smtpServerPort"].Text.Trim();
            sender.UserName = propertyBoxes_["user"].Text.Trim();
            sender.UserPassword = propertyBoxes_["password"].Text;
            sender.Authenticate = sender.UserName.Length > 0;

            XmlDocument senders = new XmlDocument();
            string sendersXml = settingsManager_.MailSendersXmlList;
            senders.LoadXml(string.IsNullOrEmpty(sendersXml) ? "<mailSenders/>" : sendersXml);
            foreach (XmlElement old in senders.DocumentElement.SelectNodes("mailSender"))
            {
                if (string.Equals(old.GetAttribute("from"), sender.From, StringComparison.OrdinalIgnoreCase))
                {
                    senders.DocumentElement.RemoveChild(old);
                }
            }
            senders.DocumentElement.AppendChild(senders.ImportNode(sender.ToXml().DocumentElement, true));
            return new GeneralFeaturesInvoker().UpdateMailManager(new MailManager(senders.OuterXml));
        }

        private void ShowProperties_(string type)
        {
            propertiesPanel_.Controls.Clear();
            propertyBoxes_.Clear();
            propertiesPanel_.RowCount = 0;
            foreach (string property in Properties_[type])
            {
                Label label = new Label();
                label.Text = GetString_(property);
                label.AutoSize = true;
                TextBox box = new TextBox();
                box.Dock = DockStyle.Fill;
                box.Text = eventAction_.GetProperty(property) ?? DefaultValue_(property);
                box.UseSystemPasswordChar = property == "password";
                propertiesPanel_.Controls.Add(label, 0, propertiesPanel_.RowCount);
                propertiesPanel_.Controls.Add(box, 1, propertiesPanel_.RowCount++);
                propertyBoxes_[property] = box;
            }
        }

        private static string DefaultValue_(string property)
        {
            switch (property)
            {
                case "smtpServerPort":
                    return AlertDestinationUtils.DefaultSmtpPort.ToString();
                case "syslogServerPort":
                    return AlertDestinationUtils.DefaultSyslogPort.ToString();
                default:
                    return string.Empty;
            }
        }

        private void WriteProperties_(EventAction eventAction)
        {
            foreach (KeyValuePair<string, TextBox> box in propertyBoxes_)
            {
                eventAction.SetProperty(box.Key, box.Value.Text.Trim());
            }
        }

        /// <summary>
        /// Sends a test alert through the server to a copy of the action holding the values shown.
        /// </summary>
        private void TestDestination_()
        {
            EventAction test = new EventAction(eventAction_.Id, nameBox_.Text.Trim(), Types_[typeCombo_.SelectedIndex], null);
            WriteProperties_(test);
            Cursor = Cursors.WaitCursor;
            try
            {
                IAsyncOperation operation = settingsManager_.BeginTestEventActionDispatching(test);
                RemotingUtils.AssignNetworkCredentialToChannel(operation, null);
                SingletonAsyncManager.Manager.BlockUntilDone(operation);
                object result = operation.Result;
                MessageBoxUtils.ShowInformation(GetString_("TestSucceeded"), Text);
            }
            catch (Exception ex)
            {
                MessageBoxUtils.ShowError(GetString_("TestFailed", ExceptionUtils.GetMessage(ex)), Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void AddLabel_(string key, int x, int y)
        {
            Label label = new Label();
            label.Text = GetString_(key);
            label.SetBounds(x, y, 115, 20);
            Controls.Add(label);
        }

        private Button AddButton_(string key, int x, DialogResult result)
        {
            Button button = new Button();
            button.Text = GetString_(key);
            button.DialogResult = result;
            button.SetBounds(x, 264, 75, 26);
            Controls.Add(button);
            return button;
        }

        private string GetString_(string key, params object[] args)
        {
            return LocalizationUtils.GetString(resourceManager_, "AlertDestinationPropertiesDialog_" + key, args);
        }
    }
}
