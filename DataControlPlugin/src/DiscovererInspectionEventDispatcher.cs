/*
 * Sends data inspector incidents to the event dispatcher. Each event gets the Inspector scope, and
 * the incident's own XML is escaped and stored under DataControlIncidentData. Dispatch passes the
 * base class's shadow list and PolicyTypes.Synchronized.
 */
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;
using Caltavex.Common.DataInspector;
using Caltavex.Utils.Xml;
using Caltavex.Common.Policy;
using System.Xml;
using Caltavex.Utils;
using RawBytes = Caltavex.Utils.RawBytes;

namespace Caltavex
{
    /// <summary>
    /// This class is responsible to dispatch events from the Data Inpsector to the server.
    /// </summary>
    public class DiscovererInspectionEventDispatcher : ShadowedInspectionEventDispatcher
    {
		#region IInspectionEventDispatcher Implementation

		public DiscovererInspectionEventDispatcher(IEventsDispatcher eventDispatcher, IRawBytesRepository rawBytesRepository, Tracer tracer)
			: base(eventDispatcher, rawBytesRepository, tracer)
		{
		}

		protected override Event.Scopes GetEventScope_()
		{
			return Event.Scopes.Inspector;
		}

	    /// <summary>
	    /// The incident must be an IncidentInfo for the cast to succeed. The base attributes are
	    /// added before the incident XML.
	    /// </summary>
	    protected override void AddToEvent_(AgentIncidentInfo incident, Event eve)
	    {
		    base.AddToEvent_(incident, eve);

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(((IncidentInfo) incident).ToXml(xmlDocument));

            eve[Event.Attributes.DataControlIncidentData] = Caltavex.Utils.Xml.XmlUtils.XmlEscape(xmlDocument.OuterXml);
	    }

	    protected override void Dispatch_(Event eve, string userName, EventActions action)
	    {
            eventDispatcher_.Dispatch(eve, shadowList_, action, userName, PolicyTypes.Synchronized);
	    }

	    #endregion
    }
}
