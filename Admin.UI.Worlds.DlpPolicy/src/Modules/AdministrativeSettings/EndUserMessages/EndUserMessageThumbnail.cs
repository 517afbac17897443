/*
 * A WinForms tile that shows one end-user message layout: an icon, a title, the message
 * description, and Edit and Preview links. The constructor shows the message text and icon right
 * away. The title and the localized link and no-message strings appear only after Localize runs,
 * which also stores the ResourceManager that Update and the editor reuse. Edit opens a modal
 * editor on a clone of the layout, writes an accepted change into the shared layout bag, commits
 * it through the policy manager, and restores the old values if the commit is aborted. Update
 * swaps in a new bag and re-runs Localize on the UI thread.
 */
using System;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;

    using Caltavex.Common.Messaging;
    using Caltavex.Common.Policy;
    using Caltavex.UI.Common.Messaging;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Resources;

    using Syncfusion.Windows.Forms.Tools;

    public partial class EndUserMessageThumbnail : UserControl, IProvideLayoutInformation
    {
        /// <summary>
        /// Height reported through IProvideLayoutInformation, whether or not a message is shown;
        /// the designer itself sizes the control 450x67.
        /// </summary>
        private const int THUMBNAIL_VERTICAL_SIZE_WITH_MESSAGE = 67;

        private const int THUMBNAIL_HORIZONTAL_SIZE = 400;

        /// <summary>
        /// Resource keys are built by joining a prefix and a suffix. For example,
        /// CONTROL_STRING_PREFIX + EDIT gives
        /// "AdministrativeSettings_EndUserMessageThumbnail_Edit".
        /// </summary>
        private static class Strings
        {
            public const string CONTROL_STRING_PREFIX = "AdministrativeSettings_EndUserMessageThumbnail_";

            public const string PREVIEW = "Preview";

            public const string NO_MESSAGE = "NoMessage";

            public const string EDIT = "Edit";

            /// <summary>
            /// Followed by thumbnailKey_ to form the title key; the list's title is passed along
            /// with it.
            /// </summary>
            public const string TITLE_FORMAT = "TitleFormat_";

            /// <summary>
            /// Used on its own, without CONTROL_STRING_PREFIX, as the extra parameter for the three
            /// oversize errors.
            /// </summary>
            public const string SYNC_ERROR_PARAMETER = "EUMThumbnail_SyncErrorParameter";
        }
         
        /// <summary>
        /// Raised with a null sender and null args, both after a successful commit and after a
        /// rolled-back one.
        /// </summary>
        public event EventHandler OnThumbnailChanged;

        #region members

        /// <summary>
        /// Used only to pick the icon, together with listKey_ and thumbnailKey_.
        /// </summary>
        private MessageCenterLayoutTypes type_;

        private IPolicyManager policyManager_;

        // the list key that will point to the list of 
        // local string keys in the resource
        private readonly string listKey_;

        // the loclal resource key that will point to the specific calling list
        private readonly string thumbnailKey_;

        /// <summary>
        /// Stays null until Localize runs; Update and the Edit dialog both pass it on.
        /// </summary>
        private ResourceManager resourceManager_ = null;

        /// <summary>
        /// Edit changes this bag's Layout and DefItem in place rather than replacing the bag;
        /// Update replaces the whole bag.
        /// </summary>
        private MessageLayoutBag layoutBag_;

        private EndUserMessagesComponentsDataSource componentsDataSource_;

        private readonly IMessagePreviewer previewer_;

        /// <summary>
        /// Null until Localize sets it.
        /// </summary>
        private string noMessageLocalizedString_;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Builds only the designer controls; no collaborator fields are set.
        /// </summary>
        public EndUserMessageThumbnail()
        {
            InitializeComponent();
        }

        public EndUserMessageThumbnail(
            MessageCenterLayoutTypes type,
            string listKey,
            string thumbnailKey,
            MessageLayoutBag layout,
            IPolicyManager policyManager,
            EndUserMessagesComponentsDataSource componentsDataSource,
            IMessagePreviewer previewer)
        {
            this.type_           = type;
            this.listKey_        = listKey;
            this.thumbnailKey_   = thumbnailKey;
            layoutBag_           = layout;
            this.policyManager_  = policyManager;
            this.componentsDataSource_ = componentsDataSource;
            this.previewer_      = previewer;
            
            // Must run before the lines below, since Message, LnkPreviewEnabled and TitleImage
            // write to controls created here.
            InitializeComponent();

            // set the thumbnail text and title if necessary.
            // the title and the no message button will be filled only when the 
            // localization resources are provided by calling Localize
            if (layoutBag_.Layout.ShowMessage)
            {
                Message = layoutBag_.Layout.GetTemplate().Description;
            }
            else
            {
                // The message label keeps its designer text until Localize fills in the no-message
                // string.
                LnkPreviewEnabled = false;
            }

            this.TitleImage = this.GetImage_();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets fonts and link texts, then the title. With thumbnailKey "A" and listKey "B", the
        /// title comes from key "...TitleFormat_A", with the string for
        /// "EndUserMessagesList_Title_B" passed as its argument. Then it refreshes the message and
        /// the Preview link from the current bag.
        /// </summary>
        public void Localize(ResourceManager mgr)
        {
            Font = LocalizationUtils.NormalFont;

            lblDescription.Font = LocalizationUtils.LargeFont;

            this.noMessageLocalizedString_ = LocalizationUtils.GetString(mgr, Strings.CONTROL_STRING_PREFIX + Strings.NO_MESSAGE);
            this.lnkEdit.Text = LocalizationUtils.GetString(mgr, Strings.CONTROL_STRING_PREFIX + Strings.EDIT);
            this.lnkPreview.Text = LocalizationUtils.GetString(mgr, Strings.CONTROL_STRING_PREFIX + Strings.PREVIEW);

            this.Title = LocalizationUtils.GetString(mgr, Strings.CONTROL_STRING_PREFIX + Strings.TITLE_FORMAT + thumbnailKey_, LocalizationUtils.GetString(mgr, string.Format("EndUserMessagesList_Title_{0}", listKey_)));

            // set the thumbnail text and title if necessary.
            if (this.layoutBag_.Layout.ShowMessage)
            {
                Message = this.layoutBag_.Layout.GetTemplate().Description;
                this.LnkPreviewEnabled = true;
            }
            else
            {
                Message = this.NoMessageLocalizedString;
                this.LnkPreviewEnabled = false;
            }
            // Stored last, so that Update can later call Localize again with the same manager.
            resourceManager_ = mgr;
        }

        /// <summary>
        /// Matches Update's signature, so BeginInvoke can re-enter Update on the UI thread.
        /// </summary>
        private delegate void ThumbnailUpdateDelegate(MessageLayoutBag layout);

        /// <summary>
        /// Stores the bag first. Off the UI thread, it queues itself asynchronously and returns at
        /// once. On the UI thread, it re-runs Localize to redraw all text from the new layout.
        /// </summary>
        public void Update(MessageLayoutBag layout)
        {
            layoutBag_ = layout;

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ThumbnailUpdateDelegate(this.Update), new object[] { layout });
                return;
            }

            this.Localize(resourceManager_);
        }

        #endregion

        #region Properties

        public string NoMessageLocalizedString
        {
            get
            {
                return noMessageLocalizedString_;
            }
            set
            {
                noMessageLocalizedString_ = value;
            }
        }

        public Image TitleImage
        {
            get
            {
                return pictAction.Image;
            }
            set
            {
                pictAction.Image = value;
            }
        }

        public string Title
        {
            get
            {
                return lblDescription.Text;
            }
            set
            {
                lblDescription.Text = value;
            }
        }

        public string Message
        {
            get
            {
                return lblMessage.Text;
            }
            set
            {
                lblMessage.Text = value;
            }

        }

        public bool LnkPreviewEnabled 
        {
            get
            {
                return lnkPreview.Enabled;
            }
            set
            {
                lnkPreview.Enabled = value;
            }        
        }
         
        public string ThumbnailKey
        {
            get
            {
                return this.thumbnailKey_;
            }
        }
         
        public IPolicyManager PolicyManager
        {
            get
            {
                return policyManager_;
            }
            set
            {
                policyManager_ = value;
            }
        }
         
        #endregion

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Minimum and preferred sizes are the same fixed 400x67.
        /// </summary>
        Size IProvideLayoutInformation.MinimumSize
        {
            get
            {
                return new Size(THUMBNAIL_HORIZONTAL_SIZE, THUMBNAIL_VERTICAL_SIZE_WITH_MESSAGE);
            }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get
            {
                return new Size(THUMBNAIL_HORIZONTAL_SIZE, THUMBNAIL_VERTICAL_SIZE_WITH_MESSAGE);
            }
        }

        #endregion

        #region Handlers

        private void EndUserMessageThumbnail_PreviewClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Previews the bag's current layout, owned by the containing form.
            this.previewer_.PreviewLayout(this.layoutBag_.Layout, this.ParentForm);
        }

        /// <summary>
        /// Cancel or an unchanged layout returns with no commit and no event. Otherwise the new
        /// layout goes into the bag and DefItem and is committed; if the commit throws
        /// SOperationAbortedException, the old values are put back.
        /// </summary>
        private void EndUserMessageThumbnail_EditClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // clone the layout - to allow rollback of controling message center
            MessageCenterLayout originalLayout =
                MessageCenterLayoutUtils.CloneLayout(layoutBag_.Layout);

            // The editor works on the clone, so edits in the dialog leave the bag untouched until
            // they are accepted and compared below.
            using (GlobalEndUserMessageEditorFrm endUserMessageEditor = new GlobalEndUserMessageEditorFrm(this.thumbnailKey_,
                originalLayout, componentsDataSource_, this.previewer_))
            {
                endUserMessageEditor.Localize(resourceManager_);

                if (endUserMessageEditor.ShowDialog() != DialogResult.OK // User doesn't OK the dialog, or nothing changed at all
                    || endUserMessageEditor.MessageLayout.Equals(layoutBag_.Layout))
                {
                    return;
                }

                // Keeps the old Layout and DefItem references so that a failed commit can restore
                // them.
                MessageLayoutBag oldBag = new MessageLayoutBag(this.layoutBag_.Layout, this.layoutBag_.DefItem);

                // otherwise if the OK button pressed AND something changed - update the layout
                layoutBag_.Layout = endUserMessageEditor.MessageLayout;
                // Writes the new layout into DefItem before it is committed.
                layoutBag_.UpdateDefItem();

                // and bind it to the cloned policy
                try
                {
                    //sync the model message center with the the cloned policy                    
                    this.layoutBag_.DefItem = this.PolicyManager.CommitItemTree(this.layoutBag_.DefItem, false, true);
                }
                catch (SOperationAbortedException soae)
                {
                    // Rolls back both references before writing the old layout back into DefItem.
                    layoutBag_.Layout = oldBag.Layout;
                    layoutBag_.DefItem = oldBag.DefItem;
                    // UpdateDefItem wrote the new layout into that same DefItem, so it is written
                    // back from the old layout.
                    layoutBag_.UpdateDefItem();

                    // These three size and length errors get the extra SYNC_ERROR_PARAMETER text;
                    // every other error is shown as is.
                    if (soae.Error == Errors.MessageLayoutIconFileTooBig
                        || soae.Error == Errors.MessageLayoutIconArraryTooBig
                        || soae.Error == Errors.MessageLayoutCustomMessageTooLong)
                    {
                        MessageBoxUtils.ShowError(resourceManager_, soae, LocalizationUtils.GetString(
                            resourceManager_, Strings.SYNC_ERROR_PARAMETER));
                    }
                    else
                    {
                        MessageBoxUtils.ShowError(resourceManager_, soae);
                    }

                    // Fired even after a rollback, so listeners still refresh.
                    FireOnThumbnailChanged_();

                    return;
                }
                
            }
            //fill the message - with the edited one
            if (!layoutBag_.Layout.ShowMessage)
            {
                // Uses the same branch as Localize, so the tile shows the committed layout.
                Message = NoMessageLocalizedString;
                LnkPreviewEnabled = false;
            }
            else
            {
                Message = layoutBag_.Layout.GetTemplate().Description;
                LnkPreviewEnabled = true;
            }

            FireOnThumbnailChanged_();
        }

        /// <summary>
        /// Builds the branding key from type_, listKey_ and thumbnailKey_ and decodes the returned
        /// bytes. Image.FromStream needs its stream to stay open for the image's lifetime, so the
        /// MemoryStream is not disposed here.
        /// </summary>
        private Image GetImage_()
        {
            string imageKeyString = EndUserMessageEditorUtils.GetImageString(type_, listKey_, thumbnailKey_);

            return Image.FromStream(new MemoryStream(BrandingUtils.GetImage(imageKeyString)));
        }

        private void FireOnThumbnailChanged_()
        {
            // The null check skips the call when there are no subscribers.
            if (OnThumbnailChanged != null)
            {
                OnThumbnailChanged(null, null);
            }
        }

        #endregion

    }
}
