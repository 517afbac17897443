using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;
using Caltavex.Utils;

namespace Caltavex
{
    /// <summary>
    /// this class encapsulates the logic of scheduled backup
    /// </summary>
    /// <remarks>
    /// One can initialize in case of a new db/applying a loaded configuration via xbap.
    /// One can get NextBackupTime knowing the config time, and also later on load a new configuration
    /// via Xml.
    /// </remarks>
    public class ScheduledBackupConfiguration
    {
        #region Members
        /// <summary>
        /// Fixed patterns keep the XML time format independent of the machine's culture, so stored
        /// text parses the same everywhere.
        /// </summary>
        private const string DatePattern = "yyyy/MM/dd";
        private const string TimePattern = "HH:mm:ss";
        private const string DateSeparator = "/";
        private const string TimeSeparator = ":";

        private ScheduleType _backupType;
        private DayOfWeek _dayOfWeek;
        private int _dayOfMonth;
        private DateTime _timeOfDay;
        private string _backupPath;
        private string _filePassword;
        private static DateTimeFormatInfo _dateTimeFormatInfo;
        #endregion

        #region Ctors

        static ScheduledBackupConfiguration()
        {
            _dateTimeFormatInfo = new DateTimeFormatInfo();
            _dateTimeFormatInfo.ShortDatePattern = DatePattern;
            _dateTimeFormatInfo.ShortTimePattern = TimePattern;
            _dateTimeFormatInfo.LongTimePattern = TimePattern;
            _dateTimeFormatInfo.DateSeparator = DateSeparator;
            _dateTimeFormatInfo.TimeSeparator = TimeSeparator;
        }

        /// <summary>
        /// Constructs a schedule backup configuration from a given string
        /// </summary>
        /// <param name="configXmlString"></param>
        public ScheduledBackupConfiguration(string configXmlString)
        {
            if ((configXmlString == null) ||
                (configXmlString.Length == 0))
            {
                // A null or empty string yields defaults: daily, Sunday, day 1, DateTime.MinValue,
                // empty path and password.
                this.Clear();
                return;
            }
            // LoadFromXml returns early on an empty document, leaving every field at its type
            // default with no Clear.
            LoadFromXml(XmlUtils.LoadXml(configXmlString, false));
        }

        /// <summary>
        /// Constructs a schedule backup configuration from a given Xml
        /// </summary>
        /// <param name="configXml"></param>
        public ScheduledBackupConfiguration(XmlDocument configXml)
        {
            LoadFromXml(configXml);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Once per ...
        /// </summary>
        public ScheduleType BackupType
        {
            get { return _backupType; }
            set { _backupType = value; }
        }

        /// <summary>
        /// DayOfWeek, in case ScheduleType is Week
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get { return _dayOfWeek; }
            set { _dayOfWeek = value; }
        }

        /// <summary>
        /// DayOfMonth, in case ScheduleType is Monthly
        /// </summary>
        public int DayOfMonth
        {
            get { return _dayOfMonth; }
            set
            {
                // Only 1 to 31 is accepted; days that a given month lacks, such as 31 in April,
                // are not checked here.
                if ((value < 1) ||
                    (value > 31))
                {
                    throw new ArgumentException("DayOfMonth");
                }
                _dayOfMonth = value;
            }
        }

        /// <summary>
        /// TimeOfDay, whereas Min and Sec are not relevant
        /// </summary>
        public DateTime TimeOfDay
        {
            get { return _timeOfDay; }
            set { _timeOfDay = value; }
        }

        /// <summary>
        /// Actual target path for backup file
        /// </summary>
        public string BackupPath
        {
            get { return _backupPath; }
            set { _backupPath = value; }
        }

        /// <summary>
        /// DB file password
        /// </summary>
        public string FilePassword
        {
            get { return _filePassword; }
            set { _filePassword = value; }
        }

