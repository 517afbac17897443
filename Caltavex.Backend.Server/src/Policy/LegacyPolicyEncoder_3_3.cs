/*
 * Builds the legacy file-policy encoding for one agent. The constructor sorts the published
 * policies into settings and encryptor bodies, which shape every output, and protector bodies,
 * which are each encoded separately. It also derives a cache-key prefix from their hashes.
 * PoliciesToEncode lists the protector IDs with their distances, GetPolicyEncodingCacheKey joins
 * the prefix to an ID, and EncodePolicy publishes one protector with the merged settings injected
 * into its configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;

namespace Caltavex.Backend.Server.Policy
{
	#region LegacyPolicyEncoder_3_3
	internal class LegacyPolicyEncoder_3_3 : LegacyPolicyEncoder
	{
		private ApplicationFeatures _features;
		private string _policyKeyPrefix;
		private List<DlpPolicy> _specificPolicies;
		private List<DlpPolicy> _protectorPolicies;
		public LegacyPolicyEncoder_3_3(PolicyEncodingCache cache,  IPolicyServerPublishChain publishChain, IConfiguration publishConfig,
			AgentTypes agentType, AgentVersion agentVersion, bool forMachine, uint[] policyIds, int[] policyDistances) :
				base(cache, publishChain, publishConfig, agentType, agentVersion, forMachine, policyIds, policyDistances)
		{
			IList<PublishedPolicy> publishedPolicies = GetPublishedPolicies_(cache, publishChain, out _features,
				publishConfig, agentType, forMachine, policyIds, policyDistances);
			_specificPolicies = new List<DlpPolicy>(policyIds.Length);
			_protectorPolicies = new List<DlpPolicy>(policyIds.Length);

			for (int i = 0; i < publishedPolicies.Count; ++i)
			{
				PublishedPolicy publishedPolicy = publishedPolicies[i];
				DlpPolicy policy = publishedPolicy.Policy;
				// Assumes publishedPolicies lines up index for index with policyDistances; each
				// policy keeps its distance and carries its encoding hash as a custom attribute
				// for the key built below.
				policy.Distance = policyDistances[i];
				policy.SetCustomAttribute("___policyHash___", Convert.ToBase64String(publishedPolicy.EncodindHash));
				if (policy.HasBody("$$$settings"))
				{
					// The global settings policy itself is left out because EncodePolicy merges it
					// separately from the globalPolicyBody config item; bodies other than
					// settings, encryptor and protector are dropped.
					if (!DlpPolicyUtils.CompareIds(policy.Id, ReservedPolicyIds.ReservedIds.GlobalSettingsPolicy))
						_specificPolicies.Add(policy);
				}
				else if (policy.HasBody("$$$encryptor"))
				{
					_specificPolicies.Add(policy);
				}
				else if (policy.HasBody("$$$protector"))
				{
					_protectorPolicies.Add(policy);
				}
			}

			DlpPolicyUtils.SortDlpPoliciesByDistanceFromGeneralToSpecific(_specificPolicies);

			StringBuilder hashBuilder = new StringBuilder();
			foreach (DlpPolicy policy in _specificPolicies)
				hashBuilder.Append(policy.GetCustomAttribute("___policyHash___"));
			foreach (DlpPolicy policy in _protectorPolicies)
				hashBuilder.Append(policy.GetCustomAttribute("___policyHash___"));
			// A change in any contributing policy's hash changes the prefix and so every cache
			// key; order matters, with specific policies in sorted order first and protectors
			// after.
			_policyKeyPrefix = BasicCryptoUtils.ComputeMD5Hash(hashBuilder.ToString());			

			//For DC backwards comaptability
			if (_protectorPolicies.Count == 0 && forMachine)
			{
				// A machine policy set with no protector gets the DeviceControl policy so there is
				// still something to encode; this runs after the prefix is computed, so that
				// policy's hash is not part of the key.
				uint id = (uint)ReservedPolicyIds.ReservedIds.DeviceControl;
				DlpPolicy policy = _publishChain.GetPolicyToPublish(id);
				_protectorPolicies.Add(policy);
				policyIdToDistance_.Add(id, policy.Distance);
			}
		}

		public override IDictionary<uint, int> PoliciesToEncode
		{
			get
			{
				Dictionary<uint, int> retVal = new Dictionary<uint, int>();
				foreach (DlpPolicy policy in _protectorPolicies)
				{
					uint id = Convert.ToUInt32(policy.Id);
					// Each protector's distance comes from policyIdToDistance_; Add throws if two
					// protectors share an ID.
					retVal.Add(id, policyIdToDistance_[id]);
				}
				return retVal;
			}
		}

		public override string GetPolicyEncodingCacheKey(uint policyId)
		{
			// Plain string concatenation: a prefix P and ID 12 give P followed by "12".
			return _policyKeyPrefix + policyId;
		}

		public override void EncodePolicy(uint policyId, out PublishedPolicy policy, out byte[] payload, out byte[] signature, 
				out byte[] hash, out ICollection<uint> sourcePolicies, out ApplicationFeatures features)
		{
			DlpPolicy policyToPublish = _publishChain.GetPolicyToPublish(policyId);
			
			SettingsPolicyBody globlalSettingsPolicyBody = new SettingsPolicyBody((String)_publishConfig["globalPolicyBody"]);
			SettingsPolicyBody settings = DlpPolicyUtils.MergeSettingsPolicies(globlalSettingsPolicyBody, _specificPolicies);
			SecurityActions actions = DlpPolicyUtils.GetHdeSecurityAction(_specificPolicies);
			// The HDE security action derived from all specific policies is stamped onto the
			// protector being published.
			DlpPolicyUtils.SetProtectorHdeSecurityAction(actions, policyToPublish);

			IConfiguration legacySettings = new ReadWriteMemoryConfiguration();
			// The writes sit between AcquireModificationLock and ReleaseModificationLock; the two
			// keys carry the merged settings and the file-ports data of every protector.
			legacySettings.AcquireModificationLock();
			legacySettings["globalPolicyBody"] = settings.ToString();
			legacySettings["GenericFilePortsHandler"] = DlpPolicyUtils.GetFilePortsData(_protectorPolicies);
			legacySettings.ReleaseModificationLock();

			IConfiguration config = new ReadOnlyLayeredConfiguration(new IConfiguration[] { legacySettings, _publishConfig });

			policy = _publishChain.Publish(_agentVersion, policyToPublish, PolicyPublishTypes.File, _forMachine, config);
			payload = policy.Payload;
			signature = policy.Signature;
			hash = policy.EncodindHash;
			features = _features;
			// Lists what this output depends on: the published protector, the global settings and
			// common reserved policies, then every specific policy.
			sourcePolicies = new List<uint>(_specificPolicies.Count + 3);
			sourcePolicies.Add(Convert.ToUInt32(policyToPublish.Id));
			sourcePolicies.Add((uint)ReservedPolicyIds.ReservedIds.GlobalSettingsPolicy);
			sourcePolicies.Add((uint)ReservedPolicyIds.ReservedIds.Common);
			foreach (DlpPolicy specificPolicy in _specificPolicies)
				sourcePolicies.Add(Convert.ToUInt32(specificPolicy.Id));
		}
	}
	#endregion
}
