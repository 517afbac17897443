/*
 * Holds a list of policy ids with a read-only flag that makes every Add overload throw
 * NotSupportedException. Array constructors copy the ids into a new list, while List constructors
 * keep the caller's list itself, so later edits by either side show up in both. Ids are appended
 * as given, duplicates included.
 */
using System;
using System.Collections.Generic;

namespace Caltavex.Backend.Server.Policy
{
    public class IdToPoliciesCacheValue
    {
        public IdToPoliciesCacheValue(uint policy)
            : this(policy, false)
        {
        }
        /// <summary>
        /// A single id becomes a one-element array and then a fresh list, as with the array
        /// constructors.
        /// </summary>
        public IdToPoliciesCacheValue(uint policy, bool isReadOnly)
        {
            uint[] policies = new uint[1];
            policies[0] = policy;
            _Init(policies, isReadOnly);
        }
        
        public IdToPoliciesCacheValue(uint[] policies)
        {
            _Init(policies, false);
        }

        public IdToPoliciesCacheValue(uint[] policies, bool isReadOnly)
        {
            _Init(policies, isReadOnly);
        }

        public IdToPoliciesCacheValue(List<uint> policies)
        {
            _Init(policies, false, true);
        }

        public IdToPoliciesCacheValue(List<uint> policies, bool isReadOnly)
        {
            _Init(policies, isReadOnly, true);
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
        }

        /// <summary>
        /// One-way: nothing in this class clears the flag again.
        /// </summary>
        public void SetReadOnly()
        {
            _isReadOnly = true;
        }

        public void Add(uint policy)
        {
            if (this.IsReadOnly)
            {
                throw new NotSupportedException(
                    "You cannot change a read only cache value");
            }
            _policies.Add(policy);
        }

        /// <summary>
        /// A null array reaches AddRange, which throws ArgumentNullException.
        /// </summary>
        public void Add(uint[] policies)
        {
            if (this.IsReadOnly)
            {
                throw new NotSupportedException(
                    "You cannot change a read only cache value");
            }
            _policies.AddRange(policies);
        }

        public void Add(List<uint> policies)
        {
            if (this.IsReadOnly)
            {
                throw new NotSupportedException(
                    "You cannot change a read only cache value");
            }
            _policies.AddRange(policies);
        }

        /// <summary>
        /// With duplicate false the internal list itself is returned, so changes made to it change
        /// this value; true gives an independent copy of the same ids in the same order.
        /// </summary>
        public List<uint> GetPolicies(bool duplicate)
        {
            if (duplicate)
            {
                List<uint> ret = new List<uint>(_policies.Count);
                ret.AddRange(_policies);
                return ret;
            }
            else
            {
                return _policies;
            }
        }

        public List<uint> GetPolicies()
        {
            return GetPolicies(false);
        }

        /// <summary>
        /// The null check is done here because the list built next is always non-null, which lets
        /// the list overload skip its own check.
        /// </summary>
        private void _Init(uint[] policies, bool isReadOnly)
        {
            if (policies == null)
            {
                throw new ArgumentNullException("policies");
            }

            List<uint> p = new List<uint>(policies.Length);
            p.AddRange(policies);

            _Init(p, isReadOnly, false);
        }

        /// <summary>
        /// validate is true only for caller-supplied lists; the list is stored without copying.
        /// </summary>
        private void _Init(List<uint> policies, bool isReadOnly, bool validate)
        {
            if (validate)
            {
                if (policies == null)
                {
                    throw new ArgumentNullException("policies");
                }
            }

            _policies = policies;
            _isReadOnly = isReadOnly;
        }

        private List<uint> _policies;
        private bool _isReadOnly;
    }
}
