using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The body of one feature of a policy: the feature's own settings text (the legacy body),
    /// the shared definitions it uses (by name) and the definitions carried inside the policy
    /// (inline, with their items). Enumerating a body yields its shared definitions.
    /// In the stored policy a body is <c>&lt;body feature version&gt;</c> holding
    /// <c>&lt;legacy&gt;</c>, <c>&lt;definitions&gt;</c> and <c>&lt;inlineDefinitions&gt;</c>.
    /// </summary>
    [Serializable]
    public abstract class BasePolicyBody : IEnumerable<PolicyDefinition>
    {
        internal const string ElementName = "body";

        private readonly string featureName_;
        private string legacyBody_;
        private readonly IDictionary<string, PolicyDefinition> definitions_;
        private readonly List<PolicyDefinition> inlineDefinitions_;
        private int bodyVersion_;

        /// <summary>Creates a body of the feature.</summary>
        protected BasePolicyBody(string featureName, string legacyBody,
            IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
        {
            if (featureName == null) throw new ArgumentNullException("featureName");
            featureName_ = featureName;
            legacyBody_ = legacyBody ?? string.Empty;
            definitions_ = definitions != null ? new Dictionary<string, PolicyDefinition>(definitions)
                : new Dictionary<string, PolicyDefinition>();
            inlineDefinitions_ = inlineDefinitions != null ? new List<PolicyDefinition>(inlineDefinitions)
                : new List<PolicyDefinition>();
        }

        /// <summary>
        /// Names the security rules definition of a new body ("$7-^$SecRules"), still empty: the
        /// policy's creation stores it, and the policy's tabs then keep the rules in it.
        /// </summary>
        protected void AddSecurityRulesDefinition_()
        {
            PolicyDefinition rules = PolicyDefinition.CreateOfflineDefinition(false);
            rules.Name = "$7-^$SecRules";
            definitions_[rules.Name] = rules;
        }

        /// <summary>The feature of the body ("$$$protector", "$$$settings"...).</summary>
        public string FeatureName
        {
            get { return featureName_; }
        }

        /// <summary>The version the body was read or set at.</summary>
        public int BodyVersion
        {
            get { return bodyVersion_; }
            internal set { bodyVersion_ = value; }
        }

        /// <summary>The shared definitions the body uses, keyed by definition name.</summary>
        public IDictionary<string, PolicyDefinition> Definitions
        {
            get { return definitions_; }
        }

        /// <summary>The definitions carried inside the policy.</summary>
        public List<PolicyDefinition> InlineDefinitions
        {
            get { return inlineDefinitions_; }
        }

        /// <summary>The feature's own settings text.</summary>
        public virtual string GetLegacyBody()
        {
            return legacyBody_;
        }

        /// <summary>Replaces the feature's own settings text.</summary>
        protected void SetLegacyBody_(string legacyBody)
        {
            legacyBody_ = legacyBody ?? string.Empty;
        }

        /// <summary>The feature's own settings text.</summary>
        public override string ToString()
        {
            return GetLegacyBody();
        }

        /// <summary>Enumerates the shared definitions.</summary>
        public IEnumerator<PolicyDefinition> GetEnumerator()
        {
            return definitions_.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal XmlElement ToXml_(XmlDocument doc, int version)
        {
            XmlElement element = doc.CreateElement(ElementName);
            element.SetAttribute("feature", featureName_);
            element.SetAttribute("version", version.ToString(CultureInfo.InvariantCulture));
            XmlElement legacy = doc.CreateElement("legacy");
            legacy.InnerText = GetLegacyBody();
            element.AppendChild(legacy);
            XmlElement definitions = doc.CreateElement("definitions");
            foreach (KeyValuePair<string, PolicyDefinition> definition in definitions_)
            {
                XmlElement entry = doc.CreateElement("def");
                entry.SetAttribute("key", definition.Key);
                entry.AppendChild(definition.Value.ToXml_(doc, true));
                definitions.AppendChild(entry);
            }
            element.AppendChild(definitions);
            XmlElement inline = doc.CreateElement("inlineDefinitions");
            foreach (PolicyDefinition definition in inlineDefinitions_)
            {
                inline.AppendChild(definition.ToXml_(doc, false));
            }
            element.AppendChild(inline);
            return element;
        }

        internal static BasePolicyBody FromXml_(XmlElement element, out int version)
        {
            string feature = element.GetAttribute("feature");
            if (!Int32.TryParse(element.GetAttribute("version"), NumberStyles.Integer, CultureInfo.InvariantCulture, out version))
            {
                version = 0;
            }
            XmlElement legacyElement = element["legacy"];
            string legacy = legacyElement == null ? string.Empty : legacyElement.InnerText;
            Dictionary<string, PolicyDefinition> definitions = new Dictionary<string, PolicyDefinition>();
            XmlElement definitionsElement = element["definitions"];
            if (definitionsElement != null)
            {
                foreach (XmlNode node in definitionsElement.ChildNodes)
                {
                    XmlElement entry = node as XmlElement;
                    if (entry != null)
                    {
                        definitions[entry.GetAttribute("key")] = PolicyDefinition.FromXml_(entry[PolicyDefinition.ElementName]);
                    }
                }
            }
            List<PolicyDefinition> inline = new List<PolicyDefinition>();
            XmlElement inlineElement = element["inlineDefinitions"];
            if (inlineElement != null)
            {
                foreach (XmlNode node in inlineElement.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        inline.Add(PolicyDefinition.FromXml_((XmlElement)node));
                    }
                }
            }
            BasePolicyBody body = Create_(feature, legacy, definitions, inline);
            body.bodyVersion_ = version;
            return body;
        }

        private static BasePolicyBody Create_(string feature, string legacy,
            IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inline)
        {
            switch (feature)
            {
                case PolicyFeatures.Protector:
                    return new ProtectorPolicyBody(legacy, definitions, inline);
                case PolicyFeatures.Encryptor:
                    return new EncryptorPolicyBody(legacy, definitions, inline);
                case PolicyFeatures.Settings:
                    return new SettingsPolicyBody(legacy, definitions, inline);
                case PolicyFeatures.Inspector:
                    return new InspectorPolicyBody(legacy, definitions, inline);
                case PolicyFeatures.Discovery:
                    return new DiscoveryPolicyBody(legacy, definitions, inline);
                case PolicyFeatures.Mobile:
                    return new MobilePolicyBody(legacy, definitions, inline);
                case PolicyFeatures.ProtectorAgent:
                    return new ProtectorAgentPolicyBody(legacy, definitions, inline);
                default:
                    return new ParameterizedPolicyBody(feature, legacy, definitions, inline);
            }
        }
    }
}
