using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Caltavex.Common.Device;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Console.UI.Worlds.Device;
using Xceed.Grid;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The devices world lists the secure devices the device manager gives, one grid row each.
    /// </summary>
    public class DeviceWorldTests
    {
        private class Devices_ : RealProxy
        {
            public Devices_(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName == "GetOrganizationHierarchy")
                {
                    DirectoryObject root = DirectoryObject.ExistingObject(DirectoryObject.ObjectType.Root, 1);
                    root.Name = "corp";
                    root.DistinguishedName = "DC=corp";
                    return new ReturnMessage(new[] { root }, new object[] { call.Args[0], new uint[0] }, 2, call.LogicalCallContext, call);
                }
                if (call.MethodName != "GetDevicesByPaths")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                SecureDevice device = new SecureDevice { Serial = "SN-1", Owner = "alice", Status = SecureDevice.DeviceStatus.Disabled };
                return new ReturnMessage(new List<SecureDevice> { device }, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void DevicesWorldListsTheDevicesOfTheDirectory()
        {
            BasicServiceRegistry registry = new BasicServiceRegistry();
            registry.RegisterService<ISecureDeviceManager>((ISecureDeviceManager)new Devices_(typeof(ISecureDeviceManager)).GetTransparentProxy());
            IDomainManager domains = (IDomainManager)new Devices_(typeof(IDomainManager)).GetTransparentProxy();
            registry.RegisterService<IDomainManager>(domains);
            registry.RegisterService(new DomainTreeLogic(domains, false));

            using (DeviceWorld world = new DeviceWorld(registry, TracerFactory.GetTracer(typeof(DeviceWorldTests)), new ApplicationsConfig()))
            {
                GridControl grid = (GridControl)typeof(DeviceWorld).GetField("_devicesGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(world);
                DataRow row = Assert.Single(grid.DataRows);
                Assert.Equal("SN-1", row.Cells["Serial"].Value);
                Assert.Equal("alice", row.Cells["Owner"].Value);
                Assert.Equal("Disabled", row.Cells["Status"].Value);
            }
        }
    }
}
