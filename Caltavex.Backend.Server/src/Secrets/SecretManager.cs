/*
 * Turns caller-facing machine and user identifiers into integer keys through the domain resolver.
 * It packs them with the agent type, client version and entity type into a dictionary keyed by
 * PluginConstants, then forwards the request to a single secret plugin. Machine methods resolve
 * only the machine. User methods resolve both, and the user key becomes the entity id for
 * removals. For removals, the "secretID" key limits deletion to that id; leaving it out asks the
 * plugin to remove every secret of the entity.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Secrets;

namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// This class deals with secret management on the backend server side.
    /// It takes high level params like a machineId, userId and passes it onto to specific plugins.
    /// When we have different types of secrets, maybe this dispatcher will move into this class.
    /// (for example we might have different encryption algorithms and a route that prescribes which to use).
    /// </summary>
    public class SecretManager
    {
        /// <summary>
        /// The plugin chooses which dictionary keys it reads, so the keys set here must match what
        /// that plugin expects.
        /// </summary>
        private readonly ISecretPlugin pluginManager_;
        /// <summary>
        /// Maps string machine and user identifiers to integer keys.
        /// </summary>
        private readonly Caltavex.Common.Domain.IDomainObjectResolver domainResolver_;

        public SecretManager(ISecretPlugin pluginManager, IDomainObjectResolver domainResolver)
        {
            pluginManager_ = pluginManager;
            domainResolver_ = domainResolver;
        }

        public Secret InsertUserSecret(AgentTypes agentType, AgentVersion clientVersion, string userId, string machineId, string secretId, string secretData, bool overrideExisting)
        {
            int userPk;
            int machinePk;
            // Resolves the machine first; a local user name maps to user key 0 instead of being
            // looked up.
            GetUserAndMachinePks_(machineId, userId, out machinePk, out userPk);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.UserIDInt] = userPk;
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            // Stored as a boxed bool; plugins that insert read this key and cast it.
            pluginParams[PluginConstants.OverrideExistingBool] = overrideExisting;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.USER;

            // The secret id travels as an argument, not in the dictionary; SecretPluginManager
            // picks the handling plugin by this id.
            Secret insertedSecret = pluginManager_.InsertSecret(secretId, secretData, pluginParams);
            return insertedSecret;
        }

        public Secret InsertMachineSecret(AgentTypes agentType, AgentVersion clientVersion, string machineId, string secretId, string secretData, bool overrideExisting)
        {
            int machinePk = GetMachinePk_(machineId);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.MACHINE;
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.OverrideExistingBool] = overrideExisting;

            // Returns the plugin's Secret without further change.
            Secret insertedSecret = pluginManager_.InsertSecret(secretId, secretData, pluginParams);
            return insertedSecret;
        }

        public int RemoveUserSecrets(AgentTypes agentType, AgentVersion clientVersion, string userId, string machineId, string secretId)
        {
            int userPk;
            int machinePk;
            GetUserAndMachinePks_(machineId, userId, out machinePk, out userPk);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.UserIDInt] = userPk;
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            // The presence of this key is what limits removal to one secret id;
            // RemoveAllUserSecrets leaves it out.
            pluginParams[PluginConstants.SecretIDString] = secretId;
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.USER;

            // The user key, not the machine key, is the entity id here; the machine key travels
            // only in the dictionary.
            return pluginManager_.RemoveSecrets(userPk, BoundEntityType.USER, pluginParams);
        }

        public int RemoveMachineSecrets(AgentTypes agentType, AgentVersion clientVersion, string machineId, string secretId)
        {
            int machinePk = GetMachinePk_(machineId);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.SecretIDString] = secretId;
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.MACHINE;

            // Entity id and type go both as arguments and in the dictionary; HDEncryptionPlugin
            // uses the arguments when removing.
            return pluginManager_.RemoveSecrets(machinePk, BoundEntityType.MACHINE, pluginParams);
        }

        public int RemoveAllUserSecrets(AgentTypes agentType, AgentVersion clientVersion, string userId, string machineId)
        {
            int userPk;
            int machinePk;
            GetUserAndMachinePks_(machineId, userId, out machinePk, out userPk);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.UserIDInt] = userPk;
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.USER;

            // With no "secretID" key, plugins that check for it remove every secret of the user.
            return pluginManager_.RemoveSecrets(userPk, BoundEntityType.USER, pluginParams);
        }

        public int RemoveAllMachineSecrets(AgentTypes agentType, AgentVersion clientVersion, string machineId)
        {
            int machinePk = GetMachinePk_(machineId);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.MACHINE;

            // Without "secretID", the removal covers all secrets bound to this machine key.
            return pluginManager_.RemoveSecrets(machinePk, BoundEntityType.MACHINE, pluginParams);
        }

        public ICollection<Secret> GetUserSecrets(AgentTypes agentType, AgentVersion clientVersion, string userId, string machineId, string secretId, bool generateAndGet)
        {
            int userPk;
            int machinePk;
            GetUserAndMachinePks_(machineId, userId, out machinePk, out userPk);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.UserIDInt] = userPk;
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.USER;

            // No "overrideExisting" key is set for reads; HDEncryptionPlugin adds it itself before
            // inserting a generated secret.
            return pluginManager_.GetSecrets(secretId, generateAndGet, pluginParams);
        }

        public ICollection<Secret> GetMachineSecrets(AgentTypes agentType, AgentVersion clientVersion, string machineId, string secretId, bool generateAndGet)
        {
            int machinePk = GetMachinePk_(machineId);

            IDictionary<string, object> pluginParams = new Dictionary<string, object>();
            pluginParams[PluginConstants.AgentTypeEnum] = agentType;
            pluginParams[PluginConstants.ClientVersionEnum] = clientVersion;
            pluginParams[PluginConstants.MachineIDInt] = machinePk;
            pluginParams[PluginConstants.EntityTypeEnum] = BoundEntityType.MACHINE;

            return pluginManager_.GetSecrets(secretId, generateAndGet, pluginParams);
        }

        #region Private methods

        private int GetMachinePk_(string machineId)
        {
            // The resolver's result is turned into an int by Convert.ToInt32, which throws when
            // the value cannot be converted.
            int machinePk = Convert.ToInt32(domainResolver_.GetComputerId(machineId));
            return machinePk;
        }

        private void GetUserAndMachinePks_(string machineId, string userId, out int machinePk, out int userPk)
        {
            machinePk = Convert.ToInt32(domainResolver_.GetComputerId(machineId));
            // Local user names skip the SID lookup and all share key 0, so every local user maps
            // to the same entity id.
            if (Caltavex.Common.Authentication.AuthenticationUtils.IsLocalUsersName(userId))
            {
                userPk = 0;
            }
            else
            {
                // Any other user id is treated as a SID and resolved to the user's integer key.
                userPk = Convert.ToInt32(domainResolver_.GetUserIdBySID(userId));
            }
        }

        #endregion
    }
}
