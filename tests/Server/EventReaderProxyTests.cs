using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Utils.Licensing;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The server's event reader for the console hands on the data source's answer for a
    /// database without saved queries (null), which the console's logs world and home page read
    /// as "no queries".
    /// </summary>
    public class EventReaderProxyTests
    {
        private class Fake_ : RealProxy
        {
            public Fake_(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object result = call.MethodName == "get_LicensingInfo" ? new LicensingInfo() : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void GetAllQueriesGivesNullWhenNoQueryIsSaved()
        {
            AccessRights rights = new AccessRights();
            rights.AddRights("logs", AccessRights.Rights.View);
            PrivilegedPrincipal user = new PrivilegedPrincipal(new GenericIdentity("admin"), rights, new List<uint>(), new List<uint>(), "Viewer");
            EventReaderProxy proxy = new EventReaderProxy("127.0.0.1", (IEventReader)new Fake_(typeof(IEventReader)).GetTransparentProxy(), user, null,
                (ILocalServiceUtilizer)new Fake_(typeof(ILocalServiceUtilizer)).GetTransparentProxy());

            Assert.Null(proxy.GetAllQueries(false));
        }
    }
}
