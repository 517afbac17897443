/*
 * A user control that gathers directory connection settings: server name, user, password, a
 * secured-connection flag and an optional base DN, each exposed as a property that reads or writes
 * the matching control directly. Until Localize is called, the labels and checkboxes show the
 * designer's placeholder texts. The base DN checkbox drives, through its CheckedChanged handler,
 * whether the base DN field and its example label are enabled. The BaseDN property uses the same
 * checkbox to decide whether the typed text counts.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public partial class EDirectorySettings : UserControl
    {
        /// <summary>
        /// Holds the resources from the last Localize call; nothing else in this class reads it.
        /// </summary>
        private ResourceManager _resourceManager;

        public EDirectorySettings()
        {
            InitializeComponent();

            Font = LocalizationUtils.NormalFont;
        }

        /// <summary>
        /// Sets each caption from the resource key named after it, replacing placeholders such as
        /// "_serverLabel".
        /// </summary>
        public void Localize(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            _serverLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_serverLabel);
            _userLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_userLabel);
            _userExampleLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_userExampleLabel);
            _passwordLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_passwordLabel);
            _baseDnExampleLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_baseDnExampleLabel);
            _baseDnCheckBox.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_baseDnCheckBox);
            _isSecuredCheckBox.Text = LocalizationUtils.GetString(_resourceManager, Strings.EDirectorySettings_isSecuredCheckBox);
        }

        /// <summary>
        /// The resource set name is the executing assembly's name plus ".Strings", so an assembly
        /// named Foo opens "Foo.Strings".
        /// </summary>
        public void Localize()
        {
            Localize(LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
        }

        public string ServerName
        {
            get
            {
                return _serverTextBox.TextBoxArea.Text;
            }

            set
            {
                _serverTextBox.TextBoxArea.Text = value;
            }
        }

        public bool IsSecured
        {
            get
            {
                return _isSecuredCheckBox.Checked;
            }

            set
            {
                _isSecuredCheckBox.Checked = value;
            }
        }

        public string User
        {
            get
            {
                return _userTextBox.TextBoxArea.Text;
            }

            set
            {
                _userTextBox.TextBoxArea.Text = value;
            }
        }

        /// <summary>
        /// The text area masks typed characters with '*', but this property reads and writes the
        /// unmasked text.
        /// </summary>
        public string Password
        {
            get
            {
                return _passwordTextBox.TextBoxArea.Text;
            }

            set
            {
                _passwordTextBox.TextBoxArea.Text = value;
            }
        }

        /// <summary>
        /// While the checkbox is unchecked, the getter returns an empty string even if the field
        /// still holds text.
        /// </summary>
        public string BaseDN
        {
            get
            {
                if (_baseDnCheckBox.Checked == false)
                {
                    return string.Empty;
                }

                return _baseDn.TextBoxArea.Text;
            }

            set
            {
                // A non-empty value checks the box, which enables the field through the
                // CheckedChanged handler. An empty value unchecks it. The text is stored either
                // way.
                _baseDnCheckBox.Checked = value.Length > 0;
                _baseDn.TextBoxArea.Text = value;
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which holds the grid bag layout, before the
        /// base control cleans up.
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
        /// Each key's value equals its constant's name, so a key's text is also its resource name.
        /// </summary>
        private abstract class Strings
        {
            public const string EDirectorySettings_serverLabel = "EDirectorySettings_serverLabel";
            public const string EDirectorySettings_userLabel = "EDirectorySettings_userLabel";
            public const string EDirectorySettings_userExampleLabel = "EDirectorySettings_userExampleLabel";
            public const string EDirectorySettings_passwordLabel = "EDirectorySettings_passwordLabel";
            public const string EDirectorySettings_baseDnExampleLabel = "EDirectorySettings_baseDnExampleLabel";
            public const string EDirectorySettings_baseDnCheckBox = "EDirectorySettings_baseDnCheckBox";
            public const string EDirectorySettings_isSecuredCheckBox = "EDirectorySettings_isSecuredCheckBox";
        }

        /// <summary>
        /// The designer starts the field and its label disabled, which matches the box's initial
        /// unchecked state.
        /// </summary>
        private void _baseDnCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            _baseDn.Enabled = _baseDnCheckBox.Checked;
            _baseDnExampleLabel.Enabled = _baseDnCheckBox.Checked;
        }
    }
}
