using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Caltavex.UI.Common.Utils.Platform.Worlds
{
    /// <summary>
    /// Asks the console to show the named world.
    /// </summary>
    public delegate void ShowWorldHandler(string worldName);

    /// <summary>
    /// A world of the console: a workspace with its own button, shown one at a time.
    /// </summary>
    public interface IWorld
    {
        /// <summary>
        /// Raised when the world wants to be shown (e.g. when it is activated by a feature).
        /// </summary>
        event ShowWorldHandler ShowWorld;

        /// <summary>
        /// Applies the world's element of the worlds configuration.
        /// </summary>
        void Initialize(XmlElement initElement);

        /// <summary>
        /// Makes the world the current one.
        /// </summary>
        void Activate();

        /// <summary>
        /// Called when another world becomes the current one.
        /// </summary>
        void Deactivate();

        /// <summary>The unique name of the world.</summary>
        string WorldName { get; }

        /// <summary>The localized title of the world's button.</summary>
        string Title { get; }

        /// <summary>The image of the world's button.</summary>
        Image Image { get; }

        /// <summary>The image of the world's button under the mouse.</summary>
        Image ImageHover { get; }

        /// <summary>The image of the world's button while pressed.</summary>
        Image ImagePressed { get; }

        /// <summary>The control that shows the world.</summary>
        Control Control { get; }

        /// <summary>Whether the world agrees to close now.</summary>
        bool CanClose { get; }
    }
}
