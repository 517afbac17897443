using System.Text;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls;
using Caltavex.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    /// <summary>
    /// Base for handlers that map a (primary key, secondary key) pair to an end-user message
    /// DefItem. The meaning of the keys is defined by each subclass.
    /// </summary>
    public abstract class MessagesHandler
    {
        #region Strings
        public abstract class Strings
        {
            public const string ChannelsProperties_MessageCustom = "ChannelsProperties_MessageCustom";
            public const string ChannelsProperties_MessageGlobal = "ChannelsProperties_MessageGlobal";
            public const string ChannelsProperties_MessageCustomNotShown = "ChannelsProperties_MessageCustomNotShown";
            public const string ChannelsProperties_MessageGlobalNotShown = "ChannelsProperties_MessageGlobalNotShown";
        }
        #endregion

        protected Caltavex.Common.Policy.DlpPolicy dlpPolicy_;
        protected IPolicyManager policyManager_;
        protected ResourceManager resourceManager_;
        protected EndUserMessagesComponentsDataSource endUserMessagesComponentDataSource_;
        protected LayoutComponentsSynchronizer synchronizer_;
        protected string messageCustomString_;
        protected string messageGlobalString_;
        protected string messageCustomNotShownString_;
        protected string messageGlobalNotShownString_;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="policy">The policy being edited.</param>
        /// <param name="manager">The policy manager with the policy opened.</param>
        /// <param name="resourceManager">The resource manager.</param>
        public MessagesHandler(Caltavex.Common.Policy.DlpPolicy policy, IPolicyManager manager, ResourceManager resourceManager)
        {
            this.dlpPolicy_ = policy;
            this.policyManager_ = manager;
            this.resourceManager_ = resourceManager;
            // The data source is created and loaded, and the synchronizer is built over it, all in
            // the base constructor. They are therefore ready before any subclass constructor body
            // runs.
            this.endUserMessagesComponentDataSource_ = new EndUserMessagesComponentsDataSource(this.policyManager_);
            this.synchronizer_ = new LayoutComponentsSynchronizer(endUserMessagesComponentDataSource_);
            this.endUserMessagesComponentDataSource_.LoadData();

            // This runs in the base constructor, so all four status strings are set before a
            // subclass builds its own tables.
            this.Localize_();
        }

        /// <summary>
        /// Returns all the strings that needed to be created for this
        /// mesage handler. May be useful when the original string 
        /// refrences a table (such as: "(number of messages) messages")
        /// </summary>
        /// <returns></returns>
        public string[] GetAllStrings()
        {
            // The order is custom, global, custom-not-shown, global-not-shown. Callers that index
            // the result depend on this order.
            return new string[] { 
                this.messageCustomString_ ,
                this.messageGlobalString_,
                this.messageCustomNotShownString_,
                this.messageGlobalNotShownString_};
        }

        #region Localize

        /// <summary>
        /// The constants in Strings are resource names, not display text.
        /// </summary>
        private void Localize_()
        {
            this.messageCustomString_ =
                LocalizationUtils.GetString(resourceManager_, Strings.ChannelsProperties_MessageCustom);

            this.messageGlobalString_ =
                LocalizationUtils.GetString(resourceManager_, Strings.ChannelsProperties_MessageGlobal);

            this.messageCustomNotShownString_ =
                LocalizationUtils.GetString(resourceManager_, Strings.ChannelsProperties_MessageCustomNotShown);

            this.messageGlobalNotShownString_ =
                LocalizationUtils.GetString(resourceManager_, Strings.ChannelsProperties_MessageGlobalNotShown);
        }

        #endregion

        /// <summary>
        /// This method return the string to be shown in the preview list.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="secondaryKey">The secondary key.</param>
        /// <returns>The string to be shown in the preview list.</returns>
        public abstract string GetMessageShownString(object primaryKey, object secondaryKey);

        /// <summary>
        /// This method return the relevant endUserMessage.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="secondaryKey">The secondary key.</param>
        /// <returns>The EndUserMessageDefItem.</returns>
        public abstract DefItem GetEndUserMessage(object primaryKeye, object secondaryKey);

        /// <summary>
        /// This method opens the dialog to edit a given endUserMessage.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="secondaryKey">The secondary key.</param>
        public abstract void EditEndUserMessage(object primaryKey, object secondaryKey);

        /// <summary>
        /// Returns all the messages that may be needed to be saved.
        /// * This method returns an object, becuase the real functionallty
        /// may or may not be needed (and needs to be cast before use).
        /// </summary>
        /// <returns>The messages that needs to be saved.</returns>
        public abstract object GetAllMessages();
    }
}
