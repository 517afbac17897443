using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace Caltavex.Common.Login
{
    /// <summary>A console user with his rights, the containers he may reach and the role he acts in.</summary>
    [Serializable]
    public class PrivilegedPrincipal : IPrincipal
    {
        /// <summary>Creates the principal.</summary>
        /// <param name="allowedContainers">The containers he may reach; null or empty for all.</param>
        /// <param name="allowedContainersParents">The containers above them (shown, not reached).</param>
        public PrivilegedPrincipal(IIdentity identity, AccessRights accessRights, List<uint> allowedContainers,
            List<uint> allowedContainersParents, string roleName)
        {
            Identity = identity;
            AccessRights = accessRights;
            // Kept as empty lists for "all", as the managers' proxies read them.
            AllowedContainers = allowedContainers ?? new List<uint>();
            AllowedContainersParents = allowedContainersParents ?? new List<uint>();
            RoleName = roleName;
        }

        /// <inheritdoc/>
        public IIdentity Identity { get; private set; }

        /// <summary>His rights.</summary>
        public AccessRights AccessRights { get; private set; }

        /// <summary>The containers he may reach; empty for all.</summary>
        public List<uint> AllowedContainers { get; private set; }

        /// <summary>The containers above those he may reach.</summary>
        public List<uint> AllowedContainersParents { get; private set; }

        /// <summary>The role he acts in; empty when roles are not picked.</summary>
        public string RoleName { get; private set; }

        /// <inheritdoc/>
        public bool IsInRole(string role)
        {
            return role == RoleName;
        }
    }
}
