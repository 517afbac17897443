using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.PolicyWorld
{
    /// <summary>
    /// The policy world as the console loads it: only licensed panels open, and a panel lists the
    /// policies of its feature. The Add-Members wizard's device reader groups a device list.
    /// </summary>
    public class PolicyWorldTests
    {
        [Fact]
        public void OnlyLicensedPanelsOpenAndListTheirPolicies()
        {
            DIUtils.InitializeContainer();
            try
            {
                List<string> asked = new List<string>();
                IServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(Fake_<IPolicyManager>(call =>
                {
                    asked.Add(call.MethodName + " " + (call.ArgCount > 0 ? call.GetArg(0) : null));
                    return call.MethodName == "GetPoliciesMetadata" ? new DlpPolicy[0] : null;
                }));
                registry.RegisterService(Fake_<ILicensingInfo>(call => call.MethodName.StartsWith("IsFeature") ? (object)"Protector".Equals(call.GetArg(0)) : null));
                registry.RegisterService(Fake_<IPolicyTabsCreatorFactory>(call => new ProtectorPolicyTabsCreator()));
                registry.RegisterService(Fake_<IImportPlugInFrontendFactory>(call => null));
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                using (DlpPolicyWorld world = new DlpPolicyWorld())
                {
                    Feature open = FeatureManager.GetFeature("OpenDlpPanel");
                    open.Invoke(PolicyCategory.Inspector);
                    Assert.Empty(FindAll_<ProtectorSecurityPolicyPanel>(world));
                    open.Invoke(PolicyCategory.Protector);
                    Assert.Equal(new[] { "GetPoliciesMetadata $$$protector" }, asked);
                    Assert.Single(FindAll_<ProtectorSecurityPolicyPanel>(world));
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void DistinctDevicesOfTheListAreGroupedBySelectability()
        {
            XmlDocument list = new XmlDocument();
            list.LoadXml("<c name='PC1' lastUser='ann'>"
                + "<Device port='USB' hid='USB\\VID_0781&amp;PID_5567' iid='USB\\VID_0781&amp;PID_5567\\S1' isStorage='true'/>"
                + "<Device port='USB' hid='USB\\VID_046D&amp;PID_C077' iid='USB\\VID_046D&amp;PID_C077\\S2'/>"
                + "<Device port='USB' hid='USB\\VID_046D&amp;PID_C31C'/><Wifi ssid='x'/></c>");
            IPolicyManager manager = Fake_<IPolicyManager>(call => new object[] { list.DocumentElement });
            SOperationAbortedException ex;
            using (AddApprovedDevicesWizardProgressForm form = new AddApprovedDevicesWizardProgressForm())
            {
                DeviceDataSet devices = (DeviceDataSet)form.Execute(false, 100, manager, SecurityPolicyPanels.DeviceControl,
                    CustomGroup.GroupTypes.DistinctDevices, out ex);
                Assert.Null(ex);
                Assert.Equal(new[] { "DistinctWizardStorageDevices False PC1", "DistinctWizardDistinctDevices True PC1", "DistinctWizardDeviceModels False PC1" },
                    Array.ConvertAll(devices.Devices.Select(), r => r["GroupBy"] + " " + r["CanBeSelected"] + " " + r["ComputerName"]));
                DeviceDataSet.DevicesRow mouse = (DeviceDataSet.DevicesRow)devices.Devices.Rows[1];
                Assert.Equal("046D S2", mouse.VendorWiz + " " + mouse.SerialNumberWiz);
            }
            list.DocumentElement.FirstChild.Attributes.RemoveNamedItem("hid");
            list.DocumentElement.FirstChild.Attributes.RemoveNamedItem("iid");
            using (AddApprovedDevicesWizardProgressForm form = new AddApprovedDevicesWizardProgressForm())
            {
                form.Execute(false, 100, manager, SecurityPolicyPanels.DeviceControl, CustomGroup.GroupTypes.DistinctDevices, out ex);
                Assert.Equal(Errors.ReadFromFileFailed, ex.Error);
            }
        }

        /// <summary>A stand-in of an interface whose calls the function answers.</summary>
        internal static T Fake_<T>(Func<IMethodCallMessage, object> answer)
        {
            return (T)new Fake<T>(answer).GetTransparentProxy();
        }

        private class Fake<T> : RealProxy
        {
            private readonly Func<IMethodCallMessage, object> answer_;

            public Fake(Func<IMethodCallMessage, object> answer) : base(typeof(T))
            {
                answer_ = answer;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                return new ReturnMessage(answer_(call), null, 0, call.LogicalCallContext, call);
            }
        }

        private static List<T> FindAll_<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in parent.Controls)
            {
                if (child is T) found.Add((T)child);
                found.AddRange(FindAll_<T>(child));
            }
            return found;
        }
    }
}
