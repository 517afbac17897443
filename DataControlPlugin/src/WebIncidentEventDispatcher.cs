/*
 * Extends the inspector dispatcher for the Web channel by extracting text and context data into
 * single-entry incidents before they are serialized. Extraction uses the inspection data of the
 * incident's user, a text extractor configured with the web MIME parser, and a size threshold from
 * configuration. After extraction, the inherited AddToEvent_ copies the user items, clears the
 * messages and stores the incident XML.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Events;

using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;
using IncidentInfo = Caltavex.Common.DataInspector.IncidentInfo;
using RawBytes = Caltavex.Utils.RawBytes;

namespace Caltavex
{
    public class WebIncidentEventDispatcher : InspectorIncidentEventDispatcher
	{
		#region IInspectionEventDispatcher Implementation

		/// <summary>
		/// Constructor
		/// </summary>
		public WebIncidentEventDispatcher( IEventsDispatcher eventsDispatcher, IRawBytesRepository rawBytesRepository, Tracer tracer, IConfiguration config )
			: base(eventsDispatcher, rawBytesRepository, tracer)
		{
          	config_ = config;
            rawBytesRepository_ = rawBytesRepository;
		}

		/// <summary>
		/// Extraction runs only when the incident holds exactly one entry and the monitoring level
		/// is not Nothing. It runs before the base call, so the serialization there sees the
		/// incident after extraction. The threshold setting is read as kilobytes: a value of 64
		/// gives 65536, and a non-numeric value makes int.Parse throw.
		/// </summary>
		protected override void AddToEvent_( AgentIncidentInfo incident, Event eve )
		{
            if (incident.Incident.Count == 1 && incident.SecurityDecision.MonLevel != MonitoringLevels.Nothing)
            {
                ProcessedInspectionData inspData = GetProcessedInspectionData_(incident, "$$$inspector");
                TextExtractor extractor = CreateTextExtractor_(config_);
                int monitoringThreshold = int.Parse(Convert.ToString(config_[SettingsPolicyProperties.ContentInspection.MonitoringThreshold.ToString()])) * 1024;

                TextAndContextParser.ExtractIncidentData(incident, extractor, inspData, monitoringThreshold, false,
                                                         tracer_);       
            }
            base.AddToEvent_(incident, eve);
		}

        /// <summary>
        /// A new extractor is built and initialised for each qualifying event. Its only parser is
        /// the web MIME parser config, and it uses the file format extraction configuration.
        /// </summary>
        private TextExtractor CreateTextExtractor_(IConfiguration serviceConfig)
        {
            TextExtractor extractor = new TextExtractor(serviceConfig, rawBytesRepository_);
            List<ParserConfig> parserConfigs = new List<ParserConfig>();
            parserConfigs.Add(MIMEParser.CreateWebParserConfig(serviceConfig));
            extractor.Init(parserConfigs, FileFormatsExtraction.GetExtractionConfiguration());

            return extractor;
        }

        /// <summary>
        /// The user is the first value of the first entry's "User" context item. When that item is
        /// null, the configured UserName is used instead.
        /// </summary>
        private ProcessedInspectionData GetProcessedInspectionData_(AgentIncidentInfo incidentInfo, string securityFeature)
        {
            Caltavex.Common.Policy.Inspector.Context inspectorContext = incidentInfo.Incident[0].Context;
            string userName = (inspectorContext["User"] != null) ? inspectorContext["User"][0] : Convert.ToString(config_["UserName"]);
            IInspectionDataSource eventsInspForUser = DIUtils.GetComponent<IInspectionDataSource>();

            return eventsInspForUser.GetInspectionData(userName, securityFeature);
        }
        
		private IConfiguration config_;
        private IRawBytesRepository rawBytesRepository_;

		#endregion
	}
}
