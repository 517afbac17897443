using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// Interface of an authenticator (user or machine)
    /// </summary>
    public interface IAuthenticator
    {
        /// <summary>
        /// The object id
        /// </summary>
        string ID
        {
            // Identifier used as the key when looking up, locking and removing the authenticator
            // in the data source.
            get;
        }

        /// <summary>
        /// The object token
        /// </summary>
        string Token
        {
            // Token compared with the value the client presents during registration checks.
            get;
        }

        /// <summary>
        /// Authenticates the object
        /// </summary>
        /// <param name="dp">the directory provider</param>
        /// <param name="name">the resulting name</param>
        /// <param name="args">additional arguments</param>
        /// <returns>true if authenticated, false otherwise</returns>
        bool Authenticate(IDirectoryProvider dp, out string name, params object[] args);

        /// <summary>
        /// Marks the authenticator as blocked
        /// </summary>
        void MarkAsBlocked();

        /// <summary>
        /// Returns whether the authenticator is blocked
        /// </summary>
        /// <returns>true if blocked, false otherwise</returns>
        bool IsBlocked();
    }
}
