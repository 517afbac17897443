using System;
using System.Collections.Generic;

using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;

namespace Caltavex
{
  /// <summary>
  /// Grants licensed features to agents, limited by per-feature seat counts, and caches grants per
  /// agent id.
  /// </summary>
  public class AgentActivator: IAgentActivator
  {
    public AgentActivator(IDomainManagerDataSource domainDataSource, ILicensingInfo licensingInfo, Tracer tracer)
    {
      // The tracer is not checked and is used only when a machine GUID lookup fails.
      ArgumentGuard.NotNull(domainDataSource, "domainDataSource");

      tracer_ = tracer;
      domainDataSource_ = domainDataSource;
      activatedFeaturesCache_ = new Dictionary<string, ApplicationFeatures>(ACTIVATED_FEATURES_CACHE_SIZE);

      UpdateLicensingInfo(licensingInfo);
    }


    #region IAgentActivator
    public ApplicationFeatures ActivateAgent(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName, ApplicationFeatures requestedFeatures)
    {
      // One lock covers the license data and the cache, so a license reload never interleaves with
      // an activation.
      lock( lock_ ) {
        // If the license does not cover the machine, no feature is activated.
        if( !isLicenseValid_ )
          return 0;

        // Features without seats are granted to every agent while the license is valid, with no
        // seat check.
        ApplicationFeatures activatedFeatures = alwaysActive_;

        // Try to activate the requested features.
        foreach (KeyValuePair<ApplicationFeatures, int> keyValue in seatLimit_)
        {
          ApplicationFeatures feature = keyValue.Key;

          // Check if the feature is requested
          if( ( feature & requestedFeatures )!= 0 ) {
            // Activate the feature
            if( ActivateFeature_( agentId, agentType, machineName, feature, keyValue.Value ) ) {
              // Update activeFeatures
              activatedFeatures |= feature;
            }
          }
        }

        // Return the activated features.
        return  activatedFeatures;
      }
    }


    /// <summary>
    /// Rebuilds seat limits and always-active features from scratch, so features no longer enabled
    /// disappear.
    /// </summary>
    public void UpdateLicensingInfo(ILicensingInfo licensingInfo)
    {
      ArgumentGuard.NotNull(licensingInfo, "licensingInfo");

      lock( lock_ ) {
        isLicenseValid_ = licensingInfo.IsMachineFingerprintValid;

        // Reload information
        ICollection<string> features = licensingInfo.GetEnabledFeatures();

        seatLimit_ = new Dictionary<ApplicationFeatures, int>(features.Count);
        alwaysActive_ = 0;

        // Reload features information
        foreach ( string feature in features )
        {
          // Feature names must match ApplicationFeatures members; an unknown name throws and ends
          // the reload part way through.
          ApplicationFeatures feat = (ApplicationFeatures)Enum.Parse( typeof(ApplicationFeatures), feature );
          // Seat-counted features go through ServeClient for each agent; all others are combined
          // into one always-active mask.
          if ( licensingInfo.IsFeatureWithSeats( feature ) ) {
            seatLimit_[ feat ] = licensingInfo.GetFeatureSeatsCount( feature );
          }
          else {
            alwaysActive_ |= feat;
          }
        }
      }
    }


    public void DeleteCacheEntries(params string[] agentIds)
    {
      ArgumentGuard.NotNull(agentIds);

      lock( lock_ ) {
        // Remove the entries one by one
        foreach (string key in agentIds)
          activatedFeaturesCache_.Remove(key);
      }
    }


    public void DeleteCache()
    {
      lock( lock_ ) {
        // Finished serving the requset - > We can clear the cache.
        activatedFeaturesCache_.Clear();
      }
    }
    #endregion


    /// <summary>
    /// Returns null when the directory lookup fails, for example outside a domain, instead of
    /// throwing into ServeClient.
    /// </summary>
    private string GetClientGuidHandler_(string hostName)
    {
      string machineGuid;
      try
      {
        machineGuid = DirectoryProviderFactory.Provider.GetMachineGuid(hostName.ToLowerInvariant());
      }
      catch (Exception e)
      {
        tracer_.Warning(e, "Failed to acquire client GUID from the Directory Provider. A possible reason might be Workgroup environment");
        return null;
      }

      return machineGuid;
    }


    private bool ActivateFeature_(string agentId, AgentTypes agentType, string machineName, ApplicationFeatures feature, int seatLimit)
    {
      ApplicationFeatures supportedFeatures;

      // Try and get the currently activated features from cache
      if ( !activatedFeaturesCache_.TryGetValue( agentId, out supportedFeatures ) ) {
        // No entry found - > we haven't seen this id yet.
        // Add it.
        activatedFeaturesCache_[ agentId ] = supportedFeatures;    // sets no feature
      }

      // A cached grant skips the data source, so seat limits are only checked again after the
      // cache entry is deleted.
      if( ( supportedFeatures & feature ) != 0 ) {
        return true;  // Feature is already activated.
      }
      else {
        // The features is not active.
        // Activate the feature.
        if( domainDataSource_.ServeClient(
          feature, agentId, agentType, HardwareTypes.Unknown, machineName, seatLimit, new GetClientGuidHandler(GetClientGuidHandler_))
        ) {
          // Feature is successfully activated.
          // Just to avoid future checks - add the feature to the cache (even ot the cache is cleared).
          activatedFeaturesCache_[ agentId ] = supportedFeatures | feature;

          // Return the new features - > we need to check the client's registration.
          return true;
        }
        else {
          return false;
        }
      }
    }


    private readonly IDomainManagerDataSource domainDataSource_;
    private readonly Tracer                tracer_;

    private readonly IDictionary<string, ApplicationFeatures> activatedFeaturesCache_;
    private IDictionary<ApplicationFeatures, int>    seatLimit_;
    private ApplicationFeatures                      alwaysActive_;
    private bool        isLicenseValid_;
    private readonly object lock_ = new object();

    /// <summary>
    /// Initial capacity only; the cache can grow beyond this.
    /// </summary>
    private const int ACTIVATED_FEATURES_CACHE_SIZE = 100000;
  }
}
