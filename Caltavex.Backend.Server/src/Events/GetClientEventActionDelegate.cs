using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Events
{
    /// <summary>
    /// Returns the action (ignore, log, alert) configured for a client event.
    /// </summary>
    public delegate EventActions GetClientEventActionDelegate(ClientEvents clientEvent);
}
