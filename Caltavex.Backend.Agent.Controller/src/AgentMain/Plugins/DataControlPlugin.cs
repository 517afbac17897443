/*
 * Receives inspection, authentication and application messages from callers as XML strings, turns
 * each into a Context plus an item list, and hands the result to the data inspector, the
 * application manager or the event dispatcher. The parser first builds raw item bags from the
 * message. An ordered chain of channel preprocessors then converts those bags into the items
 * passed to the inspector. Each inspection's status object is stored in a table keyed by its job
 * id, guarded by lock_Object, so that later polls, blocking waits and stop requests can find it by
 * id. Final outcomes remove entries, and a timer purges idle non-active ones. Init creates the
 * table and the preprocessor chain, so it has to run before any entry point is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Caltavex.Versions;
using AgentType = Caltavex.Common.Domain.AgentTypes;

using Caltavex.Utils;
using Caltavex.Utils.Plugins;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;


using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Events;

using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Connector;
using Caltavex.Backend.Agent.Controller.DataInspection;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors;


namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
	/// <summary>
	/// Public methods marked ExecutableAttribute are the entry points; each takes a string and
	/// returns an int or string code instead of throwing.
	/// </summary>
	public class DataControlPlugin : BasePlugin, System.IDisposable, Caltavex.Common.DataInspector.IInspectionPlugin
	{
		/// <summary>
		/// Negative values mean lookup failure or error, 0 means still running, and the implicit
		/// numbering after it gives Allow = 1, Block = 2, Encrypt = 3; callers receive these as
		/// plain ints.
		/// </summary>
		public enum InspectionReturnValues
		{
			InspectionError = -2,
			InspectionUidDoesntExist = -1,
			InspectionInProgress = 0,
			Allow,
			Block,
			Encrypt
		};

        /// <summary>
        /// Names of the element and attributes written by CreateDecisionWithDataStampXML_: a
        /// decision element carrying result and dataStamp attributes.
        /// </summary>
        private class DecisionXmlTags
        {
            public const string DecisionTag = "decision";
            public const string ResultTag = "result";
            public const string DataStampTag = "dataStamp";
        }

        /// <summary>
        /// Pairs an inspection status with the time it was last touched, which CleanStatusTable_
        /// compares against the lifetime constant; the access time has its own lock because the
        /// timer thread reads it while request threads write it.
        /// </summary>
        public class InspectionStatusHolder
        {
            private IInspectionStatus inspectionStatus_;
            private DateTime lastAccessTime_;
            private object lock_ = null;

            public InspectionStatusHolder(IInspectionStatus status)
            {
                inspectionStatus_ = status;
                // Starting the clock at creation makes a new entry count as freshly used, so the
                // cleaner cannot drop it before the caller first asks about it.
                lastAccessTime_ = DateTime.Now;
                lock_ = new object();
            }

            public IInspectionStatus InspectionStatus
            {
                get
                {
                    return inspectionStatus_;
                }
                set
                {
                    inspectionStatus_ = value;
                }
            }

            public DateTime LastAccessTime
            {
                get
                {
                    DateTime result;
                    lock(lock_)
                    {
                        result = lastAccessTime_;
                    }
                    return result;
                }
                set
                {
                    lock(lock_)
                    {
                        lastAccessTime_ = value;
                    }
                }
            }
        }

        public enum ChannelId
		{
			UntrustedAppRead = 0x1,
			Drop = 0x2,
			Paste = 0x3,
			Mail = 0x4,
			HTTP = 0x5,
			Network = 0x6,
			ExternalSotrage = 0x7,
            NetworkDrive = 0x8
		};

		/// <summary>
		/// Returned by StopInspection on success; it shares the value 0 with InspectionInProgress,
		/// so its meaning depends on which method returned it.
		/// </summary>
		private const int RETURN_VALUE_INSPECTION_STOP_SUCESS = 0;
        /// <summary>
        /// An idle entry is only removed on a cleanup pass, so with passes every half hour it can
        /// outlive this limit: last touched at 0:00, it is about 60 minutes old at the 1:00 pass
        /// (not strictly over), and it is removed at the 1:30 pass.
        /// </summary>
        private const int INSPECION_STATUS_LIFETIME_MILLISECONDS = 3600000; // one hour
        private const int INSPECION_STATUS_CLEAN_INTERVAL_MILLISECONDS = 1800000; //each half an hour
        
        private Caltavex.Backend.Agent.Controller.DataInspection.DataInspector dataInspector_;
        private Caltavex.Backend.Agent.Controller.Policy.DataCentricRepositoryUtilizer policyRepos_;

        /// <summary>
        /// Guards inspectionProcessesTable_; every add, lookup, removal and cleanup scan takes it,
        /// while waits on a status happen outside it.
        /// </summary>
        private object lock_Object = null;

        private IRawBytesRepository repos_;

        /// <summary>
        /// Maps an inspection job id to its holder; created in Init, not in the constructor.
        /// </summary>
        private IDictionary<string, InspectionStatusHolder> inspectionProcessesTable_;
        private System.Threading.Timer inspectionStatusCleanTimer_;

        private ApplicationManager applicationManager_;

        private IConfiguration serviceConfig_;
        private IList<IncidentPreProcessor> preProcessorsList_;
        private Tracer tracer_;
        private EventDispatcher dispatcher_;
        /// <summary>
        /// Becomes true on the first StartDeviceAuthentication so the mobile event header is set up
        /// only once.
        /// </summary>
        private bool handleUAGOnly_;

        /// <summary>
        /// Integer values returned by GetExecutionMode: Unspecified = -1, PassThrough = 0, Monitor
        /// = 1, Normal = 2.
        /// </summary>
        public enum ExecutionModes
        {
            Unspecified = -1,
            PassThrough,
            Monitor,
            Normal
        };

		public DataControlPlugin(
            Caltavex.Backend.Agent.Controller.DataInspection.DataInspector inspector,
            Caltavex.Backend.Agent.Controller.Policy.DataCentricRepositoryUtilizer policyRep,
            ApplicationManager applcationManager,
            Tracer tracer,
            IRawBytesRepository repos,
            IConfiguration serviceConfig,
            EventDispatcher dispatcher)
            : base("DataControlPlugin", tracer)
        {
            // Trace output from this plugin is labelled with its runtime type name.
            tracer_ = tracer.Clone(this.GetType().Name);
			dataInspector_ = inspector;
			policyRepos_ = policyRep;
            dispatcher_ = dispatcher;
            lock_Object  = new object();
            repos_ = repos;
            handleUAGOnly_ = false;

            // The timer runs from construction onward: the first cleanup fires after half an hour
            // and then repeats every half hour on a thread-pool thread.
            inspectionStatusCleanTimer_ = new System.Threading.Timer(
                new System.Threading.TimerCallback(CleanStatusTable_),
                null,
                INSPECION_STATUS_CLEAN_INTERVAL_MILLISECONDS,
                INSPECION_STATUS_CLEAN_INTERVAL_MILLISECONDS);

            applicationManager_ = applcationManager;
            serviceConfig_ = serviceConfig;
		}

        ~DataControlPlugin()
        {
            //need to lock this in case another thread calls StartInspectData() when the plugin
            //is being unloaded and the plugin destructor is called
            lock(lock_Object)
            {
                inspectionProcessesTable_.Clear();
            }            
            inspectionStatusCleanTimer_.Dispose();
        }

		public void Dispose()
		{
            //need to lock this in case another thread calls StartInspectData() when the plugin
            //is being unloaded and the plugin destructor is called
            lock (lock_Object)
            {
                inspectionProcessesTable_.Clear();
            }
            inspectionStatusCleanTimer_.Dispose();
            // Explicit disposal has already cleared the table and stopped the timer, so the
            // finalizer is not needed afterwards.
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Builds the preprocessor chain and the status table that every later entry point depends
		/// on.
		/// </summary>
		public override void Init()
		{
            InitPreprocessors_();
            tracer_.Info("Initialized");
            inspectionProcessesTable_ = new System.Collections.Generic.Dictionary<string, InspectionStatusHolder>();
		}

        /// <summary>
        /// Returns the new inspection's job id; the result is an empty string if the message cannot
        /// be parsed and null if the inspector itself throws. In debug mode the message is also
        /// traced and written out, and failures there are only traced so that they never stop the
        /// inspection.
        /// </summary>
        [ExecutableAttribute]
        public string StartInspectDataText(string dataInfo)
        {
            if (AgentUtils.IsDebugSDPAgentSet())
            {
                tracer_.Info("StartInspectDataText called with " + dataInfo);
                try
                {
                    IncidentDataWriter incidentWriter = new IncidentDataWriter(dataInfo, tracer_);
                    incidentWriter.Process();
                }
                catch (Exception e)
                {
                    tracer_.Debug(e);
                }
            }

            // The context starts with the active user from the service configuration; parsing and
            // preprocessing then add the message-specific data to it.
            Context context = GetCommonBaseContext_();
            List<ItemData> incidentItemsList = null;
            try
            {
                incidentItemsList = CreateIncidentItemsByChannel_(context, dataInfo);
            }
            catch (Exception exp)
            {
                tracer_.Error(exp, "Failed to parse input from plugin");
                return string.Empty;
            }

            return StartInspection_(context, incidentItemsList);
        }

        /// <summary>
        /// Blocks until the inspection reports a new state and returns that state as an
        /// InspectionReturnValues integer. The holder is taken under the lock but waited on outside
        /// it, so other requests are not held up during the wait.
        /// </summary>
        [ExecutableAttribute]
        public int WaitForInspectionDecision(string inspectionUid)
        {   
            InspectionStatusHolder inspectionStatusHolder = null;
            lock(lock_Object)
            {
                if(!inspectionProcessesTable_.ContainsKey(inspectionUid))
                {
                    return (int)DataControlPlugin.InspectionReturnValues.InspectionUidDoesntExist;
                }

                inspectionStatusHolder = inspectionProcessesTable_[inspectionUid];
            }

            JobStatus status = inspectionStatusHolder.InspectionStatus.WaitForNewStatus();
            
            //due to a bug int .NET 2.0 - WaitForSingleObject doesn't always wakes up
            //after sufficient time - this is a workaround to still let the inspector return a result
            if(status == JobStatus.InProgress)
            {
                status = inspectionStatusHolder.InspectionStatus.WaitForNewStatus();
            }
            
            switch (status)
            {
                // The entry is kept, with a fresh access time, so later calls with the same id
                // still find it; the cleaner never removes entries in this state.
                case JobStatus.SecurityActionMade:
                    inspectionStatusHolder.LastAccessTime = DateTime.Now;
                    return (int)(SecurityActionToInspectionReturnValue(
                        inspectionStatusHolder.InspectionStatus.SecurityAction));

                // Paused is treated as final: the entry is dropped, but the decision recorded on
                // the status is still returned.
                case JobStatus.Paused:

                    lock (lock_Object)
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                    return (int)(SecurityActionToInspectionReturnValue(
                        inspectionStatusHolder.InspectionStatus.SecurityAction));
                    
                // Errors, a status still running after the second wait, and any other state all
                // drop the entry, so a later call with this id gets InspectionUidDoesntExist.
                case JobStatus.Error:
                case JobStatus.InProgress:
                default:
                    lock (lock_Object)
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                    return (int)DataControlPlugin.InspectionReturnValues.InspectionError;
            }
        }

        /// <summary>
        /// Same wait and table handling as WaitForInspectionDecision, but the answer is an XML
        /// decision element. For example, a Block decision yields result "2" with the status's data
        /// stamp, and an unknown id yields result "-1" with an empty stamp.
        /// </summary>
        [ExecutableAttribute]
        public string WaitForInspectionDecisionAndDataStamp(string inspectionUid)
        {
            InspectionStatusHolder inspectionStatusHolder = null;
            lock (lock_Object)
            {
                if (!inspectionProcessesTable_.ContainsKey(inspectionUid))
                {
                    return CreateDecisionWithDataStampXML_(DataControlPlugin.InspectionReturnValues.InspectionUidDoesntExist, string.Empty);
                }

                inspectionStatusHolder = inspectionProcessesTable_[inspectionUid];
            }

            JobStatus status = inspectionStatusHolder.InspectionStatus.WaitForNewStatus();

            //due to a bug int .NET 2.0 - WaitForSingleObject doesn't always wakes up
            //after sufficient time - this is a workaround to still let the inspector return a result
            if (status == JobStatus.InProgress)
            {
                status = inspectionStatusHolder.InspectionStatus.WaitForNewStatus();
            }

            switch (status)
            {
                case JobStatus.SecurityActionMade:
                    inspectionStatusHolder.LastAccessTime = DateTime.Now;
                    return CreateDecisionWithDataStampXML_(SecurityActionToInspectionReturnValue(
                        inspectionStatusHolder.InspectionStatus.SecurityAction), 
                        inspectionStatusHolder.InspectionStatus.DataStampTag);
                case JobStatus.Paused:
                    lock (lock_Object)
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                    return CreateDecisionWithDataStampXML_(SecurityActionToInspectionReturnValue(
                        inspectionStatusHolder.InspectionStatus.SecurityAction),
                        inspectionStatusHolder.InspectionStatus.DataStampTag);
                case JobStatus.Error:
                case JobStatus.InProgress:
                default:
                    lock (lock_Object)
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                    return CreateDecisionWithDataStampXML_(DataControlPlugin.InspectionReturnValues.InspectionError, string.Empty);
            }
        }

        /// <summary>
        /// The three accept-style actions map to Allow, the three deny-style actions map to Block,
        /// Encrypt maps to Encrypt, and every other action maps to InspectionError.
        /// </summary>
        public static InspectionReturnValues SecurityActionToInspectionReturnValue(SecurityActions action)
        {
            if(action == SecurityActions.Allow ||
                action == SecurityActions.ModifyAccept ||
                action == SecurityActions.ModifyFileAccept)
            {
                return DataControlPlugin.InspectionReturnValues.Allow;
            }
            else if(action == SecurityActions.Deny ||
                action == SecurityActions.ModifyDeny ||
                action == SecurityActions.ModifyFileDeny)
            {
                return DataControlPlugin.InspectionReturnValues.Block;
            }
            else if (action == SecurityActions.Encrypt)
            {
                return DataControlPlugin.InspectionReturnValues.Encrypt;
            }

            return DataControlPlugin.InspectionReturnValues.InspectionError;
        }

        /// <summary>
        /// Non-blocking poll: reads the current state once and never waits.
        /// </summary>
        [ExecutableAttribute]
        public int GetInspectionStatus(string inspectionUid)
        {
            InspectionStatusHolder inspectionStatusHolder = null;
            lock(lock_Object)
            {
                if(! inspectionProcessesTable_.ContainsKey(inspectionUid))
                {
                    return (int)DataControlPlugin.InspectionReturnValues.InspectionUidDoesntExist;
                }

                inspectionStatusHolder = inspectionProcessesTable_[inspectionUid];
            }

            // Error and cancel states end the inspection, so the entry is dropped; a running
            // inspection only refreshes its access time.
            switch(inspectionStatusHolder.InspectionStatus.Status)
            {
                case JobStatus.Error:
                case JobStatus.CancelPending:
                case JobStatus.Canceled:
                    lock(lock_Object)
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                    return (int)DataControlPlugin.InspectionReturnValues.InspectionError;

                case JobStatus.InProgress:
                    inspectionStatusHolder.LastAccessTime = DateTime.Now;
                    return (int)DataControlPlugin.InspectionReturnValues.InspectionInProgress;

                // The entry is removed but the method falls through to the mapping below, so the
                // final decision is still reported once; a later poll then gets
                // InspectionUidDoesntExist.
                case JobStatus.Paused:
                    lock (lock_Object)
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                    break;
                default:
                    inspectionStatusHolder.LastAccessTime = DateTime.Now;
                    break;
            }
            // Until the security action is ready, any non-error state, including Paused, is
            // reported as still in progress.
            if(inspectionStatusHolder.InspectionStatus.IsSecurityActionReady == false)
            {
                return (int)DataControlPlugin.InspectionReturnValues.InspectionInProgress;
            }
            // Same action-to-result mapping as SecurityActionToInspectionReturnValue, written out
            // inline.
            if (inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.Allow ||
                inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.ModifyAccept ||
                inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.ModifyFileAccept)
            {
                return (int)DataControlPlugin.InspectionReturnValues.Allow;
            }
            else if (inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.Deny ||
                inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.ModifyDeny ||
                inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.ModifyFileDeny)
            {
                return (int)DataControlPlugin.InspectionReturnValues.Block;
            }
            else if (inspectionStatusHolder.InspectionStatus.SecurityAction == SecurityActions.Encrypt)
            {
                return (int)DataControlPlugin.InspectionReturnValues.Encrypt;
            }

            return (int)DataControlPlugin.InspectionReturnValues.InspectionError;
        }

        /// <summary>
        /// Blocks until the inspection reaches Paused, Error, CancelPending or Canceled, then
        /// removes its entry. It returns 0 in every case, including an unknown id.
        /// </summary>
        [ExecutableAttribute]
        public int WaitForInspectionCompletion(string inspectionUid)
        {
            IInspectionStatus status = null;
            lock(lock_Object)
            {
                if(!inspectionProcessesTable_.ContainsKey(inspectionUid))
                {
                    return 0;
                }

                status = inspectionProcessesTable_[inspectionUid].InspectionStatus;
            }

            // The status is checked again after each wake-up, because WaitForNewStatus can also
            // return on intermediate states such as SecurityActionMade.
            while (status.Status != JobStatus.Paused &&
                status.Status != JobStatus.Error &&
                status.Status != JobStatus.CancelPending &&
                status.Status != JobStatus.Canceled)
            {
                status.WaitForNewStatus();
            }

            if (status.Status == JobStatus.Paused ||
                status.Status == JobStatus.Error ||
                status.Status == JobStatus.CancelPending ||
                status.Status == JobStatus.Canceled)
            {
                lock(lock_Object)
                {
                    inspectionProcessesTable_.Remove(inspectionUid);
                }
            }
            else
            {
                lock (lock_Object)
                {
                    (inspectionProcessesTable_[inspectionUid]).LastAccessTime = DateTime.Now;
                }
            }            
            
            return 0;
        }


        /// <summary>
        /// Parses only the context from the message and returns the application manager's
        /// configuration for it; any exception is traced and produces an empty string.
        /// </summary>
        [ExecutableAttribute]
        public string StartAppMgrIdentifyChannels(string message)
        {
            try
            {
                if (AgentUtils.IsDebugSDPAgentSet())
                {
                    tracer_.Info("StartAppMgrIdentifyChannels called with " + message);
                }
                return applicationManager_.GetApplicationConfiguration(IncidentXmlParser.ParseContext(message));
            }
            catch (Exception exp)
            {
                tracer_.Error(exp, "Failed to parse input from plugin");
                return string.Empty;
            }
        }

        /// <summary>
        /// Passes the parsed context to the application manager; it always returns 0, and
        /// exceptions are only traced.
        /// </summary>
        [ExecutableAttribute]
        public int ProcessExit(string message)
        {
            try
            {
                if (AgentUtils.IsDebugSDPAgentSet())
                {
                    tracer_.Info("ProcessExit called with " + message);
                }
                applicationManager_.HandleProcessExit(IncidentXmlParser.ParseContext(message));
            }
            catch (Exception exp)
            {
                tracer_.Error(exp);
            }
            return 0;
        }

        /// <summary>
        /// The item list built here is discarded. Only initContext, which the parser and
        /// preprocessors receive, is passed on to the application manager. It always returns 0.
        /// </summary>
        [ExecutableAttribute]
        public int HandleAppLaunchFileAccess(string message)
        {
            try
            {
                if (AgentUtils.IsDebugSDPAgentSet())
                {
                    tracer_.Info("HandleAppLaunchFileAccess called with " + message);
                }
                Context initContext = GetCommonBaseContext_();
                CreateIncidentItemsByChannel_(initContext, message);
                applicationManager_.HandleAppLaunchFileAccess(initContext);
            }
            catch (Exception exp)
            {
                tracer_.Error(exp);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 on success, -1 for an unknown id and -2 if termination throws. The table entry
        /// is removed in the finally block whether or not termination succeeded.
        /// </summary>
        [ExecutableAttribute]
        public int StopInspection(string inspectionUid)
        {
            IInspectionStatus inspectStatus = null;
            lock (lock_Object)
            {
                if (!inspectionProcessesTable_.ContainsKey(inspectionUid))
                {
                    return (int)DataControlPlugin.InspectionReturnValues.InspectionUidDoesntExist;
                }
                inspectStatus = inspectionProcessesTable_[inspectionUid].InspectionStatus;
            }
            try
            {
                dataInspector_.TerminateInspection(inspectStatus, true);
            }
            catch(Exception e)
            {
                tracer_.Error(e);
                return (int)DataControlPlugin.InspectionReturnValues.InspectionError;
            }
            finally
            {
                lock(lock_Object)
                {
                    // The entry may already be gone, removed by the cleaner or by another request,
                    // between the first lookup and this point.
                    if (inspectionProcessesTable_.ContainsKey(inspectionUid))
                    {
                        inspectionProcessesTable_.Remove(inspectionUid);
                    }
                }
            }

            return DataControlPlugin.RETURN_VALUE_INSPECTION_STOP_SUCESS;
        }

        /// <summary>
        /// Not allowed by policy gives Normal (2), allowed with monitoring gives Monitor (1), and
        /// allowed without monitoring gives PassThrough (0).
        /// </summary>
        [ExecutableAttribute]
        public int GetExecutionMode(string channel)
        {
            // Enum.Parse is case-sensitive and throws for names that are not in Channels; that
            // exception is not caught here.
            Channels channelId = (Channels)(Enum.Parse(typeof(Channels), channel));
            ExecutionModes mode = ExecutionModes.Normal;

            bool allowedByPolicy = policyRepos_.ChannelAllowed(channelId, null);
            bool monitorByPolicy = policyRepos_.ChannelRequiresMonitoring(channelId);

            if (allowedByPolicy)
            {
                mode = monitorByPolicy ? ExecutionModes.Monitor :
                       ExecutionModes.PassThrough;
            }

            return (int)mode;
        }

        /// <summary>
        /// Returns Allow (1) once the authentication event has been dispatched, and InspectionError
        /// (-2) if parsing or dispatch fails. Nothing is added to the inspection table.
        /// </summary>
        [ExecutableAttribute]
        public int StartDeviceAuthentication(string authenticationMessage)
        {
            if (AgentUtils.IsDebugSDPAgentSet())
            {
                tracer_.Info("StartDeviceAuthentication called with " + authenticationMessage);
                try
                {
                    IncidentDataWriter incidentWriter = new IncidentDataWriter(authenticationMessage, tracer_);
                    incidentWriter.Process();
                }
                catch (Exception e)
                {
                    tracer_.Debug(e);
                }
            }

            // Only the first call switches the plugin to handleUAGOnly_ and installs the mobile
            // event header; later calls skip both steps.
            if(handleUAGOnly_ == false)
            {
                handleUAGOnly_ = true;
                SetEventHeaderToMobile_();
            }

            Context context = GetCommonBaseContext_();
            
            try
            {
                // The returned items are discarded; what matters is the data parsing adds to
                // context, which the event is built from.
                CreateIncidentItemsByChannel_(context, authenticationMessage);
            }
            catch (Exception exp)
            {
                tracer_.Error(exp, "Failed to parse input from plugin");
                return (int)InspectionReturnValues.InspectionError;
            }

            return StartAuthentication_(context);
        }
        
        /// <summary>
        /// Registration order is execution order: each preprocessor runs over every message,
        /// receiving the same context, the same input bags and the shared output list.
        /// </summary>
        private void InitPreprocessors_()
        {
            preProcessorsList_ = new List<IncidentPreProcessor>();

            preProcessorsList_.Add(new DefaultlChannelPreProcessor());
            preProcessorsList_.Add(new LocalPrinterChannelPreProcessor(repos_));
            preProcessorsList_.Add(new ApplicationGroupsChannelPreProcessor());
            preProcessorsList_.Add(new DiscoveryChannelPreProcessor());
            preProcessorsList_.Add(new WebChannelPreProcessor());
            preProcessorsList_.Add(new EmailChannelPreProcessor(repos_));
            preProcessorsList_.Add(new ExternalStorageChannelPreProcessor());
            preProcessorsList_.Add(new WifiChannelPreProcessor());
            preProcessorsList_.Add(new WPDChannelPreProcessor(repos_));
            preProcessorsList_.Add(new NetworkSharesChannelPreProcessor(repos_));
            preProcessorsList_.Add(new FTPChannelPreProcessor(repos_));
        }

        /// <summary>
        /// Returns null, and adds nothing to the table, when the inspector throws. Otherwise the
        /// status is registered before its id is returned, so the caller's follow-up calls can find
        /// it.
        /// </summary>
        private string StartInspection_(Context channelContext, List<ItemData> incidentItems)
        {
            IInspectionStatus inspectionStatus = null;
            try
            {
                inspectionStatus = dataInspector_.Inspect(channelContext, incidentItems);
            }
            catch (Exception e)
            {
                tracer_.Error(e);
                return null;
            }
            
            AddInspectionStatusToTable_(inspectionStatus);

            return inspectionStatus.JobId;
        }

        /// <summary>
        /// Allow here only means the event was dispatched, not that the device was authenticated.
        /// </summary>
        private int StartAuthentication_(Context initialContext)
        {
            try
            {
                Event authenticationEvent = CreateAuthenticationEvent_(initialContext);
                dispatcher_.Dispatch(authenticationEvent);
                return (int)InspectionReturnValues.Allow;

            }
            catch (Exception e)
            {
                tracer_.Error(e);
                return (int)InspectionReturnValues.InspectionError;
            }
        }

        /// <summary>
        /// Expects the parsed message to have supplied DeviceType, DeviceId and
        /// AuthenticationMethod, and uses the first value of each.
        /// </summary>
        private Event CreateAuthenticationEvent_(Context initialContext)
        {
            Event authenticationEvent = new Event(Event.Ids.Authentication);

            authenticationEvent.Scope = Event.Scopes.Mobile;
            authenticationEvent.User = GetUserName_(initialContext);
            authenticationEvent[Event.Attributes.MobileDeviceType] = initialContext["DeviceType"][0];
            authenticationEvent[Event.Attributes.MobileDeviceId] = initialContext["DeviceId"][0];
            authenticationEvent[Event.Attributes.MobileDeviceAuthenticationMethod] = initialContext["AuthenticationMethod"][0];

            return authenticationEvent;
        }

        /// <summary>
        /// When Domain is present and non-empty, the user and domain are combined through
        /// WinEnvUtils.GetFullUserName; otherwise the plain User value is used.
        /// </summary>
        private string GetUserName_(Context initialContext)
        {
            string user;
            if (initialContext.Contains("Domain") && !string.IsNullOrEmpty(initialContext["Domain"][0]))
            {
                user = WinEnvUtils.GetFullUserName(initialContext["User"][0], initialContext["Domain"][0]);
            }
            else
            {
                user = initialContext["User"][0];
            }

            return user;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the job id is already present, and that
        /// exception leaves StartInspection_ uncaught.
        /// </summary>
        private void AddInspectionStatusToTable_(IInspectionStatus inspectionStatus)
        {
            lock(lock_Object)
            {
                inspectionProcessesTable_.Add(inspectionStatus.JobId, new InspectionStatusHolder(inspectionStatus));
            }
        }

        /// <summary>
        /// Two stages: the parser turns the message into raw item bags, with access to the raw
        /// bytes repository, and the preprocessor chain turns those bags into inspection items.
        /// </summary>
        private List<ItemData> CreateIncidentItemsByChannel_(Context initialContext, string dataInfo)
        {
            List<DataItemBag> incidentDataItemsList = IncidentXmlParser.ParseMessage(dataInfo, initialContext, repos_);
            return PreProcessIncidentItemsByChannel_(initialContext, incidentDataItemsList);
        }

        private List<ItemData> PreProcessIncidentItemsByChannel_(Context initialContext, List<DataItemBag> initialItemsList)
        {
            // The output list starts empty, with capacity for one item per input bag; the
            // preprocessors append to it in turn.
            List<ItemData> incidentItemsList = new List<ItemData>(initialItemsList.Count);
        
            // Each IncidentPreProcessor is cast to BaseChannelPreProcessor by the foreach, so an
            // element of any other type would throw InvalidCastException.
            foreach (BaseChannelPreProcessor preProcessor in preProcessorsList_)
            {
                preProcessor.Process(initialContext, initialItemsList, incidentItemsList);
            }

            return incidentItemsList;
        }

        /// <summary>
        /// If the configuration has neither UserName nor UserId, the returned context is empty.
        /// </summary>
        private Context GetCommonBaseContext_()
        {
            Context initialContext = new Context();

            if (serviceConfig_.HasItem("UserName"))
            {
                initialContext.AddInfo("ActiveUser", Convert.ToString(serviceConfig_["UserName"]), true);
            }
            if (serviceConfig_.HasItem("UserId"))
            {
                initialContext.AddInfo("ActiveUserId", Convert.ToString(serviceConfig_["UserId"]), true);
            }

            return initialContext;
        }



        /// <summary>
        /// Timer callback. Keys are collected first and removed afterwards, because removing from a
        /// Dictionary while enumerating it throws InvalidOperationException. Entries that are
        /// running or have a security action made are kept regardless of age.
        /// </summary>
        private void CleanStatusTable_(object o)
        {
            lock(lock_Object)
            {
                List<string> expired = new List<string>();
                foreach (KeyValuePair<string, InspectionStatusHolder> pair in inspectionProcessesTable_)
                {
                    if ((pair.Value.InspectionStatus.Status != JobStatus.InProgress)
                        && (pair.Value.InspectionStatus.Status != JobStatus.SecurityActionMade)
                        && (DateTime.Now.Subtract(pair.Value.LastAccessTime).TotalMilliseconds > INSPECION_STATUS_LIFETIME_MILLISECONDS))
                    {
                        expired.Add(pair.Key);
                    }
                }

                foreach (string uid in expired)
                {
                    inspectionProcessesTable_.Remove(uid);
                }
            }
        }

        private string CreateDecisionWithDataStampXML_(InspectionReturnValues inspectionDecision,string DataStampTag) 
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement documentElement = xmlDocument.CreateElement(DecisionXmlTags.DecisionTag);
            // The result attribute holds the enum's integer value, for example "3" for Encrypt.
            Caltavex.Utils.Xml.XmlUtils.SetAttributeValue(documentElement, DecisionXmlTags.ResultTag, ((int)inspectionDecision).ToString(),false);
            Caltavex.Utils.Xml.XmlUtils.SetAttributeValue(documentElement, DecisionXmlTags.DataStampTag, DataStampTag, false);
            return Caltavex.Utils.Xml.XmlUtils.ToString(documentElement,false);
        }

        /// <summary>
        /// Sets the event header info with the necessary info for sending events to server,
        /// but since we didn't connect to the server we need to set this ourselves
        /// </summary>
        private void SetEventHeaderToMobile_()
        {
            // ComputerName serves as both client host and client id. OSName and OSServicePack are
            // unboxed with (int), so the configuration must hold them as ints, or an
            // InvalidCastException results. The header passed to the dispatcher applies to the
            // events it sends afterwards.
            string server = (string)serviceConfig_["ComputerName"];
            System.Collections.IDictionary eventHeader = new System.Collections.Hashtable();
            eventHeader[Event.Attributes.HeaderClientHost] = server;
            eventHeader[Event.Attributes.HeaderClientId] = server;                        
            eventHeader[Event.Attributes.HeaderAgentType] = (int)AgentType.Mobile;
            eventHeader[Event.Attributes.HeaderClientVersion] = serviceConfig_["AgentVersionMajorMinor"];
            eventHeader[Event.Attributes.HeaderClientBuildNumber] = serviceConfig_["AgentVersionBuild"];
            eventHeader[Event.Attributes.HeaderOSName] = (int)serviceConfig_["OSName"];
            eventHeader[Event.Attributes.HeaderOSServicePack] = (int)serviceConfig_["OSServicePack"];
            eventHeader[Event.Attributes.HeaderHardwareType] = (int)PC.HardwareTypes.Intel;
            dispatcher_.SetSlgHeaderInfo(eventHeader);
        }
	}	
}
