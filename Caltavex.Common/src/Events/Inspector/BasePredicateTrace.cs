using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Events.Inspector
{
    /// <summary>
    /// How a predicate of a classification or security rule evaluated for an incident: the
    /// predicate (definition entry, name, kind) and its result. Written in the incident XML as a
    /// &lt;predicateTrace&gt; element.
    /// </summary>
    [Serializable]
    public class BasePredicateTrace
    {
        internal const string ElementName = "predicateTrace";

        /// <summary>The trace of a predicate, not evaluated yet.</summary>
        public BasePredicateTrace(BasePredicate predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");
            PredicateEntry = predicate.ToDefItem(false).Entry.ToString();
            Name = predicate.Name;
            Type = predicate.Type;
        }

        /// <summary>A trace read from the incident XML.</summary>
        protected BasePredicateTrace(XmlElement element)
        {
            PredicateEntry = element.GetAttribute("entry");
            Name = element.GetAttribute("name");
            Type = (PredicateTypes)int.Parse(element.GetAttribute("type"), CultureInfo.InvariantCulture);
            EvaluationResult = element.GetAttribute("result") == bool.TrueString;
        }

        /// <summary>The definition entry of the predicate's item.</summary>
        public string PredicateEntry { get; private set; }

        /// <summary>The predicate name.</summary>
        public string Name { get; private set; }

        /// <summary>The kind of predicate.</summary>
        public PredicateTypes Type { get; private set; }

        /// <summary>Whether the predicate held.</summary>
        public bool EvaluationResult { get; set; }

        /// <summary>The trace as a &lt;predicateTrace&gt; element.</summary>
        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName);
            element.SetAttribute("type", ((int)Type).ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("entry", PredicateEntry);
            element.SetAttribute("name", Name);
            element.SetAttribute("result", EvaluationResult.ToString());
            WriteXml_(element);
            return element;
        }

        /// <summary>Reads a trace written by <see cref="ToXml"/>.</summary>
        public static BasePredicateTrace Parse(XmlElement element)
        {
            switch ((PredicateTypes)int.Parse(element.GetAttribute("type"), CultureInfo.InvariantCulture))
            {
                case PredicateTypes.Tag:
                    return new TagPredicateTrace(element);
                case PredicateTypes.Token:
                    return new TokenPredicateTrace(element);
                default:
                    return new BasePredicateTrace(element);
            }
        }

        /// <summary>The traces of the &lt;predicateTrace&gt; children of an element.</summary>
        internal static List<BasePredicateTrace> ParseAll_(XmlElement parent)
        {
            List<BasePredicateTrace> traces = new List<BasePredicateTrace>();
            foreach (XmlElement element in parent.SelectNodes(ElementName))
            {
                traces.Add(Parse(element));
            }
            return traces;
        }

        /// <summary>Writes what the kind of trace adds.</summary>
        protected virtual void WriteXml_(XmlElement element)
        {
        }
    }

    /// <summary>The trace of a tag predicate: the tag of its classification rule.</summary>
    [Serializable]
    public class TagPredicateTrace : BasePredicateTrace
    {
        /// <summary>The trace of a tag predicate.</summary>
        public TagPredicateTrace(TagPredicate predicate)
            : base(predicate)
        {
            Tag = predicate.Rule == null ? null : predicate.Rule.Tag;
        }

        internal TagPredicateTrace(XmlElement element)
            : base(element)
        {
            Tag = element.GetAttribute("tag");
        }

        /// <summary>The tag of the classification rule; null for all data.</summary>
        public string Tag { get; private set; }

        /// <inheritdoc/>
        protected override void WriteXml_(XmlElement element)
        {
            element.SetAttribute("tag", Tag ?? string.Empty);
        }
    }

    /// <summary>The trace of a token predicate: the data items its matches were found in.</summary>
    [Serializable]
    public class TokenPredicateTrace : BasePredicateTrace
    {
        private readonly List<ItemRef> itemRefs_ = new List<ItemRef>();

        /// <summary>The trace of a token predicate.</summary>
        public TokenPredicateTrace(TokenPredicate predicate)
            : base(predicate)
        {
        }

        internal TokenPredicateTrace(XmlElement element)
            : base(element)
        {
            foreach (XmlElement item in element.SelectNodes("itemRef"))
            {
                itemRefs_.Add(new ItemRef(int.Parse(item.GetAttribute("id"), CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>The data items the matches were found in.</summary>
        public IList<ItemRef> ItemRefs
        {
            get { return itemRefs_; }
        }

        /// <summary>Records a data item a match was found in.</summary>
        public void AddItemRef(ItemRef itemRef)
        {
            itemRefs_.Add(itemRef);
        }

        /// <inheritdoc/>
        protected override void WriteXml_(XmlElement element)
        {
            foreach (ItemRef itemRef in itemRefs_)
            {
                XmlElement item = element.OwnerDocument.CreateElement("itemRef");
                item.SetAttribute("id", itemRef.DataItemId.ToString(CultureInfo.InvariantCulture));
                element.AppendChild(item);
            }
        }
    }

    /// <summary>A data item of an incident, by its id.</summary>
    [Serializable]
    public class ItemRef
    {
        /// <summary>The reference to a data item.</summary>
        public ItemRef(int dataItemId)
        {
            DataItemId = dataItemId;
        }

        /// <summary>The id of the data item.</summary>
        public int DataItemId { get; private set; }
    }

    /// <summary>Makes the trace of each kind of predicate.</summary>
    public static class PredicateTraceFactory
    {
        /// <summary>The trace of a predicate, of the class its kind needs.</summary>
        public static BasePredicateTrace GetPredicateTrace(BasePredicate predicate)
        {
            TagPredicate tag = predicate as TagPredicate;
            if (tag != null)
            {
                return new TagPredicateTrace(tag);
            }
            TokenPredicate token = predicate as TokenPredicate;
            return token != null ? new TokenPredicateTrace(token) : new BasePredicateTrace(predicate);
        }
    }
}
