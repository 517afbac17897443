/*
 * Holds one backup schedule (frequency, weekday, day of month, time of day, target path and file
 * password), converts it to and from XML, and computes when the next backup is due. Both
 * constructors go through LoadFromXml, except that a null or empty string resets to defaults
 * through Clear. The time of day is stored in UTC with a fixed, culture-independent format and
 * turned back into local time on load, so a ToXml and LoadFromXml round trip keeps the local clock
 * time.
 */
using System;
using System.Xml;
using System.Globalization;

using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
	public class ScheduledBackupConfiguration
	{
		private ScheduleType	_backupType;
		private DayOfWeek		_dayOfWeek;
		private int				_dayOfMonth;
		private System.DateTime	_timeOfDay;
		private string			_backupPath;
		private string			_filePassword;
		
		private const string DatePattern = "yyyy/MM/dd";
		private const string TimePattern = "HH:mm:ss";
		private const string DateSeparator = "/";
		private const string TimeSeparator = ":";
		
		private static DateTimeFormatInfo	_dateTimeFormatInfo = null;

		/// <summary>
		/// Builds one shared format with fixed separators, because the / and : in the patterns are
		/// placeholders replaced by DateSeparator and TimeSeparator. ToString with this provider
		/// uses short date plus long time, giving yyyy/MM/dd HH:mm:ss whatever the machine culture
		/// is.
		/// </summary>
		static ScheduledBackupConfiguration()
		{
			_dateTimeFormatInfo = new DateTimeFormatInfo();
			_dateTimeFormatInfo.ShortDatePattern = DatePattern;
			_dateTimeFormatInfo.ShortTimePattern = TimePattern;
			_dateTimeFormatInfo.LongTimePattern  = TimePattern;
			
			_dateTimeFormatInfo.DateSeparator	 = DateSeparator;
			_dateTimeFormatInfo.TimeSeparator    = TimeSeparator;
		}

		public ScheduledBackupConfiguration(string configXmlString)
		{
			// A null or empty string gives the defaults from Clear. Any other text must parse as
			// XML containing the BackupConfiguration root.
			if (configXmlString == null || configXmlString.Length == 0)
			{
				Clear();
			}
			else
			{
				LoadFromXml(XmlUtils.LoadXml(configXmlString, false));
			}
		}
		
		/// <summary>
		/// Does not call Clear, so a null or empty document leaves every field at its type default,
		/// with a null path and password.
		/// </summary>
		public ScheduledBackupConfiguration(XmlDocument configXml)
		{
			LoadFromXml(configXml);
		}

		public ScheduleType BackupType
		{
			set
			{
				_backupType = value;
			}
			get
			{
				return _backupType;
			}
		}

		public DayOfWeek DayOfWeek
		{
			set
			{
				_dayOfWeek = value;
			}
			get
			{
				return _dayOfWeek;
			}
		}

		public int DayOfMonth
		{
			set
			{
				// Accepts 1 to 31 without checking the month's length; LoadFromXml applies the
				// same range.
				if (value < 1 || value > 31)
				{
					throw new System.ArgumentException("DayOfMonth");
				}

				_dayOfMonth = value;
			}
			get
			{
				return _dayOfMonth;
			}
		}

		public System.DateTime TimeOfDay
		{
			set
			{
				_timeOfDay = value;
			}
			get
			{
				return _timeOfDay;
			}
		}
		
		public string BackupPath
		{
			set
			{
				_backupPath = value;
			}
			get
			{
				return _backupPath;
			}
		}

		public string FilePassword
		{
			set
			{
				_filePassword = value;
			}
			get
			{
				return _filePassword;
			}
		}
		
		/// <summary>
		/// Recomputed on every read from the current clock, so two reads can differ.
		/// </summary>
		public System.DateTime NextBackup
		{
			get
			{
				return CalculateNextBackup();
			}
		}

		public XmlDocument ToXml()
		{
			XmlDocument xmlDoc = new XmlDocument();

			XmlNode configNode   = xmlDoc.AppendChild(xmlDoc.CreateElement(Xml.BackupConfiguration));
			XmlNode currentNode  = configNode.AppendChild(xmlDoc.CreateElement(Xml.BackupType));
			currentNode.InnerXml = _backupType.ToString();
			
			currentNode			 = configNode.AppendChild(xmlDoc.CreateElement(Xml.DayOfWeek));
			currentNode.InnerXml = _dayOfWeek.ToString();
			
			currentNode			 = configNode.AppendChild(xmlDoc.CreateElement(Xml.DayOfMonth));
			currentNode.InnerXml = _dayOfMonth.ToString();
			
			currentNode			 = configNode.AppendChild(xmlDoc.CreateElement(Xml.TimeOfDay));
			// Example: with the local zone at UTC+2, a local 09:00 is stored as 07:00. LoadFromXml
			// parses it with unspecified kind, and ToLocalTime treats that as UTC and restores
			// 09:00.
			currentNode.InnerXml = _timeOfDay.ToUniversalTime().ToString(_dateTimeFormatInfo);
			
			currentNode			 = configNode.AppendChild(xmlDoc.CreateElement(Xml.BackupPath));
			// Path and password use InnerText, so characters such as & or < are escaped. The enum
			// names and digits above are written as raw InnerXml.
			currentNode.InnerText = _backupPath;

			currentNode			 = configNode.AppendChild(xmlDoc.CreateElement(Xml.FilePassword));
			currentNode.InnerText = _filePassword;

			return xmlDoc;
		}

		/// <summary>
		/// Defaults: daily at DateTime.MinValue's time (midnight), Sunday, day 1, empty path and
		/// password.
		/// </summary>
		private void Clear()
		{
			_backupType			= ScheduleType.Daily;
			_dayOfWeek			= DayOfWeek.Sunday;
			_dayOfMonth			= 1;
			_timeOfDay			= System.DateTime.MinValue;
			_backupPath			= string.Empty;
			_filePassword		= string.Empty;
		}

		public void LoadFromXml(XmlDocument configXml)
		{
			// Returns without touching any field, so the previous values stay.
			if (configXml == null || configXml.OuterXml.Length == 0)
			{
				return;
			}
			
			XmlNode configNode   = configXml.SelectSingleNode("/" + Xml.BackupConfiguration);
			// Every element except FilePassword must be present, or SelectSingleNode returns null
			// and the read throws. Enum.Parse is case-sensitive here and rejects unknown names.
			_backupType			 = (ScheduleType)System.Enum.Parse(typeof(ScheduleType), configNode.SelectSingleNode("./" + Xml.BackupType).InnerXml);
			_dayOfWeek			 = (DayOfWeek)System.Enum.Parse(typeof(DayOfWeek), configNode.SelectSingleNode("./" + Xml.DayOfWeek).InnerXml);
			_dayOfMonth			 = System.Convert.ToInt32(configNode.SelectSingleNode("./" + Xml.DayOfMonth).InnerXml);
			_timeOfDay			 = System.Convert.ToDateTime(configNode.SelectSingleNode("./" + Xml.TimeOfDay).InnerXml, _dateTimeFormatInfo).ToLocalTime();
			_backupPath			 = configNode.SelectSingleNode("./" + Xml.BackupPath).InnerText;
			if (configNode.SelectSingleNode("./" + Xml.FilePassword) != null)
			{
				_filePassword        = configNode.SelectSingleNode("./" + Xml.FilePassword).InnerText;
			}
			else
			{
				_filePassword        = string.Empty;
			}

			// The range check runs after all fields are assigned, so when it throws the object
			// already holds the loaded values.
			if (_dayOfMonth < 1 || _dayOfMonth > 31)
			{
				throw new System.ArgumentException("_dayOfMonth");
			}
		}
        
		/// <summary>
		/// Dispatches on the schedule type to the TimingUtils helper for that frequency; an
		/// unrecognised type returns the current time.
		/// </summary>
		private System.DateTime CalculateNextBackup()
		{
			System.DateTime nextBackup = System.DateTime.Now;
			
			switch (_backupType)
			{
				case ScheduleType.Daily:
					nextBackup = TimingUtils.GetNextTimeOfDay(System.DateTime.Now, _timeOfDay);
					break;

				case ScheduleType.Weekly:
					nextBackup = TimingUtils.GetNextDayOfWeek(System.DateTime.Now, _timeOfDay, _dayOfWeek);
					break;

				case ScheduleType.Monthly:
					nextBackup= TimingUtils.GetNextDayOfMonth(System.DateTime.Now, _timeOfDay, _dayOfMonth);
					// AddMonths keeps the day where possible and clamps it to the last day of a
					// shorter month. For example, a day-31 result moved into a 30-day month lands
					// on day 30.
					if (nextBackup < System.DateTime.Now)
					{
						nextBackup = nextBackup.AddMonths(1);
					}
					break;

				default:
					break;
			}

			return nextBackup;
		}

		#region Xml
		/// <summary>
		/// Element names shared by ToXml and LoadFromXml; the path element is named Path. Changing
		/// any value stops documents written earlier from loading.
		/// </summary>
		private abstract class Xml
		{
			public const string BackupConfiguration = "BackupConfiguration";
			public const string BackupType = "BackupType";
			public const string DayOfWeek = "DayOfWeek";
			public const string DayOfMonth = "DayOfMonth";
			public const string TimeOfDay = "TimeOfDay";
			public const string BackupPath = "Path";
			public const string FilePassword = "FilePassword";
		}
		#endregion //Xml

	}
}
