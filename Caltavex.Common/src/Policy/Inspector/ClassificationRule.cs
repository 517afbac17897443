using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The levels of classification.
    /// </summary>
    public enum ClassificationLevels
    {
        DataFiltering
    }

    /// <summary>
    /// A classification of data: the data is tagged with <see cref="Tag"/> when the rule's
    /// predicate holds. The predicate is stored as the item's child "predicate".
    /// </summary>
    [Serializable]
    public class ClassificationRule : BaseRule
    {
        private const string XML_TAG = "cr";
        private const string ATTR_TAG = "tag";
        private const string ATTR_SENSITIVITY = "sensitivity";
        private const string ATTR_USER_VISIBLE = "userVisible";
        private const string ATTR_LEVEL = "level";
        private const string CHILD_PREDICATE = "predicate";

        private const string METADATA_ROOT = "classifications";
        private const string METADATA_ITEM = "classification";

        /// <summary>
        /// Who classified the data.
        /// </summary>
        public enum Scope
        {
            /// <summary>The policy's rules.</summary>
            Policy,
            /// <summary>The user.</summary>
            User
        }

        /// <summary>
        /// What an event reports of a classification rule: its id and name, whether it was
        /// evaluated, and the decisions of the evaluation and of the user.
        /// </summary>
        [Serializable]
        public class Metadata
        {
            /// <summary>Creates empty metadata.</summary>
            public Metadata()
            {
            }

            /// <summary>Creates the metadata of a rule.</summary>
            public Metadata(ClassificationRule rule)
            {
                ArgumentGuard.NotNull(rule, "rule");
                Id = Convert.ToString(rule.Id);
                Name = rule.Name;
            }

            /// <summary>The rule id.</summary>
            public string Id { get; set; }
            /// <summary>The rule name.</summary>
            public string Name { get; set; }
            /// <summary>Whether the rule was evaluated.</summary>
            public bool Evaluated { get; set; }
            /// <summary>The result of the evaluation.</summary>
            public bool AutoDecision { get; set; }
            /// <summary>The user's decision.</summary>
            public bool ManualDecision { get; set; }
        }

        private ComplexPredicate predicate_;
        private string tag_;
        private string sensitivityLevel_;
        private bool userVisible_;
        private ClassificationLevels classificationLevel_;

        /// <summary>Reads the rule and its predicate from its item.</summary>
        public ClassificationRule(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new rule in a new item of the definition.</summary>
        public ClassificationRule(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a rule with a copy of its predicate.</summary>
        protected ClassificationRule(ClassificationRule copyObject, bool keepId)
            : base(copyObject, keepId)
        {
            predicate_ = copyObject.predicate_ == null ? null : (ComplexPredicate)copyObject.predicate_.Clone(keepId);
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new ClassificationRule(this, keepId);
        }

        /// <inheritdoc/>
        public override RuleTypes Type
        {
            get { return RuleTypes.Classification; }
        }

        /// <summary>The predicate the data must satisfy.</summary>
        public ComplexPredicate Predicate
        {
            get { return predicate_; }
            set { predicate_ = value; ToDefItem(); }
        }

        /// <summary>The tag given to classified data.</summary>
        public string Tag
        {
            get { return tag_; }
            set { tag_ = value; ToDefItem(); }
        }

        /// <summary>The name of the rule's sensitivity level, or null.</summary>
        public string SensitivityLevel
        {
            get { return sensitivityLevel_; }
            set { sensitivityLevel_ = value; ToDefItem(); }
        }

        /// <summary>Whether the user sees (and may overrule) the classification.</summary>
        public bool UserVisible
        {
            get { return userVisible_; }
            set { userVisible_ = value; ToDefItem(); }
        }

        /// <summary>The level of classification.</summary>
        public ClassificationLevels ClassificationLevel
        {
            get { return classificationLevel_; }
            set { classificationLevel_ = value; ToDefItem(); }
        }

        /// <summary>When the rule was last saved.</summary>
        public DateTime LastSaved
        {
            get { return defItem_.LastSaved; }
        }

        /// <summary>Who last saved the rule.</summary>
        public string LastSavedBy
        {
            get { return defItem_.LastSavedBy; }
        }

        /// <summary>
        /// Writes the metadata of the rules as &lt;classifications&gt;&lt;classification id="" name=""/&gt;...
        /// </summary>
        public static string GenerateMetadata(IEnumerable<ClassificationRule> rules)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(METADATA_ROOT);
            doc.AppendChild(root);
            foreach (ClassificationRule rule in rules)
            {
                Metadata metadata = new Metadata(rule);
                XmlElement element = (XmlElement)root.AppendChild(doc.CreateElement(METADATA_ITEM));
                element.SetAttribute("id", metadata.Id);
                element.SetAttribute("name", metadata.Name);
                element.SetAttribute("evaluated", Convert.ToInt32(metadata.Evaluated).ToString());
                element.SetAttribute("autoDecision", Convert.ToInt32(metadata.AutoDecision).ToString());
                element.SetAttribute("manualDecision", Convert.ToInt32(metadata.ManualDecision).ToString());
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Reads metadata written by <see cref="GenerateMetadata"/>; an empty text gives an empty list.
        /// </summary>
        public static List<Metadata> ParseMetadata(string metadataXml)
        {
            List<Metadata> result = new List<Metadata>();
            if (string.IsNullOrEmpty(metadataXml))
            {
                return result;
            }
            foreach (XmlElement element in XmlUtils.LoadXml(metadataXml).DocumentElement.SelectNodes(METADATA_ITEM))
            {
                Metadata metadata = new Metadata();
                metadata.Id = element.GetAttribute("id");
                metadata.Name = element.GetAttribute("name");
                metadata.Evaluated = ParseFlag_(element, "evaluated");
                metadata.AutoDecision = ParseFlag_(element, "autoDecision");
                metadata.ManualDecision = ParseFlag_(element, "manualDecision");
                result.Add(metadata);
            }
            return result;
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
            tag_ = string.Empty;
            sensitivityLevel_ = null;
            userVisible_ = false;
            classificationLevel_ = ClassificationLevels.DataFiltering;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            XmlElement root = baseXml.DocumentElement;
            tag_ = XmlUtils.GetAttributeValue(root, ATTR_TAG, string.Empty);
            sensitivityLevel_ = XmlUtils.GetAttributeValue(root, ATTR_SENSITIVITY);
            userVisible_ = bool.Parse(XmlUtils.GetAttributeValue(root, ATTR_USER_VISIBLE, bool.FalseString));
            classificationLevel_ = GetEnumAttribute_(baseXml, ATTR_LEVEL, ClassificationLevels.DataFiltering);
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            XmlElement root = baseXml.DocumentElement;
            XmlUtils.SetAttributeValue(root, ATTR_TAG, tag_ ?? string.Empty, false);
            if (sensitivityLevel_ != null)
            {
                XmlUtils.SetAttributeValue(root, ATTR_SENSITIVITY, sensitivityLevel_, false);
            }
            XmlUtils.SetAttributeValue(root, ATTR_USER_VISIBLE, userVisible_.ToString(), false);
            SetEnumAttribute_(baseXml, ATTR_LEVEL, classificationLevel_);
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            DefItem predicate = GetChildItem_(CHILD_PREDICATE);
            predicate_ = predicate == null ? null : new ComplexPredicate(predicate);
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            if (predicate_ != null)
            {
                defItem_.Children[CHILD_PREDICATE] = predicate_.ToDefItem();
            }
            base.CommitToDefItem_();
        }

        private static bool ParseFlag_(XmlElement element, string name)
        {
            return element.GetAttribute(name) == "1";
        }
    }
}
