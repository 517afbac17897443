using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Acme.Backend.Console.Policy;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.PolicyWorld
{
    /// <summary>
    /// The tabs of a device control policy made from the default one (file control, encryption, devices, ports)
    /// saved as its properties dialog saves them, through the server's policy manager on a database
    /// made by the database maintenance's scripts (the built-in channel items the ports tab's Wi-Fi rules name), then
    /// opened and saved again.
    /// </summary>
    public class PortsTabSaveTests
    {
        [Fact]
        public void PortSettingSavedThroughThePolicyManagerReadsBack()
        {
            // The tabs find the licence in the console's service registry: an empty one here.
            DIUtils.InitializeContainer();
            IServiceRegistry registry = new BasicServiceRegistry();
            registry.RegisterService<ILicensingInfo>(new LicensingInfo());
            DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
            try
            {
                using (InstalledServerDB server = new InstalledServerDB())
                {
                    IConfiguration config = new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1ul }, { "builtinPolicySettingsName", "Settings" } });
                    // The console reaches the server's manager through its client and errors adapter.
                    IPolicyManager manager = new PolicyManagerErrorsAdapter(server.Tracer, new PolicyManagerClient(server.Tracer, new PolicyManagerServer(server.Tracer, config,
                        new DBPolicyDataSource(server.Tracer, server.Factory, "<exportImportPlugIns/>"),
                        new PolicyPublisher(server.Tracer, new PublishChainProvider()), new DBPolicyServerDataSource(server.Tracer, server.Factory))));

                    // A custom policy made from the default one, as the protector panel's New makes it.
                    DlpPolicy template = Array.Find(manager.GetPoliciesMetadata("$$$protector"), p => Convert.ToUInt64(p.Id) == 1);
                    DlpPolicy copy = DlpPolicy.CreateOfflinePolicy(template.ToString(), false);
                    copy.Name = "Sales";
                    copy.SetBody("$$$protector", ProtectorPolicyBody.CreateFromBody((ProtectorPolicyBody)template.GetBody("$$$protector")), ProtectorPolicyBody.Version);
                    manager.CreatePolicy(copy, false);

                    SaveTab_(manager, Ports.PCMCIA, SecurityActions.Block);
                    DlpPolicy stored = SaveTab_(manager, Ports.SD, SecurityActions.Block);

                    SecurityPolicyFormatter settings = new SecurityPolicyFormatter(stored.GetBody("$$$protector").GetLegacyBody());
                    Assert.Equal(SecurityActions.Block, settings.GetSecurityOfPort(Ports.PCMCIA));
                    Assert.Equal(SecurityActions.Block, settings.GetSecurityOfPort(Ports.SD));
                    // The tab's two Wi-Fi rules (access point and peer to peer links, on every channel), found again on the second save.
                    Assert.Equal(2, DlpPolicyUtils.GetAllPolicySecurityRules(stored, manager).Count);
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void NewDeviceControlPolicyKeepsItsWifiRules()
        {
            DataProtectionPolicyTests.Run_((server, manager) =>
            {
                // The protector panel's New, then its tabs saved.
                NewPolicy_(manager);
                DlpPolicy stored = SaveTab_(manager, Ports.USB, SecurityActions.Block);

                Assert.Equal(SecurityActions.Block, new SecurityPolicyFormatter(stored.GetBody("$$$protector").GetLegacyBody()).GetSecurityOfPort(Ports.USB));
                Assert.Equal(2, DlpPolicyUtils.GetAllPolicySecurityRules(stored, manager).Count);
            });
        }

        /// <summary>
        /// A port's action chosen with the mouse in the physical ports grid: the click on the action
        /// cell opens its combo's list, the click on an item takes it. USB's devices' own security
        /// (bySource) enables the devices tab's groups, and the dialog saves it.
        /// </summary>
        [Fact]
        public void ActionChosenInThePortsGridComboIsSaved()
        {
            DataProtectionPolicyTests.Run_((server, manager) =>
            {
                NewPolicy_(manager);
                IPolicyPropertyTab[] shown = null;
                DlpPolicy stored = SaveTab_(manager, Ports.SD, SecurityActions.Allow, tabs =>
                {
                    shown = tabs;
                    PortsPolicyPropertiesTab ports = tabs.OfType<PortsPolicyPropertiesTab>().Single();
                    DevicesPolicyPropertiesTab devices = tabs.OfType<DevicesPolicyPropertiesTab>().Single();
                    using (Form dialog = new Form { Size = new Size(800, 700) })
                    {
                        dialog.Controls.Add(ports);
                        dialog.Show();
                        ports.Activated();
                        Application.DoEvents();
                        Xceed.Grid.GridControl grid = PolicyWorldTests.FindAll_<Xceed.Grid.GridControl>(dialog.Controls.Find("_gridPhysicalPorts", true)[0]).Single();
                        Click_(grid, grid.DataRows.Cast<Xceed.Grid.DataRow>().Single(r => Ports.USB.Equals(r.Tag)).Cells[1]);
                        Xceed.Grid.GridControl list = PolicyWorldTests.FindAll_<Xceed.Editors.WinComboBox>(grid).Single().DropDownControl;
                        Assert.True(list.Parent != null && list.Parent.Visible && list.Height > 0);
                        Click_(list, list.DataRows.Cast<Xceed.Grid.DataRow>().Single(r => SecurityActions.bySource.Equals(r.Cells["value"].Value)).Cells["name"]);
                        dialog.Controls.Remove(ports);
                        // The dialog makes the tabs editable and shows a tab anew when its page is chosen.
                        devices.Editable = true;
                        devices.Visible = false;
                        dialog.Controls.Add(devices);
                        devices.Visible = true;
                        Assert.True(devices.Controls.Find("_btnNewDevice", true)[0].Enabled);
                        dialog.Controls.Remove(devices);
                    }
                });
                foreach (Control tab in shown)
                {
                    tab.Dispose();
                }
                Assert.Equal(SecurityActions.bySource, new SecurityPolicyFormatter(stored.GetBody("$$$protector").GetLegacyBody()).GetSecurityOfPort(Ports.USB));
            });
        }

        /// <summary>Creates the policy Sales with an empty device control body, as the protector panel's New does.</summary>
        internal static void NewPolicy_(IPolicyManager manager)
        {
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            policy.SetBody("$$$protector", new ProtectorPolicyBody(), ProtectorPolicyBody.Version);
            policy.Name = "Sales";
            manager.CreatePolicy(policy, false);
        }

        /// <summary>Clicks the grid where it shows the cell, as the mouse would.</summary>
        private static void Click_(Xceed.Grid.GridControl grid, Xceed.Grid.Cell cell)
        {
            List<Point> points = Enumerable.Range(0, grid.Height / 4).SelectMany(y => Enumerable.Range(0, grid.Width / 8).Select(x => new Point(x * 8, y * 4)))
                .Where(p => grid.GetVisualGridElementAtPoint(p) == cell).ToList();
            Point at = points[points.Count / 2];
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0);
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
            {
                typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(grid, new object[] { e });
            }
            Application.DoEvents();
        }

        /// <summary>Opens the policy's tabs, sets the port's action, runs the edit on them, saves and returns the policy read anew.</summary>
        internal static DlpPolicy SaveTab_(IPolicyManager manager, Ports port, SecurityActions action, Action<IPolicyPropertyTab[]> edit = null)
        {
            DlpPolicy policy = Array.Find(manager.GetPoliciesMetadata("$$$protector"), p => p.Name == "Sales");
            SecurityPolicyFormatter formatter = new SecurityPolicyFormatter(policy.GetBody("$$$protector").GetLegacyBody());
            ResourceManager resources = LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME);
            Dictionary<PolicyPropertiesContextItems, object> context = new Dictionary<PolicyPropertiesContextItems, object>
            {
                { PolicyPropertiesContextItems.DlpPolicy, policy },
                { PolicyPropertiesContextItems.ResourceManager, resources },
                { PolicyPropertiesContextItems.PolicyManager, manager },
                { PolicyPropertiesContextItems.UIPolicyFormatter, formatter },
                { PolicyPropertiesContextItems.MessagingHandler, new ProtectorMessagesHandler(policy, manager, resources) },
            };
            IPolicyPropertyTab[] tabs = new ProtectorPolicyTabsCreator().CreateTabs(context);
            foreach (IPolicyPropertyTab tab in tabs)
            {
                tab.Context = context;
                tab.Initialize();
            }
            formatter.SetSecurityOfPort(port, action);
            if (edit != null)
            {
                edit(tabs);
            }

            // The dialog's save: the tabs' BeforeSave, the protector panel's BeforeSaving (the body
            // made anew from the tabs' settings text and the body's definitions), the tabs' Save.
            Assert.All(tabs, tab => Assert.True(tab.BeforeSave()));
            StringBuilder body = new StringBuilder(formatter.ToString());
            foreach (PolicyDefinition definition in policy.GetBody("$$$protector").Definitions.Values)
            {
                body.Append(definition.ToString());
            }
            policy.SetBody("$$$protector", new ProtectorPolicyBody(body.ToString()), ProtectorPolicyBody.Version);
            foreach (IPolicyPropertyTab tab in tabs)
            {
                tab.Context = context;
                tab.Save();
            }
            manager.CommitPolicy(policy, false, true);
            return Array.Find(manager.GetPoliciesMetadata("$$$protector"), p => p.Name == "Sales");
        }
    }
}
