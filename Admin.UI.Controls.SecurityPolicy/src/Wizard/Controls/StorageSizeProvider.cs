/*
 * Turns a size given in megabytes into a readable string with a localized unit, used when a
 * column's format is "sz" through the routing in BaseFormatProvider. DoFormat scales the value to
 * bytes, then divides by 1024 while the byte count reaches each next power of 1024. It prints the
 * result with two decimals and the unit. The unit labels are loaded lazily into static fields
 * shared by all instances.
 */
using System;

using Caltavex.Utils.Resources;
using System.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	internal class StorageSizeProvider: BaseFormatProvider
	{
		#region Strings
		private abstract class Strings
		{
			public const string BytesKey = "Bytes";
			public const string KBKey    = "KB";
			public const string MBKey    = "MB";
			public const string GBKey    = "GB";
		}
		#endregion

		#region Members
		private static string _bytes = string.Empty;
		private static string _kbytes = string.Empty;
		private static string _mbytes = string.Empty;
		private static string _gbytes = string.Empty;				
        
		/// <summary>
		/// "f02" is fixed-point with two decimals, using the current culture's decimal separator.
		/// </summary>
		private const string _NUMBER_FORMAT = "f02";
		private const string _SIZE_FORMAT = "{0} {1}";
		private const float _THRESHOLD = 1024f;
		#endregion

        #region Ctor
        public StorageSizeProvider(ResourceManager resourceManager) : base(resourceManager)
		{
		}
        #endregion

		private string _Bytes
		{
			get
			{
				if (_bytes == string.Empty)
				{
					_bytes = LocalizationUtils.GetString(_resourceManager, Strings.BytesKey, new object[0]);
				}
				return _bytes;
			}
		}
		private string _KBytes
		{
			get
			{
				if (_kbytes == string.Empty)
				{
					_kbytes = LocalizationUtils.GetString(_resourceManager, Strings.KBKey, new object[0]);
				}
				return _kbytes;
			}
		}
		private string _MBytes
		{
			get
			{
				if (_mbytes == string.Empty)
				{
					_mbytes = LocalizationUtils.GetString(_resourceManager, Strings.MBKey, new object[0]);
				}
				return _mbytes;
			}
		}
		private string _GBytes
		{
			get
			{
				if (_gbytes == string.Empty)
				{
					_gbytes = LocalizationUtils.GetString(_resourceManager, Strings.GBKey, new object[0]);
				}
				return _gbytes;
			}	
		}
        
		protected override string DoFormat( string size )
		{
			double ret;
			double now;
			double threshold =_THRESHOLD;

			// The input is treated as megabytes and converted to bytes. For example, "1.5" gives
			// 1572864, which is not under 1024 or 1048576 but is under 1073741824, so now is 1.5
			// and the result is "1.50" followed by the MB label.
			ret = Convert.ToDouble(size)*1024*1024;
			now = ret;
			if (ret < threshold)
			{
				return String.Format(_SIZE_FORMAT,now.ToString(_NUMBER_FORMAT),_Bytes);
			}

			now /= 1024;
			threshold *=1024;
			if (ret < threshold)
			{
				return String.Format(_SIZE_FORMAT,now.ToString(_NUMBER_FORMAT),_KBytes);
			}
			now /= 1024;
			threshold *=1024;
			if (ret < threshold)
			{
				return String.Format(_SIZE_FORMAT,now.ToString(_NUMBER_FORMAT),_MBytes);
			}
			// Anything of 1024 MB or more is shown in GB, since there is no larger unit.
			now /= 1024;
			return String.Format(_SIZE_FORMAT,now.ToString(_NUMBER_FORMAT),_GBytes);
			}

		protected override string Specifier { get {	return SPECIFIER;} }
        
		public const string			SPECIFIER = "sz";
	}
}
