using System;
using System.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Holds when the data is classified by its classification rule. The rule is stored as the
    /// item's child "rule"; a predicate without a rule stands for all data.
    /// </summary>
    [Serializable]
    public class TagPredicate : BasePredicate
    {
        internal const string XML_TAG = "tagPred";
        private const string CHILD_RULE = "rule";

        private ClassificationRule rule_;

        /// <summary>Reads the predicate and its rule from its item.</summary>
        public TagPredicate(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new predicate in a new item of the definition.</summary>
        public TagPredicate(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a predicate; the copy refers to the same rule.</summary>
        protected TagPredicate(TagPredicate copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new TagPredicate(this, keepId);
        }

        /// <inheritdoc/>
        public override PredicateTypes Type
        {
            get { return PredicateTypes.Tag; }
        }

        /// <summary>The classification rule, or null for all data.</summary>
        public ClassificationRule Rule
        {
            get { return rule_; }
            set { rule_ = value; }
        }

        /// <inheritdoc/>
        protected override string XmlTag_
        {
            get { return XML_TAG; }
        }

        /// <inheritdoc/>
        protected override int Version_
        {
            get { return 1; }
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            DefItem rule = GetChildItem_(CHILD_RULE);
            rule_ = rule == null ? null : new ClassificationRule(rule);
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            if (rule_ != null)
            {
                defItem_.Children[CHILD_RULE] = rule_.ToDefItem(false);
            }
            base.CommitToDefItem_();
        }
    }
}
