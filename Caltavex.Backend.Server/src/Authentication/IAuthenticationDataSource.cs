using System.Collections;
using System.Collections.Generic;

using Caltavex.Common.Authentication;

namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// Interface to the authentication data source
    /// </summary>
    public interface IAuthenticationDataSource
    {
        /// <summary>
        /// Inserts a new authenticator
        /// </summary>
        /// <param name="authenticator">the authenticator to insert</param>
        /// <param name="sourceId">the id of the source of the request</param>
        /// <returns>true if inserted, false otherwise</returns>
        bool InsertAuthenticator(IAuthenticator authenticator, string sourceId);

        /// <summary>
        /// Gets an authenticator by its object id
        /// </summary>
        /// <param name="objectID">the object id</param>
        /// <returns>the authenticator</returns>
        IAuthenticator GetAuthenticator(string objectID);

        /// <summary>
        /// Updates an existing authenticator
        /// </summary>
        /// <param name="authenticator">the authenticator to update</param>
        /// <param name="sourceId">the id of the source of the request</param>
        /// <returns>true if updated, false otherwise</returns>
        bool UpdateAuthenticator(IAuthenticator authenticator, string sourceId);

        /// <summary>
        /// Replaces the object id of an authenticator
        /// </summary>
        /// <param name="oldAuthenticator">the authenticator holding the old id</param>
        /// <param name="newAuthenticator">the authenticator holding the new id</param>
        /// <param name="eventData">the data of the id update</param>
        /// <returns>true if updated, false otherwise</returns>
        bool UpdateObjectID(IAuthenticator oldAuthenticator, IAuthenticator newAuthenticator, out UpdateInternalIdContext eventData);

        /// <summary>
        /// Removes the blocked authentications of the given objects
        /// </summary>
        /// <param name="objectIDList">the object ids</param>
        void RemoveBlockedAuthentications(IList objectIDList);

        /// <summary>
        /// Removes the blocked authentications of the given objects
        /// </summary>
        /// <param name="ObjectIdDnList">the DN PKs of the objects</param>
        void RemoveBlockedAuthentications(uint[] ObjectIdDnList);

        /// <summary>
        /// Removes an authenticator
        /// </summary>
        /// <param name="objectId">the object id</param>
        void RemoveAuthenticator(string objectId);

        /// <summary>
        /// Gets the symmetric key of an object
        /// </summary>
        /// <param name="objectID">the object id</param>
        /// <returns>the symmetric key</returns>
        string GetSymmetricKey(string objectID);

        /// <summary>
        /// Gets all authenticators
        /// </summary>
        /// <returns>the authenticators</returns>
        IAuthenticator[] GetAllAuthenticators();

        /// <summary>
        /// Acquires lock on the authentication of an object
        /// </summary>
        /// <param name="objectId">the object id</param>
        /// <param name="timeout">timeout in seconds</param>
        /// <returns>a context object to pass to ReleaseAuthenticationLock</returns>
        object AcquireAuthenticationLock(string objectId, int timeout);

        /// <summary>
        /// Releases the authentication lock
        /// </summary>
        /// <param name="objectId">the object id</param>
        /// <param name="context">the context object given by AcquireAuthenticationLock</param>
        void ReleaseAuthenticationLock(string objectId, object context);
    }
}
