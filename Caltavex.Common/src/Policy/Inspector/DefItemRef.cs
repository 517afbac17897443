using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// A definition item whose only child is another item (the target), used by definitions
    /// that list items of other definitions (the rules of a policy, its end user messages).
    /// </summary>
    [Serializable]
    public class DefItemRef
    {
        private const string TargetKey_ = "target";

        private readonly DefItem item_;

        /// <summary>Creates a new reference item in <paramref name="definition"/>, recorded as added.</summary>
        public DefItemRef(PolicyDefinition definition)
        {
            if (definition == null) throw new ArgumentNullException("definition");
            item_ = definition.GenerateDefItem(string.Empty, string.Empty, string.Empty);
        }

        /// <summary>Wraps an existing reference item.</summary>
        public DefItemRef(DefItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            item_ = item;
        }

        /// <summary>The referred item; null when none is set.</summary>
        public DefItem TargetItem
        {
            get
            {
                IDefItemNode target;
                if (item_.Children.TryGetValue(TargetKey_, out target))
                {
                    return target as DefItem;
                }
                foreach (IDefItemNode child in item_.Children.Values)
                {
                    return child as DefItem;
                }
                return null;
            }
            set
            {
                item_.Children.Clear();
                if (value != null)
                {
                    item_.Children[TargetKey_] = value;
                }
                item_.ChildrenString = null;
                item_.IsDirty = true;
            }
        }

        /// <summary>The reference item itself.</summary>
        public DefItem ToDefItem()
        {
            return item_;
        }
    }
}
