using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// When agents may send logs and alerts: within a daily time window (From to To) and with at
    /// most a given delay. Its text form, kept in the settings body, is
    /// <c>&lt;loggingRestrictions isEnabled applyToLogs applyToAlerts from to maxDelayInSeconds/&gt;</c>.
    /// </summary>
    [Serializable]
    public class LoggingRestrictions
    {
        private bool isEnabled_;
        private bool applyToLogs_;
        private bool applyToAlerts_;
        private TimeSpan from_;
        private TimeSpan to_;
        private int maxDelayInSeconds_;

        /// <summary>Reads the text form; an empty text gives disabled restrictions.</summary>
        public LoggingRestrictions(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            XmlElement element = XmlUtils.LoadXml(text).DocumentElement;
            isEnabled_ = element.GetAttribute("isEnabled") == bool.TrueString;
            applyToLogs_ = element.GetAttribute("applyToLogs") == bool.TrueString;
            applyToAlerts_ = element.GetAttribute("applyToAlerts") == bool.TrueString;
            from_ = TimeSpan.Parse(element.GetAttribute("from"), CultureInfo.InvariantCulture);
            to_ = TimeSpan.Parse(element.GetAttribute("to"), CultureInfo.InvariantCulture);
            maxDelayInSeconds_ = Int32.Parse(element.GetAttribute("maxDelayInSeconds"), CultureInfo.InvariantCulture);
        }

        /// <summary>Whether the restrictions apply.</summary>
        public bool IsEnabled
        {
            get { return isEnabled_; }
            set { isEnabled_ = value; }
        }

        /// <summary>Whether logs are restricted.</summary>
        public bool ApplyToLogs
        {
            get { return applyToLogs_; }
            set { applyToLogs_ = value; }
        }

        /// <summary>Whether alerts are restricted.</summary>
        public bool ApplyToAlerts
        {
            get { return applyToAlerts_; }
            set { applyToAlerts_ = value; }
        }

        /// <summary>The time of day sending may start.</summary>
        public TimeSpan From
        {
            get { return from_; }
            set { from_ = value; }
        }

        /// <summary>The time of day sending must stop.</summary>
        public TimeSpan To
        {
            get { return to_; }
            set { to_ = value; }
        }

        /// <summary>The longest a log or alert may wait, in seconds.</summary>
        public int MaxDelayInSeconds
        {
            get { return maxDelayInSeconds_; }
            set { maxDelayInSeconds_ = value; }
        }

        /// <summary>The text form.</summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("loggingRestrictions");
            element.SetAttribute("isEnabled", isEnabled_.ToString());
            element.SetAttribute("applyToLogs", applyToLogs_.ToString());
            element.SetAttribute("applyToAlerts", applyToAlerts_.ToString());
            element.SetAttribute("from", from_.ToString("c", CultureInfo.InvariantCulture));
            element.SetAttribute("to", to_.ToString("c", CultureInfo.InvariantCulture));
            element.SetAttribute("maxDelayInSeconds", maxDelayInSeconds_.ToString(CultureInfo.InvariantCulture));
            return element.OuterXml;
        }
    }
}
