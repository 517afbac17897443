using Caltavex.Utils;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Provide an <c>interface</c> for showing help content.
    /// </summary>
    public interface IHelpViewer
    {
        /// <summary>
        /// Shows a specific help topic.
        /// </summary>
        /// <param name="helpTopic">The help topic.</param>
        void ShowHelp(string helpTopic);
    }
}
