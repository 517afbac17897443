/*
 * Holds one incident's inspection state for the agent. It keeps the items under inspection, the
 * iterators and raw infos produced while extracting them, the classification lookup tables, and
 * the evaluated and matched rule metadata kept for the logged event. Dispose releases the
 * extraction resources only when DisposeOnExit is set, and Dispose(true) sets that flag first so
 * the cleanup runs. Cleanup goes in order: iterators, then raw infos, then the folder items of the
 * incident walked from last to first.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.DataInspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using System.IO;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Backend.Agent.Controller.Classifier;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.TextExtraction;

namespace Caltavex
{
    public class AgentIncidentInfo : IncidentInfo, IDisposable
    {
        //Inspection specific:
        public List<DataIterator> Iterators { get; set; }
        public List<RawInfo> ListRawInfo { get; set; }
        public bool DisposeOnExit { get; set; }
        /// <summary>
        /// The constructor sets this to -1, and nothing in this class changes it afterwards.
        /// </summary>
        public int JobCounter { get; set; }
        
        public ClassificationEvaluator Evaluator { get; set; }
        public Dictionary<ClassificationRule, AgentDataSecurityRule> ClassificationToMergedRule { get; set; }
        public Dictionary<SecurityActions, List<ClassificationRule>> SecurityActionToClassification { get; set; }

        //Event caching for logging:
        public Caltavex.Common.Events.Event EventData { get; set; }
        public List<ClassificationRule.Metadata> EvaluatedClassificationRulesMetadata { get; set; }
        public List<ClassificationRule.Metadata> MatchedClassificationRulesMetadata { get; set; }
        /// <summary>
        /// Reads from the first item's context, so Incident must hold at least one item. Returns
        /// null when that context has no application group id entry, otherwise all values stored
        /// under it.
        /// </summary>
        public string[] ApplicationGroups
        {
            get
            {
                Context mainContext = Incident[0].Context;
                if (!mainContext.Contains(DefaultParametersNames.ApplicationGroupId))
                {
                    return null;
                }
                return mainContext[DefaultParametersNames.ApplicationGroupId];
            }
        }

        public Context.IDGenerator IDGenerator { get; private set; }
        
        //Agent specific:
        private Guid incidentGUID_;
        /// <summary>
        /// Created lazily on first read and then kept, so every read on the same instance returns
        /// the same value.
        /// </summary>
        public Guid GUID
        {
            get
            {
                if (incidentGUID_ == Guid.Empty)
                {
                    incidentGUID_ = Guid.NewGuid();
                }
                return incidentGUID_;
            }
        }

        /// <summary>
        /// The metadata lists and the event start empty rather than null, so callers can append to
        /// them at once. DisposeOnExit decides whether Dispose does any work.
        /// </summary>
        public AgentIncidentInfo(IInspectionStatus inspectionStatus,
                                 List<ItemData> incident,
                                 Context.IDGenerator idGenerator,
                                 bool disposeOnExit)
            : base(inspectionStatus, incident)
        {
            MatchedClassificationRulesMetadata = new List<ClassificationRule.Metadata>();
            EvaluatedClassificationRulesMetadata = new List<ClassificationRule.Metadata>();
            EventData = new Caltavex.Common.Events.Event();
            JobCounter = -1;
            DisposeOnExit = disposeOnExit;
            IDGenerator = idGenerator;
        }

        /// <summary>
        /// Passing true makes the cleanup run even when the instance was built with disposeOnExit
        /// false.
        /// </summary>
        public void Dispose(bool force)
        {
            if (force)
            {
                DisposeOnExit = true;
            }
            Dispose();
        }

        public void Dispose()
        {
            if (!DisposeOnExit)
            {
                return;
            }

            //Remove all temp files, and clear logic resource
            if (Iterators != null)
            {
                foreach (var iterator in Iterators)
                {
                    if (iterator != null)
                    {
                        // Exceptions are swallowed so one failing iterator does not stop cleanup
                        // of the others.
                        try
                        {
                            iterator.CleanData();
                        }
                        catch
                        {
                        }
                    }
                }
                Iterators.Clear();
                // Nulling the list makes a second Dispose skip this block.
                Iterators = null;
            }

            if (ListRawInfo != null)
            {
                foreach (RawInfo info in ListRawInfo)
                {
                    if (info != null)
                    {
                        try
                        {
                            info.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                ListRawInfo.Clear();
                // As with Iterators, nulling makes a repeated Dispose skip the raw infos.
                ListRawInfo = null;
            }

            //Cleanup folders IF they were extracted during the pass:
            for (int i = Incident.Count - 1; i >= 0; i--)
            {
                // Only folder items are touched; other items are left to their own owners.
                ItemData data = Incident[i];
                if (data.IsFolderItem())
                {
                    // A folder item that holds data has its RawInfo disposed; otherwise the temp
                    // folder named by its first DataLocation context value is deleted.
                    if (data.Data != null)
                    {
                        data.RawInfo.Dispose();
                    }
                    else if (data.Context.Contains("DataLocation"))
                    {
                        string tempFolderLocation = data.Context["DataLocation"][0];
                        if (Directory.Exists(tempFolderLocation))
                        {
                            try
                            {
                                // Without the recursive flag, Directory.Delete removes only an
                                // empty folder; any failure is ignored.
                                Directory.Delete(tempFolderLocation);
                            }
                            catch 
                            {
                            }
                        }
                    }
                }
            }
        }
    }
}
