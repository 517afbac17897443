/*
 * Forwards device lookups and updates to an inner ISecureDeviceManager. Each call is refused with
 * E_CAPABILITY_UPGRADE unless the BusinessTransitionsEnabled license feature is enabled. All four
 * constructor arguments are required. The license info can be replaced later through the
 * LicenseInfo setter, and each call reads the value current when it runs.
 */
using System;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.Device;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;


namespace Caltavex
{
	public class SecureDeviceManagerProxy : CAOBase, ISecureDeviceManager
	{
		private ISecureDeviceManager _secureDeviceManager;
		private Tracer _tracer;
		private KeepAliveSponsor _keepAliveSponsor;
		private ILicensingInfo _licensingInfo;

		public SecureDeviceManagerProxy(ISecureDeviceManager secureDeviceManager, Tracer tracer, KeepAliveSponsor keepAliveSponsor, ILicensingInfo licensingInfo)
			: base(keepAliveSponsor)
		{
			// A null argument raises NullReferenceException carrying the argument's name.
			if(secureDeviceManager == null) 
				throw new NullReferenceException("secureDeviceManager");

			if(tracer == null)
				throw new NullReferenceException("tracer");
			
			if(keepAliveSponsor == null)
				throw new NullReferenceException("keepAliveSponsor");

			if(licensingInfo== null)
				throw new NullReferenceException("licensingInfo");

			_secureDeviceManager = secureDeviceManager;
			_tracer = tracer;
			_keepAliveSponsor = keepAliveSponsor;
			_licensingInfo = licensingInfo;
		}

		#region ISecureDeviceManager implementation
		public List<SecureDevice> GetDevicesByPaths(uint[] dnPks)
		{
			_validateLicensing();
			return _secureDeviceManager.GetDevicesByPaths(dnPks);
		}

		public ILicensingInfo LicenseInfo
		{
			set
			{
				this._licensingInfo= value;
			}
		}


        public List<SecureDevice> GetDevicesByUser(string userName)
		{
			_validateLicensing();
			return _secureDeviceManager.GetDevicesByUser(userName);
		}

		public SecureDevice UpdateDevice(SecureDevice device)
		{
			_validateLicensing();
			return _secureDeviceManager.UpdateDevice(device);
		}

		#endregion

		#region CAOBase implementation
		/// <summary>
		/// The inner manager is disposed before the base CAOBase cleanup.
		/// </summary>
		public override void Dispose()
		{
			_secureDeviceManager.Dispose();
			_tracer.Info("SecureDeviceManagerProxy disposed");
			base.Dispose();
		}
		#endregion

		private void _validateLicensing()
		{
			if(!this._licensingInfo.IsFeatureEnabled(ApplicationFeatures.BusinessTransitionsEnabled.ToString()))
			{
				throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);
			}
		}
	}
}
