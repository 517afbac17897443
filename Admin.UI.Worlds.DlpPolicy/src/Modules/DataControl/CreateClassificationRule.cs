/*
 * Runs a small modal dialog where the user picks which kind of classification rule to create, then
 * maps that choice to the editor form to open next. Callers construct the form and must call Init
 * with a resource manager before showing it. Init uses a licensing feature check to decide which
 * radio buttons are enabled and which is checked first, localizes the texts, fills the
 * file-property combo and sizes its drop-down. Each radio button's CheckedChanged handler records
 * the choice in _currentSelection. After the dialog closes, GetNewPredicateForm turns that
 * selection, plus the combo index for file properties, into a form type, optional extra data and a
 * help topic.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.Common;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public partial class CreateClassificationRule : Form
    {
        /// <summary>
        /// Only Keywords, FileType, FileProps, Pattern and FingerPrints are ever assigned to
        /// _currentSelection by this dialog's handlers.
        /// </summary>
        public enum PredicateFormGroups { Keywords, DataOrigin, FileType, FileProps, Database, SingleItem, Pattern, FingerPrints }

        /// <summary>
        /// GetNewPredicateForm casts the combo's SelectedIndex to this enum, so the member order
        /// must match the order of items added in Localize. For example, index 2 maps to Title and
        /// yields "FileTitle". Reordering either list without the other sends the user to the wrong
        /// rule.
        /// </summary>
        public enum FilePropOption { Name, Size, Title, Subject, Author, Company, Template, Any }

        public enum DataOrigOption { OrigApp, OrigWeb, OrigUSer }

        #region Localized Strings Constants

        /// <summary>
        /// These are resource keys passed to LocalizationUtils.GetString, not the displayed text,
        /// including OK and CANCEL.
        /// </summary>
        private abstract class Strings
        {
            public const string OK                         = "OK";
            public const string CANCEL                     = "Cancel";
            public const string WINDOW_TITLE               = "CCR_CREATE_CLASSIFICATION_RULE";

            public const string DESCRIPTION                = "CCR_CREATE_CLASSIFICATION_DESCRIPTION";

            public const string KEYWORD                    = "CCR_KEYWORD";
            public const string PATTERN                    = "CCR_PATTERN";
            public const string FILE_TYPE                  = "CCR_FILE_TYPE";
            public const string FILE_PROPS                 = "CCR_FILE_PROPS";
            public const string DATA_ORIGIN                = "CCR_DATA_ORIGIN";
            public const string SINGLE_ITEM_MATCH          = "CCR_SINGLE_ITEM_MATCHING";
            public const string DB_MATCHING                = "CCR_DB_MATCHING";
            public const string FINGERPRINTS               = "CCR_DATA_FINGERPRINTS";

            public const string DATA_ORIG_APP               = "CCR_DATA_ORIG_APP";
            public const string DATA_ORIG_WEB               = "CCR_DATA_ORIG_WEB";
            public const string DATA_ORIG_USER              = "CCR_DATA_ORIG_USER";               

            public const string FILE_PROP_Name              = "CCR_FILE_PROP_Name";
            public const string FILE_PROP_Size              = "CCR_FILE_PROP_Size";
            public const string FILE_PROP_CreationTime      = "CCR_FILE_PROP_CreationTime";
            public const string FILE_PROP_Modificationtime  = "CCR_FILE_PROP_Modificationtime";
            public const string FILE_PROP_AccessTime        = "CCR_FILE_PROP_AccessTime";
            public const string FILE_PROP_Title             = "CCR_FILE_PROP_Title";
            public const string FILE_PROP_Subject           = "CCR_FILE_PROP_Subject";
            public const string FILE_PROP_Author            = "CCR_FILE_PROP_Author";
            public const string FILE_PROP_Company           = "CCR_FILE_PROP_Company";
            public const string FILE_PROP_Template          = "CCR_FILE_PROP_Template";
            public const string FILE_PROP_Any	            = "CCR_FILE_PROP_Any";
        }

        #endregion
        private const int   _EXTRA_HEIGHT = 5;   // To Avoid the missing 5 pixels at the bottom.

        /// <summary>
        /// Set only by Init; Localize reads it, so Init must run before any localization.
        /// </summary>
        private ResourceManager _resourceManager;

        /// <summary>
        /// Holds the enum's first member, Keywords, until a handler runs. It changes only when a
        /// radio button becomes checked, because every handler ignores the unchecked event.
        /// </summary>
        private PredicateFormGroups _currentSelection;

        /// <summary>
        /// Filled lazily and cached by _GetLicensingInfo.
        /// </summary>
        private ILicensingInfo _licensingInfo;

        #region Initialization

        public CreateClassificationRule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mandatory INIT. Must be called after construction.
        /// </summary>
        public void Init(ResourceManager rm)
        {
            _resourceManager = rm;

            // Setting Checked here raises the radio's CheckedChanged handler, which sets
            // _currentSelection. The default choice is therefore recorded even if the user clicks
            // nothing. Without the feature, Keywords, Pattern and fingerprint rules cannot be
            // chosen, and File Type becomes the default.
            if (_GetLicensingInfo().IsFeatureEnabled(ApplicationFeatures.DLP_ENHANCE_7_2.ToString()))
            {
                _radioKeywords.Checked = true;
                
            }
            else
            {
                _radioKeywords.Enabled = _radioPattern.Enabled = _rbDataFingerPrint.Enabled = false;
                _radioFileType.Checked = true;
            }

            
            // Must run before _AdjustLayoutComboBox, because the drop-down height is computed from
            // the item count that Localize fills. Each call to Localize appends the eight combo
            // items again.
            Localize();

            _AdjustLayoutComboBox(_comboFileProps);
            
            _buttonHelp.HelpTopic = HelpTopics.PolicyWorld.Classification.ClassificationRuleEditor;
        }

        /// <summary>
        /// Localizes the GUI.
        /// </summary>
        public void Localize()
        {
            // Atrributes
            Font = LocalizationUtils.NormalFont;

            // Strings
            Text                         = LocalizationUtils.GetString(_resourceManager, Strings.WINDOW_TITLE);
            _labelDescription.Text      = LocalizationUtils.GetString(_resourceManager, Strings.DESCRIPTION);

            _buttonOK.Text               = LocalizationUtils.GetString(_resourceManager, Strings.OK);
            _buttonCancel.Text           = LocalizationUtils.GetString(_resourceManager, Strings.CANCEL);


            _radioKeywords.Text          = LocalizationUtils.GetString(_resourceManager, Strings.KEYWORD);
            _radioPattern.Text           = LocalizationUtils.GetString(_resourceManager, Strings.PATTERN);
            _radioFileProps.Text         = LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROPS);
            _radioFileType.Text          = LocalizationUtils.GetString(_resourceManager, Strings.FILE_TYPE);
            _rbDataFingerPrint.Text = LocalizationUtils.GetString(_resourceManager, Strings.FINGERPRINTS);

            // Items are added in FilePropOption order: Name, Size, Title, Subject, Author,
            // Company, Template, Any. The time-related keys in Strings are not added.
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Name));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Size));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Title));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Subject));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Author));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Company));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Template));
            _comboFileProps.Items.Add(LocalizationUtils.GetString(_resourceManager, Strings.FILE_PROP_Any));            
        }
    
        #endregion

        #region Event Handlers

        /// <summary>
        /// A radio button raises CheckedChanged both when it is checked and when it is unchecked,
        /// so each handler acts only on the checked case.
        /// </summary>
        private void _radioKeywords_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioKeywords.Checked)
            {
                _currentSelection = PredicateFormGroups.Keywords;
            }
        }

        private void _radioFileType_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioFileType.Checked)
            {
                _currentSelection = PredicateFormGroups.FileType;
            }
        }

        /// <summary>
        /// The combo starts disabled from the designer and is enabled only while this radio button
        /// is checked.
        /// </summary>
        private void _radioFileProps_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioFileProps.Checked)
            {
                _currentSelection = PredicateFormGroups.FileProps;
                _comboFileProps.Enabled = true;
            }
            else
            {
                _comboFileProps.Enabled = false;
            }
        }
        
        private void _radioPattern_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioPattern.Checked)
            {
                _currentSelection = PredicateFormGroups.Pattern;
            }
        }

        private void _rbDataFingerPrint_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbDataFingerPrint.Checked)
            {
                _currentSelection = PredicateFormGroups.FingerPrints;
            }
        }
                                      
        #endregion

        /// <summary>
        /// The drop-down is made as wide as the text area plus the button, so the list lines up
        /// with the combo, and its first child is widened to match. Its height fits every item plus
        /// the extra margin. For example, eight items with an item height of 13 give 8 * 13 + 5 =
        /// 109 pixels.
        /// </summary>
        private void _AdjustLayoutComboBox(LayoutComboBox comboBox)
        {
            // Width
            comboBox.DropDownControl.Width = comboBox.TextBoxArea.Width + comboBox.DropDownButton.Width;
            comboBox.DropDownControl.Controls[0].Width = comboBox.DropDownControl.Width;

            // Height
            comboBox.DropDownControl.Height = comboBox.Items.Count * comboBox.ItemHeight + _EXTRA_HEIGHT;
        }

        /// <summary>
        /// The first call resolves the service registry named "commonServiceRegistry" and asks it
        /// for the licensing service. The result is cached so later calls reuse it.
        /// </summary>
        private ILicensingInfo _GetLicensingInfo()
        {
            if (_licensingInfo == null)
            {
                Caltavex.Utils.Services.IServiceRegistry sr = Caltavex.Utils.DependencyInjection.DIUtils.GetComponent<Caltavex.Utils.Services.IServiceRegistry>("commonServiceRegistry");
                _licensingInfo = sr.GetService<ILicensingInfo>();
            }

            return _licensingInfo;
        }

        #region Operations

        /// <summary>
        /// Returns its results through out parameters. They start as null, null and an empty help
        /// topic, and any selection or index not matched below leaves them that way, so callers
        /// should check formType for null.
        /// </summary>
        public void GetNewPredicateForm(out Type formType, out Object additionalData, out string helpTopic)
        {
            formType = null;
            additionalData = null;
            helpTopic = String.Empty;

            switch (_currentSelection)
            {
                case PredicateFormGroups.Keywords:
                    formType = typeof(KeywordRule);
                    helpTopic = HelpTopics.PolicyWorld.Classification.KeywordRuleEditor;
                    break;

                case PredicateFormGroups.FileProps:
                    // If the combo has no selection (index -1) or an index outside 0 to 7, no case
                    // matches and formType stays null. The Load handler selects index 0, so Name
                    // is the usual starting point.
                    switch ((FilePropOption)_comboFileProps.SelectedIndex)
                    {
                        case FilePropOption.Name:
                            formType = typeof(FilePropertiesTextRule);
                            // For FilePropertiesTextRule the extra data is a property-name string
                            // that tells the shared text-rule form which file property it edits.
                            // Size uses its own form and passes no data.
                            additionalData = "DataLocation";
                            helpTopic = HelpTopics.PolicyWorld.Classification.FileNameRuleEditor;
                            break;
                        case FilePropOption.Size:
                            formType = typeof(FilePropertiesSizeRule);
                            helpTopic = HelpTopics.PolicyWorld.Classification.FileSizeRuleEditor;
                            break;
                        case FilePropOption.Title:
                            formType = typeof(FilePropertiesTextRule);
                            additionalData = "FileTitle";
                            helpTopic = HelpTopics.PolicyWorld.Classification.FileTitleRuleEditor;
                            break;
                        case FilePropOption.Subject:
                            formType = typeof(FilePropertiesTextRule);
                            additionalData = "FileSubject";
                            helpTopic = HelpTopics.PolicyWorld.Classification.FileSubjectRuleEditor;
                            break;
                        case FilePropOption.Author:
                            formType = typeof(FilePropertiesTextRule);
                            additionalData = "AuthorUserName";
                            helpTopic = HelpTopics.PolicyWorld.Classification.FileAuthorRuleEditor;
                            break;
                        case FilePropOption.Company:
                            formType = typeof(FilePropertiesTextRule);
                            additionalData = "FileCompany";
                            helpTopic = HelpTopics.PolicyWorld.Classification.FileCompanyRuleEditor;
                            break;
                        case FilePropOption.Template:
                            formType = typeof(FilePropertiesTextRule);
                            additionalData = "FileTemplate";
                            helpTopic = HelpTopics.PolicyWorld.Classification.TemplateRuleEditor;
                            break;
                        case FilePropOption.Any:
                            formType = typeof(FilePropertiesTextRule);
                            additionalData = "AllFileProperties";
                            helpTopic = HelpTopics.PolicyWorld.Classification.AllFilePropertiesRuleEditor;
                            break;
                    }

                    break;

                case PredicateFormGroups.FileType:
                    formType = typeof(FileTypesRule);
                    helpTopic = HelpTopics.PolicyWorld.Classification.FileTypeSelection;
                    break;

                case PredicateFormGroups.Pattern:
                    formType = typeof(PatternModifier);
                    helpTopic = HelpTopics.PolicyWorld.Classification.PatternRuleEditor;
                    break;

                case PredicateFormGroups.FingerPrints:
                    formType = typeof(DataFingerPrintsClassificationRule);
                    helpTopic = HelpTopics.PolicyWorld.Classification.FingerprintRuleEditor;
                    break;
            }

        }       

        #endregion

        /// <summary>
        /// The check looks for a lowercase "time" in the shown text and is case-sensitive.
        /// Resetting SelectedItem raises this event again, which does nothing more as long as the
        /// first item's text does not contain "time".
        /// </summary>
        private void _comboFileProps_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_comboFileProps.TextBoxArea.Text.Contains("time"))
            {
                MessageBoxUtils.ShowInformation(this, "This Option is Currently Not Supported", Text, MessageBoxButtons.OK);
                _comboFileProps.SelectedItem = _comboFileProps.Items[0];
            }
           
        }

        /// <summary>
        /// Runs when the form is first shown, after Init has filled the combo. Selecting index 0
        /// makes sure GetNewPredicateForm gets a valid file-property index. The height is then set
        /// to the grid-bag layout's preferred height so the form fits its content.
        /// </summary>
        private void CreateClassificationRule_Load(object sender, EventArgs e)
        {
            if (_comboFileProps.Items.Count > 0)
            {
                _comboFileProps.SelectedIndex = 0;
            }

            Height = GB_Form.PreferredLayoutSize().Height;
        }       
    }
}
