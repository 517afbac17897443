/*
 * Three format providers turn Wi-Fi enum names from the policy library into localized display text
 * for grid columns. Each one compares the incoming string against the enum member names in a fixed
 * order, ignoring case, and returns the matching label. A string that matches no name throws
 * ArgumentException. Labels come from LocalizationUtils.GetString with the provider's
 * ResourceManager and are held in static fields. As a result, all instances of one provider type
 * share one cached copy of each label, loaded by whichever instance reads it first.
 */
using System;

using Caltavex.Utils.Resources;
using System.Resources;

using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	/// <summary>
	/// Turns WifiAuthTypes names into localized text; the lookup keys differ from the enum names.
	/// </summary>
	internal class AuthenticationTypeProvider : BaseFormatProvider
	{
        /// <summary>
        /// The wifi members grid sets this as the authentication column's FormatSpecifier, next to
        /// an instance of this provider; the Specifier override below returns the same value.
        /// </summary>
        public const string SPECIFIER = "atp";
        #region Strings
		/// <summary>
		/// These are resource keys, not display text, and they do not repeat the enum names: for
		/// example WIFI_WPA_RADIUS is looked up under "WPA" and WIFI_RADIUS_802_1x under
		/// "RADIUS_802".
		/// </summary>
		private abstract class Strings
		{
			public const string Open			= "OPEN";
			public const string Radius802_1x	= "RADIUS_802";
			public const string SharedKey		= "SHARED";
			public const string WpaPsk			= "WPA_PSK";
			public const string WpaRadius		= "WPA";
			public const string Wpa2Psk			= "WPA2_PSK";
			public const string Wpa2Radius		= "WPA2";
		}
		#endregion

		#region Members
		/// <summary>
		/// Static caches shared by all instances; an empty resource value is fetched again on every
		/// call.
		/// </summary>
		private static string _open			= string.Empty;
		private static string _radius802_1x	= string.Empty;
		private static string _sharedKey	= string.Empty;
		private static string _wpaPsk		= string.Empty;
		private static string _wpaRadius    = string.Empty;
		private static string _wpa2Psk		= string.Empty;
		private static string _wpa2Radius   = string.Empty;
        #endregion

        /// <summary>
        /// Only passes the ResourceManager to the base class; the label getters read it back
        /// through _resourceManager when a cache is still empty.
        /// </summary>
        public AuthenticationTypeProvider(ResourceManager resourceManager) : base(resourceManager)
		{
		}

		private string _Open
		{
			get
			{
				// The empty string marks a label that is not loaded yet. Once it is filled, later
				// calls reuse it, even from instances built with a different ResourceManager.
				if (_open.Equals(string.Empty))
				{
					_open = LocalizationUtils.GetString(_resourceManager, Strings.Open, new object[0]);
				}
				return _open;
			}
		}
		private string _Radius802_1x
		{
			get
			{
				if (_radius802_1x.Equals(string.Empty))
				{
					_radius802_1x = LocalizationUtils.GetString(_resourceManager, Strings.Radius802_1x, new object[0]);
				}
				return _radius802_1x;
			}
		}
		private string _SharedKey
		{
			get
			{
				if (_sharedKey.Equals(string.Empty))
				{
					_sharedKey = LocalizationUtils.GetString(_resourceManager, Strings.SharedKey, new object[0]);
				}
				return _sharedKey;
			}		
		}
		private string _WpaPsk
		{
			get
			{
				if (_wpaPsk.Equals(string.Empty))
				{
					_wpaPsk = LocalizationUtils.GetString(_resourceManager, Strings.WpaPsk, new object[0]);
				}
				return _wpaPsk;
			}			
		}
		private string _WpaRadius
		{
			get
			{
				if (_wpaRadius.Equals(string.Empty))
				{
					_wpaRadius = LocalizationUtils.GetString(_resourceManager, Strings.WpaRadius, new object[0]);
				}
				return _wpaRadius;
			}			
		}
		private string _Wpa2Psk
		{
			get
			{
				if (_wpa2Psk.Equals(string.Empty))
				{
					_wpa2Psk = LocalizationUtils.GetString(_resourceManager, Strings.Wpa2Psk, new object[0]);
				}
				return _wpa2Psk;
			}			
		}
		private string _Wpa2Radius
		{
			get
			{
				if (_wpa2Radius.Equals(string.Empty))
				{
					_wpa2Radius = LocalizationUtils.GetString(_resourceManager, Strings.Wpa2Radius, new object[0]);
				}
				return _wpa2Radius;
			}			
		}
        
		/// <summary>
		/// Case-insensitive comparison against the enum names; an unknown or null value throws
		/// ArgumentException.
		/// </summary>
		protected override string DoFormat( string s )
		{
			// The checks stop at the first match. For example "wifi_wpa2_psk" fails the first five
			// comparisons and returns the cached WPA2_PSK label. A null s compares as non-zero
			// rather than throwing, so it falls through to the final throw.
			if (string.Compare(s,WifiAuthTypes.WIFI_OPEN.ToString(),true) == 0)
			{
				return _Open;
			}
			if (string.Compare(s,WifiAuthTypes.WIFI_RADIUS_802_1x.ToString(),true) == 0)
			{
				return _Radius802_1x;
			}
			if (string.Compare(s,WifiAuthTypes.WIFI_SHARED.ToString(),true) == 0)
			{
				return _SharedKey;
			}
			if (string.Compare(s,WifiAuthTypes.WIFI_WPA_PSK.ToString(),true) == 0)
			{
				return _WpaPsk;
			}
			if (string.Compare(s,WifiAuthTypes.WIFI_WPA_RADIUS.ToString(),true) == 0)
			{
				return _WpaRadius;
			}
			if (string.Compare(s,WifiAuthTypes.WIFI_WPA2_PSK.ToString(),true) == 0)
			{
				return _Wpa2Psk;
			}
			if (string.Compare(s,WifiAuthTypes.WIFI_WPA2_RADIUS.ToString(),true) == 0)
			{
				return _Wpa2Radius;
			}
			throw(new ArgumentException("Unknown authentication type", "s"));
		}

		protected override string Specifier{get {return SPECIFIER;}}
	}

	
	
	/// <summary>
	/// Turns WifiEncryptTypes names into localized text.
	/// </summary>
	internal class EncryptionTypeProvider : BaseFormatProvider
	{
        /// <summary>
        /// The wifi members grid pairs this value with an EncryptionTypeProvider on its encryption
        /// column.
        /// </summary>
        public const string SPECIFIER = "etp";
        #region Strings
        private abstract class Strings
		{
			/// <summary>
			/// Resource keys, one per accepted enum member; WIFI_DISABLED, for example, is read
			/// under "DISABLED".
			/// </summary>
			public const string Disabled		= "DISABLED";
			public const string AES				= "AES";
			public const string TKIP			= "TKIP";
			public const string WEP				= "WEP";
		}
		#endregion

		#region Members
		/// <summary>
		/// Static caches, filled once from the first ResourceManager that reads them.
		/// </summary>
		private static string _disabled		= string.Empty;
		private static string _aes			= string.Empty;
		private static string _tkip			= string.Empty;
		private static string _wep			= string.Empty;      
        #endregion

        public EncryptionTypeProvider(ResourceManager resourceManager) : base(resourceManager)
		{
		}

		private string _Disabled
		{
			get
			{
				// As with the authentication labels, an empty resource value leaves the cache
				// empty, so the same key is looked up again on the next call.
				if (_disabled.Equals(string.Empty))
				{
					_disabled = LocalizationUtils.GetString(_resourceManager, Strings.Disabled, new object[0]);
				}
				return _disabled;
			}
		}
		private string _AES
		{
			get
			{
				if (_aes.Equals(string.Empty))
				{
					_aes = LocalizationUtils.GetString(_resourceManager, Strings.AES, new object[0]);
				}
				return _aes;
			}
		}
		private string _TKIP
		{
			get
			{
				if (_tkip.Equals(string.Empty))
				{
					_tkip = LocalizationUtils.GetString(_resourceManager, Strings.TKIP, new object[0]);

				}
				return _tkip;
			}		
		}
		private string _WEP
		{
			get
			{
				if (_wep.Equals(string.Empty))
				{
					_wep = LocalizationUtils.GetString(_resourceManager, Strings.WEP, new object[0]);
				}
				return _wep;
			}			
		}
        
		/// <summary>
		/// Case-insensitive match; any other value throws ArgumentException.
		/// </summary>
		protected override string DoFormat( string s )
		{
			// Matching ignores case, so "wifi_aes" and "WIFI_AES" both return the AES label.
			// Because the four names differ, the order of the checks does not change which label
			// is returned.
			if (string.Compare(s,WifiEncryptTypes.WIFI_DISABLED.ToString(),true) == 0)
			{
				return _Disabled;
			}
			if (string.Compare(s,WifiEncryptTypes.WIFI_AES.ToString(),true) == 0)
			{
				return _AES;
			}
			if (string.Compare(s,WifiEncryptTypes.WIFI_TKIP.ToString(),true) == 0)
			{
				return _TKIP;
			}
			if (string.Compare(s,WifiEncryptTypes.WIFI_WEP.ToString(),true) == 0)
			{
				return _WEP;
			}
			throw(new ArgumentException("Unknown encryption type", "s"));			
		}

		protected override string Specifier{get {return SPECIFIER;}}
	}

	
	
	/// <summary>
	/// Turns BuiltinWifiLinks names into localized text.
	/// </summary>
	internal class WifiLinkTypeProvider : BaseFormatProvider
	{
        public const string SPECIFIER = "wltp";
        #region Strings
        private abstract class Strings
		{
			public const string AccessPoint	= "AccessPoint";
			public const string PeerToPeer	= "PeerToPeer";
		}
		#endregion

		#region Members
		/// <summary>
		/// One cached label per link type, held statically, so each is loaded once for the process
		/// and not once per provider instance.
		/// </summary>
		private static string _accessPoint	= string.Empty;
		private static string _peerToPeer	= string.Empty;
        #endregion

        public WifiLinkTypeProvider(ResourceManager resourceManager) : base(resourceManager)
		{
		}

		private string _AccessPoint
		{
			get
			{
				if (_accessPoint.Equals(string.Empty))
				{
					_accessPoint = LocalizationUtils.GetString(_resourceManager, Strings.AccessPoint, new object[0]);
				}
				return _accessPoint;
			}
		}
		private string _PeerToPeer
		{
			get
			{
				if (_peerToPeer.Equals(string.Empty))
				{
					_peerToPeer = LocalizationUtils.GetString(_resourceManager, Strings.PeerToPeer, new object[0]);
				}
				return _peerToPeer;
			}
		}
		/// <summary>
		/// Only the access point and peer-to-peer names are accepted; anything else throws
		/// ArgumentException.
		/// </summary>
		protected override string DoFormat( string s )
		{
			// Only these two names are recognized. For example "wifi_link_peer_to_peer" fails the
			// access point check, matches here regardless of case and returns the peer-to-peer
			// label.
			if (string.Compare(s,BuiltinWifiLinks.WIFI_LINK_ACCESS_POINT.ToString(),true) == 0)
			{
				return _AccessPoint;
			}
			if (string.Compare(s,BuiltinWifiLinks.WIFI_LINK_PEER_TO_PEER.ToString(),true) == 0)
			{
				return _PeerToPeer;
			}
			throw(new ArgumentException("Unknown wifi link type", "s"));			
		}

		protected override string Specifier{get {return SPECIFIER;}}
	}
}
