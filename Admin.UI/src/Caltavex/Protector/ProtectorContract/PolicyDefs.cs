using Caltavex.Common;

namespace Caltavex.Protector.ProtectorContract
{
	/// <summary>
	/// The licence feature of Inspector policies.
	/// </summary>
	public static class InspectorDef
	{
		/// <summary>The feature an Inspector policy needs.</summary>
		public const ApplicationFeatures InspectorFeature = ApplicationFeatures.Inspector;
	}

	/// <summary>
	/// The licence feature of Protector policies.
	/// </summary>
	public static class ProtectorDef
	{
		/// <summary>The feature a Protector policy needs.</summary>
		public const ApplicationFeatures PolicyFeature = ApplicationFeatures.Protector;
	}

	/// <summary>
	/// The licence feature of Encryptor policies.
	/// </summary>
	public static class EncryptionDef
	{
		/// <summary>The feature an Encryptor policy needs.</summary>
		public const ApplicationFeatures EncryptionFeature = ApplicationFeatures.Encryptor;
	}

	/// <summary>
	/// The licence feature of data discovery policies.
	/// </summary>
	public static class DataDiscoveryDef
	{
		/// <summary>The feature a discovery policy needs.</summary>
		public const ApplicationFeatures DataDiscoveryReportFeature = ApplicationFeatures.Discovery;
	}

	/// <summary>
	/// The licence feature of mobile protection policies.
	/// </summary>
	public static class MobileProtectionDef
	{
		/// <summary>The feature a mobile policy needs.</summary>
		public const ApplicationFeatures MobileProtectionPolicyFeature = ApplicationFeatures.Mobile;
	}
}
