/*
 * Builds a ClientNotificationVisitor for each notification message out of one shared configuration
 * dictionary. The constructor requires the policy server URI, policy servers and impersonator keys
 * up front, so Create can read those entries without checking for them again. The generic error
 * entry is optional and falls back to an empty string. Values are cast on every Create call, so a
 * value of the wrong type stored under a key fails there with an InvalidCastException rather than
 * at construction.
 */
using System;
using System.Collections.Generic;
using Caltavex.Utils;
using Caltavex.Common.Domain;
using Caltavex.Utils.WinOS;

namespace Caltavex.Backend.Server.Domain
{
    public class ClientNotificationVisitorCreator : IHostVisitorCreator
    {
        #region Fields
        private Dictionary<string, object> configuration_;
        #endregion

        #region Constructors
        /// <summary>
        /// The dictionary is kept by reference, so entries added or replaced after construction are
        /// seen by later Create calls.
        /// </summary>
        public ClientNotificationVisitorCreator(
            Dictionary<string, object> configuration)
        {
            ArgumentGuard.NotNull(configuration);

            if(!configuration.ContainsKey(ConfigItems.PolicyServerUri))
                throw new ArgumentException("missing PolicyServerUri");
            
            if(!configuration.ContainsKey(ConfigItems.PolicyServers))
                throw new ArgumentException("missing PolicyServers");

            if(!configuration.ContainsKey(ConfigItems.Impersonator))
                throw new ArgumentException("missing Impersonator");
            
            configuration_ = configuration;
        }
        #endregion

        #region Public Methods
        public IHostVisitor Create(ClientNotifications message)
        {
            string policyServerUri = (string)configuration_[ConfigItems.PolicyServerUri];
            string policyServers = (string)configuration_[ConfigItems.PolicyServers];
            WindowsUserImpersonator impersonator = (WindowsUserImpersonator)configuration_[
                ConfigItems.Impersonator];
            // GenericError is the only optional key, because the constructor never checks for it.
            string genericErrorMessage = configuration_.ContainsKey(ConfigItems.GenericError) ? (string)configuration_[ConfigItems.GenericError] : String.Empty;

            return new ClientNotificationVisitor(
                message, policyServerUri, policyServers, impersonator,
                genericErrorMessage);
        }
        #endregion

        #region ConfigItems
        /// <summary>
        /// Holds the dictionary keys that callers must use. Being abstract, it can't be
        /// instantiated.
        /// </summary>
        public abstract class ConfigItems
        {
            protected ConfigItems()
            {
            }

            public static readonly string PolicyServerUri = "policyServerUri";
            
            public static readonly string PolicyServers = "policyServers";
            
            public static readonly string Impersonator = "impersonator";

            public static readonly string GenericError = "genericError";
        }
        #endregion
    }
}
