/*
 * Static helpers shared by the security policy controls: a resource manager over this assembly's
 * Strings resources, conversions between days and seconds, an error message box whose text and
 * caption come from resource keys, and conversions of schedule times and unit-tagged policy values
 * into TimeSpan. The methods keep no state of their own.
 */
using System;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy;
using System.Data;
using System.Reflection;
using System.Xml.XPath;
using System.Xml.Xsl;
using Caltavex.Utils;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Represents Commons for the SecurityPolicy
	/// </summary>
	public class SecurityPolicyUtils
	{
		public const int HOURS_PER_DAY = 24;
		public const int MINUTES_PER_HOUR = 60;
		public const int SECONDS_PER_MINUTE = 60;

		/// <summary>
		/// Unit sizes in milliseconds; ConvertToTimeSpan matches a value's Units against these
		/// exactly.
		/// </summary>
		private const long DAY_IN_MILLISECONDS = 86400000L;
		private const long HOUR_IN_MILLISECONDS = 3600000L;
		private const long MINUTE_IN_MILLISECONDS = 60000L;
		private const long SECOND_IN_MILLISECONDS = 1000L;

		/// <summary>
		/// A validation key
		/// </summary>
		public const string LogTransferIntervalErrorMessage="LogTransferIntervalErrorMessage";
		/// <summary>
		/// A validation key
		/// </summary>
		public const string LogTransferIntervalErrorCaption="LogTransferIntervalErrorCaption";

		/// <summary>
		/// Opened once, when the class is first used, from the resource set named after the
		/// executing assembly plus ".Strings".
		/// </summary>
		public static readonly ResourceManager ResourceMgr = LocalizationUtils.OpenResource( Assembly.GetExecutingAssembly().GetName().Name + ".Strings" );

		public static int ConvertSecondsToDays( int seconds )
		{
			// Integer division drops any partial day: 172800 gives 2, while 86399 gives 0.
			return ( seconds / HOURS_PER_DAY / 60 / 60 );
		}

		public static int ConvertDaysToSeconds( int days )
		{
			return ( days * HOURS_PER_DAY * 60 * 60 );
		}

		/// <summary>
		/// Show's a validation massage
		/// </summary>
		public static void ShowValidationMessage( ResourceManager resourceManager, string messageKey, string captionKey )
		{
			string message = LocalizationUtils.GetString( resourceManager, messageKey );
			string caption = LocalizationUtils.GetString( resourceManager, captionKey );
			MessageBox.Show( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		/// <summary>
		/// Calculates the absolute diff between two given times
		/// </summary>
		public static TimeSpan GetDiff( ScheduleTime start, ScheduleTime end )
		{
			TimeSpan endTime = new TimeSpan( end.Hour, end.Minute, end.Second );
			TimeSpan startTime = new TimeSpan( start.Hour, start.Minute, start.Second );

			// The order of the arguments does not matter, and times are compared within one day
			// only. So start 23:00 and end 01:00 give 22 hours, not 2.
			if ( endTime > startTime )
			{
				return endTime.Subtract( startTime );
			}
			else
			{
				return startTime.Subtract( endTime );
			}
		}

		public static TimeSpan ConvertToTimeSpan( TimeSpanPropertyValue propertyValue )
		{
			// Units selects the TimeSpan field that receives Value, truncated to int; for example,
			// Units 3600000 with Value 2 yields two hours.
			if ( propertyValue.Units == DAY_IN_MILLISECONDS )
			{
				return new TimeSpan( (int)propertyValue.Value, 0, 0, 0, 0 );
			}
			else if ( propertyValue.Units == HOUR_IN_MILLISECONDS )
			{
				return new TimeSpan( 0, (int)propertyValue.Value, 0, 0, 0 );
			}
			else if ( propertyValue.Units == MINUTE_IN_MILLISECONDS )
			{
				return new TimeSpan( 0, 0, (int)propertyValue.Value, 0, 0 );
			}
			else if ( propertyValue.Units == SECOND_IN_MILLISECONDS )
			{
				return new TimeSpan( 0, 0, 0, (int)propertyValue.Value, 0 );
			}
			else
			{
				// Any Units not equal to one of the four constants treats Value as milliseconds.
				return new TimeSpan( 0, 0, 0, 0, (int)propertyValue.Value );
			}
		}
	}
}
