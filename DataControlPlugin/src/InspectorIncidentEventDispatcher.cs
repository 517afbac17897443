/*
 * Turns data inspector incidents into server events in the Inspector scope. AddToEvent_ lets the
 * base class fill the event and copies up to three optional user-supplied items from the
 * incident's EventData. It then blanks the message text of the decision and of every triggered
 * rule, and stores the escaped incident XML under DataControlIncidentData.
 */
using System;
using System.Xml;
using Caltavex.Common.Events;

using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;
using IncidentInfo = Caltavex.Common.DataInspector.IncidentInfo;
using RawBytes = Caltavex.Utils.RawBytes;

namespace Caltavex
{
	/// <summary>
	/// This class is responsible to dispatch events from the Data Inpsector to the server.
	/// </summary>
	public class InspectorIncidentEventDispatcher : ShadowedInspectionEventDispatcher
	{
		#region IInspectionEventDispatcher Implementation

		/// <summary>
		/// Constructor
		/// </summary>
		public InspectorIncidentEventDispatcher( IEventsDispatcher eventsDispatcher, IRawBytesRepository rawBytesRepository, Tracer tracer )
			: base(eventsDispatcher, rawBytesRepository, tracer)
		{
		}

		protected override Event.Scopes GetEventScope_()
		{
			return Event.Scopes.Inspector;
		}

		protected override void AddToEvent_( AgentIncidentInfo incident, Event eve )
		{
            base.AddToEvent_(incident, eve);

            // Each item is copied only if the incident has it, so the event gains no key that the
            // incident lacked.
            if (incident.EventData.Contains(Event.Attributes.DataControlUserJustificationText))
                eve[Event.Attributes.DataControlUserJustificationText] = incident.EventData[Event.Attributes.DataControlUserJustificationText];  
			
			if (incident.EventData.Contains(Event.Attributes.DataControlUserInsertedFreeText))
                eve[Event.Attributes.DataControlUserInsertedFreeText] = incident.EventData[Event.Attributes.DataControlUserInsertedFreeText];

            if (incident.EventData.Contains(Event.Attributes.UserClassificationRules))
                eve[Event.Attributes.UserClassificationRules] = incident.EventData[Event.Attributes.UserClassificationRules];

            (incident as Caltavex.Common.DataInspector.IncidentInfo).SecurityDecision.Message = string.Empty;
            // Rule messages are emptied like the decision message just above. Both edits change
            // the incident object itself, so later readers of the same incident also see empty
            // messages. Both casts require the incident to be an IncidentInfo.
            foreach (RuleTrace ruleTrace in (incident as Caltavex.Common.DataInspector.IncidentInfo).ListTriggeredRules)
            {
                ruleTrace.Message = string.Empty;
            }

            // Serialization runs after the clearing, so the XML carries no message text.
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(((IncidentInfo) incident).ToXml(xmlDocument));

            eve[Event.Attributes.DataControlIncidentData] = Caltavex.Utils.Xml.XmlUtils.XmlEscape(xmlDocument.OuterXml);
		}
		#endregion
	}
}
