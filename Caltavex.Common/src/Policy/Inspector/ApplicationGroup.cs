using System;

using Caltavex.Utils;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// A group of applications: an item of the application groups definition whose value is the
    /// group's id and whose name and description are the group's.
    /// </summary>
    [Serializable]
    public class ApplicationGroup : IDefItemStorable
    {
        private readonly DefItem item_;

        /// <summary>Wraps a group item.</summary>
        public ApplicationGroup(DefItem item)
        {
            ArgumentGuard.NotNull(item, "item");
            item_ = item;
        }

        /// <summary>The item id.</summary>
        public object Id
        {
            get { return item_.Id; }
        }

        /// <summary>The group's name.</summary>
        public string Name
        {
            get { return item_.Name; }
            set { item_.Name = value; }
        }

        /// <summary>The group's description.</summary>
        public string Description
        {
            get { return item_.Description; }
            set { item_.Description = value; }
        }

        /// <summary>Whether the group is built in (cannot be edited or deleted).</summary>
        public bool BuiltIn
        {
            get { return item_.BuiltIn; }
        }

        /// <summary>When the group was last saved.</summary>
        public DateTime LastSaved
        {
            get { return item_.LastSaved; }
        }

        /// <summary>The group's item.</summary>
        public DefItem ToDefItem()
        {
            return item_;
        }
    }
}
