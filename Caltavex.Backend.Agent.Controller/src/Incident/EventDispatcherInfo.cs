using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Policy;
using Caltavex.Utils.Files;

namespace Caltavex.Backend.Agent.Controller.Incident
{
	/// <summary>
	/// Description of data required for an instance of an EventDispatcher
	/// </summary>
	public class EventDispatcherInfo
	{
		/// <summary>Event to action mapping</summary>
		private IDictionary eventActionsMapping_;
		/// <summary> Default Event action </summary>
		private EventActions defaultAction_;
		/// <summary> Shadow repository </summary>
		private IFileRepository shadowRepository_;
		/// <summary> Events repository </summary>
		private IFileRepository eventsRepository_;
		/// <summary> Maximum size of an event session, when reached an event session will be finalized </summary>
		private int eventSessionMaxSize_;
		/// <summary> Transmission manager </summary>
		private IEventTransmitter eventTransmitter_;
		/// <summary> XML aggregate of all inspection policies </summary>
		private string effectivePolicies_;
		/// <summary> XML description of the initial processing chain (configured by client) </summary>
		private XmlElement processingChainInitXml_;
		/// <summary> Processing chain replicas configuration </summary>
		private IDictionary<string, object> processingChainConf_;
		/// <summary> Physical size of every event session </summary>
		private int eventSessionPhysicalMaxSize_;
		/// <summary> Number of event sessions sent during each transmission </summary>
		private int eventSessionsTransmitLimit_;
		/// <summary> Maximal size of event session index in memory </summary>
		private int eventSessionMaxMemorySize_;
		/// <summary> Mapping between the SLG header type & its description </summary>
		private IDictionary slgHeaderInfo_;
		/// <summary> Event session signer </summary>
		private EventSessionEncryptor eventSessionEncryptor_;
		/// <summary> Limit of retransmit trials, (-1) indicates infinite </summary>
		private int retransmitLimit_;


		/// <summary> Constructor </summary>
		public EventDispatcherInfo()
		{
			// Only these four fields get a value here; every other setting keeps the language
			// default (null for references, 0 for ints) until its setter is called.
			defaultAction_ = EventActions.SilentLog;
			eventSessionsTransmitLimit_ = 1;
			// The in-memory index limit starts at 8192; EventSessionMaxSize and
			// EventSessionPhysicalMaxSize start at 0 because the constructor leaves them unset.
			eventSessionMaxMemorySize_ = 8192;
			// (~0) is -1 in two's complement, the value the field comment gives as "infinite", so
			// retransmission is unlimited by default.
			retransmitLimit_ = (~0);
		}

		/// <summary> Gets/Sets the session signer </summary>
		public EventSessionEncryptor EventSessionEncryptor
		{
			// The setters store whatever is passed, null included, with no check; values are
			// shared by reference rather than copied.
			set { eventSessionEncryptor_ = value; }
			get { return eventSessionEncryptor_; }
		}

		/// <summary> Gets/Sets the mapping between SLG header type & its description </summary>
		public IDictionary SlgHeaderInfo
		{
			set { slgHeaderInfo_ = value; }
			get { return slgHeaderInfo_; }
		}

		/// <summary>
		/// Maximal size of event session index in memory
		/// </summary>
		public int EventSessionMaxMemorySize
		{
			set { eventSessionMaxMemorySize_ = value; }
			get { return eventSessionMaxMemorySize_; }
		}


		/// <summary> Events repository </summary>
		public IFileRepository EventsRepository
		{
			set { eventsRepository_ = value; }
			get { return eventsRepository_; }
		}


		/// <summary>
		/// Number of session that will be transmitted during each transmission trial
		/// </summary>
		public int EventSessionsTransmitLimit
		{
			set { eventSessionsTransmitLimit_ = value; }
			get { return eventSessionsTransmitLimit_; }
		}


		/// <summary> Gets/Sets the event to action map </summary>
		public IDictionary EventActionsMapping
		{
			// The caller's dictionary is kept as is, so later changes made through that reference
			// are seen here as well.
			set { eventActionsMapping_ = value; }
			get { return eventActionsMapping_; }
		}


		/// <summary> Gets/Sets the default action </summary>
		public EventActions DefaultAction
		{
			set { defaultAction_ = value; }
			get { return defaultAction_; }
		}


		/// <summary> Gets/Sets the shadow repository </summary>
		public IFileRepository ShadowRepository
		{
			set { shadowRepository_ = value; }
			get { return shadowRepository_; }
		}


		/// <summary> Gets/Sets the maximum events session size </summary>
		public int EventSessionMaxSize
		{
			set { eventSessionMaxSize_ = value; }
			get { return eventSessionMaxSize_; }
		}


		/// <summary> Gets/Sets the event transmitter </summary>
		public IEventTransmitter EventTransmitter
		{
			set { eventTransmitter_ = value; }
			get { return eventTransmitter_; }
		}


		/// <summary> Gets/Sets the policies XML aggregate </summary>
		public string EffectivePolicies
		{
			set { effectivePolicies_ = value; }
			get { return effectivePolicies_; }
		}


		/// <summary> Gets/Sets the initial processing chain </summary>
		public XmlElement ProcessingChainInitXml
		{
			set { processingChainInitXml_ = value; }
			get { return processingChainInitXml_; }
		}


		/// <summary> Gets/Sets the processing chain replicas configuration </summary>
		public IDictionary<string, object> ProcessingChainConf
		{
			set { processingChainConf_ = value; }
			get { return processingChainConf_; }
		}


		/// <summary> Gets/Sets the physical size of every event session </summary>
		public int EventSessionPhysicalMaxSize
		{
			set { eventSessionPhysicalMaxSize_ = value; }
			get { return eventSessionPhysicalMaxSize_; }
		}

		/// <summary>
		/// Transmission trial limit, if larget than zero it indicates the number of tries after which
		/// no more transmission will take place
		/// </summary>
		public int RetransmitLimit
		{
			// Any value is accepted; the field comment gives (-1) as the marker for an unlimited
			// number of retries.
			set { retransmitLimit_ = value; }
			get { return retransmitLimit_; }
		}
	}
}
