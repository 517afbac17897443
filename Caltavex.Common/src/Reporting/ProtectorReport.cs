using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Reporting
{
    /// <summary>
    /// A report as stored and shown: its metadata and its filter (the side-bar selections the
    /// report is generated with), kept as XML:
    /// <c>&lt;report&gt;&lt;metadata id=".." name=".." generatorId=".." .../&gt;&lt;filter&gt;&lt;common&gt;...&lt;/common&gt;...&lt;/filter&gt;&lt;/report&gt;</c>.
    /// The constants name the marks the generated HTML and its links are built with.
    /// </summary>
    [Serializable]
    public class ProtectorReport
    {
        /// <summary>The frame the report body is shown in.</summary>
        public const string ReportsFrameName = "ReportsFrame";
        /// <summary>The frame the report's own side-bar controls are shown in.</summary>
        public const string SpecificControlsFrameName = "SpecificControlsFrame";
        /// <summary>The prefix of the ids of a report's own side-bar controls.</summary>
        public const string SpecificControlPrefix = "SpecificControl_";
        /// <summary>Separates the parts of a side-bar control id.</summary>
        public const string SidebarControlsIdSeparator = "__";
        /// <summary>Separates the parts of a drill-down link's data.</summary>
        public const string DrillDownDataSeperator = "~~";
        /// <summary>Separates a node name from its index in drill-down data (legal in XML names).</summary>
        public const string DrillDownNodesSeperator = "_DD_";
        /// <summary>Marks a link that refreshes the report.</summary>
        public const string RefreshLinkDataSeperator = "$Refresh$";
        /// <summary>Marks a link that opens the agents' logs.</summary>
        public const string ClientLogsLinkDataSeperator = "$ClientLogs$";
        /// <summary>Marks a link that opens the server's logs.</summary>
        public const string ServerLogsLinkDataSeperator = "$ServerLogs$";
        /// <summary>Marks a link that opens the file logs.</summary>
        public const string FileLogsLinkDataSeperator = "$FileLogs$";
        /// <summary>Marks a link that opens the inspection logs.</summary>
        public const string InspectorLogsLinkDataSeperator = "$InspectorLogs$";
        /// <summary>Marks a link that stops generating the report.</summary>
        public const string CancelReportGeneration = "$CancelReport$";
        /// <summary>The prefix of the hidden elements holding a linked query's body.</summary>
        public const string QueryBodyMetadataControlId = "QueryBodyMetadata";
        /// <summary>The hidden element holding the report's filter.</summary>
        public const string ReportFilterMetadataControlId = "ReportFilterMetadata";
        /// <summary>The prefix of the hidden elements naming a linked report.</summary>
        public const string ReportLinkByNameId = "ReportLinkByName";
        /// <summary>The attribute holding a control's value in the generated HTML.</summary>
        public const string HtmlValueAttribute = "reportValue";
        /// <summary>The prefix of the resource keys of texts shown in reports.</summary>
        public const string ReportTextPrefix = "ReportText_";
        /// <summary>The prefix of the short forms of texts shown in reports.</summary>
        public const string ShortFormPrefix = "Short_";
        /// <summary>The resource key of the side-bar combo boxes' least width.</summary>
        public const string SideBarComboMinWidth = "SideBarComboMinWidth";

        private const string DateTimeFormat_ = "yyyy-MM-dd'T'HH:mm:ss";

        /// <summary>The kinds of time frame a report's filter gives.</summary>
        public enum TimeFrameTypes
        {
            Last,
            Period,
            Range,
            Custom,
            Current,
            Any,
            SingleDate,
            Specific,
            NoTimeFilter,
            Date,
            RelativeTimeFrameType = Last,
            RangeTimeFrameType = Range,
            MANUAL = Custom,
            NoTimeRestriction = NoTimeFilter,
            Unlimited = NoTimeFilter
        }

        /// <summary>The units of a relative time frame.</summary>
        public enum TimeUnits
        {
            Minute,
            Hour,
            Day,
            Week,
            Month,
            Hours = Hour,
            Days = Day,
            Weeks = Week,
            Months = Month
        }

        /// <summary>The names of the filter's parts.</summary>
        public static class XmlAttributes
        {
            /// <summary>The part every report shares.</summary>
            public const string TAG_COMMON = "common";
            /// <summary>The containers chosen, in the common part.</summary>
            public const string ATTR_C_CONTAINERS = "containers";
        }

        private string xml_;
        [NonSerialized]
        private XmlDocument document_;

        private ProtectorReport(string xml)
        {
            xml_ = xml;
            if (Document_.DocumentElement.SelectSingleNode("filter") == null)
            {
                Document_.DocumentElement.AppendChild(Document_.CreateElement("filter"));
            }
        }

        /// <summary>A report read from its XML, keeping the id the XML gives (none for a built-in report not yet stored).</summary>
        public static ProtectorReport CreateOfflineReport(string xml)
        {
            return new ProtectorReport(xml);
        }

        /// <summary>A new report of the generator, showing the given side-bar controls (e.g. a drill-down's).</summary>
        public static ProtectorReport CreateOfflineReport(string generatorId, ReportCommonControls controls)
        {
            ProtectorReport report = new ProtectorReport("<report><metadata/></report>");
            report.GeneratorId = generatorId;
            report.Controls = controls;
            return report;
        }

        /// <summary>A report read from its XML, with the given id.</summary>
        public static ProtectorReport CreateReport(string xml, object id)
        {
            return new ProtectorReport(xml) { ID = id };
        }

        /// <summary>A copy of a report with the given id.</summary>
        public static ProtectorReport CreateReport(ProtectorReport report, object id)
        {
            return CreateReport(report.ToString(), id);
        }

        private XmlDocument Document_
        {
            get { return document_ ?? (document_ = XmlUtils.LoadXml(xml_)); }
        }

        private XmlElement Metadata_
        {
            get { return (XmlElement)XmlUtils.GetNode(Document_.DocumentElement, "metadata", true); }
        }

        /// <summary>The report's id in the store; null before it is stored.</summary>
        public object ID
        {
            get
            {
                string id = Metadata_.GetAttribute("id");
                return id.Length == 0 ? null : id;
            }
            set { Metadata_.SetAttribute("id", value == null ? string.Empty : value.ToString()); }
        }

        /// <summary>The report's name.</summary>
        public string Name
        {
            get { return Metadata_.GetAttribute("name"); }
            set { Metadata_.SetAttribute("name", value); }
        }

        /// <summary>The description.</summary>
        public string Description
        {
            get { return Metadata_.GetAttribute("description"); }
            set { Metadata_.SetAttribute("description", value); }
        }

        /// <summary>The generator the report is made by.</summary>
        public string GeneratorId
        {
            get { return Metadata_.GetAttribute("generatorId"); }
            set { Metadata_.SetAttribute("generatorId", value); }
        }

        /// <summary>Whether the report may be changed (built-in reports may not).</summary>
        public bool IsMutable
        {
            get { return Metadata_.GetAttribute("mutable") != bool.FalseString; }
            set { Metadata_.SetAttribute("mutable", value.ToString()); }
        }

        /// <summary>Whether the report was reset to its built-in filter and not changed since.</summary>
        public bool IsAfterReset
        {
            get { return Metadata_.GetAttribute("afterReset") == bool.TrueString; }
            set { Metadata_.SetAttribute("afterReset", value.ToString()); }
        }

        /// <summary>The side-bar controls the report shows.</summary>
        public ReportCommonControls Controls
        {
            get
            {
                string controls = Metadata_.GetAttribute("controls");
                return controls.Length == 0 ? ReportCommonControls.None
                    : (ReportCommonControls)Enum.Parse(typeof(ReportCommonControls), controls);
            }
            set { Metadata_.SetAttribute("controls", value.ToString()); }
        }

        /// <summary>The formats the report may be exported in.</summary>
        public string[] ExportFormats
        {
            get { return Metadata_.GetAttribute("exportFormats").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
            set { Metadata_.SetAttribute("exportFormats", string.Join(",", value)); }
        }

        /// <summary>The help topic of the report.</summary>
        public string HelpTopic
        {
            get { return Metadata_.GetAttribute("helpTopic"); }
            set { Metadata_.SetAttribute("helpTopic", value); }
        }

        /// <summary>The report's schedule as its XML; empty when not scheduled.</summary>
        public string Schedule
        {
            get { return Metadata_.GetAttribute("schedule"); }
            set { Metadata_.SetAttribute("schedule", value); }
        }

        /// <summary>When the report was last shown (GMT).</summary>
        public DateTime LastViewed
        {
            get { return GetTime_("lastViewed"); }
            set { Metadata_.SetAttribute("lastViewed", DateTimeToString(value)); }
        }

        /// <summary>When the report was last saved (GMT).</summary>
        public DateTime LastSaved
        {
            get { return GetTime_("lastSaved"); }
            set { Metadata_.SetAttribute("lastSaved", DateTimeToString(value)); }
        }

        /// <summary>Who saved the report last.</summary>
        public string LastSavedBy
        {
            get { return Metadata_.GetAttribute("lastSavedBy"); }
            set { Metadata_.SetAttribute("lastSavedBy", value); }
        }

        /// <summary>The filter element.</summary>
        public XmlElement FilterXml
        {
            get { return (XmlElement)XmlUtils.GetNode(Document_.DocumentElement, "filter", true); }
        }

        /// <summary>The filter as its XML text; setting replaces the filter element.</summary>
        public string Filter
        {
            get { return FilterXml.OuterXml; }
            set
            {
                XmlElement filter = FilterXml;
                if (string.IsNullOrEmpty(value))
                {
                    filter.InnerXml = string.Empty;
                    return;
                }
                XmlNode replacement = Document_.ImportNode(XmlUtils.LoadXml(value).DocumentElement, true);
                Document_.DocumentElement.ReplaceChild(replacement, filter);
            }
        }

        /// <summary>Reads a time as reports write it (GMT, invariant).</summary>
        public static DateTime StringToDateTime(string value)
        {
            return DateTime.SpecifyKind(DateTime.ParseExact(value, DateTimeFormat_, CultureInfo.InvariantCulture), DateTimeKind.Utc);
        }

        /// <summary>Writes a time as reports read it.</summary>
        public static string DateTimeToString(DateTime value)
        {
            return value.ToString(DateTimeFormat_, CultureInfo.InvariantCulture);
        }

        private DateTime GetTime_(string name)
        {
            string value = Metadata_.GetAttribute(name);
            return value.Length == 0 ? TimingUtils.DateTimeNullValue : StringToDateTime(value);
        }

        [OnSerializing]
        private void OnSerializing_(StreamingContext context)
        {
            xml_ = ToString();
        }

        /// <summary>The report as its XML.</summary>
        public override string ToString()
        {
            return document_ == null ? xml_ : document_.OuterXml;
        }
    }
}
