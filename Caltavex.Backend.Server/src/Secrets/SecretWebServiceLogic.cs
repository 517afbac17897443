using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using static Caltavex.Utils.TextUtils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// Static entry point behind the secret web service; every public method runs its work through
    /// RunUserMethod_ or RunMachineMethod_, so it always returns a WebServiceStatus and never lets
    /// an exception out to the caller.
    /// </summary>
    public static class SecretWebServiceLogic
    {
        #region Constants
        public static class ConfigItems
        {
            public const string Tracer = "Tracer";
            public const string AuthenticationManager = "AuthenticationManager";
            public const string SecretManager = "SecretManager";
            public const string MachineNameTransformer = "MachineNameTransformer";
        }
        /// <summary>
        /// The appSettings key whose value locates the configuration this class reads on its first
        /// request; renaming it breaks UpdateConfig_ on every call.
        /// </summary>
        private const string APP_SETTINGS_CONFIG_KEY = "SecretWebService_IConfiguration";
        #endregion

        #region Private members

        /// <summary>
        /// Local parameterless delegate so the start-trace and work blocks can be passed as
        /// anonymous methods.
        /// </summary>
        private delegate void Action();
        private static Tracer tracer_;
        private static volatile IConfiguration config_;
        private static IAuthenticationManager authenticationManager_;
        private static SecretManager secretManager_;
        private static RegexSearchReplace nameTransformer_;
        private static readonly Object Lock = new Object();
        #endregion

        static SecretWebServiceLogic()
        {
            // Set once per process before any RSA key is created here, so keys go to the machine
            // key store instead of a user profile, which a service account running the web service
            // may not have loaded.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
        }

        #region public members

        /// <summary>
        /// Insert secret on behalf of a user on a given client machine. The secrets are stored in the secret exchange mechanism and will
        /// only be accessed by the user and client specified in the args. When a client starts the WSL connection it automatically sends this info.
        /// </summary>
        /// <param name="agentType"> type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="userToken">token of user</param>
        /// <param name="userId">id of user</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <param name="secretData">secret data to be saved</param>
        /// <param name="secretId">ID of secret to check later on</param>
        /// <param name="overrideExisting">override existing secrets, true == override</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus InsertUserSecret(int agentType, int clientVersion, string userToken, string userId,
            string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            // The start-trace block runs before version and token checks, so an attempt is logged
            // even when it is then rejected; the insert block runs only after both the user and
            // the machine pass validation.
            return RunUserMethod_("InsertUserSecret", (AgentTypes)agentType, (AgentVersion)clientVersion, userToken, userId, machineToken, ref machineId,
                delegate
                {
                    // start trace action
                    tracer_.Info(
                        "The user {0} (on machine {2}) is inserting secret {1} to the secret exchange storage.",
                        userId, secretId, machineId);
                },
                delegate
                {
                    secretManager_.InsertUserSecret((AgentTypes)agentType, (AgentVersion)clientVersion, userId, machineId, secretId,
                        secretData, overrideExisting);

                    // end trace action
                    tracer_.Info("The user {0} has inserted a new secret {1} to the secret exchange storage successfully (override existing == {2}).",
                        userId, secretId, overrideExisting);
                });
        }

        /// <summary>
        /// Get all secrets on behalf of a user on a given client machine. Each secret is a class with a single property, secretData.
        /// Each secret will be returned if the WSL connection authentication was done by the user the secret is stored with.
        /// </summary>
        /// <param name="agentType"> type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="userToken">token of user</param>
        /// <param name="userId">id of user</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <param name="secretId">ID of secrets to listen to</param>
        /// <param name="generateAndGet">enables generation and return of hash code value when no secrets were found</param>
        /// <param name="secrets">XML of secrets returned. Each secret is a class with a single property, secretData.</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus GetUserSecrets(int agentType, int clientVersion, string userToken, string userId,
            string machineToken, string machineId, string secretId, bool generateAndGet, out string secrets)
        {
            // Starts empty so the out parameter still gets a value when validation fails or the
            // work throws; only a fully successful run replaces it with the XML.
            string secretsXML = string.Empty;
            WebServiceStatus ret = RunUserMethod_("GetUserSecrets", (AgentTypes)agentType, (AgentVersion)clientVersion,
                                                  userToken, userId, machineToken, ref machineId,
                // start trace action
                delegate
                {
                    tracer_.Info("The user {0} (on machine {2}) is getting secrets with id {1}.", userId, secretId, machineId);
                },
                delegate
                {
                    // With generateAndGet set, the secret manager may create and return a value
                    // when none is stored, so the list can be non-empty on a first request.
                    ICollection<Common.Secrets.Secret> secretsList = secretManager_.GetUserSecrets((AgentTypes)agentType,
                        (AgentVersion)clientVersion, userId, machineId, secretId, generateAndGet);
                    secretsXML = CreateSecretsXMLFromList(secretsList);

                    // end trace action
                    tracer_.Info("The user {0} request to get all secrets with id {1} finished successfully. The secret exchange system found {2} secrets.",
                        userId, secretId, secretsList.Count);
                });
            // Assigned after the wrapper returns because an out parameter cannot be captured by
            // the anonymous method.
            secrets = secretsXML;
            return ret;
        }

        /// <summary>
        /// Removes all secrets with the given ID by the given user and machine. The secret exchange system will remove all 
        /// the secrets with the same secretID and machine&user names.
        /// </summary>
        /// <param name="agentType"> type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="userToken">token of user</param>
        /// <param name="userId">id of user</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <param name="secretId">ID of secrets to remove</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus RemoveUserSecrets(int agentType, int clientVersion, string userToken, string userId,
            string machineToken, string machineId, string secretId)
        {
            return RunUserMethod_("RemoveUserSecrets", (AgentTypes)agentType, (AgentVersion)clientVersion, userToken, userId,
                                  machineToken, ref machineId,
                // start trace action
                delegate
                {
                    tracer_.Info("The user {0} (on machine {2}) is removing all secrets with ID {1} from the secret exchange storage.",
                        userId, secretId, machineId);
                },
                delegate()
                {
                    int removedSecretsCount = secretManager_.RemoveUserSecrets((AgentTypes)agentType, (AgentVersion)clientVersion, userId, machineId, secretId);

                    // end trace action
                    tracer_.Info("The user {0} request to remove secrets with ID {1} finished successfully. {2} secrets were removed.",
                        userId, secretId, removedSecretsCount);
                });
        }

        /// <summary>
        /// Removes all secrets by the given user and machine pair. The secret exchange system will remove any secret
        /// that was stored by the user and machine.
        /// </summary>
        /// <param name="agentType"> type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="userToken">token of user</param>
        /// <param name="userId">id of user</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus RemoveAllUserSecrets(int agentType, int clientVersion, string userToken, string userId,
            string machineToken, string machineId)
        {
            return RunUserMethod_("RemoveAllUserSecrets", (AgentTypes)agentType, (AgentVersion)clientVersion, userToken, userId,
                                  machineToken, ref machineId,
                // start trace action
                delegate
                {
                    tracer_.Info("The user {0} (on machine {1}) is removing all his secrets from the secret exchange storage.", userId, machineId);
                },
                delegate()
                {
                    int removedSecretsCount = secretManager_.RemoveAllUserSecrets((AgentTypes)agentType, (AgentVersion)clientVersion, userId, machineId);

                    // end trace action
                    tracer_.Info("The user {0} request to remove all his secrets finished successfully. {1} secrets were removed.",
                        userId, removedSecretsCount);
                });
        }

        /// <summary>
        /// Insert secret on behalf of a client . The secrets are stored in the secret exchange mechanism and will
        /// only be accessed by the client specified in the parameters. When a client starts the WSL connection it automatically sends this info.
        /// </summary>
        /// <param name="agentType"> type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <param name="secretData">secret data to be saved</param>
        /// <param name="secretId">ID of secret to check later on</param>
        /// <param name="overrideExisting">override existing secrets, true == override</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus InsertMachineSecret(int agentType, int clientVersion,
            string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            return RunMachineMethod_("InsertMachineSecret", (AgentTypes)agentType, (AgentVersion)clientVersion, machineToken, ref machineId,
                delegate
                {
                    // start trace action
                    tracer_.Info("The machine {0} is inserting secret {1} to the secret exchange storage.",
                        machineId, secretId);
                },
                delegate
                {
                    secretManager_.InsertMachineSecret((AgentTypes)agentType, (AgentVersion)clientVersion, machineId, secretId, secretData, overrideExisting);

                    // end trace action
                    tracer_.Info("The machine {0} has inserted a new secret {1} to the secret exchange storage successfully (override existing == {2}).",
                        machineId, secretId, overrideExisting);
                });
        }

        /// <summary>
        /// Get all secrets formated as XML on behalf of a client.
        /// Each secret will be returned if the WSL connection authentication was done by the machine the secret is stored with.
        /// </summary>
        /// <param name="agentType">type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <param name="secretId">ID of secrets to listen to</param>
        /// <param name="generateAndGet">enables generation and return of hash code value when no secrets were found</param>
        /// <param name="secrets">XML of secrets returned. Each secret is a class with a single property, secretData.</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus GetMachineSecrets(int agentType, int clientVersion, string machineToken, string machineId,
                                                         string secretId, bool generateAndGet, out string secrets)
        {
            // Same pattern as GetUserSecrets: empty unless the whole request succeeds.
            string secretsXML = string.Empty;
            WebServiceStatus ret = RunMachineMethod_("GetMachineSecrets", (AgentTypes)agentType, (AgentVersion)clientVersion, machineToken, ref machineId,
                // start trace action
                delegate
                {
                    tracer_.Info("The machine {0} is getting secrets with id {1}.", machineId, secretId);
                },
                delegate
                {
                    ICollection<Common.Secrets.Secret> secretsList = secretManager_.GetMachineSecrets((AgentTypes)agentType,
                        (AgentVersion)clientVersion, machineId, secretId, generateAndGet);
                    secretsXML = CreateSecretsXMLFromList(secretsList);

                    // end trace action
                    tracer_.Info(
                        "The machine {0} request to get all secrets with id {1} finished successfully. The secret exchange system found {2} secrets.",
                        machineId, secretId, secretsList.Count);
                });
            // Assigned here because the anonymous method cannot write to the out parameter
            // directly.
            secrets = secretsXML;
            return ret;
        }

        /// <summary>
        /// Removes all secrets with the given ID by the given client. The secret exchange system will remove all 
        /// any secret with the same secretID and machine name.
        /// </summary>
        /// <param name="agentType">type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <param name="secretId">ID of secrets to remove</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus RemoveMachineSecrets(int agentType, int clientVersion, string machineToken, string machineId, string secretId)
        {
            return RunMachineMethod_("RemoveMachineSecrets", (AgentTypes)agentType, (AgentVersion)clientVersion, machineToken, ref machineId,
                // start trace action
                delegate
                {
                    tracer_.Info("Machine {0} is removing all secrets with ID {1} from the secret exchange storage.",
                        machineId, secretId);
                },
                delegate()
                {
                    int removedSecretsCount = secretManager_.RemoveMachineSecrets((AgentTypes)agentType, (AgentVersion)clientVersion,
                        machineId, secretId);

                    // end trace action
                    tracer_.Info("Machine {0} request to remove secrets with ID {1} finished successfully. {2} secrets were removed.",
                        machineId, secretId, removedSecretsCount);
                });
        }

        /// <summary>
        /// Removes all secrets by the given client. The secret exchange system will remove any secret
        /// that was stored by the given client
        /// </summary>
        /// <param name="agentType">type of client</param>
        /// <param name="clientVersion">version int</param>
        /// <param name="machineToken">token of client</param>
        /// <param name="machineId">name of client</param>
        /// <returns>WebServiceStatus</returns>
        public static WebServiceStatus RemoveAllMachineSecrets(int agentType, int clientVersion, string machineToken, string machineId)
        {
            return RunMachineMethod_("RemoveAllMachineSecrets", (AgentTypes)agentType, (AgentVersion)clientVersion, machineToken, ref machineId,
                // start trace action
                delegate
                {
                    tracer_.Info("The machine {0} is removing all its secrets from the secret exchange storage.", machineId);
                },
                delegate()
                {
                    int removedSecretsCount = secretManager_.RemoveAllMachineSecrets((AgentTypes)agentType, (AgentVersion)clientVersion, machineId);

                    // end trace action
                    tracer_.Info("The machine {0} request to remove all his secrets finished successfully. {1} secrets were removed.",
                        machineId, removedSecretsCount);
                });
        }
        #endregion

        #region private members
        /// <summary>
        /// Strips prefixes from the user id before validation, so the stored registration must use
        /// the cleaned form.
        /// </summary>
        private static string CleanPrefixIfDomainUser_(string userId)
        {
            return AuthenticationUtils.CleanPrefixes(userId);
        }

        /// <summary>
        /// Builds the request summary written with a failure; takes the transformed machine id and,
        /// when it was already cleaned, the cleaned user id.
        /// </summary>
        private static string TraceRequestArgs_(AgentTypes agentType, AgentVersion clientVersion, string userId, string machineId)
        {
            return string.Format("Agent Type: {0}, Client Version: {1}, User: {2}, Machine: {3}",
                agentType.ToString(), clientVersion.ToString(), userId, machineId);
        }

        private static string TraceRequestArgs_(AgentTypes agentType, AgentVersion clientVersion, string machineID)
        {
            return string.Format("Agent Type: {0}, Client Version: {1}, Machine: {2}", agentType.ToString(), clientVersion.ToString(), machineID);
        }

        /// <summary>
        /// Only agents of version v3_0 or later carry tokens this service can check; older ones get
        /// ClientVersionMismatch before any token is looked at.
        /// </summary>
        private static bool IsAuthenticatedClientVersion_(AgentVersion clientVersion)
        {
            // vUninitialized is excluded explicitly because its numeric value is not known from
            // here to fall below v3_0.
            return ((int)clientVersion >= (int)AgentVersion.v3_0 && clientVersion != AgentVersion.vUninitialized);
        }

        /// <summary>
        /// Returns Succeeded only when the id and token match a registration; a local-user name is
        /// rejected first when the server policy disallows local users, without consulting the
        /// registration.
        /// </summary>
        private static WebServiceStatus ValidateAuthentication_(string objectId, string objectToken, AuthenticatorType type)
        {
            // deny local users when the server policy does not allow them
            if (AuthenticatorType.User == type && AuthenticationUtils.IsLocalUsersName(objectId))
            {
                if (false == authenticationManager_.LocalUsersSupported)
                {
                    tracer_.Info("The user {0} was denied because the server policy does not allow local users check-in.", objectId);
                    return WebServiceStatus.LocalUsersNotSupported;
                }
            }

            if (authenticationManager_.ValidateRegistration(objectId, objectToken, type))
            {
                return WebServiceStatus.Succeeded;
            }
            else
            {
                tracer_.Error("Faild to validate {0}. ID: {1}", type.ToString(), objectId);
                // The failure status names which side failed, so the client can tell a bad machine
                // token from a bad user token.
                return (type == AuthenticatorType.Machine) ? WebServiceStatus.MachineAuthenticationFailed : WebServiceStatus.UserAuthenticationFailed;
            }
        }

        /// <summary>
        /// Builds a versioned XML document: a secrets root with version="1" and one secret element
        /// per item holding only its data attribute; an empty list gives a root with no children.
        /// No secret id is written, so two secrets with the same id stay separate.
        /// </summary>
        private static string CreateSecretsXMLFromList(IEnumerable<Common.Secrets.Secret> secretsList)
        {
            XmlDocument xmlOut = new XmlDocument();
            XmlElement rootNode = xmlOut.CreateElement("secrets");
            xmlOut.AppendChild(rootNode);

            // The first change after implementing xml answer from Secret Web Service is that we allow two secrets to be received with
            // the same ID. That is why this XML is very simplistic and has no meaning of secret ID in it - at all.
            XmlUtils.SetAttributeValue(rootNode, "version", "1", false); // Current version is 1 and there is no other at the moment...

            XmlElement secretNode;
            // Order of the elements follows the enumeration order of the list as returned by the
            // secret manager.
            foreach (Common.Secrets.Secret secretObj in secretsList)
            {
                secretNode = xmlOut.CreateElement("secret");
                rootNode.AppendChild(secretNode);
                XmlUtils.SetAttributeValue(secretNode, "data", secretObj.SecretData, false);
            }
            return XmlUtils.ToString(rootNode, true);
        }

        /// <summary>
        /// Lazy, thread-safe one-time initialisation on the first request, using a check, lock, and
        /// re-check so only one thread reads the configuration.
        /// </summary>
        private static void UpdateConfig_()
        {
            // quick check without locking
            if (null != config_)
            {
                return;
            }

            lock (Lock)
            {
                IConfiguration config = null;
                try
                {
                    // check again inside the lock 
                    if (null != config_)
                    {
                        return;
                    }

                    // read config file
                    TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, true);
                    // config_ is set only after the member references are read; a failure in the
                    // lines below leaves it null, and the catch disposes the configuration, so the
                    // next call retries.
                    config = WebServiceUtils.GetConfigurationFromAppSettings(APP_SETTINGS_CONFIG_KEY);

                    // get members references
                    tracer_ = (Tracer)config[ConfigItems.Tracer];
                    authenticationManager_ = (IAuthenticationManager)config[ConfigItems.AuthenticationManager];
                    nameTransformer_ = (RegexSearchReplace)config[ConfigItems.MachineNameTransformer];
                    secretManager_ = (SecretManager)config[ConfigItems.SecretManager];
                    config_ = config;
                }
                catch (Exception e)
                {
                    // Release reference in order to retry at a later call.
                    if (null != tracer_)
                    {
                        // tracer_ may still be null if the failure came before it was read, so a
                        // fatal trace is written only when it exists.
                        tracer_.Fatal(e, "Failed to initialize SecretWebServiceLogic");
                    }

                    if (null != config)
                    {
                        ((IDisposable)config).Dispose();
                    }
                    // Rethrows so the calling wrapper reports Error for this request; the catch
                    // there uses tracer_, which may be null if initialisation failed early.
                    throw;
                }
            }
        }

        /// <summary>
        /// Common pipeline for user requests: initialise, normalise the machine name, trace, check
        /// the client version, validate the user and then the machine, run the work. Any exception
        /// turns into WebServiceStatus.Error.
        /// </summary>
        private static WebServiceStatus RunUserMethod_(string methodName, AgentTypes agentType, AgentVersion clientVersion,
            string userToken, string userID, string machineToken, ref string machineID, Action startTrace, Action method)
        {
            try
            {
                UpdateConfig_();

                // The machine id is rewritten by the configured regex before tracing and
                // validation, so registrations are matched against the transformed name; through
                // the ref, the work block hands the secret manager the same name.
                machineID = nameTransformer_.Replace(machineID);

                // start trace
                startTrace.Invoke();

                if (!IsAuthenticatedClientVersion_(clientVersion))
                {
                    return WebServiceStatus.ClientVersionMismatch;
                }

                // Cleaned after the version check and before validation; the failure trace shows
                // the cleaned id only when it gets this far. The secret manager gets the id as
                // sent, since it tells local users by their prefix.
                userID = CleanPrefixIfDomainUser_(userID);

                // check user or machine registration
                WebServiceStatus authStatus = ValidateAuthentication_(userID, userToken, AuthenticatorType.User);
                // The user is checked before the machine; a request that fails both reports the
                // user failure.
                if (authStatus != WebServiceStatus.Succeeded)
                {
                    return authStatus;
                }

                authStatus = ValidateAuthentication_(machineID, machineToken, AuthenticatorType.Machine);
                if (authStatus != WebServiceStatus.Succeeded)
                {
                    return authStatus;
                }

                // call method
                method.Invoke();

                return WebServiceStatus.Succeeded;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "{0} has failed. Request details: {1}", methodName, TraceRequestArgs_(agentType, clientVersion, userID, machineID));
                return WebServiceStatus.Error;
            }
        }

        /// <summary>
        /// Same pipeline as RunUserMethod_ but with machine validation only.
        /// </summary>
        private static WebServiceStatus RunMachineMethod_(string methodName, AgentTypes agentType, AgentVersion clientVersion,
            string machineToken, ref string machineID, Action startTrace, Action method)
        {
            try
            {
                UpdateConfig_();

                // The transformed name is also what the secret manager receives, because the work
                // block reads the caller's machineId, which the ref rewrites here.
                machineID = nameTransformer_.Replace(machineID);

                // start trace
                startTrace.Invoke();

                if (!IsAuthenticatedClientVersion_(clientVersion))
                {
                    return WebServiceStatus.ClientVersionMismatch;
                }

                // check machine registration
                WebServiceStatus authStatus = ValidateAuthentication_(machineID, machineToken, AuthenticatorType.Machine);
                if (authStatus != WebServiceStatus.Succeeded)
                {
                    return authStatus;
                }

                // call method
                method.Invoke();

                return WebServiceStatus.Succeeded;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "{0} has failed. Request details: {1}", methodName, TraceRequestArgs_(agentType, clientVersion, machineID));
                return WebServiceStatus.Error;
            }
        }
        #endregion
    }
}
