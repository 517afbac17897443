using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// What is known of an inspected data item: named parameters holding one or more string
    /// values ("Channel", "DataLocation", "DataSize", ...), named non-string values, and the item's
    /// id and its parent's id within the inspected data (a new context is the root: id 0, parent
    /// -1; a clone is a child of the cloned context with a new id).
    /// </summary>
    [Serializable]
    public class Context
    {
        /// <summary>
        /// Hands out the ids of the contexts cloned within one inspected data.
        /// </summary>
        [Serializable]
        public class IDGenerator
        {
            private int lastId_;

            /// <summary>Returns a new id (1, 2, ...).</summary>
            public int NextId()
            {
                return Interlocked.Increment(ref lastId_);
            }
        }

        private static readonly IDGenerator defaultGenerator_ = new IDGenerator();

        private readonly Dictionary<string, List<string>> info_ = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, object> nonStrings_ = new Dictionary<string, object>();
        private int id_;
        private int parentId_ = -1;

        /// <summary>The item's id.</summary>
        public int Id
        {
            get { return id_; }
        }

        /// <summary>The id of the item holding this one; -1 for the root.</summary>
        public int ParentId
        {
            get { return parentId_; }
        }

        /// <summary>
        /// The values of a parameter, or null when the context lacks it.
        /// </summary>
        public string[] this[string name]
        {
            get
            {
                List<string> values;
                return info_.TryGetValue(name, out values) ? values.ToArray() : null;
            }
        }

        /// <summary>Whether the context has the parameter.</summary>
        public bool Contains(string name)
        {
            return info_.ContainsKey(name);
        }

        /// <summary>
        /// Adds a value to a parameter; with replace (the default) the value replaces the
        /// parameter's values.
        /// </summary>
        public void AddInfo(string name, string value, bool replace = true)
        {
            List<string> values;
            if (replace || !info_.TryGetValue(name, out values))
            {
                values = new List<string>();
                info_[name] = values;
            }
            values.Add(value);
        }

        /// <summary>
        /// The first value of a parameter, or null when the context lacks it.
        /// </summary>
        public string GetSingleValue(string name)
        {
            List<string> values;
            return info_.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        /// <summary>Removes a parameter.</summary>
        public void RemoveInfo(string name)
        {
            info_.Remove(name);
        }

        /// <summary>Sets a named non-string value.</summary>
        public void AddNonString(string name, object value)
        {
            nonStrings_[name] = value;
        }

        /// <summary>A named non-string value, or null.</summary>
        public object GetNonString(string name)
        {
            object value;
            return nonStrings_.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Copies the parameters and non-string values of another context; with overwrite its
        /// values replace those this context has, otherwise this context's values are kept.
        /// </summary>
        public void MergeInfo(Context other, bool overwrite)
        {
            foreach (KeyValuePair<string, List<string>> pair in other.info_)
            {
                if (overwrite || !info_.ContainsKey(pair.Key))
                {
                    info_[pair.Key] = new List<string>(pair.Value);
                }
            }
            foreach (KeyValuePair<string, object> pair in other.nonStrings_)
            {
                if (overwrite || !nonStrings_.ContainsKey(pair.Key))
                {
                    nonStrings_[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// A copy of the context as a child of it, with an id from the process-wide generator.
        /// </summary>
        public Context Clone()
        {
            return Clone(defaultGenerator_);
        }

        /// <summary>
        /// The context as a &lt;context id="" parentId=""&gt; element with an
        /// &lt;item name=""&gt; per parameter holding its &lt;v&gt; values (the objects that are
        /// not text are left out).
        /// </summary>
        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("context");
            element.SetAttribute("id", id_.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("parentId", parentId_.ToString(CultureInfo.InvariantCulture));
            foreach (KeyValuePair<string, List<string>> pair in info_)
            {
                XmlElement item = doc.CreateElement("item");
                item.SetAttribute("name", pair.Key);
                foreach (string value in pair.Value)
                {
                    item.AppendChild(doc.CreateElement("v")).InnerText = value ?? string.Empty;
                }
                element.AppendChild(item);
            }
            return element;
        }

        /// <summary>
        /// Reads a context written by <see cref="ToXml"/>; without id attributes it gets
        /// <paramref name="id"/> and <paramref name="parentId"/>.
        /// </summary>
        public static Context Parse(XmlElement element, int id, int parentId)
        {
            Context context = new Context();
            context.id_ = element.HasAttribute("id") ? int.Parse(element.GetAttribute("id"), CultureInfo.InvariantCulture) : id;
            context.parentId_ = element.HasAttribute("parentId") ? int.Parse(element.GetAttribute("parentId"), CultureInfo.InvariantCulture) : parentId;
            foreach (XmlElement item in element.SelectNodes("item"))
            {
                List<string> values = new List<string>();
                foreach (XmlNode value in item.SelectNodes("v"))
                {
                    values.Add(value.InnerText);
                }
                context.info_[item.GetAttribute("name")] = values;
            }
            return context;
        }

        /// <summary>
        /// A copy of the context as a child of it, with an id from the generator.
        /// </summary>
        public Context Clone(IDGenerator idGenerator)
        {
            Context clone = new Context();
            clone.MergeInfo(this, true);
            clone.id_ = idGenerator.NextId();
            clone.parentId_ = id_;
            return clone;
        }
    }
}
