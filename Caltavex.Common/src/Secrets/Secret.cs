using System;

namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// A secret value kept by the server under an id, global or bound to a directory object.
    /// </summary>
    [Serializable]
    public class Secret
    {
        private Secret(string secretId, string secretData, int? entityId, BoundEntityType entityType)
        {
            SecretId = secretId;
            SecretData = secretData;
            EntityId = entityId;
            EntityType = entityType;
        }

        /// <summary>The id of the secret.</summary>
        public string SecretId { get; private set; }

        /// <summary>The secret value.</summary>
        public string SecretData { get; private set; }

        /// <summary>The id of the object the secret belongs to; null for a global secret.</summary>
        public int? EntityId { get; private set; }

        /// <summary>The kind of object the secret belongs to.</summary>
        public BoundEntityType EntityType { get; private set; }

        /// <summary>
        /// Creates a secret that belongs to no object.
        /// </summary>
        public static Secret GlobalSecret(string secretId, string secretData)
        {
            return new Secret(secretId, secretData, null, BoundEntityType.Global);
        }

        /// <summary>
        /// Creates a secret of the object <paramref name="entityId"/>; a global entity type gives
        /// a global secret.
        /// </summary>
        public static Secret EntityBoundSecret(string secretId, string secretData, int? entityId, BoundEntityType entityType)
        {
            return entityType == BoundEntityType.Global
                ? GlobalSecret(secretId, secretData)
                : new Secret(secretId, secretData, entityId, entityType);
        }

        /// <summary>
        /// Returns true when <paramref name="secret"/> belongs to no object.
        /// </summary>
        public static bool IsGlobalSecret(Secret secret)
        {
            return secret.EntityType == BoundEntityType.Global;
        }
    }
}
