using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Shows a generated password in a titled box with a button that copies it to the clipboard
    /// and a button that opens a mail of it (subject and body from EmailFormatter) in the mail
    /// program. A failure of either raises OnError.
    /// </summary>
    public class CopyPasswordControl : UserControl
    {
        private readonly GroupBox groupBox_ = new GroupBox();
        private readonly TextBox passwordTextBox_ = new TextBox();
        private readonly Button copyButton_ = new Button();
        private readonly Button emailButton_ = new Button();

        /// <summary>Gives the subject and body of the mail of the password, as mail link text.</summary>
        public delegate void EmailFormatterHandler(object sender, out string emailSubject, out string emailBody);

        /// <summary>Handles a failure to copy or mail the password.</summary>
        public delegate void ErrorHandler(object sender, ErrorEventArgs e);

        /// <summary>
        /// Carries the exception of a failure to copy or mail the password.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            /// <summary>Creates the arguments of the failure.</summary>
            public ErrorEventArgs(Exception innerException)
            {
                InnerException = innerException;
            }

            /// <summary>What failed.</summary>
            public Exception InnerException { get; private set; }
        }

        /// <summary>Raised when copying or mailing the password failed.</summary>
        public event ErrorHandler OnError;

        /// <summary>
        /// Creates the control.
        /// </summary>
        public CopyPasswordControl()
        {
            passwordTextBox_.ReadOnly = true;
            passwordTextBox_.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            passwordTextBox_.SetBounds(10, 20, 260, 20);
            passwordTextBox_.TextChanged += delegate { UpdateButtons_(); };
            copyButton_.SetBounds(10, 50, 125, 23);
            emailButton_.SetBounds(145, 50, 125, 23);
            copyButton_.Click += delegate { Try_(delegate { Clipboard.SetText(Password); }); };
            emailButton_.Click += delegate { Try_(SendEmail_); };
            groupBox_.Dock = DockStyle.Fill;
            groupBox_.Controls.AddRange(new Control[] { passwordTextBox_, copyButton_, emailButton_ });
            Controls.Add(groupBox_);
            Size = new Size(282, 88);
            UpdateButtons_();
        }

        /// <summary>The title of the box.</summary>
        public string Title
        {
            get { return groupBox_.Text; }
            set { groupBox_.Text = value; }
        }

        /// <summary>The text of the copy button.</summary>
        public string CopyText
        {
            get { return copyButton_.Text; }
            set { copyButton_.Text = value; }
        }

        /// <summary>The text of the mail button.</summary>
        public string SendEmailText
        {
            get { return emailButton_.Text; }
            set { emailButton_.Text = value; }
        }

        /// <summary>The password shown; the buttons work only while there is one.</summary>
        public string Password
        {
            get { return passwordTextBox_.Text; }
            set { passwordTextBox_.Text = value ?? string.Empty; }
        }

        /// <summary>Gives the subject and body of the mail; without it the mail holds the password alone.</summary>
        public EmailFormatterHandler EmailFormatter { get; set; }

        private void UpdateButtons_()
        {
            copyButton_.Enabled = Password.Length > 0;
            emailButton_.Enabled = Password.Length > 0;
        }

        private void SendEmail_()
        {
            string subject = string.Empty;
            string body = Password;
            if (EmailFormatter != null)
            {
                EmailFormatter(this, out subject, out body);
            }
            // The formatter writes the body ready for the mail link (line breaks as %0A).
            Process.Start("mailto:?subject=" + subject + "&body=" + body);
        }

        private void Try_(MethodInvoker action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (OnError == null)
                {
                    throw;
                }
                OnError(this, new ErrorEventArgs(e));
            }
        }
    }
}
