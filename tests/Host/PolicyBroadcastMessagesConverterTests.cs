using System.Collections.Generic;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class PolicyBroadcastMessagesConverterTests
    {
        [Fact]
        public void ChangedPolicyInvalidatesItsEncodingAndTheSnapshot()
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            MessageBroadcasterServer server = new MessageBroadcasterServer(tracer, null, 0, 0);
            IConfiguration dbConfig = new ReadWriteMemoryConfiguration();
            dbConfig.AcquireModificationLock();
            dbConfig["contentInspectionEnabled"] = false;
            dbConfig["clientPasswordRestrictions"] = dbConfig["fileShadowingConfigXml"] = dbConfig["directoryProviderConfig"] = "";
            PolicyBroadcastMessagesConverter converter = new PolicyBroadcastMessagesConverter(tracer,
                new MessageBroadcasterClient(tracer, server, "localService", null), dbConfig);
            int snapshots = 0;
            converter.IncrementSnapshot += delegate { snapshots++; };
            List<string> seen = new List<string>();
            MessageBroadcasterClient webServices = new MessageBroadcasterClient(tracer, server, "webServices", null);
            webServices.Register("invalidateSpecificPolicyEncoding");
            webServices.Register("invalidatePoliciesAssociations");
            webServices.AddMessageBroadcastHandler((b, source, message, args) => seen.Add(message + ":" + args), false);
            MessageBroadcasterClient console = new MessageBroadcasterClient(tracer, server, "console", null);

            console.BroadcastMessage("policyChanged", 7u);
            Assert.Equal(new[] { "invalidateSpecificPolicyEncoding:7", "invalidatePoliciesAssociations:" }, seen);
            Assert.Equal(1, snapshots);

            // An object's internal id changing moves associations, not the policies' contents.
            console.BroadcastMessage("internalIdChanged");
            Assert.Equal(3, seen.Count);
            Assert.Equal(1, snapshots);
        }
    }
}
