using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// A policy: its metadata (name, revision, scope, options...) and one body per feature.
    /// The stored form is the XML
    /// <c>&lt;dlpPolicy version [id]&gt;&lt;metadata .../&gt;&lt;bodies&gt;&lt;body feature version&gt;...&lt;/body&gt;&lt;/bodies&gt;&lt;/dlpPolicy&gt;</c>;
    /// the server keeps the policy with empty bodies (<see cref="ToString(bool)"/> with true) in
    /// its metadata column and the inner XML of the bodies (<see cref="BodiesString"/>) in its
    /// body column. Enumerating a policy yields its bodies. The associations (the directory
    /// objects the policy applies to) travel with the object and are stored apart.
    /// </summary>
    [Serializable]
    public class DlpPolicy : IEnumerable<BasePolicyBody>
    {
        /// <summary>The version of the policy XML this class writes.</summary>
        public const int Version = 5;

        /// <summary>The default "policyOptions" metadata attribute of an upgraded legacy policy.</summary>
        public const string DefaultPolicyOptions = "Both";

        /// <summary>The default "unclassifiedDevicesSecurity" metadata attribute of an upgraded legacy policy.</summary>
        public const string DefaultUnclassifiedDeviceSecurity = "Allow";

        private const string RootElement_ = "dlpPolicy";
        private const string MetadataElement_ = "metadata";
        private const string BodiesElement_ = "bodies";
        private const string DateFormat_ = "yyyy/MM/dd HH:mm:ss";

        private static readonly string[] knownAttributes_ = {
            "name", "description", "revision", "publishRevision", "lastSaved", "lastSavedBy", "isPublished", "source",
            "policyOptions", "policyVisibility", "useGlobalPolicyVisibility", "priority", "noOverride", "distance" };

        [Serializable]
        private class BodyEntry_
        {
            public string Feature;
            public int Version;
            public string Xml;
            public BasePolicyBody Body;
        }

        private object id_;
        private bool builtIn_;
        private bool isValid_ = true;
        private bool readOnly_;
        private bool filtered_;
        private string name_ = string.Empty;
        private string description_ = string.Empty;
        private uint revision_;
        private string publishRevision_ = string.Empty;
        private DateTime lastSaved_;
        private string lastSavedBy_ = string.Empty;
        private bool isPublished_;
        private string source_ = string.Empty;
        private PolicyOptions options_ = PolicyOptions.Both;
        private bool policyVisibility_ = true;
        private bool useGlobalPolicyVisibility_;
        private long priority_;
        private bool noOverride_;
        private int distance_;
        private Dictionary<string, string> otherAttributes_ = new Dictionary<string, string>();
        private Dictionary<string, string> customAttributes_ = new Dictionary<string, string>();
        private List<BodyEntry_> bodies_ = new List<BodyEntry_>();
        private List<EntityDescriptor> associations_ = new List<EntityDescriptor>();

        private DlpPolicy(object id, bool builtIn)
        {
            id_ = id;
            builtIn_ = builtIn;
        }

        #region Factories

        /// <summary>A new policy that is not stored yet (no id, no bodies).</summary>
        public static DlpPolicy CreateOfflinePolicy(bool builtIn)
        {
            return new DlpPolicy(null, builtIn);
        }

        /// <summary>A policy read from its XML text, not stored yet (no id).</summary>
        public static DlpPolicy CreateOfflinePolicy(string policyXml, bool builtIn)
        {
            return CreatePolicy(policyXml, null, builtIn);
        }

        /// <summary>A policy read from its XML document, not stored yet (no id).</summary>
        public static DlpPolicy CreateOfflinePolicy(XmlDocument policyXml, bool builtIn)
        {
            return CreatePolicy(policyXml, null, builtIn);
        }

        /// <summary>A stored policy read from its XML text (metadata, with or without bodies).</summary>
        public static DlpPolicy CreatePolicy(string policyXml, object id, bool builtIn)
        {
            if (policyXml == null) throw new ArgumentNullException("policyXml");
            return CreatePolicy(XmlUtils.LoadXml(policyXml), id, builtIn);
        }

        /// <summary>A stored policy read from its XML document.</summary>
        public static DlpPolicy CreatePolicy(XmlDocument policyXml, object id, bool builtIn)
        {
            if (policyXml == null) throw new ArgumentNullException("policyXml");
            DlpPolicy policy = new DlpPolicy(id, builtIn);
            policy.ReadXml_(policyXml.DocumentElement);
            return policy;
        }

        /// <summary>
        /// A placeholder for a stored policy that holds only its id, revision and built-in flag,
        /// e.g. one that could not be read (<paramref name="isValid"/> false).
        /// </summary>
        public static DlpPolicy CreatePolicy(bool isValid, object id, uint revision, bool builtIn)
        {
            DlpPolicy policy = new DlpPolicy(id, builtIn);
            policy.isValid_ = isValid;
            policy.revision_ = revision;
            return policy;
        }

        /// <summary>A copy of <paramref name="template"/> under the given id and revision.</summary>
        public static DlpPolicy CreatePolicy(DlpPolicy template, object id, uint revision)
        {
            if (template == null) throw new ArgumentNullException("template");
            DlpPolicy policy = template.Copy(id);
            policy.revision_ = revision;
            return policy;
        }

        /// <summary>A copy of <paramref name="policy"/> marked as published at the given revision.</summary>
        public static DlpPolicy CreatePublishedPolicy(DlpPolicy policy, uint revision)
        {
            DlpPolicy result = CreatePolicy(policy, policy.Id, revision);
            result.isPublished_ = true;
            return result;
        }

        /// <summary>The id attribute of a policy XML text; null when it has none.</summary>
        public static string ParsePolicyId(string policyXml)
        {
            XmlElement root = XmlUtils.LoadXml(policyXml).DocumentElement;
            return root.HasAttribute("id") ? root.GetAttribute("id") : null;
        }

        /// <summary>A copy of the policy (bodies, metadata, associations) under the given id.</summary>
        public DlpPolicy Copy(object id)
        {
            DlpPolicy copy = CreatePolicy(ToXml(false), id, builtIn_);
            copy.isValid_ = isValid_;
            copy.readOnly_ = readOnly_;
            copy.filtered_ = filtered_;
            copy.associations_.AddRange(associations_);
            return copy;
        }

        #endregion

        #region Metadata

        /// <summary>The policy id; null until stored.</summary>
        public object Id
        {
            get { return id_; }
            set { id_ = value; }
        }

        /// <summary>Whether the policy is built in (cannot be edited or deleted).</summary>
        public bool BuiltIn
        {
            get { return builtIn_; }
            set { builtIn_ = value; }
        }

        /// <summary>False for a placeholder of a policy that could not be read.</summary>
        public bool IsValid
        {
            get { return isValid_; }
        }

        /// <summary>Whether the current user may only view the policy.</summary>
        public bool ReadOnly
        {
            get { return readOnly_; }
            set { readOnly_ = value; }
        }

        /// <summary>Whether associations the current user may not see were left out.</summary>
        public bool Filtered
        {
            get { return filtered_; }
            set { filtered_ = value; }
        }

        /// <summary>The policy name.</summary>
        public string Name
        {
            get { return name_; }
            set { name_ = value ?? string.Empty; }
        }

        /// <summary>The policy description.</summary>
        public string Description
        {
            get { return description_; }
            set { description_ = value ?? string.Empty; }
        }

        /// <summary>The committed revision.</summary>
        public uint Revision
        {
            get { return revision_; }
            set { revision_ = value; }
        }

        /// <summary>The publishing revision clients get with the policy.</summary>
        public string PublishRevision
        {
            get { return publishRevision_; }
            set { publishRevision_ = value ?? string.Empty; }
        }

        /// <summary>When the policy was last saved.</summary>
        public DateTime LastSaved
        {
            get { return lastSaved_; }
            set { lastSaved_ = value; }
        }

        /// <summary>Who last saved the policy.</summary>
        public string LastSavedBy
        {
            get { return lastSavedBy_; }
            set { lastSavedBy_ = value ?? string.Empty; }
        }

        /// <summary>Whether this is a published copy of the policy.</summary>
        public bool IsPublished
        {
            get { return isPublished_; }
            set { isPublished_ = value; }
        }

        /// <summary>Where the published policy comes from (the servers that published it).</summary>
        public string Source
        {
            get { return source_; }
            set { source_ = value ?? string.Empty; }
        }

        /// <summary>The scope and options of the policy.</summary>
        public PolicyOptions Options
        {
            get { return options_; }
            set { options_ = value; }
        }

        /// <summary>Whether the policy is visible to every administrator.</summary>
        public bool PolicyVisibility
        {
            get { return policyVisibility_; }
            set { policyVisibility_ = value; }
        }

        /// <summary>Whether the visibility of the global policy applies instead of <see cref="PolicyVisibility"/>.</summary>
        public bool UseGlobalPolicyVisibility
        {
            get { return useGlobalPolicyVisibility_; }
            set { useGlobalPolicyVisibility_ = value; }
        }

        /// <summary>The order of the policy among the policies of its feature (0 for none).</summary>
        public long Priority
        {
            get { return priority_; }
            set { priority_ = value; }
        }

        /// <summary>Whether more specific policies may not override this one.</summary>
        public bool NoOverride
        {
            get { return noOverride_; }
            set { noOverride_ = value; }
        }

        /// <summary>The distance (in the directory) from the associated object to the client; smaller is more specific.</summary>
        public int Distance
        {
            get { return distance_; }
            set { distance_ = value; }
        }

        /// <summary>A custom attribute; null when not set.</summary>
        public string GetCustomAttribute(string name)
        {
            string value;
            return customAttributes_.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Sets a custom attribute (kept in the policy XML).</summary>
        public void SetCustomAttribute(string name, string value)
        {
            if (name == null) throw new ArgumentNullException("name");
            customAttributes_[name] = value ?? string.Empty;
        }

        #endregion

        #region Associations

        /// <summary>The number of associations.</summary>
        public int AssociationsCount
        {
            get { return associations_.Count; }
        }

        /// <summary>Enumerates the associations (<see cref="EntityDescriptor"/>).</summary>
        public IEnumerator GetAssociationsEnumerator()
        {
            return associations_.GetEnumerator();
        }

        /// <summary>Associates the policy with a directory object (once).</summary>
        public void AddAssociation(EntityDescriptor association)
        {
            if (association == null) throw new ArgumentNullException("association");
            if (!associations_.Contains(association))
            {
                associations_.Add(association);
            }
        }

        /// <summary>Removes an association.</summary>
        public void RemoveAssociation(EntityDescriptor association)
        {
            associations_.Remove(association);
        }

        /// <summary>Removes every association.</summary>
        public void ClearAssociations()
        {
            associations_.Clear();
        }

        /// <summary>Adds the associations of this policy to <paramref name="target"/>.</summary>
        public void CopyAssociations(DlpPolicy target)
        {
            if (target == null) throw new ArgumentNullException("target");
            foreach (EntityDescriptor association in associations_)
            {
                target.AddAssociation(association);
            }
        }

        #endregion

        #region Bodies

        /// <summary>The number of bodies.</summary>
        public int BodiesCount
        {
            get { return bodies_.Count; }
        }

        /// <summary>Whether the policy has a body of the feature.</summary>
        public bool HasBody(string feature)
        {
            return FindEntry_(feature) != null;
        }

        /// <summary>The body of the feature; null when the policy has none.</summary>
        public BasePolicyBody GetBody(string feature)
        {
            int version;
            return GetBody(feature, out version);
        }

        /// <summary>The body of the feature and its version; null (and 0) when the policy has none.</summary>
        public BasePolicyBody GetBody(string feature, out int version)
        {
            BodyEntry_ entry = FindEntry_(feature);
            if (entry == null)
            {
                version = 0;
                return null;
            }
            version = entry.Version;
            return Parse_(entry);
        }

        /// <summary>Sets (or replaces) the body of its own feature at the given version.</summary>
        public void SetBody(BasePolicyBody body, int version)
        {
            if (body == null) throw new ArgumentNullException("body");
            SetBody(body.FeatureName, body, version);
        }

        /// <summary>Sets (or replaces) the body of its own feature, keeping the version the body has.</summary>
        public void SetBody(BasePolicyBody body)
        {
            if (body == null) throw new ArgumentNullException("body");
            SetBody(body.FeatureName, body, body.BodyVersion);
        }

        /// <summary>Sets (or replaces) the body of the feature at the given version.</summary>
        public void SetBody(string feature, BasePolicyBody body, int version)
        {
            if (feature == null) throw new ArgumentNullException("feature");
            if (body == null) throw new ArgumentNullException("body");
            BodyEntry_ entry = FindEntry_(feature);
            if (entry == null)
            {
                entry = new BodyEntry_();
                entry.Feature = feature;
                bodies_.Add(entry);
            }
            body.BodyVersion = version;
            entry.Version = version;
            entry.Body = body;
            entry.Xml = null;
        }

        /// <summary>The features of the bodies, separated by commas.</summary>
        public string GetFeaturesString()
        {
            return string.Join(",", GetFeaturesStrings());
        }

        /// <summary>The features of the bodies.</summary>
        public string[] GetFeaturesStrings()
        {
            return bodies_.ConvertAll(entry => entry.Feature).ToArray();
        }

        /// <summary>The inner XML of the bodies element: one <c>&lt;body&gt;</c> per feature.</summary>
        public string BodiesString
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement bodies = doc.CreateElement(BodiesElement_);
                AppendBodies_(doc, bodies);
                return bodies.InnerXml;
            }
            set
            {
                bodies_.Clear();
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                XmlDocument doc = XmlUtils.LoadXml("<" + BodiesElement_ + ">" + value + "</" + BodiesElement_ + ">");
                ReadBodies_(doc.DocumentElement);
            }
        }

        /// <summary>Enumerates the bodies.</summary>
        public IEnumerator<BasePolicyBody> GetEnumerator()
        {
            foreach (BodyEntry_ entry in bodies_.ToArray())
            {
                yield return Parse_(entry);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private BodyEntry_ FindEntry_(string feature)
        {
            return bodies_.Find(entry => entry.Feature == feature);
        }

        private static BasePolicyBody Parse_(BodyEntry_ entry)
        {
            if (entry.Body == null)
            {
                int version;
                entry.Body = BasePolicyBody.FromXml_(XmlUtils.LoadXml(entry.Xml).DocumentElement, out version);
                entry.Xml = null;
            }
            return entry.Body;
        }

        #endregion

        #region XML

        /// <summary>The XML text of the policy (without its id).</summary>
        public override string ToString()
        {
            return ToString(false, false);
        }

        /// <summary>The XML text of the policy, with empty bodies when <paramref name="metadataOnly"/>.</summary>
        public string ToString(bool metadataOnly)
        {
            return ToString(metadataOnly, false);
        }

        /// <summary>
        /// The XML text of the policy, with empty bodies when <paramref name="metadataOnly"/> and
        /// with its id when <paramref name="includeId"/> (the published text agents read).
        /// </summary>
        public string ToString(bool metadataOnly, bool includeId)
        {
            return ToXml_(metadataOnly, includeId).DocumentElement.OuterXml;
        }

        /// <summary>The XML document of the policy (without its id), with empty bodies when <paramref name="metadataOnly"/>.</summary>
        public XmlDocument ToXml(bool metadataOnly)
        {
            return ToXml_(metadataOnly, false);
        }

        private XmlDocument ToXml_(bool metadataOnly, bool includeId)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(RootElement_);
            doc.AppendChild(root);
            root.SetAttribute("version", Version.ToString(CultureInfo.InvariantCulture));
            if (includeId && id_ != null)
            {
                root.SetAttribute("id", Convert.ToString(id_, CultureInfo.InvariantCulture));
            }
            XmlElement metadata = doc.CreateElement(MetadataElement_);
            root.AppendChild(metadata);
            foreach (KeyValuePair<string, string> attribute in otherAttributes_)
            {
                metadata.SetAttribute(attribute.Key, attribute.Value);
            }
            metadata.SetAttribute("name", name_);
            metadata.SetAttribute("description", description_);
            metadata.SetAttribute("revision", revision_.ToString(CultureInfo.InvariantCulture));
            metadata.SetAttribute("publishRevision", publishRevision_);
            metadata.SetAttribute("lastSaved", lastSaved_.ToString(DateFormat_, CultureInfo.InvariantCulture));
            metadata.SetAttribute("lastSavedBy", lastSavedBy_);
            metadata.SetAttribute("isPublished", isPublished_.ToString());
            metadata.SetAttribute("source", source_);
            metadata.SetAttribute("policyOptions", options_.ToString());
            metadata.SetAttribute("policyVisibility", policyVisibility_.ToString());
            metadata.SetAttribute("useGlobalPolicyVisibility", useGlobalPolicyVisibility_.ToString());
            metadata.SetAttribute("priority", priority_.ToString(CultureInfo.InvariantCulture));
            metadata.SetAttribute("noOverride", noOverride_.ToString());
            metadata.SetAttribute("distance", distance_.ToString(CultureInfo.InvariantCulture));
            XmlElement custom = doc.CreateElement("customAttributes");
            foreach (KeyValuePair<string, string> attribute in customAttributes_)
            {
                XmlElement element = doc.CreateElement("attribute");
                element.SetAttribute("name", attribute.Key);
                element.SetAttribute("value", attribute.Value);
                custom.AppendChild(element);
            }
            metadata.AppendChild(custom);
            XmlElement bodies = doc.CreateElement(BodiesElement_);
            root.AppendChild(bodies);
            if (!metadataOnly)
            {
                AppendBodies_(doc, bodies);
            }
            return doc;
        }

        private void AppendBodies_(XmlDocument doc, XmlElement bodies)
        {
            foreach (BodyEntry_ entry in bodies_)
            {
                if (entry.Body != null)
                {
                    bodies.AppendChild(entry.Body.ToXml_(doc, entry.Version));
                }
                else
                {
                    XmlDocumentFragment fragment = doc.CreateDocumentFragment();
                    fragment.InnerXml = entry.Xml;
                    bodies.AppendChild(fragment);
                }
            }
        }

        private void ReadXml_(XmlElement root)
        {
            if (root.Name != RootElement_)
            {
                throw new ArgumentException("Not a policy: the root element is " + root.Name);
            }
            XmlElement metadata = XmlUtils.GetChildElement(root, MetadataElement_, true);
            foreach (XmlAttribute attribute in metadata.Attributes)
            {
                if (Array.IndexOf(knownAttributes_, attribute.Name) < 0)
                {
                    otherAttributes_[attribute.Name] = attribute.Value;
                }
            }
            name_ = metadata.GetAttribute("name");
            description_ = metadata.GetAttribute("description");
            UInt32.TryParse(metadata.GetAttribute("revision"), NumberStyles.None, CultureInfo.InvariantCulture, out revision_);
            publishRevision_ = metadata.GetAttribute("publishRevision");
            lastSaved_ = ParseDate_(metadata.GetAttribute("lastSaved"));
            lastSavedBy_ = metadata.GetAttribute("lastSavedBy");
            isPublished_ = ParseBool_(metadata, "isPublished", false);
            source_ = metadata.GetAttribute("source");
            string options = metadata.GetAttribute("policyOptions");
            options_ = options.Length == 0 ? PolicyOptions.Both : (PolicyOptions)Enum.Parse(typeof(PolicyOptions), options);
            policyVisibility_ = ParseBool_(metadata, "policyVisibility", true);
            useGlobalPolicyVisibility_ = ParseBool_(metadata, "useGlobalPolicyVisibility", false);
            Int64.TryParse(metadata.GetAttribute("priority"), NumberStyles.Integer, CultureInfo.InvariantCulture, out priority_);
            noOverride_ = ParseBool_(metadata, "noOverride", false);
            Int32.TryParse(metadata.GetAttribute("distance"), NumberStyles.Integer, CultureInfo.InvariantCulture, out distance_);
            XmlElement custom = metadata["customAttributes"];
            if (custom != null)
            {
                foreach (XmlNode node in custom.ChildNodes)
                {
                    XmlElement attribute = node as XmlElement;
                    if (attribute != null)
                    {
                        customAttributes_[attribute.GetAttribute("name")] = attribute.GetAttribute("value");
                    }
                }
            }
            XmlElement bodies = root[BodiesElement_];
            if (bodies != null)
            {
                ReadBodies_(bodies);
            }
        }

        private void ReadBodies_(XmlElement bodies)
        {
            foreach (XmlNode node in bodies.ChildNodes)
            {
                XmlElement body = node as XmlElement;
                if (body == null || body.Name != BasePolicyBody.ElementName)
                {
                    continue;
                }
                BodyEntry_ entry = new BodyEntry_();
                entry.Feature = body.GetAttribute("feature");
                Int32.TryParse(body.GetAttribute("version"), NumberStyles.Integer, CultureInfo.InvariantCulture, out entry.Version);
                entry.Xml = body.OuterXml;
                bodies_.RemoveAll(other => other.Feature == entry.Feature);
                bodies_.Add(entry);
            }
        }

        private static bool ParseBool_(XmlElement element, string name, bool defaultValue)
        {
            string value = element.GetAttribute(name);
            return value.Length == 0 ? defaultValue : Boolean.Parse(value);
        }

        private static DateTime ParseDate_(string value)
        {
            DateTime result;
            long ticks;
            if (DateTime.TryParseExact(value, DateFormat_, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            if (Int64.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                return new DateTime(ticks);
            }
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }

        #endregion
    }
}
