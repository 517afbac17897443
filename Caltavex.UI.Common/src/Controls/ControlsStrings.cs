using System.Resources;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls
{
    /// <summary>
    /// The texts of the common controls, from the resource "Caltavex.UI.Common.Controls.Strings".
    /// </summary>
    internal static class ControlsStrings
    {
        private static ResourceManager resourceManager_;

        /// <summary>
        /// The text of the key, formatted with the arguments.
        /// </summary>
        public static string Get(string key, params object[] args)
        {
            if (resourceManager_ == null)
            {
                resourceManager_ = LocalizationUtils.OpenResource("Caltavex.UI.Common.Controls.Strings");
            }
            return LocalizationUtils.GetString(resourceManager_, key, args);
        }
    }
}
