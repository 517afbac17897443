using System;
using System.Collections.Generic;
using Caltavex.Common.Secrets;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Utils;

/// <summary>
/// The plugins implementing secrets for Activation states or product non-related authentication data in the BackServer 
/// are to be implemented here. Every plugin should relate to a specified SecretId and thus be built using a configurable
/// Dictionary<String, ISecretPlugin>
/// </summary>
namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// Routes requests by exact secret id. Matching follows the comparer of the supplied
    /// dictionary.
    /// </summary>
    public class SecretPluginManager : ISecretPlugin
    {
        /// <summary>
        /// Plugins assosiated with specific secret IDs. e.g polisa plugin registered with ActivationIDs.SecretID
        /// </summary>
        private IDictionary<string, ISecretPlugin> _plugins;

        public SecretPluginManager(IDictionary<string, ISecretPlugin> plugins)
        {
            ArgumentGuard.NotNull(plugins);
            _plugins = plugins;
        }

        public ICollection<Secret> GetSecrets(string secretID, bool generateAndGet, IDictionary<string, object> additionalParams)
        {
            ISecretPlugin plugin = _FindSecretPlugin(secretID);
            return plugin.GetSecrets(secretID, generateAndGet, additionalParams);
        }

        public Secret InsertSecret(string secretID, string secretData, IDictionary<string, object> additionalParams)
        {
            ISecretPlugin plugin = _FindSecretPlugin(secretID);
            return plugin.InsertSecret(secretID, secretData, additionalParams);
        }

        /// <summary>
        /// Removal is not routed. Every plugin gets the same params and the counts are summed. A
        /// throw stops the remaining plugins, and earlier removals stay done.
        /// </summary>
        public int RemoveSecrets(int? entityID, BoundEntityType entityType, IDictionary<string, object> additionalParams)
        {
            int count = 0;
            foreach (ISecretPlugin plugin in _plugins.Values)
            {
                count += plugin.RemoveSecrets(entityID, entityType, additionalParams);
            }

            return count;
        }

        #region Private methods

        private ISecretPlugin _FindSecretPlugin(String secretId)
        {
            // An unknown id throws InvalidOperationException instead of the dictionary's
            // KeyNotFoundException.
            if (!_plugins.ContainsKey(secretId))
            {
                throw new InvalidOperationException(string.Format("There is no appropriate plugin for the secret id: {0}", secretId));
            }

            return _plugins[secretId];
        }
        #endregion
    }
}
