using System.Collections.Generic;
using Caltavex.Protector.Admin.App.UI.Controls;

namespace Caltavex
{
    /// <summary>
    /// Interface for classes that can be publish in the settings main window
    /// and let the user modify their settings
    /// </summary>
    public interface IAdministrationPanel
    {
        /// <summary>
        /// The ID of the page
        /// </summary>
        AdministrationSettingsPages PageId { get; }

        /// <summary>
        /// Check if the panel was modified
        /// </summary>
        bool Dirty { get; }

        /// <summary>
        /// Commit any changes in the panel
        /// </summary>
        void CommitChanges();
        
        /// <summary>
        /// Finalize the commit, and return if a restart is needed
        /// </summary>
        /// <param name="restartNeeded">Out - set true if the service needs to restart</param>
        void PostCommitChanges(out bool restartNeeded);
        
        /// <summary>
        /// Perform inner-panel validation
        /// </summary>
        /// <param name="showErrors">Out - set true if the enclosing window should display any error messages</param>
        /// <param name="validationErrorStrings">Out - the validation errors, if any</param>
        /// <returns>True if valid, false if not</returns>
        bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings);

        /// <summary>
        /// The help topic for this panel
        /// </summary>
        string HelpTopic { get; }
    }
}
