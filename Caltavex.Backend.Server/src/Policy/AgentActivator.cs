/*
 * Decides which licensed application features an agent gets, under one lock shared by every public
 * method. UpdateLicensingInfo splits the enabled features into always-active ones and seat-limited
 * ones. ActivateAgent grants the always-active features outright. For each requested seat-limited
 * feature, it asks the domain data source to serve the client within that seat count. Grants are
 * remembered per agent id until DeleteCacheEntries or DeleteCache drops them.
 */
using System;
using System.Collections.Generic;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Policy
{
	public class AgentActivator : IAgentActivator
	{
		/// <summary>
		/// Only the initial capacity of the per-agent cache dictionary; it does not bound how many
		/// agents are stored.
		/// </summary>
		private const int ACTIVATED_FEATURES_CACHE_SIZE = 100000;

		private readonly object lock_ = new object();
		private readonly IDomainManagerDataSource domainDataSource_;
		private readonly Tracer tracer_;
		private readonly IDictionary<string,ApplicationFeatures> activatedFeaturesCache_;
		private bool isLicenseValid_;
		/// <summary>
		/// Maps each seat-limited feature to its seat count; replaced by a new dictionary on each
		/// licensing update.
		/// </summary>
		private IDictionary<ApplicationFeatures, int> seatLimit_;
		/// <summary>
		/// Bit union of the enabled features that have no seat count.
		/// </summary>
		private ApplicationFeatures alwaysActive_;

		public AgentActivator(IDomainManagerDataSource domainDataSource, ILicensingInfo licensingInfo, Tracer tracer)
		{
			ArgumentGuard.NotNull(domainDataSource, "domainDataSource");

			tracer_ = tracer;
			domainDataSource_ = domainDataSource;
			activatedFeaturesCache_ = new Dictionary<string,ApplicationFeatures>(ACTIVATED_FEATURES_CACHE_SIZE);
			// Run from the constructor so the license flag and seat table are set before
			// ActivateAgent enumerates them.
			UpdateLicensingInfo(licensingInfo);
		}
 #region IAgentActivator implementation
		public ApplicationFeatures ActivateAgent(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName, ApplicationFeatures requestedFeatures)
		{
			lock (lock_)
			{
				// An invalid machine fingerprint yields no features at all, not even the
				// always-active ones.
				if(!isLicenseValid_)
				{
					return 0;
				}
				// Always-active features are returned even if not requested. Example:
				// alwaysActive_ A, seats {B:10, C:5}, requested B: C is skipped, and if B is
				// served the result is A|B.
				var activatedfeatures = alwaysActive_;
				foreach (var item in seatLimit_)
				{
					var feature = item.Key;
					if ((feature & requestedFeatures) != 0 && ActivateFeature_(agentId, agentType, machineName, feature, item.Value))
					{
						activatedfeatures |= feature;
					}
				}
				return activatedfeatures;
			}
		}

		public void UpdateLicensingInfo(ILicensingInfo licensingInfo)
		{
			ArgumentGuard.NotNull(licensingInfo, "licensingInfo");

			lock (lock_)
			{
				isLicenseValid_ = licensingInfo.IsMachineFingerprintValid;
				var enabledFeatures = licensingInfo.GetEnabledFeatures();
				seatLimit_ = new Dictionary<ApplicationFeatures, int>(enabledFeatures.Count);
				alwaysActive_ = 0;
				foreach (var featureName in enabledFeatures)
				{
					if (licensingInfo.IsFeatureWithSeats(featureName))
					{
						// Enum.Parse throws if the license names a feature that
						// ApplicationFeatures does not define.
						seatLimit_[(ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), featureName)] = licensingInfo.GetFeatureSeatsCount(featureName);
					}
					else
					{
						alwaysActive_ |= (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), featureName);
					}
				}
			}
		}

		public void DeleteCacheEntries(params string[] agentIds)
		{
			ArgumentGuard.NotNull(agentIds);

			lock (lock_)
			{
				foreach (var agentId in agentIds)
				{
					activatedFeaturesCache_.Remove(agentId);
				}
			}
		}
		public void DeleteCache()
		{
			lock (lock_)
			{
				activatedFeaturesCache_.Clear();
			}
		}
#endregion
		private bool ActivateFeature_(string agentId, AgentTypes agentType, string machineName, ApplicationFeatures feature, int seatLimit)
		{
			ApplicationFeatures activatedFeatures;
			if (!activatedFeaturesCache_.TryGetValue(agentId, out activatedFeatures))
			{
				// activatedFeatures will be set to 0 by default
				activatedFeaturesCache_[agentId] = activatedFeatures;
			}
			// if client already activated the feature stop here else try to activate it once again
			if ((activatedFeatures & feature) != 0)
			{
				return true;
			}

			// Reached only for features not cached for this agent; on refusal the cached bits stay
			// unchanged, so the next call asks again.
			if(!domainDataSource_.ServeClient(feature, agentId, agentType, machineName, seatLimit, GetClientGuidHandler_))
			{
				return false;
			}

			activatedFeaturesCache_[agentId] = activatedFeatures | feature;
			return true;
		}

		private string GetClientGuidHandler_(string hostName)
		{
			try
			{
				// Passed to ServeClient as a callback; the host name is lowercased before the
				// lookup.
				return DirectoryProviderFactory.Provider.GetMachineGuid(hostName.ToLowerInvariant());
			}
			catch (Exception ex)
			{
				// Any lookup failure is logged and turned into a null result instead of
				// propagating.
				tracer_.Warning(ex, "Failed to acquire client GUID from the Directory Provider. " +
														"A possible reason might be Workgroup environment");
				return null;
			}
		}


	}
}
