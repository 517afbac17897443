/*
 * Caches encoded policy data so repeated requests for the same policies skip re-encoding and
 * re-hashing. Entries are split by request type: agent version, plus machine or user below v5_0.
 * Within a type, each policy encoding key has one _PolicyCache, re-encoded only when invalid, and
 * each ordered sequence of keys is a trie path whose nodes hold the hash chained over that prefix
 * and the union of its features. Generation counters let a prefix node see that its policy was
 * re-encoded and rebuild itself, dropping stale descendants; Invalidate marks or discards entries,
 * and the next GetPolicyData rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Caltavex.Common;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Log;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Collections;
using Caltavex.Common.Policy.Publishing;

namespace Caltavex.Backend.Server.Policy
{
    public class PolicyEncodingCache
    {
        private Tracer _tracer;
        private IDictionary<string, _PerRequestTypeCache> _cache = new Dictionary<string, _PerRequestTypeCache>();

        public PolicyEncodingCache(Tracer tracer)
        {
            _tracer = tracer;
        }

        /// <summary>
        /// The enumeration order of PoliciesToEncode.Keys fixes the trie path and the chained hash,
        /// so the same ids in another order give another hash. With no policies the loop is skipped
        /// and the root's empty hash and ApplicationFeatures.None are returned.
        /// </summary>
        public void GetPolicyData(IPolicyEncoder policyEncoder, 
            IList<PublishedPolicy> policies, IList payloads, IList signatures, 
            out byte[] hash, out ApplicationFeatures features)
        {
            _PerRequestTypeCache perRequestTypeCache = 
                _GetPerRequestTypeCache(policyEncoder.AgentVersion, policyEncoder.ForMachine);

            Trie<string, _PrefixCache>.Node<string, _PrefixCache> nextNode = perRequestTypeCache.IdListToPolicyListCache.Root;
            Trie<string, _PrefixCache>.Node<string, _PrefixCache> prevPrefix = nextNode;

            foreach (uint policyId in policyEncoder.PoliciesToEncode.Keys)
            {
				string policyEncodingCacheKey = policyEncoder.GetPolicyEncodingCacheKey(policyId);

                // Locate next node for prefix list approach
                nextNode.GetNextNode(policyEncodingCacheKey, true, out nextNode);

                // Locks are taken node first, then policy cache; the node lock also covers the
                // null check and creation of its prefix cache.
                lock (nextNode)
                {
                    if (nextNode.Value == null)
                    {
                        // Initialize node's prefix cache
                        nextNode.Value = new _PrefixCache();
                        // Nodes on different paths that end with the same key share one
                        // _PolicyCache through this dictionary.
                        nextNode.Value.LastPolicyCache = _GetPolicyCache(perRequestTypeCache.PolicyKeyToPolicyCache, policyEncodingCacheKey);
                    }

                    _PrefixCache prefixCache = nextNode.Value;
                    _PolicyCache policyCache = prefixCache.LastPolicyCache;

                    #region Retrieve cached policy data

                    lock (policyCache)
                    {
                        _UpdatePolicyCache(policyId, policyCache, policyEncoder);

                        // Update prefix cache if another policy was updated
                        if (prefixCache.LastPolicyCacheGeneration != policyCache.Generation)
                        {
                            // A new node's generation is 0 while an encoded cache's is at least 1,
                            // so this runs on first visit: hash = Combine(parent hash, policy
                            // hash), features = parent features OR policy features. Child nodes
                            // are dropped because their hashes were chained from the old value.
                            prefixCache.Hash = _ComputeCombinedHashes(prevPrefix.Value.Hash, policyCache.Hash);
                            prefixCache.Features = prevPrefix.Value.Features | policyCache.Features;
                            prefixCache.LastPolicyCacheGeneration = policyCache.Generation;

                            nextNode.RemoveChildNodes();
                        }
                    }

                    #endregion

                    // Each output list gets one entry per policy in key order; policies receives
                    // null entries unless the agent is v5_1.
                    if (policies != null)
                    {
                        policies.Add(policyCache.Policy);
                    }
                    if (payloads != null)
                    {
                        payloads.Add(policyCache.Payload);
                    }
                    if (signatures != null)
                    {
                        signatures.Add(policyCache.Signature);
                    }
                }

                prevPrefix = nextNode;
            }

            // nextNode now ends the path for the whole sequence, so its prefix values cover every
            // policy.
            hash = nextNode.Value.Hash;
            features = nextNode.Value.Features;
        }

        /// <summary>
        /// Only marks matching entries invalid; prefix nodes are not touched and pick up the change
        /// through the generation bump when GetPolicyData re-encodes. Entries whose SourcePolicies
        /// is null are never matched.
        /// </summary>
        public void Invalidate(IEnumerable<uint> policies)
        {
            lock (_cache)
            {
                foreach (uint policyId in policies)
                {
                    foreach (_PerRequestTypeCache perRequestTypeCache in _cache.Values)
                    {
                        lock (perRequestTypeCache.PolicyKeyToPolicyCache)
                        {
                        foreach (_PolicyCache policyCache in perRequestTypeCache.PolicyKeyToPolicyCache.Values)
                        {
                            if (policyCache.SourcePolicies != null && policyCache.SourcePolicies.Contains(policyId))
                            {
                                lock (policyCache)
                                {
                                    policyCache.IsValid = false;
                                }
                            }
                        }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every request type; callers already holding a _PerRequestTypeCache keep using it,
        /// but later calls start from new empty structures.
        /// </summary>
        public void Invalidate()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        private _PerRequestTypeCache _GetPerRequestTypeCache(AgentVersion agentVersion, bool forMachine)
        {
            // For example a version below v5_0 requested for a machine gets its version text plus
            // "M"; from v5_0 on forMachine does not affect the key.
            string perRequestTypeCacheKey =
                String.Format(
                    "{0}{1}",
                    agentVersion.ToString(),
                    agentVersion < AgentVersion.v5_0 ? (forMachine ? "M" : "U") : String.Empty);

            _PerRequestTypeCache perRequestTypeCache = null;

            lock (_cache)
            {
                if (!_cache.TryGetValue(perRequestTypeCacheKey, out perRequestTypeCache))
                {
                    perRequestTypeCache = new _PerRequestTypeCache();

                    _PrefixCache prefixCache = new _PrefixCache();
                    // The root's empty hash and None features are the starting point that the
                    // first policy's node chains from.
                    prefixCache.Hash = new byte[0];
                    prefixCache.Features = ApplicationFeatures.None;

                    perRequestTypeCache.IdListToPolicyListCache.Root.Value = prefixCache;

                    _cache[perRequestTypeCacheKey] = perRequestTypeCache;
                }
            }

            return perRequestTypeCache;
        }

        private _PolicyCache _GetPolicyCache(IDictionary<string, _PolicyCache> policyKeyToPolicyCache, string policyKey)
        {
            _PolicyCache policyCache = null;

            lock (policyKeyToPolicyCache)
            {
                if (!policyKeyToPolicyCache.TryGetValue(policyKey, out policyCache))
                {
                    policyCache = new _PolicyCache();
                    policyKeyToPolicyCache[policyKey] = policyCache;
                }
            }

            return policyCache;
        }

        /// <summary>
        /// Fills the entry through EncodePolicy's out parameters, then bumps Generation so every
        /// prefix node built on the old encoding recomputes on its next visit.
        /// </summary>
        private void _UpdatePolicyCache(uint policyId, _PolicyCache policyCache, IPolicyEncoder policyEncoder)
        {
            // don't need to update cache entry
            if (policyCache.IsValid)
            {
                return;
            }

            policyEncoder.EncodePolicy(policyId,
                out policyCache.Policy, out policyCache.Payload, out policyCache.Signature, out policyCache.Hash,
                out policyCache.SourcePolicies, out policyCache.Features);

            if (policyEncoder.AgentVersion != AgentVersion.v5_1)
            {
                policyCache.Policy = null;
            }

            policyCache.Generation++;
            policyCache.IsValid = true;
        }

        private byte[] _ComputeCombinedHashes(byte[] prevHash, byte[] currentHash)
        {
            return BasicCryptoUtils.ComputeCombinedHash(new byte[][] { prevHash, currentHash });
        }

        private class _PolicyCache
        {
            public const int InitialGeneration = 0;

            public ICollection<uint> SourcePolicies = null;
            public bool IsValid = false;
            public int Generation = InitialGeneration;
            public PublishedPolicy Policy = null; // relevant for 5.1 request type
            public byte[] Payload = null;
            public byte[] Signature = null;
            public byte[] Hash = null;
            public ApplicationFeatures Features = ApplicationFeatures.None;
        }

        private class _PrefixCache
        {
            public byte[] Hash = null;
            public ApplicationFeatures Features = ApplicationFeatures.None;

            public _PolicyCache LastPolicyCache = null;
            public int LastPolicyCacheGeneration = 0;
        }

        private class _PerRequestTypeCache
        {
            private const int InitialPolicyCacheSize = 111;

            public IDictionary<string, _PolicyCache> PolicyKeyToPolicyCache = new Dictionary<string, _PolicyCache>(InitialPolicyCacheSize);
            public Trie<string, _PrefixCache> IdListToPolicyListCache = new Trie<string, _PrefixCache>();
        }

        /// <summary>
        /// Supplies the policies to encode, their cache keys and encodings; two policy ids with the
        /// same encoding cache key share one cached encoding per request type.
        /// </summary>
        public interface IPolicyEncoder
        {
            IDictionary<uint, int> PoliciesToEncode { get; }
            string GetPolicyEncodingCacheKey(uint policyId);
            void EncodePolicy(uint policyId, 
                out PublishedPolicy policy, out byte[] payload, out byte[] signature, out byte[] hash,
                out ICollection<uint> sourcePolicies, out ApplicationFeatures features);
            AgentTypes AgentType { get; }
            AgentVersion AgentVersion { get; }
            bool ForMachine { get; }
        }
    }
}
