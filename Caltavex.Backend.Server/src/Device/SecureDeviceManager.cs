/*
 * Serves secure-device queries and updates by passing them to an ISecureDeviceDataSource.
 * UpdateDevice first sends the device to the current provider, which it gets from the
 * SecureDeviceProviderManager, and then stores the device the provider returns.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Device;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Device {
  public class SecureDeviceManager : ISecureDeviceManager, IDisposable {


    #region ConfigItems
    /// <summary>
    /// Key names for server configuration items. The values match those in
    /// SecureDeviceProviderManager.ConfigItems, which is the class that reads the provider string
    /// and the domain credentials under these keys.
    /// </summary>
    public abstract class ConfigItems {
      public const string SecureDeviceProviderConfigString = "secureDeviceProviderConfigString";
      public const string EventsRsaConfigString            = "eventsRsaConfig";
      public const string DomainUserNameString             = "domainUserName";
      public const string DomainUserDomainString           = "domainUserDomain";
      public const string DomainUserPasswordString         = "domainUserPassword";
    }
    #endregion  // ConfigItems

    #region ctor
    /// <summary>
    /// Each null argument raises NullReferenceException, not ArgumentNullException, so callers that
    /// catch only ArgumentNullException will not catch these failures.
    /// </summary>
    public SecureDeviceManager(ISecureDeviceDataSource deviceDataSource, SecureDeviceProviderManager secureDeviceProviderManager, Tracer tracer)
    {
      #region Validate params
      if( deviceDataSource == null )
        throw new NullReferenceException("deviceDataSource");

      if( secureDeviceProviderManager == null )
        throw new NullReferenceException("secureDeviceProviderManager");

      if (tracer == null)
        throw new NullReferenceException("tracer");
      #endregion // Validate params
      
      _deviceDataSource = deviceDataSource;
      _secureDeviceProviderManager = secureDeviceProviderManager;
      _tracer = tracer;
    }
    #endregion // ctor
 

    #region ISecureDeviceManager
    /// <summary>
    /// Get devices by path
    /// </summary>
    /// <param name="dnPks"></param>
    /// <returns></returns>
    public List<SecureDevice> GetDevicesByPaths(uint[] dnPks)  {
      // Both queries go straight to the data source with no provider involved, so they return only
      // what the data source already holds.
      return _deviceDataSource.GetDevicesByPaths(dnPks);
    }

    public List<SecureDevice> GetDevicesByUser(string userName) {
      return _deviceDataSource.GetDevicesByUser(userName);
    }

    /// <summary>
    /// Sets an existing device
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public SecureDevice UpdateDevice(SecureDevice device) {
      //do provider update
      ISecureDeviceProvider provider = _secureDeviceProviderManager.GetCurrentProvider();
      SecureDevice deviceInfo = null;
      
      // The device the provider returns, not the one passed in, is the one written to the data
      // source and returned to the caller. Any change the provider makes is therefore kept.
      deviceInfo = provider.UpdateDevice(device);

      // let's update the device in the data source
      return _deviceDataSource.UpdateDevice(deviceInfo);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }

    #endregion

    private SecureDeviceProviderManager _secureDeviceProviderManager;
    private ISecureDeviceDataSource     _deviceDataSource;
    private Tracer _tracer;
  }
}
