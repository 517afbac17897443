using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Lets the administrator choose whom a policy applies to: users and computers, computers
    /// only or users only. The policy's other options are kept.
    /// </summary>
    public class PolicyOptionsDialog : Form
    {
        private abstract class Strings
        {
            public const string Title = "PolicyOptionsDialog_Title";
            public const string Explain = "PolicyOptionsDialog_Explain";
            public const string Both = "PolicyPropertyForm_UsersAndComputersText";
            public const string Computers = "PolicyPropertyForm_PolicyAppliesToComputersText";
            public const string Users = "PolicyPropertyForm_PolicyAppliesToUsersText";
            public const string OK = "OK";
            public const string Cancel = "Cancel";
        }

        private readonly Label labelExplain_ = new Label();
        private readonly RadioButton radioBoth_ = new RadioButton();
        private readonly RadioButton radioComputers_ = new RadioButton();
        private readonly RadioButton radioUsers_ = new RadioButton();
        private readonly Button buttonOK_ = new Button();
        private readonly Button buttonCancel_ = new Button();
        private PolicyOptions options_ = PolicyOptions.All;

        /// <summary>Creates the dialog.</summary>
        public PolicyOptionsDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 170);
            Icon = ControlUtils.CompanyIcon;
            Font = LocalizationUtils.NormalFont;
            labelExplain_.SetBounds(12, 12, 336, 30);
            radioBoth_.SetBounds(24, 48, 320, 20);
            radioComputers_.SetBounds(24, 72, 320, 20);
            radioUsers_.SetBounds(24, 96, 320, 20);
            buttonOK_.SetBounds(192, 134, 75, 24);
            buttonCancel_.SetBounds(273, 134, 75, 24);
            buttonOK_.DialogResult = DialogResult.OK;
            buttonCancel_.DialogResult = DialogResult.Cancel;
            AcceptButton = buttonOK_;
            CancelButton = buttonCancel_;
            Controls.AddRange(new Control[] { labelExplain_, radioBoth_, radioComputers_, radioUsers_, buttonOK_, buttonCancel_ });
            ApplyTo = PolicyOptions.All;
        }

        /// <summary>Sets the texts.</summary>
        public void Localize(ResourceManager resourceManager)
        {
            Text = LocalizationUtils.GetString(resourceManager, Strings.Title);
            labelExplain_.Text = LocalizationUtils.GetString(resourceManager, Strings.Explain);
            radioBoth_.Text = LocalizationUtils.GetString(resourceManager, Strings.Both);
            radioComputers_.Text = LocalizationUtils.GetString(resourceManager, Strings.Computers);
            radioUsers_.Text = LocalizationUtils.GetString(resourceManager, Strings.Users);
            buttonOK_.Text = LocalizationUtils.GetString(resourceManager, Strings.OK);
            buttonCancel_.Text = LocalizationUtils.GetString(resourceManager, Strings.Cancel);
        }

        /// <summary>
        /// The policy's options with the chosen scope: Computer, User or both (None counts as both).
        /// </summary>
        public PolicyOptions ApplyTo
        {
            get
            {
                PolicyOptions scope = radioComputers_.Checked ? PolicyOptions.Computer
                    : radioUsers_.Checked ? PolicyOptions.User : PolicyOptions.Both;
                return (options_ & ~PolicyOptions.Both) | scope;
            }
            set
            {
                options_ = value;
                PolicyOptions scope = value & PolicyOptions.Both;
                radioComputers_.Checked = scope == PolicyOptions.Computer;
                radioUsers_.Checked = scope == PolicyOptions.User;
                radioBoth_.Checked = scope == PolicyOptions.Both || scope == PolicyOptions.None;
            }
        }
    }
}
