/*
 * Rewrites mobile-scope events that come from a client event source. Init looks up a tracer and a
 * user-agent translator in the shared config dictionary, using the keys named in the init
 * element's attributes. Process then handles each such event: it clears the IPv4 address, clears
 * the source's client version and build, and records the operating system parsed from the user
 * agent as a numeric OS name. A failure on one event is logged and the remaining events are still
 * processed.
 */
#region Usings

using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Events;

#endregion

namespace Caltavex
{
	public class MobileEventProcessor : IListProcessor
	{
		private static class InitAttributes
		{
			public const string TRACER_KEY = "tracerKey";
			public const string MOBILE_OS_NAMES_KEY = "mobileOSNamesKey";
		}

		public const string NAME = "Mobile Event Processor";

		private Tracer tracer_;
		private MobileOSNamesTranslator mobileOSNames_;

		#region IListProcessor Members

		public void Init(XmlElement initElement, IDictionary<string, object> config)
		{
			string tracerKey = XmlUtils.GetAttributeValue(initElement,InitAttributes.TRACER_KEY,true);
			string mobileOSNames = XmlUtils.GetAttributeValue(initElement, InitAttributes.MOBILE_OS_NAMES_KEY, true);

			// Both lookups index the dictionary directly, so an absent key throws; only a tracer
			// entry that is present but null reaches the check below.
			mobileOSNames_ = (MobileOSNamesTranslator)config[mobileOSNames];
			tracer_ = (Tracer)config[tracerKey];
			
			if(tracer_ == null)
			{
				throw new System.ArgumentException(string.Format("config[{0}] = null",tracerKey));
			}
		}

		public bool Process(IList elements, object info)
		{
			EventProcessingContext context = (EventProcessingContext)info;

			foreach (Event ev in elements)
			{
				try
				{
					// Events from any other source type, or with a non-mobile scope, pass through
					// unchanged.
					ClientEventSource clientEventSource = context.Source as ClientEventSource;
					if (null == clientEventSource || ev.Scope != Event.Scopes.Mobile)
						continue;

					ev[Event.Attributes.IP4Address] = string.Empty;

					clientEventSource.ClientVersion = string.Empty;
					clientEventSource.ClientBuildNumber = string.Empty;

					if (!ev.Contains(Event.Attributes.MobileDeviceUserAgent))
					{
						tracer_.Info("Mobile device event has no user agent");
						continue;
					}

					OSNames mobileOS = mobileOSNames_.ParseUserAgent(ev[Event.Attributes.MobileDeviceUserAgent]);
					if (OSNames.None == mobileOS)
					{
						tracer_.Info("Mobile device user agent is unknown: '{0}'", ev[Event.Attributes.MobileDeviceUserAgent]);
					}

					// The enum's integer value is stored as text. An unrecognised user agent still
					// reaches this line and stores the number of OSNames.None.
					clientEventSource.ClientOS.Name = ((int)mobileOS).ToString();
					clientEventSource.ClientOS.ServicePack = "0";
				}
				catch (System.Exception ex)
				{
					tracer_.Warning(ex, "Failed to process event");
					tracer_.Debug(ev.ToString());
				}
			}

			// The list is kept whatever happened to individual events.
			return true;
		}
		#endregion
	}
}
