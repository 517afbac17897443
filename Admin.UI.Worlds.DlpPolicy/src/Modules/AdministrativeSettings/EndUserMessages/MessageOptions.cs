/*
 * Lets an administrator edit the assistance contact details shown to end users (explanation,
 * email, phone, web address) and choose whether they are shown at all. Localize stores the
 * resource manager and sets label texts and icons. Init parses the stored assistance info from the
 * data source into assistanceInfo_ and fills the text boxes. Save copies the text back, validates
 * it, writes the flag and serialized info into the data source and then persists it. Init must run
 * before Save, because Save writes into assistanceInfo_; Localize must run before TabName or any
 * warning, because they read resourceManager_.
 */
using System;
using System.Windows.Forms;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Mail;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Messaging;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public partial class MessageOptions : UserControl, IEndUserMessagesTab,
                                          Caltavex.UI.Common.Controls.Basic.ITab
    {
        /// <summary>
        /// Localize passes each member to BrandingUtils.GetImage to select the icon for the
        /// matching picture box.
        /// </summary>
        private enum Images
        {
            ContactInfo,
            Email,
            Phone,
            Web
        }

        /// <summary>
        /// Each member is a key looked up through LocalizationUtils.GetString against
        /// resourceManager_.
        /// </summary>
        private enum Strings
        {
            MessageOptionsTabName,
            Title,
            Description,
            Explanation,
            Email,
            Phone,
            Web,
            BadRecipientAddressesText,
            BadRecipientAddressesTitle,
            BadUrlText,
            BadUrlTitle,
            SyncErrorParameter
        }

        /// <summary>
        /// Read by Init and written by Save; set only by the constructor.
        /// </summary>
        private EndUserMessagesComponentsDataSource dataSource_;

        /// <summary>
        /// Null until Init parses it; Save writes edited text into it and then serializes it back
        /// to the data source.
        /// </summary>
        private Caltavex.UI.Common.Messaging.AssistanceInfo assistanceInfo_;

        /// <summary>
        /// Null until Localize runs; TabName and every message box text depend on it.
        /// </summary>
        private System.Resources.ResourceManager resourceManager_;

        /// <summary>
        /// Only stores the data source; no data is read until Init is called.
        /// </summary>
        public MessageOptions( EndUserMessagesComponentsDataSource dataSource )
        {
            dataSource_ = dataSource;

            InitializeComponent();
        }

        #region ITab Members <ITab implementation>

        /// <summary>
        /// The name is resolved through resourceManager_ on each call, so the value reflects
        /// whichever manager Localize last stored.
        /// </summary>
        public string TabName
        {
            get
            {
                return LocalizationUtils.GetString<Strings>( 
                    resourceManager_, Strings.MessageOptionsTabName );
            }
        }

        public Control TabObject
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IEndUserMessagesTab Members <IEndUserMessagesTab implementation>

        public string HelpTopic
        {
            get { return Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.HelpTopics.PolicyWorld.EndUserMessages.MessageOptionsTab; }
        }

        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages.MessageLayoutBag>> MessagesDictionary
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int TabControlIndex
        {
            get { return 6; }
        }

        public Caltavex.Common.Messaging.MessageCenterLayoutTypes Type
        {
            get { return Caltavex.Common.Messaging.MessageCenterLayoutTypes.MessageOptions; }
        }

        public void AddMessageLayout( DefItem item )
        {
        }

        /// <summary>
        /// The designer starts the check box as checked, so assigning false here raises
        /// CheckedChanged and disables the detail fields. Assigning true changes nothing, and they
        /// stay enabled.
        /// </summary>
        public void Init()
        {
            // use the current data on the data source
            assistanceInfo_ = AssistanceInfo.Parse( dataSource_[ MessageContextItems.AssistanceInfoControlId ] );

            cbxDescription_.Checked = dataSource_.ShowAssistanceInfo;

            textExplanation_.TextBoxArea.Text = assistanceInfo_.ExplanationText;
            textEmail_      .TextBoxArea.Text = assistanceInfo_.Email;
            textPhone_      .TextBoxArea.Text = assistanceInfo_.Phone;
            textWeb_        .TextBoxArea.Text = assistanceInfo_.Url;
        }

        /// <summary>
        /// Replaces the designer placeholder texts, such as "Title" and "Show custom info", and
        /// loads the four icons. The manager is kept for later lookups.
        /// </summary>
        public void Localize( System.Resources.ResourceManager mgr )
        {
            resourceManager_ = mgr;

            lblTitle_.Text =       LocalizationUtils.GetString<Strings>( resourceManager_, Strings.Title );
            cbxDescription_.Text = LocalizationUtils.GetString<Strings>( resourceManager_, Strings.Description );

            lblExplanation_.Text = LocalizationUtils.GetString<Strings>( resourceManager_, Strings.Explanation );
            lblEmail_.Text =       LocalizationUtils.GetString<Strings>( resourceManager_, Strings.Email );
            lblPhone_.Text =       LocalizationUtils.GetString<Strings>( resourceManager_, Strings.Phone );
            lblWeb_.Text =         LocalizationUtils.GetString<Strings>( resourceManager_, Strings.Web );

            picEmail_.Image = BrandingUtils.GetImage<Images>( Images.Email );
            picPhone_.Image = BrandingUtils.GetImage<Images>( Images.Phone );
            picWeb_  .Image = BrandingUtils.GetImage<Images>( Images.Web );
            picContactInfo_.Image = BrandingUtils.GetImage<Images>( Images.ContactInfo );
        }

        public void OnClick()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Update( Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages.MessageLayoutBag layout )
        {
        }

        /// <summary>
        /// Validation runs before anything is written, so a rejected email or URL leaves the data
        /// source untouched. After validation passes, the flag and XML are written to the data
        /// source before SaveData runs. If SaveData then fails, the data source object already
        /// holds the new values even though false is returned.
        /// </summary>
        public bool Save()
        {
            // updates the data into the properties
            UpdateAssistanceInfo_();

            if ( !ValidateAssistanceInfo_() )
            {
                return false;
            }

            // update the data also on the source data object
            dataSource_.ShowAssistanceInfo = cbxDescription_.Checked;

            // now update the data source
            dataSource_[ MessageContextItems.AssistanceInfoControlId ] = assistanceInfo_.ToXml();

            try
            {
                dataSource_.SaveData();
            }
            catch ( SOperationAbortedException e )
            {
                switch ( e.Error )
                {
                    // A wrong database password gets its own error message and does not pass the
                    // exception along.
                    case Caltavex.Utils.Exceptions.Errors.DatabasePasswordNotCorrect:
                        MessageBoxUtils.ShowError( resourceManager_, Errors.DatabasePasswordNotCorrect );
                        return false;

                    // These three connection-related errors share one message, which includes the
                    // exception and the SyncErrorParameter string.
                    case Errors.GeneralDatabaseConnectionFailure:
                    case Errors.ConnectionTimeout:
                    case Errors.CommunicatorServiceNotStarted:
                        MessageBoxUtils.ShowError( resourceManager_, e, LocalizationUtils.GetString<Strings>( resourceManager_, Strings.SyncErrorParameter ) );
                        return false;

                    // Any other error code is rethrown unchanged to the caller of Save.
                    default:
                        throw;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// The text is copied as typed, and empty boxes become empty strings in assistanceInfo_.
        /// </summary>
        private void UpdateAssistanceInfo_()
        {
            assistanceInfo_.ExplanationText = textExplanation_.TextBoxArea.Text;
            assistanceInfo_.Email = textEmail_.TextBoxArea.Text;
            assistanceInfo_.Phone = textPhone_.TextBoxArea.Text;
            assistanceInfo_.Url = textWeb_.TextBoxArea.Text;
        }

        /// <summary>
        /// An empty email or URL is accepted; a non-empty one must pass its check. The email is
        /// checked first, and only the first failure is reported. For example, with email "abc" and
        /// a bad URL, only the email warning appears (quoting "abc"), and the URL is never checked.
        /// </summary>
        private bool ValidateAssistanceInfo_()
        {
            if ( !string.IsNullOrEmpty( assistanceInfo_.Email ) && !MailUtils.ValidateEmailAddressStrict( assistanceInfo_.Email ) )
            {
                MessageBoxUtils.ShowWarning( LocalizationUtils.GetString<Strings>( resourceManager_, 
                                             Strings.BadRecipientAddressesText, 
                                             assistanceInfo_.Email ),
                                             LocalizationUtils.GetString<Strings>( resourceManager_, 
                                             Strings.BadRecipientAddressesTitle ) );
                return false;
            }
            if ( !string.IsNullOrEmpty( assistanceInfo_.Url ) && !LinkUtils.ValidateUrl( assistanceInfo_.Url ) )
            {
                MessageBoxUtils.ShowWarning( LocalizationUtils.GetString<Strings>( resourceManager_, Strings.BadUrlText, assistanceInfo_.Url ),
                                             LocalizationUtils.GetString<Strings>( resourceManager_, Strings.BadUrlTitle ) );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Toggles all four label and text box pairs together; the title, check box and icons stay
        /// enabled.
        /// </summary>
        private void cbxDescription__CheckedChanged( object sender, EventArgs e )
        {
            bool isChecked = cbxDescription_.Checked;

            lblExplanation_.Enabled = isChecked;
            textExplanation_.Enabled = isChecked;

            lblEmail_.Enabled = isChecked;
            textEmail_.Enabled = isChecked;
            lblPhone_.Enabled = isChecked;
            textPhone_.Enabled = isChecked;
            lblWeb_.Enabled = isChecked;
            textWeb_.Enabled = isChecked;
        }
    }
}
