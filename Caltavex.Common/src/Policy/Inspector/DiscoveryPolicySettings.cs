using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The settings of a discovery policy. Their text form (the body's settings text) is
    /// <c>&lt;discoverySettings rescanRevision isToLimitLogs logLimit/&gt;</c>.
    /// </summary>
    [Serializable]
    public class DiscoveryPolicySettings
    {
        private int rescanRevision_;
        private bool isToLimitLogs_;
        private decimal logLimit_;

        /// <summary>The rescan revision: agents rescan when it changes.</summary>
        public int RescanRevision
        {
            get { return rescanRevision_; }
            set { rescanRevision_ = value; }
        }

        /// <summary>Whether the number of logs a scan sends is limited.</summary>
        public bool IsToLimitLogs
        {
            get { return isToLimitLogs_; }
            set { isToLimitLogs_ = value; }
        }

        /// <summary>The maximal number of logs a scan sends when limited.</summary>
        public decimal LogLimit
        {
            get { return logLimit_; }
            set { logLimit_ = value; }
        }

        /// <summary>The text form of the settings.</summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("discoverySettings");
            element.SetAttribute("rescanRevision", rescanRevision_.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("isToLimitLogs", isToLimitLogs_.ToString());
            element.SetAttribute("logLimit", logLimit_.ToString(CultureInfo.InvariantCulture));
            return element.OuterXml;
        }

        internal static DiscoveryPolicySettings Parse(string text)
        {
            DiscoveryPolicySettings result = new DiscoveryPolicySettings();
            if (!string.IsNullOrEmpty(text))
            {
                XmlElement element = XmlUtils.LoadXml(text).DocumentElement;
                result.rescanRevision_ = Int32.Parse(element.GetAttribute("rescanRevision"), CultureInfo.InvariantCulture);
                result.isToLimitLogs_ = element.GetAttribute("isToLimitLogs") == bool.TrueString;
                result.logLimit_ = Decimal.Parse(element.GetAttribute("logLimit"), CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
