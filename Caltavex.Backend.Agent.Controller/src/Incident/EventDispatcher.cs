/*
 * Queues events from callers, turns each into alert or log event sessions on a dedicated handling
 * thread, and hands those sessions and their copied data files to a transmitter. StartOffline
 * builds the processing chain and the session repository and starts the handling thread.
 * InitOnlineMode adds a transmit thread that drains transmissionQueue_ and a timing thread that
 * periodically closes the open sessions and re-queues stored ones within the configured time
 * window. Transmitter callbacks delete sessions and shadow files after Succeeded or Failed and
 * stamp them with the current time after RetryLater. Tag 2 of both holds this state, and an empty
 * value means the item may be sent. Configuration changes refresh the action mapping, the send
 * intervals and the time restrictions at any time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Files;
using Caltavex.Utils.Trace;
using ClientConstants = Caltavex.Common.Events.Event;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    /// <summary>
    /// Call StartOffline before any Dispatch call and before InitOnlineMode, because
    /// continueTransmission_ and the transmit loop use eventsRepository_ and shadowRepos_, which
    /// only StartOffline sets. Three threads share the state below: the handling thread, the
    /// transmit thread and the timing thread, plus the transmitter's callbacks and any caller of
    /// SendEvents.
    /// </summary>
    public class EventDispatcher
    {
        public delegate void LogsSentSuccessfullyDelegate();
        /// <summary>
        /// Raised from HandleTransmittedEvent_ each time the transmitter reports a session as
        /// Succeeded, on whatever thread runs that callback, so handlers must not assume the
        /// caller's thread.
        /// </summary>
        public event LogsSentSuccessfullyDelegate LogsSentSuccessfully;

        #region Private Consts

        /// <summary>
        /// Extension given to repository files created in HandleEventData_ for in-memory data that
        /// has no file path, so these files still get a distinct name.
        /// </summary>
        private const string MEMORY_SHADOWED_EXTENSION = "mem";
        /// <summary>
        /// Passed to processor_.Load together with the chain XML and configuration when
        /// StartOffline builds the processing chain.
        /// </summary>
        public const string EVENT_PROCESSOR_CONFIG_KEY = "processor";
        public const string SHADOWS_RETRANSMITT_TAG = "[retransmitt]";
        /// <summary>
        /// Data repository key holding DateTime.Now.ToString() of the last Succeeded transmission.
        /// LastEventsDispatch reads it back with DateTime.Parse, and IsToTreatEvents_ uses it for
        /// the maximum-delay rule.
        /// </summary>
        private const string LAST_LOGS_DISPATCH_STORE_KEY = "LastLogsDispatchStoreKey";
        /// <summary>
        /// Data repository key holding the time of the last SessionNotSentForSometime alert, which
        /// SendFailedToSendEvents_ uses to raise that alert at most once a day.
        /// </summary>
        private const string LAST_FAILED_TO_SEND_EVENTS_LOG_DATE_TIME = "LastFailedToSendEventsLogDateTime";

        #endregion

        #region Fields

        /// <summary>
        /// Read by the three worker loops as their continue condition. Only StartOffline sets it
        /// true; Stop and StopWait set it false.
        /// </summary>
        private bool isRunning_;
        /// <summary>
        /// Guards the configured limits, defaultAction_, the header line and reads of shadowRepos_
        /// so a handling thread never sees a half-applied StartOffline or SetSlgHeaderInfo.
        /// </summary>
        private readonly object configLock_;
        /// <summary>
        /// Offline until InitOnlineMode finishes starting its threads. It decides whether alerts go
        /// straight to the transmission queue and which stores EnqueueErrorAlert_ uses.
        /// </summary>
        private EventDispatcherWorkModes workMode_;
        private IEventTransmitter transmitter_;
        private ClientEventProcessor processor_;
        /// <summary>
        /// File-system session repository created in StartOffline. Every session, open log and
        /// alert sessions as well as single-alert sessions, is created through it.
        /// </summary>
        private IEventSessionRepository eventsRepository_;
        private readonly Tracer tracer_;
        /// <summary>
        /// Carries QueuedEvent items from Dispatch_ (any caller thread) to HandleEventLoop_
        /// (handling thread).
        /// </summary>
        private readonly SynchQueue<QueuedEvent> eventsQueue_;
        /// <summary>
        /// Carries sessions to TransmitEventsLoop_. The object itself is also used as a monitor by
        /// HandleOnlineAlert_, EnqueueErrorAlert_ and TreatWaitingEvents_, so creating a session
        /// and enqueuing it happens as one step with respect to the repository scan.
        /// </summary>
        private readonly SynchQueue<QueuedEventSession> transmissionQueue_;
        private PolicyTypes currentPolicyType_;
        /// <summary>
        /// Open log session that keeps receiving log events until it reaches a size limit or
        /// CloseActiveSessions_ closes it. Null means the next log creates a new session.
        /// </summary>
        private EventSession currentLogSession_;
        /// <summary>
        /// Open alert session used for alerts while offline or when alerts fall under the time
        /// restriction. Null means the next such alert creates a new session.
        /// </summary>
        private EventSession currentAlertSession_;
        private readonly object currentLogSessionLock_;
        private readonly object currentAlertSessionLock_;
        /// <summary>
        /// Created in the constructor and handed to the transmitter in InitOnlineMode.
        /// </summary>
        private IRawBytesRepository rawBytesRepos_;
        private readonly Controller.Policy.IDataRepository dataRepository_;
        /// <summary>
        /// Serializes reads and writes of a session's repository tag 2 and session deletion between
        /// the transmitter callbacks, the repository scans and SendAllEvents_.
        /// </summary>
        private readonly object eventSessionLock_;
        /// <summary>
        /// Zero or one. It is set with Interlocked.CompareExchange so that only one of
        /// TreatWaitingEvents_ and SendAllEvents_ runs at a time; the other returns at once.
        /// </summary>
        private int transmissionInProgress_;
        private Thread eventsHandlingThread_;
        private Thread eventsTransmittingThread_;
        private Thread eventsTimingTread_;
        /// <summary>
        /// Signalled by configuration changes and by Stop/StopWait. It wakes TimingEventsLoop_
        /// early without triggering a transmission round.
        /// </summary>
        private readonly AutoResetEvent timingSynchronizerEvent_;
        /// <summary>
        /// When false, IsToTreatEvents_ allows a transmission round on every timer tick.
        /// </summary>
        private bool transferTimeRestrictionEnabled_;
        /// <summary>
        /// When true, alerts are treated like logs under the restriction and are written to the
        /// offline alert session instead of being sent at once.
        /// </summary>
        private bool transferTimeRestrictAlerts_;
        /// <summary>
        /// Start and end of the allowed daily window as a time of day. When From is later than To,
        /// the window spans midnight.
        /// </summary>
        private TimeSpan transferTimeRestrictionFrom_;
        private TimeSpan transferTimeRestrictionTo_;
        /// <summary>
        /// Seconds after the last successful send beyond which a round is allowed even outside the
        /// window.
        /// </summary>
        private int transferTimeMaxDelay_;
        /// <summary>
        /// Header line written first into every new session. SetSlgHeaderInfo_ builds it, and reads
        /// take configLock_.
        /// </summary>
        private string slgHeaderLine_;
        private string effectivePolicies_;
        /// <summary>
        /// Maps an integer event id to its EventActions. It is rebuilt whole on each configuration
        /// change, and StartOffline may replace it with info.EventActionsMapping.
        /// </summary>
        private IDictionary eventActionsMapping_;
        /// <summary>
        /// Timeout of the timing thread's wait. It is five seconds when immediate sending is
        /// configured; otherwise it is the offline send interval from the configuration.
        /// </summary>
        private TimeSpan eventsSendInterval_;
        /// <summary>
        /// Event count at which an open session is closed. It stays zero unless StartOffline
        /// receives a positive value, and a zero limit closes the session after every write.
        /// </summary>
        private int eventSessionMaxSize_;
        private EventActions defaultAction_;
        /// <summary>
        /// Tag 0 of a shadow file holds the owning session id, tag 1 the source RawBytes id, and
        /// tag 2 its transmission state, in the same way as a session's RepositoryFile[2].
        /// </summary>
        private IFileRepository shadowRepos_;
        /// <summary>
        /// Fallback user for events with no explicit or embedded user, and the user of the
        /// dispatcher's own error alerts. Configuration key "UserName" sets it.
        /// </summary>
        private string currentUser_ = string.Empty;
        /// <summary>
        /// Maximum number of sessions per transmit batch, in both TransmitEventsLoop_ and
        /// SendAllEvents_. It is set only from a positive EventSessionsTransmitLimit.
        /// </summary>
        private int transmitLimit_;
        private int eventSessionPhysicalMaxSize_;
        /// <summary>
        /// How long a session stamped by RetryLater waits before TreatWaitingEvents_ clears the
        /// stamp and queues it again.
        /// </summary>
        private TimeSpan retransmissionInterval_;
        private readonly IConfiguration serviceConfig_;

        #endregion

        #region Constructor

        /// <summary>
        /// The EventDispatcher constructor
        /// </summary>
        /// <param name="tracer">A tracer to print debug messages.</param>
        /// <param name="dataRepository">An IDataRepository object. Used for runtime data storage</param>
        /// <param name="serviceConfig">Service configurations</param>
        public EventDispatcher(Tracer tracer, Controller.Policy.IDataRepository dataRepository, IConfiguration serviceConfig)
        {
            configLock_ = new object();
            isRunning_ = false;
            workMode_ = EventDispatcherWorkModes.Offline;
            eventsQueue_ = new SynchQueue<QueuedEvent>();
            transmissionQueue_ = new SynchQueue<QueuedEventSession>();
            currentAlertSessionLock_ = new object();
            currentLogSessionLock_ = new object();
            rawBytesRepos_ = new RawBytesFSRepository();
            currentPolicyType_ = PolicyTypes.Global;
            dataRepository_ = dataRepository;
            // Default send interval. serviceConfig_OnConfigurationChange_ below replaces it at
            // once through UpdateEventsSendInterval_.
            eventsSendInterval_ = new TimeSpan(0, 0, 5);
            // Thirty-minute default, kept unless the configuration holds LogsRetransmitInterval.
            retransmissionInterval_ = new TimeSpan(0, 30, 0);
            timingSynchronizerEvent_ = new AutoResetEvent(false);
            eventSessionLock_ = new object();

            // The tracer is set before the first configuration read, because that method's catch
            // block traces through it.
            tracer_ = tracer ??
                         new Tracer(new NullTraceWriter());

            serviceConfig_ = serviceConfig;
            // The handler is subscribed first and then run once, so the initial values are loaded
            // and later changes are picked up. serviceConfig must not be null, since this line
            // dereferences it outside any catch.
            serviceConfig_.OnConfigurationChange += serviceConfig_OnConfigurationChange_;
            serviceConfig_OnConfigurationChange_();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Start handling and forwarding of events
        /// </summary>
        /// <param name="info">EventDispatcherInfo object, contains configuration for the EventDispatcher</param>
        /// <exception cref="SOperationAbortedException">Thrown when the start method was already called</exception>
        [Throws(Errors.EVENTDISPATCHER_INVALIDOP_STARTED, "Thrown when the start method was already called")]
        public void StartOffline(EventDispatcherInfo info)
        {
            // Throws EVENTDISPATCHER_INVALIDOP_STARTED when the dispatcher is already running.
            CheckIsRunning_(false);

            // Validation runs before the lock and before any field changes, so a rejected info
            // leaves the dispatcher untouched.
            ValidateConfiguration_(info);

            lock (configLock_)
            {
                SetConfigValues_(info);
                tracer_.Info("Start method - config values were set");

                // Without chain XML no processor is created, and ProcessWithChain_ then only
                // traces the failed call for each event.
                if (info.ProcessingChainInitXml != null)
                {
                    processor_ = new ClientEventProcessor(tracer_);
                    processor_.Load(info.ProcessingChainInitXml, info.ProcessingChainConf,
                                    EVENT_PROCESSOR_CONFIG_KEY);
                }
                tracer_.Info("Start method - processing chain created was and set");

                // All session files go through this repository, which gets the directory, the
                // encryptor and the in-memory size cap from info.
                var sessionRepository =
                    new FSEventSessionRepository(info.EventsRepository, info.EventSessionEncryptor,
                                                 info.EventSessionMaxMemorySize, tracer_);
                eventsRepository_ = sessionRepository;
                tracer_.Info("Start method - event session repository was created and set");

                // Set before the thread starts so that the loop's first isRunning_ check passes.
                isRunning_ = true;
                eventsHandlingThread_ = new Thread(HandleEventLoop_);
                eventsHandlingThread_.Name = "Events handling thread";
                eventsHandlingThread_.Start();
                tracer_.Info("Start method completed");
            }
        }

        /// <summary>
        /// Enters the active mode:
        /// Set the transmitter
        /// If dispatcher as a persistent queue, resume it
        /// Work as usually
        /// </summary>
        /// <param name="transmitter"></param>
        public void InitOnlineMode(IEventTransmitter transmitter)
        {
            // There is no running check here. The transmitter is stored before the threads start
            // because TransmitEvents_ and continueTransmission_ call it.
            transmitter_ = transmitter;

            // From now on the transmitter reports each session through HandleTransmittedEvent_ and
            // each data file through HandleTransmittedShadow_.
            transmitter_.Init(rawBytesRepos_, new TransmittedEventSession(HandleTransmittedEvent_),
                              new TransmittedShadow(HandleTransmittedShadow_));

            tracer_.Info("InitOnlineMode Method - The event session send timer have started");
            eventsTransmittingThread_ = new Thread(TransmitEventsLoop_);
            eventsTransmittingThread_.Name = "Events transmit thread";
            eventsTransmittingThread_.Start();

            // The timing thread wakes every eventsSendInterval_ to close the open sessions and
            // queue stored ones (TreatWaitingEvents_).
            eventsTimingTread_ = new Thread(TimingEventsLoop_);
            eventsTimingTread_.Name = "Events timing thread";
            eventsTimingTread_.Start();

            // Switched only after both threads run. Events handled before this point still take
            // the offline paths.
            workMode_ = EventDispatcherWorkModes.Online;

            // Resumes or resets the transmission state left in the repositories, depending on
            // whether the transmitter is persistent.
            continueTransmission_();
 
        }

        /// <summary>
        /// Stop handling and forwarding of all events, immediatelly
        /// </summary>
        /// <exception cref="SOperationAbortedException">Thrown when the Start method wasn't called</exception>
        [Throws(Errors.EVENTDISPATCHER_INVALIDOP_NOTSTARTED, "Thrown when the Start method wasn't called")]
        public void Stop()
        {
            CheckIsRunning_(true);
            // Clearing the flag ends each loop at its next check. DisableWait and Set release
            // threads blocked in a wait. Nothing is joined here, so queued items may remain
            // unprocessed.
            isRunning_ = false;
            if (workMode_ == EventDispatcherWorkModes.Online)
            {
                transmissionQueue_.DisableWait();
                timingSynchronizerEvent_.Set();
            }
            eventsQueue_.DisableWait();
        }

        public  bool AreEventQueuesEmpty()
        {
            // A snapshot of both queues without a lock, so the result can change as soon as it is
            // returned.
            return eventsQueue_.IsEmpty() && transmissionQueue_.IsEmpty();
        }

        /// <summary>
        /// Stop handling and forwarding of events, wait for all inserted events to be finished
        /// </summary>
        /// <exception cref="SOperationAbortedException">Thrown when the Start method wasn't called</exception>
        [Throws(Errors.EVENTDISPATCHER_INVALIDOP_NOTSTARTED, "Thrown when the Start method wasn't called")]
        public void StopWait()
        {
            CheckIsRunning_(true);
            isRunning_ = false;

            // The transmit and timing threads are stopped and joined first; then the handling
            // queue is released and its thread joined. StopWait returns only after all started
            // threads have ended.
            if (workMode_ == EventDispatcherWorkModes.Online)
            {
                transmissionQueue_.DisableWait();
                if (eventsTransmittingThread_ != null)
                {
                    eventsTransmittingThread_.Join();
                }
                if (eventsTimingTread_ != null)
                {
                    timingSynchronizerEvent_.Set();
                    eventsTimingTread_.Join();
                }
            }

            eventsQueue_.DisableWait();

            if (eventsHandlingThread_ != null)
            {
                eventsHandlingThread_.Join();
            }
        }

        /// <summary>
        /// Set the SLG header of the session
        /// </summary>
        /// <param name="infoDic">An IDictionary object contains key-values for headers</param>
        public void SetSlgHeaderInfo(IDictionary infoDic)
        {
            // Null or empty header data is rejected before the lock, so slgHeaderLine_ keeps its
            // previous value.
            if (infoDic == null)
                throw new ArgumentNullException("infoDic");

            if (infoDic.Count == 0)
                throw new ArgumentException(
                    "Given argument is an empty collection!",
                    "infoDic");

            lock (configLock_)
            {
                // Replaces the header under configLock_. Sessions created afterwards start with
                // the new header; sessions already open keep the old one.
                SetSlgHeaderInfo_(infoDic);
            }
        }

        /// <summary>
        /// Send all event session currently in repository
        /// </summary>
        /// <exception cref="SOperationAbortedException">Thrown when the Start method wasn't called</exception>
        [Throws(Errors.EVENTDISPATCHER_INVALIDOP_NOTSTARTED, "Thrown when the Start method wasn't called")]
        public void SendEvents()
        {
            // Runs on the caller's thread. It returns at once when TreatWaitingEvents_ or another
            // SendAllEvents_ already holds the transmission flag.
            SendAllEvents_();
        }

        /// <summary>
        /// Insert a new event to event queue for handling and forwarding
        /// </summary>
        /// <param name="eve">The event</param>
        /// <param name="eventData">The incident files</param>
        /// <param name="action">Event forwarding action</param>
        /// <param name="userName">user name</param>
        /// <returns>If true then the event is sent to agent and handled. Otherwise it is dismissed due to policy</returns>
        public DispatchResult Dispatch(Event eve, RawBytes[] eventData, EventActions action, string userName)
        {
            CheckIsRunning_(true);
            // Uses the caller's action as given (checkAction false) and tags the event with the
            // current policy type.
            return Dispatch_(eve, eventData, action, false, userName, CurrentPolicyType);
        }

        /// <summary>
        /// Insert a new event to event queue for handling and forwarding
        /// </summary>
        /// <param name="eve">The event</param>
        /// <param name="eventData">The incident files</param>
        /// <param name="action">Event forwarding action</param>
        /// <param name="userName">user name</param>
        /// <param name="policyType">policy type</param>
        /// <returns>If true then the event is sent to agent and handled. Otherwise it is dismissed due to policy</returns>
        public DispatchResult Dispatch(Event eve, RawBytes[] eventData, EventActions action, string userName,
                                       PolicyTypes policyType)
        {
            CheckIsRunning_(true);
            // Like the overload above, but with an explicit policy type that is stored in the
            // event's PolicyType attribute.
            return Dispatch_(eve, eventData, action, false, userName, policyType);
        }

        /// <summary>
        /// Insert a new event to event queue for handling and forwarding
        /// </summary>
        /// <param name="eve">The event</param>
        /// <param name="eventData">Will be attached to Event object as data files</param>
        /// <param name="action"></param>
        /// <returns>If true then the event is sent to agent and handled. Otherwise it is dismissed due to policy</returns>
        public virtual DispatchResult Dispatch(Event eve, RawBytes[] eventData, EventActions action)
        {
            CheckIsRunning_(true);
            // Ignores the action for routing unless it is Ignore. The action comes from
            // eventActionsMapping_ or defaultAction_, and the user is taken from the event or
            // currentUser_.
            return Dispatch_(eve, eventData, action, true, null, CurrentPolicyType);
        }

        /// <summary>
        /// Insert a new event to event queue for handling and forwarding
        /// </summary>
        /// <param name="eve">The event</param>
        /// <returns>If true then the event is sent to agent and handled. Otherwise it is dismissed due to policy</returns>
        public DispatchResult Dispatch(Event eve)
        {
            CheckIsRunning_(true);
            // Same as the three-argument overload, with no data files and the default EventActions
            // value as the caller's action.
            return Dispatch_(eve, null, default(EventActions), true, null, CurrentPolicyType);
        }
        #endregion

        #region Setters and getters
        /// <summary>
        /// Gets or sets the current event policy type
        /// </summary>
        /// <value>The current policy type.</value>
        public PolicyTypes CurrentPolicyType
        {
            get
            {
                // Read without a lock. Dispatch overloads without a policy argument use the value
                // current at the call.
                return currentPolicyType_;
            }
            set
            {
                currentPolicyType_ = value;
            }
        }

        /// <summary>
        /// Gets or sets the current event effective policies.
        /// </summary>
        /// <value>The effective policies.</value>
        public string EffectivePolicies
        {
            get { return effectivePolicies_; }
            set { effectivePolicies_ = value; }
        }

        public DateTime? LastEventsDispatch
        {
            get
            {
                // Null when nothing is stored or when the stored text fails DateTime.Parse; the
                // parse error is only traced. The value is written by UpdateLogSubmissionTime_
                // with DateTime.Now.ToString().
                string storedLastDispachTime = dataRepository_.GetData(LAST_LOGS_DISPATCH_STORE_KEY, false);
                if (storedLastDispachTime != null)
                {
                    try
                    {
                        return DateTime.Parse(storedLastDispachTime);
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex);
                    }
                }

                return null;
            }
        }
        #endregion

        /// <summary>
        /// Re-reads all configuration-driven settings. Any exception stops the rest of the refresh,
        /// is traced, and leaves the settings already applied in place.
        /// </summary>
        void serviceConfig_OnConfigurationChange_()
        {
            try
            {
                bool modifiedEventsSendingInterval = false;

                IDictionary tempEventActionsMapping = new Hashtable();

                // For each ClientEvents value, the key is built from
                // SettingsPolicyBody.ClientEventsValueFormat and the enum name. Only keys present
                // in the configuration enter the mapping; other events fall back to
                // defaultAction_.
                foreach (ClientEvents ceId in Enum.GetValues(typeof(ClientEvents)))
                {
                    string actionKey =
                        string.Format(
                            SettingsPolicyBody.ClientEventsValueFormat,
                            ceId.ToString());

                    if (serviceConfig_.HasItem(actionKey))
                    {
                        tempEventActionsMapping.Add(
                            (int)ceId,
                            (EventActions)serviceConfig_[actionKey]);
                    }
                }

                // A single reference assignment, so GetActionForEvent_ sees either the whole old
                // mapping or the whole new one.
                this.eventActionsMapping_ = tempEventActionsMapping;

                // Both updates run every time; |= only records whether either of them changed
                // anything.
                modifiedEventsSendingInterval |= UpdateEventsSendInterval_();
                modifiedEventsSendingInterval |= UpdateLoggingRestrictions_();

                string retransmittKey = SettingsPolicyProperties.LoggingProperties.LogsRetransmitInterval.ToString();
                if (serviceConfig_.HasItem(retransmittKey))
                {
                    // The configuration value is a tick count. For example, 18,000,000,000 ticks
                    // become a 30-minute interval.
                    retransmissionInterval_ = new TimeSpan(Convert.ToInt64(serviceConfig_[retransmittKey]));
                }

                if (serviceConfig_.HasItem("UserName"))
                {
                    currentUser_ = Convert.ToString(serviceConfig_["UserName"]);
                }

                // Waking the timing thread makes it start a new wait with the new interval instead
                // of finishing the old timeout. The wake itself does not trigger a transmission
                // round.
                if (modifiedEventsSendingInterval)
                {
                    this.timingSynchronizerEvent_.Set();
                }

            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
        }

        private bool UpdateEventsSendInterval_()
        {
            TimeSpan oldEventsSendInterval = this.eventsSendInterval_;
            // A missing or false ImmediateLogsSend value selects the configured offline interval
            // below.
            bool immediateSendNeeded =
                Convert.ToBoolean(
                    serviceConfig_[SettingsPolicyProperties.LoggingProperties.ImmediateLogsSend.ToString()]);

            TimeSpan interval = new TimeSpan(0, 0, 5);
            if (!immediateSendNeeded)
            {
                // OfflineSendInterval is read as ticks. For example, 3,000,000,000 ticks give a
                // five-minute wait in TimingEventsLoop_.
                Int64 longTicks =
                    Convert.ToInt64(
                        serviceConfig_[SettingsPolicyProperties.LoggingProperties.OfflineSendInterval.ToString()]);
                interval = new TimeSpan(longTicks);
            }

            this.eventsSendInterval_ = interval;

            // Returns true only on a real change, so an unchanged configuration does not wake the
            // timing thread.
            return this.eventsSendInterval_ != oldEventsSendInterval;
        }

        private bool UpdateLoggingRestrictions_()
        {
            bool oldTransferTimeRestrictionEnabled = this.transferTimeRestrictionEnabled_;
            bool oldTransferTimeRestrictAlerts = this.transferTimeRestrictAlerts_;
            TimeSpan oldTransferTimeRestrictionFrom = this.transferTimeRestrictionFrom_;
            TimeSpan oldTransferTimeRestrictionTo = this.transferTimeRestrictionTo_;
            Int32 oldTransferTimeMaxDelay = this.transferTimeMaxDelay_;

            // The whole restriction comes from one configuration string parsed by
            // LoggingRestrictions. Its fields are copied below one by one without a lock.
            LoggingRestrictions loggingRestrictions =
                new LoggingRestrictions((string)serviceConfig_[
                    SettingsPolicyProperties.LoggingProperties.
                        LoggingRestrictions.ToString()]);

            this.transferTimeRestrictionEnabled_ = loggingRestrictions.IsEnabled;
            this.transferTimeRestrictionFrom_ = loggingRestrictions.From.ToTimeSpan();
            this.transferTimeRestrictionTo_ = loggingRestrictions.To.ToTimeSpan();
            this.transferTimeRestrictAlerts_ = loggingRestrictions.ApplyToAlerts;
            this.transferTimeMaxDelay_ = loggingRestrictions.MaxDelayInSeconds;

            // True when any of the five restriction values differs from its previous value.
            return oldTransferTimeRestrictionEnabled != this.transferTimeRestrictionEnabled_ ||
                   oldTransferTimeRestrictAlerts != this.transferTimeRestrictAlerts_ ||
                   oldTransferTimeRestrictionFrom != this.transferTimeRestrictionFrom_ ||
                   oldTransferTimeRestrictionTo != this.transferTimeRestrictionTo_ ||
                   oldTransferTimeMaxDelay != this.transferTimeMaxDelay_;
        }

        #region Private methods

        #region Event Handling
        /// <summary>
        /// The EventHandler thread body
        /// </summary>
        void HandleEventLoop_()
        {
            // Handling thread body. Each dequeued event is handled fully, its data files included,
            // before the next one is taken.
            while (isRunning_)
            {
                // The using block disposes each QueuedEvent after handling, which disposes its
                // RawBytes with DeleteFileOnDisposal turned off.
                using (QueuedEvent data = eventsQueue_.DequeueWait())
                {
                    // A null item ends the thread. Stop and StopWait call DisableWait on this
                    // queue so a blocked wait can end.
                    if (data == null)
                    {
                        tracer_.Info("HandleEventLoop exited");
                        return;
                    }
                    HandleEvent_(data);
                }
            }
            tracer_.Info("TransmitEventLoop exited");
        }

        /// <summary>
        /// A event handling method called by the EventHandler thread
        /// </summary>
        protected void HandleEvent_(QueuedEvent qEve)
        {
            tracer_.Info(string.Format("Started to handle event {0} of type {1}", qEve.Id, qEve.Event.Id));

            ICollection<IFileRepositoryFile> relevantFiles = null;

            #region HandleEventData - Data Shadowing
            try
            {
                // Data files are copied into the shadow repository before processing, so the
                // resulting files can later be tied to whatever session receives the event.
                if (qEve.EventData != null &&
                    qEve.EventData.Length > 0)
                {
                    List<string> errorList;
                    relevantFiles = HandleEventData_(qEve, out errorList);
                    if (errorList != null &&
                        errorList.Count > 0)
                    {
                        // QueuedEvent ids start as null because EventPreprocess_ never passes one.
                        // A GUID is assigned here so the error alert's SecurityIncidentIdentifier
                        // can name this event.
                        if (qEve.Id == null)
                        {
                            qEve.Id = CreateEventId_();
                        }
                        string text = string.Format("Failed to handle event data, the following errors occurred:");
                        string errorMessage = CreateStringFromCollection_(text, errorList);

                        // Errors on single files do not stop the event: the files that were copied
                        // are kept and the event continues with them.
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           errorMessage, qEve, false, true);
                    }
                }
            }
            catch (SOperationAbortedException ex)
            {
                // Failures that escape HandleEventData_, such as a rethrown OverflowException,
                // send an EventSessionDiscarded alert marked as an I/O error. relevantFiles stays
                // null and the event continues without data files.
                EnqueueErrorAlert_(Event.Ids.EventSessionDiscarded, Event.Scopes.Agent,
                                   ex.ToString(), qEve, true, true);
            }
            catch (OverflowException ex)
            {
                EnqueueErrorAlert_(Event.Ids.EventSessionDiscarded, Event.Scopes.Agent,
                                   ex.ToString(), qEve, true, true);
            }
            #endregion

            #region ProcessWithChain
            string errMsg;
            // Runs the configured processing chain on the event before it is routed. Processing
            // errors are handled inside ProcessWithChain_.
            ProcessWithChain_(qEve, out errMsg);
            if (errMsg != null)
            {
                EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                   errMsg, qEve, false, true);
                tracer_.Info(string.Format("Failed to handle event {0} of type {1} - exited after processing chain", qEve.Id,
                                           qEve.Event.Id));
                return;
            }
            #endregion

            #region Point Handle Event by Action
            // The action stored by EventPreprocess_ decides the route. Events with an action other
            // than Alert or Log are not written to any session.
            if (qEve.Action == EventActions.Alert)
            {
                qEve.Event.Type = Event.Types.Alert;
                // Alerts go out at once only when online and not covered by the time restriction.
                // Otherwise they join the offline alert session and wait for the timing thread.
                if (workMode_ == EventDispatcherWorkModes.Online &&
                    !transferTimeRestrictAlerts_)
                {
                    tracer_.Info(string.Format("Dispatcher in online mode, going to send alert for event {0} of type {1}",
                                               qEve.Id, qEve.Event.Id));
                    HandleOnlineAlert_(qEve, relevantFiles);
                }
                else
                {
                    tracer_.Info(
                        string.Format("Dispatcher in offline mode, going to persist alert for event {0} of type {1}",
                                      qEve.Id, qEve.Event.Id));
                    HandleOfflineAlert_(qEve, relevantFiles);
                }
            }
            else if (qEve.Action == EventActions.Log)
            {
                // Logs always go into the shared log session, whatever the work mode.
                qEve.Event.Type = Event.Types.Log;
                HandleLog_(qEve, relevantFiles);
            }
            #endregion
        }

        /// <summary>
        /// HandleOnlineAlert must lock TransmissionQueue from enque and transmitt, first add event then files, thats for Disk Quarantine
        /// </summary>
        /// <param name="qEve"></param>
        /// <param name="relevantFiles"></param>
        void HandleOnlineAlert_(QueuedEvent qEve, ICollection<IFileRepositoryFile> relevantFiles)
        {
            // Builds a single-alert session and puts it on the transmission queue. It first tries
            // repository plus memory, and falls back to memory only when session initialization
            // reports EVENTSESSION_NOT_INITIALIZED.
            bool ioError = false;

            SOperationAbortedException ex = null;

            EventSession es = null;
            // Holding this monitor from creation to enqueue keeps TreatWaitingEvents_, which takes
            // the same monitor and skips sessions already queued, from adding this repository
            // session to the queue a second time.
            lock (transmissionQueue_)
            {
                #region CreateEventSession
                try
                {
                    // Writing to both stores lets the alert survive in the repository and still be
                    // sent from memory.
                    es = CreateSLGForSingleAlert_(qEve.Event, EventSessionStores.Repository | EventSessionStores.Memory);
                    tracer_.Info(string.Format("Alert SLG file was created for event {0} of type {1}", qEve.Id, qEve.Event.Id));
                }
                catch (SOperationAbortedException aEx)
                {
                    // Only this error code gets the memory-only retry. Any other failure raises an
                    // Application alert and drops the event.
                    if ((Errors)aEx.Error == Errors.EVENTSESSION_NOT_INITIALIZED)
                    {
                        tracer_.Error(aEx, string.Format("Failed to write alert to file for event {0} of type {1} it will be still tried to be sent via memory", qEve.Id, qEve.Event.Id));
                        ioError = true;
                        ex = aEx;
                    }
                    else
                    {
                        string errorMessage = string.Format("Failed to create SLG for alert for event {0} of type {1}!", qEve.Id, qEve.Event.Id);
                        tracer_.Error(aEx, errorMessage);
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           errorMessage, qEve, false, false);
                        return;
                    }
                }

                if (ioError)
                {
                    string ioErrorMessage = null;
                    try
                    {
                        // Second attempt without the repository, so the alert can still be sent
                        // even though it cannot be stored on disk.
                        es = CreateSLGForSingleAlert_(qEve.Event, EventSessionStores.Memory);
                    }
                    catch (SOperationAbortedException ioMemEx)
                    {
                        tracer_.Error(ioMemEx, string.Format("Failed to create SLG in memory for event {0} of type {1}!", qEve.Id, qEve.Event.Id));
                        ioErrorMessage = ioMemEx.ToString();
                    }

                    StringBuilder strBuilder = new StringBuilder();
                    // Both attempts failed: a single alert carrying both error texts is queued,
                    // marked as an I/O error, which online means a memory-only session, and the
                    // event is dropped.
                    if (ioErrorMessage != null)
                    {
                        if (qEve.Id != null)
                        {
                            strBuilder.AppendFormat("Failed to create SLG for alert of type {0} and id {1}, in file, and in memory.", qEve.Event.Id, qEve.Id);
                        }
                        else
                        {
                            strBuilder.AppendFormat("Failed to create SLG for alert of type {0}, in file, and in memory.", qEve.Event.Id);
                        }
                        strBuilder.AppendFormat("IO Error: {0}: ", ex);
                        strBuilder.AppendFormat("Memory Error {0}: ", ioErrorMessage);
                        string message = strBuilder.ToString();
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           message, qEve, true, false);
                        tracer_.Info(string.Format("Finished handling event {0} of type {1} - exited due to an error", qEve.Id, qEve.Event.Id));
                        return;
                    }

                    // The memory session exists, but the file-system failure is still reported as
                    // its own alert before the original alert is queued.
                    if (qEve.Id != null)
                    {
                        strBuilder.AppendFormat("Failed to create SLG for alert of type {0} and id {1}, in the file system.", qEve.Event.Id, qEve.Id);
                    }
                    else
                    {
                        strBuilder.AppendFormat("Failed to create SLG for alert of type {0}, in the file system.", qEve.Event.Id);
                    }
                    strBuilder.AppendFormat("IO Error: {0}: ", ex);

                    string errMessage = strBuilder.ToString();
                    EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                       errMessage, qEve, true, false);
                }
                #endregion

                // es is set here; a creation failure with an error other than
                // EVENTSESSION_NOT_INITIALIZED has already returned.
                if (relevantFiles != null && relevantFiles.Count > 0)
                {
                    string errMessage;

                    // Each file's tag 0 is set to the session id before the session is queued, so
                    // later repository scans can find the files by session.
                    AttachFilesToEventSession_(es, qEve, relevantFiles, out errMessage);
                    if (errMessage != null)
                    {
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           errMessage, qEve, false, false);
                    }
                }

                // The explicit file list lets TransmitEventsLoop_ send these files without a
                // repository lookup (checkForFiles false).
                transmissionQueue_.Enqueue(new QueuedEventSession(es, relevantFiles, false));
            }
        }

        /// <summary>
        /// Appends an alert to the shared alert session, creating it on demand, and closes that
        /// session once it reaches the count or size limit, leaving it for the timing thread to
        /// pick up.
        /// </summary>
        void HandleOfflineAlert_(QueuedEvent qEve, ICollection<IFileRepositoryFile> relevantFiles)
        {
            lock (currentAlertSessionLock_)
            {
                tracer_.Info(string.Format("Started to handle offline alert for event {0} of type {1}, it will be written to the alerts session", qEve.Id, qEve.Event.Id));

                #region CreateAlertEventSession
                // A failed creation is traced and the event is dropped, with no alert, and
                // currentAlertSession_ may keep a partly set up session.
                if (currentAlertSession_ == null)
                {
                    tracer_.Info(string.Format("Going to create new alert session for event {0} of type {1}", qEve.Id, qEve.Event.Id));

                    try
                    {
                        // Alert sessions created here always use repository plus memory, so they
                        // survive until the timing thread or SendEvents picks them up.
                        currentAlertSession_ = eventsRepository_.CreateNewEventSession(EventSessionStores.Repository | EventSessionStores.Memory, Event.Types.Alert);
                        currentAlertSession_.Open();
                        currentAlertSession_.Initialize(GetHeaderLine_());
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, string.Format("Failed to create new alert session for event {0} of type {1}", qEve.Id, qEve.Event.Id));
                        return;
                    }
                }

                #endregion

                try
                {
                    currentAlertSession_.Write(qEve.Event);
                }
                catch (OverflowException ex)
                {
                    // Overflow raises an EventSessionDiscarded alert marked as an I/O error, and
                    // the method then goes on to attach files and check the size limits.
                    string errorMessage = string.Format("Failed to write event to alert session for event {0} of type {1}", qEve.Id, qEve.Event.Id);
                    tracer_.Error(ex, errorMessage);
                    EnqueueErrorAlert_(Event.Ids.EventSessionDiscarded, Event.Scopes.Agent,
                                       errorMessage, qEve, true, true);
                }
                catch (Exception ex)
                {
                    // Any other write failure raises an alert and drops the event before files are
                    // attached.
                    string message = string.Format("Failed to write event to alert session for event {0} of type {1}", qEve.Id, qEve.Event.Id);
                    tracer_.Error(ex, message);
                    EnqueueErrorAlert_(Event.Ids.EventSessionDiscarded, Event.Scopes.Agent,
                                       message, qEve, false, true);
                    return;
                }

                #region AppendFilesToAlertSession

                // Tag 0 of each file points to the shared alert session, so the files travel with
                // that session when it is sent.
                if (relevantFiles != null && relevantFiles.Count > 0)
                {
                    string errMessage;

                    AttachFilesToEventSession_(currentAlertSession_, qEve, relevantFiles, out errMessage);
                    if (errMessage != null)
                    {
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           errMessage, qEve, false, true);
                    }
                }

                #endregion

                #region CloseIfFull
                // configLock_ is taken inside currentAlertSessionLock_ so the limits cannot change
                // mid-check. Take these locks in the same order elsewhere.
                lock (configLock_)
                {
                    try
                    {
                        // Two limits, count first. For example, with a maximum of 100 events the
                        // 100th write closes the session, and a large file can close it earlier
                        // through the physical size limit.
                        if (currentAlertSession_.EventsCount >= eventSessionMaxSize_)
                        {
                            currentAlertSession_.Close();
                            tracer_.Info(string.Format("Current alert session was closed with number of events {0} and size {1}", currentAlertSession_.EventsCount, currentAlertSession_.Size));
                            currentAlertSession_ = null;
                        }
                        else if (currentAlertSession_.Size >= eventSessionPhysicalMaxSize_)
                        {
                            currentAlertSession_.Close();
                            tracer_.Info(string.Format("Current alert session was closed with number of events {0} and size {1}", currentAlertSession_.EventsCount, currentAlertSession_.Size));
                            currentAlertSession_ = null;
                        }
                    }
                    catch (Exception ex)
                    {

                        // A close failure discards the session object. Nulling it lets the next
                        // alert start a fresh session.
                        string message = string.Format("Failed to close logs Failed to close logs event session for event {0} of type {1}", qEve.Id, qEve.Event.Id);
                        tracer_.Error(ex, message);
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           message, qEve, false, true);
                        try
                        {
                            // Dispose errors are swallowed so that currentAlertSession_ is still
                            // cleared below.
                            currentAlertSession_.Dispose();
                        }
                        catch
                        {
                        }

                        currentAlertSession_ = null;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Appends a log event to the shared log session, creating it on demand. Unlike alerts,
        /// files are tagged with the session before the event is written.
        /// </summary>
        void HandleLog_(QueuedEvent qEve, ICollection<IFileRepositoryFile> relevantFiles)
        {
            lock (currentLogSessionLock_)
            {
                tracer_.Info(string.Format("Started to handle log for event {0} of type {1}, it will be written to the logs session", qEve.Id, qEve.Event.Id));

                #region CreateLogEventSession
                // A failed creation is traced and the log event is dropped, without an alert.
                if (currentLogSession_ == null)
                {
                    tracer_.Debug(string.Format("Going to create new logs session for event {0} of type {1}", qEve.Id, qEve.Event.Id));

                    try
                    {
                        currentLogSession_ = eventsRepository_.CreateNewEventSession(EventSessionStores.Repository | EventSessionStores.Memory, Event.Types.Log);
                        currentLogSession_.Open();
                        currentLogSession_.Initialize(GetHeaderLine_());
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, string.Format("Failed to create new log session for event {0} of type {1}", qEve.Id, qEve.Event.Id));
                        return;
                    }
                }
                #endregion

                #region AppendFilesToLogsSession

                // Files are attached before the write, so their tag 0 names this session even if
                // the write below then fails.
                if (relevantFiles != null && relevantFiles.Count > 0)
                {
                    string errMessage;
                    AttachFilesToEventSession_(currentLogSession_, qEve, relevantFiles, out errMessage);
                    if (errMessage != null)
                    {
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           errMessage, qEve, false, true);
                    }
                }

                #endregion

                try
                {
                    // Overflow and any other write failure both raise an EventSessionDiscarded
                    // alert and return; only the overflow case is marked as an I/O error.
                    currentLogSession_.Write(qEve.Event);
                }
                catch (OverflowException ex)
                {
                    string errorMessage = string.Format("Failed to write event to log session for event {0} of type {1}", qEve.Id, qEve.Event.Id);
                    tracer_.Error(ex, errorMessage);
                    EnqueueErrorAlert_(Event.Ids.EventSessionDiscarded, Event.Scopes.Agent,
                                       errorMessage, qEve, true, true);
                    return;
                }
                catch (Exception ex)
                {
                    string message = string.Format("Failed to write event to log session for event {0} of type {1}", qEve.Id, qEve.Event.Id);
                    tracer_.Error(ex, message);
                    EnqueueErrorAlert_(Event.Ids.EventSessionDiscarded, Event.Scopes.Agent,
                                       message, qEve, false, true);
                    return;
                }

                #region CloseIfFull
                // Same lock order as the alert path: session lock first, then configLock_.
                lock (configLock_)
                {
                    try
                    {
                        // Same two closing limits as the alert session. A closed session stays in
                        // the repository until a transmission round collects it.
                        if (currentLogSession_.EventsCount >= eventSessionMaxSize_)
                        {
                            currentLogSession_.Close();
                            tracer_.Info(string.Format("Current log session was closed with number of events {0} and size {1}", currentLogSession_.EventsCount, currentLogSession_.Size));
                            currentLogSession_ = null;
                        }
                        else if (currentLogSession_.Size >= eventSessionPhysicalMaxSize_)
                        {
                            currentLogSession_.Close();
                            tracer_.Info(string.Format("Current log session was closed with number of events {0} and size {1}", currentLogSession_.EventsCount, currentLogSession_.Size));
                            currentLogSession_ = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is only traced, with no alert. The session is then dropped
                        // so the next log creates a new one.
                        tracer_.Error(ex, string.Format("Failed to close log event session for event {0} of type {1}", qEve.Id, qEve.Event.Id));
                        try
                        {
                            currentLogSession_.Dispose();
                        }
                        catch
                        {
                        }

                        currentLogSession_ = null;
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Builds numbered error text. For example, a heading "X" and the errors "a" and "b" give
        /// the lines "X", "Error 1: a" and "Error 2: b".
        /// </summary>
        static string CreateStringFromCollection_(string startText, IEnumerable<string> errorList)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(startText);
            int count = 1;
            foreach (string error in errorList)
            {
                strBuilder.AppendLine(String.Format("Error {0}: {1}", count, error));
                count++;
            }

            return strBuilder.ToString();
        }
        #endregion

        #region Event Transmitting
        private void TimingEventsLoop_()
        {
            while (isRunning_)
            {

                // Only a timeout starts a round. A signal from a configuration change or from Stop
                // restarts the loop, which re-reads eventsSendInterval_ or exits because
                // isRunning_ is false.
                if (!timingSynchronizerEvent_.WaitOne(eventsSendInterval_, false))
                {
                    if (IsToTreatEvents_())
                    {
                        TreatWaitingEvents_();
                    }
                }
            }
        }

        private bool IsToTreatEvents_()
        {
            // Decides whether the current tick may transmit under the logging restriction. The
            // maximum-delay rule comes first, then the daily window.
            if (!transferTimeRestrictionEnabled_)
            {
                // transmission should happen no matter of the inspector's status
                return true;
            }

            // Parsed from the data repository on every call; it is null before the first success
            // or when the stored value fails to parse.
            DateTime? lastEventsDispatch = LastEventsDispatch;

            if (lastEventsDispatch.HasValue)
            {
                DateTime currentTime = DateTime.Now;
                TimeSpan timeSinceLastDispatch = currentTime.Subtract(lastEventsDispatch.Value);

                // For example, with a limit of 3600 seconds and a last success two hours ago, the
                // round runs even outside the window.
                if (timeSinceLastDispatch.TotalSeconds > transferTimeMaxDelay_)
                {
                    return true;
                }
            }

            // Normal window. With From 08:00 and To 18:00, 12:00 is allowed and 19:00 is not. Both
            // ends are excluded by the strict comparisons.
            if (transferTimeRestrictionTo_ > transferTimeRestrictionFrom_)
            {
                if (DateTime.Now.TimeOfDay > transferTimeRestrictionFrom_
                    && DateTime.Now.TimeOfDay < transferTimeRestrictionTo_)
                {
                    return true;
                }

                return false;
            }

            // Window across midnight. With From 22:00 and To 06:00, 23:00 and 05:00 are allowed
            // and 12:00 is not. When From equals To, every time but that exact instant is allowed.
            if (DateTime.Now.TimeOfDay > transferTimeRestrictionFrom_ ||
                 DateTime.Now.TimeOfDay < transferTimeRestrictionTo_)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// The EventTransmitter thread body
        /// </summary>
        void TransmitEventsLoop_()
        {
            // Transmit thread body. It batches queued sessions and passes them, with their data
            // files, to the transmitter in one call per batch.
            while (isRunning_)
            {

                // Blocks until sessions arrive, passing transmitLimit_ as the batch bound. An
                // empty or null result just starts another wait, and the loop ends once isRunning_
                // is false.
                ICollection<QueuedEventSession> sessions = transmissionQueue_.DequeueWait(transmitLimit_);

                if (sessions == null || sessions.Count == 0)
                {
                    tracer_.Info("Event transmission queue has nothing to send");
                    continue;
                }

                tracer_.Debug("TransmitEventLoop - Read {0} objects from the transmission queue", sessions.Count);

                List<IFileRepositoryFile> shadowsList = new List<IFileRepositoryFile>(); // do not use Capacity=sessions.Count, cause under IFileRepositoryFile[] there are null values
                List<EventSession> eventsList = new List<EventSession>();
                foreach (QueuedEventSession session in sessions)
                {
                    // Repository sessions with a non-empty tag 2 are skipped: they are waiting on
                    // a transmitter result or a retry. Memory-only sessions are always sent.
                    if ((session.Session.StoreOpt & EventSessionStores.Repository) != EventSessionStores.Repository ||
                        session.Session.RepositoryFile[2] == null || session.Session.RepositoryFile[2] == string.Empty)
                    {
                        // Sessions queued by a repository scan carry no file list, so their shadow
                        // files are looked up by the session id in tag 0.
                        if (session.CheckFiles)
                        {
                            shadowsList.AddRange(ObtainRelevantFiles_(session.Session, false));
                        }

                        if (session.FilesList != null)
                        {
                            foreach (IFileRepositoryFile file in session.FilesList)
                            {
                                // Only files with an empty tag 2 are sent; files whose tag 2 is
                                // set are left out.
                                if ((file[2] == null) || (file[2] == string.Empty))
                                {
                                    shadowsList.Add(file);
                                }
                            }
                        }
                        eventsList.Add(session.Session);
                    }
                }
                // Called even when every session was skipped and both lists are empty.
                TransmitEvents_(eventsList, shadowsList);

                tracer_.Debug("Finished current transmission iteration");
            }
            tracer_.Debug("TransmitEventLoop exited");
        }

        void HandleTransmittedShadow_(RawBytes bytesObj, EventTransmitResult result)
        {
            // Any success updates the last-dispatch time, including a success reported for a data
            // file.
            UpdateLogSubmissionTime_(result);

            // After Succeeded or Failed the file is no longer needed. Only RawBytes in Shadow
            // state are deleted from the shadow repository; the others are left as they are.
            if (result == EventTransmitResult.Succeeded || result == EventTransmitResult.Failed)
            {
                if (bytesObj.State == RawBytes.RawState.Shadow)
                {
                    try
                    {
                        // A path outside the shadow repository is traced as a warning and left
                        // alone.
                        if (!shadowRepos_.IsRepositoryFile(bytesObj.FilePath))
                        {
                            tracer_.Warning("Could not find id of file: {0}", bytesObj.FilePath);
                        }
                        else
                        {
                            IFileRepositoryFile file = shadowRepos_.GetFileByPath(bytesObj.FilePath);
                            file.Delete();
                        }
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to delete shadow from repository: {0}", bytesObj.FilePath);
                    }
                }
                return;
            }

            // RetryLater stamps the current time in tag 2. The file is then left out of the
            // transmit loop until ClearUidIfDelayed_ clears the date in SendAllEvents_.
            if (result == EventTransmitResult.RetryLater)
            {
                try
                {
                    IFileRepositoryFile file = shadowRepos_.GetFileByPath(bytesObj.FilePath);
                    file[2] = DateTime.Now.ToString();
                }
                catch (SOperationAbortedException ex)
                {
                    // FSREPOSITORY_ISPATHELEMENT raises a TamperingDetected alert with the
                    // ShadowRepository code through the normal Dispatch path, using the mapped
                    // action.
                    if ((Errors)ex.Error == Errors.FSREPOSITORY_ISPATHELEMENT)
                    {
                        Event tamperingEvent =
                            new Event(Event.Ids.TamperingDetected, Event.Scopes.Service);

                        tamperingEvent[Event.Attributes.TamperingCode] =
                            Event.SubIds.ShadowRepository.ToString();

                        Dispatch(tamperingEvent, null, EventActions.Alert);
                    }                    
                    tracer_.Error(ex);
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex);
                }
            }
        }

        private void UpdateLogSubmissionTime_(EventTransmitResult result)
        {
            // Event was successfully sent - remember when
            if (result == EventTransmitResult.Succeeded)
            {
                // Stored as DateTime.Now.ToString() with the current culture, which DateTime.Parse
                // in LastEventsDispatch reads back.
                dataRepository_.StoreData(LAST_LOGS_DISPATCH_STORE_KEY, DateTime.Now.ToString(), true);
            }
        }

        void HandleTransmittedEvent_(FileInfo eventFile, EventTransmitResult result)
        {
            #region RepositoryCommit
            // The session is looked up by its file path. A path the repository does not know only
            // produces a warning below.
            EventSession es = eventsRepository_.GetSessionByPath(eventFile.FullName);

            UpdateLogSubmissionTime_(result);

            // The event is raised before the session is deleted, and it is raised even when the
            // session cannot be found.
            if (result == EventTransmitResult.Succeeded && LogsSentSuccessfully != null)
            {
                LogsSentSuccessfully();
            }

            if (es != null)
            {
                // Taken so that deleting or stamping a session does not overlap a repository scan
                // that reads its tag 2.
                lock (eventSessionLock_)
                {
                    // Failed deletes the session just as Succeeded does, so a failed session is
                    // not sent again.
                    if (result == EventTransmitResult.Failed || result == EventTransmitResult.Succeeded)
                    {
                        es.Delete();
                    }
                    else if (result == EventTransmitResult.RetryLater)
                    {
                        // The timestamp both keeps the session out of TransmitEventsLoop_ and
                        // starts the retransmissionInterval_ countdown checked by IsToRetransmit_.
                        es.RepositoryFile[2] = DateTime.Now.ToString();
                    }
                }
            }
            else
            {
                tracer_.Warning("The file {0} was not found in the repository", eventFile.FullName);
            }
            #endregion
        }

        void TransmitEvents_(ICollection<EventSession> sessions, ICollection<IFileRepositoryFile> relevantRawBytes)
        {
            tracer_.Debug("Before event sessions transmission");
            // Transmitter errors are only traced; queued sessions that were dequeued for this
            // batch are not put back.
            try
            {
                transmitter_.SendEvents(sessions, relevantRawBytes);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to transmit event sessions");
            }
        }

        /// <summary>
        /// Returns the shadow files whose tag 0 equals the session id. With getFilesWithUid false
        /// it keeps files with an empty tag 2; with true, files with a non-empty tag 2. Files
        /// without a tag 1 are skipped.
        /// </summary>
        IEnumerable<IFileRepositoryFile> ObtainRelevantFiles_(EventSession session, bool getFilesWithUid)
        {
            IFileRepository repos;
            // Only the repository reference is read under configLock_; the lookups below run
            // outside the lock.
            lock (configLock_)
            {
                repos = shadowRepos_;
            }

            ICollection<string> fileIds = repos.GetFileIdsByTagValue(0, session.SessionId);

            List<IFileRepositoryFile> filesList = new List<IFileRepositoryFile>();
            List<string> errorList = new List<string>();

            foreach (string id in fileIds)
            {
                try
                {
                    IFileRepositoryFile current = shadowRepos_.GetFileById(id);
                    // && binds tighter than ||, so this reads as "wants uid and has one" or "wants
                    // none and has none".
                    if (getFilesWithUid && (current[2] != null && current[2] != String.Empty) ||
                        !getFilesWithUid && (current[2] == null || current[2] == String.Empty))
                    {
                        if (!string.IsNullOrEmpty(current[1]))
                        {
                            filesList.Add(current);
                        }
                        else
                        {
                            tracer_.Error("Dispatcher: Tag is null or empty for file {0}", current.Id);
                        }
                    }
                }
                catch (SOperationAbortedException ex)
                {
                    tracer_.Error(ex);
                    errorList.Add(ex.ToString());
                }
                catch (Exception ex)
                {
                    errorList.Add(ex.ToString());
                }
            }

            // Lookup failures on any file raise a TamperingDetected alert with the
            // ShadowRepository code; the files found are still returned.
            if (errorList.Count > 0)
            {
                string text = string.Format("Failed to retreive files for session id {0}", session.SessionId);
                string errorMessage = CreateStringFromCollection_(text, errorList);

                EnqueueErrorAlert_(Event.Ids.TamperingDetected, Event.SubIds.ShadowRepository,
                                   Event.Scopes.Service, errorMessage, currentUser_, EffectivePolicies, null, false, true);
            }

            return filesList;
        }
        #endregion

        /// <summary>
        /// Overload that takes the user, the effective policies and the id from the queued event
        /// that caused the error.
        /// </summary>
        private void EnqueueErrorAlert_(Event.Ids errorId, Event.Scopes scope, string errorMessage,
                                    QueuedEvent qEve, bool isIoError, bool lockTransmissionQueue)
        {
            EnqueueErrorAlert_(errorId, scope, errorMessage, qEve.User, qEve.EffectivePolicies,
                               qEve.Id, isIoError, lockTransmissionQueue);
        }

        /// <summary>
        /// Overload without a tampering sub-id.
        /// </summary>
        private void EnqueueErrorAlert_(Event.Ids errorId, Event.Scopes scope, string errorMessage, string user, string effectivePolicy,
                                    string eventId, bool isIoError, bool lockTransmissionQueue)
        {

            EnqueueErrorAlert_(errorId, null, scope, errorMessage, user, effectivePolicy, eventId, isIoError, lockTransmissionQueue);
        }

        /// <summary>
        /// Builds an alert describing a dispatcher error, routes it through the action mapping like
        /// any event, and stores or queues it according to the work mode and whether the error was
        /// an I/O error.
        /// </summary>
        private void EnqueueErrorAlert_(Event.Ids errorId, Event.SubIds? subID, Event.Scopes scope, string errorMessage, string user, string effectivePolicy,
                                    string eventId, bool isIoError, bool lockTransmissionQueue)
        {
            tracer_.Info(string.Format("Going to enqueue alert with message: {0}", errorMessage));
            Event eve = new Event(errorId, Event.Types.Alert, scope, user);
            eve[Event.Attributes.EffectivePolicies] = effectivePolicy;
            // The id links the alert to the original event; it is absent when that event never got
            // an id.
            if (eventId != null)
            {
                eve[Event.Attributes.SecurityIncidentIdentifier] = eventId;
            }
            eve[Event.Attributes.Details] = errorMessage;

            // The mapping can turn the error into a log or drop it. Ignore ends the method here.
            EventActions action = GetActionForEvent_(eve);
            if (action == EventActions.Ignore)
            {
                tracer_.Info(string.Format("Event with id {0} will be ignored!", eve.Id));
                return;
            }
            if (action == EventActions.Alert)
            {
                eve.Type = Event.Types.Alert;
            }
            else if (action == EventActions.Log)
            {
                eve.Type = Event.Types.Log;
            }

            // Only tampering alerts carry the sub-id, stored as its enum name in TamperingCode.
            if (errorId == Event.Ids.TamperingDetected && subID != null)
            {
                eve[Event.Attributes.TamperingCode] = subID.ToString();
            }

            // Offline without I/O error: repository only. Online without I/O error: repository
            // plus memory. Online with I/O error: memory only. Offline with I/O error: the alert
            // is only traced, because nothing would send a memory session.
            EventSessionStores stores;
            if (workMode_ == EventDispatcherWorkModes.Offline && (isIoError == false))
            {
                stores = EventSessionStores.Repository;
            }
            else if (workMode_ == EventDispatcherWorkModes.Online && (isIoError == false))
            {
                stores = EventSessionStores.Repository | EventSessionStores.Memory;
            }
            else if (workMode_ == EventDispatcherWorkModes.Online && (isIoError == true))
            {
                stores = EventSessionStores.Memory;
            }
            else
            {
                tracer_.Error("Unable to trasmit or create error alert with data: " + errorMessage);
                return;
            }

            try
            {
                // Callers already holding this monitor pass false. The try/finally releases it on
                // every return path below.
                if (lockTransmissionQueue)
                {
                    Monitor.Enter(transmissionQueue_);
                }

                EventSession es = null;
                try
                {
                    es = CreateSLGForSingleAlert_(eve, stores);
                }
                catch (SOperationAbortedException ioEx)
                {
                    // Same fallback as HandleOnlineAlert_: when the repository part fails to
                    // initialize, one more attempt with memory alone.
                    if ((Errors)ioEx.Error == Errors.EVENTSESSION_NOT_INITIALIZED &&
                        (stores & EventSessionStores.Repository) == EventSessionStores.Repository)
                    {
                        stores = EventSessionStores.Memory;
                        try
                        {
                            es = CreateSLGForSingleAlert_(eve, stores);
                            tracer_.Info("SLG was created for error");
                        }
                        catch (Exception ex)
                        {
                            tracer_.Error(ex, "Unable to trasmit or create error alert with data: " + errorMessage);
                            return;
                        }
                    }
                    else
                    {
                        tracer_.Error("Unable to trasmit or create error alert with data: " + errorMessage);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Unable to trasmit or create error alert with data: " + errorMessage);
                    return;
                }

                // Online alerts, and any memory-only session whatever its action, are queued at
                // once, since nothing else would find a memory-only session. Repository-backed
                // logs wait for the next repository scan.
                if (workMode_ == EventDispatcherWorkModes.Online)
                {
                    if (action == EventActions.Alert || stores == EventSessionStores.Memory)
                    {
                        // Put in the transmission queue
                        transmissionQueue_.Enqueue(new QueuedEventSession(es, null, false));
                        tracer_.Info("Error was enqueued to transmission queue as an alert");
                    }
                    else // status == Logs
                    {
                        tracer_.Info("Error was persisted in the repository");
                    }
                }
                else // workMode == offline
                {
                    // Write to repository
                    tracer_.Info("Error was persisted in the repository");
                }
            }
            finally
            {
                if (lockTransmissionQueue)
                {
                    Monitor.Exit(transmissionQueue_);
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds an XML-like element from the dictionary. For example, { a: 1, b: 2 } becomes
        /// &lt;H a="1" b="2" /&gt;. The length test is always true after "&lt;H", so every pair
        /// gets a leading space.
        /// </summary>
        private void SetSlgHeaderInfo_(IDictionary infoDic)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<H");

            foreach (DictionaryEntry entry in infoDic)
            {
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }

                // Keys and values are written with ToString and are not escaped, so quotes or
                // angle brackets in them go into the header unchanged.
                sb.AppendFormat("{0}=\"{1}\"", entry.Key, entry.Value);
            }

            sb.Append(" />");

            slgHeaderLine_ = sb.ToString();
        }

        /// <summary>
        /// Throws ArgumentNullException naming the first missing part. The processing chain XML and
        /// configuration are optional.
        /// </summary>
        private static void ValidateConfiguration_(EventDispatcherInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (info.ShadowRepository == null)
            {
                throw new ArgumentNullException("info.ShadowRepository");
            }
            if (info.EffectivePolicies == null)
            {
                throw new ArgumentNullException("info.EffectivePolicies");
            }
            if (info.EventsRepository == null)
            {
                throw new ArgumentNullException("info.EventsRepository");
            }
            if (info.EventSessionEncryptor == null)
            {
                throw new ArgumentNullException("info.EventSessionEncryptor");
            }
            if (info.SlgHeaderInfo == null)
            {
                throw new ArgumentNullException("info.SlgHeaderInfo");
            }
        }

        /// <summary>
        /// Copies info into the fields while the caller holds configLock_. Zero or negative limits
        /// and null parts keep the current values, so limits never set stay zero.
        /// </summary>
        private void SetConfigValues_(EventDispatcherInfo info)
        {
            defaultAction_ = info.DefaultAction;

            if (info.EventActionsMapping != null)
            {
                eventActionsMapping_ = info.EventActionsMapping;
            }

            // A non-positive count leaves the previous maximum, which is zero the first time and
            // then closes each session after every write.
            if (info.EventSessionMaxSize > 0)
            {
                eventSessionMaxSize_ = info.EventSessionMaxSize;
            }

            if (info.EventSessionPhysicalMaxSize > 0)
            {
                eventSessionPhysicalMaxSize_ = info.EventSessionPhysicalMaxSize;
            }

            if (info.EffectivePolicies != null)
            {
                effectivePolicies_ =
                    info.EffectivePolicies;
            }

            if (info.ShadowRepository != null)
            {
                shadowRepos_ = info.ShadowRepository;
            }

            if (info.EventSessionsTransmitLimit > 0)
            {
                transmitLimit_ = info.EventSessionsTransmitLimit;
            }

            if (info.SlgHeaderInfo != null)
            {
                SetSlgHeaderInfo_(info.SlgHeaderInfo);
            }
        }

        /// <summary>
        /// Complete the transmission of all previously remained
        /// events.
        /// </summary>
        void TreatWaitingEvents_()
        {
            // Returns at once while another round or SendAllEvents_ holds the flag, so timer ticks
            // never overlap a transmission round.
            if (Interlocked.CompareExchange(ref transmissionInProgress_, 1, 0) == 1)
            {
                tracer_.Info("Transmission in progress, treat waiting events will do nothing");
                return;
            }

            try
            {
                // Closing the open sessions first lets the events collected since the last round
                // be found in the scan below.
                CloseActiveSessions_();

                ICollection<EventRepositoryException> errors = null;
                EventSession[] allSessions = null;
                try
                {
                    // errors receives per-session read problems, while a thrown exception leaves
                    // allSessions null.
                    allSessions = eventsRepository_.GetSortedSessions(out errors);
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to obtain the event sessions!");
                    // Repository failures are reported through SendFailedToSendEvents_, which
                    // raises at most one alert a day.
                    SendFailedToSendEvents_("Failed to obtain the event sessions from the repository!");
                }

                if (errors != null && errors.Count > 0)
                {
                    SendFailedToSendEvents_(CreateEventRepositoryErrors_(errors));
                }

                // Nothing to queue. The finally block still clears the transmission flag.
                if (allSessions == null || allSessions.Length <= 0)
                {
                    tracer_.Debug("SenderTimer - No event sessions were retrieved from the repository");
                    return;
                }

                tracer_.Debug("SenderTimer - Retrieved {0} event sessions from repository", allSessions.Length);

                List<QueuedEventSession> toEnQueue = new List<QueuedEventSession>();

                // Held during the whole scan and enqueue, so no single-alert session can be added
                // in between and the duplicate check below stays valid.
                lock (transmissionQueue_)
                {
                    foreach (EventSession session in allSessions)
                    {
                        // Memory-only sessions have no repository tag and are always queued unless
                        // already in the queue.
                        if ((session.StoreOpt & EventSessionStores.Repository) == EventSessionStores.Repository)
                        {
                            lock (eventSessionLock_)
                            {
                                if (session.RepositoryFile != null &&
                                    session.RepositoryFile[2] != null && session.RepositoryFile[2] != string.Empty)
                                {
                                    // A tag older than retransmissionInterval_ is cleared so the
                                    // transmit loop will accept the session again; a newer tag, or
                                    // one that does not parse as a date, keeps it out of this
                                    // round.
                                    if (IsToRetransmit_(session))
                                    {
                                        session.RepositoryFile[2] = string.Empty;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        // Linear duplicate check by session id through QueuedEventSession.Equals,
                        // which also accepts an EventSession.
                        bool found = false;
                        foreach (QueuedEventSession queueSes in transmissionQueue_)
                        {
                            if (queueSes.Equals(session))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // checkForFiles true makes the transmit loop look up this session's
                            // shadow files by id, since no file list is known here.
                            toEnQueue.Add(new QueuedEventSession(session, null, true));
                        }
                    }

                    // All sessions are enqueued in one call, so the transmit thread receives the
                    // whole scan together.
                    transmissionQueue_.Enqueue(toEnQueue);
                    tracer_.Debug("SenderTimer - Inserted {0} event sessions from repository", toEnQueue.Count);
                }
            }
            finally
            {
                // Cleared on every path, including the early return, so the next tick can run.
                transmissionInProgress_ = 0;
            }
        }

        /// <summary>
        /// True when tag 2 holds a date older than retransmissionInterval_. For example, with 30
        /// minutes, a stamp 31 minutes old is retransmitted and one 20 minutes old is not. A tag
        /// that does not parse as a date gives false.
        /// </summary>
        private bool IsToRetransmit_(EventSession ses)
        {
            DateTime lastAttemptedTransmition = DateTime.Now;
            try
            {
                if (!DateTime.TryParse(ses.RepositoryFile[2], out lastAttemptedTransmition))
                {
                    return false;
                }
            }
            catch (Exception)
            {
            }

            // lastAttemptedTransmition only reaches this line after a successful TryParse, or with
            // its DateTime.Now start value if the tag read throws, which gives false.
            return DateTime.Now - lastAttemptedTransmition > retransmissionInterval_;
        }

        private void SendFailedToSendEvents_(string errorMessage)
        {
            // The time of the last alert of this kind is kept in the data repository, so the daily
            // limit holds across restarts.
            string lastErrorlogDate = dataRepository_.GetData(LAST_FAILED_TO_SEND_EVENTS_LOG_DATE_TIME, false);

            // One day between alerts. For example, repository failures on three ticks in the same
            // hour raise a single SessionNotSentForSometime alert.
            if (lastErrorlogDate == null ||
                (DateTime.Now - Convert.ToDateTime(lastErrorlogDate)) > new TimeSpan(1, 0, 0, 0))
            {
                EnqueueErrorAlert_(Event.Ids.SessionNotSentForSometime, Event.Scopes.Agent,
                                   errorMessage, currentUser_, EffectivePolicies, null, false, true);

                dataRepository_.StoreData(LAST_FAILED_TO_SEND_EVENTS_LOG_DATE_TIME, DateTime.Now.ToString(),
                                          true);
            }
        }

        /// <summary>
        /// Closes and releases both open sessions so the next log or offline alert starts a new
        /// one. Each close runs under its own session lock, alert first and then log.
        /// </summary>
        private void CloseActiveSessions_()
        {
            lock (currentAlertSessionLock_)
            {
                if (currentAlertSession_ != null)
                {
                    try
                    {
                        currentAlertSession_.Close();
                        tracer_.Debug("Current alert session was closed with number of events {0} and size {1}", currentAlertSession_.EventsCount, currentAlertSession_.Size);
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to close the active alert session");
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           "Failed to close the active alert session", currentUser_, EffectivePolicies, null, false, true);
                    }
                    finally
                    {
                        // Cleared even when Close throws, so a session that failed to close is not
                        // written to again.
                        currentAlertSession_ = null;
                    }
                }
            }

            #region CloseActiveLogSession
            lock (currentLogSessionLock_)
            {
                if (currentLogSession_ != null)
                {
                    try
                    {
                        currentLogSession_.Close();
                        tracer_.Info(string.Format("Current log session was closed with number of events {0} and size {1}", currentLogSession_.EventsCount, currentLogSession_.Size));
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to close the active logs session");
                        EnqueueErrorAlert_(Event.Ids.Application, Event.Scopes.Agent,
                                           "Failed to close the active logs session", currentUser_, EffectivePolicies, null, false, true);
                    }
                    finally
                    {
                        currentLogSession_ = null;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds numbered error text from repository errors. For example, two errors give "1) msg
        /// Error:inner" and "2) ..." below a heading line.
        /// </summary>
        private static string CreateEventRepositoryErrors_(IEnumerable<EventRepositoryException> errors)
        {
            StringBuilder strBuild = new StringBuilder();
            strBuild.AppendLine("Failed to obtain sessions, errors:");
            int count = 1;
            foreach (EventRepositoryException ex in errors)
            {
                strBuild.AppendFormat("{0}) {1} Error:{2}\n", count, ex.Message, ex.InnerException);
                count++;
            }

            return strBuild.ToString();
        }

        #region Helper Methods
        /// <summary>
        /// Random GUID text used as a QueuedEvent id when an error alert has to name the event.
        /// </summary>
        private static string CreateEventId_()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Sets tag 0 of each file to the session id, which is how ObtainRelevantFiles_ later finds
        /// them. A failing file is skipped, and errorMessage gathers all failures, or is null when
        /// there are none.
        /// </summary>
        private void AttachFilesToEventSession_(EventSession session, QueuedEvent eve, IEnumerable<IFileRepositoryFile> filesArr, out string errorMessage)
        {
            List<string> errorString = new List<string>();
            foreach (IFileRepositoryFile file in filesArr)
            {
                try
                {
                    file[0] = session.SessionId;
                }
                catch (Exception ex)
                {
                    errorString.Add(ex.ToString());
                    tracer_.Error(ex);
                }
            }

            if (errorString.Count == 0)
            {
                errorMessage = null;
            }
            else
            {
                string errorText;
                if (eve.Id != null)
                {
                    errorText = string.Format("Failed to attach files to session, for event with type {0}, and id {1}", eve.Event.Id, eve.Id);
                }
                else
                {
                    errorText = string.Format("Failed to attach files to session, for event with type {0}", eve.Event.Id);
                }

                errorMessage = CreateStringFromCollection_(errorText, errorString);
            }
        }

        /// <summary>
        /// Passes the event through the processing chain with a context of id, policy, user and
        /// tracer. Exceptions are traced, and processing of the event then continues.
        /// </summary>
        private void ProcessWithChain_(QueuedEvent eve, out string errorMessage)
        {
            errorMessage = null;

            // The context keys "id", "policy", "username" and "tracer" are what the chain
            // receives; "id" is present only when the event already has one.
            IDictionary context = new Hashtable();
            if (eve.Id != null)
            {
                context["id"] = eve.Id;
            }
            context["policy"] = eve.EffectivePolicies;
            context["username"] = eve.User;

            context["tracer"] = tracer_;

            try
            {
                // processor_ is null when no chain XML was given; the resulting exception is
                // caught and traced below.
                processor_.ProcessEvents(new Event[] { eve.Event }, context);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex,
                                string.Format(
                                    "Failed to process event {0} of type {1} in processing chain", eve.Id,
                                    eve.Event.Id));
            }
        }

        /// <summary>
        /// Copies each RawBytes of the event into the shadow repository, or reuses the existing
        /// repository file, and returns the files that made it. Per-file failures go to errorList.
        /// </summary>
        private ICollection<IFileRepositoryFile> HandleEventData_(QueuedEvent eve, out List<string> errorList)
        {
            errorList = new List<string>();
            IFileRepository repos;
            // The repository reference is read once under configLock_ and used for the whole
            // event.
            lock (configLock_)
            {
                repos = shadowRepos_;
            }

            // The capacity is only a hint; files that fail are left out, so the result may be
            // shorter than EventData.
            List<IFileRepositoryFile> retVal = new List<IFileRepositoryFile>(eve.EventData.Length);

            foreach (RawBytes data in eve.EventData)
            {
                // Data outside the repository is copied in. Data already inside it is reused by
                // path in the else branch.
                if (!repos.IsRepositoryFile(data.FilePath))
                {
                    // RawBytes in neither Shadow nor Memory state are skipped without an error.
                    if (data.State == RawBytes.RawState.Shadow)
                    {
                        try
                        {
                            // The new file takes the source file's name and gets the RawBytes id
                            // in tag 1, which ObtainRelevantFiles_ requires to be non-empty.
                            IFileRepositoryFile shadowFile = repos.CreateFile(Path.GetFileName(data.FilePath));
                            tracer_.Info(string.Format("Going to shadow the file {0} for event {1} of type {2}", data.FilePath, eve.Id, eve.Event.Id));
                            shadowFile[1] = data.Id;
                            FileUtils.Copy(data.FilePath, shadowFile);
                            tracer_.Info(string.Format("Shadowed the file {0} successfully for event {1} of type {2}", data.FilePath, eve.Id, eve.Event.Id));
                            retVal.Add(shadowFile);
                        }
                        catch (OverflowException)
                        {
                            // OverflowException from copying a file is not treated as a per-file
                            // error: it leaves the whole method, so HandleEvent_ discards the
                            // event's files and raises an alert.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            tracer_.Error(ex);
                            errorList.Add(ex.ToString());
                            continue;
                        }
                    }
                    else if (data.State == RawBytes.RawState.Memory)
                    {
                        try
                        {
                            string fileName = null;
                            IFileRepositoryFile shadowFile;

                            // In-memory data without a path gets an empty name with the "mem"
                            // extension; otherwise the file takes the path's file name.
                            if (data.FilePath == null)
                            {
                                shadowFile = repos.CreateFile(string.Empty, string.Empty, MEMORY_SHADOWED_EXTENSION);
                                tracer_.Info(string.Format("Going to shadow data in memory for event {0} of type {1}", eve.Id, eve.Event.Id));
                            }
                            else
                            {
                                fileName = Path.GetFileName(data.FilePath);
                                shadowFile = repos.CreateFile(Path.GetFileName(data.FilePath));
                                tracer_.Info(string.Format("Going to shadow {0} in memory for event {1} of type {2}", fileName, eve.Id, eve.Event.Id));
                            }

                            // The bytes come from GetBytes, not from the file path, for data in
                            // Memory state.
                            shadowFile[1] = data.Id;
                            FileUtils.Copy(data.GetBytes(), shadowFile);

                            if (data.FilePath == null)
                            {
                                tracer_.Info(string.Format("Successfully shadowed the data in memory for event {0} of type {1}", eve.Id, eve.Event.Id));
                            }
                            else
                            {
                                tracer_.Info(string.Format("Successfully shadowed {0} in memory for event {1} of type {2}", fileName, eve.Id, eve.Event.Id));
                            }

                            retVal.Add(shadowFile);
                        }
                        catch (Exception ex)
                        {
                            tracer_.Error(ex);
                            errorList.Add(ex.ToString());
                            continue;
                        }
                    }
                }
                else
                {
                    try
                    {
                        IFileRepositoryFile shadowFile = repos.GetFileByPath(data.FilePath);
                        retVal.Add(shadowFile);
                    }
                    catch (SOperationAbortedException ex)
                    {
                        // FSREPOSITORY_ISPATHELEMENT dispatches a TamperingDetected alert as well
                        // as recording the error. The file is then left out.
                        if ((Errors)ex.Error == Errors.FSREPOSITORY_ISPATHELEMENT)
                        {
                            Event tamperingEvent =
                                new Event(Event.Ids.TamperingDetected, Event.Scopes.Service);

                            tamperingEvent[Event.Attributes.TamperingCode] =
                                Event.SubIds.ShadowRepository.ToString();

                            Dispatch(tamperingEvent, null, EventActions.Alert);
                        }
                        
                        tracer_.Error(ex);
                        errorList.Add(ex.ToString());
                        continue;
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex);
                        errorList.Add(ex.ToString());
                        continue;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Creates, opens, initializes with the header, writes the one event and closes a new alert
        /// session, in that order. The session is returned already closed.
        /// </summary>
        private EventSession CreateSLGForSingleAlert_(Event eve, EventSessionStores sessionStores)
        {
            EventSession es = eventsRepository_.CreateNewEventSession(sessionStores, Event.Types.Alert);
            es.Open();
            es.Initialize(GetHeaderLine_());
            es.Write(eve);
            es.Close();
            return es;
        }

        /// <summary>
        /// Reads the header under configLock_ so a concurrent SetSlgHeaderInfo cannot be seen
        /// halfway.
        /// </summary>
        private string GetHeaderLine_()
        {
            string retVal;
            lock (configLock_)
            {
                retVal = slgHeaderLine_;
            }

            return retVal;
        }

        /// <summary>
        /// Shared body of the public Dispatch overloads. Any exception is traced and the result
        /// computed so far is returned; an exception from preprocessing returns Error.
        /// </summary>
        private DispatchResult Dispatch_(Event eve, RawBytes[] eventData, EventActions action, bool checkAction,
                                    string userName, PolicyTypes policyType)
        {
            DispatchResult retVal = DispatchResult.Error;
            try
            {
                QueuedEvent qEve;
                retVal = EventPreprocess_(eve, eventData, action, checkAction, userName, policyType, out qEve);
                
                // Only Store and Sent results enqueue the event; Ignored and Error leave it out.
                if(retVal != DispatchResult.Ignored && retVal != DispatchResult.Error)
                {
                    eventsQueue_.Enqueue(qEve);
                }
            }

            catch (Exception ex)
            {
                tracer_.Error(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Decides the action and result, sets type, policy type, user and IPv4 address on the
        /// event, and builds the QueuedEvent. It returns Ignored without building one when either
        /// the caller's or the resolved action is Ignore.
        /// </summary>
        protected DispatchResult EventPreprocess_(Event eve, RawBytes[] eventData, EventActions action, bool checkAction, string userName, PolicyTypes policyType, out QueuedEvent qEve)
        {
            DispatchResult dispatchRes = DispatchResult.Store;
            qEve = null;

            // The caller's action is checked even when checkAction later replaces it with the
            // mapped action.
            if (action == EventActions.Ignore)
            {
                return DispatchResult.Ignored;
            }

            EventActions action1;
            string user1;
            lock (configLock_)
            {
                // With checkAction the mapped action, or defaultAction_, wins; otherwise the
                // caller's action is used as given.
                action1 = checkAction ? GetActionForEvent_(eve) : action;
                if (action1 == EventActions.Ignore)
                {
                    return DispatchResult.Ignored;
                }

                // Offline, every accepted event reports Store, because it is only persisted.
                if (workMode_ == EventDispatcherWorkModes.Offline)
                {
                    dispatchRes = DispatchResult.Store;
                }
                else
                {
                    // Online, an Alert by the resolved action reports Sent; the check below then
                    // turns the result back to Store when the caller passed Log.
                    if (action1 == EventActions.Alert)
                    {
                        dispatchRes = DispatchResult.Sent;
                    }

                    if (action == EventActions.Log)
                    {
                        dispatchRes = DispatchResult.Store;
                    }
                }

                // The event type follows the resolved action; other actions leave the type as the
                // caller set it.
                if (action1 == EventActions.Alert)
                {
                    eve.Type = Event.Types.Alert;
                }
                else if (action1 == EventActions.Log)
                {
                    eve.Type = Event.Types.Log;
                }

                // Stored as the enum's integer value in text form.
                eve[Event.Attributes.PolicyType] = ((int)policyType).ToString();

                // User order: explicit userName, then the event's own User attribute when set,
                // then currentUser_.
                user1 = currentUser_;
                if (userName != null)
                {
                    user1 = userName;
                }
                else if (eve.Contains(Event.Attributes.User) && eve.User != null)
                {
                    user1 = eve.User;
                }

                // A missing IPv4 attribute is filled with the host's addresses. An empty string is
                // stored when none are found or lookup fails.
                if (!eve.Contains(Event.Attributes.IP4Address))
                {
                    eve[Event.Attributes.IP4Address] = GenerateIP4Address_();
                }

                // The id is null here; HandleEvent_ assigns one only when an error alert needs to
                // reference the event.
                qEve = new QueuedEvent(eve, action1, eventData, null, user1, effectivePolicies_);
            }
            return dispatchRes;
        }

        /// <summary>
        /// Joins the host's non-loopback IPv4 addresses with MultivalueDelimiter. For example,
        /// addresses A and B give A, the delimiter, then B, with the trailing delimiter removed.
        /// </summary>
        private string GenerateIP4Address_()
        {
            string res = String.Empty;
            try
            {
                StringBuilder addresses = new StringBuilder();
                IEnumerable<IPAddress> addressList = GetAddressList_();
                foreach (IPAddress ipAddress in addressList)
                {
                    // IPv6 and loopback addresses are left out.
                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ipAddress))
                    {
                        addresses.Append(ipAddress);
                        addresses.Append(ClientConstants.MultivalueDelimiter);
                    }
                }
                // Cuts off the delimiter appended after the last address.
                if (addresses.Length > 0) res = addresses.ToString(0, addresses.Length - ClientConstants.MultivalueDelimiter.Length);
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Failed to retrieve ip addresses");
            }
            return res;
        }

        private IEnumerable<IPAddress> GetAddressList_()
        {
            try
            {
                // Dns.GetHostEntry with an empty string returns the local host's addresses.
                return Dns.GetHostEntry(string.Empty).AddressList;
            }
            catch (Exception ex)
            {
                // Falls back to a lookup by the local host name. An exception from this second
                // lookup reaches GenerateIP4Address_, which traces it.
                tracer_.Warning(ex, "Failed getting default host name, trying with host name {0}", Dns.GetHostName());
                return Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            }
        }

        /// <summary>
        /// Looks up the event's integer id in eventActionsMapping_ and falls back to defaultAction_
        /// when no entry exists.
        /// </summary>
        private EventActions GetActionForEvent_(Event eve)
        {
            EventActions retVal = defaultAction_;
            if (eventActionsMapping_.Contains((int)eve.Id))
            {
                retVal = (EventActions)eventActionsMapping_[(int)eve.Id];
            }

            return retVal;
        }

        /// <summary>
        /// Throws EVENTDISPATCHER_INVALIDOP_NOTSTARTED when a running dispatcher is expected and
        /// EVENTDISPATCHER_INVALIDOP_STARTED when a stopped one is expected. It returns silently on
        /// a match.
        /// </summary>
        protected void CheckIsRunning_(bool expectedValue)
        {
            if (expectedValue == isRunning_)
            {
                return;
            }

            if (expectedValue)
            {
                throw new SOperationAbortedException(Errors.EVENTDISPATCHER_INVALIDOP_NOTSTARTED,
                                                     "The EventDispatcher Start method wasn't called!");
            }
            else
            {
                throw new SOperationAbortedException(Errors.EVENTDISPATCHER_INVALIDOP_STARTED,
                                                     "The EventDispatcher is already running!");
            }
        }

        /// <summary>
        /// Sends every stored session now, in batches of transmitLimit_, directly through
        /// TransmitEvents_ rather than the queue. Retry stamps are cleared whatever their age.
        /// </summary>
        private void SendAllEvents_()
        {
            if (Interlocked.CompareExchange(ref transmissionInProgress_, 1, 0) == 1)
            {
                tracer_.Info("Transmission in progress, send all events will do nothing");
                return;
            }
            
            try
            {
                tracer_.Info("Send all events method was called");
                // Open sessions are closed first so their events are part of this send.
                CloseActiveSessions_();

                ICollection<EventRepositoryException> errors = null;
                EventSession[] allSessions = null;
                string errorMessage = null;
                try
                {
                    allSessions = eventsRepository_.GetSortedSessions(out errors);
                }
                catch (Exception ex)
                {
                    errorMessage = "Failed to obtain the event sessions from the repository!";
                    tracer_.Error(ex, errorMessage);
                }

                if (errors == null || errors.Count > 0)
                {
                    errorMessage = CreateEventRepositoryErrors_(errors);
                    tracer_.Error(string.Format("Error occurred while retrieving all sessions: {0}", errorMessage));
                }

                // With no sessions and no error message there is nothing to send.
                if (((allSessions == null) || allSessions.Length <= 0))
                {
                    if (errorMessage == null)
                    {
                        return;
                    }
                }
                int nAllSessions = 0;
                if (allSessions != null)
                    nAllSessions = allSessions.Length;

                // The limit is copied once under configLock_ and used for the whole send.
                int transmitLimit;
                lock (configLock_)
                {
                    transmitLimit = transmitLimit_;
                }
                List<IFileRepositoryFile> shadowList = new List<IFileRepositoryFile>();
                List<EventSession> sessionList = new List<EventSession>();
                int index = 0;

                // Outer loop: one transmitter call per batch. For example, 7 eligible sessions
                // with a limit of 3 give batches of 3, 3 and 1.
                while (index < nAllSessions)
                {
                    if (shadowList.Count > 0)
                    {
                        shadowList.Clear();
                    }

                    if (sessionList.Count > 0)
                    {
                        sessionList.Clear();
                    }

                    int count = 0;
                    // Skipped sessions advance index without counting, so each batch holds up to
                    // transmitLimit sessions that are actually sent.
                    while ((count < transmitLimit) && (index < allSessions.Length))
                    {
                        EventSession tempSession = allSessions[index];

                        lock (eventSessionLock_)
                        {
                            // Sessions without a repository file cannot hold a tag and are
                            // skipped.
                            if (tempSession.RepositoryFile == null)
                            {
                                index += 1;
                                continue;
                            }

                            // A date in tag 2 from RetryLater is cleared here whatever its age,
                            // unlike the interval check in TreatWaitingEvents_.
                            ClearUidIfDelayed_(tempSession);
                            // Tag 2 values that do not parse as a date survive ClearUidIfDelayed_,
                            // and those sessions are left out.
                            if (tempSession.RepositoryFile[2] == null || tempSession.RepositoryFile[2] == string.Empty)
                            {
                                IEnumerable<IFileRepositoryFile> cur = ObtainRelevantFiles_(tempSession, false);
                                if (cur != null)
                                {
                                    shadowList.AddRange(cur);
                                }
                                sessionList.Add(tempSession);

                                count++;
                            }
                            index += 1;
                        }
                    }

                    // A repository error becomes an extra alert session added to the last batch,
                    // only when that batch has room and every session has been scanned.
                    if (errorMessage != null && count != transmitLimit && index == nAllSessions)
                    {
                        Event errorEvent = new Event(Event.Ids.Application, Event.Types.Alert, Event.Scopes.Agent, currentUser_);
                        errorEvent[Event.Attributes.EffectivePolicies] = EffectivePolicies;
                        errorEvent[Event.Attributes.Details] = errorMessage;
                        EventSession sessionAlert = CreateSLGForSingleAlert_(errorEvent, EventSessionStores.Repository | EventSessionStores.Memory);
                        sessionList.Add(sessionAlert);
                        index++;
                    }

                    // Called once per batch. The lists are cleared at the top of the next pass, so
                    // the transmitter must not keep them after the call.
                    TransmitEvents_(sessionList, shadowList);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
            finally
            {
                transmissionInProgress_ = 0;
            }
        }

        /// <summary>
        /// When a session's tag 2 parses as a date, clears it, and also clears date-valued tag 2 on
        /// the session's shadow files that carry a tag 2. Any exception is swallowed.
        /// </summary>
        private void ClearUidIfDelayed_(EventSession ses)
        {
            if (ses.RepositoryFile[2] != null)
            {
                try
                {
                    DateTime res;
                    // Tag 2 values that do not parse as a date are left untouched.
                    if (DateTime.TryParse(ses.RepositoryFile[2], out res) == true)
                    {
                        ses.RepositoryFile[2] = string.Empty;

                        DateTime dt;
                        // getFilesWithUid true selects the files whose tag 2 is set, so only those
                        // are checked for a date.
                        foreach (IFileRepositoryFile repFile in ObtainRelevantFiles_(ses, true))
                        {
                            if (DateTime.TryParse(repFile[2], out dt) == true)
                            {
                                repFile[2] = null;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs once when going online. A persistent transmitter is asked to resume its pending
        /// items; otherwise every tag 2 is cleared so all sessions and shadows become eligible
        /// again.
        /// </summary>
        private void continueTransmission_()
        {
            // The transmitter's Persistant flag decides which of the two paths runs.
            if ( transmitter_.Persistant )
            {
                ResendPersistentEvents_();
            }
            else
            {
                // Events first, then shadows. Each clears tag 2 wherever it is non-empty, dates
                // included.
                RemoveUidFromEvents_();
                RemoveUidFromShadows_();
            }
            
        }

        /// <summary>
        /// Clears tag 2 of every stored session under eventSessionLock_. A repository read failure
        /// is traced and nothing is changed.
        /// </summary>
        private void RemoveUidFromEvents_()
        {
            EventSession[] allSessions = null;
            try
            {
                ICollection<EventRepositoryException> errors;
                allSessions = eventsRepository_.GetSortedSessions(out errors);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to obtain the event sessions from the repository!");
            }
            if (allSessions != null)
            {
                foreach (EventSession session in allSessions)
                {
                    // event file is locked
                    lock (eventSessionLock_)
                    {
                        if (session.RepositoryFile != null &&
                            session.RepositoryFile[2] != null && session.RepositoryFile[2] != string.Empty)
                        {
                            session.RepositoryFile[2] = string.Empty;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears tag 2 of every shadow file. A failure on a single file is not caught here and
        /// ends the loop.
        /// </summary>
        private void RemoveUidFromShadows_()
        {
            ICollection<string> ids = null;
            try
            {
                ids = shadowRepos_.GetFileIds();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed To obtain shadow list");
            }
            if (ids != null)
            {
                foreach (string id in ids)
                {
                    IFileRepositoryFile shadow = shadowRepos_.GetFileById(id);
                    if (shadow[2] != null && shadow[2] != string.Empty)
                    {
                        shadow[2] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the pending ids of sessions and shadows, passes them to SendPersistantEvents,
        /// then sends the shadow files found unsent as a separate batch with no sessions.
        /// </summary>
        private void ResendPersistentEvents_()
        {
            List<IFileRepositoryFile> unsentShadows = new List<IFileRepositoryFile>();                       
            ICollection<string> unsentEvents = GetEventsInTransmission_(unsentShadows);
            ICollection<string> unsentShadowsIds = GetShadowsInTransmission_(unsentShadows);

            tracer_.Info("Trying to continue sending {0} events and {1} shadows", unsentEvents.Count, unsentShadowsIds.Count);
            // The counts are traced before the call, so the log shows what was handed to the
            // transmitter.
            transmitter_.SendPersistantEvents(unsentEvents, unsentShadowsIds);
            // unsentShadows holds the empty-tag files of sessions with pending ids, plus shadows
            // whose session no longer exists.
            transmitter_.SendEvents(null, unsentShadows);
        }

        /// <summary>
        /// Returns the distinct non-date tag 2 values of stored sessions, and adds the empty-tag
        /// shadow files of each such session to unsentShadows. A repository exception returns an
        /// empty list.
        /// </summary>
        private ICollection<string> GetEventsInTransmission_( List<IFileRepositoryFile> unsentShadows)
        {
            EventSession[] allSessions = null;

            String errorMessage = null;
            List<string> eventUids = new List<string>();
            try
            {
                ICollection<EventRepositoryException> errors;
                allSessions = eventsRepository_.GetSortedSessions(out errors);
                if (errors.Count > 0)
                {
                    errorMessage = CreateEventRepositoryErrors_(errors);
                    tracer_.Error(string.Format("Error occured while retreiving all sessions: {0}", errorMessage));
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Failed to obtain the event sessions from the repository!";
                tracer_.Error(ex, errorMessage);
                return eventUids;
            }

            
            if (allSessions != null || errorMessage != null)
            {
                foreach (EventSession session in allSessions)
                {
                    // event file is locked
                    lock (eventSessionLock_)
                    {
                        if (session.RepositoryFile != null &&
                            session.RepositoryFile[2] != null && session.RepositoryFile[2] != string.Empty)
                        {
                            DateTime tempTime;
                            // A date means a RetryLater stamp, not a pending id, so the session is
                            // left out.
                            if (DateTime.TryParse(session.RepositoryFile[2], out tempTime))
                            {
                                continue;
                            }

                            // Each id is taken once, even when several sessions share it, and its
                            // shadows are added once with it.
                            if (!eventUids.Contains(session.RepositoryFile[2]))
                            {
                                eventUids.Add(session.RepositoryFile[2]);
                                IEnumerable<IFileRepositoryFile> relevantShadows = ObtainRelevantFiles_(session, false);
                                if (relevantShadows != null)
                                {
                                    unsentShadows.AddRange(relevantShadows);
                                }
                            }
                        }
                    }
                }
            }
            return eventUids;

        }

        /// <summary>
        /// Returns the distinct non-date tag 2 values of shadow files. Shadows with an empty tag
        /// whose session no longer exists are added to unsentShadows.
        /// </summary>
        private ICollection<string> GetShadowsInTransmission_(ICollection<IFileRepositoryFile> unsentShadows)
        {
            List<string> shadowUids = new List<string>();
            ICollection<string> ids = null;
            try
            {
                ids = shadowRepos_.GetFileIds();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed To obtain shadow list");
            }
            if (ids != null)
            {
                foreach (string id in ids)
                {
                    try
                    {
                        IFileRepositoryFile shadow = shadowRepos_.GetFileById(id);
                        if (shadow[2] != null && shadow[2] != string.Empty)
                        {
                            DateTime temptime;
                            // A date in tag 2 is a RetryLater stamp, so the shadow is left out of
                            // both lists.
                            if (DateTime.TryParse(shadow[2], out temptime))
                            {
                                continue;  // shadow is already sent
                            }                                                        
                            else if (!shadowUids.Contains(shadow[2]))
                            {
                                shadowUids.Add(shadow[2]);
                            }
                        }
                        else  // if no transmitt uid then maybe session was not sent
                        {
                            // A shadow with no tag whose session is still stored is left for that
                            // session's normal transmission.
                            if (!eventsRepository_.IsSessionExists(shadow[0]))
                            {
                                unsentShadows.Add(shadow);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        tracer_.Error(ex, "Cannot find shodow file, continuing...");
                    }
                }
            }

            return shadowUids;

        }

        #endregion

        /// <summary>
        /// One entry of the handling queue: the event with its resolved action, data files, user
        /// and effective policies. The id stays null until HandleEvent_ needs one.
        /// </summary>
        protected class QueuedEvent : IDisposable
        {
            private Event event_;
            private string id_;
            private EventActions action_;
            private RawBytes[] eventData_;
            private string user_;
            private string effectivePolicies_;

            public QueuedEvent(Event eve, EventActions action, RawBytes[] eventData, string id, string user, string effectivePolicies)
            {
                event_ = eve;
                // Always null when built by EventPreprocess_.
                id_ = id;
                action_ = action;
                eventData_ = eventData;
                user_ = user;
                effectivePolicies_ = effectivePolicies;
            }

            public Event Event
            {
                get
                {
                    return event_;
                }
                set
                {
                    event_ = value;
                }
            }

            public RawBytes[] EventData
            {
                get
                {
                    return eventData_;
                }
                set
                {
                    eventData_ = value;
                }
            }

            public EventActions Action
            {
                get
                {
                    return action_;
                }
                set
                {
                    action_ = value;
                }
            }

            public string Id
            {
                get
                {
                    return id_;
                }
                set { id_ = value; }
            }

            public string User
            {
                get { return user_; }
                set { user_ = value; }
            }

            public string EffectivePolicies
            {
                get { return effectivePolicies_; }
                set { effectivePolicies_ = value; }
            }

            #region IDisposable Members

            /// <summary>
            /// Turns off DeleteFileOnDisposal on each RawBytes before disposing it. Does nothing
            /// when there are no data files.
            /// </summary>
            public void Dispose()
            {
                if (EventData != null)
                    foreach (RawBytes bytes in EventData)
                    {
                        bytes.DeleteFileOnDisposal = false;
                        bytes.Dispose();
                    }
            }

            #endregion
        }

        /// <summary>
        /// One entry of the transmission queue: a session, an optional known file list and a flag
        /// asking the transmit loop to look files up by session id.
        /// </summary>
        private class QueuedEventSession
        {
            private readonly EventSession session_;
            private readonly IEnumerable<IFileRepositoryFile> filesList_;
            /// <summary>
            /// True for sessions found by a repository scan, whose files must be looked up; false
            /// when FilesList already names them.
            /// </summary>
            private readonly bool checkFiles_;

            public QueuedEventSession(EventSession session, IEnumerable<IFileRepositoryFile> filesList, bool checkForFiles)
            {
                session_ = session;
                filesList_ = filesList;
                checkFiles_ = checkForFiles;
            }

            /// <summary>
            /// Equal to another entry, or to a bare EventSession, with the same SessionId. A null
            /// session is never equal, and this lets TreatWaitingEvents_ test the queue against
            /// repository sessions directly.
            /// </summary>
            public override bool Equals(Object obj)
            {
                EventSession session = obj as EventSession;
                if (session != null)
                {
                    return Session != null && Session.SessionId.Equals(session.SessionId);
                }
                else
                {
                    QueuedEventSession queueSes = obj as QueuedEventSession;
                    if (queueSes != null)
                    {
                        if (queueSes.Session == null)
                        {
                            return false;
                        }
                        if (Session == null)
                        {
                            return false;
                        }

                        return Session.SessionId.Equals(queueSes.Session.SessionId);
                    }
                }
                return false;
            }

            /// <summary>
            /// Hashes the SessionId so that entries equal by Equals hash the same. It falls back to
            /// the object hash when there is no session.
            /// </summary>
            public override int GetHashCode()
            {
                if (session_ != null)
                {
                    return session_.SessionId.GetHashCode();
                }
                
                return base.GetHashCode();
            }

            public IEnumerable<IFileRepositoryFile> FilesList
            {
                get
                {
                    return filesList_;
                }
            }

            public EventSession Session
            {
                get
                {
                    return session_;
                }
            }

            public bool CheckFiles
            {
                get
                {
                    return checkFiles_;
                }
            }
        }
    }
}
