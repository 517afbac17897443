using System;
using System.Security.Principal;

namespace Caltavex.Common.Login
{
    /// <summary>The identity a console session is known by: the user's, with a random id of the session.</summary>
    [Serializable]
    public class RandomIdentity : IIdentity
    {
        /// <summary>Creates the identity with a new random id.</summary>
        public RandomIdentity(string name, bool isAuthenticated, string authenticationType, Random idGenerator)
        {
            Name = name;
            IsAuthenticated = isAuthenticated;
            AuthenticationType = authenticationType;
            lock (idGenerator)
            {
                Id = idGenerator.Next();
            }
        }

        /// <summary>The session's id.</summary>
        public int Id { get; private set; }

        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public string AuthenticationType { get; private set; }

        /// <inheritdoc/>
        public bool IsAuthenticated { get; private set; }
    }
}
