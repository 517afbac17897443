using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// The agent loads its event processing chain from XML (a processor of a named assembly, set
    /// up from its init element) and runs logged events through it: the common processor adds the
    /// user an event lacks.
    /// </summary>
    public class EventProcessorChainTests
    {
        [Fact]
        public void AgentChainLoadsFromTheNamedAssemblyAndAddsTheUser()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<eventProcessors><processor name='common' assembly='Backend.Agent.Controller' " +
                        "type='Caltavex.Backend.Agent.Controller.Incident.ClientCommonProcessor'>" +
                        "<init tracerKey='tracer' userNameKey='username' policyKey='policy' idKey='id'/></processor></eventProcessors>");
            Tracer tracer = new Tracer(new NullTraceWriter());
            ClientEventProcessor chain = new ClientEventProcessor(tracer);
            Assert.True(chain.Load(doc.DocumentElement, new Dictionary<string, object> { { "tracer", tracer } }, "processor"));

            Event ev = new Event(Event.Ids.FileWriteBlocked, Event.Scopes.Storage);
            chain.ProcessEvents(new ArrayList { ev }, new Hashtable { { "username", "ann" } });

            Assert.Equal("ann", ev[Event.Attributes.User]);
        }
    }
}
