using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The policies an agent applies, per security feature (body): each policy's name and revision,
    /// and whether the feature's policies are the user's or the machine's. Agents send it in the
    /// effective-policies attributes of their events as
    /// &lt;policies&gt;&lt;body name type&gt;&lt;policy name revision/&gt;...&lt;/body&gt;...&lt;/policies&gt;.
    /// </summary>
    public class PoliciesManager
    {
        private const string ROOT_ = "policies";
        private const string BODY_ = "body";
        private const string POLICY_ = "policy";
        private const string NAME_ = "name";
        private const string TYPE_ = "type";
        private const string REVISION_ = "revision";

        private readonly XmlDocument doc_ = new XmlDocument();

        /// <summary>
        /// A policy as the agent reported it.
        /// </summary>
        public class PolicyInformation
        {
            /// <summary>The policy name.</summary>
            public string Name { get; set; }

            /// <summary>The policy revision.</summary>
            public uint Revision { get; set; }

            /// <summary>Whether it is a user or a machine policy.</summary>
            public PolicyTypes PolicyType { get; set; }
        }

        /// <summary>
        /// Creates an empty list of policies.
        /// </summary>
        public PoliciesManager()
        {
            doc_.AppendChild(doc_.CreateElement(ROOT_));
        }

        /// <summary>
        /// Reads the list an agent sent (the text <see cref="ToXml"/> gave).
        /// </summary>
        public PoliciesManager(string xml)
        {
            doc_.LoadXml(xml);
        }

        /// <summary>
        /// Adds a policy of the security feature; the type given with the feature's first policy
        /// is the feature's type.
        /// </summary>
        public void AddPolicy(string securityFeature, string name, uint revision, PolicyTypes policyType)
        {
            XmlElement body = Body_(securityFeature);
            if (body == null)
            {
                body = (XmlElement)doc_.DocumentElement.AppendChild(doc_.CreateElement(BODY_));
                body.SetAttribute(NAME_, securityFeature);
                body.SetAttribute(TYPE_, ((int)policyType).ToString(CultureInfo.InvariantCulture));
            }
            XmlElement policy = (XmlElement)body.AppendChild(doc_.CreateElement(POLICY_));
            policy.SetAttribute(NAME_, name);
            policy.SetAttribute(REVISION_, revision.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The policies of the security feature by name; empty when it has none.
        /// </summary>
        public Dictionary<string, PolicyInformation> GetPoliciesByBody(string securityFeature)
        {
            Dictionary<string, PolicyInformation> result = new Dictionary<string, PolicyInformation>();
            XmlElement body = Body_(securityFeature);
            if (body != null)
            {
                PolicyTypes type = GetPolicyType(securityFeature);
                foreach (XmlElement policy in body.SelectNodes(POLICY_))
                {
                    PolicyInformation info = new PolicyInformation();
                    info.Name = policy.GetAttribute(NAME_);
                    info.Revision = UInt32.Parse(policy.GetAttribute(REVISION_), CultureInfo.InvariantCulture);
                    info.PolicyType = type;
                    result[info.Name] = info;
                }
            }
            return result;
        }

        /// <summary>
        /// Whether the security feature's policies are the user's or the machine's;
        /// <see cref="PolicyTypes.None"/> when it has none.
        /// </summary>
        public PolicyTypes GetPolicyType(string securityFeature)
        {
            XmlElement body = Body_(securityFeature);
            return body == null ? PolicyTypes.None : (PolicyTypes)Enum.Parse(typeof(PolicyTypes), body.GetAttribute(TYPE_));
        }

        /// <summary>
        /// The list as XML text.
        /// </summary>
        public string ToXml()
        {
            return doc_.DocumentElement.OuterXml;
        }

        private XmlElement Body_(string securityFeature)
        {
            foreach (XmlElement body in doc_.DocumentElement.SelectNodes(BODY_))
            {
                if (body.GetAttribute(NAME_) == securityFeature)
                {
                    return body;
                }
            }
            return null;
        }
    }
}
