/*
 * Plugin that records on the client the last tampering time, the user name and content-inspection
 * status from session and status events, and the start, duration and resume times of suspensions.
 */
using System;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
    public class CommonDomainUpdater : IDomainUpdaterPlugin
    {
        private Tracer _tracer;
        private IClientManager _clientManager;

        public CommonDomainUpdater(Tracer tracer, IClientManager clientManager)
        {
            _tracer = tracer;
            _clientManager = clientManager;
        }
        public void Process(Event evt, ref ClientInformation clientInfo)
        {
            DateTime evtGMTTime = evt.GMTTime;

            // Checked for every event, whatever its id, before the switch runs.
            if (Event.Scopes.Tampering == evt.Scope)
                clientInfo["LastTamperingDate"] = evtGMTTime;

            switch (evt.Id)
            {
                case Event.Ids.UserLogin:
                case Event.Ids.UserLogout:
                case Event.Ids.Startup:
                case Event.Ids.Shutdown:
                case Event.Ids.Heartbeat:
                case Event.Ids.ManagementPolicy:
                case Event.Ids.IHDEStatus:
                    {
                        clientInfo["UserName"] = evt.User.Trim();
                        clientInfo["ContentInspectionStatus"] = evt[Event.Attributes.EventContentInspectionStatus];
                        break;
                    }

                case Event.Ids.Suspended:
                case Event.Ids.SuspensionExtended:
                {
                    clientInfo["SuspensionStarted"]  = evtGMTTime;
                    // Each new suspension resets the resume time to DateTime.MinValue, so the
                    // client reads as not yet resumed until a Resumed event sets it.
                    clientInfo["SuspensionResumed"]  = DateTime.MinValue;
                    // Int32.Parse throws on a missing or non-numeric duration, after the start and
                    // resume times are already set; DomainUpdater logs the error and moves to the
                    // next event.
                    clientInfo["SuspensionDuration"] = Int32.Parse(evt[Event.Attributes.SuspensionDuration]);
                    break;
                }

                case Event.Ids.Resumed:
                {
                    clientInfo["SuspensionResumed"] = evtGMTTime;
                    break;
                }
            }
        }
    }
}
