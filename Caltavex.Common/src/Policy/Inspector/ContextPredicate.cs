using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// A test of one context parameter (e.g. "Channel", "FileSize", "DataLocation") against
    /// values: the items of <see cref="ParameterValuesDefinition"/> listed in <see cref="Values"/>.
    /// The definition is stored as the item's child "def", the values as "0", "1", ...
    /// </summary>
    [Serializable]
    public class ContextPredicate : BasePredicate
    {
        /// <summary>
        /// The current version of the stored form; version 0 held the parameter as a number.
        /// </summary>
        public static readonly int Version = 1;

        internal const string XML_TAG = "context";
        private const string ATTR_PARAM = "param";
        private const string ATTR_COMPARE_MODE = "compareMode";
        private const string ATTR_OPERATOR = "operator";
        private const string CHILD_DEFINITION = "def";

        private string contextParameter_;
        private CompareModes compareMode_;
        private ConditionalOperators conditionalOperator_;
        private PolicyDefinition parameterValuesDefinition_;
        private List<DefItem> values_ = new List<DefItem>();

        /// <summary>Reads the predicate and its values from its item.</summary>
        public ContextPredicate(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new predicate in a new item of the definition.</summary>
        public ContextPredicate(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a predicate; the values stay the same items.</summary>
        protected ContextPredicate(ContextPredicate copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new ContextPredicate(this, keepId);
        }

        /// <inheritdoc/>
        public override PredicateTypes Type
        {
            get { return PredicateTypes.Context; }
        }

        /// <summary>The name of the tested context parameter.</summary>
        public string ContextParameter
        {
            get { return contextParameter_; }
            set { contextParameter_ = value; }
        }

        /// <summary>How the parameter's values are compared with the predicate's values.</summary>
        public CompareModes CompareMode
        {
            get { return compareMode_; }
            set { compareMode_ = value; }
        }

        /// <summary>How the matches of the values combine.</summary>
        public ConditionalOperators ConditionalOperator
        {
            get { return conditionalOperator_; }
            set { conditionalOperator_ = value; }
        }

        /// <summary>The definition the values are items of.</summary>
        public PolicyDefinition ParameterValuesDefinition
        {
            get { return parameterValuesDefinition_; }
            set { parameterValuesDefinition_ = value; }
        }

        /// <summary>The values (items of <see cref="ParameterValuesDefinition"/>).</summary>
        public IList<DefItem> Values
        {
            get { return values_; }
        }

        /// <inheritdoc/>
        protected override string XmlTag_
        {
            get { return XML_TAG; }
        }

        /// <inheritdoc/>
        protected override int Version_
        {
            get { return Version; }
        }

        /// <inheritdoc/>
        protected override void InitDefaults_()
        {
            base.InitDefaults_();
            contextParameter_ = string.Empty;
            compareMode_ = CompareModes.Equals;
            conditionalOperator_ = ConditionalOperators.Or;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            base.InitFromXml_(baseXml);
            contextParameter_ = XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_PARAM, string.Empty);
            compareMode_ = GetEnumAttribute_(baseXml, ATTR_COMPARE_MODE, CompareModes.Equals);
            conditionalOperator_ = GetEnumAttribute_(baseXml, ATTR_OPERATOR, ConditionalOperators.Or);
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            base.WriteToXml_(baseXml);
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_PARAM, contextParameter_ ?? string.Empty, false);
            SetEnumAttribute_(baseXml, ATTR_COMPARE_MODE, compareMode_);
            SetEnumAttribute_(baseXml, ATTR_OPERATOR, conditionalOperator_);
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            IDefItemNode def;
            parameterValuesDefinition_ = defItem_.Children.TryGetValue(CHILD_DEFINITION, out def) ? def as PolicyDefinition : null;
            values_ = new List<DefItem>();
            for (int i = 0; ; i++)
            {
                DefItem value = GetChildItem_(i.ToString(CultureInfo.InvariantCulture));
                if (value == null)
                {
                    break;
                }
                values_.Add(value);
            }
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            if (parameterValuesDefinition_ != null)
            {
                defItem_.Children[CHILD_DEFINITION] = parameterValuesDefinition_;
            }
            for (int i = 0; i < values_.Count; i++)
            {
                defItem_.Children[i.ToString(CultureInfo.InvariantCulture)] = values_[i];
            }
            base.CommitToDefItem_();
        }
    }
}
