using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Acme.Backend.Console.Policy;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile;
using Caltavex.Tests.Host;
using Caltavex.UI.Common.Messaging;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.PolicyWorld
{
    /// <summary>
    /// The data protection policy editor, its publishing and the global end-user messages dialog
    /// on a database made by the database maintenance's scripts (its channels configuration and message components),
    /// through the server's policy manager as the console reaches it.
    /// </summary>
    public class DataProtectionPolicyTests
    {
        [Fact]
        public void NewDataProtectionPolicyKeepsTheChannelActionsSaved()
        {
            Run_((server, manager) =>
            {
                // The panel's New: a policy with an empty data control body, created, then its channels tab saved.
                DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);
                policy.Name = "Finance";
                policy = manager.CreatePolicy(policy, false);
                IPolicyPropertyTab tab = ChannelsPropertiesFactory.GetChannelsPropertiesForm("$$$inspector", Resources_());
                tab.Context = new Dictionary<PolicyPropertiesContextItems, object>
                {
                    { PolicyPropertiesContextItems.DlpPolicy, policy },
                    { PolicyPropertiesContextItems.ResourceManager, Resources_() },
                };
                tab.Initialize();
                foreach (Xceed.Grid.GridControl grid in PolicyWorldTests.FindAll_<Xceed.Grid.GridControl>((Control)tab))
                {
                    foreach (Xceed.Grid.DataRow row in grid.DataRows)
                    {
                        Channels channel = RulesUtils.GetRelatedChannel((DataSecurityRule)row.Tag);
                        row.Cells["SecurityAction"].Value = channel == Channels.Email ? SecurityActions.Block : SecurityActions.AskUser;
                    }
                }
                Assert.True(tab.BeforeSave());
                tab.Save();
                manager.CommitPolicy(policy, false, true);

                DlpPolicy stored = Array.Find(manager.GetPoliciesMetadata("$$$inspector"), p => p.Name == "Finance");
                List<string> rules = new List<DataSecurityRule>(DlpPolicyUtils.GetAllPolicySecurityRules(stored, manager))
                    .ConvertAll(r => RulesUtils.GetRelatedChannel(r) + " " + r.Action);
                rules.Sort();
                Assert.Equal(new[] { "EMAIL Block", "InternetSearch AskUser", "Webmail AskUser" }, rules);
            });
        }

        [Fact]
        public void DataProtectionPolicyForComputersAndUsersIsPublished()
        {
            Run_((server, manager) =>
            {
                // The panel's New gives a policy for computers and users (PolicyOptions.All).
                DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);
                policy.Name = "Finance";
                policy = manager.CreatePolicy(policy, false);
                Assert.Equal(PolicyOptions.All, policy.Options);
                string name;
                manager.PublishPolicy(policy.Id, null, out name);
                Assert.Equal("Finance", name);
                Assert.Equal(1, server.Execute("SELECT Id FROM publishedpolicies WHERE Id = " + Convert.ToInt64(policy.Id)).Rows.Count);
            });
        }

        /// <summary>
        /// The encryption, mobile and discovery panels fix their policies' scopes (Mandatory,
        /// NewPolicy, Disabled); each such policy is published.
        /// </summary>
        [Fact]
        public void PoliciesWithTheScopesThePanelsFixArePublished()
        {
            Run_((server, manager) =>
            {
                PolicyOptions[] scopes = { PolicyOptions.Mandatory, PolicyOptions.NewPolicy, PolicyOptions.Disabled };
                for (int i = 0; i < scopes.Length; i++)
                {
                    DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                    policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);
                    policy.Name = "Scope " + i;
                    policy.Options = scopes[i];
                    policy = manager.CreatePolicy(policy, false);
                    string name;
                    manager.PublishPolicy(policy.Id, null, out name);
                    Assert.Equal(1, server.Execute("SELECT Id FROM publishedpolicies WHERE Id = " + Convert.ToInt64(policy.Id)).Rows.Count);
                }
            });
        }

        [Fact]
        public void GlobalMessagesKeepTheAssistanceContactsAndRefuseABadAddress()
        {
            Run_((server, manager) =>
            {
                using (GlobalEndUsersDialogsForm form = new GlobalEndUsersDialogsForm(manager))
                {
                    form.Init();
                    form.Localize(Resources_());
                    MessageOptions options = PolicyWorldTests.FindAll_<MessageOptions>(form)[0];
                    Text_(options, "textPhone_", "555-0100");
                    Text_(options, "textEmail_", "helpdesk-at-example");
                    // A bad address is refused (with a warning, closed here) before anything is written.
                    using (Timer close = new Timer { Interval = 200 })
                    {
                        close.Tick += delegate
                        {
                            foreach (Form open in Application.OpenForms)
                            {
                                if (open.GetType().Name == "MessageBoxForm") { open.Close(); break; }
                            }
                        };
                        close.Start();
                        Assert.False(options.Save());
                    }
                    Text_(options, "textEmail_", "helpdesk@example.com");
                    Assert.True(options.Save());
                }
                EndUserMessagesComponentsDataSource components = new EndUserMessagesComponentsDataSource(manager);
                components.LoadData();
                AssistanceInfo info = AssistanceInfo.Parse(components[MessageContextItems.AssistanceInfoControlId]);
                Assert.Equal("helpdesk@example.com 555-0100", info.Email + " " + info.Phone);
            });
        }

        /// <summary>
        /// A new e-mail destination group keeps the addresses added in its form, less the one
        /// deleted before OK (the form commits the rows of its grid's table).
        /// </summary>
        [Fact]
        public void NewMailDestinationGroupKeepsItsAddresses()
        {
            Run_((server, manager) =>
            {
                object id;
                using (DestinationGroupPropsForm form = DestinationGroupPropsForm.Create(Channels.Mail))
                {
                    form.Init(manager, null);
                    Text_(form, "textboxDestinationName_", "Partners");
                    foreach (string address in new[] { "a@partner.example", "b@partner.example", "c@partner.example" })
                    {
                        Text_(form, "textBoxNewValue_", address);
                        Handler_(form, "buttonAdd_Click_");
                    }
                    Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)form.Controls.Find("grid_", true)[0];
                    grid.SelectedRows.Add(grid.DataRows[1]);
                    Handler_(form, "buttonDelete_Click_");
                    Handler_(form, "buttonOK_Click_");
                    id = ((PolicyDefinition)typeof(DestinationGroupPropsForm).GetField("policyDefinition_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).Id;
                }
                bool more;
                uint revision;
                PolicyDefinition stored;
                IList<DefItem> items = manager.GetAllDefItemsFirstChunk(id, 100, null, out more, out revision, out stored);
                Assert.Equal("Partners", stored.Name);
                Assert.Equal(new[] { "a@partner.example", "c@partner.example" }, items.Select(i => i.Value).OrderBy(v => v));
            });
        }

        /// <summary>
        /// An address of a stored destination group edited and left at once for the next row,
        /// within the form's half-second pause after typing, changes that address only.
        /// </summary>
        [Fact]
        public void AddressEditedAndLeftAtOnceKeepsTheNextAddress()
        {
            Run_((server, manager) =>
            {
                object id;
                using (DestinationGroupPropsForm form = DestinationGroupPropsForm.Create(Channels.Mail))
                {
                    form.Init(manager, null);
                    Text_(form, "textboxDestinationName_", "Partners");
                    foreach (string address in new[] { "a@partner.example", "b@partner.example" })
                    {
                        Text_(form, "textBoxNewValue_", address);
                        Handler_(form, "buttonAdd_Click_");
                    }
                    Handler_(form, "buttonOK_Click_");
                    id = ((PolicyDefinition)typeof(DestinationGroupPropsForm).GetField("policyDefinition_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).Id;
                }
                using (DestinationGroupPropsForm form = DestinationGroupPropsForm.Create(Channels.Mail))
                {
                    form.Init(manager, id);
                    form.Show();
                    Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)form.Controls.Find("grid_", true)[0];
                    Xceed.Grid.DataRow first = grid.DataRows.Cast<Xceed.Grid.DataRow>().Single(r => "a@partner.example".Equals(r.Cells[0].Value));
                    first.Cells[0].EnterEdit();
                    grid.Controls.OfType<Xceed.Editors.WinTextBox>().Single().TextBoxArea.Text = "c@partner.example";
                    grid.CurrentCell = grid.DataRows.Cast<Xceed.Grid.DataRow>().Single(r => r != first).Cells[0];
                    for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end; System.Threading.Thread.Sleep(20))
                    {
                        Application.DoEvents();
                    }
                    Handler_(form, "buttonOK_Click_");
                }
                bool more;
                uint revision;
                PolicyDefinition stored;
                IList<DefItem> items = manager.GetAllDefItemsFirstChunk(id, 100, null, out more, out revision, out stored);
                Assert.Equal(new[] { "b@partner.example", "c@partner.example" }, items.Select(i => i.Value).OrderBy(v => v));
            });
        }

        /// <summary>
        /// A panel's New offers a default name the server's name check takes: the dialog accepted
        /// as it opens stores the policy under that name (a refusal's message is closed here).
        /// </summary>
        [Fact]
        public void NewPolicyAcceptedAsOfferedIsStoredUnderItsDefaultName()
        {
            Run_((server, manager) =>
            {
                string offered = null;
                using (MobileSecurityPolicyPanel panel = new MobileSecurityPolicyPanel(Resources_(), new MobilePolicyTabsCreator()))
                using (Timer accept = new Timer { Interval = 200 })
                {
                    accept.Tick += delegate
                    {
                        PolicyPropertyForm form = Application.OpenForms.OfType<PolicyPropertyForm>().FirstOrDefault();
                        Form refusal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                        if (refusal != null)
                        {
                            refusal.Close();
                            form.DialogResult = DialogResult.Cancel;
                        }
                        else if (form != null && offered == null)
                        {
                            offered = ((TextBox)form.Controls.Find("_policyNameValueTxtbox", true)[0]).Text;
                            form.DialogResult = DialogResult.OK;
                        }
                    };
                    accept.Start();
                    typeof(BaseSecurityPolicyPanel).GetMethod("CreateNewPolicy_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, null);
                }
                Assert.StartsWith("New Policy ", offered);
                Assert.Contains(manager.GetPoliciesMetadata("$$$mobile"), p => p.Name == offered);
            });
        }

        /// <summary>Runs a job on the server's policy manager as the console's login registers it.</summary>
        internal static void Run_(Action<InstalledServerDB, IPolicyManager> job)
        {
            DIUtils.InitializeContainer();
            try
            {
                using (InstalledServerDB server = new InstalledServerDB())
                {
                    IConfiguration config = new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1ul }, { "builtinPolicySettingsName", "Settings" } });
                    IPolicyManager manager = new PolicyManagerErrorsAdapter(server.Tracer, new PolicyManagerClient(server.Tracer, new PolicyManagerServer(server.Tracer, config,
                        new DBPolicyDataSource(server.Tracer, server.Factory, "<exportImportPlugIns/>"),
                        new PolicyPublisher(server.Tracer, new PublishChainProvider()), new DBPolicyServerDataSource(server.Tracer, server.Factory))));
                    // What the console's login registers: the services, and the server's channels configuration.
                    IServiceRegistry registry = new BasicServiceRegistry();
                    registry.RegisterService<ILicensingInfo>(new LicensingInfo());
                    registry.RegisterService<IPolicyManager>(manager);
                    DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                    DataTable channels = server.Execute("SELECT value FROM serverconfig WHERE name = 'channelsConfig'");
                    DIUtils.AddDependencyInstance("ChannelsConfig", new ChannelsConfig((string)channels.Rows[0][0]));
                    job(server, manager);
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        /// <summary>Runs the form's private event handler of the name (declared on the form's type or a base).</summary>
        internal static void Handler_(Form form, string name)
        {
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            Type type = form.GetType();
            while (type.GetMethod(name, flags) == null)
            {
                type = type.BaseType;
            }
            type.GetMethod(name, flags).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        private static ResourceManager Resources_()
        {
            return LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME);
        }

        private static void Text_(Control parent, string name, string text)
        {
            ((Xceed.Editors.WinTextBox)parent.Controls.Find(name, true)[0]).TextBoxArea.Text = text;
        }
    }
}
