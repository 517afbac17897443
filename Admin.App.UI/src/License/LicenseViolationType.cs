using System;

namespace Caltavex.Protector.Admin.App.UI.License
{
	/// <summary>
	/// <see cref="LicenseViolationType"/> is a flags enum that holds the various license violation types for the product update license.
	/// </summary>
	[Flags()]
	public enum LicenseViolationType
	{
		None = 0,
		Expired = 2,
		ExpiryWarning = 4,
		SeatViolation = 8,
		SeatWarning = 16,
		Fingerprint = 32,
		/// <summary>
		/// No flag uses value 1. All is 2+4+8+16+32 = 62.
		/// </summary>
		All = Expired | ExpiryWarning | SeatViolation | SeatWarning | Fingerprint,
	};
}
