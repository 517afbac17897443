/*
 * Edits one WiFi network entry of a custom group in a modal dialog. The entry has a network name,
 * a MAC address, authentication, data encryption and notes, and each match field is switched on by
 * its own check box. Callers call Init, with an existing member to edit it or with nothing for a
 * new entry, show the form, and listen for OK_Clicked or Cancel_Clicked. On OK the inputs are
 * validated and written as string attributes onto the member, which CustomGroupMember then
 * returns. Each change of the authentication selection rebuilds the encryption list, and the index
 * enums translate between combo positions and the stored WifiAuthTypes and WifiEncryptTypes names.
 */
using System;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using static Caltavex.Common.Policy.CustomGroup;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// Keeps the member being edited in _customGroupMember, trimmed working copies of the name and
    /// MAC in _networkName and _macAddress, and the localized combo captions that _SetLocalizedText
    /// loads once during construction.
    /// </summary>
    public class WiFiNetworkProperties : Form, ICustomGroupProperties
    {
        private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
        private LayoutPanel _buttonsPanel;
        private LayoutPanel _centerPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_ButtonsPanel;
        private LayoutLabel _labelTop;
        private LayoutCheckBox _checkBoxName;
        private LayoutCheckBox _checkBoxAddress;
        private LayoutLabel _labelNotes;
        private Xceed.Editors.WinTextBox _textBoxName;
        /// <summary>
        /// The designer limits this to 17 characters. The text is trimmed and checked with
        /// WifiPortId.IsMacAddress only while its check box is on.
        /// </summary>
        private Xceed.Editors.WinTextBox _textBoxAddress;
        private LayoutComboBox _comboBoxAuthentication;
        private LayoutComboBox _comboBoxEncryption;
        private LayoutXPButton _buttonCancel;
        private LayoutXPButton _buttonOK;
        private LayoutPanel layoutPanel2;
        private HelpButton _buttonHelp;
        private LayoutPanel layoutPanel1;
        private const int MAC_ADDRESS_LEN = 12;
        public const string OLH_INDEX = "118";

        /// <summary>
        /// Free text stored as the notes attribute. The designer makes it multiline and caps it at
        /// 256 characters.
        /// </summary>
        private Xceed.Editors.WinTextBox _textBoxNotes;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Member names are used as resource keys through ToString, so renaming one changes the
        /// label lookup.
        /// </summary>
        private enum GridColumns
        {
            GRID_COLUMN_NETWORK_NAME = 0,
            GRID_COLUMN_MAC_ADDRESS = 1,
            GRID_COLUMN_NETWORK_SECURITY = 2,
            GRID_COLUMN_AUTHENTICATION = 3,
            GRID_COLUMN_DATA_ENCRYPTION
        }
        /// <summary>
        /// Covers only the first five combo positions. The two WPA2 positions are named by
        /// WiFiAuthTypesIndexes.
        /// </summary>
        private enum AuthenticationTypes
        { 
            OPEN = 0,
            RADIUS_802 = 1,
            SHARED = 2,
            WPA = 3,
            WPA_PSK = 4
        }
        /// <summary>
        /// Positions in the encryption list built for Open and Shared: Disabled, then WEP.
        /// </summary>
        private enum EncryptionTypes
        {
            DISABLED = 0,
            WEP = 1,
            TKIP = 2,
            AES = 3
        }
        //-------------------------------
        // Wifi Network Config Indexes
        //-------------------------------
        private enum WiFiAuthTypesIndexes
        {
            /// <summary>
            /// Each value is the position at which _FillComboAuthentication adds the matching
            /// caption, so the two must change together. Positions 0 to 4 agree with
            /// AuthenticationTypes, which _FillComboDataEncryption uses.
            /// </summary>
            Open = 0,
            Radius802_1x = 1,
            SharedKey = 2,
            WpaRadius = 3,
            WpaPsk = 4,
            Wpa2Radius = 5,
            Wpa2Psk = 6
        }

        /// <summary>
        /// Shared by every caption, title and message box text in this form.
        /// </summary>
        private System.Resources.ResourceManager _resourceManager;
        /// <summary>
        /// Pixels added to a drop-down's height beyond its item rows.
        /// </summary>
        private const int _EXTRA_HEIGHT = 5;

        /// <summary>
        /// Null until Init receives a member or OK succeeds for a new entry. After a successful OK
        /// it is the object that holds the saved attributes.
        /// </summary>
        public CustomGroup.Member CustomGroupMember
        {
            get
            {
                return _customGroupMember;
            }
        }


        private CustomGroup.Member _customGroupMember;

        //When pressing OK
        public event EventHandler OK_Clicked;

        //When pressing Cancel
        public event EventHandler Cancel_Clicked;

        /// <summary>
        /// Leaves the form with localized captions and a filled authentication list but no
        /// selection. Init must follow to choose combo items and set the final title.
        /// </summary>
        public WiFiNetworkProperties()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            Caltavex.UI.Common.Utils.ControlUtils.ReduceFlickering(this);
            Icon = Caltavex.UI.Common.Utils.ControlUtils.CompanyIcon;
            // The resource set name is built from the running assembly's name, so the strings must
            // be embedded under that name followed by .Strings.
            _resourceManager = Caltavex.Utils.Resources.LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings"); 

            // Must run before _FillComboAuthentication, which adds the strings loaded here as
            // items.
            _SetLocalizedText();
            _FillComboAuthentication();
            // The designer leaves both boxes unchecked, so these calls start the name and MAC text
            // boxes disabled and gray.
            _EnableCheckBoxNetwork();
            _EnableCheckBoxMac();

            _buttonHelp.HelpTopic = HelpTopics.ProtectorPolicy.AddWifiLinkManually;
            // Subscribed after the combos are filled, so later font changes, including the one in
            // OnLoad, resize both drop-down lists.
            FontChanged += new System.EventHandler(WiFiNetworkProperties_FontChanged);
        }

        /// <summary>
        /// Opens the form for a new entry.
        /// </summary>
        public void Init()
        {
            Init(null);
        }

        /// <summary>
        /// Call this once before showing the form. A non-null member switches to edit mode and
        /// loads its attributes. Null selects Open with Disabled encryption, and the member is
        /// created on OK.
        /// </summary>
        public void Init(CustomGroup.Member wifiNetwork)
        {
            // Edits are written into this same object, so the caller's member changes when OK
            // succeeds.
            _customGroupMember = wifiNetwork;

            //Set form fields
            //Edit
            if (wifiNetwork != null)
            {
                this.Text = LocalizationUtils.GetString(_resourceManager, "WIFI_NETWORK_PROPERTIES_FORM_TITLE_EDIT");
                // Authentication is selected before encryption. Setting it raises
                // SelectedValueChanged, which rebuilds the encryption list, and the stored
                // encryption is then mapped to an index in that new list.
                _FillTextBoxes();
                //Set checkboxes
                _SetCheckBoxesCheckedStatus();
            }
            //New
            else
            {
                this.Text = LocalizationUtils.GetString(_resourceManager, "WIFI_NETWORK_PROPERTIES_FORM_TITLE_NEW");
                //Select the first item
                _comboBoxAuthentication.SelectedIndex = (int)WiFiAuthTypesIndexes.Open;
                // Selecting Open just rebuilt the encryption list as Disabled then WEP, so
                // position 0 is Disabled. Both combos stay disabled until authentication is
                // checked.
                _comboBoxEncryption.SelectedIndex = (int)EncryptionTypes.DISABLED;
            }

            // EditOnlyNotes must be set before Init. Only notes and the buttons stay usable.
            if (_editOnlyNotes)
            {
                _DisableControls();
            }
        }

        /// <summary>
        /// Runs after the fields are loaded, so the loaded values stay on screen while their
        /// controls are disabled. The notes box and the buttons are left alone.
        /// </summary>
        private void _DisableControls()
        {
            _checkBoxName.Enabled = false;
            _textBoxName.Enabled = false;
            _checkBoxAddress.Enabled = false;
            _textBoxAddress.Enabled = false;
            _comboBoxAuthentication.Enabled = false;
            _comboBoxEncryption.Enabled = false;
            _checkBoxAuth.Enabled = false;
            _checkBoxDataEnc.Enabled = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Assigning Font raises FontChanged, which resizes the drop-downs for the final font.
            this.Font = LocalizationUtils.NormalFont;
        }

        /// <summary>
        /// Runs in edit mode after _FillTextBoxes has filled the text boxes and combos. Checking a
        /// box raises its CheckedChanged handler, which enables the matching controls and, for the
        /// name and MAC, copies the trimmed text into the working fields.
        /// </summary>
        private void _SetCheckBoxesCheckedStatus()
        {
            // Text made only of spaces counts as empty, so a stored name of "   " leaves the box
            // unchecked.
            _checkBoxName.Checked = _textBoxName.TextBoxArea.Text.Trim().Length > 0 ? true : false;
            _checkBoxAddress.Checked = _textBoxAddress.TextBoxArea.Text.Trim().Length > 0 ? true : false;

            string authEncryptEnabled = _customGroupMember.GetAttribute("authEncryptEnabled");
            // in case we edit an older policy we don't have authEncryptEnabled attribute yet
            if (authEncryptEnabled != null && authEncryptEnabled != String.Empty)
            {
                // Boolean.Parse accepts only "true" or "false", in any case, and throws on
                // anything else.
                bool authAndEncryptEnabled = Boolean.Parse(authEncryptEnabled);
                _checkBoxAuth.Checked = authAndEncryptEnabled;
                // Set after the authentication box, whose handler has already enabled this box, so
                // the _EnableEncryptionCombo call from this box's handler sees it enabled.
                _checkBoxDataEnc.Checked = authAndEncryptEnabled;
            }
            // That's the old policy and the old client
            else
            {
                string auth = _customGroupMember.GetAttribute("auth");
                _checkBoxAuth.Checked = ((auth != null) && auth != String.Empty);
                // With no authEncryptEnabled attribute, each box is checked only when its own
                // stored value is non-empty. A policy written by this form stores an empty encrypt
                // whenever authentication is off.
                string encrypt = _customGroupMember.GetAttribute("encrypt");
                _checkBoxDataEnc.Checked = ((encrypt != null) && encrypt != String.Empty);
            }
            // Repeated here because the handlers run only when Checked actually changes. A box
            // that stays unchecked raises nothing.
            _comboBoxAuthentication.Enabled = _checkBoxAuth.Checked;
            _EnableEncryptionCombo();
        }

        /// <summary>
        /// Calls Equals on the auth and encrypt attributes, so each must be a string, possibly
        /// empty. An empty value selects position 0 in its combo.
        /// </summary>
        private void _FillTextBoxes()
        {
            _textBoxName.TextBoxArea.Text = _customGroupMember.GetAttribute("ssid");
            _textBoxAddress.TextBoxArea.Text = _customGroupMember.GetAttribute("mac");

            //Network security, authentication & encryption
            _SetWiFiAuthType(_customGroupMember.GetAttribute("auth"));
            _SetWifiEncryptTypes(_customGroupMember.GetAttribute("encrypt"));
            _textBoxNotes.TextBoxArea.Text = _customGroupMember.GetAttribute("notes");
        }

        /// <summary>
        /// Loads every caption into the controls and into the string fields that the combos later
        /// add as items. Init replaces the title set here.
        /// </summary>
        private void _SetLocalizedText()
        {
            //Form
            this.Text = LocalizationUtils.GetString(_resourceManager, "WIFI_NETWORK_PROPERTIES_FORM_TITLE");
            _labelNotes.Text = LocalizationUtils.GetString(_resourceManager, "Notes");
            _labelTop.Text = LocalizationUtils.GetString(_resourceManager, "WIFI_NETWORK_PROPERTIES_TOP_LABEL");

            //Set top labels
            _checkBoxName.Text = LocalizationUtils.GetString(_resourceManager, GridColumns.GRID_COLUMN_NETWORK_NAME.ToString());
            _checkBoxAddress.Text = LocalizationUtils.GetString(_resourceManager, GridColumns.GRID_COLUMN_MAC_ADDRESS.ToString());
            _checkBoxAuth.Text = LocalizationUtils.GetString(_resourceManager, GridColumns.GRID_COLUMN_AUTHENTICATION.ToString());
            _checkBoxDataEnc.Text = LocalizationUtils.GetString(_resourceManager, GridColumns.GRID_COLUMN_DATA_ENCRYPTION.ToString());

            // These strings become the combo items. The lists therefore show localized text, while
            // the code works only by position.
            _open = LocalizationUtils.GetString(_resourceManager, "OPEN");
            _radious802 = LocalizationUtils.GetString(_resourceManager, "RADIUS_802");
            _shared = LocalizationUtils.GetString(_resourceManager, "SHARED");
            _wpa = LocalizationUtils.GetString(_resourceManager, "WPA");
            _wpa_psk = LocalizationUtils.GetString(_resourceManager, "WPA_PSK");
            _wpa2 = LocalizationUtils.GetString(_resourceManager, "WPA2");
            _wpa2_psk = LocalizationUtils.GetString(_resourceManager, "WPA2_PSK");

            _disabled = LocalizationUtils.GetString(_resourceManager, "DISABLED");
            _wep = LocalizationUtils.GetString(_resourceManager, "WEP");
            _tkip = LocalizationUtils.GetString(_resourceManager, "TKIP");
            _aes = LocalizationUtils.GetString(_resourceManager, "AES");


            // Called before the button captions are assigned, because it measures the localized
            // strings itself, not the button text.
            _SetButtonsWidth();
            //Set the buttons text
            _buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, "CANCEL");
            _buttonOK.Text = LocalizationUtils.GetString(_resourceManager, "OK");
        }

        /// <summary>
        /// Measures with the form's current Font, which is still the designer font. The font change
        /// in OnLoad does not run this again.
        /// </summary>
        private void _SetButtonsWidth()
        {
            string[] strings = new string[] { LocalizationUtils.GetString(_resourceManager, "CANCEL"), LocalizationUtils.GetString(_resourceManager, "OK") };
            // Reading Handle creates the window handle if it does not exist yet. Both buttons get
            // the width of the wider localized caption.
            int width = LayoutXPButton.SetStringsWidthToMax(this.Handle, strings, this.Font);
            //Set buttons width
            foreach (LayoutXPButton button in new LayoutXPButton[] { _buttonCancel, _buttonOK })
            {
                // With AutoSize off, the assigned Width is kept instead of being sized to each
                // caption.
                button.AutoSize = false;
                button.Width = width;
            }
        }

        /// <summary>
        /// Shows a message and returns false when no match field is usable. The MAC format is
        /// checked later, in _CreateNewCustonGroupMember.
        /// </summary>
        private bool _ValidateArgs()
        {
            bool networkNameEmpty = (_textBoxName.TextBoxArea.Text.Trim().Length == 0);
            bool macEmpty = (_textBoxAddress.TextBoxArea.Text.Trim().Length == 0);

            // Passes when the name is checked and non-empty, or the MAC is checked and non-empty,
            // or authentication is checked. Authentication alone passes even with both text fields
            // blank, while notes alone never pass.
            if ( ((_checkBoxName.Checked && !networkNameEmpty) || (_checkBoxAddress.Checked && !macEmpty)) || _checkBoxAuth.Checked)
            {
                return true;
            }

            string caption = LocalizationUtils.GetString(_resourceManager, "WIFI_PARAMS_MUST_BE_FILLED_TITLE");
            string text = LocalizationUtils.GetString(_resourceManager, "WIFI_PARAMS_MUST_BE_FILLED_TEXT");
            MessageBox.Show(text, caption, MessageBoxButtons.OK);

            return false;
        }

        /// <summary>
        /// The designer gives the Cancel button DialogResult.Cancel, so a form shown with
        /// ShowDialog closes on Cancel whether or not anyone handles this event.
        /// </summary>
        private void _Cancel_Click(object sender, EventArgs e)
        {
            if (Cancel_Clicked != null)
            {
                Cancel_Clicked(this, null);
            }
        }

        /// <summary>
        /// The OK button has no DialogResult, so closing the form after a successful OK is left to
        /// the OK_Clicked handler. On failure the form stays as it is.
        /// </summary>
        private void _OK_Click(object sender, EventArgs e)
        {
            if (!_ValidateArgs())
            {
                return;
            }

            //Create new member and fill it if there are no errors 
            if (_CreateNewCustonGroupMember())
            {
                //Set OK indication - in case this is custom wifi option, then we finish with OK
                if (OK_Clicked != null)
                {
                    // Raised only when validation passes and the member was written.
                    // Cancel_Clicked passes null as its EventArgs.
                    OK_Clicked(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Adds the seven captions in WiFiAuthTypesIndexes order and sizes the drop-down for them.
        /// It is called once, from the constructor, and the selection is made later by Init.
        /// </summary>
        private void _FillComboAuthentication()
        {
            //Open
            _comboBoxAuthentication.Items.Add(_open);
            //Radius 802.1x
            _comboBoxAuthentication.Items.Add(_radious802);
            //Shred
            _comboBoxAuthentication.Items.Add(_shared);
            //WPA
            _comboBoxAuthentication.Items.Add(_wpa);
            //WPA_PSK
            _comboBoxAuthentication.Items.Add(_wpa_psk);

            //WPA2
            _comboBoxAuthentication.Items.Add(_wpa2);
            //WPA2_PSK
            _comboBoxAuthentication.Items.Add(_wpa2_psk);

            // Sized here with the designer font. The FontChanged handler sizes it again after
            // OnLoad sets the final font.
            _AdjustAuthenticationCombo();
        }

        /// <summary>
        /// Item height and text area width follow the font, so both drop-downs are resized whenever
        /// it changes.
        /// </summary>
        void WiFiNetworkProperties_FontChanged(object sender, System.EventArgs e)
        {
            _AdjustAuthenticationCombo();
            _AdjustEncryptionCombo();
        }

        private void _AdjustAuthenticationCombo()
        {
            // The drop-down width matches the text area plus the button, so the list lines up with
            // the closed combo.
            _comboBoxAuthentication.DropDownControl.Width = _comboBoxAuthentication.TextBoxArea.Width + _comboBoxAuthentication.DropDownButton.Width;
            _comboBoxAuthentication.DropDownControl.Columns[0].Width = _comboBoxAuthentication.DropDownControl.Width;
            // Height is the number of items times ItemHeight plus _EXTRA_HEIGHT. With 7 items and
            // an ItemHeight of 13 this gives 96, and the 2-item encryption list gives 31.
            _comboBoxAuthentication.DropDownControl.Height = _comboBoxAuthentication.Items.Count * _comboBoxAuthentication.ItemHeight + _EXTRA_HEIGHT;
        }

        /// <summary>
        /// Rebuilds the encryption list for the current authentication position: Disabled and WEP
        /// for Open and Shared, WEP alone for Radius 802.1x, and TKIP and AES for the four WPA
        /// positions. Any earlier encryption choice is lost and position 0 is selected, so a stored
        /// value must be restored afterwards, as _FillTextBoxes does.
        /// </summary>
        private void _FillComboDataEncryption()
        {
            _comboBoxEncryption.Items.Clear();

            // Reads the position rather than the text, so the localized captions never affect
            // which list is built.
            int selIndex = _comboBoxAuthentication.SelectedIndex;
            switch (selIndex)
            {
                case (int)AuthenticationTypes.OPEN:
                    //Disabled
                    _comboBoxEncryption.Items.Add(_disabled);
                    //WEP
                    _comboBoxEncryption.Items.Add(_wep);
                    break;

                case (int)AuthenticationTypes.RADIUS_802:
                    //WEP
                    _comboBoxEncryption.Items.Add(_wep);
                    break;
                
                case (int)AuthenticationTypes.SHARED:
                    //Disabled
                    _comboBoxEncryption.Items.Add(_disabled);
                    //WEP
                    _comboBoxEncryption.Items.Add(_wep);
                    break;


                case (int)AuthenticationTypes.WPA:
                case (int)AuthenticationTypes.WPA_PSK:
                // The WPA2 positions 5 and 6 share the WPA branch. Every branch adds at least one
                // item, so selecting index 0 below leaves a selection in place.
                case (int)WiFiAuthTypesIndexes.Wpa2Radius:
                case (int)WiFiAuthTypesIndexes.Wpa2Psk:
                    //Tkip and Aes for Wpa and Wpa Psk
                    _comboBoxEncryption.Items.Add(_tkip);
                    _comboBoxEncryption.Items.Add(_aes);
                    break;

            }
            _comboBoxEncryption.SelectedIndex = 0;
            _AdjustEncryptionCombo();
        }

        /// <summary>
        /// Uses the same sizing rule as _AdjustAuthenticationCombo, but the height changes with
        /// each rebuild. For example, the single WEP item under Radius 802.1x with an ItemHeight of
        /// 13 gives 1 * 13 + 5 = 18 pixels.
        /// </summary>
        private void _AdjustEncryptionCombo()
        {
            _comboBoxEncryption.DropDownControl.Width = _comboBoxEncryption.TextBoxArea.Width + _comboBoxEncryption.DropDownButton.Width;
            _comboBoxEncryption.DropDownControl.Columns[0].Width = _comboBoxEncryption.DropDownControl.Width;
            _comboBoxEncryption.DropDownControl.Height = _comboBoxEncryption.Items.Count * _comboBoxEncryption.ItemHeight + _EXTRA_HEIGHT;
        }

        /// <summary>
        /// Maps a stored WifiAuthTypes name to its combo position. A value that names no
        /// WifiAuthTypes member makes Enum.Parse throw an ArgumentException.
        /// </summary>
        private void _SetWiFiAuthType(string authTypeStr)
        {
            int selIndex = 0;

            //Older policy - default
            if (authTypeStr.Equals(string.Empty))
            {
                selIndex = 0;               
            }
            else
            {
                // Values are stored with WifiAuthTypes.ToString, so this parses them back. The
                // match ignores case, and an empty value from an older policy falls back to Open.
                WifiAuthTypes authType = (WifiAuthTypes)Enum.Parse(typeof(WifiAuthTypes), authTypeStr, true);
                switch (authType)
                {
                    case WifiAuthTypes.OPEN:
                        selIndex = (int)WiFiAuthTypesIndexes.Open;
                        break;
                    case WifiAuthTypes.RADIOUS_802_1X:
                        selIndex = (int)WiFiAuthTypesIndexes.Radius802_1x;
                        break;
                    case WifiAuthTypes.SHARED:
                        selIndex = (int)WiFiAuthTypesIndexes.SharedKey;
                        break;
                    case WifiAuthTypes.WPA:
                        selIndex = (int)WiFiAuthTypesIndexes.WpaRadius;
                        break;
                    case WifiAuthTypes.WPA_PSK:
                        selIndex = (int)WiFiAuthTypesIndexes.WpaPsk;
                        break;
                    case WifiAuthTypes.WPA2:
                        selIndex = (int)WiFiAuthTypesIndexes.Wpa2Radius;
                        break;
                    case WifiAuthTypes.WPA2_PSK:
                        selIndex = (int)WiFiAuthTypesIndexes.Wpa2Psk;
                        break;
                }
            }
            // For example, a stored "wpa2_psk" parses to WPA2_PSK and selects position 6, whose
            // rebuilt list is TKIP then AES.
            _comboBoxAuthentication.SelectedIndex = selIndex;
        }

        /// <summary>
        /// Maps the stored encryption name to a position in the current list. "Aes" under WPA gives
        /// 1, and "Wep" gives 1 under Open but 0 under Radius 802.1x.
        /// </summary>
        private void _SetWifiEncryptTypes(string encryptionType)
        {

            int selIndex = 0;

            //Older policy - default
            if (encryptionType.Equals(string.Empty))
            {
                selIndex = 0;
            }
            else
            {
                // The index depends on the list built for the current authentication. Disabled and
                // TKIP are both position 0, and WEP and AES are both position 1.
                WifiEncryptTypes expectedEncryption = (WifiEncryptTypes)Enum.Parse(typeof(WifiEncryptTypes), encryptionType, true);
                switch (expectedEncryption)
                {
                    case WifiEncryptTypes.Disabled:
                        selIndex = 0;
                        break;
                    case WifiEncryptTypes.Wep:
                        // Radius 802.1x offers WEP only
                        if (_comboBoxAuthentication.SelectedIndex == (int)WiFiAuthTypesIndexes.Radius802_1x)
                            selIndex = 0;
                        else
                            selIndex = 1;
                        break;
                    case WifiEncryptTypes.Tkip:
                        selIndex = 0;
                        break;
                    case WifiEncryptTypes.Aes:
                        selIndex = 1;
                        break;
                }
            }
            _comboBoxEncryption.SelectedIndex = selIndex;

        }


        /// <summary>
        /// Turns the selected position back into the WifiAuthTypes value whose ToString is stored
        /// as auth, the reverse of _SetWiFiAuthType. A position outside 0 to 6 keeps the OPEN
        /// default.
        /// </summary>
        private WifiAuthTypes _GetWiFiAuthType()
        {
            WifiAuthTypes authType = WifiAuthTypes.OPEN;
            switch (_comboBoxAuthentication.SelectedIndex)
            {
                case (int)WiFiAuthTypesIndexes.Open:
                    authType = WifiAuthTypes.OPEN;
                    break;
                case (int)WiFiAuthTypesIndexes.Radius802_1x:
                    authType = WifiAuthTypes.RADIOUS_802_1X;
                    break;
                case (int)WiFiAuthTypesIndexes.SharedKey:
                    authType = WifiAuthTypes.SHARED;
                    break;
                case (int)WiFiAuthTypesIndexes.WpaRadius:
                    authType = WifiAuthTypes.WPA;
                    break;
                case (int)WiFiAuthTypesIndexes.WpaPsk:
                    authType = WifiAuthTypes.WPA_PSK;
                    break;
                case (int)WiFiAuthTypesIndexes.Wpa2Radius:
                    authType = WifiAuthTypes.WPA2;
                    break;
                case (int)WiFiAuthTypesIndexes.Wpa2Psk:
                    authType = WifiAuthTypes.WPA2_PSK;
                    break;
            }
            return authType;
        }

        /// <summary>
        /// Reads the encryption position through the authentication position, because the same
        /// index means different types in different lists. For example, position 1 is Wep under
        /// Shared but Aes under WPA2.
        /// </summary>
        private WifiEncryptTypes _GetWifiEncryptTypes()
        {
            WifiEncryptTypes expectedEncryption = WifiEncryptTypes.Disabled;
            int authIndex = _comboBoxAuthentication.SelectedIndex;

            switch (authIndex)
            {
                //WEP / Disabled
                case (int)WiFiAuthTypesIndexes.Open:
                case (int)WiFiAuthTypesIndexes.SharedKey:
                    switch (_comboBoxEncryption.SelectedIndex)
                    {
                        case (int)EncryptionTypes.DISABLED:
                            expectedEncryption = WifiEncryptTypes.Disabled;
                            break;
                        case (int)EncryptionTypes.WEP:
                            expectedEncryption = WifiEncryptTypes.Wep;
                            break;
                    }
                    break;

                //WEP
                case (int)WiFiAuthTypesIndexes.Radius802_1x:
                    // Radius 802.1x always maps to WEP, whatever the encryption combo shows.
                    expectedEncryption = WifiEncryptTypes.Wep;
                    break;

                // Tkip or Aes are the only possible option
                case (int)WiFiAuthTypesIndexes.WpaRadius:
                case (int)WiFiAuthTypesIndexes.WpaPsk:
                case (int)WiFiAuthTypesIndexes.Wpa2Radius:
                case (int)WiFiAuthTypesIndexes.Wpa2Psk:
                    switch (_comboBoxEncryption.SelectedIndex)
                    {
                        // The WPA list holds TKIP then AES, so positions 0 and 1 are matched
                        // directly.
                        case 0:
                            expectedEncryption = WifiEncryptTypes.Tkip;
                            break;
                        case 1:
                            expectedEncryption = WifiEncryptTypes.Aes;
                            break;
                    }
                    break;
            }
            // When no case matches, the Disabled default is returned.
            return expectedEncryption;
        }

        /// <summary>
        /// For a new entry the member is created before the MAC check, so CustomGroupMember is
        /// non-null even when this returns false. The two check-box handlers are called directly to
        /// refresh _networkName and _macAddress from the current trimmed text, because otherwise
        /// they change only when a box is toggled, not when text is typed.
        /// </summary>
        private bool _CreateNewCustonGroupMember()
        {
            //New member - initialize
            if (_customGroupMember == null)
            {
                _customGroupMember = new CustomGroup.Member();
            }

            //Check the enable checkboxes status and set parameters accordingly
            //Name
            _CheckBoxNetwork_CheckedChanged(null, null);
            //MAC
            _CheckBoxMAC_CheckedChanged(null, null);

            //Check mac address validity
            if (_checkBoxAddress.Checked && !_ValidateMAC())
            {
                string strCaption = LocalizationUtils.GetString(_resourceManager, "INVALID_MAC_TITLE");
                string strMessage = LocalizationUtils.GetString(_resourceManager, "INVALID_MAC_TEXT");
                MessageBox.Show(strMessage, strCaption);
                return false;
            }

            // Both values arrive trimmed, and they are empty when their box is unchecked.
            _customGroupMember.SetAttribute("ssid", _networkName);
            _customGroupMember.SetAttribute("mac", _macAddress);
            string authType = string.Empty;
            string encryptType = string.Empty;

            // An empty auth or encrypt means the field is not part of the match. Encryption is
            // stored only when authentication is also checked.
            if (_checkBoxAuth.Checked)
            {
                // For example, WPA2 PSK at position 6 with AES at position 1 stores auth
                // "WPA2_PSK" and encrypt "Aes".
                authType = _GetWiFiAuthType().ToString();
                if (_checkBoxDataEnc.Checked)
                {
                    encryptType = _GetWifiEncryptTypes().ToString();
                }
            }

            // Always written, even when empty, so values from an earlier save are overwritten once
            // a box is unchecked.
            _customGroupMember.SetAttribute("auth", authType);
            _customGroupMember.SetAttribute("encrypt", encryptType);            
            // The boxes are stored separately in auth and encrypt, so a combined flag no longer applies.
            string authEncryptEnabled = _customGroupMember.GetAttribute("authEncryptEnabled");
            if (!string.IsNullOrEmpty(authEncryptEnabled))
            {
                _customGroupMember.SetAttribute("authEncryptEnabled", string.Empty);
            }
            // Notes are stored untrimmed, unlike the name and MAC.
            _customGroupMember.SetAttribute("notes", _textBoxNotes.TextBoxArea.Text);

            // Type and port are rewritten on every save, whether the member is new or edited.
            _customGroupMember.SetAttribute("type", BuiltinWifiLinks.Wifi.ToString());
            _customGroupMember.SetAttribute("port", Device.PortType.WirelessLocalAreaNetwork.ToString());

            return true;
        }

        private void _EnableCheckBoxNetwork()
        {
            // The gray matches the form background, so a disabled box blends into the form.
            _textBoxName.BackColor = _checkBoxName.Checked ? Color.White : Color.FromArgb(222, 224, 226);
            _textBoxName.Enabled = _checkBoxName.Checked;
        }

        private void _EnableCheckBoxMac()
        {
            _textBoxAddress.BackColor = _checkBoxAddress.Checked ? Color.White : Color.FromArgb(222, 224, 226);
            _textBoxAddress.Enabled = _checkBoxAddress.Checked;
        }

        /// <summary>
        /// Also called directly with null arguments from _CreateNewCustonGroupMember. Neither
        /// argument is read.
        /// </summary>
        private void _CheckBoxNetwork_CheckedChanged(object sender, EventArgs e)
        {
            _EnableCheckBoxNetwork();
            _networkName = _checkBoxName.Checked ? _textBoxName.TextBoxArea.Text.Trim() : string.Empty;
        }
        
        /// <summary>
        /// Same pattern as the name handler. The MAC is trimmed but not otherwise normalised before
        /// _ValidateMAC sees it.
        /// </summary>
        private void _CheckBoxMAC_CheckedChanged(object sender, EventArgs e)
        {
            _EnableCheckBoxMac();
            _macAddress = _checkBoxAddress.Checked ? _textBoxAddress.TextBoxArea.Text.Trim() : string.Empty;
        }

        /// <summary>
        /// Checks the cached _macAddress, so it must run after _CheckBoxMAC_CheckedChanged has
        /// refreshed that value from the text box.
        /// </summary>
        private bool _ValidateMAC()
        {
            return WifiPortId.IsMacAddress(_macAddress);
        }

        /// <summary>
        /// The only place the encryption list is rebuilt, whether the selection changes through the
        /// user or through code.
        /// </summary>
        private void _ComboAuthentication_SelectedValueChanged(object sender, EventArgs e)
        {
            _FillComboDataEncryption();
        }

        /// <summary>
        /// Trimmed name and MAC, refreshed only by the check-box handlers. Each is empty while its
        /// box is unchecked.
        /// </summary>
        private string _networkName;
        private string _macAddress;
        /// <summary>
        /// Localized captions set by _SetLocalizedText and added as combo items. The lists are
        /// built from these fields, never from the resources directly.
        /// </summary>
        private string _open;
        private string _radious802;
        private string _shared;
        private string _wpa;
        private string _wpa_psk;
        private string _wpa2;
        private string _wpa2_psk;

        private string _disabled;
        private string _wep;
        private string _tkip;
        private string _aes;

        /// <summary>
        /// Disposing the designer container also disposes the BorderLayout and the two
        /// GridBagLayouts, which were created with it.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        private bool _editOnlyNotes;
        private LayoutCheckBox _checkBoxAuth;
        private LayoutCheckBox _checkBoxDataEnc;

        /// <summary>
        /// Read only by Init, so it must be set before Init. Changing it afterwards does not change
        /// the controls.
        /// </summary>
        public bool EditOnlyNotes
        {
            get { return _editOnlyNotes; }
            set { _editOnlyNotes = value; }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WiFiNetworkProperties));
            this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._buttonsPanel = new LayoutPanel();
            this._buttonHelp = new HelpButton();
            this.layoutPanel2 = new LayoutPanel();
            this._buttonOK = new LayoutXPButton();
            this._buttonCancel = new LayoutXPButton();
            this._centerPanel = new LayoutPanel();
            this._checkBoxDataEnc = new LayoutCheckBox();
            this._checkBoxAuth = new LayoutCheckBox();
            this.layoutPanel1 = new LayoutPanel();
            this._comboBoxEncryption = new LayoutComboBox();
            this._comboBoxAuthentication = new LayoutComboBox();
            this._textBoxNotes = new Xceed.Editors.WinTextBox();
            this._textBoxAddress = new Xceed.Editors.WinTextBox();
            this._textBoxName = new Xceed.Editors.WinTextBox();
            this._labelNotes = new LayoutLabel();
            this._checkBoxAddress = new LayoutCheckBox();
            this._checkBoxName = new LayoutCheckBox();
            this._labelTop = new LayoutLabel();
            this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GBL_ButtonsPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
            this._buttonsPanel.SuspendLayout();
            this._centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEncryption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEncryption.DropDownControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxAuthentication)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxAuthentication.DropDownControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxNotes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // borderLayout1
            // 
            this.borderLayout1.ContainerControl = this;
            this.borderLayout1.HGap = 0;
            this.borderLayout1.VGap = 0;
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.Controls.Add(this._buttonHelp);
            this._buttonsPanel.Controls.Add(this.layoutPanel2);
            this._buttonsPanel.Controls.Add(this._buttonOK);
            this._buttonsPanel.Controls.Add(this._buttonCancel);
            this._buttonsPanel.Location = new System.Drawing.Point(0, 255);
            this._buttonsPanel.Name = "_buttonsPanel";
            this.borderLayout1.SetPosition(this._buttonsPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this._buttonsPanel.PreferredSize = new System.Drawing.Size(447, 32);
            this._buttonsPanel.Size = new System.Drawing.Size(447, 32);
            this._buttonsPanel.TabIndex = 1;
            // 
            // _buttonHelp
            // 
            this.GBL_ButtonsPanel.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new System.Drawing.Point(10, 4);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(23, 23);
            this._buttonHelp.TabIndex = 2;
            // 
            // layoutPanel2
            // 
            this.GBL_ButtonsPanel.SetConstraints(this.layoutPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel2.Location = new System.Drawing.Point(33, 3);
            this.GBL_ButtonsPanel.SetMinimumSize(this.layoutPanel2, new System.Drawing.Size(272, 26));
            this.layoutPanel2.Name = "layoutPanel2";
            this.layoutPanel2.PreferredSize = new System.Drawing.Size(272, 26);
            this.GBL_ButtonsPanel.SetPreferredSize(this.layoutPanel2, new System.Drawing.Size(272, 26));
            this.layoutPanel2.Size = new System.Drawing.Size(272, 26);
            this.layoutPanel2.TabIndex = 3;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.GBL_ButtonsPanel.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(305, 4);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(50, 23);
            this._buttonOK.TabIndex = 1;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            this._buttonOK.Click += new System.EventHandler(this._OK_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this.GBL_ButtonsPanel.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.HGap = 15;
            this._buttonCancel.Location = new System.Drawing.Point(365, 4);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(72, 23);
            this._buttonCancel.TabIndex = 0;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
            // 
            // _centerPanel
            // 
            this._centerPanel.Controls.Add(this._checkBoxDataEnc);
            this._centerPanel.Controls.Add(this._checkBoxAuth);
            this._centerPanel.Controls.Add(this.layoutPanel1);
            this._centerPanel.Controls.Add(this._comboBoxEncryption);
            this._centerPanel.Controls.Add(this._comboBoxAuthentication);
            this._centerPanel.Controls.Add(this._textBoxNotes);
            this._centerPanel.Controls.Add(this._textBoxAddress);
            this._centerPanel.Controls.Add(this._textBoxName);
            this._centerPanel.Controls.Add(this._labelNotes);
            this._centerPanel.Controls.Add(this._checkBoxAddress);
            this._centerPanel.Controls.Add(this._checkBoxName);
            this._centerPanel.Controls.Add(this._labelTop);
            this._centerPanel.Location = new System.Drawing.Point(0, 0);
            this._centerPanel.Name = "_centerPanel";
            this.borderLayout1.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this._centerPanel.PreferredSize = new System.Drawing.Size(447, 255);
            this._centerPanel.Size = new System.Drawing.Size(447, 255);
            this._centerPanel.TabIndex = 0;
            // 
            // _checkBoxDataEnc
            // 
            this._checkBoxDataEnc.Checked = false;
            this._checkBoxDataEnc.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.GBL_CenterPanel.SetConstraints(this._checkBoxDataEnc, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(45, 0, 0, 10), 0, 0, false));
            this._checkBoxDataEnc.Enabled = false;
            this._checkBoxDataEnc.HGap = 6;
            this._checkBoxDataEnc.Location = new System.Drawing.Point(45, 141);
            this.GBL_CenterPanel.SetMinimumSize(this._checkBoxDataEnc, new System.Drawing.Size(147, 24));
            this._checkBoxDataEnc.Name = "_checkBoxDataEnc";
            this.GBL_CenterPanel.SetPreferredSize(this._checkBoxDataEnc, new System.Drawing.Size(147, 24));
            this._checkBoxDataEnc.PreferredSize = new System.Drawing.Size(147, 24);
            this._checkBoxDataEnc.Size = new System.Drawing.Size(147, 24);
            this._checkBoxDataEnc.TabIndex = 15;
            this._checkBoxDataEnc.Text = "Data Encryption:";
            this._checkBoxDataEnc.CheckedChanged += new System.EventHandler(this._checkBoxDataEnc_CheckedChanged);
            // 
            // _checkBoxAuth
            // 
            this._checkBoxAuth.Checked = false;
            this._checkBoxAuth.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.GBL_CenterPanel.SetConstraints(this._checkBoxAuth, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 5), 0, 0, false));
            this._checkBoxAuth.HGap = 6;
            this._checkBoxAuth.Location = new System.Drawing.Point(25, 112);
            this._checkBoxAuth.Name = "_checkBoxAuth";
            this._checkBoxAuth.PreferredSize = new System.Drawing.Size(148, 24);
            this._checkBoxAuth.Size = new System.Drawing.Size(148, 24);
            this._checkBoxAuth.TabIndex = 13;
            this._checkBoxAuth.Text = "Authentication";
            this._checkBoxAuth.CheckedChanged += new System.EventHandler(this._checkBoxAuth_CheckedChanged);
            // 
            // layoutPanel1
            // 
            this.GBL_CenterPanel.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 7, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.GBL_CenterPanel.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(0, 0));
            this.layoutPanel1.Name = "layoutPanel1";
            this.GBL_CenterPanel.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(0, 0));
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(0, 0);
            this.layoutPanel1.Size = new System.Drawing.Size(0, 0);
            this.layoutPanel1.TabIndex = 12;
            // 
            // _comboBoxEncryption
            // 
            this._comboBoxEncryption.AutosizeColumn = 0;
            this.GBL_CenterPanel.SetConstraints(this._comboBoxEncryption, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 2, 0, 10), 0, 0, false));
            this._comboBoxEncryption.DropDownControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._comboBoxEncryption.DropDownControl.TabIndex = 0;
            this._comboBoxEncryption.DropDownResizable = false;
            this._comboBoxEncryption.Enabled = false;
            this._comboBoxEncryption.Location = new System.Drawing.Point(197, 143);
            this.GBL_CenterPanel.SetMinimumSize(this._comboBoxEncryption, new System.Drawing.Size(229, 20));
            this._comboBoxEncryption.Name = "_comboBoxEncryption";
            this.GBL_CenterPanel.SetPreferredSize(this._comboBoxEncryption, new System.Drawing.Size(229, 20));
            this._comboBoxEncryption.Size = new System.Drawing.Size(229, 20);
            this._comboBoxEncryption.TabIndex = 9;
            this._comboBoxEncryption.TabStop = true;
            this._comboBoxEncryption.TextBoxArea.BackColor = System.Drawing.Color.White;
            this._comboBoxEncryption.TextBoxArea.Name = "";
            this._comboBoxEncryption.TextBoxArea.ReadOnly = true;
            this._comboBoxEncryption.TextBoxArea.TabIndex = 0;
            this._comboBoxEncryption.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            // 
            // _comboBoxAuthentication
            // 
            this._comboBoxAuthentication.AutosizeColumn = 0;
            this.GBL_CenterPanel.SetConstraints(this._comboBoxAuthentication, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 2, 0, 5), 0, 0, false));
            this._comboBoxAuthentication.DropDownControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._comboBoxAuthentication.DropDownControl.TabIndex = 0;
            this._comboBoxAuthentication.DropDownResizable = false;
            this._comboBoxAuthentication.Enabled = false;
            this._comboBoxAuthentication.Location = new System.Drawing.Point(197, 114);
            this.GBL_CenterPanel.SetMinimumSize(this._comboBoxAuthentication, new System.Drawing.Size(229, 20));
            this._comboBoxAuthentication.Name = "_comboBoxAuthentication";
            this.GBL_CenterPanel.SetPreferredSize(this._comboBoxAuthentication, new System.Drawing.Size(229, 20));
            this._comboBoxAuthentication.Size = new System.Drawing.Size(229, 20);
            this._comboBoxAuthentication.TabIndex = 7;
            this._comboBoxAuthentication.TabStop = true;
            this._comboBoxAuthentication.TextBoxArea.BackColor = System.Drawing.Color.White;
            this._comboBoxAuthentication.TextBoxArea.Name = "";
            this._comboBoxAuthentication.TextBoxArea.ReadOnly = true;
            this._comboBoxAuthentication.TextBoxArea.TabIndex = 0;
            this._comboBoxAuthentication.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            this._comboBoxAuthentication.SelectedValueChanged += new System.EventHandler(this._ComboAuthentication_SelectedValueChanged);
            // 
            // _textBoxNotes
            // 
            this.GBL_CenterPanel.SetConstraints(this._textBoxNotes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._textBoxNotes.DropDownButton = null;
            this._textBoxNotes.Location = new System.Drawing.Point(197, 175);
            this.GBL_CenterPanel.SetMinimumSize(this._textBoxNotes, new System.Drawing.Size(215, 48));
            this._textBoxNotes.Name = "_textBoxNotes";
            this.GBL_CenterPanel.SetPreferredSize(this._textBoxNotes, new System.Drawing.Size(215, 48));
            this._textBoxNotes.Size = new System.Drawing.Size(229, 48);
            this._textBoxNotes.TabIndex = 10;
            this._textBoxNotes.TabStop = true;
            this._textBoxNotes.TextBoxArea.AcceptsReturn = true;
            this._textBoxNotes.TextBoxArea.MaxLength = 256;
            this._textBoxNotes.TextBoxArea.Multiline = true;
            this._textBoxNotes.TextBoxArea.Name = "";
            this._textBoxNotes.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._textBoxNotes.TextBoxArea.TabIndex = 0;
            this._textBoxNotes.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            // 
            // _textBoxAddress
            // 
            this.GBL_CenterPanel.SetConstraints(this._textBoxAddress, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
            this._textBoxAddress.DropDownButton = null;
            this._textBoxAddress.Location = new System.Drawing.Point(197, 83);
            this.GBL_CenterPanel.SetMinimumSize(this._textBoxAddress, new System.Drawing.Size(215, 20));
            this._textBoxAddress.Name = "_textBoxAddress";
            this.GBL_CenterPanel.SetPreferredSize(this._textBoxAddress, new System.Drawing.Size(215, 20));
            this._textBoxAddress.Size = new System.Drawing.Size(229, 20);
            this._textBoxAddress.TabIndex = 4;
            this._textBoxAddress.TabStop = true;
            this._textBoxAddress.TextBoxArea.MaxLength = 17;
            this._textBoxAddress.TextBoxArea.Name = "";
            this._textBoxAddress.TextBoxArea.TabIndex = 0;
            this._textBoxAddress.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            // 
            // _textBoxName
            // 
            this.GBL_CenterPanel.SetConstraints(this._textBoxName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
            this._textBoxName.DropDownButton = null;
            this._textBoxName.Location = new System.Drawing.Point(197, 54);
            this.GBL_CenterPanel.SetMinimumSize(this._textBoxName, new System.Drawing.Size(215, 20));
            this._textBoxName.Name = "_textBoxName";
            this.GBL_CenterPanel.SetPreferredSize(this._textBoxName, new System.Drawing.Size(215, 20));
            this._textBoxName.Size = new System.Drawing.Size(229, 20);
            this._textBoxName.TabIndex = 2;
            this._textBoxName.TabStop = true;
            this._textBoxName.TextBoxArea.Name = "";
            this._textBoxName.TextBoxArea.TabIndex = 0;
            this._textBoxName.UIStyle = Xceed.UI.UIStyle.VisualStudio2005;
            // 
            // _labelNotes
            // 
            this._labelNotes.AutoSize = true;
            this.GBL_CenterPanel.SetConstraints(this._labelNotes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this._labelNotes.Location = new System.Drawing.Point(20, 175);
            this._labelNotes.Name = "_labelNotes";
            this._labelNotes.Size = new System.Drawing.Size(38, 13);
            this._labelNotes.TabIndex = 10;
            this._labelNotes.Text = "Notes:";
            // 
            // _checkBoxAddress
            // 
            this._checkBoxAddress.Checked = false;
            this._checkBoxAddress.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.GBL_CenterPanel.SetConstraints(this._checkBoxAddress, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 5), 0, 0, false));
            this._checkBoxAddress.HGap = 6;
            this._checkBoxAddress.Location = new System.Drawing.Point(25, 83);
            this._checkBoxAddress.Name = "_checkBoxAddress";
            this._checkBoxAddress.PreferredSize = new System.Drawing.Size(120, 24);
            this._checkBoxAddress.Size = new System.Drawing.Size(120, 24);
            this._checkBoxAddress.TabIndex = 3;
            this._checkBoxAddress.Text = "MAC Address:";
            this._checkBoxAddress.CheckedChanged += new System.EventHandler(this._CheckBoxMAC_CheckedChanged);
            // 
            // _checkBoxName
            // 
            this._checkBoxName.Checked = false;
            this._checkBoxName.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.GBL_CenterPanel.SetConstraints(this._checkBoxName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 5), 0, 0, false));
            this._checkBoxName.HGap = 6;
            this._checkBoxName.Location = new System.Drawing.Point(25, 54);
            this._checkBoxName.Name = "_checkBoxName";
            this._checkBoxName.PreferredSize = new System.Drawing.Size(120, 24);
            this._checkBoxName.Size = new System.Drawing.Size(120, 24);
            this._checkBoxName.TabIndex = 1;
            this._checkBoxName.Text = "Network Name:";
            this._checkBoxName.CheckedChanged += new System.EventHandler(this._CheckBoxNetwork_CheckedChanged);
            // 
            // _labelTop
            // 
            this._labelTop.AutoSize = true;
            this.GBL_CenterPanel.SetConstraints(this._labelTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this._labelTop.Location = new System.Drawing.Point(10, 31);
            this._labelTop.Name = "_labelTop";
            this._labelTop.Size = new System.Drawing.Size(295, 13);
            this._labelTop.TabIndex = 0;
            this._labelTop.Text = "Approved WiFi network must match the following parameters:";
            // 
            // GBL_CenterPanel
            // 
            this.GBL_CenterPanel.ContainerControl = this._centerPanel;
            this.GBL_CenterPanel.HorzFarMargin = 20;
            // 
            // GBL_ButtonsPanel
            // 
            this.GBL_ButtonsPanel.ContainerControl = this._buttonsPanel;
            this.GBL_ButtonsPanel.HorzFarMargin = 10;
            this.GBL_ButtonsPanel.HorzNearMargin = 10;
            // 
            // WiFiNetworkProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.ClientSize = new System.Drawing.Size(447, 287);
            this.Controls.Add(this._centerPanel);
            this.Controls.Add(this._buttonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(424, 312);
            this.Name = "WiFiNetworkProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WiFi Network Properties";
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
            this._buttonsPanel.ResumeLayout(false);
            this._centerPanel.ResumeLayout(false);
            this._centerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEncryption.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEncryption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxAuthentication.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxAuthentication)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxNotes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).EndInit();
            this.ResumeLayout(false);

        }

       
        /// <summary>
        /// Unchecking authentication leaves the data encryption box checked but disabled. On save,
        /// that box's state is ignored, because encryption is stored only together with
        /// authentication.
        /// </summary>
        private void _checkBoxAuth_CheckedChanged(object sender, EventArgs e)
        {
            // The data encryption box can be used only while authentication is checked.
            _comboBoxAuthentication.Enabled = _checkBoxAuth.Checked ;
            _checkBoxDataEnc.Enabled = _checkBoxAuth.Checked;
            _EnableEncryptionCombo();
        }

        /// <summary>
        /// Only the combo's enabled state changes here. The chosen encryption is read when the
        /// member is saved.
        /// </summary>
        private void _checkBoxDataEnc_CheckedChanged(object sender, EventArgs e)
        {
            _EnableEncryptionCombo();
        }

        /// <summary>
        /// Recomputed from both boxes on every call, so the order in which its three callers run
        /// does not change the result.
        /// </summary>
        private void _EnableEncryptionCombo()
        {
            // Requires Enabled as well as Checked. Unchecking authentication disables the data
            // encryption box, which turns this combo off even while that box stays checked.
            _comboBoxEncryption.Enabled = _checkBoxDataEnc.Checked && _checkBoxDataEnc.Enabled;
        }
        #endregion



    }
}
