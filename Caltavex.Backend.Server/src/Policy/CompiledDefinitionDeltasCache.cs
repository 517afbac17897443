/*
 * Builds, caches and hands out compiled policy deltas for one definition id, so that a client at
 * any revision can be brought up to the current revision. GetDeltas keeps a from-scratch delta
 * under key 0 and single-revision deltas under their start revision. For a client behind the key-0
 * delta, it compares summed per-revision weights with the weight of the whole key-0 delta to
 * decide between sending the key-0 delta ("flush") or the chain of deltas. The current revision
 * comes from a shared DefinitionToRevisionCache: its CacheInvalidated event updates that revision
 * and clears memoized flush decisions, and Dispose must run to unsubscribe. All mutable state is
 * guarded by syncObj_, and the cache can be written to XML and restored with FromXml.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Security.Cryptography;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Policy
{
    public class CompiledDefinitionDeltasCache : IDisposable
    {
        /// <summary>
        /// Lock taken by GetDeltas, UpdateNonConsecutiveDeltas, the purge methods,
        /// AddZeroRevisionBasedDelta_, LastAccessTime, ToXml and the invalidation handler; Monitor
        /// locks are reentrant, so the nested lock in AddZeroRevisionBasedDelta_ does not deadlock.
        /// </summary>
        private object syncObj_ = new object();
        /// <summary>
        /// Key 0 holds the delta from revision 0 to its EndRevision; any other key r holds the
        /// delta from r to r+1.
        /// </summary>
        private Dictionary<uint, CompiledDefinitionDeltaInfo> deltasCollection_ = new Dictionary<uint, CompiledDefinitionDeltaInfo>();
        /// <summary>
        /// Weights per (start, end) pair; GetDeltaWeight results below zero are treated as unknown,
        /// and the (0, end) entry is the item count of the key-0 delta.
        /// </summary>
        private DefinitionDeltaWeightCache definitionDeltaWeightCache_ = new DefinitionDeltaWeightCache();
        /// <summary>
        /// Memoized flush choice per client start revision, valid only until the current revision
        /// changes or the delta at that start revision is purged.
        /// </summary>
        private Dictionary<uint, Boolean> flushDecisions_ = new Dictionary<uint, bool>();
        private DefinitionToRevisionCache currentRevisionCache_;
        /// <summary>
        /// uint.MaxValue marks a definition that had no revision at construction time.
        /// </summary>
        private uint currentRevision_;
        private ulong defId_;
        private IPolicyDataSource policyDataSource_;
        private RawBytesFSRepository rawBytesRepos_;
        private string tempPath_;
        private DateTime lastAccessTime_;
        private Tracer tracer_;
        private byte[] policySymKey_;
        private bool valid_ = true;
        /// <summary>
        /// Number of items requested per page from GetAllDefItems.
        /// </summary>
        private static readonly ulong ITEMS_CHUNK_SIZE_ = 10000;

        /// <summary>
        /// The definition must already have a revision in currentRevisionCache for Valid to be
        /// true; otherwise the instance is built but reports Valid false.
        /// </summary>
        public CompiledDefinitionDeltasCache(object definitionId, DateTime lastAccessTime, IPolicyDataSource policyDataSource,
            DefinitionToRevisionCache currentRevisionCache, string tempPath, byte[] policySymKey, Tracer tracer)
        {
            ArgumentGuard.NotNull(definitionId, "definitionId");
            ArgumentGuard.NotNull(policyDataSource, "policyDataSource");
            ArgumentGuard.NotNull(currentRevisionCache, "currentRevisionCache");
            ArgumentGuard.NotNullOrEmpty(tempPath, "tempPath");
            ArgumentGuard.NotNull(policySymKey, "policySymKey");
            ArgumentGuard.NotNull(tracer, "tracer");

            if (!Directory.Exists(tempPath))
            {
                throw new ArgumentException("Directory does not exist", "tempPath");
            }

            defId_ = Convert.ToUInt64(definitionId);
            lastAccessTime_ = lastAccessTime;
            currentRevisionCache_ = currentRevisionCache;
            // The subscription keeps this instance reachable from the shared revision cache until
            // Dispose removes it.
            currentRevisionCache_.CacheInvalidated += new EventHandler(OnCurrentRevisionCacheInvalidated_);
            // A missing revision becomes uint.MaxValue, which the next line turns into valid_ =
            // false.
            currentRevision_ = currentRevisionCache_.GetRevision(defId_) ?? uint.MaxValue;
            valid_ = (currentRevision_ < uint.MaxValue);
            policyDataSource_ = policyDataSource;
            tempPath_ = tempPath;
            rawBytesRepos_ = new RawBytesFSRepository(tempPath);
            policySymKey_ = policySymKey;
            tracer_ = tracer;
        }

        public CompiledDefinitionDeltasCache(object definitionId, IPolicyDataSource policyDataSource,
            DefinitionToRevisionCache currentRevisionCache, string tempPath, byte[] policySymKey, Tracer tracer)
            : this(definitionId, DateTime.UtcNow, policyDataSource, currentRevisionCache, tempPath, policySymKey, tracer) { }

        public ulong DefinitionId 
        {
            get { return defId_; }
        }

        public bool Valid
        {
            get { return valid_; }
        }

        /// <summary>
        /// Returns null when the client is already current, otherwise the ordered list of deltas to
        /// apply. Example: current revision 7, key-0 delta ending at 5, client at 2: weights 2→3,
        /// 3→4 and 4→5 are summed and compared with weight(0,5). If the sum is larger, the result
        /// is the key-0 delta plus 5→6 and 6→7 with Flush true; otherwise it is 2→3 through 6→7.
        /// EndRevision is 7 in both cases.
        /// </summary>
        public CompiledDefinitionDeltasCacheValue GetDeltas(uint startRevision)
        {
            tracer_.Info("Definition with ID: {0} was requested by client with revision: {1}.", defId_, startRevision);
            lock (syncObj_)
            {
                if (currentRevision_ == startRevision)
                {
                    tracer_.Info("Definition with ID: {0} was requested by client with revision: {1} -> client is up to date", defId_, startRevision);
                    return null;
                }

                uint currentRevision = currentRevision_;        // Save current revision to avoid undesired reads during long processing
                List<RawBytes> retVal = new List<RawBytes>();   // Initialize return list
                bool flushDecision = false;                     // Flush will take place if true
                // Only requests that need data refresh the access time; the up-to-date return
                // above leaves it unchanged.
                lastAccessTime_ = DateTime.UtcNow;

                // A new client always has revision 0 and therefore requires to build a "from scratch" delta
                if (startRevision == 0)
                {
                    CompiledDefinitionDeltaInfo zeroDelta;
                    if (!deltasCollection_.TryGetValue(0, out zeroDelta))
                    {
                        tracer_.Info("Definition with ID: {0} and current revision 0 is filling the first delta from 0 to revision: {1}.", defId_, currentRevision);
                        // Passed by ref because the fetch may report a later revision than the
                        // cached one, and this request then serves up to that revision.
                        zeroDelta = AddZeroRevisionBasedDelta_(ref currentRevision);
                    }
                    // AddZeroRevisionBasedDelta_ returns null only when the fetch finds no
                    // definition.
                    if (zeroDelta == null)
                    {//definition was deleted from DB
                        throw new SOperationAbortedException(Errors.ERROR_UNKNOWN_POLICY, string.Format("Definition {0} was deleted and cannot be fetched.", defId_));
                    }
                    retVal.Add(zeroDelta.RevisionsDelta);

                    // If client got whole definition and it is up to date than return the revision the zero delta reaches
                    if (zeroDelta.EndRevision >= currentRevision)
                    {
                        // The reported end is the key-0 delta's own end, which can be past
                        // currentRevision when an older key-0 delta was reused.
                        return new CompiledDefinitionDeltasCacheValue(retVal, flushDecision, zeroDelta.EndRevision);
                    }

                    // Old clients come with a "real" revision that is larger than 0
                    startRevision = zeroDelta.EndRevision;
                }

                // If zero revision exist then we must verify that client with revision X gets always latest
                bool hasZeroRevisionDelta = false;
                bool knownFlushDecision = false;
                uint zeroDeltaEndRevision = 0;
                // Flush is considered only when the client is behind the key-0 delta's end; on the
                // revision-0 path startRevision already equals that end, so this is false there.
                if (deltasCollection_.ContainsKey(0) && startRevision < deltasCollection_[0].EndRevision)
                {
                    hasZeroRevisionDelta = true;
                    zeroDeltaEndRevision = deltasCollection_[0].EndRevision;
                    // A memoized decision is written straight into flushDecision by TryGetValue.
                    if (flushDecisions_.TryGetValue(startRevision, out flushDecision))
                    {
                        knownFlushDecision = true;
                    }
                }

                // Do Flush Decision, by comparing costs (only when no known flush decision is available)
                if (hasZeroRevisionDelta)
                {
                    if (!knownFlushDecision)
                    {
                        long chainCost = 0;
                        long consecutiveRevWeight = 0;
                        // Sums one weight per single-revision step from the client's revision up
                        // to the key-0 delta's end.
                        for (uint revision = startRevision; revision < zeroDeltaEndRevision; revision++)
                        {
                            // If weight is in cache, then use it, otherwise calculate it and insert to cache
                            consecutiveRevWeight = definitionDeltaWeightCache_.GetDeltaWeight(revision, revision + 1);
                            if (consecutiveRevWeight < 0)
                            {
                                // Weight not cached yet: ask the data source and store it for
                                // later requests.
                                consecutiveRevWeight = policyDataSource_.GetConsecutiveDefModificationsWeight(defId_, revision);
                                definitionDeltaWeightCache_.SetDeltaWeight(revision, revision + 1, consecutiveRevWeight);
                            }

                            chainCost += consecutiveRevWeight;
                        }
                        // If flush decision wasn't taken yet then it must be taken now, otherwise decision must be taken as usual
                        flushDecision = (chainCost > definitionDeltaWeightCache_.GetDeltaWeight(0, zeroDeltaEndRevision));
                        flushDecisions_[startRevision] = flushDecision;
                    }
                    if (flushDecision)
                    {
                        // After the key-0 delta, only the single-revision deltas past its end are
                        // still needed.
                        tracer_.Info("Flush will take place. Agent has revision {0} for Definition {1}. Zero delta reaches revision {2}", startRevision.ToString(), defId_.ToString(), zeroDeltaEndRevision.ToString());
                        // Add revisionBased deltas
                        retVal.Add(deltasCollection_[0].RevisionsDelta);
                        // Client no longer need deltas and only get revision-based delta
                        startRevision = zeroDeltaEndRevision;
                    }
                }


                // Add or get existing from cache for all available revisions up to current revision
                tracer_.Info("Adding single revision deltas to Definition {0}", defId_.ToString());
                // Runs zero times when startRevision is already at or past currentRevision, for
                // example after a flush that reached the current revision.
                for (uint revision = startRevision; revision < currentRevision; revision++)
                {
                    if (deltasCollection_.ContainsKey(revision))
                    {
                        retVal.Add(deltasCollection_[revision].RevisionsDelta);
                    }
                    else
                    {
                        // Missing steps are fetched and compiled once, then kept for later clients
                        // asking for the same revision.
                        PolicyDefinition def = policyDataSource_.GetConsecutiveDefModifications(defId_, revision);
                        CompiledDefinitionDeltaInfo deltaInfo = new CompiledDefinitionDeltaInfo(CompileDelta_(def, revision, revision + 1), revision, revision + 1);
                        deltasCollection_.Add(revision, deltaInfo);
                        retVal.Add(deltaInfo.RevisionsDelta);
                    }
                }
                // flushDecision stays false unless a flush decision, new or memoized, was true.
                return new CompiledDefinitionDeltasCacheValue(retVal, flushDecision, currentRevision);
            }
        }

        /// <summary>
        /// Rebuilds the key-0 delta when the current revision has moved past its end. Returns true
        /// when there is no key-0 delta or it is already current, and false only when the rebuild
        /// finds the definition deleted. Single-revision deltas and memoized flush decisions are
        /// left as they are.
        /// </summary>
        public bool UpdateNonConsecutiveDeltas()
        {
            uint currentRevision = 0;
            lock (syncObj_)
            {
                // No cache exist yet, need not update
                if (!deltasCollection_.ContainsKey(0))
                {
                    return true;
                }
                currentRevision = currentRevision_;        // Save current revision to avoid undesired reads during long processing
                CompiledDefinitionDeltaInfo zeroDeltaInfo = deltasCollection_[0];
                if (currentRevision == zeroDeltaInfo.EndRevision)
                {
                    tracer_.Info("The current revision for definition {0} didn't change and remained {1}", defId_, currentRevision);
                    return true;
                }
                else
                {
                    tracer_.Info("The current revision for definition {0} changed from {1} to {2} the cache will be changed accordingly.",
                        defId_, zeroDeltaInfo.EndRevision, currentRevision);
                    // The old range's weight is dropped so that only the new (0, end) weight
                    // remains for the rebuilt delta.
                    definitionDeltaWeightCache_.DeleteDeltaWeight(0, zeroDeltaInfo.EndRevision);
                    Predicate<CompiledDefinitionDeltaInfo> purgeCondition = delta => true;
                    // Purged with a predicate that always matches, so the old key-0 delta is
                    // cleared before it leaves the collection.
                    zeroDeltaInfo.Purge(purgeCondition);
                    deltasCollection_.Remove(0);
                    CompiledDefinitionDeltaInfo firstDelta = AddZeroRevisionBasedDelta_(ref currentRevision);
                    return (null != firstDelta);
                }
            }
        }

        public DateTime LastAccessTime
        {
            get
            {
                lock (syncObj_)
                {
                    return lastAccessTime_;
                }
            }
        }

        #region XmlSerializable

        /// <summary>
        /// Element and attribute names shared by ToXml and FromXml.
        /// </summary>
        static class Xml
        {
            public const string TagRoot = "CompiledDefinitionDeltasCache";
            public const string TagDeltas = "Deltas";
            public const string TagDeltaWeightCache = "DeltaWeightsCache";
            public const string AttrDefId = "defId";
            public const string AttrLastAccessTime = "lastAccessTime";
        }

        /// <summary>
        /// Writes defId, the escaped last access time, a Deltas element and a DeltaWeightsCache
        /// element. Flush decisions, the current revision and validity are not written; FromXml
        /// recovers the revision from the revision cache.
        /// </summary>
        public static XmlElement ToXml(CompiledDefinitionDeltasCache defDeltasCache)
        {
            ArgumentGuard.NotNull(defDeltasCache, "defDeltasCache");

            XmlDocument xmlDocument = new XmlDocument();
            XmlElement res = xmlDocument.CreateElement(Xml.TagRoot);
            xmlDocument.AppendChild(res);
            // defId_ is set only in the constructor, so it is read before taking the lock.
            XmlUtils.SetAttributeValue(res, Xml.AttrDefId, defDeltasCache.defId_.ToString(CultureInfo.InvariantCulture), false);

            lock (defDeltasCache.syncObj_)
            {
                // Written with the invariant culture so that FromXml can parse it back with the
                // same culture.
                XmlUtils.SetAttributeValue(res, Xml.AttrLastAccessTime, XmlUtils.XmlEscape(defDeltasCache.lastAccessTime_.ToString(CultureInfo.InvariantCulture)), false);
                res.AppendChild(xmlDocument.ImportNode(CreateDeltasElement_(xmlDocument, defDeltasCache), true));
                res.AppendChild(xmlDocument.ImportNode(CreateDeltaWeightsElement_(xmlDocument, defDeltasCache.definitionDeltaWeightCache_), true));
            }
            return res;   
        }

        private static XmlElement CreateDeltaWeightsElement_(XmlDocument xmlDocument, DefinitionDeltaWeightCache deltaWeightCache)
        {
            XmlElement weightsElement = xmlDocument.CreateElement(Xml.TagDeltaWeightCache);
            weightsElement.AppendChild(xmlDocument.ImportNode(DefinitionDeltaWeightCache.ToXml(deltaWeightCache), true));
            return weightsElement;
        }

        /// <summary>
        /// Deltas whose ToXml returns null are left out of the Deltas element.
        /// </summary>
        private static XmlElement CreateDeltasElement_(XmlDocument xmlDocument, CompiledDefinitionDeltasCache defDeltasCache)
        {
            XmlElement deltasElement = xmlDocument.CreateElement(Xml.TagDeltas);
            foreach (CompiledDefinitionDeltaInfo deltaInfo in defDeltasCache.deltasCollection_.Values )
            {
                XmlElement deltaInfoElem = CompiledDefinitionDeltaInfo.ToXml(deltaInfo);
                if (deltaInfoElem != null)
                {
                    deltasElement.AppendChild(xmlDocument.ImportNode(deltaInfoElem, true));
                }
            }
            return deltasElement;
        }

        /// <summary>
        /// Returns null when the definition has no revision, checked both before construction and
        /// through Valid afterwards. Restored deltas are bound to the new instance's repository
        /// under tempPath, and the weight cache is replaced by the deserialized one.
        /// </summary>
        public static CompiledDefinitionDeltasCache FromXml(XmlElement xmlElement, IPolicyDataSource policyDataSource, DefinitionToRevisionCache currentRevisionCache,
            string tempPath, byte[] policySymKey, Tracer tracer)
        {
            ArgumentGuard.NotNull(xmlElement, "xmlElement");
            if (xmlElement.LocalName != Xml.TagRoot)
            {
                throw new FormatException(string.Format("Unexpected tag name {0}", xmlElement.LocalName));
            }

            ulong defId = ulong.Parse(XmlUtils.GetAttributeValue(xmlElement, Xml.AttrDefId, true), CultureInfo.InvariantCulture);
            // Checked before construction so that no event subscription is made for a definition
            // that is gone.
            if (!currentRevisionCache.GetRevision(defId).HasValue)
            {
                tracer.Warning("The definition {0} no longer exist - no CompiledDefinitionDeltasCache will be created for it.", defId);
                return null;
            }

            DateTime lastAccessTime = DateTime.Parse(XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(xmlElement, Xml.AttrLastAccessTime, true)), CultureInfo.InvariantCulture);
            XmlNode deltasNode = xmlElement.SelectSingleNode("descendant::" + Xml.TagDeltas);
            CompiledDefinitionDeltasCache defDeltasCache = new CompiledDefinitionDeltasCache(defId, lastAccessTime, policyDataSource, 
                currentRevisionCache, tempPath, policySymKey, tracer);
            // The definition may have been deleted from the DB before the cache was loaded.
            if (!defDeltasCache.Valid)
            {
                // Dispose drops the event subscription made by the constructor.
                defDeltasCache.Dispose();
                return null;
            }
            // A missing Deltas element makes deltasNode null and this loop throws.
            foreach (XmlElement deltaElement in deltasNode.ChildNodes)
            {
                CompiledDefinitionDeltaInfo deltaInfo = CompiledDefinitionDeltaInfo.FromXml(deltaElement, defDeltasCache.rawBytesRepos_);
                if (deltaInfo != null)
                {
                    // Keyed by each delta's StartRevision; a repeated start revision overwrites
                    // the earlier entry.
                    defDeltasCache.deltasCollection_[deltaInfo.StartRevision] = deltaInfo;
                }
            }

            XmlElement deltasWeightElem = (XmlElement)(xmlElement.SelectSingleNode("descendant::" + Xml.TagDeltaWeightCache));
            // Takes the first child because CreateDeltaWeightsElement_ wraps the weight cache XML
            // in its own element.
            defDeltasCache.definitionDeltaWeightCache_ = DefinitionDeltaWeightCache.FromXml((XmlElement)deltasWeightElem.FirstChild);
            return defDeltasCache;
        }

#endregion
        /// <summary>
        /// A new delegate with the same target and method compares equal, so this removes the
        /// constructor's subscription. Cached deltas are not purged here; callers run PurgeAll
        /// first when discarding an instance.
        /// </summary>
        public void Dispose()
        {
            currentRevisionCache_.CacheInvalidated -= new EventHandler(OnCurrentRevisionCacheInvalidated_);
        }

        public override string ToString()
        {
            return XmlUtils.ToString(ToXml(this), true);
        }

        /// <summary>
        /// Removes all the deltas, including the revision 0 delta
        /// </summary>
        public void PurgeAll()
        {
            // The predicate always matches, but each delta's own Purge still decides whether it is
            // removed.
            Purge_((CompiledDefinitionDeltaInfo info) => { return true; });
        }

        /// <summary>
        /// Only single-revision deltas that are stale are dropped, so the key-0 delta survives.
        /// </summary>
        public void Purge(DateTime staleThreshold, TimeSpan lastAccessTimeOffset)
        {
            Purge_((CompiledDefinitionDeltaInfo delta) => 
                delta.IsConsecutive() && delta.IsStale(staleThreshold, lastAccessTimeOffset));
        }

        /// <summary>
        /// Iterates over a copy of the keys so entries can be removed during the loop. When a
        /// delta's Purge reports true, its entry, its weight and the flush decision for its start
        /// revision are all removed together.
        /// </summary>
        private void Purge_(Predicate<CompiledDefinitionDeltaInfo> purgeCondition)
        {
            lock (syncObj_)
            {
                List<uint> revisionsToDelete = new List<uint>(deltasCollection_.Keys);
                foreach (uint revision in revisionsToDelete)
                {
                    CompiledDefinitionDeltaInfo delta = deltasCollection_[revision];
                    uint endRevision = delta.EndRevision;
                    if (delta.Purge(purgeCondition))
                    {
                        deltasCollection_.Remove(revision);
                        definitionDeltaWeightCache_.DeleteDeltaWeight(revision, endRevision);
                        flushDecisions_.Remove(revision);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the whole definition, raises the caller's currentRevision to the revision the
        /// fetch reports if that is higher, then compiles and stores the delta 0→currentRevision
        /// with the item count as its weight. Example: cached 7, fetch reports 9, so the delta
        /// covers 0..9 and the caller continues with 9. An existing key-0 delta is returned
        /// unchanged.
        /// </summary>
        private CompiledDefinitionDeltaInfo AddZeroRevisionBasedDelta_(ref uint currentRevision)
        {
            lock (syncObj_)
            {
                int itemCount;
                uint revisionForDef;
                PolicyDefinition policy = FetchFirstDelta_(out itemCount, out revisionForDef);
                if (policy == null)
                {
                    tracer_.Info("Definition with ID: {0} no longer exists", defId_);
                    return null;
                }

                if (currentRevision < revisionForDef)
                {
                    currentRevision = revisionForDef;
                }

                if (!deltasCollection_.ContainsKey(0))
                {
                    CompiledDefinitionDeltaInfo delta = new CompiledDefinitionDeltaInfo(CompileDelta_(policy, 0, currentRevision), 0, currentRevision);

                    deltasCollection_.Add(0, delta);
                    definitionDeltaWeightCache_.SetDeltaWeight(0, currentRevision, itemCount);
                }

                return deltasCollection_[0];
            }
        }

        /// <summary>
        /// DefIds and Revision must be obtained at a sync point no later than when reading the first chunk. Otherwise
        /// fetching an empty definition will hang forever (as fetch of first chunk is what move to next revision).
        /// </summary>
        private PolicyDefinition FetchFirstDelta_(out int itemCount, out uint currentRevision)
        {
            bool next = true;
            uint chunkCount = 0;
            IList<DefItem> items;
            PolicyDefinition policy = null;
            itemCount = 0;
            currentRevision = 0;

            try
            {
                do
                {
                    // Pages are 0, 1, 2… until next is false; currentRevision is overwritten on
                    // each call, so the value from the last page is returned.
                    items = policyDataSource_.GetAllDefItems(defId_, ITEMS_CHUNK_SIZE_, chunkCount++, null, false, true, false, null, out next, out currentRevision);
                    itemCount += items.Count;
                    //At first run we will create full definition always, even if its empty.
                    //In the following runs, with items, we will add items to definition.
                    if (policy == null)
                    {
                        policy = (items.Count > 0) ? items[0].Definition : policyDataSource_.GetDefsMetadata(defId_)[0];
                    }
                    foreach (DefItem item in items)
                    {
                        // Items from every page, including the first, go into the same
                        // ModificationsDescriptor.
                        policy.ModificationsDescriptor.AddItem(item);
                    }
                } while (next);
            }
            catch (SOperationAbortedException pe)
            {
                // A not-found error means the definition was deleted and yields null; any other
                // error is logged and rethrown with the same error code.
                if (pe.Error == Errors.ERROR_POLICY_NOT_FOUND)
                {
                    tracer_.Warning("The definition {0} no longer exists", defId_);
                    return null;
                }
                tracer_.Error("Failed to fetch first delta for definition {0}", defId_);
                throw SOperationAbortedException.FromException(pe, pe.Error);
            }

            return policy;
        }

        /// <summary>
        /// Turns a definition into the stored delta form: exported XML, UTF-8, GZip, then
        /// encryption with a fresh IV placed in front of the ciphertext. A null definition yields a
        /// null delta. The policy key is applied only when the provider lookup returns true.
        /// </summary>
        private RawBytes CompileDelta_(PolicyDefinition deltaDef, uint startRevision, uint endRevision)
        {
            if (deltaDef == null)
            {
                return null;
            }
            deltaDef.FullDownloadHint = true;
            string temp = XmlUtils.ToString(deltaDef.ExportDefinition().DocumentElement, true);
            byte[] buffer = Encoding.UTF8.GetBytes(temp);
            buffer = CompressionUtils.CreateGZip(buffer);

            SymmetricAlgorithm symmetricAlgorithm;
            if (CryptoUtils.GetPolicySymmetricAlgorithmProviderFromTLS(out symmetricAlgorithm))
            {
                symmetricAlgorithm.Key = policySymKey_;
            }

            // A new IV per delta; the reader takes it from the front of the merged buffer.
            symmetricAlgorithm.GenerateIV();
            byte[] encrypedBuffer = BasicCryptoUtils.EncryptMessage(buffer, symmetricAlgorithm);

            // result = | iv | encrypted data |
            var merged = ListUtils.MergeBytes(symmetricAlgorithm.IV, encrypedBuffer);

            // DeleteFileOnDisposal is false, so the data stays in the repository and can be found
            // again after an XML reload.
            return new RawBytes(merged, rawBytesRepos_, true, null, GenerateUniqueDataFileName_(deltaDef, startRevision, endRevision))
                { DeleteFileOnDisposal = false };
        }

        /// <summary>
        /// The name is deterministic: Id 12, Name "Main", range 3→4 gives
        /// "Delta.ID12.NameMain.Start3.End4".
        /// </summary>
        private string GenerateUniqueDataFileName_(PolicyDefinition deltaDef, uint startRevision, uint endRevision)
        {
            return string.Format("Delta.ID{0}.Name{1}.Start{2}.End{3}", deltaDef.Id, deltaDef.Name, startRevision, endRevision);
        }

        /// <summary>
        /// Keeps valid_ and currentRevision_ in step with the shared revision cache. Cached deltas
        /// are not rebuilt here; the key-0 delta is refreshed by UpdateNonConsecutiveDeltas.
        /// </summary>
        private void OnCurrentRevisionCacheInvalidated_(object sender, EventArgs e)
        {
            lock (syncObj_)
            {
                uint? currentRevisionFromDb = currentRevisionCache_.GetRevision(defId_);
                if (!currentRevisionFromDb.HasValue)
                {
                    tracer_.Info("Definition {0} skips invalidation as it no longer exists", defId_.ToString());
                    valid_ = false;
                    return;
                }
                valid_ = true;

                if (currentRevision_ != currentRevisionFromDb.Value)
                {//detected modification in one of the definitions
                    currentRevision_ = currentRevisionFromDb.Value;
                    // Memoized flush decisions are cleared so that later requests decide them
                    // again.
                    flushDecisions_.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Result of GetDeltas: deltas in the order they must be applied, whether the key-0 delta
    /// replaced the chain, and the revision reached.
    /// </summary>
    public class CompiledDefinitionDeltasCacheValue
    {
        public CompiledDefinitionDeltasCacheValue(IList<RawBytes> deltas, bool flush, uint endRevision)
        {
            Deltas = deltas;
            Flush = flush;
            EndRevision = endRevision;
        }

        public bool Flush { get; private set; }

        public IList<RawBytes> Deltas { get; private set; }

        public uint EndRevision { get; private set; }

        /// <summary>
        /// Returns false if any file-backed delta's file is gone; in-memory deltas and an empty
        /// list pass.
        /// </summary>
        public bool VerifyDeltas()
        {
            foreach (RawBytes delta in Deltas)
            {
                if ((delta.State == RawBytes.RawState.File)
                    && (!File.Exists(delta.FilePath)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
