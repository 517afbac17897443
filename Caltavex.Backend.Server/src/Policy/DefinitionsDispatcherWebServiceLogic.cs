/*
 * Computes the definition deltas that answer a client request, using a compiled definitions cache
 * and a definition-to-revision cache. All state is static, so constructing an instance replaces
 * the shared caches and attaches the static handlers to the invalidator events. At startup the
 * compiled cache is loaded from CacheState.dat under the given path when that file has content,
 * and a new cache is built otherwise. The maintenance event later rebuilds deltas, purges the
 * cache and writes it back to that file. The invalidation event reloads the definition-to-revision
 * map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy
{
    public class DefinitionsDispatcherWebServiceLogic
    {
        #region Private members
        /// <summary>
        /// Joined with the path given to the constructor to form cachePersistPath_.
        /// </summary>
        private const string COMPILED_DEFINITIONS_CACHE_PERSISTENCY_FILE_NAME = "CacheState.dat";

        private static Tracer tracer_;

        /// <summary>
        /// Static fields shared by every instance. Each constructor call overwrites them.
        /// </summary>
        private static CompiledDefinitionsCache compiledDefinitionsCache_;
        private static IDefinitionsCacheInvalidator cacheInvalidator_;

        private static DefinitionToRevisionCache defToRevCache_;

        private static string cachePersistPath_;
        #endregion
        #region Public methods

        /// <summary>
        /// The order matters: the tracer is used by every later step, and defToRevCache_ must exist
        /// before InitCache_ passes it to the compiled cache.
        /// </summary>
        public DefinitionsDispatcherWebServiceLogic(IPolicyDataSource policyDataSource,
            Caltavex.Common.Policy.IDefinitionToRevisionDS defRevDS,
            IDefinitionsCacheInvalidator cacheInvalidator, string tempPath, byte[] policySymKey, Tracer tracer)
        {
            tracer_ = tracer;

            defToRevCache_ = new DefinitionToRevisionCache(defRevDS);

            cacheInvalidator_ = cacheInvalidator;
            // Static handlers. The invalidator raises them on its own thread.
            cacheInvalidator_.InvalidateAllDefinitions += InvalidateCache_;
            cacheInvalidator_.CacheMaintenanceNeeded += CacheMaintenance_;

            InitCache_(tempPath, policyDataSource, policySymKey);
            
            tracer_.Info("DefinitionsDispatcherWebServiceLogic initialized");
        }

        /// <summary>
        /// Returns the definitions requested and creates a list of definitions to flush
        /// </summary>
        /// <param name="requiredDefinitions">list of requested definitions ids</param>
        /// <param name="existingDefinitions">Dictionary of revisions representing existing definitions</param>
        /// <param name="defsToFlush">out - list of definitions ids to flush</param>
        /// <param name="endRevisions">Dictionary of the definitions that was sent and their revisions</param>
        /// <returns>the deltas of the requested definitions</returns>
        public IList<RawBytes> PublishDefinitions(IList<ulong> requiredDefinitions,
            IDictionary<ulong, uint> existingDefinitions,
            out IList<ulong> defsToFlush,
            out IDictionary<ulong, uint> endRevisions)
        {
            // The output collections are created before the try block, so callers get empty
            // collections even when a later step throws.
            List<RawBytes> resultDeltas = new List<RawBytes>();
            defsToFlush = new List<ulong>();
            endRevisions = new Dictionary<ulong, uint>();
            tracer_.Info("Handling request for {0} Definitions", requiredDefinitions.Count);
            
            try
            {
                foreach (ulong requiredDefinition in requiredDefinitions)
                {
                    // An id missing from the revision map aborts the whole request with
                    // SG_E_DEFINITION_DELETED, and deltas gathered for earlier ids are not
                    // returned.
                    if (!defToRevCache_.GetRevision(requiredDefinition).HasValue)
                    {
                        throw new SOperationAbortedException(Errors.SG_E_DEFINITION_DELETED, "Definition {0} was deleted and cannot be fetched.",
                            requiredDefinition.ToString());
                    }

                    // Revision 0 is used when the client holds none. For example, with existing
                    // {12: 3} and required [12, 40], definition 12 is fetched from revision 3 and
                    // definition 40 from revision 0.
                    uint existingDefRev = 0;
                    if (existingDefinitions.ContainsKey(requiredDefinition))
                    {
                        existingDefRev = existingDefinitions[requiredDefinition];
                    }

                    CompiledDefinitionDeltasCacheValue deltas = compiledDefinitionsCache_.GetDefinitionDeltas(requiredDefinition, existingDefRev);

                    // A null result adds nothing, so the definition appears neither in
                    // endRevisions nor in defsToFlush.
                    if (deltas != null)
                    {
                        tracer_.Info("Returning {0} deltas for Definition {1} from revision {2} to {3} with flush decision: {4}",
                             deltas.Deltas.Count.ToString(), requiredDefinition.ToString(), existingDefRev.ToString(),
                             deltas.EndRevision.ToString(), deltas.Flush.ToString());

                        resultDeltas.AddRange(deltas.Deltas);
                        // An id that appears twice in requiredDefinitions makes Add throw, and
                        // that exception is wrapped as a general error below.
                        endRevisions.Add(requiredDefinition, deltas.EndRevision);

                        if (deltas.Flush)
                        {
                            defsToFlush.Add(requiredDefinition);
                        }
                    }
                }

                return resultDeltas;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to process the required definitions");
                
                // An SOperationAbortedException keeps its own error code. Any other exception is
                // wrapped with SG_E_GENERAL_ERROR_OCCURRED.
                if (e is SOperationAbortedException)
                {
                    throw;
                }

                throw SOperationAbortedException.FromException(e,
                    Errors.SG_E_GENERAL_ERROR_OCCURRED, "Failed to process the required definitions");

            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reloads only the definition-to-revision map. The compiled definitions cache is not
        /// touched here.
        /// </summary>
        private static void InvalidateCache_()
        {
            defToRevCache_.Invalidate();
        }

        /// <summary>
        /// Rebuilds non-consecutive deltas, purges using the current UTC time and the given span,
        /// then overwrites the persistence file with the cache XML. Failures are logged and
        /// swallowed, so the event raiser never sees them.
        /// </summary>
        private static void CacheMaintenance_(TimeSpan staleTimeSpan)
        {
            tracer_.Info("Cache Maintenance is running");
            try
            {
                compiledDefinitionsCache_.UpdateNonConsecutiveDeltas();
                compiledDefinitionsCache_.Purge(DateTime.UtcNow, staleTimeSpan);

                System.Xml.XmlElement cacheElement = CompiledDefinitionsCache.ToXml(compiledDefinitionsCache_);
                string outputStr = Caltavex.Utils.Xml.XmlUtils.ToString(cacheElement, true);
                File.WriteAllText(cachePersistPath_, outputStr, System.Text.Encoding.UTF8);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "An error happened while trying to run cache maintenance.");
                return;
            }

            tracer_.Info("Cache Maintenance finished successfully");
        }

        /// <summary>
        /// Falls back to a new cache when the file is missing, empty, or fails to load or parse. A
        /// load error is logged but does not stop startup.
        /// </summary>
        private static void InitCache_(string cachePath, IPolicyDataSource policyDataSource, byte[] policySymKey)
        {
            cachePersistPath_ = Path.Combine(cachePath, COMPILED_DEFINITIONS_CACHE_PERSISTENCY_FILE_NAME);

            bool cacheCreated = false;
            
            try
            {
                FileInfo cacheFile = new FileInfo(cachePersistPath_);
                
                // A zero-length file is treated as missing.
                if (cacheFile.Exists && cacheFile.Length > 0)
                {
                    tracer_.Info("Loading cache from file.");
                    XmlDocument cacheDoc = new XmlDocument();
                    // Setting XmlResolver to null stops XmlDocument from resolving external
                    // resources referenced by the file.
                    cacheDoc.XmlResolver = null;
                    cacheDoc.Load(cachePersistPath_);
                    compiledDefinitionsCache_ = CompiledDefinitionsCache.FromXml(cacheDoc.DocumentElement, policyDataSource, defToRevCache_, policySymKey, tracer_.Clone(typeof(CompiledDefinitionsCache).Name));
                    cacheCreated = true;
                }

            }
            catch (Exception e)
            {
                tracer_.Error(e, "Error while loading cache file at: {0}", cachePersistPath_);
            }

            if (cacheCreated == false)
            {
                tracer_.Info("No cache in filesystem yet. Initializing a new cache.");
                // The new cache also receives the directory path itself, not the file path.
                compiledDefinitionsCache_ = new CompiledDefinitionsCache(policyDataSource, defToRevCache_, cachePath, policySymKey, tracer_.Clone(typeof(CompiledDefinitionsCache).Name));

            }
        }

        #endregion
    }
}
