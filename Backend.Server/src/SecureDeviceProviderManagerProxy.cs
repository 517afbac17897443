/*
 * Guards a wrapped secure device provider manager behind a licensing check. The constructor
 * rejects null dependencies and stores them. Each interface member checks the license first, then
 * forwards the call to the wrapped manager. Dispose forwards to the wrapped manager without any
 * check, logs, and then runs the base cleanup.
 */
using System;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Common.Device;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using Caltavex.Utils.Licensing;


namespace Caltavex
{
	public class SecureDeviceProviderManagerProxy : CAOBase, ISecureDeviceProviderManager
	{
		private ISecureDeviceProviderManager _secureDeviceProviderManager;
		private Tracer _tracer;
		private KeepAliveSponsor _keepAliveSponsor;
		private ILicensingInfo _licensingInfo;

		#region Constructors....

		public SecureDeviceProviderManagerProxy(ISecureDeviceProviderManager secureDeviceProviderManager,
			Tracer tracer, KeepAliveSponsor keepAliveSponsor, ILicensingInfo licensingInfo) : base(keepAliveSponsor)
		{
			// A missing dependency throws here, with the argument name as the message, so the
			// proxy never exists half-built.
			if (secureDeviceProviderManager == null)
				throw new NullReferenceException("secureDeviceProviderManager");
			if (tracer == null)
				throw new NullReferenceException("tracer");
			if (keepAliveSponsor == null)
				throw new NullReferenceException("keepAliveSponsor");
			if (licensingInfo == null)
				throw new NullReferenceException("licensingInfo");

			_secureDeviceProviderManager = secureDeviceProviderManager;
			_tracer = tracer;
			_keepAliveSponsor = keepAliveSponsor;
			_licensingInfo = licensingInfo;
		}

		#endregion

		#region ISecureDeviceProviderManager Members

		/// <summary>
		/// The license check runs first, so an unlicensed call throws before the wrapped manager is
		/// touched.
		/// </summary>
		public bool CreateProvider(IConfiguration providerConfig)
		{
			_validateLicensing();
			return _secureDeviceProviderManager.CreateProvider(providerConfig);
		}

		public string GetProviderConfigurationAsString()
		{
			_validateLicensing();
			return _secureDeviceProviderManager.GetProviderConfigurationAsString();
		}

		public string ProviderUniqueId
		{
			// Even reading the id is gated, so unlicensed callers get the exception rather than a
			// value.
			get 
			{
				_validateLicensing();
				return _secureDeviceProviderManager.ProviderUniqueId;
			}
		}

		public bool RemoveExistingProvider()
		{
			_validateLicensing();
			return _secureDeviceProviderManager.RemoveExistingProvider();
		}

		public override void Dispose()
		{
			// The wrapped manager is released before base.Dispose runs.
			_secureDeviceProviderManager.Dispose();
			_tracer.Info("SecureDeviceProviderManagerProxy disposed");
			base.Dispose();
		}
		#endregion

		#region Private Methods....

		private void _validateLicensing()
		{
			// The feature key is the enum member's name from ToString(), so renaming that member
			// changes which feature is looked up.
			if (!_licensingInfo.IsFeatureEnabled(ApplicationFeatures.SecureDeviceProvider.ToString()))
				throw new SOperationAbortedException(Errors.NO_LICENSE_FOR_DEVICETYPE);
		}

		#endregion

	}
}
