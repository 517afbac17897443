using System;
using System.Collections.Generic;

namespace Caltavex.Common.Login
{
    /// <summary>
    /// What a console user may do, per resource (logs, policies, clients...): a set of rights
    /// each. The resource "*" stands for every resource.
    /// </summary>
    [Serializable]
    public class AccessRights
    {
        /// <summary>The resource that stands for every resource.</summary>
        public const string AnyResource = "*";

        /// <summary>The rights on a resource. Names of other versions for the same right are aliases of it.</summary>
        [Flags]
        public enum Rights
        {
            None = 0,
            Read = 1,
            Write = 2,
            Add = 4,
            ViewFileShadowing = 8,
            ViewUserInformation = 16,
            GrantHDEKeys = 32,
            OpenFunctionality = 64,
            All = Read | Write | Add | ViewFileShadowing | ViewUserInformation | GrantHDEKeys | OpenFunctionality,
            View = Read,
            VIEW = Read,
            read = Read,
            RightR = Read,
            ReadOnly = Read,
            READ_ONLY = Read,
            Modify = Write,
            Update = Write,
            ViewShadow = ViewFileShadowing,
            VIEW_USER_INFORMATION = ViewUserInformation
        }

        private readonly Dictionary<string, Rights> rights_ = new Dictionary<string, Rights>();

        /// <summary>The resources rights are given on.</summary>
        public ICollection<string> Resources
        {
            get { return rights_.Keys; }
        }

        /// <summary>The rights on a resource.</summary>
        public Rights GetRights(string resource)
        {
            Rights rights, any;
            rights_.TryGetValue(resource, out rights);
            rights_.TryGetValue(AnyResource, out any);
            return rights | any;
        }

        /// <summary>Whether every one of the rights is held on the resource.</summary>
        public bool HasRights(string resource, Rights rights)
        {
            return (GetRights(resource) & rights) == rights;
        }

        /// <summary>Gives rights on a resource.</summary>
        public void AddRights(string resource, Rights rights)
        {
            Rights current;
            rights_.TryGetValue(resource, out current);
            rights_[resource] = current | rights;
        }

        /// <summary>Gives every right the other set holds.</summary>
        public void AddRights(AccessRights rights)
        {
            foreach (KeyValuePair<string, Rights> entry in rights.rights_)
            {
                AddRights(entry.Key, entry.Value);
            }
        }

        /// <summary>Takes rights on a resource away.</summary>
        public void RemoveRights(string resource, Rights rights)
        {
            Rights current;
            if (rights_.TryGetValue(resource, out current))
            {
                rights_[resource] = current & ~rights;
            }
        }

        /// <summary>Makes the set hold exactly the rights the other holds.</summary>
        public void SetRights(AccessRights rights)
        {
            rights_.Clear();
            AddRights(rights);
        }

        /// <summary>A copy of the set.</summary>
        public AccessRights Clone()
        {
            AccessRights copy = new AccessRights();
            copy.AddRights(this);
            return copy;
        }
    }
}
