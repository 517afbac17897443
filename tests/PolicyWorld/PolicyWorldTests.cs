using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.PolicyWorld
{
    /// <summary>
    /// The policy world as the console loads it: only licensed panels open, and a panel lists the
    /// policies of its feature. The device reader of the Add-Members wizard groups a device list;
    /// a channel's e-mail settings keep a whitelist of attachment types; the file size rule
    /// editor stores its bounds in bytes; a new classification opens its editor; the order dialog
    /// commits the priorities it swapped.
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

        /// <summary>
        /// The mobile panel opens under the Mobile feature, which its policy's tabs need; the
        /// mobile policy feature alone opens none (its policies would show the General tab only).
        /// </summary>
        [Fact]
        public void MobilePanelOpensUnderTheMobileFeatureOnly()
        {
            Assert.Equal(new[] { 0, 1 }, new[] { MobilePanels_("MobilePolicy"), MobilePanels_("Mobile") });
        }

        /// <summary>
        /// The mobile settings tab's combo lists Manual (0) and Automatic (1): the method chosen
        /// is the one saved in the policy's settings and described beside the combo.
        /// </summary>
        [Fact]
        public void MobileSettingsTabSavesTheChosenAuthorizationMethod()
        {
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            policy.SetBody("$$$mobile", new MobilePolicyBody(), MobilePolicyBody.Version);
            using (MobileSettings tab = new MobileSettings())
            {
                System.Resources.ResourceManager resources = LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME);
                tab.Context = new Dictionary<PolicyPropertiesContextItems, object>
                {
                    { PolicyPropertiesContextItems.DlpPolicy, policy },
                    { PolicyPropertiesContextItems.ResourceManager, resources },
                };
                tab.Editable = true;
                tab.Initialize();
                Func<string, object> field = name => typeof(MobileSettings)
                    .GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tab);
                Xceed.Editors.WinComboBox combo = (Xceed.Editors.WinComboBox)field("cbAuthorizationMethod_");
                foreach (Xceed.Editors.ComboBoxItem item in combo.Items)
                {
                    if (LocalizationUtils.GetString(resources, MobileAuthorizationMethod.Manual).Equals(item[0]))
                    {
                        combo.SelectedItem = item;
                    }
                }
                tab.Save();
                Assert.Equal(MobileAuthorizationMethod.Manual, ((MobilePolicyBody)policy.GetBody("$$$mobile")).Settings.AuthorizationMethod);
                Assert.Equal(LocalizationUtils.GetString(resources, "MobileSettings+Strings_ManualAuthorizationText"), ((Control)field("lblAuthorizationText_")).Text);
            }
        }

        private static int MobilePanels_(string feature)
        {
            DIUtils.InitializeContainer();
            try
            {
                IServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(Fake_<IPolicyManager>(call => call.MethodName == "GetPoliciesMetadata" ? new DlpPolicy[0] : null));
                registry.RegisterService(Fake_<ILicensingInfo>(call => call.MethodName.StartsWith("IsFeature") ? (object)feature.Equals(call.GetArg(0)) : null));
                registry.RegisterService(Fake_<IPolicyTabsCreatorFactory>(call => new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile.MobilePolicyTabsCreator()));
                registry.RegisterService(Fake_<IImportPlugInFrontendFactory>(call => null));
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                using (DlpPolicyWorld world = new DlpPolicyWorld())
                {
                    FeatureManager.GetFeature("OpenDlpPanel").Invoke(PolicyCategory.MobileManager);
                    return FindAll_<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile.MobileSecurityPolicyPanel>(world).Count;
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        /// <summary>
        /// With a user's policies listed, the picker reopened by edit-last-query and closed with
        /// no object clears the filter: the panel lists all policies under the plain titles, with
        /// "all policies" chosen and edit-last-query off.
        /// </summary>
        [Fact]
        public void QueryReopenedAndClosedWithoutAnObjectListsAllPolicies()
        {
            DIUtils.InitializeContainer();
            try
            {
                DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.Id = 1L;
                IServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(Fake_<IPolicyManager>(call => call.MethodName == "GetPoliciesMetadata" ? new[] { policy }
                    : (object)new System.Collections.Hashtable()));
                registry.RegisterService(Fake_<ILicensingInfo>(call => null));
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                using (MobileSecurityPolicyPanel panel = new MobileSecurityPolicyPanel(LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME), new MobilePolicyTabsCreator()))
                {
                    System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    Func<string, object> field = name => typeof(BaseSecurityPolicyPanel).GetField(name, flags).GetValue(panel);
                    System.Reflection.MethodInfo closed = typeof(BaseSecurityPolicyPanel).GetMethod("SelectObjectFormClosed_", flags);
                    ((Xceed.SmartUI.Controls.ToolBar.ComboBoxTool)field("toolQuery_")).SelectedItem = (Xceed.SmartUI.Controls.ToolBar.ComboBoxItem)field("byAssociatedObjCboItem_");
                    closed.Invoke(panel, new object[] { new[] { Caltavex.Common.Domain.DirectoryObject.User("ann", Guid.Empty, null, null, null, null) } });
                    Assert.Empty((DlpPolicy[])field("policies_"));
                    closed.Invoke(panel, new object[] { null });
                    Assert.Equal(new[] { policy }, (DlpPolicy[])field("policies_"));
                    Assert.Same(field("allPoliciesCboItem_"), ((Xceed.SmartUI.Controls.ToolBar.ComboBoxTool)field("toolQuery_")).SelectedItem);
                    Assert.False(((Xceed.SmartUI.Controls.ToolBar.Tool)field("toolEditLastQuery_")).Enabled);
                    Assert.Equal(field("customPolicyGridTitle_"), ((Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid)field("customPolicyGrid_")).Title);
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void DataProtectionGroupBuildsItsClassificationAndApplicationGroupPanels()
        {
            DIUtils.InitializeContainer();
            try
            {
                IServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(Fake_<IPolicyManager>(call =>
                {
                    Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                    return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                        : type.IsGenericType ? Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments())) : null;
                }));
                registry.RegisterService(Fake_<ILicensingInfo>(call => call.MethodName.StartsWith("IsFeature") ? (object)"Inspector".Equals(call.GetArg(0)) : null));
                registry.RegisterService(Fake_<IPolicyTabsCreatorFactory>(call => new ProtectorPolicyTabsCreator()));
                registry.RegisterService(Fake_<IImportPlugInFrontendFactory>(call => null));
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                using (DlpPolicyWorld world = new DlpPolicyWorld())
                {
                    Feature open = FeatureManager.GetFeature("OpenDlpPanel");
                    open.Invoke(PolicyCategory.Classification);
                    Assert.Single(FindAll_<DataClassificationPanel>(world));
                    open.Invoke(PolicyCategory.eCategoryApplicationGroups);
                    Assert.Single(FindAll_<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.Repositories.ApplicationGroupsPanel>(world));
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void NewClassificationOpensWithTheNoneSensitivityFirst()
        {
            DIUtils.InitializeContainer();
            try
            {
                DlpPolicy settings = DlpPolicy.CreateOfflinePolicy(false);
                settings.SetBody(new SettingsPolicyBody(), SettingsPolicyBody.Version);
                IServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(Fake_<IPolicyManager>(call =>
                {
                    Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                    return call.MethodName == "GetReservedPolicy" ? settings
                        : call.MethodName == "GetDefMetadata" ? PolicyDefinition.CreateOfflineDefinition(false)
                        : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                        : type.IsGenericType ? Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()))
                        : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                }));
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                using (ClassificationForm form = new ClassificationForm())
                {
                    // As the classification panel's New opens it: the predicate view's designer
                    // settings come before Init, and the sensitivity combo gets its entries.
                    form.InitForm(null, LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME), false);
                    Xceed.Editors.WinComboBox sensitivity = (Xceed.Editors.WinComboBox)form.Controls.Find("cmbSensitivityLevel_", true)[0];
                    Assert.Equal("None sensitivity", sensitivity.Items[0].Values[0]);
                    Assert.Equal(0, sensitivity.SelectedIndex);
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void MovingAPolicyUpCommitsTheSwappedPrioritiesOfAssociatedPolicies()
        {
            List<DlpPolicy> policies = new List<DlpPolicy>();
            foreach (string name in new[] { "Sales", "Finance", "Unassigned" })
            {
                DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.Id = (long)policies.Count + 1;
                policy.Name = name;
                policy.Priority = 3 - policies.Count;
                policies.Add(policy);
            }
            IList<DlpPolicy> committed = null;
            IPolicyManager manager = Fake_<IPolicyManager>(call =>
                call.MethodName == "GetPoliciesMetadata" ? policies.ToArray()
                : call.MethodName == "GetPolicyAssociations" ? new System.Collections.ArrayList((long)call.GetArg(0) == 3 ? new object[0] : new object[] { "OU" })
                : (object)(committed = (IList<DlpPolicy>)call.GetArg(0)));
            using (PoliciesOrder form = new PoliciesOrder())
            {
                form.Init(LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME), manager, "$$$inspector");
                form.Show();
                ListBox list = (ListBox)form.Controls.Find("_listbox", true)[0];
                Assert.Equal(2, list.Items.Count);
                list.SelectedIndex = 1;
                ((IButtonControl)form.Controls.Find("_moveUpButton", true)[0]).PerformClick();
                ((IButtonControl)form.Controls.Find("_okButton", true)[0]).PerformClick();
            }
            Assert.Equal(new[] { "Finance 3", "Sales 2" }, committed.Select(p => p.Name + " " + p.Priority).OrderBy(x => x));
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

        [Fact]
        public void EmailSettingsKeepTheCheckedAttachmentTypesAsTheRulesWhitelist()
        {
            PolicyDefinition formatsDef = PolicyDefinition.CreateOfflineDefinition(false);
            List<DefItem> formats = new List<DefItem> { formatsDef.GenerateDefItem("pdf", "", ""), formatsDef.GenerateDefItem("doc", "", "") };
            formats[0].Id = 1;
            formats[1].Id = 2;
            IPolicyManager manager = Fake_<IPolicyManager>(call =>
                call.MethodName == "GetDefMetadata" ? PolicyDefinition.CreateOfflineDefinition(false) : (object)formats);
            DataSecurityRule rule = new DataSecurityRule(PolicyDefinition.CreateOfflineDefinition(false));
            rule.Predicate = new ComplexPredicate(PolicyDefinition.CreateOfflineDefinition(false));
            EmailSettingsTab tab = new EmailSettingsTab(manager, "$$$inspector");
            tab.Initialize(rule, null);
            CheckedListBox list = FindAll_<CheckedListBox>(tab)[0];
            Assert.Empty(list.CheckedItems);
            list.SetItemChecked(1, true);
            tab.Save(rule, null);

            ComplexPredicate attachments = (ComplexPredicate)Assert.Single(rule.Predicate.Children);
            ContextPredicate whitelist = (ContextPredicate)Assert.Single(attachments.Children);
            Assert.Equal("EmailAttachmentType AttachmentTypeWhitelist None", attachments.Tag + " " + whitelist.Tag + " " + whitelist.ConditionalOperator);
            Assert.Equal(new object[] { 2 }, new List<DefItem>(whitelist.Values).ConvertAll(v => v.Id));
            tab = new EmailSettingsTab(manager, "$$$inspector");
            tab.Initialize(rule, null);
            list = FindAll_<CheckedListBox>(tab)[0];
            Assert.Equal(new[] { 1 }, new List<int>(list.CheckedIndices.Cast<int>()));
            list.SetItemChecked(1, false);
            tab.Save(rule, null);
            Assert.Empty(rule.Predicate.Children);
        }

        [Fact]
        public void FileSizeRuleStoresBothBoundsInBytesWithTheirUnits()
        {
            IPolicyManager manager = Fake_<IPolicyManager>(call =>
                call.MethodName == "GetDefMetadata" ? PolicyDefinition.CreateOfflineDefinition(false)
                : call.MethodName == "CommitItemTree" ? call.GetArg(0) : (object)(call.MethodName == "IsValidDefName"));
            using (FilePropertiesSizeRule form = new FilePropertiesSizeRule())
            {
                form.Init(manager, LocalizationUtils.OpenResource(DlpPolicyWorld.RESOURCE_NAME), null, null);
                foreach (string bound in new[] { "Bigger", "Smaller" })
                {
                    ((LayoutCheckBox)form.Controls.Find("_chk" + bound + "Than", true)[0]).Checked = true;
                    ((LayoutComboBox)form.Controls.Find("_cmb" + bound + "Than", true)[0]).SelectedIndex = 2;
                    ((LayoutUpDownBox)form.Controls.Find("_nud" + bound + "Than", true)[0]).Value = bound == "Bigger" ? 2 : 3;
                }
                ((Xceed.Editors.WinTextBox)form.Controls.Find("_textboxRuleName", true)[0]).TextBoxArea.Text = "Big files";
                form.Show();
                ((Button)form.Controls.Find("_btnOK", true)[0]).PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                DefItem sizes = ((ContextPredicate)form.Predicate).ParameterValuesDefinition.ModificationsDescriptor.AddedItems[0];
                Assert.Equal("2097152x3145728 mbxmb TriggerAndNoTrigger", sizes.Value + " " + sizes.PublicInfo + " " + sizes.ComparisonMode);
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

        internal static List<T> FindAll_<T>(Control parent) where T : Control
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
