using Caltavex.UI.Common.Features;

namespace Caltavex.UI.Common.Help
{
    /// <summary>
    /// Shows help topics through the console's "ShowHelp" feature.
    /// </summary>
    public class HelpInvoker : BaseFeaturesInvoker
    {
        /// <summary>
        /// Shows the help of the topic (a "HelpTopics_..." key).
        /// </summary>
        public void ShowHelp(string helpTopic)
        {
            InvokeFeature("ShowHelp", helpTopic);
        }
    }
}
