using System.Collections;
using Caltavex.Utils.Config;

namespace Caltavex.Common.Authentication
{
    /// <summary>Registers agents' machines and users with the server and checks their tokens.</summary>
    public interface IAuthenticationManager
    {
        /// <summary>Whether users local to endpoints may register.</summary>
        bool LocalUsersSupported { get; set; }

        /// <summary>Whether users may register with certificates.</summary>
        bool IsPkiEnabled { get; set; }

        /// <summary>Takes the settings from the server's configurations.</summary>
        void Configure(IConfiguration dbConfig, IConfiguration xmlConfig);

        /// <summary>Registers a machine; gives its token and key.</summary>
        bool RegisterMachine(string machineID, out string machineToken, out string symmetricKey);

        /// <summary>Registers a user; gives its salt and key.</summary>
        bool RegisterUser(string userID, string password, out string salt, out string symmetricKey);

        /// <summary>Whether the object is registered with the token.</summary>
        bool ValidateRegistration(string objectID, string objectToken, AuthenticatorType authenticatorType);

        /// <summary>Moves a machine's registration to a new id; gives its new token and key.</summary>
        bool UpdateMachineID(string oldMachineID, ref string machineToken, string newMachineID, out string symmetricKey);

        /// <summary>Removes the registration of the object.</summary>
        bool Unregister(string objectID, string objectToken, AuthenticatorType authenticatorType);

        /// <summary>Removes the registrations of the named blocked objects.</summary>
        bool UnregisterBlocked(IList objectNameList, AuthenticatorType authenticatorType);

        /// <summary>Removes the registrations of the blocked objects under the containers.</summary>
        bool UnregisterBlocked(uint[] dnPks, AuthenticatorType authenticatorType);
    }
}
