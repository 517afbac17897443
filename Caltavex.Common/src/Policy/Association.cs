using System;
using System.Collections;
using System.Collections.Generic;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// How a policy reaches a directory object: the first associated object found and every
    /// associated object (hit) through which it applies, e.g. the user's group and OU.
    /// Enumerating an association yields its hits.
    /// </summary>
    [Serializable]
    public class Association : IEnumerable<EntityDescriptor>
    {
        private readonly object policyId_;
        private readonly EntityDescriptor entity_;
        private readonly List<EntityDescriptor> hits_ = new List<EntityDescriptor>();

        /// <summary>An association of the policy through the given object (which is not yet a hit).</summary>
        public Association(object policyId, uint entityId, uint entityType, string entityName, bool readOnly)
        {
            policyId_ = policyId;
            entity_ = new EntityDescriptor(entityId, entityType, entityName, readOnly);
        }

        /// <summary>The policy id.</summary>
        public object PolicyId
        {
            get { return policyId_; }
        }

        /// <summary>The first associated object found.</summary>
        public EntityDescriptor Entity
        {
            get { return entity_; }
        }

        /// <summary>Adds an object through which the policy applies.</summary>
        public void AddHit(uint entityId, uint entityType, string entityName, bool readOnly)
        {
            hits_.Add(new EntityDescriptor(entityId, entityType, entityName, readOnly));
        }

        /// <summary>Removes an object through which the policy applies.</summary>
        public void RemoveHit(EntityDescriptor hit)
        {
            hits_.Remove(hit);
        }

        /// <summary>Enumerates the hits.</summary>
        public IEnumerator<EntityDescriptor> GetEnumerator()
        {
            return hits_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
