using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.PasswordChecker;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Asks for a new password twice. The password is accepted only when both entries match and
    /// it meets the password checker's restrictions; the OK button raises OK_Clicked only then.
    /// </summary>
    public class PasswordConfirmationControl : UserControl
    {
        private static readonly string[] PolicyRules_ = { "minLength", "minUpperCase", "minLowerCase", "minDigits", "minSymbols" };
        private readonly Label topLabel_ = NewLabel_();
        private readonly WinTextBox passwordTextBox_ = NewPasswordBox_();
        private readonly WinTextBox confirmTextBox_ = NewPasswordBox_();
        private readonly Label policyLabel_ = NewLabel_();
        private readonly Label errorLabel_ = NewLabel_();
        private readonly HelpButton helpButton_ = new HelpButton();
        private readonly Button okButton_ = new Button();
        private readonly Button cancelButton_ = new Button();
        private readonly FlowLayoutPanel buttonsPanel_ = new FlowLayoutPanel();
        private PasswordChecker passwordChecker_;

        /// <summary>Raised when OK is clicked and the password was accepted.</summary>
        public event EventHandler OK_Clicked;

        /// <summary>Raised when Cancel is clicked.</summary>
        public event EventHandler Cancel_Clicked;

        /// <summary>Raised when the text of either password box changes.</summary>
        public event EventHandler TextBoxesChanged;

        /// <summary>
        /// Creates the control.
        /// </summary>
        public PasswordConfirmationControl()
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.Controls.Add(topLabel_, 0, 0);
            table.SetColumnSpan(topLabel_, 2);
            table.Controls.Add(NewCaption_("PasswordConfirmationControl_Password"), 0, 1);
            table.Controls.Add(passwordTextBox_, 1, 1);
            table.Controls.Add(NewCaption_("PasswordConfirmationControl_Confirm"), 0, 2);
            table.Controls.Add(confirmTextBox_, 1, 2);
            table.Controls.Add(policyLabel_, 0, 3);
            table.SetColumnSpan(policyLabel_, 2);
            table.Controls.Add(errorLabel_, 0, 4);
            table.SetColumnSpan(errorLabel_, 2);
            errorLabel_.ForeColor = Color.Red;

            okButton_.Text = ControlsStrings.Get("OK");
            cancelButton_.Text = ControlsStrings.Get("Cancel");
            okButton_.Enabled = false;
            okButton_.Click += OkButton_Click_;
            cancelButton_.Click += delegate(object sender, EventArgs e) { Raise_(Cancel_Clicked); };
            buttonsPanel_.FlowDirection = FlowDirection.RightToLeft;
            buttonsPanel_.Dock = DockStyle.Bottom;
            buttonsPanel_.AutoSize = true;
            buttonsPanel_.Controls.Add(cancelButton_);
            buttonsPanel_.Controls.Add(okButton_);
            helpButton_.Dock = DockStyle.Left;
            buttonsPanel_.Controls.Add(helpButton_);

            passwordTextBox_.TextChanged += TextBox_TextChanged_;
            confirmTextBox_.TextChanged += TextBox_TextChanged_;
            Controls.Add(table);
            Controls.Add(buttonsPanel_);
            Size = new Size(460, 132);
            UpdatePolicy_();
        }

        /// <summary>The text above the password boxes.</summary>
        public string TopLabel
        {
            get { return topLabel_.Text; }
            set { topLabel_.Text = value; }
        }

        /// <summary>The help topic of the help button.</summary>
        public string HelpTopic
        {
            get { return helpButton_.HelpTopic; }
            set { helpButton_.HelpTopic = value; }
        }

        /// <summary>Whether the OK, Cancel and help buttons are shown.</summary>
        public bool ShowButtons
        {
            get { return buttonsPanel_.Visible; }
            set { buttonsPanel_.Visible = value; }
        }

        /// <summary>Whether the restrictions of the password checker are described.</summary>
        public bool ShowPolicyDescription
        {
            get { return policyLabel_.Visible; }
            set { policyLabel_.Visible = value; }
        }

        /// <summary>The restrictions a password must meet, or null for none.</summary>
        public PasswordChecker PasswordCheckerObject
        {
            get { return passwordChecker_; }
            set { passwordChecker_ = value; UpdatePolicy_(); }
        }

        /// <summary>The Cancel button, for a form's CancelButton.</summary>
        public IButtonControl CancelButton
        {
            get { return cancelButton_; }
        }

        /// <summary>Whether the OK button is enabled.</summary>
        public bool OKEnabledStatus
        {
            get { return okButton_.Enabled; }
            set { okButton_.Enabled = value; }
        }

        /// <summary>Whether both boxes hold text, so the password can be checked.</summary>
        public bool IsValidArgs
        {
            get { return passwordTextBox_.Text.Length > 0 && confirmTextBox_.Text.Length > 0; }
        }

        /// <summary>The password typed.</summary>
        public string Password
        {
            get { return passwordTextBox_.Text; }
        }

        /// <summary>The digest of the password (BasicCryptoUtils.GetPasswordHash64).</summary>
        public string PasswordHash
        {
            get { return BasicCryptoUtils.GetPasswordHash64(Password); }
        }

        /// <summary>
        /// Checks that the password was typed, that both entries match and that it meets the
        /// restrictions; otherwise shows why and returns false.
        /// </summary>
        public bool ValidatePassword()
        {
            string error = null;
            if (passwordTextBox_.Text.Length == 0)
            {
                error = "PasswordConfirmationControl_Empty";
            }
            else if (passwordTextBox_.Text != confirmTextBox_.Text)
            {
                error = "PasswordConfirmationControl_Mismatch";
            }
            else if (passwordChecker_ != null && !passwordChecker_.CheckPassword(passwordTextBox_.Text))
            {
                error = "PasswordConfirmationControl_PolicyFailed";
            }
            errorLabel_.Text = error == null ? string.Empty : ControlsStrings.Get(error);
            if (error != null)
            {
                (error == "PasswordConfirmationControl_Mismatch" ? confirmTextBox_ : passwordTextBox_).Focus();
            }
            return error == null;
        }

        private void OkButton_Click_(object sender, EventArgs e)
        {
            if (ValidatePassword())
            {
                Raise_(OK_Clicked);
            }
        }

        private void TextBox_TextChanged_(object sender, EventArgs e)
        {
            errorLabel_.Text = string.Empty;
            okButton_.Enabled = IsValidArgs;
            Raise_(TextBoxesChanged);
        }

        private void Raise_(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void UpdatePolicy_()
        {
            XmlDocument restrictions = new XmlDocument();
            restrictions.LoadXml((passwordChecker_ ?? PasswordChecker.DefaultPasswordChecker).ToXML());
            List<string> parts = new List<string>();
            foreach (string rule in PolicyRules_)
            {
                string minimum = restrictions.DocumentElement.GetAttribute(rule);
                if (minimum.Length > 0 && minimum != "0")
                {
                    parts.Add(ControlsStrings.Get("PasswordPolicy_" + rule, minimum));
                }
            }
            policyLabel_.Text = parts.Count == 0 ? string.Empty : ControlsStrings.Get("PasswordPolicy_Header", string.Join(", ", parts.ToArray()));
        }

        private static Label NewLabel_()
        {
            Label label = new Label();
            label.AutoSize = true;
            return label;
        }

        private static Label NewCaption_(string key)
        {
            Label label = NewLabel_();
            label.Text = ControlsStrings.Get(key);
            label.Anchor = AnchorStyles.Left;
            return label;
        }

        private static WinTextBox NewPasswordBox_()
        {
            WinTextBox textBox = new WinTextBox();
            textBox.PasswordChar = '*';
            textBox.Dock = DockStyle.Fill;
            return textBox;
        }
    }
}
