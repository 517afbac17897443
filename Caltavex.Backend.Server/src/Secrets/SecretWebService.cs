/*
 * Exposes the secret operations as SOAP web methods for user-bound and machine-bound secrets. Each
 * method opens a trace context scope, passes its arguments unchanged to SecretWebServiceLogic and
 * returns that call's result cast to int. The get methods also hand back the secrets through an
 * out string.
 */
using Caltavex.Backend.Server;
using System;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web.Services.Protocols;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// Holds no state and checks no arguments; each method only wraps one call to
    /// SecretWebServiceLogic.
    /// </summary>
    public class SecretWebService
    {
        #region User Secret Methods

        /// <summary>
        /// The Description text is published in the service description that SOAP clients see.
        /// </summary>
        [WebMethod(Description = "Inserts a user bound secret with the specified SecretID")]
        public int InsertUserSecret(Int32 clientType, Int32 clientVersion, string userToken, string userId, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            // The using block disposes the scope when the call returns and also when it throws.
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                // clientType and clientVersion arrive as plain Int32 values and are forwarded as
                // they are; the logic's result is cast to the int this method returns.
                return (int)SecretWebServiceLogic.InsertUserSecret(clientType, clientVersion, userToken, userId, machineToken, machineId, secretData, secretId, overrideExisting);
            }
        }

        [WebMethod(Description = "Find all the user bound secrets and returns them.")]
        public int GetUserSecrets(Int32 clientType, Int32 clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, bool generateAndGet, out string secrets)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                // The out parameter must be assigned by SecretWebServiceLogic before it returns
                // normally; SOAP sends it back along with the int result.
                return (int)SecretWebServiceLogic.GetUserSecrets(clientType, clientVersion, userToken, userId, machineToken, machineId, secretId, generateAndGet, out secrets);
            }
        }

        /// <summary>
        /// secretId selects which secrets are removed; RemoveAllUserSecrets below takes no such
        /// argument.
        /// </summary>
        [WebMethod(Description = "Removes all user bound secrets with the specified SecretID")]
        public int RemoveUserSecrets(Int32 clientType, Int32 clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                return (int)SecretWebServiceLogic.RemoveUserSecrets(clientType, clientVersion, userToken, userId, machineToken, machineId, secretId);
            }
        }

        [WebMethod(Description = "Removes all the user's bound secrets")]
        public int RemoveAllUserSecrets(Int32 clientType, Int32 clientVersion, string userToken, string userId, string machineToken, string machineId)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                return (int)SecretWebServiceLogic.RemoveAllUserSecrets(clientType, clientVersion, userToken, userId, machineToken, machineId);
            }
        }

        #endregion

        #region Machine Secret Methods

        /// <summary>
        /// Machine methods take no user token or user id; only the machine token and id identify
        /// the owner.
        /// </summary>
        [WebMethod(Description = "Inserts a machine bound secret with the specified SecretID")]
        public int InsertMachineSecret(Int32 clientType, Int32 clientVersion, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                return (int)SecretWebServiceLogic.InsertMachineSecret(clientType, clientVersion, machineToken, machineId, secretData, secretId, overrideExisting);
            }
        }

        [WebMethod(Description = "Find all the machine bound secrets and returns them.")]
        public int GetMachineSecrets(Int32 clientType, Int32 clientVersion, string machineToken, string machineId, string secretId, bool generateAndGet, out string secrets)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                // As in GetUserSecrets, secrets is filled through the out parameter and
                // generateAndGet is passed along unchanged.
                return (int)SecretWebServiceLogic.GetMachineSecrets(clientType, clientVersion, machineToken, machineId, secretId, generateAndGet, out secrets);
            }
        }

        [WebMethod(Description = "Removes all machine bound secrets with the specified SecretID")]
        public int RemoveMachineSecrets(Int32 clientType, Int32 clientVersion, string machineToken, string machineId, string secretId)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                return (int)SecretWebServiceLogic.RemoveMachineSecrets(clientType, clientVersion, machineToken, machineId, secretId);
            }
        }

        /// <summary>
        /// Passes no secret id, so the removal is not limited to one id.
        /// </summary>
        [WebMethod(Description = "Removes all the machine's bound secrets")]
        public int RemoveAllMachineSecrets(Int32 clientType, Int32 clientVersion, string machineToken, string machineId)
        {
            using (new TraceContextScope("WebService", typeof(SecretWebService).Name))
            {
                return (int)SecretWebServiceLogic.RemoveAllMachineSecrets(clientType, clientVersion, machineToken, machineId);
            }
        }
        #endregion
    }
}
