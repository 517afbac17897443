// Placeholders for types the policy-a half writes (DefItem, DefItemRef, IDefItemNode,
// PolicyDefinition, SecurityActions, EventActions, MonitoringLevels, DataLabeling), holding only the
// members this half calls, so that this half builds and its tests run on its own.
// Delete this file when merging policy-a.
using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>A node of a definition tree: an item or a definition.</summary>
    public interface IDefItemNode
    {
    }

    /// <summary>A stored policy item: its XML value and its named children.</summary>
    [Serializable]
    public class DefItem : IDefItemNode
    {
        private readonly Dictionary<string, IDefItemNode> children_ = new Dictionary<string, IDefItemNode>();

        /// <summary>The item id; null until stored.</summary>
        public object Id { get; set; }
        /// <summary>The item name.</summary>
        public string Name { get; set; }
        /// <summary>The item description.</summary>
        public string Description { get; set; }
        /// <summary>The item's XML value.</summary>
        public string Value { get; set; }
        /// <summary>Whether the item is built in.</summary>
        public bool BuiltIn { get; set; }
        /// <summary>The definition holding the item.</summary>
        public PolicyDefinition Definition { get; set; }
        /// <summary>The named children.</summary>
        public IDictionary<string, IDefItemNode> Children { get { return children_; } }
        /// <summary>When the item was last saved.</summary>
        public DateTime LastSaved { get; set; }
        /// <summary>Who last saved the item.</summary>
        public string LastSavedBy { get; set; }

        /// <summary>Copies an item under a definition with a new id.</summary>
        public static DefItem CreateDefItem(object id, DefItem obj, PolicyDefinition def, bool builtIn)
        {
            DefItem item = new DefItem { Id = id, Name = obj.Name, Description = obj.Description, Value = obj.Value, Definition = def, BuiltIn = builtIn };
            foreach (KeyValuePair<string, IDefItemNode> child in obj.Children)
            {
                item.Children.Add(child.Key, child.Value);
            }
            return item;
        }
    }

    /// <summary>A reference to an item.</summary>
    [Serializable]
    public class DefItemRef : IDefItemNode
    {
        /// <summary>The referenced item.</summary>
        public DefItem TargetItem { get; set; }
    }

    /// <summary>A policy definition: a typed list of items.</summary>
    [Serializable]
    public class PolicyDefinition : IDefItemNode
    {
        /// <summary>The definition id.</summary>
        public object Id { get; set; }
        /// <summary>The definition name.</summary>
        public string Name { get; set; }

        /// <summary>Creates a definition not stored yet.</summary>
        public static PolicyDefinition CreateOfflineDefinition(bool readOnly)
        {
            return new PolicyDefinition();
        }

        /// <summary>Creates a new item of this definition.</summary>
        public DefItem GenerateDefItem(string value, string publicInfo, string privateInfo)
        {
            return new DefItem { Value = value, Definition = this };
        }
    }
}

namespace Caltavex.Common.Policy
{
    /// <summary>Placeholder of policy-a's enum.</summary>
    public enum SecurityActions { Undefined, Denied, PopUpDenied, PopUpApprove, PopUpNotify, Permitted, Allow }
    /// <summary>Placeholder of policy-a's enum.</summary>
    public enum EventActions { Undefined, None, LogOnly }
    /// <summary>Placeholder of policy-a's enum.</summary>
    public enum MonitoringLevels { Undefined, None }
    /// <summary>Placeholder of policy-a's enum.</summary>
    public enum DataLabeling { None, Not_Defined, Yes }
}
