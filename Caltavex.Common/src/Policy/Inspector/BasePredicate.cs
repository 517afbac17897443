using System;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Base of the predicates that classification and data security rules are built of.
    /// </summary>
    [Serializable]
    public abstract class BasePredicate : BaseDefItemStorable
    {
        private const string ATTR_TAG = "tag";

        private string tag_;

        /// <summary>Reads the predicate from its item.</summary>
        protected BasePredicate(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new predicate in a new item of the definition.</summary>
        protected BasePredicate(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a predicate.</summary>
        protected BasePredicate(BasePredicate copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        /// <summary>The kind of predicate.</summary>
        public abstract PredicateTypes Type { get; }

        /// <summary>A free mark of the predicate's role (e.g. a <see cref="PredicateTagValues"/> name).</summary>
        public string Tag
        {
            get { return tag_; }
            set { tag_ = value; }
        }

        /// <summary>
        /// Creates the predicate an item holds, by the element name of its value.
        /// </summary>
        internal static BasePredicate FromDefItem(DefItem item)
        {
            string tag = XmlUtils.LoadXml(item.Value).DocumentElement.Name;
            switch (tag)
            {
                case ComplexPredicate.XML_TAG:
                    return new ComplexPredicate(item);
                case ContextPredicate.XML_TAG:
                    return new ContextPredicate(item);
                case TokenPredicate.XML_TAG:
                    return new TokenPredicate(item);
                case TagPredicate.XML_TAG:
                    return new TagPredicate(item);
                default:
                    throw new ArgumentException("Not a predicate item: " + tag, "item");
            }
        }

        /// <summary>Reads the tag; derived classes read their own fields after it.</summary>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            tag_ = XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_TAG);
        }

        /// <summary>Writes the tag; derived classes write their own fields after it.</summary>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            if (tag_ != null)
            {
                XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_TAG, tag_, false);
            }
        }

        /// <summary>Sets the tag to none; derived classes set their own defaults after it.</summary>
        protected override void InitDefaults_()
        {
            tag_ = null;
        }
    }
}
