using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// One item of a policy definition (a keyword, a rule, a predicate, a message...): a value
    /// with public and private information, and children that are other items or whole
    /// definitions. Its text form (<see cref="ToString"/>) is the item's XML fragment, stored
    /// beside its children text (<see cref="DefinitionRelationParsers"/>).
    /// </summary>
    [Serializable]
    public class DefItem : IDefItemNode
    {
        internal const string ElementName = "defItem";

        private object id_;
        private PolicyDefinition definition_;
        private string name_ = string.Empty;
        private string description_ = string.Empty;
        private string value_ = string.Empty;
        private string publicInfo_ = string.Empty;
        private string privateInfo_ = string.Empty;
        private bool builtIn_;
        private bool allowOnlyDirectDeletion_;
        private CompareModes comparisonMode_ = CompareModes.Equals;
        private DateTime lastSaved_;
        private string lastSavedBy_ = string.Empty;
        private string childrenString_;
        private bool isDirty_;
        private Dictionary<string, IDefItemNode> children_ = new Dictionary<string, IDefItemNode>();

        private DefItem(object id, PolicyDefinition definition, bool builtIn)
        {
            id_ = id;
            definition_ = definition;
            builtIn_ = builtIn;
        }

        #region Factories

        /// <summary>Creates an item of <paramref name="definition"/> from its XML fragment.</summary>
        public static DefItem CreateDefItem(object id, string itemXmlFragment, PolicyDefinition definition, bool builtIn)
        {
            if (itemXmlFragment == null) throw new ArgumentNullException("itemXmlFragment");
            DefItem item = FromXml_(XmlUtils.LoadXml(itemXmlFragment).DocumentElement, definition);
            item.id_ = id;
            item.builtIn_ = builtIn;
            item.isDirty_ = false;
            return item;
        }

        /// <summary>
        /// Creates an item of <paramref name="definition"/> holding the data and children of
        /// <paramref name="template"/>.
        /// </summary>
        public static DefItem CreateDefItem(object id, DefItem template, PolicyDefinition definition, bool builtIn)
        {
            if (template == null) throw new ArgumentNullException("template");
            DefItem item = template.Copy_(id, definition);
            item.builtIn_ = builtIn;
            return item;
        }

        internal static DefItem CreateNew_(PolicyDefinition definition, string value, string publicInfo, string privateInfo)
        {
            DefItem item = new DefItem(null, definition, definition != null && definition.BuiltIn);
            item.value_ = value ?? string.Empty;
            item.publicInfo_ = publicInfo ?? string.Empty;
            item.privateInfo_ = privateInfo ?? string.Empty;
            item.isDirty_ = true;
            return item;
        }

        #endregion

        #region Properties

        /// <summary>The item id; null until the item is stored.</summary>
        public object Id
        {
            get { return id_; }
            set { id_ = value; isDirty_ = true; }
        }

        /// <summary>The definition the item belongs to.</summary>
        public PolicyDefinition Definition
        {
            get { return definition_; }
            set { definition_ = value; }
        }

        /// <summary>The item name.</summary>
        public string Name
        {
            get { return name_; }
            set { name_ = value ?? string.Empty; Edited_(); }
        }

        /// <summary>The item description.</summary>
        public string Description
        {
            get { return description_; }
            set { description_ = value ?? string.Empty; Edited_(); }
        }

        /// <summary>The item value.</summary>
        public string Value
        {
            get { return value_; }
            set { value_ = value ?? string.Empty; Edited_(); }
        }

        /// <summary>Information shown with the item.</summary>
        public string PublicInfo
        {
            get { return publicInfo_; }
            set { publicInfo_ = value ?? string.Empty; Edited_(); }
        }

        /// <summary>Information kept with the item and not shown.</summary>
        public string PrivateInfo
        {
            get { return privateInfo_; }
            set { privateInfo_ = value ?? string.Empty; Edited_(); }
        }

        /// <summary>Whether the item is built in (cannot be edited or deleted).</summary>
        public bool BuiltIn
        {
            get { return builtIn_; }
            set { builtIn_ = value; }
        }

        /// <summary>Whether the item may be deleted only directly, not along with a parent.</summary>
        public bool AllowOnlyDirectDeletion
        {
            get { return allowOnlyDirectDeletion_; }
            set { allowOnlyDirectDeletion_ = value; isDirty_ = true; }
        }

        /// <summary>How a value is compared with the item's value (a size item: bigger, smaller or both).</summary>
        public CompareModes ComparisonMode
        {
            get { return comparisonMode_; }
            set { comparisonMode_ = value; Edited_(); }
        }

        /// <summary>When the item was last saved.</summary>
        public DateTime LastSaved
        {
            get { return lastSaved_; }
            set { lastSaved_ = value; }
        }

        /// <summary>Who last saved the item.</summary>
        public string LastSavedBy
        {
            get { return lastSavedBy_; }
            set { lastSavedBy_ = value ?? string.Empty; }
        }

        /// <summary>The children of the item, keyed by their path.</summary>
        public IDictionary<string, IDefItemNode> Children
        {
            get { return children_; }
        }

        /// <summary>
        /// The stored children text of the item as read; computed from <see cref="Children"/>
        /// when none was set.
        /// </summary>
        public string ChildrenString
        {
            get { return childrenString_ ?? DefinitionRelationParsers.GetChildrenString(children_); }
            set { childrenString_ = value; }
        }

        /// <summary>Whether the item changed since it was read.</summary>
        public bool IsDirty
        {
            get { return isDirty_; }
            set { isDirty_ = value; }
        }

        /// <summary>Always <see cref="DefObjType.Item"/>.</summary>
        public DefObjType ObjType
        {
            get { return DefObjType.Item; }
        }

        /// <summary>The entry of the item: its definition id, its id and the definition revision.</summary>
        public DefinitionEntry Entry
        {
            get
            {
                return definition_ == null ? new DefinitionEntry(null, id_, 0)
                    : new DefinitionEntry(definition_.Id, id_, definition_.Revision);
            }
        }

        #endregion

        #region Methods

        /// <summary>The item itself.</summary>
        public DefItem ToDefItem()
        {
            return this;
        }

        /// <summary>Records the item as removed from its definition.</summary>
        public void RemoveFromDefinition()
        {
            if (definition_ == null)
            {
                throw new InvalidOperationException("The item belongs to no definition");
            }
            definition_.ModificationsDescriptor.RemoveItem(this);
        }

        /// <summary>
        /// A copy of the item and (recursively) of its child items; with
        /// <paramref name="keepId"/> false the copy is a new item (no id) of the same definition.
        /// </summary>
        public object Clone(bool keepId)
        {
            DefItem copy = Copy_(keepId ? id_ : null, definition_);
            foreach (string key in new List<string>(copy.children_.Keys))
            {
                DefItem child = copy.children_[key] as DefItem;
                if (child != null)
                {
                    copy.children_[key] = (DefItem)child.Clone(keepId);
                }
            }
            return copy;
        }

        /// <summary>The XML fragment of the item.</summary>
        public override string ToString()
        {
            return ToXml_(new XmlDocument()).OuterXml;
        }

        /// <summary>
        /// Marks the item changed; a stored item's change is recorded in its definition's
        /// modifications, which a commit of the definition writes.
        /// </summary>
        private void Edited_()
        {
            isDirty_ = true;
            if (id_ != null && definition_ != null)
            {
                if (definition_.ModificationsDescriptor == null)
                {
                    definition_.ModificationsDescriptor = new DefModifications(definition_.Revision);
                }
                definition_.ModificationsDescriptor.EditItem(this);
            }
        }

        private DefItem Copy_(object id, PolicyDefinition definition)
        {
            DefItem copy = (DefItem)MemberwiseClone();
            copy.id_ = id;
            copy.definition_ = definition;
            copy.isDirty_ = true;
            copy.childrenString_ = null;
            copy.children_ = new Dictionary<string, IDefItemNode>(children_);
            return copy;
        }

        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName);
            if (id_ != null)
            {
                element.SetAttribute("id", Convert.ToString(id_, CultureInfo.InvariantCulture));
            }
            if (definition_ != null && definition_.Id != null)
            {
                element.SetAttribute("defId", Convert.ToString(definition_.Id, CultureInfo.InvariantCulture));
            }
            element.SetAttribute("builtIn", builtIn_.ToString());
            element.SetAttribute("allowOnlyDirectDeletion", allowOnlyDirectDeletion_.ToString());
            element.SetAttribute("comparisonMode", ((int)comparisonMode_).ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("lastSaved", lastSaved_.Ticks.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("lastSavedBy", lastSavedBy_);
            XmlUtils.AddChildElement(element, doc, "name", name_);
            XmlUtils.AddChildElement(element, doc, "description", description_);
            XmlUtils.AddChildElement(element, doc, "value", value_);
            XmlUtils.AddChildElement(element, doc, "publicInfo", publicInfo_);
            XmlUtils.AddChildElement(element, doc, "privateInfo", privateInfo_);
            return element;
        }

        internal static DefItem FromXml_(XmlElement element, PolicyDefinition definition)
        {
            string id = element.GetAttribute("id");
            DefItem item = new DefItem(id.Length == 0 ? null : DefinitionEntry.ParseId_(id), definition,
                element.GetAttribute("builtIn") == bool.TrueString);
            item.allowOnlyDirectDeletion_ = element.GetAttribute("allowOnlyDirectDeletion") == bool.TrueString;
            int mode;
            if (Int32.TryParse(element.GetAttribute("comparisonMode"), NumberStyles.Integer, CultureInfo.InvariantCulture, out mode))
            {
                item.comparisonMode_ = (CompareModes)mode;
            }
            long ticks;
            if (Int64.TryParse(element.GetAttribute("lastSaved"), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                item.lastSaved_ = new DateTime(ticks);
            }
            item.lastSavedBy_ = element.GetAttribute("lastSavedBy");
            item.name_ = ChildText_(element, "name");
            item.description_ = ChildText_(element, "description");
            item.value_ = ChildText_(element, "value");
            item.publicInfo_ = ChildText_(element, "publicInfo");
            item.privateInfo_ = ChildText_(element, "privateInfo");
            return item;
        }

        private static string ChildText_(XmlElement element, string name)
        {
            XmlElement child = element[name];
            return child == null ? string.Empty : child.InnerText;
        }

        #endregion
    }
}
