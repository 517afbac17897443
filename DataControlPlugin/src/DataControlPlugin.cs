/*
 * Exposes data inspection to callers through methods marked Executable. Inspect runs a job
 * synchronously and returns an XML decision, BeginInspect starts a job without returning anything,
 * and GetExecutionMode reports how a channel should be handled. Incoming dataInfo is text whose
 * channel attribute, extracted by a regex, chooses the job's pre-processor, event dispatcher,
 * encryptor, labeler, security feature and scheduler priority. The active user name and SID come
 * from service configuration and are refreshed whenever it changes. When a synchronous inspection
 * is aborted or times out, the configured default action replaces the inspector's decision.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using RawBytes=Caltavex.Utils.RawBytes;
using Caltavex.Utils;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Config;
using Caltavex.Utils.Plugins;
using Caltavex.Common.DataInspector;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex
{
	public class DataControlPlugin : IPlugin
	{
		private readonly IDataInspector dataInspector_;
		private readonly IConfiguration serviceConfig_;
		private readonly Tracer tracer_;
	    private string activeUserName_;
	    private string activeUserSID_;
		private readonly IRawBytesRepository rawBytesRepository_;
	    private readonly IEventsDispatcher eventDispatcher_;
		private IEndUserMessageHandler eumHandler_;
     	private readonly InspectorIncidentDataWriter dataWriter_;
        /// <summary>
        /// Numbering starts at 1, so Drop is 2 and NetworkDrive is 8.
        /// </summary>
        public enum ChannelId
        {
            UntrustedAppRead = 1,
            Drop,
            Paste,
            Mail,
            HTTP,
            Network,
            ExternalSotrage,
			NetworkDrive
        }

        /// <summary>
        /// Calls the change handler once, so the user name and SID are read immediately. Jobs built
        /// before any configuration change therefore still carry a user.
        /// </summary>
        public DataControlPlugin( IDataInspector inspector, Tracer tracer, IConfiguration serviceConfig, IEventsDispatcher eventDispatcher, IEndUserMessageHandler eumHandler )
        {
            tracer_ = tracer.Clone( GetType().Name );
			dataInspector_ = inspector;
          	eventDispatcher_ = eventDispatcher;
			eumHandler_ = eumHandler;
			rawBytesRepository_ = AgentUtils.CreateRawBytesRepository();
            serviceConfig_ = serviceConfig;
            serviceConfig_.OnConfigurationChange += serviceConfig__OnConfigurationChange;
            serviceConfig__OnConfigurationChange();
			dataWriter_ = new InspectorIncidentDataWriter(tracer);
        }

        /// <summary>
        /// A field is overwritten only when its item exists, so a removed item leaves the last
        /// value in place. Convert.ToString turns a null item into an empty string.
        /// </summary>
        void serviceConfig__OnConfigurationChange()
        {
			if (serviceConfig_.HasItem("ActiveUser"))
				activeUserName_ = Convert.ToString(serviceConfig_["ActiveUser"]);
			if (serviceConfig_.HasItem("ActiveUserId"))
				activeUserSID_ = Convert.ToString(serviceConfig_["ActiveUserId"]);
        }

        public string Name { get { return "DataControlPlugin"; } }



        //DataInfo as xml
        [Executable]
        public string Inspect(string dataInfo)
        {
			// dataInfo is parsed for its channel twice through GetChannelFromIncident_: once here
			// to build the job, and once below to map the decision.
			OutputInspectionMessage_(dataInfo);
            IInspectionJob inspectionJob = GetInspectionJob_(dataInfo);
			IInspectionStatus inspectionStatus = dataInspector_.Inspect(inspectionJob);

	        SecurityDecision securityDecision = inspectionStatus.Decision;

			// On Aborted or TimedOut, the returned decision uses the configured default action and
			// carries no modifications, whatever the inspector had reached.
			if (inspectionStatus.Status == JobStatus.Aborted ||
				inspectionStatus.Status == JobStatus.TimedOut)
			{
				securityDecision.Action = GetDefaultSecurityAction_();
				securityDecision.DataModifications.Clear();
			}

            // The action is mapped to a channel-specific return value, and the integer of that
            // value goes into the result attribute.
            InspectionReturnValues actionResult = SecurityAnalyzer.SecurityActionToInspectionReturnValue(securityDecision.Action,
				GetChannelFromIncident_(dataInfo));
			var decisionXml = CreateDecisionWithDataModificationXML_(actionResult, securityDecision.DataModifications);
			return decisionXml;
        }

		/// <summary>
		/// Does nothing unless the debug setting checked by AgentUtils is on. In that case it
		/// traces the full input and passes it to the incident data writer; a writer failure is
		/// only traced at debug level, so inspection continues.
		/// </summary>
		private void OutputInspectionMessage_(string dataInfo)
		{
			if (!AgentUtils.IsDebugSDPAgentSet())
				return;

			tracer_.Info("StartInspectDataText called with " + dataInfo);
			try
			{
				dataWriter_.Process(dataInfo);
			}
			catch (Exception ex)
			{
				tracer_.Debug(ex);
			}
		}

        [Executable]
       public void BeginInspect(string dataInfo)
        {
			OutputInspectionMessage_(dataInfo);
            IInspectionJob inspectionJob = GetInspectionJob_(dataInfo);
            // No status is awaited here, so the default-action fallback of Inspect does not apply.
            dataInspector_.BeginInspect( inspectionJob );
        }
		/// <summary>
		/// Captures the word characters inside channel="..." in dataInfo; for channel="Email",
		/// group 1 is Email. The static instance is shared by all plugin objects.
		/// </summary>
		private static readonly Regex CHANNEL_REGEX = new Regex(@"channel=\""(\w+)\""");
        private IInspectionJob GetInspectionJob_(string dataInfo)
        {
            Channels channel= GetChannelFromIncident_(dataInfo);

            // Wifi gets a job built on protector data; every other channel goes through the
            // per-channel job builder below.
            InspectionJob job = channel == Channels.Wifi ? GetWifiInspectionJob_() : GetInspectionJob_(channel);
            job.Priority = GetPriorityByChannel_(channel);
			job.Data = dataInfo;

            return job;
        }

        /// <summary>
        /// Uses the active user name and SID, "$$$inspector" as the feature and an
        /// InspectorInspectionMessageHandler. A new UserSessionFileEncryptorFactory is created for
        /// each job.
        /// </summary>
        private InspectionJob GetInspectionJob_(Channels channel)
        {
            IDataEncryptor dataEncryptor;
            IncidentPreProcessor preProcessor;
            IInspectionEventDispatcher eventDispatcher;
            IDataLabeler dataLabeler;
            GetChannelConcretes_(channel, new UserSessionFileEncryptorFactory(), out preProcessor, out eventDispatcher, out dataEncryptor, out dataLabeler);

            return new InspectionJob(activeUserName_, activeUserSID_, preProcessor, eventDispatcher, dataLabeler, dataEncryptor, new InspectorInspectionMessageHandler(serviceConfig_, eumHandler_, tracer_), "$$$inspector", tracer_);
        }

		/// <summary>
		/// The Wifi job has no labeler and no encryptor, reads "$$$protector" and uses a
		/// ProtectorInspectionMessageHandler.
		/// </summary>
		private InspectionJob GetWifiInspectionJob_()
		{
			return new InspectionJob(activeUserName_, activeUserSID_, new WifiChannelPreProcessor(),
				new WifiInspectionEventDispatcher(eventDispatcher_, tracer_), null, null,
				new ProtectorInspectionMessageHandler(eumHandler_, tracer_), "$$$protector", tracer_);
		}

        #region Private Utility Methods

        /// <summary>
        /// If dataInfo has no match, Groups[1].Value is empty and Enum.Parse throws
        /// ArgumentException. Enum.Parse without the ignoreCase flag is case-sensitive, so
        /// channel="email" also throws.
        /// </summary>
        private static Channels GetChannelFromIncident_( string dataInfo )
        {
            Match match = CHANNEL_REGEX.Match(dataInfo);
            return (Channels)Enum.Parse(typeof(Channels), match.Groups[1].Value);
        }

		/// <summary>
		/// ExternalMedia, ApplicationGroup, Network, WIA, NetworkDrive and Cloud get Max. Email,
		/// Web, Print, Paste, Wifi and any channel not listed get Normal.
		/// </summary>
		private static SchedulerPriority GetPriorityByChannel_(Channels channel)
		{
            switch (channel)
            {
                case Channels.ExternalMedia:
                case Channels.ApplicationGroup:
                case Channels.Network:
                case Channels.WIA:
                case Channels.NetworkDrive:
                case Channels.Cloud:
                    return SchedulerPriority.Max;
                case Channels.Email:
                case Channels.Web:
                case Channels.Print:
                case Channels.Paste:
                default:
                    return SchedulerPriority.Normal;
			}
		}

		/// <summary>
		/// Fills all four outputs for a channel. Web gets a WebIncidentEventDispatcher, which also
		/// receives serviceConfig_, and every other channel gets an
		/// InspectorIncidentEventDispatcher. The encryptor and labeler stay null except for Email,
		/// which gets both, and Cloud, which gets an encryptor.
		/// </summary>
		private void GetChannelConcretes_(Channels channel, IFileEncryptorFactory fileEncryptorFactory, out IncidentPreProcessor preProcessor, out IInspectionEventDispatcher inspectionEventDispatcher, out IDataEncryptor dataEncryptor, out IDataLabeler dataLabeler)
		{
			dataEncryptor = null;
			dataLabeler = null;

			inspectionEventDispatcher = channel == Channels.Web
				                            ? new WebIncidentEventDispatcher( eventDispatcher_, rawBytesRepository_, tracer_, serviceConfig_)
				                            : new InspectorIncidentEventDispatcher( eventDispatcher_, rawBytesRepository_, tracer_ );
			switch (channel)
			{
				case Channels.Email:
					// The same encryptor instance goes to the pre-processor and, through the out
					// parameter, to the job.
					dataEncryptor = new EmailDataEncryptor(fileEncryptorFactory);
					preProcessor = new InspectorEmailChannelPreProcessor(dataEncryptor);

					// this will not be released (and we don't care).
					dataLabeler = new EmailDataLabeler();

					break;
				case Channels.Network:
					preProcessor = new NetworkSharesChannelPreProcessor();
					break;
				case Channels.Web:
					preProcessor = new WebChannelPreProcessor();
					break;
				case Channels.ExternalMedia:
					preProcessor = new ExternalStorageChannelPreProcessor();
					break;
				case Channels.Print:
				// Print and Paste share the local printer pre-processor.
				case Channels.Paste:
					preProcessor = new LocalPrinterChannelPreProcessor();
					break;
				case Channels.ApplicationGroup:
					preProcessor = new ApplicationGroupsChannelPreProcessor();
					break;
				case Channels.WIA:
					preProcessor = new WPDChannelPreProcessor();
					break;
				case Channels.NetworkDrive:
					preProcessor = new FTPChannelPreProcessor();
					break;
            	case Channels.Cloud:
                    dataEncryptor = new CloudStorageDataEncryptor(fileEncryptorFactory);
                    preProcessor = new CloudStorageChannelPreProcessor(dataEncryptor);
                    break;
            	default:
					// Channels without their own case fall to this default pre-processor.
					preProcessor = new DefaultlChannelPreProcessor();
					break;
			}
		}

		#endregion

		#region Private Utility Methods

		/// <summary>
		/// Builds a decision element whose result attribute is the integer of the return value. The
		/// DataModifications child appears only when at least one modification exists, and each
		/// modification is serialized by its own ToXML and traced. The element is created from a
		/// fresh document but never appended to it, and the returned text comes from the element
		/// alone.
		/// </summary>
		private string CreateDecisionWithDataModificationXML_(InspectionReturnValues inspectionDecision, System.Collections.Generic.ICollection<IDataModificationRequest> modifications)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement decisionEl = xmlDoc.CreateElement( "decision" );
			decisionEl.SetAttributeValue(DecisionXmlTags.RESULT, ((int)inspectionDecision).ToString(), false);

			tracer_.Info( "Serializing {0} modification requests", modifications.Count );
            if (modifications.Count > 0)
            {
                var modificationsSetEl = xmlDoc.CreateElement(DecisionXmlTags.DATA_MODIFICATIONS);

                foreach (IDataModificationRequest modificationEl in modifications)
                {
                    XmlElement el = modificationEl.ToXML(xmlDoc);
                    modificationsSetEl.AppendChild(el);
                    tracer_.Info(el.OuterXml);
                }

                decisionEl.AppendChild(modificationsSetEl);
            }

            return decisionEl.ToString(false);
		}

		/// <summary>
		/// The configuration item named after ExchangeController.DefaultAction is cast directly to
		/// SecurityActions, so it must be unboxable as that enum.
		/// </summary>
		private SecurityActions GetDefaultSecurityAction_()
		{
			return (SecurityActions)serviceConfig_[SettingsPolicyProperties.ExchangeController.DefaultAction.ToString()];
		}

		private static class DecisionXmlTags
		{
			public const string DECISION = "decision";
			public const string RESULT = "result";
			public const string DATA_MODIFICATIONS = "DataModifications";
		}

	    /// <summary>
	    /// Values that GetExecutionMode returns as integers: PassThrough 0, Monitor 1 and Normal 2.
	    /// </summary>
	    public enum ExecutionModes
	    {
	        Unspecified = -1,
            PassThrough = 0,
			Monitor = 1,
			Normal = 2,
	    }

        /// <summary>
        /// Returns Normal (2) when the inspection data for the configured UserName does not allow
        /// the channel. An allowed channel gives Monitor (1) if it requires monitoring and
        /// PassThrough (0) otherwise. Unspecified is not returned here, and a string that is not a
        /// Channels name makes Enum.Parse throw.
        /// </summary>
        [Executable]
        public int GetExecutionMode(string channel)
        {
            Channels c = (Channels) Enum.Parse(typeof (Channels), channel);
            IInspectionDataSource inspDataSource = DIUtils.GetComponent<IInspectionDataSource>();
            string userName = Convert.ToString(serviceConfig_["UserName"]);
            ProcessedInspectionData inspectionData = inspDataSource.GetInspectionData(userName, "$$$inspector");

            // ChannelRequiresMonitoring indicates there is need the channel is turned on in some policy.
            var executionMode = ExecutionModes.Normal;
            if ( inspectionData.IsChannelAllowed( c, null ) )
            {
            	executionMode = inspectionData.ChannelRequiresMonitoring( c ) ? ExecutionModes.Monitor : ExecutionModes.PassThrough;
            }

            return (int)executionMode;
        }
		#endregion
	}
}
