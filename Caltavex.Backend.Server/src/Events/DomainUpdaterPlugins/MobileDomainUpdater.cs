using System;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
	/// <summary>
	/// Updates Mobile Client related data
	/// </summary>
	public class MobileDomainUpdater : BaseDomainUpdaterPlugin
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MobileDomainUpdater(Tracer tracer, IClientManager clientManager)
			: base(tracer, clientManager, ApplicationFeatures.MobileClient)
		{

		}

		/// <summary>
		/// Update domain
		/// </summary>
		/// <param name="evt"></param>
		/// <param name="clientInfo"></param>
		public override void Process(Event evt, ref ClientInformation clientInfo)
		{
			// check if relevant
			if (clientInfo.AgentType != AgentTypes.MobileClient)
			{
				// Only mobile agents carry these attributes, so other agent types leave the record
				// untouched.
				return;
			}

			// The device id fills both Name and HostName, so both stay equal for mobile clients.
			CheckAndAddValue_(evt, Event.Attributes.MobileDeviceId, clientInfo, "Name");
			CheckAndAddValue_(evt, Event.Attributes.MobileDeviceId, clientInfo, "HostName");
			CheckAndAddValue_(evt, Event.Attributes.MobileDeviceType, clientInfo, "DeviceType");
			CheckAndAddValue_(evt, Event.Attributes.MobileDeviceAuthenticationMethod, clientInfo, "AuthenticationMethod");
			CheckAndAddValue_(evt, Event.Attributes.User, clientInfo, "UserName");
		}

        /// <summary>
        /// Checks if event has a value for passed eventAttribute,
        /// if yes adds/overrides the value for the corrisponding
        /// key in passed clientInformation
        /// </summary>
        /// <param name="ev">Event</param>
        /// <param name="eventAttribute">Event Attribute to check</param>
        /// <param name="clientInfo">Client Information object</param>
        /// <param name="mobileKey">Mobile Key</param>
        private void CheckAndAddValue_(Event ev, string eventAttribute, ClientInformation clientInfo, string mobileKey)
        {
            // Attributes missing from the event leave the previous stored value in place instead
            // of clearing it.
            if(ev.Contains(eventAttribute))
            {
                // The record is changed in place through its indexer, which overwrites any
                // existing value for the key.
                clientInfo[mobileKey] = ev[eventAttribute];
            }
        }

	}
}
