using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Device;
using Caltavex.Common.Device;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Tests.Server;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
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
            DataRow row = Assert.Single(Grid_((ISecureDeviceManager)new Devices_(typeof(ISecureDeviceManager)).GetTransparentProxy()));
            Assert.Equal("SN-1", row.Cells["Serial"].Value);
            Assert.Equal("alice", row.Cells["Owner"].Value);
            Assert.Equal("Disabled", row.Cells["Status"].Value);
        }

        /// <summary>
        /// An unlicensed server keeps the device manager it hands the console closed; just behind
        /// that check, the server's manager gives the world the devices of the database whose owner
        /// is a known user (his name, not the stored one).
        /// </summary>
        [Fact]
        public void DevicesWorldListsTheServersDevicesBehindTheLicenceCheck()
        {
            Tracer tracer = TracerFactory.GetTracer(typeof(DeviceWorldTests));
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS devices", "DROP TABLE IF EXISTS users", "DROP TABLE IF EXISTS containers",
                "CREATE TABLE containers (PK INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255))",
                "CREATE TABLE users (PK INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), DN INT, FullDN TEXT)",
                "CREATE TABLE devices (PK INT AUTO_INCREMENT PRIMARY KEY, Vendor INT, Serial VARCHAR(255), OwnerName VARCHAR(255), OwnerNameID INT, " +
                "Version VARCHAR(64), IsUpdated TINYINT NOT NULL DEFAULT 0, LastUsedTime DATETIME, Status INT, StatusRevisionNumber INT NOT NULL DEFAULT 0)",
                "INSERT INTO containers VALUES (2, 'Sales')", "INSERT INTO users VALUES (7, 'alice', 2, 'CN=alice,OU=Sales')",
                "INSERT INTO devices (Vendor, Serial, OwnerName, OwnerNameID, Version, LastUsedTime, Status) VALUES " +
                "(1, 'SN-1', 'old', 7, '1.0', NOW(), 2), (1, 'SN-2', 'bob', NULL, '1.0', NOW(), 3)"))
            {
                SecureDeviceManager devices = new SecureDeviceManager(new DBSecureDeviceDataSource(tracer, factory),
                    new SecureDeviceProviderManager(new ReadWriteMemoryConfiguration(), new ClusterNodeDataSource(tracer, factory, 5), tracer), tracer);
                ISecureDeviceManager handedOut = new SecureDeviceManagerProxy(devices, tracer,
                    new KeepAliveSponsor(tracer, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1)), new LicensingInfo());
                Assert.Equal(Errors.E_CAPABILITY_UPGRADE, Assert.Throws<SOperationAbortedException>(() => handedOut.GetDevicesByPaths(new uint[0])).Error);

                DataRow row = Assert.Single(Grid_(devices));
                Assert.Equal("SN-1", row.Cells["Serial"].Value);
                Assert.Equal("alice", row.Cells["Owner"].Value);
                Assert.Equal("Active", row.Cells["Status"].Value);
            }
        }

        /// <summary>The rows the devices world shows of the device manager's devices.</summary>
        private static DataRow[] Grid_(ISecureDeviceManager devices)
        {
            BasicServiceRegistry registry = new BasicServiceRegistry();
            registry.RegisterService<ISecureDeviceManager>(devices);
            IDomainManager domains = (IDomainManager)new Devices_(typeof(IDomainManager)).GetTransparentProxy();
            registry.RegisterService<IDomainManager>(domains);
            registry.RegisterService(new DomainTreeLogic(domains, false));

            using (DeviceWorld world = new DeviceWorld(registry, TracerFactory.GetTracer(typeof(DeviceWorldTests)), new ApplicationsConfig()))
            {
                GridControl grid = (GridControl)typeof(DeviceWorld).GetField("_devicesGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(world);
                return grid.DataRows.Cast<DataRow>().ToArray();
            }
        }
    }
}
