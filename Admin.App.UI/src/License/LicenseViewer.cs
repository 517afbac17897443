namespace Caltavex.Protector.Admin.App.UI.License
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Resources;
	using Xceed.Grid;

	using Caltavex.Common;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils;
	using Caltavex.Utils.Collections;
	using Caltavex.Utils.Licensing;
    using Caltavex.Utils.Resources;

	/// <summary>
	/// Specifies what types of violation does the license status possess.
	/// <note type="bitmask">This is a bitmask. Members in the pairs (Expiry*, Seats*) aren't mutually exclusive.</note>
	/// </summary>
	[FlagsAttribute]
	public enum LicenseViolationType
	{
		/// <summary>
		/// License status is OK.
		/// </summary>
		None = 0,

		/// <summary>
		/// Some of the license feature(s) has expired
		/// </summary>
		Expired		= 0x2,

		/// <summary>
		/// Some of the license feature(s) expires in 30 days
		/// </summary>
		ExpiryWarning	= 0x4,

		/// <summary>
		/// Reached the number of total seats in some of the license feature(s)
		/// </summary>
		SeatViolation	= 0x8,

		/// <summary>
		/// Reached the 90 percent of total seats in some of the license feature(s)
		/// </summary>
		SeatWarning	= 0x10,

		/// <summary>
		/// The machine fingerprint is invalid
		/// </summary>
		Fingerprint = 0x20,

		/// <summary>
		/// All of the above
		/// </summary>
		All = Expired | ExpiryWarning | SeatViolation | SeatWarning | Fingerprint
	}


	/// <summary>
	/// A helper class that extracts additional license information for showing in UI.
	/// </summary>
	public class LicenseViewer
	{
		#region nested

		/// <summary>
		/// Texts default to empty strings, so getters return empty rather than null for alerts that
		/// were never set. LicenseAlerts relies on that to skip them.
		/// </summary>
		private class _FeatureInfo
		{
			#region accessors

			public bool HasSeats
			{
				get {return _hasSeats;}
				set {_hasSeats = value;}
			}

			public bool HasExpiry
			{
				get {return _hasExpiry;}
				set {_hasExpiry = value;}
			}

			public string SeatsAlertText
			{
				get {return _seatsAlertText;}
				set {_seatsAlertText = value;}
			}

			public string ExpiryAlertText
			{
				get {return _expiryAlertText;}
				set {_expiryAlertText = value;}
			}

			public string ExpiryText
			{
				get {return _expiryText;}
				set {_expiryText = value;}
			}

			public string SeatsText
			{
				get {return _seatsText;}
				set {_seatsText = value;}
			}

			public string CurrentlyUsedSeatsText
			{
				get { return _currentlyUsedSeatsText; }
				set { _currentlyUsedSeatsText = value; }
			}

			public string FeatureIncludedText
			{
				get { return _featureIncludedText; }
				set { _featureIncludedText = value; }
			}

			public LicenseViolationType ViolationType
			{
				get {return _violationType;}
				set {_violationType = value;}
			}
			#endregion

			#region attributes

			private bool _hasSeats;
			private bool _hasExpiry;
			private string _seatsAlertText = string.Empty;
			private string _expiryAlertText = string.Empty;
			private string _expiryText = string.Empty;
			private string _seatsText = string.Empty;
			private string _currentlyUsedSeatsText = string.Empty;
			private string _featureIncludedText = string.Empty;
			private LicenseViolationType _violationType;

			#endregion
		}

		#endregion

		#region static attributes

		/// <summary>
		/// Keys for localized texts; LicenseViewer_LocalizedFeatureFormat takes the enum member
		/// name in {0}.
		/// </summary>
		private static class _Strings
		{
			public const string LicenseViewer_seatsStr = "LicenseViewer_seatsStr";
			public const string LicenseViewer_singleSeatsStr = "LicenseViewer_singleSeatsStr"; 
			public const string LicenseViewer_seatsViolation = "LicenseViewer_seatsViolation"; 
			public const string LicenseViewer_seatsWarning = "LicenseViewer_seatsWarning"; 
			public const string LicenseViewer_expiryViolation = "LicenseViewer_expiryViolation"; 
			public const string LicenseViewer_expiryWarning = "LicenseViewer_expiryWarning"; 
			public const string LicenseViewer_expiryNone = "LicenseViewer_expiryNone"; 
			public const string LicenseViewer_expiryText = "LicenseViewer_expiryText"; 
			public const string LicenseViewer_seatsUnlimited = "LicenseViewer_seatsUnlimited";
			public const string LicenseViewer_seatsText = "LicenseViewer_seatsText";
            public const string LicenseViewer_userName = "LicenseViewer_userName"; 
            public const string LicenseViewer_None = "LicenseViewer_None"; 
            public const string LicenseViewer_email = "LicenseViewer_email"; 
			public const string LicenseViewer_CurrentlyUsed = "LicenseViewer_CurrentlyUsed"; 
			public const string LicenseViewer_FeatureIncludedText = "LicenseViewer_FeatureIncludedText";
			public const string LicenseViewer_LocalizedFeatureFormat = "LicenseViewer_LocalizedFeatureFormat_{0}";
        	public const string LicenseViewer_InvalidFingerprintText = "LicenseViewer_InvalidFingerprintText";

		}

		/// <summary>the warning period for expiring licenses before the license viewer issues a warning message.
		/// </summary>
		public const	int LICENSE_EXPIRY_LIMIT	= 30;

		/// <summary>the percentage of total license seats to trigger seat warning.
		/// </summary>
		public const	double	LICENSE_SEATS_WARNING	= 0.9;

		#endregion
		
		#region attributes

		private ILicensingInfo _licensingInfo;

		/// <summary>
		/// Resource manager used to get localized text
		/// </summary>
		private	System.Resources.ResourceManager _resourceManager;

		/// <summary>
		/// Dictionary of cached _FeatureInfo, for every application feature.
		/// </summary>
		private System.Collections.Generic.Dictionary<Caltavex.Common.ApplicationFeatures, _FeatureInfo> _infos;

		/// <summary>
		/// The total violation type of license status, derived from all features.
		/// </summary>
		private LicenseViolationType _totalViolationType;

		/// <summary>
		/// The name of the license owner in a displayble format, localized and ready to show.
		/// </summary>
		private string	_userNameText = string.Empty;

		/// <summary>
		/// The email address of the license owner in a displayble format, localized and ready to show.
		/// </summary>
        private string _emailAddressText = string.Empty;

        /// <summary>
		/// The alert taht fingerprint is invalid or doesn't exist.
        /// </summary>
        private string _invalidFingerprintText = string.Empty;

        #endregion

        #region methods
        /// <summary>
        /// Constructor.
        /// </summary>
		/// <param name="licensingInfo">License info.</param>
        public LicenseViewer(ILicensingInfo licensingInfo)
        {
			// All texts are computed once, here through _Init, so the viewer is a snapshot; later
			// changes in the licensing info show only in a new viewer.
			_resourceManager = LocalizationUtils.OpenResource();

			// Not null-checked; a null licensingInfo throws in _Init.
			_licensingInfo = licensingInfo;
				
            _infos = new System.Collections.Generic.Dictionary<ApplicationFeatures, _FeatureInfo>();
			_Init();
        }
		#endregion

        #region accessors
		/// <summary>
		/// License information.
		/// </summary>
		public ILicensingInfo LicensingInfo
        {
            get
            {
                return _licensingInfo;
            }
        }

        /// <summary>
        /// Hardware fingerprint.
        /// </summary>
		public string HardwareFingerprint
        {
            get
            {
				// Read from the licensing info on each call, unlike the cached texts.
				return _licensingInfo.MachineFingerprint;
            }
        }

		/// <summary>
		/// Totally (summed) violation type of license status types derived from all features.
		/// </summary>
		public LicenseViolationType SummedViolationType
		{
			// Union of every feature's bits plus Fingerprint, which is set only here and never per
			// feature.
			get { return _totalViolationType; }
		}

		/// <summary>
		/// Violation type of specific license <paramref name="feature" />.<para/>
		/// If the given feature is not found, a default value <see cref="LicenseViolationType.None" /> is returned.
		/// </summary>
		/// <param name="feature">License feature.</param>
		/// <returns>Violation type.</returns>
		public LicenseViolationType GetViolationType(ApplicationFeatures feature)
		{
			// Features the license does not support, and _ActionManager, have no entry and give
			// None.
			if (_infos.ContainsKey(feature))
				return _infos[feature].ViolationType;
			else
				return LicenseViolationType.None;
		}

        /// <summary>
		/// Expiry text of specific license <paramref name="feature" />.<para/>
		/// If the given feature is not found, a default value if <see cref="string.Empty" /> is returned.
		/// </summary>
		/// <param name="feature">License feature.</param>
		/// <returns>Expiry text.</returns>
		public string GetExpiryText(ApplicationFeatures feature)
		{
			if (_infos.ContainsKey(feature))
				return _infos[feature].ExpiryText;
			else
				return string.Empty;
		}

		/// <summary>
		/// Seats text of specific license <paramref name="feature" />.<para/>
		/// If the given feature is not found, a default value if <see cref="string.Empty" /> is returned.
		/// </summary>
		/// <param name="feature">License feature.</param>
		/// <returns>Seats text.</returns>
		public string GetSeatsText(ApplicationFeatures feature)
		{
			if (_infos.ContainsKey(feature))
				return _infos[feature].SeatsText;
			else
				return string.Empty;
		}

		/// <summary>
		/// Email address text of license status.
		/// </summary>
		public string EmailAddressText
		{
			get { return _emailAddressText; }
        }
        /// <summary>
		/// UserName text of license status.
        /// </summary>
		public string UserNameText
		{
			get { return _userNameText; }
        }

		/// <summary>
		/// Invalid fingerprint text.
		/// </summary>
		public string InvalidFingerprintText
		{
			get { return _invalidFingerprintText; }
		}
		
		/// <summary>
		/// Seats alert text of specific license <paramref name="feature" />.<para/>
		/// If the given feature is not found, a default value if <see cref="string.Empty" /> is returned.
		/// </summary>
		/// <param name="feature">License feature.</param>
		/// <returns>Seats alert text.</returns>
		public string GetSeatsAlertText(ApplicationFeatures feature)
        {
			if (_infos.ContainsKey(feature))
				return _infos[feature].SeatsAlertText;
			else
				return string.Empty;
        }

		/// <summary>
		/// Expiry alert text of specific license <paramref name="feature" />.<para/>
		/// If the given feature is not found, a default value if <see cref="string.Empty" /> is returned.
		/// </summary>
		/// <param name="feature">License feature.</param>
		/// <returns>Expiry alert text.</returns>
		public string GetExpiryAlertText(ApplicationFeatures feature)
		{
			if (_infos.ContainsKey(feature))
				return _infos[feature].ExpiryAlertText;
			else
				return string.Empty;
		}

		/// <summary>
		/// Text of currently used seats for the specific license <paramref name="feature" />.<para/>
		/// If the given feature is not found, a default value if <see cref="string.Empty" /> is returned.
		/// </summary>
		/// <param name="feature">License feature.</param>
		/// <returns>Currently used seats (only seats usage) text.</returns>
		public string GetCurrentlyUsedSeatsText(ApplicationFeatures feature)
		{
			if (_infos.ContainsKey(feature))
				return _infos[feature].CurrentlyUsedSeatsText;
			else
				return string.Empty;
		}

		/// <summary>
		/// Text of feature included in license.<para/>
		/// If the given feature is not found, a default value if <see cref="string.Empty" /> is returned.
		/// </summary>
		/// <param name="feature">Feature to check if included in the license.</param>
		/// <returns>Feature included text.</returns>
		public string GetFeatureIncludedText(ApplicationFeatures feature)
		{
			if (_infos.ContainsKey(feature))
				return _infos[feature].FeatureIncludedText;
			else
				return string.Empty;
        }
		#endregion
		
		#region private methods

		private string _LocalizeFeature(ApplicationFeatures feature)
		{
			return LocalizationUtils.GetString(_resourceManager, string.Format(_Strings.LicenseViewer_LocalizedFeatureFormat, feature.ToString()));
		}

		private void _InitSeatsInfo(ApplicationFeatures appFeature, _FeatureInfo info)
		{
			string feature = appFeature.ToString();
			if (_licensingInfo.IsFeatureWithSeats(feature))
			{
				int maxSeats = _licensingInfo.GetFeatureSeatsCount(feature);
				int licensedSeatsUsed = _licensingInfo.GetFeatureActiveSeatsCount(feature);
                info.HasSeats = true;
				info.SeatsText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_seatsText, maxSeats);

				info.CurrentlyUsedSeatsText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_CurrentlyUsed, licensedSeatsUsed);

				// Seat expiration evaluation
				if (licensedSeatsUsed >= maxSeats)
				{
					// Reaching the limit counts as a violation, not only exceeding it; a limit of
					// 0 with 0 used is already one. Seats over: 10 of 10 gives 0, 12 of 10 gives
					// 2.
					info.ViolationType |= LicenseViolationType.SeatViolation;

					int numSeatsOver = licensedSeatsUsed - maxSeats;
					// Counts of 1 or less, including 0 at exactly the limit, use the singular text
					// with no number.
					string seatsStr = numSeatsOver > 1
                        ? LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_seatsStr, numSeatsOver)
                        : LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_singleSeatsStr);

					info.SeatsAlertText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_seatsViolation, _LocalizeFeature(appFeature), seatsStr);
				}
				else if (licensedSeatsUsed >= maxSeats * LICENSE_SEATS_WARNING)
				{
					// Warning from 90 percent up, compared as a double. A limit of 10 warns at 9
					// used (1 left, singular text); a limit of 50 warns at 45 (5 left). Below that
					// no seat bit is set and the seat alert stays empty.
					info.ViolationType |= LicenseViolationType.SeatWarning;

					int numSeatsLeft = maxSeats - licensedSeatsUsed;
					string seatsStr = numSeatsLeft > 1
                        ? LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_seatsStr, numSeatsLeft)
                        : LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_singleSeatsStr);

                    info.SeatsAlertText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_seatsWarning, _LocalizeFeature(appFeature), seatsStr);
				}
			}
			else // no seats restriction
			{
                // Unlimited features get no seat bit and no seat alert.
                info.HasSeats = false;
            }
		}

		private void _InitExpirationInfo(ApplicationFeatures appFeature, _FeatureInfo info)
		{
			string feature = appFeature.ToString();
			bool permanent = _licensingInfo.IsFeaturePermanent(feature);
			bool expired = _licensingInfo.IsFeatureExpired(feature);
			int expiry = _licensingInfo.GetFeatureExpiry(feature);
			int daysLeft = _licensingInfo.GetFeatureDaysLeft(feature);

			info.HasExpiry = ! permanent;
			// ExpiryText shows GetFeatureExpiry, while the alerts use the days left.
			info.ExpiryText = permanent ? LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_expiryNone) : LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_expiryText, expiry);

			// Expired is tested first, so a feature gets at most one of Expired and ExpiryWarning.
			if (expired)
			{
				info.ViolationType |= LicenseViolationType.Expired;
                info.ExpiryAlertText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_expiryViolation, _LocalizeFeature(appFeature));
            }
			else if (!permanent && daysLeft <= LICENSE_EXPIRY_LIMIT)
			{
				// The limit is inclusive: 30 days left warns, 31 does not. Permanent features
				// never warn.
				info.ViolationType |= LicenseViolationType.ExpiryWarning;
                info.ExpiryAlertText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_expiryWarning, _LocalizeFeature(appFeature), daysLeft);
            }
		}

		/// <summary>
		/// Computes the parameters of license viewer and caches them.
		/// </summary>
		private void _Init()
		{
			// clear previously generated info
			_totalViolationType = LicenseViolationType.None;
			_infos.Clear();

			// license restrictions
			string userName, emailAddress, company;

			_licensingInfo.GetLicenseKeyRestrictions(out userName, out emailAddress, out company);

			// Only an empty name or address is replaced by the "none" text; a null value passes
			// through unchanged.
			if (userName == string.Empty)
				userName = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_None);

			if (emailAddress == string.Empty)
				emailAddress = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_None);

			_emailAddressText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_email, emailAddress);
			_userNameText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_userName, userName);

            // Check if the machine fingerprint is valid
			if (! _licensingInfo.IsMachineFingerprintValid)
			{
				// Fingerprint state does not depend on any feature and is set before the features
				// are processed.
				_totalViolationType |= LicenseViolationType.Fingerprint;
				_invalidFingerprintText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_InvalidFingerprintText);
			}

			// feature infos
			foreach (ApplicationFeatures appFeature in ListUtils.GetEnumList<ApplicationFeatures>(_licensingInfo.GetSupportedFeatures()))
			{
				// the action manager is not shown as a licensed feature
				if (appFeature == ApplicationFeatures._ActionManager)
					continue;

				// Only features the license supports get an entry; the getters return defaults for
				// the rest.
				_FeatureInfo info = new _FeatureInfo();

				// Seats and expiry both OR into the same ViolationType, so one feature can carry a
				// seat bit and an expiry bit together.
				_InitSeatsInfo(appFeature, info);
				_InitExpirationInfo(appFeature, info);
				info.FeatureIncludedText = LocalizationUtils.GetString(_resourceManager, _Strings.LicenseViewer_FeatureIncludedText, _LocalizeFeature(appFeature));

				_totalViolationType |= info.ViolationType;
				// Each feature must appear once in the supported list, as Dictionary.Add throws on
				// a repeated key.
				_infos.Add(appFeature, info);
			}
		}
		#endregion
    }
}
