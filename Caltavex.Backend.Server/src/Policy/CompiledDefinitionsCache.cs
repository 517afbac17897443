/*
 * Keeps one CompiledDefinitionDeltasCache per definition id and routes client delta requests to
 * it, creating an entry on first request and replacing or discarding entries that are invalid or
 * damaged. cacheAccessLock_ guards only the dictionary; delta building runs outside it, under each
 * entry's own lock. Purge and UpdateNonConsecutiveDeltas forward maintenance to every entry, and a
 * discarded entry is removed, purged with PurgeAll and then disposed. The whole cache is saved to
 * XML with its temp path and restored by loading each entry, skipping entries that fail to load.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using System.IO;
using Caltavex.Utils;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Policy
{
    public class CompiledDefinitionsCache : IDisposable
    {
        /// <summary>
        /// Held only around dictionary reads and changes, never while deltas are compiled.
        /// </summary>
        private object cacheAccessLock_ = new object();
        private Dictionary<ulong, CompiledDefinitionDeltasCache> deltasCache_ = new Dictionary<ulong, CompiledDefinitionDeltasCache>();
        private readonly IPolicyDataSource policyDataSource_;
        private readonly string tempPath_;
        private readonly DefinitionToRevisionCache currentRevisionCache_;
        private readonly byte[] policySymKey_;
        private readonly Tracer tracer_;

        public CompiledDefinitionsCache(IPolicyDataSource policyDataSource, DefinitionToRevisionCache currentRevisionCache, string tempPath, byte[] policySymKey, Tracer tracer)
        {
            ArgumentGuard.NotNull(policyDataSource, "policyDataSource");
            ArgumentGuard.NotNull(currentRevisionCache, "currentRevisionCache");
            ArgumentGuard.NotNullOrEmpty(tempPath, "tempPath");
            ArgumentGuard.NotNull(policySymKey, "policySymKey");
            ArgumentGuard.NotNull(tracer, "tracer");

            if (!Directory.Exists(tempPath))
            {
                throw new ArgumentException("Directory does not exist", "tempPath");
            }
            currentRevisionCache_ = currentRevisionCache;
            policyDataSource_ = policyDataSource;
            tempPath_ = tempPath;
            policySymKey_ = policySymKey;
            tracer_ = tracer;
        }

        /// <summary>
        /// Entries stay in the dictionary even if purging leaves them empty.
        /// </summary>
        public void Purge(DateTime staleThreshold, TimeSpan lastAccessTimeOffset)
        {
            lock (cacheAccessLock_)
            {
                foreach (CompiledDefinitionDeltasCache deltasCache in deltasCache_.Values)
                {
                    deltasCache.Purge(staleThreshold, lastAccessTimeOffset);
                }
            }
        }

        /// <summary>
        /// Serves a client from the cached entry when it is valid and its files are present. An
        /// entry whose definition was deleted is discarded and an error is thrown. A missing or
        /// damaged entry is replaced by a new instance, which then builds the deltas.
        /// </summary>
        public CompiledDefinitionDeltasCacheValue GetDefinitionDeltas(object definitionId, uint startRevision)
        {
            ulong defId = Convert.ToUInt64(definitionId);
            tracer_.Info("Handling request for Definition {0}. Agent has revision {1}", defId.ToString(), startRevision.ToString());
            CompiledDefinitionDeltasCache defDeltasCache = null;
            lock(cacheAccessLock_)
            {
                if (!deltasCache_.TryGetValue(defId, out defDeltasCache))
                {
                    tracer_.Info("Definition {0} wasn't found in the cache and will be added", defId.ToString());
                }
                else if(!defDeltasCache.Valid)
                {
                    // Removed before purging so that other callers no longer find it.
                    deltasCache_.Remove(defId);
                    defDeltasCache.PurgeAll();
                    defDeltasCache.Dispose();
                    tracer_.Error("Definition {0} was found in the cache but was deleted from DB", defId.ToString());
                    throw new SOperationAbortedException(Errors.ERROR_UNKNOWN_POLICY, 
                        string.Format("Definition {0} was deleted and cannot be fetched.", defId.ToString()));
                }
            }
            if (defDeltasCache != null)
            {//definition exist in cache - simply get updated deltas
                // Called outside the dictionary lock so that slow compilation for one definition
                // does not block requests for others.
                CompiledDefinitionDeltasCacheValue retVal = defDeltasCache.GetDeltas(startRevision);
                // null means the client is up to date and needs nothing to be checked.
                if ((retVal == null) || (retVal.VerifyDeltas()))
                {
                    return retVal;
                }//here: definition found handled earlier in this method - so CompiledDefinitionDeltasCache of the definition is invalid
                //		e.g. deleted file. Create a new CompiledDefinitionDeltasCache instead and build the delta.
                tracer_.Warning("Damaged deltas cache value detected - rebuilding.");
                lock (cacheAccessLock_)
                {
                    // Only removal needs the dictionary lock; purge and dispose then act on the
                    // detached instance.
                    deltasCache_.Remove(defId);
                }
                defDeltasCache.PurgeAll();
                defDeltasCache.Dispose();
            }

            // Each new entry gets its own tracer cloned under the entry class's name.
            defDeltasCache = new CompiledDefinitionDeltasCache(defId, policyDataSource_, currentRevisionCache_, tempPath_, policySymKey_, tracer_.Clone(typeof(CompiledDefinitionDeltasCache).Name));
            // Valid is false when the revision cache has no revision for the definition at
            // construction time.
            if (!defDeltasCache.Valid)
            {//those conditions can still occur, probably in case of deleting a definition in a specific timing.
                defDeltasCache.Dispose();
                tracer_.Error("Definition {0} was found in the cache but was deleted from DB", defId.ToString());
                throw new SOperationAbortedException(Errors.ERROR_UNKNOWN_POLICY, string.Format("Definition {0} was deleted and cannot be fetched.", defId.ToString()));
            }
            bool added = false;
            lock (cacheAccessLock_)
            {
                // Another thread may have added an entry meanwhile; that entry is kept. This call
                // still answers from its own new instance, which is disposed afterwards.
                if (!deltasCache_.ContainsKey(defId))
                {
                    deltasCache_.Add(defId, defDeltasCache);
                    added = true;
                }
            }
            
            try
            {
                return defDeltasCache.GetDeltas(startRevision);
            }
            finally
            {
                // An instance that was not stored is disposed so its event subscription does not
                // outlive this call.
                if (!added)
                {
                    defDeltasCache.Dispose();
                }
            }
        }

        /// <summary>
        /// Unsubscribes every entry from the revision cache; entries are neither purged nor removed
        /// from the dictionary.
        /// </summary>
        public void Dispose()
        {
            lock (cacheAccessLock_)
            {
                foreach (KeyValuePair<ulong, CompiledDefinitionDeltasCache> item in deltasCache_)
                {
                    item.Value.Dispose();
                }
            }
        }

        /// <summary>
        /// Collects deleted definitions first and removes them afterwards, because the dictionary
        /// cannot change while it is being enumerated. The whole pass holds the dictionary lock.
        /// </summary>
        public void UpdateNonConsecutiveDeltas()
        {
            List<ulong> toDelete = new List<ulong>();
            lock (cacheAccessLock_)
            {
                foreach (KeyValuePair<ulong, CompiledDefinitionDeltasCache> item in deltasCache_)
                {
                    if (!item.Value.UpdateNonConsecutiveDeltas())
                    {//definition was deleted
                        // UpdateNonConsecutiveDeltas returns false only when rebuilding the key-0
                        // delta finds the definition gone.
                        toDelete.Add(item.Value.DefinitionId);
                    }
                }
                foreach (ulong defIdToDelete in toDelete)
                {
                    tracer_.Info("UpdateNonConsecutiveDeltas detected obsolete Definition {0} and it will be deleted", defIdToDelete);
                    deltasCache_[defIdToDelete].PurgeAll();
                    deltasCache_[defIdToDelete].Dispose();
                    deltasCache_.Remove(defIdToDelete);
                }
            }
        }

        #region XmlSerializable

        static class Xml
        {
            public const string TagCompiledDefinitionsCache = "CompiledDefinitionsCache";
            public const string AttrTempPath = "tempPath";
        }

        /// <summary>
        /// Writes the escaped temp path and one child per entry, taken under the dictionary lock.
        /// </summary>
        public static XmlElement ToXml(CompiledDefinitionsCache compiledDefsCache)
        {
            ArgumentGuard.NotNull(compiledDefsCache, "compiledDefsCache");

            XmlDocument xmlDocument = new XmlDocument();
            XmlElement res = xmlDocument.CreateElement(Xml.TagCompiledDefinitionsCache);
            XmlUtils.SetAttributeValue(res, Xml.AttrTempPath, XmlUtils.XmlEscape(compiledDefsCache.tempPath_), false);

            lock (compiledDefsCache.cacheAccessLock_)
            {
                foreach (CompiledDefinitionDeltasCache defDeltaCache in compiledDefsCache.deltasCache_.Values)
                {
                    res.AppendChild(xmlDocument.ImportNode(CompiledDefinitionDeltasCache.ToXml(defDeltaCache), true));
                }
            }

            return res;   
        }

        /// <summary>
        /// All entries are restored with the temp path stored in the attribute. An entry that
        /// throws while loading or comes back null is skipped, and a repeated definition id keeps
        /// the later entry.
        /// </summary>
        public static CompiledDefinitionsCache FromXml(XmlElement xmlElement, IPolicyDataSource policyDataSource, DefinitionToRevisionCache currentRevisionCache, byte[] policySymKey, Tracer tracer)
        {
            ArgumentGuard.NotNull(xmlElement, "xmlElement");
            if (xmlElement.LocalName != Xml.TagCompiledDefinitionsCache)
            {
                throw new FormatException(string.Format("Unexpected tag name {0}", xmlElement.LocalName));
            }

            string tempPath = XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(xmlElement, Xml.AttrTempPath, true));
            CompiledDefinitionsCache defractory = new CompiledDefinitionsCache(policyDataSource, currentRevisionCache, tempPath, policySymKey, tracer);
            foreach (XmlElement defElement in xmlElement.ChildNodes)
            {
                try
                {//even if one element failed to load, skip it
                    CompiledDefinitionDeltasCache cache = CompiledDefinitionDeltasCache.FromXml(defElement, policyDataSource, currentRevisionCache, tempPath, policySymKey, tracer);
                    if (cache != null)
                    {
                        defractory.deltasCache_[cache.DefinitionId] = cache;
                    }
                }
                catch
                {
                }
            }

            return defractory;
        }
        #endregion
    }
}
