/*
 * Provides the abstract WinForms base control for message template editors. Subclasses fill in
 * Init, Localize, UpdateLayout and AdjustHeight. They raise the validity and customize-components
 * events through the protected helpers. Layout callers read the size through
 * IProvideLayoutInformation, which is computed lazily from minimumSize_ when first needed.
 */
using System.Windows.Forms;
using System.Resources;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Common.Messaging;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using System.Drawing;

namespace Caltavex
{
    public abstract class MessageTemplateEditor : UserControl, IProvideLayoutInformation
    {
        #region Constructor
        protected MessageTemplateEditor():
            base()
        {}
        #endregion

        #region METHODS

        #region Abstract_Method

        public abstract void Init(MessageCenterLayout layout);
        public abstract void Localize(ResourceManager resourceManager);
        public abstract void UpdateLayout(MessageCenterLayout layout, EndUserMessagesComponentsDataSource componentsDataSoruce);
        public abstract int AdjustHeight();

        #endregion
        #endregion

        #region Events
        public delegate void MessageValidDelegate(bool state);
        public event MessageValidDelegate ValidMessageStateChanged;

        public event MethodInvoker CustomizeComponentsClicked;
        #endregion
                
        #region Protected Methods

        /// <summary>
        /// Checks for subscribers before raising, so calling this when nothing is attached does
        /// nothing; subclasses call it to report when the message becomes valid or invalid.
        /// </summary>
        protected void FireValidMessageStateChanged_(bool state)
        {
            if (ValidMessageStateChanged != null)
            {
                ValidMessageStateChanged(state);
            }
        }

        protected void FireCustomizeComponentsClicked_()
        {
            if (CustomizeComponentsClicked != null)
            {
                CustomizeComponentsClicked();
            }
        }

        #endregion

        #region IProvideLayoutInformation Members
        /// <summary>
        /// Returns minimumSize_; while it is empty (0x0), AdjustHeight runs first and its int
        /// result is discarded, so the size reported is whatever the subclass stored in
        /// minimumSize_.
        /// </summary>
        System.Drawing.Size IProvideLayoutInformation.MinimumSize
        {
            get 
            {
                if (minimumSize_.IsEmpty)
                {
                    AdjustHeight();
                    return minimumSize_;
                }
                return minimumSize_;
            }
        }

        /// <summary>
        /// Reports the same value as MinimumSize.
        /// </summary>
        System.Drawing.Size IProvideLayoutInformation.PreferredSize
        {
            get 
            {
                if (minimumSize_.IsEmpty)
                {
                    AdjustHeight();
                    return minimumSize_;
                }
                return minimumSize_;
            }
        }

        /// <summary>
        /// Starts as Size.Empty, so until a subclass assigns it, every size read calls AdjustHeight
        /// again.
        /// </summary>
        protected Size minimumSize_;
        #endregion
    }
}
