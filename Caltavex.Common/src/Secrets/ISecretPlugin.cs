using System.Collections.Generic;

namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// Handles the secrets of one feature; the extra parameters name the object.
    /// </summary>
    public interface ISecretPlugin
    {
        /// <summary>
        /// Returns the secrets of the id, creating one first when <paramref name="generateAndGet"/>
        /// is set and there is none.
        /// </summary>
        ICollection<Secret> GetSecrets(string secretId, bool generateAndGet, IDictionary<string, object> additionalParams);

        /// <summary>Stores a secret.</summary>
        Secret InsertSecret(string secretId, string secretData, IDictionary<string, object> additionalParams);

        /// <summary>Removes the object's secrets; returns how many were removed.</summary>
        int RemoveSecrets(int? entityId, BoundEntityType entityType, IDictionary<string, object> additionalParams);
    }
}
