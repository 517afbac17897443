using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Holds when a search of the data by its tokenization rule finds matches weighing at least
    /// <see cref="MinWeight"/>. The rule is stored as the item's child "rule".
    /// </summary>
    [Serializable]
    public class TokenPredicate : BasePredicate
    {
        internal const string XML_TAG = "token";
        private const string ATTR_MIN_WEIGHT = "minWeight";
        private const string CHILD_RULE = "rule";

        private int minWeight_;
        private TokenizationRule tokenRule_;

        /// <summary>Reads the predicate and its rule from its item.</summary>
        public TokenPredicate(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new predicate in a new item of the definition.</summary>
        public TokenPredicate(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a predicate with a copy of its rule.</summary>
        protected TokenPredicate(TokenPredicate copyObject, bool keepId)
            : base(copyObject, keepId)
        {
            tokenRule_ = copyObject.tokenRule_ == null ? null : (TokenizationRule)copyObject.tokenRule_.Clone(keepId);
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new TokenPredicate(this, keepId);
        }

        /// <inheritdoc/>
        public override PredicateTypes Type
        {
            get { return PredicateTypes.Token; }
        }

        /// <summary>The least total weight of the matches for the predicate to hold.</summary>
        public int MinWeight
        {
            get { return minWeight_; }
            set { minWeight_ = value; }
        }

        /// <summary>The rule the data is searched by.</summary>
        public TokenizationRule TokenRule
        {
            get { return tokenRule_; }
            set { tokenRule_ = value; }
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
        protected override void InitDefaults_()
        {
            base.InitDefaults_();
            minWeight_ = 1;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            base.InitFromXml_(baseXml);
            minWeight_ = Convert.ToInt32(XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_MIN_WEIGHT, "1"), CultureInfo.InvariantCulture);
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            base.WriteToXml_(baseXml);
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_MIN_WEIGHT, minWeight_.ToString(CultureInfo.InvariantCulture), false);
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            DefItem rule = GetChildItem_(CHILD_RULE);
            tokenRule_ = rule == null ? null : new TokenizationRule(rule);
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            if (tokenRule_ != null)
            {
                defItem_.Children[CHILD_RULE] = tokenRule_.ToDefItem();
            }
            base.CommitToDefItem_();
        }
    }
}
