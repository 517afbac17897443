/*
 * List processor that fills in OS details for events whose source is a client marked IsFromServer.
 * It looks up the client's stored OSName and OSServicePack through the client manager and writes
 * them into the source's ClientOS. Init takes the tracer and client manager from the shared config
 * dictionary, using keys named by attributes of the XML init element. Process returns true in
 * every case.
 */
using System;
using System.Collections;
using System.Xml;

using Caltavex.Common.Events;
using Caltavex.Common.Domain;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;


namespace Caltavex.Backend.Server.Events {
  public class ServerEventsProcessor : IListProcessor {

    /// <summary>
    /// Attribute names on the init element whose values are the config dictionary keys used in
    /// Init.
    /// </summary>
    public static class InitAttributes {
      public const string Tracer = "tracerKey";
      public const string ClientManager = "clientManagerKey";
    }

    public bool Process(IList events, object info) {

      // An empty list returns at once, before the context is cast.
      if (events.Count == 0) {
        return true;
      }

      EventProcessingContext eventContext = (EventProcessingContext)info;

      // Update the client information with OS info (applicable to all kind of actions).
      // If the event is not from a client - return.
      if ((eventContext.Source as ClientEventSource) == null 
        || !((ClientEventSource)eventContext.Source).IsFromServer) {

        return true;
      }

      ClientEventSource clientSource = eventContext.Source as ClientEventSource;

      try {
          // A null result from GetClientInformation makes ToString throw. The catch turns that, or
          // any lookup failure, into a warning, and in that case Name may already have been
          // updated.
          clientSource.ClientOS.Name        = clientManager_.GetClientInformation("OSName",        clientSource.ClientId).ToString();
          clientSource.ClientOS.ServicePack = clientManager_.GetClientInformation("OSServicePack", clientSource.ClientId).ToString();
      } catch (Exception e) {
        tracer_.Warning(e, "Failed to obtain OS information for client {0}", clientSource.ClientId);
      }      

      return true;
    }

    public void Init(XmlElement initElement, System.Collections.Generic.IDictionary<string, object> config) {
      string tracerKey  = XmlUtils.GetAttributeValue(initElement, InitAttributes.Tracer, true);
      string clientManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.ClientManager, true);

      tracer_  = (Tracer)config[tracerKey];
      clientManager_ = config[clientManagerKey] as IClientManager;
    }

    private Tracer tracer_;
    private IClientManager clientManager_;
  }
}
