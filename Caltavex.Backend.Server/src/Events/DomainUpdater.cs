/*
 * Applies one batch of client events to the domain's record of that client. Process builds a
 * ClientInformation from the event source and the batch's last event, runs each event through the
 * plugins in the order Init created them, and then saves the result through the client manager.
 * Init must therefore run before Process. An Uninstall event instead unserves the client's host
 * name from the domain, stops the loop and suppresses the save. Sources that are not client
 * sources, and tamper-detector agents, are ignored; Process returns true on every path and logs
 * any error.
 */
using Caltavex.Backend.Server.Events.DomainUpdaterPlugins;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Events
{
    public class DomainUpdater : IListProcessor
    {
        private Tracer tracer_;
        private IClientManager clientManager_;
        private DomainManagerServer domainManger_;

        /// <summary>
        /// Plugins run in list order on each event and share one ClientInformation, so later
        /// plugins see, and can overwrite, values set by earlier ones.
        /// </summary>
        private List<IDomainUpdaterPlugin> pluginsList_;

        public bool Process(IList events, Object info)
        {
            try
            {
                // The cast throws if info is not an EventProcessingContext; the outer catch logs
                // that and the whole batch is dropped.
                EventProcessingContext context = (EventProcessingContext)info;


                ClientEventSource source = context.Source as ClientEventSource;
                if (source == null)
                    return true;

                // Do not process TamperDetector events
                if (source.AgentType == AgentTypes.TamperDetector)
                    return true;

                ClientInformation commonInfo = GetCommonInfo_(events, source);
                bool uninstallReceived = false;

				// Go over all client events
                foreach (Event evt in events)
                {
                    try
                    {
                        if (uninstallReceived) // If NMAgent had been uninstalled don't do anything (Ticket #14493)          
                        {
                            tracer_.Error("Got event after Uninstall event- Doing nothing...");
                            break;
                        }
 
                        // An inspector-type Uninstall only ends the loop. uninstallReceived stays
                        // false, so the remaining events are skipped but the client is still saved
                        // below.
                        if (evt.Id == Event.Ids.Uninstall)
                        {
                            // Do not update clients whose are protected with IPE and their version is lower than 3.4.2 (#14478)
                            // so they won't be removed from the domain.
                            if (Event.Types.InspectorEvent == evt.Type)
                                break;

                            tracer_.Info(string.Format("Uninstall client. Client ID- {0}.", commonInfo.ClientId));

                            // Builds a three-part version. For example, version "3.4" with build
                            // "1500" gives 3.4.1500, which sets the flag; 3.4.2100 and 4.0.x do
                            // not set it, while any 3.3.x does.
                            Version version = new Version(source.ClientVersion + '.' + source.ClientBuildNumber);
                            bool isPreIpe3_4_2 = version.Major == 3 && (version.Minor < 4 || (version.Minor == 4 && version.Build < 2000));
                         
                            domainManger_.UnserveClientsByHostNames(new string[] { (string)commonInfo["HostName"] },
                                                                   new uint[0],
                                                                   isPreIpe3_4_2);
                            uninstallReceived = true;
                       }
                       else
                       {
							// Run the event over all plugins
                            foreach (IDomainUpdaterPlugin plugin in pluginsList_)
                            {
                                // Passing by ref lets a plugin replace the shared object, not only
                                // change its entries.
                                plugin.Process(evt,
                                               ref commonInfo);
                            }
                       }
                    }
                    catch (Exception e)
                    {
                        // A failure skips the remaining plugins for this event only; the next
                        // event is still processed.
                        tracer_.Warning(e, "Failed to process event: {0}", evt);

                        continue;
                    }
                }

				// Updates the client if not uninstalled
                if (!uninstallReceived)
                {
                    clientManager_.UpdateClient(commonInfo);
                    tracer_.Info(string.Format("Domain manager updated. Client ID- {0}.", commonInfo.ClientId));
                }
            }
            catch (Exception exception)
            {
                tracer_.Error(exception);
            }

            return true;
        }

        /// <summary>
        /// Looks up the three config entries named by attributes of initElement. The tracer cast
        /// throws on a wrong type, while the managers become null instead. Builds the plugin list,
        /// with the common updater first.
        /// </summary>
        public void Init(XmlElement initElement, IDictionary<string, object> config)
        {
            string tracerKey = XmlUtils.GetAttributeValue(initElement, DomianUpdaterInitAttributes.tracer.ToString(), true);
            string clientManagerKey = XmlUtils.GetAttributeValue(initElement, DomianUpdaterInitAttributes.clientManager.ToString(), true);
            string domainManagerKey = XmlUtils.GetAttributeValue(initElement, DomianUpdaterInitAttributes.domainManager.ToString(), true);

            tracer_ = (Tracer)config[tracerKey];
            clientManager_ = config[clientManagerKey] as IClientManager;
            domainManger_ = config[domainManagerKey] as DomainManagerServer; // For logic that should run here

            pluginsList_ = new List<IDomainUpdaterPlugin>();
            pluginsList_.Add(new CommonDomainUpdater(tracer_, clientManager_));
            pluginsList_.Add(new ProtectorDomainUpdater(tracer_, clientManager_));
            pluginsList_.Add(new EncryptorDomainUpdater(tracer_, clientManager_));
            pluginsList_.Add(new InspectorDomainUpdater(tracer_, clientManager_));
            pluginsList_.Add(new DiscoveryDomainUpdater(tracer_, clientManager_));
            pluginsList_.Add(new SettingsDomainUpdater(tracer_, clientManager_));
            pluginsList_.Add(new MobileDomainUpdater(tracer_, clientManager_));
       }

        private ClientInformation GetCommonInfo_(IList events, ClientEventSource clientSource)
        {
            ClientInformation commonInfo = new ClientInformation(clientSource.ClientId, clientSource.AgentType);
            commonInfo["HostName"] = clientSource.HostName;
            commonInfo["AgentType"] = (uint)clientSource.AgentType;
            commonInfo["SoftwareVersion"] = clientSource.ClientVersion;
            commonInfo["BuildNumber"] = clientSource.ClientBuildNumber;

            try
            {
                // Enum.Parse here is case-sensitive and throws on a name outside OSNames; the
                // catch lets the method continue without OS fields. If only the service pack fails
                // to parse, OSName stays set and OSServicePack is missing.
                OSNames osName = (OSNames)Enum.Parse(typeof(OSNames), clientSource.ClientOS.Name);
                if (osName != OSNames.Unknown)
                {
                    commonInfo["OSName"] = (uint)osName;
                    commonInfo["OSServicePack"] = int.Parse(clientSource.ClientOS.ServicePack);
                }
            }
            catch (Exception exception)
            {
                tracer_.Warning(exception, "Failed to parse client OS information (Name='{0}', SP='{1}')",
                    clientSource.ClientOS.Name, clientSource.ClientOS.ServicePack);
            }

            // IP addresses come from the last event in the batch. The submission time is the
            // server's current UTC time, not an event time. Both are set only for a non-empty
            // batch.
            if (events.Count > 0)
            {
                Event evt = (Event)events[events.Count - 1];
                commonInfo["IPAddresses"] = evt[Event.Attributes.IP4Address];
                commonInfo["Submmision"] = DateTime.UtcNow;
            }

            return commonInfo;
        }
    }
}
