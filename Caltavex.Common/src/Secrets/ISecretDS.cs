using System;
using System.Collections.Generic;

namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// A store of secrets.
    /// </summary>
    public interface ISecretDS : IDisposable
    {
        /// <summary>
        /// Stores a secret, first removing the object's other secrets of the id when
        /// <paramref name="removeOldSecrets"/> is set; returns the stored secret or null.
        /// </summary>
        Secret InsertSecret(string secretId, string secretData, int? entityId, BoundEntityType entityType, bool removeOldSecrets);

        /// <summary>
        /// Returns the object's secrets of the id.
        /// </summary>
        ICollection<Secret> GetSecrets(string secretId, int? entityId, BoundEntityType entityType);

        /// <summary>
        /// Returns the secrets of any of the ids of any of the objects.
        /// </summary>
        ICollection<Secret> GetSecrets(ICollection<string> secretIds, ICollection<int?> entityIds, ICollection<BoundEntityType> entityTypes);

        /// <summary>
        /// Removes the object's secrets of the id; returns how many were removed.
        /// </summary>
        int RemoveSecrets(string secretId, int? entityId, BoundEntityType entityType);

        /// <summary>
        /// Removes all the object's secrets; returns how many were removed.
        /// </summary>
        int RemoveAllSecrets(int? entityId, BoundEntityType entityType);
    }
}
