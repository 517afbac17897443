using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Host;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The client's record as the domain updater of the event sink web service's chain (of the shipped
    /// serverconfig.xml) keeps it from an agent's events, in the schema the database maintenance's scripts make.
    /// </summary>
    public class DomainUpdaterTests
    {
        /// <summary>
        /// A disk encryption that starts and then finishes leaves the client encrypted with the dates of both
        /// events, until the agent reports the encryption removed.
        /// </summary>
        [Fact]
        public void FinishedDiskEncryptionMarksTheClientEncryptedUntilItIsRemoved()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                server.Execute("INSERT INTO computers (Name, DN, ClientId) VALUES ('LAPTOP-9', 2, 'LAPTOP-9')");
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(server.Tracer, server.Factory);
                XmlElement chain = ServerConfigurationUtils.GetEventProcessorConfig("eventSinkWebService");
                foreach (XmlElement processor in chain.SelectNodes("EventProcessor[@name != 'Domain Updater']"))
                {
                    chain.RemoveChild(processor);
                }
                EventProcessor updater = new EventProcessor(server.Tracer);
                Assert.True(updater.Load(chain, new Dictionary<string, object> { { "Tracer", server.Tracer },
                    { "ClientManager", new ClientManager(server.Tracer, domain) }, { "DomainManagerDataSource", domain } }, "EventProcessor"));
                ClientEventSource source = new ClientEventSource("LAPTOP-9", "LAPTOP-9", "3.4", "9726", AgentTypes.Standard,
                    ClientEventSource.OSInfo.Unknown, false);
                DateTime started = new DateTime(2024, 3, 1, 8, 0, 0);
                updater.ProcessEvent(source, null, Event_(Event.Ids.IHDEStartEncryption, started), Event.Types.Log);
                updater.ProcessEvent(source, null, Event_(Event.Ids.IHDEFinished, started.AddHours(6)), Event.Types.Log);

                DataRow client = server.Execute("SELECT EncryptionStatus, EncryptionStartedOn, EncryptionCompletedOn FROM computers").Rows[0];
                Assert.Equal((int)EncryptionStatus.Encrypted, Convert.ToInt32(client[0]));
                Assert.Equal(started, client[1]);
                Assert.Equal(started.AddHours(6), client[2]);
                updater.ProcessEvent(source, null, Event_(Event.Ids.IHDERemovedCompleted, started.AddDays(1)), Event.Types.Log);
                Assert.Equal((int)EncryptionStatus.NotEncrypted, Convert.ToInt32(server.Execute("SELECT EncryptionStatus FROM computers").Rows[0][0]));
            }
        }

        private static Event Event_(Event.Ids id, DateTime gmtTime)
        {
            Event ev = new Event(id, Event.Types.Log, Event.Scopes.Agent, "ann");
            ev.GMTTime = gmtTime;
            return ev;
        }
    }
}
