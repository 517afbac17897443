using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.DataInspector;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The application control settings of the settings policy: whether the data an application
    /// handles on each channel is inspected, and the files it may reach. The XML (types, channels
    /// and decisions by name or number):
    /// <code>
    /// &lt;applicationControl&gt;
    ///   &lt;defaults&gt;&lt;channel name="FileChannel" decision="Allow"/&gt;&lt;file user="" .../&gt;&lt;/defaults&gt;
    ///   &lt;application type="EXE" id="hash or product name"&gt;
    ///     &lt;channel name="PrintChannel" decision="Inspect"/&gt;&lt;file user="sid" directory="..." .../&gt;
    ///   &lt;/application&gt;
    /// &lt;/applicationControl&gt;
    /// </code>
    /// A &lt;file&gt; applies to every user and directory unless its user or directory says otherwise.
    /// </summary>
    public class ApplicationControlConfiguration
    {
        private sealed class NodeList_ : XmlNodeList
        {
            private readonly List<XmlNode> nodes_;

            public NodeList_(List<XmlNode> nodes)
            {
                nodes_ = nodes;
            }

            public override int Count
            {
                get { return nodes_.Count; }
            }

            public override XmlNode Item(int index)
            {
                return index >= 0 && index < nodes_.Count ? nodes_[index] : null;
            }

            public override IEnumerator GetEnumerator()
            {
                return nodes_.GetEnumerator();
            }
        }

        private readonly XmlElement root_;

        /// <summary>Reads the settings; the tracer notes what was read.</summary>
        public ApplicationControlConfiguration(string configurationXml, Tracer tracer)
        {
            root_ = XmlUtils.LoadXml(configurationXml).DocumentElement;
            if (tracer != null)
            {
                tracer.Info("Application control configuration of {0} applications read", root_.SelectNodes("application").Count);
            }
        }

        /// <summary>The decision for an application's data on a channel; Unknown when the application has none.</summary>
        public InspectionDecision GetChannelInspectionDecision(InstallerType installerType, string appId, ApplicationControlChannels channel)
        {
            XmlElement application = FindApplication_(installerType, appId);
            return application == null ? InspectionDecision.Unknown : GetDecision_(application, channel);
        }

        /// <summary>The decision on a channel for applications without one of their own; Unknown when none is set.</summary>
        public InspectionDecision GetDefaultChannelInspectionDecision(ApplicationControlChannels channel)
        {
            XmlElement defaults = root_["defaults"];
            return defaults == null ? InspectionDecision.Unknown : GetDecision_(defaults, channel);
        }

        /// <summary>The file permissions every application has.</summary>
        public IEnumerable<XmlNode> GetDefaultFilePermissions()
        {
            return GetDefaultFilePermissions(null);
        }

        /// <summary>The file permissions every application has for the user (null for any user).</summary>
        public IEnumerable<XmlNode> GetDefaultFilePermissions(string userSid)
        {
            XmlElement defaults = root_["defaults"];
            return defaults == null ? new List<XmlNode>() : Files_(defaults, userSid, null);
        }

        /// <summary>The file permissions of an application run by the user from the directory; null when the application has none.</summary>
        public XmlNodeList GetFilePermissions(string userSid, string directoryName, InstallerType installerType, string appId)
        {
            XmlElement application = FindApplication_(installerType, appId);
            return application == null ? null : new NodeList_(Files_(application, userSid, directoryName));
        }

        private XmlElement FindApplication_(InstallerType installerType, string appId)
        {
            foreach (XmlElement application in root_.SelectNodes("application"))
            {
                if ((InstallerType)Enum.Parse(typeof(InstallerType), application.GetAttribute("type"), true) == installerType &&
                    string.Equals(application.GetAttribute("id"), appId, StringComparison.OrdinalIgnoreCase))
                {
                    return application;
                }
            }
            return null;
        }

        private static InspectionDecision GetDecision_(XmlElement parent, ApplicationControlChannels channel)
        {
            foreach (XmlElement element in parent.SelectNodes("channel"))
            {
                if ((ApplicationControlChannels)Enum.Parse(typeof(ApplicationControlChannels), element.GetAttribute("name"), true) == channel)
                {
                    return (InspectionDecision)Enum.Parse(typeof(InspectionDecision), element.GetAttribute("decision"), true);
                }
            }
            return InspectionDecision.Unknown;
        }

        private static List<XmlNode> Files_(XmlElement parent, string userSid, string directoryName)
        {
            List<XmlNode> files = new List<XmlNode>();
            foreach (XmlElement file in parent.SelectNodes("file"))
            {
                if (Applies_(file, "user", userSid) && Applies_(file, "directory", directoryName))
                {
                    files.Add(file);
                }
            }
            return files;
        }

        private static bool Applies_(XmlElement file, string attribute, string value)
        {
            string limit = file.GetAttribute(attribute);
            return limit.Length == 0 || value == null || string.Equals(limit, value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
