/*
 * Runs content inspection for incoming incidents on a priority thread pool, in two stages. Inspect
 * creates a status object and queues NewJob_ at a priority taken from the incident context.
 * NewJob_ reaches a security decision, from pre-parsing, an allowed channel or the security
 * analyzer, and publishes it through the status. It then either finishes the job or hands the same
 * AgentIncidentInfo to LazyInspection_ at Idle priority, which evaluates classifications and sends
 * the log. Each stage updates the shared InspectionStatus_, whose event lets callers block on
 * status changes, and the incident data is disposed only by whichever stage ends the job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.Classifier;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.SecurityAnalyzer;
using Caltavex.Backend.Agent.Controller.TextExtraction;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Classifier;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.ThreadPool.PriorityThreadPool;
using Caltavex.Utils.Trace;
using Classification = System.Collections.Generic.IList<Caltavex.Common.Classifier.Classification>;

namespace Caltavex.Backend.Agent.Controller.DataInspection
{
    public partial class DataInspector : IDataInspector
    {
        #region priority timeouts
        /// <summary>
        /// Each timeout is paired with its SchedulerPriority in GetPriorityPoolConfig_ and handed
        /// to the thread pool as its per-priority configuration.
        /// </summary>
        private const int HIGHEST_PRIORITY_TIMEOUT = 0;
        private const int ABOVE_NORMAL_PRIORITY_TIMEOUT = 0;
        private const int NORMAL_PRIORITY_TIMEOUT = 500;
        private const int BELOW_NORMAL_PRIORITY_TIMEOUT = 10000;
        private const int LOWEST_PRIORITY_TIMEOUT = -1;
        private const int IDLE_PRIORITY_TIMEOUT = -1;
        #endregion

        /// <summary>
        /// Policy repository consulted for channel permissions, rules, tokenization and the offline
        /// discovery counters.
        /// </summary>
        private readonly DataCentricRepositoryUtilizer policy_;
        private Tracer tracer_;
        private readonly TextExtractor textExtractor_;
        /// <summary>
        /// Every status returned by Inspect is added here and exposed through ListInspectionStatus,
        /// which TerminateAllInspections walks.
        /// </summary>
        private readonly List<IInspectionStatus> listInspectionStatus_;
        private readonly PriorityThreadPool threadPool_;
        private readonly ApplicationManager applicationManager_;
        /// <summary>
        /// Set by OnConfigurationChange_ from a kilobyte setting, so a configured 512 becomes
        /// 524288 bytes.
        /// </summary>
        private int maxTextSizeToExtractInBytes_;
        /// <summary>
        /// Threshold compared against the summed DataSize of child items before InspectionStarted
        /// is raised.
        /// </summary>
        private long minSizeForInspectionNotificationInBytes_;
        /// <summary>
        /// Used as bytes as it stands when the setting is absent; a configured value is in
        /// kilobytes and is multiplied by 1024.
        /// </summary>
        private const long DEFAULT_MIN_INSPECTION_NOTIFICATION_SIZE = 110;

        /// <summary>
        /// Invoked once at the end of each inspection that reaches
        /// PostInspectionIncidentTreatment_, to send the incident log.
        /// </summary>
        public delegate void SendLogDelegate(AgentIncidentInfo info);
        /// <summary>
        /// Returns false when the user chooses not to report, which makes NewJob_ end the job
        /// without idle classification or logging.
        /// </summary>
        public delegate bool UserMessageDelegate(Context context, AgentIncidentInfo incidentInfo, string message);
        public delegate void ExceptionDelegate(Exception ex);

        /// <summary>
        /// Carries the incident to InspectionStarted and InspectionCompleted subscribers.
        /// </summary>
        public class StatusChangedEventArgs
        {
            private AgentIncidentInfo incidentInfo_;
            internal StatusChangedEventArgs(AgentIncidentInfo incidentInfo)
            {
                incidentInfo_ = incidentInfo;
            }

            public AgentIncidentInfo IncidentInfo
            {
                get { return incidentInfo_; }
            }
        }

        /// <summary>
        /// The events start with an empty delegate, so they can be raised without a null check.
        /// </summary>
        public delegate void OnInspectionStarted(StatusChangedEventArgs args, object sender);
        /// <summary>
        /// Raised only when the channel requires monitoring and the incident is at least the
        /// minimum notification size; InspectionCompleted then follows from NewJob_'s finally
        /// block.
        /// </summary>
        public event OnInspectionStarted InspectionStarted = delegate {};
        public delegate void OnInspectionCompleted(StatusChangedEventArgs args, object sender);
        public event OnInspectionCompleted InspectionCompleted = delegate {};

        /// <summary>
        /// The text extractor and all three callbacks must be non-null, or a NullReferenceException
        /// is thrown before the pool is created.
        /// </summary>
        public DataInspector(DataCentricRepositoryUtilizer policy, Tracer tracer, SendLogDelegate sendLogCallBack, UserMessageDelegate messageCallBack, ExceptionDelegate exceptionCallBack, TextExtractor extractor, ApplicationManager appManager, IConfiguration serviceConfig)
        {
            // Created first because GetJobCounter_ locks on it and jobs can start as soon as the
            // pool exists.
            objSyncRoot_ = new object();
            tracer_ = tracer;
            policy_ = policy;
            applicationManager_ = appManager;
            if (extractor == null)
                throw new NullReferenceException("DataInspector.Init(): TextExtractor");
            if (exceptionCallBack == null)
                throw new NullReferenceException("DataInspector.Init(): exceptionCallBack");
            if (messageCallBack == null)
                throw new NullReferenceException("DataInspector.Init(): messageCallBack");
            if (sendLogCallBack == null)
                throw new NullReferenceException("DataInspector.Init(): sendLogCallBack");
            sendLogCallBack_ = sendLogCallBack;
            userMessageCallBack_ = messageCallBack;
            textExtractor_ = extractor;

            listInspectionStatus_ = new List<IInspectionStatus>();
            // Built with one entry per SchedulerPriority from GetPriorityPoolConfig_, so every
            // priority used by GetJobPriority_ and SendToLazyInspection_ has a timeout.
            threadPool_ = new PriorityThreadPool(tracer_.Clone("DataInspectorThreadPool"), 1,
                                                 10, 300000, "DataInspector", GetPriorityPoolConfig_());
            // Records each queued item's pool id on its status so TerminateInspection can cancel
            // that work item.
            threadPool_.SetId += SetInspectionTaskId_;

            discoveryLockObj_ = new object();
            serviceConfig_ = serviceConfig;
            // The handler is subscribed and then called once directly, so the size limits and
            // printer action are loaded before the first inspection.
            serviceConfig_.OnConfigurationChange += OnConfigurationChange_;
            OnConfigurationChange_();
        }

        /// <summary>
        /// The pool passes the work item state, which is always the AgentIncidentInfo queued here,
        /// together with its id; the id overwrites any earlier one on the same status.
        /// </summary>
        private static void SetInspectionTaskId_(object state, int id)
        {
            IncidentInfo info = (IncidentInfo)state;
            InspectionStatus_ iStatus = (InspectionStatus_)info.InspectionStatus;
            iStatus.InspectionTaskId = id;
        }

        /// <summary>
        /// Creates the status and incident wrapper, links them both ways and queues the normal
        /// stage; the status is returned at once while the job runs on the pool.
        /// </summary>
        private IInspectionStatus StartInspection_(List<ItemData> incident)
        {
            IInspectionStatus iStatus = new InspectionStatus_();
            // Added before queuing so the status is listed even if the job starts immediately.
            listInspectionStatus_.Add(iStatus);
            AgentIncidentInfo incidentInfo = new AgentIncidentInfo(iStatus, incident, true);
            incidentInfo.JobCounter = GetJobCounter_();
            InspectionStatus_ status = iStatus as InspectionStatus_;
           
            if (status != null)
                status.IncidentInfo = incidentInfo;

            // Incident data is created with disposeOnExit true, so NewJob_ frees it unless it
            // passes the job on to the idle stage.
            WaitCallback job = NewJob_;

            // The priority comes from the first item's context, so the first item acts as the
            // incident's header.
            threadPool_.QueueUserWorkItem(job, GetJobPriority_(incidentInfo.Incident[0].Context), incidentInfo);
            return iStatus;
        }

        /// <summary>
        /// Static, so the job numbers used in trace prefixes run across every DataInspector
        /// instance.
        /// </summary>
        private static int inspectionCounterRoot_;

        /// <summary>
        /// Increments and returns the counter, starting at 1 on the first call; on reaching
        /// Int32.MaxValue it wraps to 0 and traces the restart.
        /// </summary>
        private int GetJobCounter_()
        {
            lock (objSyncRoot_)
            {
                // Resetting instead of incrementing keeps the int from overflowing to a negative
                // job number.
                if (inspectionCounterRoot_ == Int32.MaxValue)
                {
                    inspectionCounterRoot_ = 0;
                    tracer_.Info("Inspection counter restarted");
                }
                else
                    inspectionCounterRoot_++;
            }
            return inspectionCounterRoot_;
        }

        /// <summary>
        /// Reads the enum name from the first value of InspectionPriority, for example
        /// "BelowNormal" gives SchedulerPriority.BelowNormal; without the key, or with a null
        /// context, Normal is used.
        /// </summary>
        private static SchedulerPriority GetJobPriority_(Context context)
        {
            if (context != null && context.Contains("InspectionPriority"))
            {
                // Enum.Parse throws on a name that is not a SchedulerPriority member, which
                // surfaces from Inspect before anything is queued.
                int tmp = (int)Enum.Parse(typeof(SchedulerPriority),
                    context["InspectionPriority"][0]);
                return (SchedulerPriority)tmp;
            }
            return SchedulerPriority.Normal;
        }

        /// <summary>
        /// Normal-priority stage, run once per incident. A decision found in pre-parsing, a
        /// suspended agent or an allowed channel goes straight to idle classification. Otherwise
        /// the rules are merged, the analyzer decides, and the job either queues the idle stage or
        /// completes here.
        /// </summary>
        private void NewJob_(object obj)
        {
            AgentIncidentInfo incidentInfo = (AgentIncidentInfo)obj;
            InspectionStatus_ iStatus = (InspectionStatus_)incidentInfo.InspectionStatus;

            // Set only once InspectionStarted has fired, so InspectionCompleted is raised only for
            // jobs that announced a start.
            bool continueSendMessages = false;

            TraceInfo_(incidentInfo, "Inspection process started");
            try
            {
                // A non-Unknown result means pre-parsing already fixed the action, as with a
                // non-spooling printer, and rule evaluation is skipped.
                SecurityActions action = PreParsingTreatment_(incidentInfo);
                Context context = incidentInfo.Incident[0].Context;
                Channels channel = incidentInfo.Channel;
                TraceInfo_(incidentInfo, "Performing inspection for {0} channel", channel.ToString());
                string[] appGroups = incidentInfo.ApplicationGroups;

                // The decision is published before queuing so callers waiting on the status can
                // act on it while classification goes on at Idle.
                if (action != SecurityActions.Unknown)
                {
                    iStatus.SetJobStatus(JobStatus.SecurityDecisionReady, action);
                    incidentInfo.SecurityDecision.Action = action;
                    TraceInfo_(incidentInfo, "Security action decided in preparsing = {0}", action);
                    SendToLazyInspection_(incidentInfo);
                    return;
                }

                // While suspended, every incident is treated like an allowed channel: action
                // Allow, with classification left to the idle stage.
                if (suspended_ || policy_.AllAllowed() || policy_.ChannelAllowed(incidentInfo.Channel, appGroups))
                {
                    TraceInfo_(incidentInfo,"Channel is allowed - skipping right to lazy classification");
                    iStatus.SetJobStatus(JobStatus.SecurityDecisionReady, SecurityActions.Allow);
                    incidentInfo.SecurityDecision.Action = SecurityActions.Allow;
                    TraceInfo_(incidentInfo, "Security action is ready = {0}", SecurityActions.Allow.ToString());
                    SendToLazyInspection_(incidentInfo);
                    return;
                }

                TraceInfo_(incidentInfo,"The inspection process will continue in the normal priority.");

                // The notification needs both a monitored channel and enough data, so small
                // incidents finish without notifying the user.
                if (policy_.ChannelRequiresMonitoring(channel, (appGroups)) && CheckMinSizeLimitForUserNotification_(incidentInfo))
                {
                    TraceInfo_(incidentInfo, "The inspection process might take some time - notifying the user");
                    InspectionStarted(new StatusChangedEventArgs(incidentInfo), this);
                    continueSendMessages = true;
                }

                TraceInfo_(incidentInfo, "Processing security rules - checking exclusion lists and merging by most specific.");
                // Builds the merged rules and the ClassificationEvaluator that LazyInspection_
                // reuses instead of building its own.
                InitInspectionModules_(incidentInfo, context, channel, appGroups);
                bool requireLazyInspection;
                // The analyzer fills incidentInfo.SecurityDecision and reports through
                // requireLazyInspection whether classifications still need idle evaluation.
                SecurityAnalyzer.SecurityAnalyzer.GetSecurityDecision(incidentInfo,
                                                       channel, context,
                                                       userMessageCallBack_,
                                                       policy_, appGroups, out requireLazyInspection);
                TraceInfo_(incidentInfo, "Security action is ready = {0}", incidentInfo.SecurityDecision.Action);
                // An undecided result falls back to Allow so the status never publishes Unknown.
                if (incidentInfo.SecurityDecision.Action == SecurityActions.Unknown)
                {
                    incidentInfo.SecurityDecision.Action = SecurityActions.Allow;
                }
                iStatus.SetJobStatus(JobStatus.SecurityDecisionReady, incidentInfo.SecurityDecision.Action, incidentInfo.SecurityDecision.DataStampTag);

                // Runs after the decision is published but before the user message, so the CD-ROM
                // quarantine copy is made even if the user then declines to report.
                PostSecurityDecision_(incidentInfo);
                // A false return ends the job here; the finally block still disposes the incident
                // and fires InspectionCompleted when it applies.
                if(!SendMessage_(incidentInfo,context))
                {
                    TraceInfo_(incidentInfo, "User chose not to report");
                    return;
                }
                // The idle stage takes ownership of the incident data; the else branch logs and
                // completes the job on this thread.
                if (requireLazyInspection)
                {
                    SendToLazyInspection_(incidentInfo);
                }
                else
                {
                    // With no classification left to evaluate, the log is sent and the status
                    // completed on this thread.
                    TraceInfo_(incidentInfo, "Avoiding Idle classification as the security decision is complete because no classification applies");
                    PostInspectionIncidentTreatment_(incidentInfo);
                    iStatus.SetJobStatus(JobStatus.InspectCompleted, null);
                    iStatus.OnInspectCompletionEvent();
                    TraceInfo_(incidentInfo,"Inspection is completed");
                }
            }
            catch (Exception ex)
            {
                // SetJobStatus with Error stores the exception, raises InspectCompletion and wakes
                // any waiter.
                TraceError_(incidentInfo, ex, "Error while inspecting");
                iStatus.SetJobStatus(JobStatus.Error, ex);
            }
            finally
            {
                // A subscriber exception here is traced and rethrown by FireInspectionCompleted_,
                // so it leaves this method through the finally block.
                if (continueSendMessages)
                {
                    FireInspectionCompleted_(incidentInfo);
                }
                // Detaches the incident from the status, after which status.TerminateInspection
                // does nothing.
                iStatus.IncidentInfo = null;
                // Dispose(false) frees the data only if DisposeOnExit is still true, which
                // SendToLazyInspection_ clears when the idle stage took the incident.
                incidentInfo.Dispose(false);
            }
        }

        /// <summary>
        /// Returns true to continue the job and false only when the user callback declines.
        /// </summary>
        private bool SendMessage_(AgentIncidentInfo incidentInfo, Context context)
        {
            // These actions skip the user message and always continue.
            if (incidentInfo.SecurityDecision.Action == SecurityActions.Quarantine ||
                incidentInfo.SecurityDecision.Action == SecurityActions.Encrypt ||
                incidentInfo.SecurityDecision.Action == SecurityActions.TokenConvert ||
                incidentInfo.SecurityDecision.Action == SecurityActions.TokenCreate)
            {
                return true;
            }

            // A null or empty message needs no user interaction, so the job continues.
            string userMessage = incidentInfo.SecurityDecision.Message;
            if (String.IsNullOrEmpty(userMessage))
                return true;

            // Blocks this worker until the callback returns.
            return userMessageCallBack_.Invoke(context, incidentInfo, userMessage);
        }

        /// <summary>
        /// Fetches every data security rule for the channel and application groups, grouped by
        /// classification, merges them into the incident and attaches a new evaluator. Both NewJob_
        /// and LazyInspection_ call it, and it must run before the evaluator or merged rules are
        /// used.
        /// </summary>
        private void InitInspectionModules_(AgentIncidentInfo incidentInfo, Context context,
                                            Channels channel, String[] applicationGroups)
        {
            // The dictionary is keyed by classification rule; its count is what the following
            // trace reports.
            IDictionary<ClassificationRule, IList<AgentDataSecurityRule>> allRules =
                                            policy_.GetAllDataSecurityRulesForChannel(channel, applicationGroups);

            TraceInfo_(incidentInfo,"{0} classifications apply to this incident. Merging their rules.",
                           allRules.Count);
            
            // Process Rules via SecurityRuleMerger. 
            SecurityRuleMerger.ProcessRules(allRules,incidentInfo, context,policy_, tracer_);

            // Init classification evaluator
            incidentInfo.Evaluator = new ClassificationEvaluator(context, 
                                                                 incidentInfo, 
                                                                 policy_, 
                                                                 tracer_.Clone(typeof(ClassificationEvaluator)),
                                                                 CollectAdditionalInfo_);
        }
        
        /// <summary>
        /// Given to the evaluator as its data-collection callback; it replaces the caller's context
        /// through ref with the extracted incident context, with text limited to
        /// maxTextSizeToExtractInBytes_.
        /// </summary>
        private void CollectAdditionalInfo_(AgentIncidentInfo info,
                                            bool filterText, ref Context incidentContext)
        {
            incidentContext = TextAndContextParser.ExtractIncidentData(info, textExtractor_, policy_, maxTextSizeToExtractInBytes_, filterText, tracer_);
        }

        /// <summary>
        /// Queues LazyInspection_ at Idle priority with the same incident object, so anything set
        /// on it in NewJob_ is kept.
        /// </summary>
        private void SendToLazyInspection_(AgentIncidentInfo incidentInfo)
        {
            TraceInfo_(incidentInfo, "Continuing inspection in idle priority.");
            // Must happen before NewJob_'s finally block runs Dispose(false), or the idle job
            // would get disposed data.
            incidentInfo.DisposeOnExit = false;
            threadPool_.QueueUserWorkItem(LazyInspection_, SchedulerPriority.Idle, incidentInfo);
        }

        /// <summary>
        /// Raises InspectionCompleted with the same args type as InspectionStarted.
        /// </summary>
        private void FireInspectionCompleted_(AgentIncidentInfo incidentInfo)
        {
            try
            {
                InspectionCompleted(new StatusChangedEventArgs(incidentInfo), this);
            }
            catch (Exception ex)
            {
                TraceError_(incidentInfo, ex, "An exception was thrown from a subscriber of InspectionCompleted");
                // Rethrown after tracing, so the failure is not hidden from the pool.
                throw;
            }
        }

        /// <summary>
        /// Adjusts the first item's context per channel and returns Unknown unless the channel
        /// alone decides the action.
        /// </summary>
        private SecurityActions PreParsingTreatment_(AgentIncidentInfo incidentInfo)
        {
            SecurityActions action = SecurityActions.Unknown;
            Context context = incidentInfo.Incident[0].Context;
            switch (incidentInfo.Channel)
            {
                // CD-ROM burning: the quarantine target is the quarantine folder plus the
                // destination's file name, e.g. IncidentDestination "E:\out\a.doc" gives
                // "<quarantine path>\a.doc".
                case Channels.CDRomApp:

                    if (context.Contains("IncidentDestination"))
                    {
                        // Path.GetFileName drops the destination folder so the copy lands directly
                        // in the quarantine folder.
                        string quarantineLocation = Path.Combine(AgentUtils.GetQuarantinePath(),
                                                                 Path.GetFileName(context["IncidentDestination"][0]));
                        context.AddInfo("QuarantineLocation", quarantineLocation, false);
                    }
                    break;

                // Lets the application manager enrich the context from the incident items before
                // any rule is evaluated.
                case Channels.NetworkApp:

                    applicationManager_.UpdateApplicationContext(context, incidentInfo.Incident);
                    break;

                // Both printer channels share the non-spooling check.
                case Channels.NetworkPrinter:
                case Channels.NetworkPrinterApp:

                    // Spooling "0" marks a printer that is not spooled; any other value, or no
                    // key, leaves the decision to the rules.
                    if (context.Contains("Spooling") && context["Spooling"][0] == "0")
                    {
                        // A configured action of Unknown disables the shortcut, so such printers
                        // go through normal rule evaluation.
                        if (nonSpoolingNetworkPrinterSecurityAction_ != SecurityActions.Unknown)
                        {
                            TraceInfo_(incidentInfo, "Non spooled printer found. Decision: {0}",
                                       nonSpoolingNetworkPrinterSecurityAction_);
                            action = nonSpoolingNetworkPrinterSecurityAction_;
                            incidentInfo.SecurityDecision.Events = EventActions.Audit;
                            incidentInfo.SecurityDecision.MonLevel = MonitoringLevels.LogOnly;
                            incidentInfo.SecurityDecision.Action = nonSpoolingNetworkPrinterSecurityAction_;
                            incidentInfo.SecurityDecision.Message = null;
                            // The admin message manager is optional and set through the
                            // AdminMessageManager property; without it the message is skipped.
                            if (adminMessageManager_ != null)
                                adminMessageManager_.DisplayAdminMessage(AdminMessageTypes.NonSpoolingPrinterDetected);
                        }
                    }

                    break;
            }
            return action;
        }

        /// <summary>
        /// Optional; assigned through the write-only AdminMessageManager property.
        /// </summary>
        private AdminMessageManager adminMessageManager_;

        /// <summary>
        /// Final step of every job that completes: it trims unmatched child items, extracts text
        /// only for a full-data audit on a non-tokenized channel, and always calls the log
        /// callback, even when extraction fails.
        /// </summary>
        private void PostInspectionIncidentTreatment_(AgentIncidentInfo incidentInfo)
        {
            // Must be prior to log info extraction handling (see below).
            RemoveUnnecessaryDataItems_(incidentInfo);
           
            TraceInfo_(incidentInfo, "Event action is ready = {0}", incidentInfo.SecurityDecision.Events);
            // All four conditions must hold; otherwise the log is sent without extracting incident
            // text.
            if (incidentInfo.SecurityDecision.Events != EventActions.Skip && 
                incidentInfo.SecurityDecision.Events != EventActions.Unknown && 
                incidentInfo.SecurityDecision.MonLevel == MonitoringLevels.FullData &&
                !policy_.ChannelRequiresTokenization(incidentInfo.Channel, incidentInfo.ApplicationGroups))

            {
                try
                {
                    // Without raw info nothing has been extracted yet, so context and text are
                    // both extracted; otherwise only text is extracted from the existing raw info.
                    if (incidentInfo.ListRawInfo == null)
                        TextAndContextParser.ExtractIncidentData(incidentInfo, textExtractor_, policy_, maxTextSizeToExtractInBytes_, true, tracer_);
                    else
                        TextAndContextParser.ExtractText(incidentInfo, textExtractor_, maxTextSizeToExtractInBytes_, tracer_);
                }
                #region Exception Handling
                catch (TextExtractionAbortedException ex)
                {
                    // An extraction stopped by the text length limit is traced and the log is
                    // still sent.
                    tracer_.Error(ex, "Incident data extraction failed due to text length");
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Incident data extraction failed");
                }
                #endregion
            }

            // Runs after the try block, so a failed extraction still produces a log.
            sendLogCallBack_(incidentInfo);
        }

        /// <summary>
        /// Offline cache scans only: once the scan counter reaches the configured maximum, a
        /// decision that records data is lowered to an audit at log-only level.
        /// </summary>
        private void PostSecurityCompletion_(AgentIncidentInfo incidentInfo)
        {
            if (incidentInfo.Channel != Channels.OpenCacheScan)
                return;

            // Unknown events with no data means nothing would be logged, so the counter is not
            // touched.
            if (incidentInfo.SecurityDecision.Events == EventActions.Unknown &&
                incidentInfo.SecurityDecision.MonLevel == MonitoringLevels.NoData)
            {
                return;
            }

            // Returns true only when the limit has been reached; below it the call also counts
            // this file.
            if (!checkAndUpdateNumberOfScannedFiles_())
                return;

            // Only reached once the limit is hit, e.g. max 3 with counter 3.
            incidentInfo.SecurityDecision.MonLevel = MonitoringLevels.LogOnly;
            incidentInfo.SecurityDecision.Events = EventActions.Audit;
        }

        /// <summary>
        /// For CD-ROM burns with a blocking-type decision, copies the second item's file into the
        /// quarantine folder under the destination's file name; errors are traced and do not fail
        /// the job.
        /// </summary>
        private void PostSecurityDecision_(AgentIncidentInfo incidentInfo)
        {
            if (incidentInfo.Channel != Channels.CDRomApp)
                return;

            // The file to copy is Incident[1], so an incident with only its header item is
            // skipped.
            if (incidentInfo.Incident.Count <= 1)
                return;

            // Only Block, Quarantine, TokenConvert and BlockFileRename lead to a quarantine copy.
            if (incidentInfo.SecurityDecision.Action != SecurityActions.Block &&
                incidentInfo.SecurityDecision.Action != SecurityActions.Quarantine &&
                incidentInfo.SecurityDecision.Action != SecurityActions.TokenConvert &&
                incidentInfo.SecurityDecision.Action != SecurityActions.BlockFileRename)
            {
                return;
            }

            Context context = incidentInfo.Incident[0].Context;
            if (!context.Contains("IncidentDestination"))
            {
                return;
            }

            string quarantinePath = AgentUtils.GetQuarantinePath();
            string incidentDestination = Path.Combine(quarantinePath,
                                                      Path.GetFileName(context["IncidentDestination"][0]));

            // The second item is taken to be the file being burned; without a file path there is
            // nothing to copy.
            ItemData filesData = incidentInfo.Incident[1];
            if (filesData.Data == null || filesData.Data.FilePath == null || 
                filesData.Data.FilePath == String.Empty)
            {
                return;
            }

            TraceInfo_(incidentInfo, "Copy file to quarantine location: {0}", incidentDestination);
            try
            {
                // The folder is created on first use.
                if (!Directory.Exists(quarantinePath))
                {
                    Directory.CreateDirectory(quarantinePath);
                }
                // Overwrites an existing file of the same name, so a repeated burn of the same
                // file name keeps only the latest copy.
                File.Copy(filesData.Data.FilePath, incidentDestination, true);
                // Sets Archive as the only attribute, replacing any attributes copied from the
                // source such as read-only.
                File.SetAttributes(incidentDestination, FileAttributes.Archive);
            }
            catch (Exception ex)
            {
                // A failed copy is traced only; the decision and job continue.
                TraceError_(incidentInfo, ex, "Unable to copy file to quarantine location");
            }
        }

        /// <summary>
        /// When the context asks for one data item only, clears the raw text of every child item
        /// that produced no match, so the log carries matched items only; with no classifications
        /// or no matches nothing is cleared.
        /// </summary>
        private static void RemoveUnnecessaryDataItems_(IncidentInfo incidentInfo)
        {
            Context context = incidentInfo.Incident[0].Context;

            // Boolean.Parse accepts only "True"/"False" in any case and throws on other text.
            if (!context.Contains("ShowOneDataItemOnly") || !Boolean.Parse(context["ShowOneDataItemOnly"][0]))
            {
                return;
            }

            // Used as a set of matched data item ids.
            IDictionary<int, bool> dictValidIids = new Dictionary<int, bool>();
            Classification listClassification = incidentInfo.Classifications.GetClassifications();
            // Also covers the case where every item would otherwise be cleared.
            if (listClassification.Count == 0)
            {
                return;
            }
            foreach (Common.Classifier.Classification classification in listClassification)
            {
                foreach (SearchResult searchResult in classification.SearchResult)
                {
                    if (searchResult.MatchedItems.Count > 0)
                    {
                        // Only results with at least one matched item mark their data item as
                        // kept.
                        dictValidIids[searchResult.DataItemId] = true;
                    }
                }
            }
            // Without any match, clearing would empty every child item, so all are kept.
            if (dictValidIids.Count == 0)
            {
                return;
            }
            foreach (ItemData owItem in incidentInfo.Incident)
            {
                // PIID -1 marks the header item, which is always kept; e.g. children with IID 1
                // and 2 where only 2 matched leaves item 1 with empty text.
                if (owItem.PIID != -1 && !dictValidIids.ContainsKey(owItem.IID))
                {
                    // The raw info is disposed and its text blanked, while the item stays in the
                    // incident list.
                    owItem.RawInfo.Dispose();
                    owItem.RawInfo.Text = String.Empty;
                }
            }
        }

        /// <summary>
        /// Idle-priority stage, entered from every NewJob_ path that calls SendToLazyInspection_.
        /// It completes the security decision, evaluates each merged classification, applies the
        /// offline-scan limit, sends the log and always disposes the incident with force.
        /// </summary>
        private void LazyInspection_(object obj)
        {
            AgentIncidentInfo incidentInfo = (AgentIncidentInfo)obj;
            InspectionStatus_ iStatus = (InspectionStatus_)incidentInfo.InspectionStatus;
            TraceInfo_(incidentInfo,"Starting Idle inspection");
            try
            {
                #region If no decision was made before, do minimal inspection.

                // No evaluator means NewJob_ took the pre-parsing or allowed-channel path and
                // never merged rules.
                if (incidentInfo.Evaluator == null)
                {
                    Context context = incidentInfo.Incident[0].Context;
                    Channels channel = incidentInfo.Channel;

                    string[] appGroupsByChannel = null;

                    // Application groups are used only for NetworkApp here, unlike NewJob_, which
                    // reads ApplicationGroupId for any channel.
                    if (channel == Channels.NetworkApp && context.Contains("ApplicationGroupId"))
                    {
                        appGroupsByChannel = context["ApplicationGroupId"];
                        // An empty group list is treated as no groups.
                        if (appGroupsByChannel != null && appGroupsByChannel.Length == 0)
                            appGroupsByChannel = null;
                    }
                    InitInspectionModules_(incidentInfo, context, channel, appGroupsByChannel);
                }

                #endregion
                // Runs before evaluation, using the merged rules set up by InitInspectionModules_.
                SecurityAnalyzer.SecurityAnalyzer.CompleteSecurityDecision(incidentInfo);

                #region Classification Evaluation

                // A binder may already exist on the incident; it is created only when missing so
                // existing classifications are kept.
                if (incidentInfo.Classifications == null)
                {
                    incidentInfo.Classifications = new ClassificationBinder();
                }

                // Each classification that applies is added with its evaluation trail for later
                // event logging.
                foreach (ClassificationRule classification in incidentInfo.ClassificationToMergedRule.Keys)
                {
                    if(incidentInfo.Evaluator.EvaluateClassification(classification))
                    {
                        TraceInfo_(incidentInfo, "Post decision summary: Classification {0} applies.",classification.Name);
                        // Add classification for future event logging.
                        incidentInfo.Classifications.AddClassification(incidentInfo.Evaluator.GetClassificationTrail(classification));
                    }
                }
                #endregion

                // Must run before PostInspectionIncidentTreatment_, since it can lower the
                // monitoring level that decides whether text is extracted.
                PostSecurityCompletion_(incidentInfo);

                // Sends the log before the status reports completion.
                PostInspectionIncidentTreatment_(incidentInfo);

                iStatus.SetJobStatus(JobStatus.InspectCompleted, null);
                iStatus.OnInspectCompletionEvent();
                TraceInfo_(incidentInfo,"Inspection is completed");
            }
            catch (Exception ex)
            {
                TraceError_(incidentInfo, ex, "Error while inspecting");
                iStatus.SetJobStatus(JobStatus.Error, ex);
            }
            finally
            {
                // Dispose(true) sets DisposeOnExit back to true, so the data handed over by
                // SendToLazyInspection_ is freed even on error.
                incidentInfo.Dispose(true);
            }
        }

        /// <summary>
        /// Serializes read-and-increment of the offline discovery counter across concurrent idle
        /// jobs.
        /// </summary>
        private readonly object discoveryLockObj_;
        /// <summary>
        /// Returns true once the stored counter has reached the stored maximum; below it,
        /// increments the counter and returns false. A maximum of -1 always returns false without
        /// counting.
        /// </summary>
        private bool checkAndUpdateNumberOfScannedFiles_()
        {
            lock (discoveryLockObj_)
            {
                int offlineDiscoveryScanCounter = Convert.ToInt32(policy_.GetData(DataRepositoryKeys.OfflineDiscoveryScanCounter.ToString(), false));
                int offlineDiscoveryMaxScan = Convert.ToInt32(policy_.GetData(DataRepositoryKeys.OfflineDiscoveryMaxScan.ToString(), false));
                // -1 disables the limit, so no scan is ever downgraded.
                if (offlineDiscoveryMaxScan == -1)
                    return false;
                // The counter stops growing once it reaches the maximum.
                if (offlineDiscoveryMaxScan <= offlineDiscoveryScanCounter)
                    return true;
                // E.g. max 3 and counter 1 stores 2 and returns false; the file that finds counter
                // 3 returns true.
                policy_.StoreData(DataRepositoryKeys.OfflineDiscoveryScanCounter.ToString(),
                                  Convert.ToString(offlineDiscoveryScanCounter + 1), true);
                return false;
            }
        }

        #region Scheduler Accessory methods

        /// <summary>
        /// Builds the per-priority timeout table the pool is created with, one entry per
        /// SchedulerPriority used here.
        /// </summary>
        private static IDictionary<SchedulerPriority, int> GetPriorityPoolConfig_()
        {
            IDictionary<SchedulerPriority, int> dictRet = new Dictionary<SchedulerPriority, int>();
            dictRet.Add(SchedulerPriority.Highest, HIGHEST_PRIORITY_TIMEOUT);
            dictRet.Add(SchedulerPriority.AboveNormal, ABOVE_NORMAL_PRIORITY_TIMEOUT);
            dictRet.Add(SchedulerPriority.Normal, NORMAL_PRIORITY_TIMEOUT);
            dictRet.Add(SchedulerPriority.BelowNormal, BELOW_NORMAL_PRIORITY_TIMEOUT);
            dictRet.Add(SchedulerPriority.Lowest, LOWEST_PRIORITY_TIMEOUT);
            dictRet.Add(SchedulerPriority.Idle, IDLE_PRIORITY_TIMEOUT);
            return dictRet;
        }

        /// <summary>
        /// Sums the DataSize values of child items (PIID not -1) and compares the total in bytes
        /// with the configured minimum, e.g. children of 60 and 70 give 130, which meets the
        /// default 110.
        /// </summary>
        private bool CheckMinSizeLimitForUserNotification_(AgentIncidentInfo incidentInfo)
        {
            float incidentDataSize = 0;
            for (int i = 0; i < incidentInfo.Incident.Count; i++)
            {
                // The header item is skipped, so only child item sizes count.
                if ((incidentInfo.Incident[i].PIID != -1) &&
                    incidentInfo.Incident[i].Context.Contains("DataSize"))
                {
                    string[] iidDataSizeInBytes = incidentInfo.Incident[i].Context["DataSize"];
                    if (iidDataSizeInBytes != null)
                    {
                        float childDataSize;
                        // A value that does not parse adds 0, since TryParse leaves childDataSize
                        // at 0.
                        Single.TryParse(iidDataSizeInBytes[0], out childDataSize);
                        incidentDataSize += childDataSize;
                    }
                }
            }

            // The comparison is inclusive, so an incident exactly at the limit triggers the
            // notification.
            return incidentDataSize >= minSizeForInspectionNotificationInBytes_;
        }

        #endregion
      
       /// <summary>
       /// Prefixes every trace line with the job number so the lines of concurrent jobs can be told
       /// apart.
       /// </summary>
       private void TraceInfo_(AgentIncidentInfo info, string message)
        {
            tracer_.Info(CreateJobString_(info) + message);
        }

        private void TraceInfo_(AgentIncidentInfo info, string messageFormat, params object[] args)
        {
            // overload for supporting global Tracer syntax in Inspection tracer
            tracer_.Info(CreateJobString_(info) + messageFormat, args);
        }

         private void TraceError_(AgentIncidentInfo info, Exception ex, String message)
        {
            tracer_.Error(ex, CreateJobString_(info) + message);
        }

        /// <summary>
        /// Gives e.g. "Job[42]: "; incidents not started through StartInspection_ keep the initial
        /// -1.
        /// </summary>
        private static string CreateJobString_(AgentIncidentInfo info)
        {
            return String.Format("Job[{0}]: ", info.JobCounter);
        }
        /// <summary>
        /// Status shared between the pool jobs, which set it, and the caller of Inspect, which
        /// waits on or reads it. Every change signals jobStatusEvent_; errors, termination and
        /// completion also raise InspectCompletion.
        /// </summary>
        private class InspectionStatus_ : IInspectionStatus
        {
            private Exception exception_;
            private JobStatus jobStatus_;
            /// <summary>
            /// Auto-reset, so each Set releases one WaitForNewStatus call, and Sets made before
            /// anyone waits collapse into one signal.
            /// </summary>
            private readonly AutoResetEvent jobStatusEvent_;
            private int inspectionTaskId_;
            private SecurityActions securityAction_;
            private bool isSecurityActionReady_;
            private IncidentInfo incidentInfo_;
            private readonly object lock_;
            private readonly string jobId_;
            private string dataStampTag_;

            public InspectionStatus_()
            {
                exception_ = null;
                lock_ = new object();
                jobStatus_ = JobStatus.InspectInProgress;
                jobStatusEvent_ = new AutoResetEvent(false);
                // Stays Allow until SetJobStatus reports SecurityDecisionReady.
                securityAction_ = SecurityActions.Allow; // default
                isSecurityActionReady_ = false;
                incidentInfo_ = null;
                jobId_ = Guid.NewGuid().ToString();
                dataStampTag_ = String.Empty;
            }

            /// <summary>
            /// Blocks until the next status change, then reads the status under the lock; if
            /// several changes came before the wait, only the latest status is seen.
            /// </summary>
            public JobStatus WaitForNewStatus()
            {
                // Waits with no timeout, so the caller blocks until a job or termination sets the
                // event.
                jobStatusEvent_.WaitOne();
                lock (lock_)
                {
                    return jobStatus_;
                }
            }

            /// <summary>
            /// Marks the job Terminated, wakes a waiter and raises InspectCompletion. The removal
            /// flag is not used here.
            /// </summary>
            public void TerminateInspection(bool bRemoveRecoveryFile)
            {
                // Once NewJob_ clears the incident in its finally block, this call does nothing.
                if (incidentInfo_ == null)
                    return;
                lock (lock_)
                {
                    jobStatus_ = JobStatus.Terminated;
                }
                // Signaled after the lock is released, so the woken waiter reads Terminated.
                jobStatusEvent_.Set();
                if (InspectCompletion != null)
                    InspectCompletion(this);
            }

            public event OnInspectCompletionCallback InspectCompletion;

            public int InspectionTaskId
            {
                get { return inspectionTaskId_; }
                set { inspectionTaskId_ = value; }
            }

            public Exception GetException
            {
                get { return exception_; }
            }

            public JobStatus Status
            {
                get
                {
                    lock (lock_)
                    {
                        return jobStatus_;
                    }
                }
            }

            public string JobId
            {
                get { return jobId_; }
            }

            public IncidentInfo IncidentInfo
            {
                set { incidentInfo_ = value; }
            }

            public SecurityActions SecurityAction
            {
                get { return securityAction_; }
            }

            public bool IsSecurityActionReady
            {
                get { return isSecurityActionReady_; }
            }

            public string DataStampTag
            {
                get { return dataStampTag_; }
            }

            /// <summary>
            /// Sets the status; an Error also stores the exception and raises InspectCompletion
            /// before the event is signaled.
            /// </summary>
            public void SetJobStatus(JobStatus newJobStatus, Exception e)
            {
                lock (lock_)
                {
                    jobStatus_ = newJobStatus;
                }
                // The exception is stored only for Error; other statuses keep the previous value.
                if (newJobStatus == JobStatus.Error)
                {
                    exception_ = e;
                    if (InspectCompletion != null)
                        InspectCompletion(this);
                }
                jobStatusEvent_.Set();
            }

            public void SetJobStatus(JobStatus newJobStatus, SecurityActions securityAction)
            {
                SetJobStatus(newJobStatus, securityAction, String.Empty);
            }

            /// <summary>
            /// For SecurityDecisionReady, publishes the action and tag and marks the action ready
            /// before the waiter is woken.
            /// </summary>
            public void SetJobStatus(JobStatus newJobStatus, SecurityActions securityAction, String dataStampTag)
            {
                lock (lock_)
                {
                    jobStatus_ = newJobStatus;
                }
                if (newJobStatus == JobStatus.SecurityDecisionReady)
                {
                    // BlockFileRename is reported to callers as Block, and the data stamp tag is
                    // left as it was.
                    if (securityAction == SecurityActions.BlockFileRename)
                    {
                        securityAction_ = SecurityActions.Block;
                    }
                    else
                    {
                        securityAction_ = securityAction;
                        dataStampTag_ = dataStampTag;
                    }
                    isSecurityActionReady_ = true;
                }
                jobStatusEvent_.Set();
            }

            /// <summary>
            /// Raised by the pool jobs when inspection finishes without error.
            /// </summary>
            public void OnInspectCompletionEvent()
            {
                if (InspectCompletion != null)
                    InspectCompletion(this);
            }
        }

        #region Inspections Status

        /// <summary>
        /// Returns the live list itself, so changes by callers affect TerminateAllInspections.
        /// </summary>
        public List<IInspectionStatus> ListInspectionStatus
        {
            get
            {
                return listInspectionStatus_;
            }
        }

        public partial class AgentIncidentInfo : IncidentInfo, IDisposable
        {
            /// <summary>
            /// disposeOnExit controls whether Dispose() frees the data; StartInspection_ passes
            /// true.
            /// </summary>
            public AgentIncidentInfo(IInspectionStatus inspectionStatus, List<ItemData> incident, bool disposeOnExit)
                : base(inspectionStatus, incident)
            {
                disposeOnExit_ = disposeOnExit;
            }

            /// <summary>
            /// Data iterators cleaned up by Dispose.
            /// </summary>
            private List<DataIterator> iterators_;
            public List<DataIterator> Iterators
            {
                get { return iterators_; }
                set { iterators_ = value; }
            }

            /// <summary>
            /// Raw extracted data; when null, PostInspectionIncidentTreatment_ does a full
            /// extraction instead of text only.
            /// </summary>
            private List<RawInfo> listRawInfo_;
            public List<RawInfo> ListRawInfo
            {
                get { return listRawInfo_; }
                set { listRawInfo_ = value; }
            }

            /// <summary>
            /// Gate checked by Dispose(); false leaves the data alive for the idle stage.
            /// </summary>
            private bool disposeOnExit_;
            public bool DisposeOnExit
            {
                get
                {
                    return disposeOnExit_;
                }
                set
                {
                    disposeOnExit_ = value;
                }
            }

            #region Job Counter

            /// <summary>
            /// -1 until StartInspection_ assigns a number from GetJobCounter_.
            /// </summary>
            private int jobCounter_ = -1;
            public int JobCounter
            {
                get
                {
                    return jobCounter_;
                }
                set
                {
                    jobCounter_ = value;
                }
            }

            #endregion

            private ClassificationEvaluator evaluator_;
            public ClassificationEvaluator Evaluator
            {
                get { return evaluator_; }
                set { evaluator_ = value; }
            }
            /// <summary>
            /// Merged rule per classification; LazyInspection_ evaluates each of its keys.
            /// </summary>
            private Dictionary<ClassificationRule, AgentDataSecurityRule> classificationToMergedRule_;

            public Dictionary<ClassificationRule, AgentDataSecurityRule> ClassificationToMergedRule
            {
                get { return classificationToMergedRule_; }
                set { classificationToMergedRule_ = value; }
            }

            private Dictionary<SecurityActions, List<ClassificationRule>> securityActionToClassification_; 
            public Dictionary<SecurityActions, List<ClassificationRule>> SecurityActionToClassification
            {
                get { return securityActionToClassification_; }
                set { securityActionToClassification_ = value; }
            }
            
            private Event tempEventData_ = new Event();
            public Event EventData
            {
                get { return tempEventData_; }
                set { tempEventData_ = value; }   
            }

            private List<ClassificationRule.Metadata> evaluatedClassificationRulesMetadata_ = new List<ClassificationRule.Metadata>();
            public List<ClassificationRule.Metadata> EvaluatedClassificationRulesMetadata
            {
                get { return evaluatedClassificationRulesMetadata_; }
                set { evaluatedClassificationRulesMetadata_ = value; }
            }
            
            /// <summary>
            /// Read from the first item's context; null when the key is missing.
            /// </summary>
            public String[] ApplicationGroups
            {
               get { 
                        Context context = Incident[0].Context;
                        if(!context.Contains("ApplicationGroupId"))
                            return null;
                        return context["ApplicationGroupId"];
                    }
            }

            /// <summary>
            /// With force true, frees the data even after the idle handoff cleared DisposeOnExit;
            /// with false, it frees only if DisposeOnExit is still set.
            /// </summary>
            public void Dispose(bool force)
            {
                if (force)
                    DisposeOnExit = true;
                Dispose();
            }

            /// <summary>
            /// Cleans every iterator and raw info, ignoring errors from any single one, so one
            /// failure does not stop the rest.
            /// </summary>
            public void Dispose()
            {
                // Does nothing while the data belongs to the idle stage.
                if (!DisposeOnExit)
                    return;

                if(Iterators != null)
                {
                    foreach (DataIterator iterator in Iterators)
                    {
                        if (iterator != null)
                        {
                            try
                            {
                                iterator.CleanData();
                            }
                            catch
                            { }
                        }
                    }
                    // Clearing and nulling the lists makes a second Dispose find nothing to clean.
                    Iterators.Clear();
                    Iterators = null;
                }

                if (ListRawInfo != null)
                {
                    foreach (RawInfo rawInfo in ListRawInfo)
                    {
                        if (rawInfo != null)
                        {
                            try
                            {
                                rawInfo.Dispose();
                            }
                            catch
                            {
                            }
                        }
                    }
                    ListRawInfo.Clear();
                    // Nulled so a later PostInspectionIncidentTreatment_ would see no raw info.
                    ListRawInfo = null;
                }
            }
        }

        #endregion
    
        private readonly SendLogDelegate sendLogCallBack_;
        private readonly UserMessageDelegate userMessageCallBack_;

        private object objSyncRoot_;

        /// <summary>
        /// Read by NewJob_ at the start of each job, so a change affects only jobs that reach that
        /// check afterwards.
        /// </summary>
        private bool suspended_;
        private readonly IConfiguration serviceConfig_;
        /// <summary>
        /// Loaded from configuration; Unknown turns off the non-spooling printer shortcut in
        /// PreParsingTreatment_.
        /// </summary>
        private SecurityActions nonSpoolingNetworkPrinterSecurityAction_;

        /// <summary>
        /// While suspended, new jobs allow every incident and skip rule evaluation.
        /// </summary>
        internal void Suspend()
        {
            suspended_ = true;
        }

        internal void ResumeProtection()
        {
            suspended_ = false;
        }

        /// <summary>
        /// Terminates every listed status first, then stops the pool and the text extractor.
        /// </summary>
        public void TerminateAllInspections()
        {
            foreach (IInspectionStatus iStatus in ListInspectionStatus)
            {
                TerminateInspection(iStatus, true);
            }

            // Stopped after the per-item termination, so the work item ids are still valid when
            // each is cancelled.
            threadPool_.Stop();
            textExtractor_.Stop();
        }

        /// <summary>
        /// Cancels the pool work item by the id recorded through SetId, then marks the status
        /// terminated.
        /// </summary>
        public void TerminateInspection(IInspectionStatus status, bool removeRecoveryFile)
        {
            threadPool_.TerminateWorkItem(status.InspectionTaskId);
            status.TerminateInspection(removeRecoveryFile);
        }

        /// <summary>
        /// Starts an asynchronous inspection and returns its status at once; callers watch it with
        /// WaitForNewStatus or InspectCompletion. The channel context argument is not used.
        /// </summary>
        public IInspectionStatus Inspect(Context channelContex, List<ItemData> incident)
        {
            if (incident == null)
                throw new NullReferenceException("incident list is null or empty");

            InspectionStatus_ iStatus = (InspectionStatus_)StartInspection_(incident);
            return iStatus;
        }

        /// <summary>
        /// Write-only; it may stay unset, since PreParsingTreatment_ checks it for null.
        /// </summary>
        public AdminMessageManager AdminMessageManager
        {
            set
            {
                adminMessageManager_ = value;
            }
        }

        /// <summary>
        /// Reloads the text size limit, notification threshold and non-spooling printer action;
        /// called once from the constructor and on each configuration change.
        /// </summary>
        private void OnConfigurationChange_()
        {
            try
            {
                // The setting is in kilobytes, e.g. "256" gives 262144 bytes.
                maxTextSizeToExtractInBytes_ = Int32.Parse((string)serviceConfig_[SettingsPolicyProperties.ContentInspectionBuiltInProperties.MaximumTextLengthInKB.ToString()]) * 1024;
                // A configured value is in kilobytes and multiplied by 1024; without the setting
                // the default is used as bytes.
                minSizeForInspectionNotificationInBytes_ = serviceConfig_.HasItem(SettingsPolicyProperties.ContentInspectionBuiltInProperties.MinSizeForInspectionNotification.ToString()) ?
                                                           Convert.ToInt64(serviceConfig_[SettingsPolicyProperties.ContentInspectionBuiltInProperties.MinSizeForInspectionNotification.ToString()]) * 1024 :
                                                           DEFAULT_MIN_INSPECTION_NOTIFICATION_SIZE;
                // The setting must name a SecurityActions member, or Enum.Parse throws into the
                // catch below.
                nonSpoolingNetworkPrinterSecurityAction_ = (SecurityActions) Enum.Parse(typeof (SecurityActions),
                    serviceConfig_[SettingsPolicyProperties.NetworkPrintersProperties.NonSpoolingNetworkPrinterDefaultAction.ToString()].ToString());

            }

            catch (Exception ex)
            {
                // Any failure is traced only; fields assigned before the failing setting keep
                // their new values and the rest keep their old ones.
                tracer_.Error(ex, "Error updating Data Inspector configuration");
            }
        }
    }
}
