/*
 * Manages the one secure-device provider that this process talks to. The provider's settings are
 * kept as an XML string inside the server configuration. GetProviderConfig_ parses that string,
 * and LoadProviderFromConfig_ builds a BlockMasterSecureDeviceProvider from its "serverUrl" plus
 * domain credentials taken from the server configuration. CreateProvider builds a provider from a
 * given configuration and handshakes with it; only then does it disconnect the old provider, make
 * the new one current and save its settings with a "providerId" item. GetCurrentProvider loads the
 * provider lazily from the saved string, and RemoveExistingProvider disconnects it and blanks that
 * string. The provider and its lock are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Device;
using Caltavex.Utils.Trace;
using System.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;
using Caltavex.Common.Cluster;
using System.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.Cluster;

namespace Caltavex.Backend.Server.Device {
  public class SecureDeviceProviderManager : ISecureDeviceProviderManager, IDisposable {

    #region Konstants
    /// <summary>
    /// Static lock shared by all instances. It guards the static provider_ field and every read or
    /// write of the saved provider string.
    /// </summary>
    private static object providerSyncObj_ = new object();
    #endregion

    #region ConfigItems
    public abstract class ConfigItems {
      public const string SecureDeviceProviderConfigString = "secureDeviceProviderConfigString";
      public const string EventsRsaConfigString            = "eventsRsaConfig";
      public const string DomainUserNameString             = "domainUserName";
      public const string DomainUserDomainString           = "domainUserDomain";
      public const string DomainUserPasswordString         = "domainUserPassword";
    }
    #endregion  // ConfigItems

    #region ctor
    public SecureDeviceProviderManager(IConfiguration serverConfig, ClusterNodeDataSource clusterDataSource, Tracer tracer)
    {
      #region Validate params
      if( serverConfig == null )
        throw new NullReferenceException("serverConfig");

      if( clusterDataSource == null )
        throw new NullReferenceException("clusterDataSource");

      if (tracer == null)
        throw new NullReferenceException("tracer");
      #endregion // Validate params
      
      serverConfig_ = serverConfig;
      clusterDataSource_ = clusterDataSource;
      tracer_       = tracer;      
    }
    #endregion // ctor

    #region ISecureDeviceProviderManager Members

    /// <summary>
    /// Tries to create a new provider from the configuration.
    /// </summary>
    /// <param name="providerConfig"></param>
    /// <returns>A boolean value indicating if the operation succeeded.</returns>
    public bool CreateProvider(IConfiguration providerConfig) {
      // Loading, handshaking, swapping and saving all happen under one lock, so two concurrent
      // CreateProvider calls cannot both replace the provider.
      lock(providerSyncObj_) {
        // The new provider replaces the old one only after its handshake, so a failed handshake
        // leaves the old provider current and the saved config unchanged.
        ISecureDeviceProvider provider = LoadProviderFromConfig_(providerConfig);
        if( provider != null ) {
          // Do the handshake with the provider.
          try {
            // The handshake uses the first active Management cluster node and the public RSA key
            // stored under eventsRsaConfig. Any exception from the node lookup, the key parsing or
            // the handshake itself goes to the catch below and makes the call return false.
            provider.Handshake((ManagementClusterNode) clusterDataSource_.GetActiveNodes(ClusterNodeRole.Management)[0],
                                BasicCryptoUtils.GetPublicRsaKeyParams(((string)serverConfig_[SecureDeviceProviderManager.ConfigItems.EventsRsaConfigString])));
            // The replaced provider is disconnected before the new one becomes current.
            if( provider_ != null )
              provider_.Disconnect();
            provider_ = provider;
            // Save the provider config as the current config on the server.
            SetProviderConfig_(providerConfig);
          }
          catch( Exception err ) {
            tracer_.Error(err, "Failed to handshake with SecureDeviceProvider!");
            return false;
          }
          return true;
        }
      }
      // Reached when LoadProviderFromConfig_ returned null, that is, when providerConfig is null
      // or has no "serverUrl" item.
      return false;
    }

    /// <summary>
    /// Returns a string with the current providers configuration
    /// </summary>
    public string GetProviderConfigurationAsString()
    {
      IConfiguration config;
      lock(providerSyncObj_) {
        // The saved string is parsed under the lock, but serialization happens after the lock is
        // released. The using block disposes the parsed copy.
        config = GetProviderConfig_();
        if (null == config) {
          // An empty string means no provider is configured: either the key is missing or
          // RemoveExistingProvider has blanked it.
          return string.Empty;
        }
      }
      using( config ) {
        return ConfigurationUtils.WriteToString(config);
      }
    }

    public string ProviderUniqueId {
      get {
        lock(providerSyncObj_) {
          // Reading this property can load and cache the provider from the saved configuration as
          // a side effect. It returns null when no provider is configured.
          provider_ = GetCurrentProvider();      
          return provider_ == null ? null : provider_.Id.ToString();
        }
      }
    }

    #endregion
    #region Local functions
    private IConfiguration GetProviderConfig_()
    {
      // Returns null both when the key is absent and when its value is the empty string that
      // RemoveExistingProvider writes.
      if( !serverConfig_.HasItem(ConfigItems.SecureDeviceProviderConfigString) )
        return null;

      string providerConfigString = (serverConfig_[ConfigItems.SecureDeviceProviderConfigString] as string);

      if( providerConfigString.Equals(string.Empty) )
        return null;

      // The saved value is an XML document. The items under its root element are copied into a
      // Hashtable that backs a ReadWriteMemoryConfiguration.
      XmlElement providerConfigElem = XmlUtils.LoadXml(providerConfigString, false).DocumentElement;
      IDictionary configValues = new Hashtable();
      ConfigurationUtils.FillItemsFromXml(configValues, providerConfigElem);

      return new ReadWriteMemoryConfiguration(configValues);
    }

    /// <summary>
    /// Saves the given configuration to the servers config.
    /// </summary>
    /// <param name="providerConfig"></param>
    private void SetProviderConfig_(IConfiguration providerConfig)
    {
      try {
        // providerId is added to a new configuration built from providerConfig, and that
        // configuration is then serialized into the server configuration.
        IConfiguration serverConfig = new ReadWriteMemoryConfiguration(providerConfig);

        // Add the actual provider id in the server configuration
        serverConfig.AcquireModificationLock();
        // provider_ must already refer to the new provider, which is why CreateProvider assigns it
        // before calling this method.
        serverConfig["providerId"] = provider_.Id;
        serverConfig.ReleaseModificationLock();

        // Now save the server's configuration
        serverConfig_.AcquireModificationLock();
        // Stores the whole provider configuration, including providerId, as an XML string.
        // GetProviderConfig_ parses this string back later.
        serverConfig_[ConfigItems.SecureDeviceProviderConfigString] = ConfigurationUtils.WriteToString(serverConfig);

        tracer_.Info("New provider was updated");
      } catch (Exception) {
      }
      finally {
        serverConfig_.ReleaseModificationLock();
      }
    }

    /// <summary>
    /// Overload used for lazy loading. It reads the saved configuration and disposes it once the
    /// provider is built, or returns null when nothing is saved.
    /// </summary>
    private ISecureDeviceProvider LoadProviderFromConfig_()
    {
      IConfiguration providerConfig = GetProviderConfig_();
      if( providerConfig != null )
        using( providerConfig )
          return LoadProviderFromConfig_(providerConfig);
      
      return null;
    }

    private ISecureDeviceProvider LoadProviderFromConfig_(IConfiguration providerConfig)
    {
      // "serverUrl" is the only required item. The three domain credentials come from the server
      // configuration and are passed as null if they are missing or are not strings.
      if( providerConfig == null || !providerConfig.HasItem("serverUrl") ) 
        return null;

      string url = providerConfig["serverUrl"] as string;
      tracer_.Info("BlockMaster provider was created. server url-{0}", url);
      return new BlockMasterSecureDeviceProvider(url, serverConfig_[ConfigItems.DomainUserNameString] as string,
                                                      serverConfig_[ConfigItems.DomainUserDomainString] as string,
                                                      serverConfig_[ConfigItems.DomainUserPasswordString] as string, tracer_);
    }

    /// <summary>
    /// Returns the provider. If the provider is not loaded yet,
    /// will load it from the config.
    /// </summary>
    /// <returns></returns>
    public ISecureDeviceProvider GetCurrentProvider() {
      lock(providerSyncObj_) {
        // Lazy load. The first call after startup, or after RemoveExistingProvider cleared
        // provider_, rebuilds the provider from the saved string.
        if( provider_ == null )
          provider_ = LoadProviderFromConfig_();
      }
      return provider_;
    }

    /// <summary>
    /// Removes the existing provider from the server configuration.
    /// </summary>
    /// <returns></returns>
    public bool RemoveExistingProvider() {
      // If Disconnect throws, the method returns false and leaves the saved configuration in
      // place. If it succeeds, provider_ is cleared and the saved string is blanked, so later
      // GetCurrentProvider calls return null until CreateProvider runs again.
      lock(providerSyncObj_) {
        provider_ = GetCurrentProvider();
        if( provider_ == null )
          return true;

        try {
          provider_.Disconnect();
          provider_ = null;
        }
        catch( Exception err ) {
          tracer_.Error(err, "Failed to disconnect from Server");
          return false;
        }

        try {
          serverConfig_.AcquireModificationLock();
          serverConfig_[ConfigItems.SecureDeviceProviderConfigString] = string.Empty;
          tracer_.Info("Existing Provider was disconnect and removed from server config");
        }
        finally {
          serverConfig_.ReleaseModificationLock();
        }
      }
      return true;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }

    #endregion

    /// <summary>
    /// Static, so replacing or clearing the provider through any instance affects every instance in
    /// the process.
    /// </summary>
    private static ISecureDeviceProvider provider_;
    private IConfiguration serverConfig_;
    private ClusterNodeDataSource clusterDataSource_;
    private Tracer tracer_;
  }
}
