using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// A directory object (user, computer, group, container...) a policy is associated with.
    /// Two descriptors of the same object (id and type) are equal.
    /// </summary>
    [Serializable]
    public class EntityDescriptor
    {
        private readonly uint entityId_;
        private readonly uint entityType_;
        private readonly string entityName_;
        private bool readOnly_;

        /// <summary>Creates a descriptor.</summary>
        public EntityDescriptor(uint entityId, uint entityType, string entityName, bool readOnly)
        {
            entityId_ = entityId;
            entityType_ = entityType;
            entityName_ = entityName;
            readOnly_ = readOnly;
        }

        /// <summary>The directory object id.</summary>
        public uint EntityId
        {
            get { return entityId_; }
        }

        /// <summary>The directory object type (a DirectoryObject.ObjectType value).</summary>
        public uint EntityType
        {
            get { return entityType_; }
        }

        /// <summary>The directory object name.</summary>
        public string EntityName
        {
            get { return entityName_; }
        }

        /// <summary>Whether the association may not be removed.</summary>
        public bool ReadOnly
        {
            get { return readOnly_; }
            set { readOnly_ = value; }
        }

        /// <summary>Equal when id and type are.</summary>
        public override bool Equals(object obj)
        {
            EntityDescriptor other = obj as EntityDescriptor;
            return other != null && other.entityId_ == entityId_ && other.entityType_ == entityType_;
        }

        /// <summary>The hash of id and type.</summary>
        public override int GetHashCode()
        {
            return (int)(entityId_ * 31 + entityType_);
        }
    }
}
