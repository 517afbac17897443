using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// What a policy does with data that satisfies the rule's predicate (channel, classifications,
    /// destination lists): the security action, the event logged, the message shown to the user,
    /// the data stamp and label. The fields are the attributes of &lt;sr&gt;; the predicate,
    /// message and stamp are the item's children "predicate", "message" and "dataStamping".
    /// </summary>
    [Serializable]
    public class DataSecurityRule : BaseRule
    {
        private const string XML_TAG = "sr";
        private const string ATTR_ACTION = "action";
        private const string ATTR_EVENT_ACTION = "monitorAction";
        private const string ATTR_MON_LEVEL = "monitorLevel";
        private const string ATTR_POLICY = "policy";
        private const string ATTR_WEIGHT = "weight";
        private const string ATTR_DATA_LABEL = "dataLabel";
        private const string CHILD_PREDICATE = "predicate";
        private const string CHILD_MESSAGE = "message";
        private const string CHILD_DATA_STAMP = "dataStamping";

        private SecurityActions action_;
        private EventActions eventAction_;
        private MonitoringLevels monitoringLevel_;
        private string policyName_;
        private int weight_;
        private DataLabeling? dataLabel_;
        private ComplexPredicate predicate_;
        private DefItem message_;
        private DataStamp dataStamp_;

        /// <summary>Reads the rule from its item.</summary>
        public DataSecurityRule(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new rule in a new item of the definition.</summary>
        public DataSecurityRule(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a rule with a copy of its predicate.</summary>
        protected DataSecurityRule(DataSecurityRule copyObject, bool keepId)
            : base(copyObject, keepId)
        {
            predicate_ = copyObject.predicate_ == null ? null : (ComplexPredicate)copyObject.predicate_.Clone(keepId);
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new DataSecurityRule(this, keepId);
        }

        /// <inheritdoc/>
        public override RuleTypes Type
        {
            get { return RuleTypes.DataSecurity; }
        }

        /// <summary>The security action.</summary>
        public SecurityActions Action
        {
            get { return action_; }
            set { action_ = value; ToDefItem(); }
        }

        /// <summary>The event action.</summary>
        public EventActions EventAction
        {
            get { return eventAction_; }
            set { eventAction_ = value; ToDefItem(); }
        }

        /// <summary>The monitoring level.</summary>
        public MonitoringLevels MonitoringLevel
        {
            get { return monitoringLevel_; }
            set { monitoringLevel_ = value; ToDefItem(); }
        }

        /// <summary>The name of the policy the rule belongs to.</summary>
        public string PolicyName
        {
            get { return policyName_; }
            set { policyName_ = value ?? string.Empty; ToDefItem(); }
        }

        /// <summary>The rule's weight among the rules of its channel.</summary>
        public int Weight
        {
            get { return weight_; }
            set { weight_ = value; ToDefItem(); }
        }

        /// <summary>The data label, or null when the rule sets none.</summary>
        public DataLabeling? DataLabel
        {
            get { return dataLabel_; }
            set { dataLabel_ = value; ToDefItem(); }
        }

        /// <summary>The predicate the data must satisfy.</summary>
        public ComplexPredicate Predicate
        {
            get { return predicate_; }
            set { predicate_ = value; ToDefItem(); }
        }

        /// <summary>The end-user message item, or null.</summary>
        public DefItem Message
        {
            get { return message_; }
            set { message_ = value; ToDefItem(); }
        }

        /// <summary>The data stamp, or null.</summary>
        public DataStamp DataStamp
        {
            get { return dataStamp_; }
            set { dataStamp_ = value; ToDefItem(); }
        }

        /// <summary>The channel the rule applies to (see <see cref="RulesUtils.GetRelatedChannel(DataSecurityRule)"/>).</summary>
        public Channels GetRelatedChannel()
        {
            return RulesUtils.GetRelatedChannel(this);
        }

        /// <summary>The value of the rule's channel predicate (see <see cref="RulesUtils.GetRelatedValue"/>).</summary>
        public string GetRelatedValue(out ReservedDefinitions reservedDefinition)
        {
            return RulesUtils.GetRelatedValue(this, out reservedDefinition);
        }

        /// <summary>The rule's blacklist predicate, or null.</summary>
        public ComplexPredicate GetBlacklistComplexPredicate()
        {
            return RulesUtils.GetBlacklistComplexPredicate(this);
        }

        /// <inheritdoc/>
        protected override string RuleXmlTag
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
            action_ = SecurityActions.Undefined;
            eventAction_ = EventActions.Undefined;
            monitoringLevel_ = MonitoringLevels.Undefined;
            policyName_ = string.Empty;
            weight_ = 0;
            dataLabel_ = null;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            XmlElement root = baseXml.DocumentElement;
            action_ = GetEnumAttribute_(baseXml, ATTR_ACTION, SecurityActions.Undefined);
            eventAction_ = GetEnumAttribute_(baseXml, ATTR_EVENT_ACTION, EventActions.Undefined);
            monitoringLevel_ = GetEnumAttribute_(baseXml, ATTR_MON_LEVEL, MonitoringLevels.Undefined);
            policyName_ = XmlUtils.GetAttributeValue(root, ATTR_POLICY, string.Empty);
            weight_ = Convert.ToInt32(XmlUtils.GetAttributeValue(root, ATTR_WEIGHT, "0"), CultureInfo.InvariantCulture);
            dataLabel_ = XmlUtils.AttributeExists(root, ATTR_DATA_LABEL) ? GetEnumAttribute_(baseXml, ATTR_DATA_LABEL, DataLabeling.None) : (DataLabeling?)null;
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            XmlElement root = baseXml.DocumentElement;
            SetEnumAttribute_(baseXml, ATTR_ACTION, action_);
            SetEnumAttribute_(baseXml, ATTR_EVENT_ACTION, eventAction_);
            SetEnumAttribute_(baseXml, ATTR_MON_LEVEL, monitoringLevel_);
            XmlUtils.SetAttributeValue(root, ATTR_POLICY, policyName_ ?? string.Empty, false);
            XmlUtils.SetAttributeValue(root, ATTR_WEIGHT, weight_.ToString(CultureInfo.InvariantCulture), false);
            if (dataLabel_.HasValue)
            {
                SetEnumAttribute_(baseXml, ATTR_DATA_LABEL, dataLabel_.Value);
            }
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            DefItem predicate = GetChildItem_(CHILD_PREDICATE);
            predicate_ = predicate == null ? null : new ComplexPredicate(predicate);
            message_ = GetChildItem_(CHILD_MESSAGE);
            DefItem stamp = GetChildItem_(CHILD_DATA_STAMP);
            dataStamp_ = stamp == null ? null : new DataStamp(stamp);
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            if (predicate_ != null)
            {
                defItem_.Children[CHILD_PREDICATE] = predicate_.ToDefItem();
            }
            if (message_ != null)
            {
                defItem_.Children[CHILD_MESSAGE] = message_;
            }
            if (dataStamp_ != null)
            {
                defItem_.Children[CHILD_DATA_STAMP] = dataStamp_.ToDefItem();
            }
            base.CommitToDefItem_();
        }
    }
}
