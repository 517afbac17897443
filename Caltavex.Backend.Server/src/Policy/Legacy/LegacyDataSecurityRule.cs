/*
 * Holds an older kind of data-security rule so that its stored content can be loaded and saved
 * again. It keeps a predicate, two messages, a data stamp, a security action, a weight, a policy
 * name, and monitoring and event settings for the default, user-proceed and user-abort cases.
 * Scalar settings are read from and written to attributes on the root element of an XML document
 * (InitFromXml_, WriteToXml_). Nested parts are read from and written to named children of the
 * base class's defItem_ (FillChildrenFromDefItem_, CommitToDefItem_). Every property setter stores
 * its field and then calls the base ToDefItem.
 */
using System;
using System.Xml;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy.Legacy
{
    /// <summary>
    /// This class is a legacy class which handles old data security
    /// rules deserialization, it's only usage is to save old rules
    /// so their content could be loaded in the newly added
    /// legacy rule node ui.
    /// This class will be removed if/when we drop support for 
    /// PolicyEditor 2.1 rules.
    /// </summary>
    public class LegacyDataSecurityRule : BaseRule
    {
        /// <summary>
        /// Schema version of this rule, reported to the base class through the Version_ override at
        /// the end of the class.
        /// </summary>
        public static readonly int Version = 1;

        /// <summary>
        /// Nested parts come from and go to defItem_ children: the predicate under "predicate", the
        /// messages under "message" and "messageOnAskUserProceed", and the stamp under
        /// "dataStamping".
        /// </summary>
        ComplexPredicate pred_;
        DefItem message_;
        DataStamp dataStamp_;
        DefItem messageOnAskUserProceed_;
        string policyName_;

        /// <summary>
        /// The enum fields come from and go to XML attributes as numeric strings; the matching
        /// attribute names are listed in XmlAttributes.
        /// </summary>
        MonitoringLevels monitoringLevelOnUserAbort_;
        EventActions eventActionOnUserAbort_;

        MonitoringLevels monitoringLevelOnUserProceed_;
        EventActions eventActionOnUserProceed_;

        MonitoringLevels monitoringLevel_;
        EventActions eventAction_;

        SecurityActions action_;
        int weight_;

        #region XmlAttributes

        /// <summary>
        /// This class holds consts of all xml attributes and tags that we need to use 
        /// when writing this rule as an xml, or reading it from one.
        /// </summary>
        public abstract class XmlAttributes
        {
            //
            // MODE: Write/Read
            //
            public const string TAG_RULE = "sr";    // <sr></sr>

            /// <summary>
            /// Each enum attribute holds the Int64 value of the enum as a decimal string, because
            /// WriteToXml_ writes Convert.ToInt64(field).ToString().
            /// </summary>
            public const string ATTR_ACTION = "action"; // action="0"
            public const string ATTR_EVENT_ACTION = "monitorAction"; // monitorAction="0"
            public const string ATTR_MON_LEVEL = "monitorLevel"; // monitorLevel="0"
            public const string ATTR_EVENT_ACTION_PROCEED = "proceedMonAction"; // proceedMonAction="0"
            /// <summary>
            /// The proceed and abort attributes may be missing from older XML; InitFromXml_ then
            /// falls back to LogOnly for the event actions and None for the levels.
            /// </summary>
            public const string ATTR_MON_LEVEL_PROCEED = "proceedMonLevel"; // proceedMonLevel="10"
            public const string ATTR_EVENT_ACTION_ABORT = "abortMonAction"; // abortMonAction="0"
            public const string ATTR_MON_LEVEL_ABORT = "abortMonLevel"; // abortMonLevel="10"
            public const string ATTR_POLICY = "policy"; // policy="2"
            /// <summary>
            /// Weight is optional on read; an absent or empty value leaves weight_ unchanged.
            /// </summary>
            public const string ATTR_WEIGHT = "weight"; // weight="0"
        }

        #endregion XmlAttributes

        #region ctors

        public LegacyDataSecurityRule(DefItem item)
            : base(item)
        {
        }

        public LegacyDataSecurityRule(PolicyDefinition def)
            : base(def)
        {
        }

        #region ICloneable

        /// <summary>
        /// Copy constructor used by Clone; keepId is passed to the base copy constructor unchanged.
        /// </summary>
        protected LegacyDataSecurityRule(LegacyDataSecurityRule copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        public override Object Clone(bool keepId)
        {
            return new LegacyDataSecurityRule(this, keepId);
        }

        #endregion ICloneable

        #endregion ctors

        public override RuleTypes Type
        {
            get { return RuleTypes.LegacyDataSecurity; }
        }

        /// <summary>
        /// Every setter below follows the same pattern: assign the backing field, then call
        /// ToDefItem, so each single property change triggers that call.
        /// </summary>
        public SecurityActions Action
        {
            get { return action_; }
            set { action_ = value; ToDefItem(); }
        }

        public EventActions EventAction
        {
            get { return eventAction_; }
            set { eventAction_ = value; ToDefItem(); }
        }

        public MonitoringLevels MonitoringLevel
        {
            get { return monitoringLevel_; }
            set { monitoringLevel_ = value; ToDefItem(); }
        }

        public EventActions EventActionOnUserProceed
        {
            get { return eventActionOnUserProceed_; }
            set { eventActionOnUserProceed_ = value; ToDefItem(); }
        }

        public MonitoringLevels MonitoringLevelOnUserProceed
        {
            get { return monitoringLevelOnUserProceed_; }
            set { monitoringLevelOnUserProceed_ = value; ToDefItem(); }
        }

        public EventActions EventActionOnUserAbort
        {
            get { return eventActionOnUserAbort_; }
            set { eventActionOnUserAbort_ = value; ToDefItem(); }
        }

        public MonitoringLevels MonitoringLevelOnUserAbort
        {
            get { return monitoringLevelOnUserAbort_; }
            set { monitoringLevelOnUserAbort_ = value; ToDefItem(); }
        }

        public DefItem MessageOnUserProceed
        {
            get { return messageOnAskUserProceed_; }
            set { messageOnAskUserProceed_ = value; ToDefItem(); }
        }

        public DefItem Message
        {
            get { return message_; }
            set { message_ = value; ToDefItem(); }
        }

        public DataStamp DataStamp
        {
            get { return dataStamp_; }
            set { dataStamp_ = value; ToDefItem(); }
        }

        /// <summary>
        /// Null is rejected here, so InitDefaults_ uses string.Empty rather than null; an empty
        /// name is still accepted.
        /// </summary>
        public string PolicyName
        {
            get { return policyName_; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                policyName_ = value;
                ToDefItem();
            }
        }

        public ComplexPredicate Predicate
        {
            get { return pred_; }
            set { pred_ = value; ToDefItem(); }
        }

        public int Weight
        {
            get { return weight_; }
            set { weight_ = value; ToDefItem(); }
        }

        #region Abstract props overrides

        /// <summary>
        /// The root element tag "sr" that the base class uses for this rule's XML.
        /// </summary>
        protected override string RuleXmlTag
        {
            get { return XmlAttributes.TAG_RULE; }
        }

        #endregion Abstract props overrides


        #region Abstract methods overrides
        /// <summary>
        /// Fills the children from the defItem_
        /// </summary>
        protected override void FillChildrenFromDefItem_()
        {
            try
            {
                // "predicate" is read without a ContainsKey check, so a DefItem lacking it fails
                // inside the try and ends up in the catch below.
                DefItem subNode = defItem_.Children["predicate"] as DefItem;
                pred_ = new ComplexPredicate(subNode);

                // The optional children are set to null when absent, so a reload does not keep
                // values left over from an earlier DefItem.
                if (defItem_.Children.ContainsKey("message"))
                {
                    message_ = defItem_.Children["message"] as DefItem;
                }
                else
                {
                    message_ = null;
                }

                if (defItem_.Children.ContainsKey("messageOnAskUserProceed"))
                {
                    messageOnAskUserProceed_ = defItem_.Children["messageOnAskUserProceed"] as DefItem;
                }
                else
                {
                    messageOnAskUserProceed_ = null;
                }

                if (defItem_.Children.ContainsKey("dataStamping"))
                {
                    dataStamp_ = new DataStamp(defItem_.Children["dataStamping"] as DefItem);
                }
                else
                {
                    dataStamp_ = null;
                }
            }
            catch (Exception oEx)
            {
                throw SOperationAbortedException.FromException(oEx, Errors.E_INVALID_PARAMETER, "The DefItem doesn't contain the proper child elements. LegacyDataSecurityRule initialization failed");
            }
        }

        /// <summary>
        /// Commits the children to the defItem_
        /// </summary>
        protected override void CommitToDefItem_()
        {
            // The children are cleared first so that a part whose field is now null is dropped
            // from the DefItem instead of lingering from an earlier commit.
            defItem_.Children.Clear();

            if (pred_ != null)
            {
                // The predicate and the data stamp are turned into DefItems, while the two message
                // DefItems are stored as they are.
                defItem_.Children["predicate"] = pred_.ToDefItem();
            }

            if (message_ != null)
            {
                defItem_.Children["message"] = message_;
            }


            if (messageOnAskUserProceed_ != null)
            {
                defItem_.Children["messageOnAskUserProceed"] = messageOnAskUserProceed_;
            }

            if (dataStamp_ != null)
            {
                defItem_.Children["dataStamping"] = dataStamp_.ToDefItem();
            }

            // The value string is set last, after all the children are in place.
            defItem_.Value = ToString();
        }

        #endregion Abstract methods overrides

        #region Abstract xml handling overrides

        /// <summary>
        /// Fills the rule object with the data in the xml file.
        /// </summary>
        /// <param name="baseXml">XmlDocument holding the base xml.</param>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            // Enum.Parse accepts numeric strings such as "0" and named values, with case ignored;
            // a value it cannot parse makes it throw.
            action_ = (SecurityActions)Enum.Parse(typeof(SecurityActions), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_ACTION, true), true);

            eventAction_ = (EventActions)Enum.Parse(typeof(EventActions), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_EVENT_ACTION, true), true);

            monitoringLevel_ = (MonitoringLevels)Enum.Parse(typeof(MonitoringLevels), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_MON_LEVEL, true), true);

            // For older XML, the fallback is passed as a numeric string:
            // Convert.ToInt64(EventActions.LogOnly).ToString() yields the enum's number, which
            // Enum.Parse turns back into LogOnly.
            eventActionOnUserProceed_ = (EventActions)Enum.Parse(typeof(EventActions), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_EVENT_ACTION_PROCEED, Convert.ToInt64(EventActions.LogOnly).ToString(), false), true);

            monitoringLevelOnUserProceed_ = (MonitoringLevels)Enum.Parse(typeof(MonitoringLevels), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_MON_LEVEL_PROCEED, Convert.ToInt64(MonitoringLevels.None).ToString(), false), true);

            eventActionOnUserAbort_ = (EventActions)Enum.Parse(typeof(EventActions), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_EVENT_ACTION_ABORT, Convert.ToInt64(EventActions.LogOnly).ToString(), false), true);
            
            monitoringLevelOnUserAbort_ = (MonitoringLevels)Enum.Parse(typeof(MonitoringLevels), XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_MON_LEVEL_ABORT, Convert.ToInt64(MonitoringLevels.None).ToString(), false), true);

            // The policy attribute is requested as required, and it is unescaped on the way in,
            // since WriteToXml_ escapes it on the way out.
            policyName_ = XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_POLICY, null, true));

            // The last argument here is false, unlike the required action, monitorAction and
            // monitorLevel reads above.
            string weight = XmlUtils.GetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_WEIGHT, false);
            if (!String.IsNullOrEmpty(weight))
            {
                // Convert.ToInt32 throws on text that is not a valid Int32, for example "abc" or
                // "99999999999".
                weight_ = Convert.ToInt32(weight);
            }
        }

        /// <summary>
        /// Writes this rule object as an xml string.
        /// </summary>
        /// <param name="baseXml">XmlDocument holding the base xml.</param>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            // The enums are written as numbers so InitFromXml_ can parse them back; for example, a
            // monitoring level of 10 becomes monitorLevel="10".
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_ACTION, Convert.ToInt64(action_).ToString(), false);

            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_EVENT_ACTION, Convert.ToInt64(eventAction_).ToString(), false);

            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_MON_LEVEL, Convert.ToInt64(monitoringLevel_).ToString(), false);

            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_EVENT_ACTION_PROCEED, Convert.ToInt64(eventActionOnUserProceed_).ToString(), false);

            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_MON_LEVEL_PROCEED, Convert.ToInt64(monitoringLevelOnUserProceed_).ToString(), false);

            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_EVENT_ACTION_ABORT, Convert.ToInt64(eventActionOnUserAbort_).ToString(), false);

            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_MON_LEVEL_ABORT, Convert.ToInt64(monitoringLevelOnUserAbort_).ToString(), false);
            
            // The policy name is escaped here and decoded in InitFromXml_, so a name containing
            // characters special to XML keeps its value across a save and load.
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_POLICY, XmlUtils.XmlEscape(policyName_), false);
            
            // The weight is always written, including 0, so a saved rule never takes the
            // missing-weight path on reload.
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, XmlAttributes.ATTR_WEIGHT, Convert.ToString(weight_), false);
        }

        protected override void InitDefaults_()
        {
            // All enum fields start at their zero value, which need not match the LogOnly/None
            // fallbacks InitFromXml_ uses for missing proceed and abort attributes.
            action_ = 0;
            eventAction_ = 0;
            monitoringLevel_ = 0;

            eventActionOnUserProceed_ = 0;
            monitoringLevelOnUserProceed_ = 0;
            
            eventActionOnUserAbort_ = 0;
            monitoringLevelOnUserAbort_ = 0;
            
            // Empty rather than null, in line with the PolicyName setter, which rejects null.
            policyName_ = string.Empty;
            weight_ = 0;
        }

        #endregion Abstract xml handling overrides

        protected override int Version_
        {
            get { return Version; }
        }
    }
}
