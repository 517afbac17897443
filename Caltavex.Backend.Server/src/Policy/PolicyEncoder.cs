/*
 * Supplies the encoders that PolicyEncodingCache calls to turn a list of policy ids into
 * published, signed policy data for a given agent version. GetEncoder picks the encoder class from
 * the agent version. The constructor stores the cache, publish chain, config and agent details,
 * and builds the id-to-distance map that the cache walks through PoliciesToEncode. For each policy
 * the cache needs to refresh, EncodePolicy publishes it through the chain and returns its payload,
 * signature, hash, source ids and implied features. The legacy base class gathers 5.1 published
 * policies back through the same shared cache.
 */
using System.Collections.Generic;
using System.Collections;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Collections;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Encoder for agents 5.0 and later; for older agents GetEncoder returns a legacy encoder.
    /// </summary>
    public class PolicyEncoder : PolicyEncodingCache.IPolicyEncoder
    {
        /// <summary>
        /// In this file it is read only by GetPublishedPolicies_, which uses it to call back into
        /// the cache with a 5.1 encoder.
        /// </summary>
        protected PolicyEncodingCache _encodingCache = null;

        protected IPolicyServerPublishChain _publishChain = null;
        protected IConfiguration _publishConfig = null;

        protected AgentTypes _agentType;
        protected AgentVersion _agentVersion;
        protected bool _forMachine;

        /// <summary>
        /// Built once by the constructor. The cache walks its keys in enumeration order, while the
        /// 5.0 encoding in this class never reads the distance values.
        /// </summary>
        protected IDictionary<uint, int> policyIdToDistance_ = null;

        /// <summary>
        /// Protected, so outside code gets instances only from GetEncoder or through subclasses.
        /// </summary>
        protected PolicyEncoder(PolicyEncodingCache cache,
            IPolicyServerPublishChain publishChain, IConfiguration publishConfig,
            AgentTypes agentType, AgentVersion agentVersion, bool forMachine, uint[] policyIds, int[] policyDistances)
        {
            _encodingCache = cache;

            _publishChain = publishChain;
            _publishConfig = publishConfig;

            _agentType = agentType;
            _agentVersion = agentVersion;
            _forMachine = forMachine;

            policyIdToDistance_ = MapIdToDistance_(policyIds, policyDistances);
        }

        #region IPolicyEncoder implementation

		public AgentTypes AgentType
        {
            get
            {
                return _agentType;
            }
        }

        public AgentVersion AgentVersion
        {
            get
            {
                return _agentVersion;
            }
        }

        public bool ForMachine
        {
            get
            {
                return _forMachine;
            }
        }

        /// <summary>
        /// Returns the constructor's map itself rather than a copy.
        /// </summary>
        public virtual IDictionary<uint, int> PoliciesToEncode
        {
            get
            {
                return policyIdToDistance_;
            }
        }

        public virtual string GetPolicyEncodingCacheKey(uint policyId)
        {
            // The distance is left out of the key, so the same policy at different distances
            // shares one cache entry.
            return policyId.ToString(); // note that we don't include distance here since for 5.0, distance is not sent
        }

        public virtual void EncodePolicy(uint policyId, 
            out PublishedPolicy policy, out byte[] payload, out byte[] signature, out byte[] hash, 
            out ICollection<uint> sourcePolicies, out ApplicationFeatures features)
        {
            // Every output of this method comes from this one published object, which is built
            // from the stored version, machine flag and config.
            policy = _publishChain.Publish(_agentVersion, policyId, PolicyPublishTypes.Cached, _forMachine, _publishConfig);
            
            payload = policy.Payload;
            signature = policy.Signature;
            hash = policy.EncodindHash;
            // A published policy depends only on itself, so invalidating its id marks this entry
            // stale.
            sourcePolicies = new List<uint>(new uint[] { policyId });
            // Features are derived from the inner policy object, not from the payload.
            features = DlpPolicyUtils.GetFeaturesImpliedByPublishedPolicy(policy.Policy);
        }

        #endregion

        #region Create appropriate policy encoder

        /// <summary>
        /// The legacy path calls this again with v5_1, so a legacy request still reuses the 5.x
        /// encoding through the cache.
        /// </summary>
        public static PolicyEncodingCache.IPolicyEncoder GetEncoder(PolicyEncodingCache cache,
            IPolicyServerPublishChain publishChain, IConfiguration publishConfig,
            AgentTypes agentType, AgentVersion agentVersion, bool forMachine, uint[] policyIds, int[] policyDistances)
        {
            // Agents below 5.0 get the legacy 3.3 encoder.
            if (agentVersion >= AgentVersion.v5_0)
            {
				// For example, a v5_1 agent passes the check and gets this class.
				return new PolicyEncoder(cache, publishChain, publishConfig, agentType, agentVersion, forMachine, policyIds, policyDistances);
            }
            else
            {
				return new LegacyPolicyEncoder_3_3(cache, publishChain, publishConfig, agentType, agentVersion, forMachine, policyIds, policyDistances);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// policyDistances must be at least as long as policyIds, and a repeated id throws
        /// ArgumentException from Dictionary.Add.
        /// </summary>
        private IDictionary<uint, int> MapIdToDistance_(uint[] policyIds, int[] policyDistances)
        {
            // Presized to the id count. For example, ids {7, 9} with distances {1, 2} give {7: 1,
            // 9: 2}.
            Dictionary<uint, int> map = new Dictionary<uint, int>(policyIds.Length);

            for (int i = 0; i < policyIds.Length; ++i)
            {
                map.Add(policyIds[i], policyDistances[i]);
            }

            return map;
        }

        #endregion
    }

    #region Legacy policy encoders used to get published policies for 3.3/4.x

    /// <summary>
    /// Adds no state; the constructor only forwards its arguments.
    /// </summary>
    abstract internal class LegacyPolicyEncoder : PolicyEncoder
    {
        public LegacyPolicyEncoder(PolicyEncodingCache cache,
            IPolicyServerPublishChain publishChain, IConfiguration publishConfig,
            AgentTypes agentType, AgentVersion agentVersion, bool forMachine, uint[] policyIds, int[] policyDistances)
            : base(cache, publishChain, publishConfig, agentType, agentVersion, forMachine, policyIds, policyDistances)
        {
        }

        /// <summary>
        /// Legacy formats are built from the 5.1 published policies, taken from the shared cache
        /// under the 5.1 request type; no payloads or signatures are gathered.
        /// </summary>
        public virtual IList<PublishedPolicy> GetPublishedPolicies_(PolicyEncodingCache cache,
            IPolicyServerPublishChain publishChain, out ApplicationFeatures features, IConfiguration publishConfig, AgentTypes agentType, bool forMachine, uint[] policyIds, int[] policyDistances)
        {
            // The version is fixed at v5_1, so GetEncoder returns a plain PolicyEncoder. The cache
            // keeps full policy objects only for 5.1 entries, and the published policies gathered
            // here come from them.
            PolicyEncodingCache.IPolicyEncoder publicPolicyEncoder =
                PolicyEncoder.GetEncoder(cache,
                    publishChain, publishConfig, agentType, AgentVersion.v5_1, forMachine, policyIds, policyDistances);

            // GetPolicyData appends one entry per policy id, in the map's key order.
            IList<PublishedPolicy> publishedPolicies = new List<PublishedPolicy>(policyIds.Length);

            byte[] hash;
            // Passing null for payloads and signatures makes the cache skip collecting them. The
            // combined hash is dropped, and only the features are passed back to the caller.
            _encodingCache.GetPolicyData(publicPolicyEncoder, publishedPolicies, null, null, out hash, out features);

            return publishedPolicies;
        }
    }

    #endregion
}
