using System;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The items added to, edited in and removed from a definition since it was read, at the
    /// revision the changes will be committed under. Each item is listed once: editing an added
    /// item keeps it added, and removing an added item forgets it.
    /// </summary>
    [Serializable]
    public class DefModifications
    {
        internal const string ElementName = "modifications";

        private readonly List<DefItem> added_ = new List<DefItem>();
        private readonly List<DefItem> edited_ = new List<DefItem>();
        private readonly List<DefItem> removed_ = new List<DefItem>();
        private uint revision_;

        /// <summary>Creates an empty descriptor for the given revision.</summary>
        public DefModifications(uint revision)
        {
            revision_ = revision;
        }

        /// <summary>The revision the changes belong to.</summary>
        public uint Revision
        {
            get { return revision_; }
        }

        /// <summary>Whether nothing was added, edited or removed.</summary>
        public bool IsEmpty
        {
            get { return added_.Count == 0 && edited_.Count == 0 && removed_.Count == 0; }
        }

        /// <summary>The added items.</summary>
        public IList<DefItem> AddedItems
        {
            get { return added_; }
        }

        /// <summary>The edited items.</summary>
        public IList<DefItem> EditedItems
        {
            get { return edited_; }
        }

        /// <summary>The removed items.</summary>
        public IList<DefItem> RemovedItems
        {
            get { return removed_; }
        }

        /// <summary>Records an added item.</summary>
        public void AddItem(DefItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (!added_.Contains(item))
            {
                removed_.Remove(item);
                added_.Add(item);
            }
        }

        /// <summary>Records an edited item (an added item stays added).</summary>
        public void EditItem(DefItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (!added_.Contains(item) && !edited_.Contains(item))
            {
                edited_.Add(item);
            }
        }

        /// <summary>Records a removed item (an added item is simply dropped).</summary>
        public void RemoveItem(DefItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (added_.Remove(item) && item.Id == null)
            {
                return;
            }
            edited_.Remove(item);
            if (!removed_.Contains(item))
            {
                removed_.Add(item);
            }
        }

        /// <summary>Forgets every change.</summary>
        public void Clear()
        {
            added_.Clear();
            edited_.Clear();
            removed_.Clear();
        }

        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName);
            element.SetAttribute("revision", revision_.ToString());
            AppendItems_(doc, element, "added", added_);
            AppendItems_(doc, element, "edited", edited_);
            AppendItems_(doc, element, "removed", removed_);
            return element;
        }

        internal static DefModifications FromXml_(XmlElement element, PolicyDefinition definition)
        {
            DefModifications result = new DefModifications(
                element.HasAttribute("revision") ? UInt32.Parse(element.GetAttribute("revision")) : definition.Revision);
            ReadItems_(element, "added", result.added_, definition);
            ReadItems_(element, "edited", result.edited_, definition);
            ReadItems_(element, "removed", result.removed_, definition);
            return result;
        }

        private static void AppendItems_(XmlDocument doc, XmlElement parent, string name, IList<DefItem> items)
        {
            XmlElement list = doc.CreateElement(name);
            foreach (DefItem item in items)
            {
                list.AppendChild(item.ToXml_(doc));
            }
            parent.AppendChild(list);
        }

        private static void ReadItems_(XmlElement parent, string name, IList<DefItem> items, PolicyDefinition definition)
        {
            XmlElement list = parent[name];
            if (list == null)
            {
                return;
            }
            foreach (XmlNode node in list.ChildNodes)
            {
                XmlElement itemElement = node as XmlElement;
                if (itemElement != null)
                {
                    items.Add(DefItem.FromXml_(itemElement, definition));
                }
            }
        }
    }
}
