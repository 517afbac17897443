/*
 * Exposes three SOAP web methods that register a machine, register a user or change a machine ID,
 * each forwarding its arguments to AuthenticationWebServiceLogic. Every call runs inside a
 * TraceContextScope, casts integer inputs to domain enums, and returns the logic layer's enum
 * status as an integer, while the out parameters carry the issued token, salt or key back to the
 * client.
 */
using System.Web.Services;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Authentication
{
   /// <summary>
   /// Authentication web service.
   /// </summary>
   public class AuthenticationWebService
    {
        /// <summary>
        /// Registers the machine.
        /// </summary>
        /// <param name="clientVersion">The client version.</param>
        /// <param name="clientId">The client's id.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <param name="clientToken">The client token.</param>
        /// <param name="symmetricKey">The symmetric key.</param>
        /// <returns></returns>
        [WebMethod(Description = "Register the machine and return its Token and Symmetric Key")]
        public int RegisterMachine(int clientVersion, string clientId, int clientType, out string clientToken, out string symmetricKey)
        {
            // The status is held outside the using block so that it is returned only after the
            // trace scope has been disposed.
            int result;
            // The scope is tagged with the service class name and ends when the block exits, even
            // if the logic call throws.
            using (new TraceContextScope("WebService", typeof(AuthenticationWebService).Name))
            {
                // Casting the integer to AgentTypes does not check that it is a defined member, so
                // any number the client sends is passed on unchanged. The logic call assigns both
                // out values.
                result = (int) AuthenticationWebServiceLogic.RegisterMachine(clientVersion, clientId, (Common.Domain.AgentTypes)clientType, out clientToken, out symmetricKey);
            }
            return result;
        }

        /// <summary>
        /// Registers the user.
        /// </summary>
        /// <param name="clientVersion">The client version.</param>
        /// <param name="clientId">The client id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="password">The password.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <param name="userSalt">The user salt.</param>
        /// <param name="symmetricKey">The symmetric key.</param>
        /// <returns></returns>
        [WebMethod(Description = "Register the user and return its Salt and Symmetric Key")]
        public int RegisterUser(int clientVersion, string clientId, string userId, string password, int clientType, out string userSalt, out string symmetricKey)
        {
            int result;
            using (new TraceContextScope("WebService", typeof(AuthenticationWebService).Name))
            {
                // The enum status is cast to int so that the web method exposes a plain numeric
                // code.
                result = (int)AuthenticationWebServiceLogic.RegisterUser(clientVersion, userId, password, (Common.Domain.AgentTypes)clientType, out userSalt, out symmetricKey);
            }
            return result;
        }

        /// <summary>
        /// Updates the machine ID.
        /// </summary>
        /// <param name="clientVersion">The client version.</param>
        /// <param name="oldClientId">The old client id.</param>
        /// <param name="oldClientIdToken">The old client id token.</param>
        /// <param name="newClientId">The new client id.</param>
        /// <param name="newClientIdToken">The new client id token.</param>
        /// <param name="symmetricKey">The symmetric key.</param>
        /// <returns></returns>
        [WebMethod(Description = "Change the MachineID and return its new Token")]
        public int UpdateMachineID(int clientVersion, string oldClientId, string oldClientIdToken, string newClientId, out string newClientIdToken, out string symmetricKey)
        {
            int result;
            using (new TraceContextScope("WebService", typeof(AuthenticationWebService).Name))
            {
                // Unlike the registration methods, this call converts no client type and passes
                // the old ID, its token and the new ID.
                result = (int) AuthenticationWebServiceLogic.UpdateMachineID(clientVersion, oldClientId, oldClientIdToken, newClientId, out newClientIdToken, out symmetricKey);
            }
            return result;
        }
    }
}
