using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The device control body of a policy: its settings text is the security policy of ports, devices and file types (see SecurityPolicyFormatter).
    /// </summary>
    [Serializable]
    public class ProtectorPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 8;

        /// <summary>The name of the body's end-user messages definition.</summary>
        public const string EndUserMessagesDefinitionName = "$7-^$EndUserMsgs";

        /// <summary>An empty body with empty end-user messages and security rules definitions, which the server creates with the policy.</summary>
        public ProtectorPolicyBody()
            : this(string.Empty)
        {
            PolicyDefinition messages = PolicyDefinition.CreateOfflineDefinition(false);
            messages.Name = EndUserMessagesDefinitionName;
            Definitions[messages.Name] = messages;
            AddSecurityRulesDefinition_();
        }

        /// <summary>
        /// A body read from its settings text; the definitions the console writes after the security
        /// policy (each definition's text) become the body's definitions.
        /// </summary>
        public ProtectorPolicyBody(string legacyBody)
            : this(Parts_(legacyBody)[0], DefinitionsOf_(Parts_(legacyBody)), null)
        {
        }

        /// <summary>A body holding the given settings text and definitions.</summary>
        public ProtectorPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Protector, legacyBody, definitions, inlineDefinitions)
        {
        }

        private static List<string> Parts_(string legacyBody)
        {
            List<string> parts = new List<string>();
            string definitionStart = "<" + PolicyDefinition.ElementName + " ";
            if (legacyBody == null || !legacyBody.Contains(definitionStart))
            {
                parts.Add(legacyBody);
                return parts;
            }
            parts.Add(string.Empty);
            foreach (XmlNode node in XmlUtils.LoadXml("<body>" + legacyBody + "</body>").DocumentElement.ChildNodes)
            {
                if (node.Name == PolicyDefinition.ElementName)
                {
                    parts.Add(node.OuterXml);
                }
                else
                {
                    parts[0] += node.OuterXml;
                }
            }
            return parts;
        }

        private static IDictionary<string, PolicyDefinition> DefinitionsOf_(List<string> parts)
        {
            Dictionary<string, PolicyDefinition> definitions = new Dictionary<string, PolicyDefinition>();
            for (int i = 1; i < parts.Count; ++i)
            {
                PolicyDefinition definition = PolicyDefinition.FromXml_(XmlUtils.LoadXml(parts[i]).DocumentElement);
                definitions[definition.Name] = definition;
            }
            return definitions;
        }

        /// <summary>A copy of <paramref name="body"/> (settings text and definitions).</summary>
        public static ProtectorPolicyBody CreateFromBody(ProtectorPolicyBody body)
        {
            if (body == null) throw new ArgumentNullException("body");
            return new ProtectorPolicyBody(body.GetLegacyBody(), body.Definitions, body.InlineDefinitions);
        }
    }
}
