using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// An operator (<see cref="PredicateOps"/>) over child predicates. The children are stored as
    /// the item's children "0", "1", ... in their order.
    /// </summary>
    [Serializable]
    public class ComplexPredicate : BasePredicate
    {
        internal const string XML_TAG = "complex";
        private const string ATTR_OPERATOR = "op";
        private const string ATTR_AT_LEAST = "atLeast";

        private PredicateOps operator_;
        private int atLeast_;
        private List<BasePredicate> children_ = new List<BasePredicate>();

        /// <summary>Reads the predicate and its children from its item.</summary>
        public ComplexPredicate(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new empty AND predicate in a new item of the definition.</summary>
        public ComplexPredicate(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a predicate with copies of its children.</summary>
        protected ComplexPredicate(ComplexPredicate copyObject, bool keepId)
            : base(copyObject, keepId)
        {
            children_ = new List<BasePredicate>();
            foreach (BasePredicate child in copyObject.children_)
            {
                children_.Add((BasePredicate)child.Clone(keepId));
            }
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new ComplexPredicate(this, keepId);
        }

        /// <inheritdoc/>
        public override PredicateTypes Type
        {
            get { return PredicateTypes.Complex; }
        }

        /// <summary>The operator applied to the children.</summary>
        public PredicateOps Operator
        {
            get { return operator_; }
            set { operator_ = value; }
        }

        /// <summary>How many children must hold at least (0: as the operator says).</summary>
        public int AtLeast
        {
            get { return atLeast_; }
            set { atLeast_ = value; }
        }

        /// <summary>The child predicates, in order.</summary>
        public IList<BasePredicate> Children
        {
            get { return children_; }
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
            operator_ = PredicateOps.AND;
            atLeast_ = 0;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            base.InitFromXml_(baseXml);
            operator_ = GetEnumAttribute_(baseXml, ATTR_OPERATOR, PredicateOps.AND);
            atLeast_ = Convert.ToInt32(XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_AT_LEAST, "0"), CultureInfo.InvariantCulture);
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            base.WriteToXml_(baseXml);
            SetEnumAttribute_(baseXml, ATTR_OPERATOR, operator_);
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_AT_LEAST, atLeast_.ToString(CultureInfo.InvariantCulture), false);
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            children_ = new List<BasePredicate>();
            for (int i = 0; ; i++)
            {
                DefItem child = GetChildItem_(i.ToString(CultureInfo.InvariantCulture));
                if (child == null)
                {
                    break;
                }
                children_.Add(FromDefItem(child));
            }
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            for (int i = 0; i < children_.Count; i++)
            {
                defItem_.Children[i.ToString(CultureInfo.InvariantCulture)] = children_[i].ToDefItem();
            }
            base.CommitToDefItem_();
        }
    }
}
