/*
 * Supplies the admin panel for settings-category DLP policies by filling in the hooks of a base
 * security policy panel. The constructor fixes the category and stores a tabs creator, which the
 * property dialog later uses to build its tabs from a shared context dictionary. New policies
 * start with an empty settings body stored under the "$$$settings" key. Customized policies are
 * rebuilt from a template's string form and registered with the policy manager. The dialog also
 * receives the reserved global settings body alongside the edited policy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.UI.Common;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Configuration
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

    public class SettingsPolicyPanel : BaseSecurityPolicyPanel
    {
        private const string PANEL_ID = "SettingsPolicyPanel";

        /// <summary>
        /// Required at construction and read only by ShowPolicyDialog_, which passes it the context
        /// built there.
        /// </summary>
        IPolicyTabsCreator _tabsCreator;

        private System.ComponentModel.IContainer components;

        public SettingsPolicyPanel(ResourceManager resourceManager, IPolicyTabsCreator tabsCreator):
            base(resourceManager)
        {
            category_ = Common.Policy.Inspector.PolicyCategory.Settings;
            _tabsCreator = tabsCreator;
            VisiblePolicyOrder = true;
        }

        protected override string PanelID_
        {
            get { return PANEL_ID; }
        }

        protected override string Feature_
        {
            get { return "$$$settings"; }
        }

        protected override DlpPolicy GetCustomizedPolicy_(string customizedPolicyName, DlpPolicy templatePolicy)
        {
            if (String.IsNullOrEmpty(customizedPolicyName)) { throw new ArgumentException("customizedPolicyName"); }
            if (templatePolicy == null) { throw new ArgumentNullException("templatePolicy"); }

            // Builds a new offline policy from the template's string form; description and options
            // are then copied explicitly and the name replaced.
            DlpPolicy result = DlpPolicy.CreateOfflinePolicy(templatePolicy.ToString(), false);

            result.Description = templatePolicy.Description;
            result.Name = customizedPolicyName;
            result.Options = templatePolicy.Options;
            // The policy returned by the manager replaces the local one, so callers receive the
            // manager's instance rather than the offline copy.
            result = policyManager_.CreatePolicy(result, false);

            return result;
        }

        protected override DlpPolicy GenerateNewPolicy_(string name)
        {
            if (String.IsNullOrEmpty(name)) { throw new ArgumentException("name"); }
            DlpPolicy result = DlpPolicy.CreateOfflinePolicy(false);
            // Uses the same key that ShowPolicyDialog_ reads from the global settings policy.
            result.SetBody("$$$settings", new SettingsPolicyBody(), SettingsPolicyBody.Version);
           
            result.Name = name;
            return result;
        }

        protected override DialogResult ShowPolicyDialog_(DlpPolicy dlpPolicy)
        {
            using (PolicyPropertyForm dlg = new PolicyPropertyForm(Common.Policy.Inspector.PolicyCategory.Settings))
            {
                Dictionary<PolicyPropertiesContextItems, object> context = new Dictionary<PolicyPropertiesContextItems, object>();

                context.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                context.Add(PolicyPropertiesContextItems.ResourceManager, ResourceMngr);
                context.Add(PolicyPropertiesContextItems.LicensingService, licensingInfo_);
                context.Add(PolicyPropertiesContextItems.Tracer, tracer_);

                DlpPolicy globalSettingsPolicy = policyManager_.GetReservedPolicy(Common.Policy.ReservedPolicyIds.ReservedIds.GlobalSettingsPolicyID);
                // The as cast yields null if the stored body is of another type, and that null
                // still goes into the context.
                SettingsPolicyBody globalSettings = globalSettingsPolicy.GetBody("$$$settings") as SettingsPolicyBody;
                context.Add(PolicyPropertiesContextItems.GlobalSettings, globalSettings);

                // Tabs are created only after every context entry is added, so all of them can
                // read the full dictionary.
                dlg.PropertyTabs = _tabsCreator.CreateTabs(context);
                dlg.Context = context;
                dlg.Localize(ResourceMngr);

                dlg.HelpTopic = HelpTopics.PolicyWorld.SettingsPolicy.PolicyAssociations;
                // The using block disposes the form once ShowDialog returns, whatever result it
                // gives.
                return dlg.ShowDialog();
            }
        }

        protected override bool ValidatePolicyLicense_(DlpPolicy dlpPolicy)
        {
            // Settings policies skip license validation: any policy passes.
            return true;
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
