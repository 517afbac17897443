/*
 * Formats medium type strings for the grid when a column's format is "t", through the routing
 * inherited from BaseFormatProvider. DoFormat maps a raw type to a localized label. The four
 * labels are loaded lazily from the ResourceManager and kept in static fields, so all instances
 * share whatever the first lookup returned.
 */
using System;

using Caltavex.Utils.Resources;
using System.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	internal class MediumTypeProvider : BaseFormatProvider
	{
        public const string SPECIFIER = "t";
        #region Strings
        private abstract class Strings
		{
            public const string CdTypeKey = "CdType";
            public const string DvdTypeKey = "DvdType";
            public const string CdOrDvdTypeKey = "CdOrDvdType";
            public const string NAKey = "NA";
		}
		#endregion

		#region Members
		private static string _na = string.Empty;
		private static string _cdType = string.Empty;
		private static string _dvdType = string.Empty;
		private static string _cdOrDvdType = string.Empty;	
        #endregion

        public MediumTypeProvider(ResourceManager resourceManager) : base(resourceManager)
		{
		}

		private string _NA
		{
			get
			{
				// An empty string marks an unloaded label, so a lookup that itself returns empty
				// is repeated on the next call.
				if (_na.Equals(string.Empty))
				{
					_na = LocalizationUtils.GetString(_resourceManager, Strings.NAKey, new object[0]);
				}
				return _na;
			}
		}
		private string _CDType
		{
			get
			{
				if (_cdType.Equals(string.Empty))
				{
                    _cdType = LocalizationUtils.GetString(_resourceManager, Strings.CdTypeKey, new object[0]);
				}
				return _cdType;
			}
		}
		private string _DVDType
		{
			get
			{
				if (_dvdType.Equals(string.Empty))
				{
					_dvdType = LocalizationUtils.GetString(_resourceManager, Strings.DvdTypeKey, new object[0]);
				}
				return _dvdType;
			}
		}
		private string _CDOrDVDType
		{
			get
			{
				if (_cdOrDvdType.Equals(string.Empty))
				{
					_cdOrDvdType = LocalizationUtils.GetString(_resourceManager, Strings.CdOrDvdTypeKey, new object[0]);
				}
				return _cdOrDvdType;
			}		
		}
        
		protected override string DoFormat( string s )
		{
			if (s.Equals(String.Empty) )
			{
				return _NA;			
			}
			// Matching ignores case, so "dvd" or "Cd Or Dvd" select the same labels. Empty input
			// gets the NA label, and any other value throws ArgumentException.
			if (string.Compare(s,"CD",true) == 0)
			{
				return _CDType;
			}
			if (string.Compare(s,"DVD",true) == 0)
			{
				return _DVDType;
			}
			if (string.Compare(s,"CD or DVD",true) == 0)
			{
				return _CDOrDVDType;
			}
			throw(new ArgumentException("Unknown medium type", "mediumType"));
		}

		/// <summary>
		/// Returns "t", the string a grid column's FormatSpecifier must equal for its cells to
		/// reach DoFormat.
		/// </summary>
		protected override  string 	Specifier
		{
			get{return MediumTypeProvider.SPECIFIER;}
		}
	}

}
