/*
 * Exposes web methods through which clients submit log and alert payloads as byte arrays. Each
 * call opens a trace context scope, creates its own EventSinkWebServiceLogic, delegates to it, and
 * returns the result cast to int. The authenticated variants first check the client's registration
 * token and return MachineAuthenticationFailed without submitting when that check fails. The class
 * holds no fields, so calls share no state here.
 */
using System.Web.Services;
using Caltavex.Utils.Trace;
using Caltavex.Common;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Web service that consumes client logs and alerts.
	/// </summary>
	public class EventSinkWebService
	{
		#region Web service infrastructure

		[WebMethod(Description = "Consumes client logs")]
		public int SubmitLogs(string clientId,
							  byte[] eventsData)
		{
			int res;

			// The scope is disposed when the block exits, including when the logic throws.
			using (new TraceContextScope("WebService", typeof(EventSinkWebService).Name))
			{
				EventSinkWebServiceLogic logic = new EventSinkWebServiceLogic();

				// The logic's result is cast to int so the web method can return a plain integer
				// status.
				res = (int) logic.SubmitLegacyLogs(clientId, eventsData);
			}

			return res;
		}
		[WebMethod(Description = "Consumes Authenticated client logs")]
		public int SubmitLogsAuthenticated(string clientId,
											string clientToken,
											byte[] eventsData)
		{
			int res;

			using (new TraceContextScope("WebService", typeof(EventSinkWebService).Name))
			{
				EventSinkWebServiceLogic logic = new EventSinkWebServiceLogic();

				// Submission runs only when ValidateRegistration returns true; otherwise
				// eventsData is never passed to the logic.
				res = logic.ValidateRegistration(clientId, clientToken) ? (int)logic.SubmitLegacyLogs(clientId, eventsData) : (int)WebServiceStatus.MachineAuthenticationFailed;
			}

			return res;
		}
		[WebMethod(Description = "Consumes client alerts")]
		public int SubmitAlerts(string clientId,
								byte[] eventsData)
		{
			int res;

			using (new TraceContextScope("WebService", typeof(EventSinkWebService).Name))
			{
				EventSinkWebServiceLogic logic = new EventSinkWebServiceLogic();

				res = (int)logic.SubmitLegacyAlerts(clientId, eventsData);
			}

			return res;
		}
		[WebMethod(Description = "Consumes Authenticated client alerts")]
		public int SubmitAlertsAuthenticated(string clientId,
											string clientToken,
											byte[] eventsData)
		{
			int res;
		
			using (new TraceContextScope("WebService", typeof(EventSinkWebService).Name))
			{
				EventSinkWebServiceLogic logic = new EventSinkWebServiceLogic();

				// Same gate as the authenticated logs method, applied to alerts.
				res = logic.ValidateRegistration(clientId, clientToken) ? (int)logic.SubmitLegacyAlerts(clientId, eventsData) : (int)WebServiceStatus.MachineAuthenticationFailed;
			}

			return res;
		}

		/// <summary>
		/// Unlike the methods above, the caller supplies the client version and event type, and
		/// both are passed to the logic unchanged.
		/// </summary>
		[WebMethod(Description = "Consumes client logs or alerts")]
		public int SubmitEvents(string clientId,
								int clientVersion,
								byte[] eventsData,
								int eventType)
		{
			int res;

			using (new TraceContextScope("WebService", typeof(EventSinkWebService).Name))
			{
				EventSinkWebServiceLogic logic = new EventSinkWebServiceLogic();
				res = (int)logic.SubmitEvents(clientId, clientVersion, eventsData, eventType);
			}

			return res;
		}

		#endregion
	}
}
