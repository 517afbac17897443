using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// A custom group of devices, media or Wi-Fi networks that a policy sets security for.
    /// Its XML form is <c>&lt;customGroup name description type&gt;&lt;member attr="..."/&gt;...&lt;/customGroup&gt;</c>,
    /// each member holding the attributes that identify it (port, vendor, model, serialNumber,
    /// ssid, mac...).
    /// </summary>
    [Serializable]
    public class CustomGroup
    {
        private const string ElementName_ = "customGroup";

        /// <summary>
        /// The kinds of custom groups. Names of the same kind from other releases have the same
        /// value.
        /// </summary>
        public enum GroupTypes
        {
            DistinctDevices = 0,
            DEVIECE_GROUP = DistinctDevices,
            DistinctDevice = DistinctDevices,
            DeviceWithOSakeSN = DistinctDevices,
            DeviceModels = 1,
            DEVICE_MODELS_GROUP = DeviceModels,
            Models = DeviceModels,
            MODELS = DeviceModels,
            Model = DeviceModels,
            DeviceModel = DeviceModels,
            DeviceWithModel = DeviceModels,
            Media = 2,
            MEDIA_GROUP = Media,
            MEDIA = Media,
            MediaGroup = Media,
            WiFi = 3,
            WIFI_GROUP = WiFi,
            Wifi = WiFi,
            Mixed = 4,
            MIXED_GROUP = Mixed,
            Simple = 5,
            NormalGroup = Simple,
            BlockModel = 6,
            Hardware = 7,
            HardwareInstance = 8,
            Storage = 9,
            StorageDeviceGroup = Storage,
            DeviceClassGroup = 10,
            PnpGroupType = 11,
            FreeText = 12,
            Files = 13,
            Applications = 14,
            DeviceOrDriveLetter = 15
        }

        /// <summary>A member of a group: the attributes that identify a device, medium or network.</summary>
        [Serializable]
        public class Member
        {
            private const string ElementName_ = "member";

            private readonly Dictionary<string, string> attributes_ = new Dictionary<string, string>();

            /// <summary>A member without attributes.</summary>
            public Member()
            {
            }

            /// <summary>Reads a member from its <c>&lt;member&gt;</c> element.</summary>
            public Member(XmlElement element)
            {
                if (element == null) throw new ArgumentNullException("element");
                foreach (XmlAttribute attribute in element.Attributes)
                {
                    attributes_[attribute.Name] = attribute.Value;
                }
            }

            /// <summary>An attribute; null when the member has none of that name.</summary>
            public string GetAttribute(string name)
            {
                string value;
                return attributes_.TryGetValue(name, out value) ? value : null;
            }

            /// <summary>Sets an attribute.</summary>
            public void SetAttribute(string name, string value)
            {
                if (name == null) throw new ArgumentNullException("name");
                attributes_[name] = value ?? string.Empty;
            }

            /// <summary>Whether the member has the attribute.</summary>
            public bool ContainsAttribute(string name)
            {
                return attributes_.ContainsKey(name);
            }

            /// <summary>The <c>&lt;member&gt;</c> element of the member, created in <paramref name="doc"/>.</summary>
            public XmlElement ToXml(XmlDocument doc)
            {
                XmlElement element = doc.CreateElement(ElementName_);
                foreach (KeyValuePair<string, string> attribute in attributes_)
                {
                    element.SetAttribute(attribute.Key, attribute.Value);
                }
                return element;
            }
        }

        private string name_;
        private string description_ = string.Empty;
        private GroupTypes type_;
        private readonly List<Member> members_ = new List<Member>();

        /// <summary>An empty group.</summary>
        public CustomGroup(string name, GroupTypes type)
        {
            name_ = name ?? string.Empty;
            type_ = type;
        }

        /// <summary>Reads a group from its <c>&lt;customGroup&gt;</c> element.</summary>
        public CustomGroup(XmlElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            name_ = element.GetAttribute("name");
            description_ = element.GetAttribute("description");
            type_ = (GroupTypes)Enum.Parse(typeof(GroupTypes), XmlUtils.GetAttributeValue(element, "type", true));
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement member = node as XmlElement;
                if (member != null)
                {
                    members_.Add(new Member(member));
                }
            }
        }

        /// <summary>The group name.</summary>
        public string Name
        {
            get { return name_; }
            set { name_ = value ?? string.Empty; }
        }

        /// <summary>The group description.</summary>
        public string Description
        {
            get { return description_; }
            set { description_ = value ?? string.Empty; }
        }

        /// <summary>The kind of the group.</summary>
        public GroupTypes Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        /// <summary>The number of members.</summary>
        public int Size
        {
            get { return members_.Count; }
        }

        /// <summary>The member at the index.</summary>
        public Member GetMember(int index)
        {
            return members_[index];
        }

        /// <summary>Adds a member.</summary>
        public void AddMember(Member member)
        {
            if (member == null) throw new ArgumentNullException("member");
            members_.Add(member);
        }

        /// <summary>Removes a member.</summary>
        public void RemoveMember(Member member)
        {
            members_.Remove(member);
        }

        /// <summary>
        /// Whether the member identifies something of the group's kind: a Wi-Fi network needs its
        /// SSID or MAC address; any other member needs at least one attribute.
        /// </summary>
        public bool IsValid(Member member)
        {
            if (member == null)
            {
                return false;
            }
            if (type_ == GroupTypes.WiFi)
            {
                return !string.IsNullOrEmpty(member.GetAttribute("ssid")) || !string.IsNullOrEmpty(member.GetAttribute("mac"));
            }
            return member.ToXml(new XmlDocument()).Attributes.Count > 0;
        }

        /// <summary>The <c>&lt;customGroup&gt;</c> element of the group, created in <paramref name="doc"/>.</summary>
        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName_);
            element.SetAttribute("name", name_);
            element.SetAttribute("description", description_);
            element.SetAttribute("type", type_.ToString());
            foreach (Member member in members_)
            {
                element.AppendChild(member.ToXml(doc));
            }
            return element;
        }

        /// <summary>The XML text of the group.</summary>
        public override string ToString()
        {
            return ToXml(new XmlDocument()).OuterXml;
        }
    }
}
