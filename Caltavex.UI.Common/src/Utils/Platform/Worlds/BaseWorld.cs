using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Caltavex.Utils.Platform.Contexts;

namespace Caltavex.UI.Common.Utils.Platform.Worlds
{
    /// <summary>
    /// A world shown by a user control. Derived worlds set the name, UI context, title and images
    /// in their constructor. Activating the world asks the console to show it and enters its UI
    /// context; deactivating it leaves the context.
    /// </summary>
    public class BaseWorld : UserControl, IWorld
    {
        /// <summary>The UI context entered while the world is active.</summary>
        protected string context_;

        /// <summary>The unique name of the world.</summary>
        protected string name_;

        /// <summary>The localized title of the world's button.</summary>
        protected string title_;

        /// <summary>The image of the world's button.</summary>
        protected Image image_;

        /// <summary>The image of the world's button under the mouse.</summary>
        protected Image imageHover_;

        /// <summary>The image of the world's button while pressed.</summary>
        protected Image imagePressed_;

        private bool inContext_;

        /// <summary>
        /// Raised when the world is activated, so the console shows it.
        /// </summary>
        public event ShowWorldHandler ShowWorld;

        /// <summary>
        /// Applies the world's element of the worlds configuration; a base world reads nothing.
        /// </summary>
        public virtual void Initialize(XmlElement initElement)
        {
        }

        /// <summary>
        /// Asks the console to show the world and enters the world's UI context once.
        /// </summary>
        public virtual void Activate()
        {
            if (ShowWorld != null)
            {
                ShowWorld(WorldName);
            }
            if (!inContext_)
            {
                UIContextManager.EnterContext(context_);
                inContext_ = true;
            }
        }

        /// <summary>
        /// Leaves the world's UI context.
        /// </summary>
        public virtual void Deactivate()
        {
            if (inContext_)
            {
                UIContextManager.ExitContext();
                inContext_ = false;
            }
        }

        /// <summary>The unique name of the world.</summary>
        public string WorldName
        {
            get { return name_; }
        }

        /// <summary>The localized title of the world's button.</summary>
        public string Title
        {
            get { return title_; }
        }

        /// <summary>The image of the world's button.</summary>
        public Image Image
        {
            get { return image_; }
        }

        /// <summary>The image of the world's button under the mouse.</summary>
        public Image ImageHover
        {
            get { return imageHover_; }
        }

        /// <summary>The image of the world's button while pressed.</summary>
        public Image ImagePressed
        {
            get { return imagePressed_; }
        }

        /// <summary>The world itself.</summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>Whether the world agrees to close now; a base world always does.</summary>
        public virtual bool CanClose
        {
            get { return true; }
        }
    }
}
