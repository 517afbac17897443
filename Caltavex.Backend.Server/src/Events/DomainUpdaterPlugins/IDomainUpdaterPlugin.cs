using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
    /// <summary>
    /// Defines the "plugin" interface for the domain updater.  Each plugin would 
    /// be used to process an "important" event for the domain updater (e.g. connecting a device,
    /// changing machine name, changing logged on user
    /// </summary>
    interface IDomainUpdaterPlugin
    {
        /// <summary>
        /// This would be called by the domain updater when it encounters an event "of interest"
        /// It will then call the plugin, which would update the client information as needed.
        /// </summary>
        /// <param name="evt">the event of interest</param>
        /// <param name="clientInfo">the client information to update</param>
        void Process(Event evt, ref ClientInformation clientInfo);
    }
}
