using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// An interface for all panels on the screen (including Home, Support...)
    /// </summary>
    public interface IPolicyPanel
    {
        /// <summary>
        /// Returns false when the panel's contents are not acceptable.
        /// </summary>
        bool ValidateContents();
        Tracer Tracer { get; set; }
    }
}
