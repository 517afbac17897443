using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps;
using Caltavex.Utils.Resources;
using Xunit;

namespace Caltavex.Tests.PolicyWorld
{
    /// <summary>
    /// The groups editors of a device control policy's tabs, as the tabs open them, on a database
    /// made by the database maintenance's scripts through the server's policy manager.
    /// </summary>
    public class GroupEditorsTests
    {
        /// <summary>
        /// An application an agent reports goes through the event sink's application resolver as
        /// the shipped server configuration joins it, and the application group editor's Add
        /// lists it among the uncategorized applications; a new group holding it is saved by the
        /// editor's OK and read back.
        /// </summary>
        [Fact]
        public void ApplicationAnAgentReportsIsOfferedToTheGroupEditor()
        {
            DataProtectionPolicyTests.Run_((server, manager) =>
            {
                XmlDocument config = new XmlDocument();
                using (System.IO.Stream file = typeof(Caltavex.DBMaintenanceManagerFactory).Assembly
                    .GetManifestResourceStream("Caltavex.Configuration.serverconfig.xml"))
                {
                    config.Load(file);
                }
                XmlElement chain = (XmlElement)config.SelectSingleNode("/serverconfig/configuration[@name='eventSinkWebService']/eventProcessors");
                foreach (XmlElement other in chain.SelectNodes("EventProcessor[@name!='Application Event Resolver']"))
                {
                    chain.RemoveChild(other);
                }
                EventProcessor processor = new EventProcessor(server.Tracer);
                Assert.True(processor.Load(chain, new Dictionary<string, object> { { "Tracer", server.Tracer }, { "DBManagerFactory", server.Factory },
                    { "PolicyDataSource", new DBPolicyDataSource(server.Tracer, server.Factory, "<exportImportPlugIns/>") } }, "EventProcessor"));
                Event report = new Event(Event.Ids.ApplicationResolver, Event.Scopes.LOCAL);
                report[Event.Attributes.ApplicationResolverFieldExeName] = @"C:\Program Files\Notes\notes.exe";
                report[Event.Attributes.ApplicationResolverFieldExeSize] = "12345";
                report[Event.Attributes.ApplicationResolverFieldExeHash] = "ABCDEF0123";
                report[Event.Attributes.ApplicationResolverFieldExeCompanyName] = "Notes Inc";
                report[Event.Attributes.ApplicationResolverFieldAppName] = "Notes Setup";
                report[Event.Attributes.ApplicationResolverFieldAppProductName] = "Notes";
                report[Event.Attributes.ApplicationResolverFieldInstallType] = "1";
                processor.ProcessEvent(new ClientEventSource("c1", "PC1", "1.0", "1", AgentTypes.NotDefined, null, false), null, report, Event.Types.Log);

                using (ApplicationGroupEditor_New editor = new ApplicationGroupEditor_New())
                {
                    editor.Init(manager, LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME),
                        ApplicationGroupEditor_New.AppGroupEditorWorkMode.AddUncategorizedToGroup, null, "Editors");
                    Xceed.Grid.GridControl apps = (Xceed.Grid.GridControl)editor.Controls.Find("_gridApps", true)[0];
                    Xceed.Grid.GridControl exes = (Xceed.Grid.GridControl)editor.Controls.Find("_gridExes", true)[0];
                    Assert.Equal("Notes", Assert.Single(apps.DataRows).Cells["Name"].Value);
                    Assert.Single(exes.DataRows);
                }

                // A new group's Add ticks the application in that editor; the group's OK saves it.
                using (ApplicationGroupEditor_New editor = new ApplicationGroupEditor_New())
                using (Timer pick = new Timer { Interval = 200 })
                {
                    editor.Init(manager, LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME), ApplicationGroupEditor_New.AppGroupEditorWorkMode.NewGroup, null, null);
                    ((Xceed.Editors.WinTextBox)editor.Controls.Find("_textboxGroupName", true)[0]).TextBoxArea.Text = "Notes group";
                    pick.Tick += delegate
                    {
                        Form add = Application.OpenForms.OfType<ApplicationGroupEditor_New>().FirstOrDefault(f => f != editor);
                        if (add == null) return;
                        pick.Stop();
                        foreach (Xceed.Grid.GridControl grid in PolicyWorldTests.FindAll_<Xceed.Grid.GridControl>(add))
                        {
                            Assert.Single(grid.DataRows).Cells["CheckBox"].Value = true;
                        }
                        add.DialogResult = DialogResult.OK;
                    };
                    pick.Start();
                    DataProtectionPolicyTests.Handler_(editor, "buttonAdd_Click_");
                    DataProtectionPolicyTests.Handler_(editor, "btnOk_Click_");
                }
                object group = manager.GetApplicationsCountByGroupId().Keys.Cast<object>().Single(id => Convert.ToUInt64(id) != (ulong)ReservedDefinitions.UncategorizedApplicationGroup);
                Assert.Equal("ABCDEF0123", ((System.Data.DataRow)Assert.Single(manager.GetExecutablesInfoByGroup(group).Rows))["hash"]);
            });
        }

        /// <summary>
        /// The add-members wizard of a device models group: a device list file read, a model
        /// selected, the summary step shown, and the model made a member on Finish.
        /// </summary>
        [Fact]
        public void DeviceModelTheWizardSelectsBecomesAMember()
        {
            DataProtectionPolicyTests.Run_((server, manager) =>
            {
                // The file step takes an existing .xml file only.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GroupEditorsTests.xml");
                System.IO.File.WriteAllText(file, "<list><c name='PC1' lastUser='ann'><Device port='USB' hid='USB\\VID_046D&amp;PID_C077' "
                    + "iid='USB\\VID_046D&amp;PID_C077\\S2' description='Mouse'/></c></list>");
                ProtectorPolicyBody body = new ProtectorPolicyBody();
                AddDeviceLogic logic = new AddDeviceLogic(SecurityPolicyPanels.DeviceControl);
                // As the group editor's Add devices hands the logic on.
                logic.Reset();
                logic.PolicyName = "Sales";
                logic.UIPolicy = new SecurityPolicyFormatter(body.GetLegacyBody());
                logic.PolicyManager = manager;
                logic.Group = new CustomGroup("Mice", CustomGroup.GroupTypes.DeviceModels);
                using (AddMembersWizard wizard = new AddMembersWizard())
                {
                    wizard.WizardLogic = logic;
                    wizard.Show();
                    Application.DoEvents();
                    PolicyWorldTests.FindAll_<Xceed.Editors.WinTextBox>(PolicyWorldTests.FindAll_<SelectFileStep>(wizard).Single()).Single().TextBoxArea.Text = file;
                    Next_(wizard);
                    Xceed.Grid.DataRow model = PolicyWorldTests.FindAll_<Xceed.Grid.GridControl>(wizard).SelectMany(g => g.DataRows.Cast<Xceed.Grid.DataRow>())
                        .Single(r => (bool)r.Cells["CanBeSelected"].Value);
                    model.Cells["IsSelected"].Value = true;
                    Next_(wizard);
                    Next_(wizard);
                }
                System.IO.File.Delete(file);
                Assert.Equal("Mouse", Assert.Single(Enumerable.Range(0, logic.Group.Size).Select(i => logic.Group.GetMember(i).GetAttribute("description"))));
            });
        }

        /// <summary>
        /// A media group holding a DVD of more than 2 GB opens in the group editor, as the storage
        /// tab's Edit opens it, with the DVD's size shown in its grid.
        /// </summary>
        [Fact]
        public void MediaGroupWithADvdOpensInTheGroupEditor()
        {
            CustomGroup group = new CustomGroup("Discs", CustomGroup.GroupTypes.Media);
            CustomGroup.Member dvd = new CustomGroup.Member();
            foreach (string[] pair in new[] { new[] { "volumeName", "Backup" }, new[] { "type", "DVD" }, new[] { "size", "4700000000" },
                new[] { "shortFingerprint", "S1" }, new[] { "longFingerprint", "L1" }, new[] { "time", "2020-01-01" } })
            {
                dvd.SetAttribute(pair[0], pair[1]);
            }
            group.AddMember(dvd);
            using (EditCustomGroupForm form = new EditCustomGroupForm(SecurityPolicyPanels.DeviceControl, null, false, new AddMediaLogic(), "Sales"))
            {
                form.Initialize(new SecurityPolicyFormatter(new ProtectorPolicyBody().GetLegacyBody()), group);
                form.Show();
                Xceed.Grid.DataRow row = Assert.Single(((Xceed.Grid.GridControl)form.Controls.Find("_grid", true)[0]).DataRows);
                Assert.Equal(4482.27m.ToString() + " MB", row.Cells[3].Value);
            }
        }

        /// <summary>
        /// With nothing on the clipboard the tabs offer no paste, and reading the groups gives none.
        /// </summary>
        [Fact]
        public void AnEmptyClipboardOffersNoGroupToPaste()
        {
            Clipboard.Clear();
            Assert.False(WhiteListCommons.IsPasteEnabled("Type", "DeviceControl", CustomGroup.GroupTypes.NormalGroup));
            Assert.Empty(WhiteListCommons.ReadGroupsFromClipboard("Type", "DeviceControl"));
        }

        /// <summary>
        /// Two storage groups copied together and pasted into a device destination list are
        /// stored as two definitions, each named after its group and holding it alone.
        /// </summary>
        [Fact]
        public void TwoStorageGroupsPastedAtOnceAreStoredApart()
        {
            DataProtectionPolicyTests.Run_((server, manager) =>
            {
                XmlDocument copied = new XmlDocument();
                copied.AppendChild(copied.CreateElement("customGroups")).Attributes.Append(copied.CreateAttribute("Type")).Value = "StorageControl";
                foreach (string name in new[] { "Sticks", "Drives" })
                {
                    copied.DocumentElement.AppendChild(new CustomGroup(name, CustomGroup.GroupTypes.StorageDeviceGroup).ToXml(copied));
                }
                Clipboard.SetDataObject(copied.OuterXml, true);
                List<PolicyDefinition> pasted = new List<PolicyDefinition>();
                DeviceWhitelistRepository repository = new DeviceWhitelistRepository(null);
                // The console reaches the server's policy manager through remoting, whose calls take
                // and give copies. The shipped database holds no reserved device control policy; the
                // paste does not read it.
                DlpPolicy deviceControl = DlpPolicy.CreateOfflinePolicy(false);
                deviceControl.SetBody("$$$protector", new ProtectorPolicyBody(), ProtectorPolicyBody.Version);
                repository.Init(PolicyWorldTests.Fake_<IPolicyManager>(call => call.MethodName == "GetReservedPolicy" ? deviceControl
                    : Copy_(call.MethodBase.Invoke(manager, call.Args.Select(Copy_).ToArray()))), null);
                repository.NewItemPasted += name => pasted.Add(repository.PolicyDef);
                typeof(DeviceWhitelistRepository).GetMethod("MenuItemActivated_", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(repository, new object[] { null, new Qios.DevSuite.Components.QMenuEventArgs(new Qios.DevSuite.Components.QMenuItem("Paste", "PASTE")) });
                Clipboard.Clear();
                Assert.Equal(new[] { "Sticks Sticks", "Drives Drives" }, pasted.Select(def =>
                    manager.GetDefMetadata(def.Id, null).Name + " " + string.Join(",", DlpPolicyUtils.GetAllItems(def.Id, manager).Select(item => item.Value))));
            });
        }

        private static object Copy_(object value)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        private static void Next_(AddMembersWizard wizard)
        {
            typeof(AddMembersWizard).GetMethod("NextButton_Click_", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wizard, new object[] { null, EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// The ports tab's New opens the group editor (its Load reads the clipboard); the networks
        /// the add-members wizard hands it are kept under the group's name, saved and read back.
        /// </summary>
        [Fact]
        public void NewWifiGroupOfThePortsTabKeepsItsNetworks()
        {
            DataProtectionPolicyTests.Run_((server, manager) =>
            {
                PortsTabSaveTests.NewPolicy_(manager);
                DlpPolicy stored = PortsTabSaveTests.SaveTab_(manager, Ports.WiFi, SecurityActions.bySource, tabs =>
                {
                    using (Timer fill = new Timer { Interval = 200 })
                    {
                        fill.Tick += delegate
                        {
                            EditCustomGroupForm form = Application.OpenForms.OfType<EditCustomGroupForm>().FirstOrDefault();
                            if (form == null) return;
                            fill.Stop();
                            CustomGroup networks = new CustomGroup("Office", CustomGroup.GroupTypes.Wifi);
                            foreach (string ssid in new[] { "Office", "Guest" })
                            {
                                CustomGroup.Member network = new CustomGroup.Member();
                                network.SetAttribute("ssid", ssid);
                                network.SetAttribute("mac", ssid == "Office" ? "00:11:22:33:44:55" : "00:11:22:33:44:66");
                                network.SetAttribute("auth", "WPA");
                                network.SetAttribute("encrypt", "AES");
                                network.SetAttribute("type", "Wifi");
                                networks.AddMember(network);
                            }
                            form.WizardFinished(false, networks);
                            ((Xceed.Editors.WinTextBox)form.Controls.Find("_textBoxName", true)[0]).TextBoxArea.Text = "Office";
                            typeof(EditCustomGroupForm).GetMethod("_OK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                        };
                        fill.Start();
                        // The tab lies in the policy's properties dialog, whose colours the editor takes.
                        using (Form dialog = new Form())
                        {
                            PortsPolicyPropertiesTab ports = tabs.OfType<PortsPolicyPropertiesTab>().Single();
                            dialog.Controls.Add(ports);
                            typeof(PortsPolicyPropertiesTab).GetMethod("btnNew_Click_", BindingFlags.NonPublic | BindingFlags.Instance)
                                .Invoke(ports, new object[] { null, EventArgs.Empty });
                            dialog.Controls.Remove(ports);
                        }
                    }
                });
                CustomGroup group = new SecurityPolicyFormatter(stored.GetBody("$$$protector").GetLegacyBody()).GetCustomWifiLinkGroup("Office");
                Assert.Equal(new[] { "Guest", "Office" }, Enumerable.Range(0, group.Size).Select(i => group.GetMember(i).GetAttribute("ssid")).OrderBy(s => s));
            });
        }
    }
}