        /// <summary>
        /// Next Backup - Read-Only, calculated automatically
        /// </summary>
        public DateTime NextBackup
        {
            get { return CalculateNextBackup(); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the Xml of the configuration
        /// </summary>
        /// <returns></returns>
        public XmlDocument ToXml()
        {
            XmlDocument confXml = new XmlDocument();
            XmlNode root = confXml.AppendChild(confXml.CreateElement(Xml.BackupConfiguration));
            XmlNode cur;

            // Backup Type
            cur = root.AppendChild(confXml.CreateElement(Xml.BackupType));
            cur.InnerXml = _backupType.ToString();

            // Day of Week
            cur = root.AppendChild(confXml.CreateElement(Xml.DayOfWeek));
            cur.InnerXml = _dayOfWeek.ToString();

            // Day Of Month
            cur = root.AppendChild(confXml.CreateElement(Xml.DayOfMonth));
            cur.InnerXml = _dayOfMonth.ToString();

            // Time Of Day
            cur = root.AppendChild(confXml.CreateElement(Xml.TimeOfDay));
            // Stored in UTC and converted back with ToLocalTime on load, so the configured hour
            // survives a change of time zone on the same clock.
            cur.InnerXml = _timeOfDay.ToUniversalTime()
                .ToString(_dateTimeFormatInfo);

            //Path
            cur = root.AppendChild(confXml.CreateElement(Xml.BackupPath));
            cur.InnerText = _backupPath;

            //File Password
            cur = root.AppendChild(confXml.CreateElement(Xml.FilePassword));
            cur.InnerText = _filePassword;

            return confXml;

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reset configuration to default settings
        /// </summary>
        private void Clear()
        {
            _backupType = ScheduleType.Daily;
            _dayOfWeek = DayOfWeek.Sunday;
            _dayOfMonth = 1;
            _timeOfDay = DateTime.MinValue;
            _backupPath = string.Empty;
            _filePassword = string.Empty;
        }

        /// <summary>
        /// Loads a configuration from Xml document.
        /// If the document is null nothing is loaded, leaving the current configuration intact
        /// </summary>
        /// <param name="configXml"></param>
        public void LoadFromXml(XmlDocument configXml)
        {
            if ((configXml == null) ||
                (configXml.OuterXml.Length == 0))
            {
                return;
            }

            // Missing child elements other than FilePassword cause a NullReferenceException.
            XmlNode config = configXml.SelectSingleNode("/" + Xml.BackupConfiguration);

            _backupType = (ScheduleType)Enum.Parse(typeof(ScheduleType), config.SelectSingleNode(Xml.BackupType).InnerXml);
            _dayOfWeek = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), config.SelectSingleNode(Xml.DayOfWeek).InnerXml);
            _dayOfMonth = Convert.ToInt32(config.SelectSingleNode(Xml.DayOfMonth).InnerXml);
            _timeOfDay = Convert.ToDateTime(config.SelectSingleNode(Xml.TimeOfDay).InnerXml, _dateTimeFormatInfo).ToLocalTime();
            _backupPath = config.SelectSingleNode(Xml.BackupPath).InnerText;
            if (config.SelectSingleNode(Xml.FilePassword) != null)
            {
                _filePassword = config.SelectSingleNode(Xml.FilePassword).InnerText;
            }
            else
            {
                // Documents without a FilePassword element get an empty password, as in Clear.
                _filePassword = string.Empty;
            }

            // The range check runs after all fields are assigned, so an out-of-range day throws
            // with the rest of the configuration already replaced.
            if ((_dayOfMonth < 1) ||
                (_dayOfMonth > 31))
            {
                throw new ArgumentException("_dayOfMonth");
            }
        }
        /// <summary>
        /// calculates the next execution of backup from the current time and configuration
        /// </summary>
        /// <returns></returns>
        private DateTime CalculateNextBackup()
        {
            DateTime nextBackup = DateTime.Now;
            switch (_backupType)
            {
                case ScheduleType.Daily:
                    nextBackup = TimingUtils.GetNextTimeOfDay(DateTime.Now, _timeOfDay);
                    break;

                case ScheduleType.Weekly:
                    nextBackup = TimingUtils.GetNextDayOfWeek(DateTime.Now, _timeOfDay, _dayOfWeek);
                    break;

                case ScheduleType.Monthly:
                    nextBackup = TimingUtils.GetNextDayOfMonth(DateTime.Now, _timeOfDay, _dayOfMonth);
                    // Pushes a monthly time that has already passed to the next month; daily and
                    // weekly cases rely on TimingUtils alone.
                    if (nextBackup < DateTime.Now)
                    {
                        nextBackup = nextBackup.AddMonths(1);
                    }
                    break;
            }
            return nextBackup;
        }

        #endregion

        /// <summary>
        /// Encapsulates all XML-related constant text to be only in that class.
        /// </summary>
        private abstract class Xml
        {
            // Defines class' internal XML fragment:
            /// <summary>BackupConfiguration Tag</summary>
            public const string BackupConfiguration = "BackupConfiguration";
            /// <summary>Backup Type Tag</summary>
            public const string BackupType = "BackupType";
            /// <summary>Day of Week Tag</summary>
            public const string DayOfWeek = "DayOfWeek";
            /// <summary>Day of Month Tag</summary>
            public const string DayOfMonth = "DayOfMonth";
            /// <summary>Time Of Day Tag</summary>
            public const string TimeOfDay = "TimeOfDay";
            /// <summary>Backup Path Tag</summary>
            public const string BackupPath = "Path";
            /// <summary>File Password Tag</summary>
            public const string FilePassword = "FilePassword";
        }

    }

}
