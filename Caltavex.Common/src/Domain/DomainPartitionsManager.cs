using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// The domain partitions (sets of containers a role is limited to), kept as XML in the
    /// server's configuration ("domainPartitionsManagerXml"):
    /// <c>&lt;domainPartitions&gt;&lt;domainPartition guid=".." name=".." builtin=".." allowed="1,2" parents="3"/&gt;...&lt;/domainPartitions&gt;</c>.
    /// </summary>
    [Serializable]
    public class DomainPartitionsManager
    {
        private string xml_;
        [NonSerialized]
        private XmlDocument document_;

        /// <summary>Reads the partitions from their XML; null or empty: none but the whole domain.</summary>
        public DomainPartitionsManager(string xml)
        {
            xml_ = string.IsNullOrEmpty(xml) ? "<domainPartitions/>" : xml;
            XmlUtils.LoadXml(xml_);
        }

        private XmlDocument Document_
        {
            get { return document_ ?? (document_ = XmlUtils.LoadXml(xml_)); }
        }

        [OnSerializing]
        private void OnSerializing_(StreamingContext context)
        {
            xml_ = ToString();
        }

        /// <summary>The ids of the partitions.</summary>
        public IEnumerable<string> DomainPartitionsGuids
        {
            get { return Select_("guid"); }
        }

        /// <summary>The names of the partitions.</summary>
        public IEnumerable<string> DomainPartitionsNames
        {
            get { return Select_("name"); }
        }

        /// <summary>A property (attribute) of a partition; empty when it lacks it.</summary>
        public string GetDomainPartitionProperty(string guid, string propertyName)
        {
            XmlElement partition = Find_(guid);
            return partition == null ? string.Empty : partition.GetAttribute(propertyName);
        }

        /// <summary>Whether the partition comes with the server.</summary>
        public bool IsBuiltin(string guid)
        {
            return guid == ReservedDomainPartitions.DOMAIN || GetDomainPartitionProperty(guid, "builtin") == bool.TrueString;
        }

        /// <summary>The containers of a partition; null when it sets no restriction (the whole domain, or no such partition).</summary>
        public List<uint> AllowedContainers(string guid)
        {
            return GetContainers_(guid, "allowed");
        }

        /// <summary>The containers above those of a partition; null when it sets no restriction.</summary>
        public List<uint> AllowedContainersParents(string guid)
        {
            return GetContainers_(guid, "parents");
        }

        /// <summary>Adds a partition of no containers; gives its id.</summary>
        public string AddDomainPartition(string name)
        {
            XmlElement partition = Document_.CreateElement("domainPartition");
            string guid = Guid.NewGuid().ToString();
            partition.SetAttribute("guid", guid);
            partition.SetAttribute("name", name);
            Document_.DocumentElement.AppendChild(partition);
            return guid;
        }

        /// <summary>Sets the containers of a partition and those above them.</summary>
        /// <exception cref="ArgumentException">There is no such partition.</exception>
        public void ResetContainers(string guid, IEnumerable<uint> allowedContainers, IEnumerable<uint> allowedContainersParents)
        {
            XmlElement partition = Find_(guid);
            if (partition == null)
            {
                throw new ArgumentException("No such domain partition: " + guid);
            }
            partition.SetAttribute("allowed", string.Join(",", allowedContainers));
            partition.SetAttribute("parents", string.Join(",", allowedContainersParents));
        }

        private XmlElement Find_(string guid)
        {
            foreach (XmlElement partition in Document_.DocumentElement.GetElementsByTagName("domainPartition"))
            {
                if (partition.GetAttribute("guid") == guid)
                {
                    return partition;
                }
            }
            return null;
        }

        private List<string> Select_(string attribute)
        {
            List<string> values = new List<string>();
            foreach (XmlElement partition in Document_.DocumentElement.GetElementsByTagName("domainPartition"))
            {
                values.Add(partition.GetAttribute(attribute));
            }
            return values;
        }

        private List<uint> GetContainers_(string guid, string attribute)
        {
            XmlElement partition = Find_(guid);
            if (partition == null || !partition.HasAttribute(attribute))
            {
                return null;
            }
            List<uint> containers = new List<uint>();
            foreach (string key in partition.GetAttribute(attribute).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                containers.Add(uint.Parse(key));
            }
            return containers;
        }

        /// <summary>The partitions as their XML.</summary>
        public override string ToString()
        {
            return document_ == null ? xml_ : document_.OuterXml;
        }
    }
}
