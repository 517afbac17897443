using System;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Calls the console's own features: administration, global policy, roles, data labels, mail.
    /// </summary>
    public class GeneralFeaturesInvoker : BaseFeaturesInvoker
    {
        /// <summary>Opens the data labeling dialog (feature "ShowDataLabeling").</summary>
        public void OpenDataLabeling()
        {
            InvokeFeature("ShowDataLabeling");
        }

        /// <summary>Lets the user change role (feature "ChangeRole").</summary>
        public void ChangeRole()
        {
            InvokeFeature("ChangeRole");
        }

        /// <summary>Opens the administration settings (feature "ShowAdministration").</summary>
        public void ShowAdministration()
        {
            InvokeFeature("ShowAdministration");
        }

        /// <summary>Opens the global policy editor (feature "ShowGlobalPolicy").</summary>
        public void OpenGlobalPolicy()
        {
            InvokeFeature("ShowGlobalPolicy");
        }

        /// <summary>
        /// Stores the mail manager's senders on the server (feature "UpdateMailManager"); false
        /// when the server refused them.
        /// </summary>
        public bool UpdateMailManager(object mailManager)
        {
            return (bool)InvokeFeature("UpdateMailManager", mailManager);
        }

        /// <summary>
        /// Test-sends through the mail sender (feature "ValidateMailSender"); null on success,
        /// else the failure.
        /// </summary>
        public Exception ValidateMailSender(object mailSender)
        {
            return (Exception)InvokeFeature("ValidateMailSender", mailSender);
        }
    }
}
