using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Mail;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The mail settings of a publication: the sender (one of the configured mail senders), the
    /// subject and the recipients (one address a line).
    /// </summary>
    public class MailPropertiesControl : UserControl
    {
        /// <summary>
        /// Tells whether the logged-in user has rights on a resource; throwException asks for an
        /// exception instead of false.
        /// </summary>
        public delegate bool CheckPermissionsHandler(string resource, bool throwException);

        /// <summary>Asks the owner to store a changed list of mail senders; it may cancel.</summary>
        public delegate void EventApplyMailSendersHandler(MailManager manager, CancelEventArgs e);

        /// <summary>Tells the owner that a field changed, so it updates its own controls.</summary>
        public delegate void EventGuiStateChangedHandler();

        /// <summary>Asks the owner whether a sender may be used; parent owns any message shown.</summary>
        public delegate bool EventValidateMailSender(MailSender sender, Form parent);

        private const string FROM_LABEL_ = "MailPropertiesControl_From";
        private const string SUBJECT_LABEL_ = "MailPropertiesControl_Subject";
        private const string RECIPIENTS_LABEL_ = "MailPropertiesControl_Recipients";
        private const string TEST_BUTTON_ = "MailPropertiesControl_Test";

        private readonly Label fromLabel_ = new Label();
        private readonly TextBox from_ = new TextBox();
        private readonly Label subjectLabel_ = new Label();
        private readonly TextBox subject_ = new TextBox();
        private readonly Label recipientsLabel_ = new Label();
        private readonly TextBox recipients_ = new TextBox();
        private readonly Button test_ = new Button();

        /// <summary>Raised when the owner is to store a changed list of senders.</summary>
#pragma warning disable 67
        public event EventApplyMailSendersHandler OnApplyMailSenders;
#pragma warning restore 67

        /// <summary>Raised when a field changes.</summary>
        public event EventGuiStateChangedHandler OnGuiStateChanged;

        /// <summary>Raised when the user asks to test the sender, a configured one.</summary>
        public event EventValidateMailSender OnValidateMailSender;

        /// <summary>Creates the empty control.</summary>
        public MailPropertiesControl()
        {
            recipients_.Multiline = true;
            recipients_.ScrollBars = ScrollBars.Vertical;
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 3;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            Control[] cells = { fromLabel_, from_, test_, subjectLabel_, subject_, recipientsLabel_, recipients_ };
            foreach (Control cell in cells)
            {
                cell.Dock = DockStyle.Fill;
                table.Controls.Add(cell);
                if (cell is TextBox)
                {
                    cell.TextChanged += delegate { GuiStateChanged_(); };
                }
            }
            table.SetColumnSpan(subject_, 2);
            table.SetColumnSpan(recipients_, 2);
            test_.AutoSize = true;
            test_.Click += test_Click_;
            Controls.Add(table);
        }

        /// <summary>Checks the user's rights; kept for the owner's dialogs.</summary>
        public CheckPermissionsHandler CheckPermissions { get; set; }

        /// <summary>The configured mail senders.</summary>
        public MailManager MailMngr { get; set; }

        /// <summary>The sender address.</summary>
        public string From
        {
            get { return from_.Text.Trim(); }
            set { from_.Text = value ?? string.Empty; }
        }

        /// <summary>The subject.</summary>
        public string MailSubject
        {
            get { return subject_.Text; }
            set { subject_.Text = value ?? string.Empty; }
        }

        /// <summary>The recipients' addresses, without empty lines.</summary>
        public string[] Recipients
        {
            get { return recipients_.Text.Split(new char[] { '\r', '\n', ';', ',' }, StringSplitOptions.RemoveEmptyEntries); }
            set { recipients_.Text = string.Join(Environment.NewLine, value ?? new string[0]); }
        }

        /// <summary>Localizes the labels and takes the configured senders.</summary>
        public void InitControl(ResourceManager resourceManager, MailManager mailManager)
        {
            MailMngr = mailManager;
            fromLabel_.Text = LocalizationUtils.GetString(resourceManager, FROM_LABEL_);
            subjectLabel_.Text = LocalizationUtils.GetString(resourceManager, SUBJECT_LABEL_);
            recipientsLabel_.Text = LocalizationUtils.GetString(resourceManager, RECIPIENTS_LABEL_);
            test_.Text = LocalizationUtils.GetString(resourceManager, TEST_BUTTON_);
        }

        private void test_Click_(object sender, EventArgs e)
        {
            MailSender mailSender = MailMngr == null ? null : MailMngr.GetSender(From);
            if (mailSender != null && OnValidateMailSender != null)
            {
                OnValidateMailSender(mailSender, FindForm());
            }
        }

        private void GuiStateChanged_()
        {
            if (OnGuiStateChanged != null)
            {
                OnGuiStateChanged();
            }
        }
    }
}
