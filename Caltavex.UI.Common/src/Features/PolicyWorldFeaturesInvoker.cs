using System.Collections;
using System.Collections.Generic;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Calls the features of the policy world.
    /// </summary>
    public class PolicyWorldFeaturesInvoker : BaseFeaturesInvoker
    {
        /// <summary>Creates a Protector policy.</summary>
        public void NewProtectorPolicy()
        {
            InvokeFeature("NewProtectorPolicy");
        }

        /// <summary>Creates an Encryptor policy.</summary>
        public void NewEncryptorPolicy()
        {
            InvokeFeature("NewEncryptorPolicy");
        }

        /// <summary>Creates an Inspector policy.</summary>
        public void NewInspectorPolicy()
        {
            InvokeFeature("NewInspectorPolicy");
        }

        /// <summary>Creates a Discovery policy.</summary>
        public void NewDiscoveryPolicy()
        {
            InvokeFeature("NewDiscoveryPolicy");
        }

        /// <summary>Creates a Mobile policy.</summary>
        public void NewMobilePolicy()
        {
            InvokeFeature("NewMobilePolicy");
        }

        /// <summary>Creates a classification.</summary>
        public void NewClassification()
        {
            InvokeFeature("NewClassification");
        }

        /// <summary>
        /// The recently saved policies, by date (feature "GetRecentPolicies").
        /// </summary>
        public SortedList GetRecentPolicies()
        {
            return (SortedList)InvokeFeature("GetRecentPolicies");
        }

        /// <summary>Opens the policy of the category (a PolicyCategory).</summary>
        public void OpenDlpPolicy(object category, object policy)
        {
            InvokeFeature("OpenDlpPolicy", category, policy);
        }

        /// <summary>Opens the policy panel of the category (a PolicyCategory).</summary>
        public void OpenDlpPanel(object category)
        {
            InvokeFeature("OpenDlpPanel", category);
        }

        /// <summary>Opens the policy holding the data security rule.</summary>
        public void OpenPolicyByDataSecurityRule(object defId, object itemId)
        {
            InvokeFeature("OpenPolicyByDataSecurityRule", defId, itemId);
        }

        /// <summary>Opens the policy of that name.</summary>
        public void OpenPolicyByName(string policyName)
        {
            InvokeFeature("OpenPolicyByName", policyName);
        }

        /// <summary>Opens the classification.</summary>
        public void OpenClassification(object defId, object itemId)
        {
            InvokeFeature("OpenClassification", defId, itemId);
        }

        /// <summary>Renames classification sensitivities, old name to new name.</summary>
        public void UpdateClassificationSensitivity(Dictionary<string, string> sensitivityNames)
        {
            InvokeFeature("UpdateClassificationSensitivity", sensitivityNames);
        }
    }
}
