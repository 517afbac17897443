using Caltavex.Common.Policy;
using System.Windows.Forms;


namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// An interface for all components on SPE screen (ports, storage, wizards...)
    /// </summary>
    public interface ISecuritySettingsPanel : IPolicyPanel
    {
        /// <summary>
        /// Write-only: panels receive the formatter but never hand it back through this interface.
        /// </summary>
        SecurityPolicyFormatter Formatter { set; }
        void LoadFromPolicy();		
        /// <summary>
        /// Receives the global policy as two separate strings, body and metadata, rather than as a
        /// parsed object.
        /// </summary>
        void LoadDataFromGlobalPolicy(string globalPolicyBody, string globalPolicyMetatda);
        void HideGlobalPolicySettingsLink();
    }
}
