using System.Globalization;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Help
{
    /// <summary>
    /// Shows topics of compiled HTML help (.chm) files.
    /// </summary>
    public static class ChmUtils
    {
        /// <summary>
        /// Shows the topic of the numeric context id from the help file.
        /// </summary>
        public static void DisplayContextHelp(Control parent, string helpFile, uint topicId)
        {
            System.Windows.Forms.Help.ShowHelp(parent, helpFile, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
        }
    }
}
