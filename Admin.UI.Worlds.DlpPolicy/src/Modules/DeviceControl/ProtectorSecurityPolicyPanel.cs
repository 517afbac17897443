/*
 * Plugs the Protector policy type into the shared security policy panel by giving it a panel ID, a
 * feature key, and hooks for creating, copying, editing and license-checking policies. A new
 * policy gets an empty ProtectorPolicyBody. A customized copy takes the template's body and
 * end-user message items and is created through the policy manager. Editing fills one context
 * dictionary that is shared by the injected tab creator, the property form and the save handler.
 * On save, that handler rebuilds the body's legacy text from the formatter and the policy
 * definitions. The inherited fields policyManager_, licensingInfo_ and tracer_ must be set before
 * these hooks run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using Caltavex.Common;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Utils;
using UTIL = Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Controls;
using System.Security.Cryptography.X509Certificates;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

    public class ProtectorSecurityPolicyPanel : BaseSecurityPolicyPanel
    {
        #region Consts

        private const string PanelID = "ProtectorSecurityPolicyPanel";

        #endregion Consts

        /// <summary>
        /// Injected so that the set of tabs shown in ShowPolicyDialog_ can be changed without
        /// touching this panel.
        /// </summary>
        private IPolicyTabsCreator _tabsCreator;

        public ProtectorSecurityPolicyPanel(System.Resources.ResourceManager resourceManager, IPolicyTabsCreator tabsCreator)
            : base(resourceManager)
        {
            _tabsCreator = tabsCreator;

            // Policies on this panel are not shown with an order, and they belong to the Protector
            // category that the license check and dialog also use.
            category_ = PolicyCategory.Protector;
            this.VisiblePolicyOrder = false;
        }

        #region Abstract Implementations

        protected override string PanelID_
        {
            get { return PanelID; }
        }

        protected override string Feature_
        {
            get { return "$$$protector"; }
        }

        /// <summary>
        /// Builds an offline policy from the template's string form, then sets its name,
        /// description and options explicitly. Its body is replaced with a ProtectorPolicyBody
        /// built from the template's body.
        /// </summary>
        protected override DlpPolicy GetCustomizedPolicy_(string customizedPolicyName, DlpPolicy templatePolicy)
        {
            ArgumentGuard.NotNullOrEmpty(customizedPolicyName, "customizedPolicyName");
            ArgumentGuard.NotNull(templatePolicy, "templatePolicy");

            DlpPolicy resultPolicy = DlpPolicy.CreateOfflinePolicy(templatePolicy.ToString(), false);
            resultPolicy.Name = customizedPolicyName;
            resultPolicy.Description = templatePolicy.Description;
            resultPolicy.Options = templatePolicy.Options;

            resultPolicy.SetBody("$$$protector",
                ProtectorPolicyBody.CreateFromBody(templatePolicy.GetBody("$$$protector") as ProtectorPolicyBody),
                ProtectorPolicyBody.Version);

            PolicyDefinition pd = DlpPolicyUtils.GetPolicyDefinition(templatePolicy, "$$$protector", "$7-^$EndUserMsgs");
            bool hasMoreItems;
            uint offset;
            PolicyDefinition parentDefinition;
            // The template's end-user message items are read before the copy is saved, with one
            // first-chunk call that passes 65535 as its size argument.
            IList<DefItem> defItems = policyManager_.GetAllDefItemsFirstChunk(pd.Id, 65535, null, out hasMoreItems, out offset, out parentDefinition);

            // CreatePolicy's return value replaces resultPolicy, so the message definition looked
            // up next belongs to the created policy rather than the offline object.
            resultPolicy = policyManager_.CreatePolicy(resultPolicy, false);
            PolicyDefinition pdClone = DlpPolicyUtils.GetPolicyDefinition(resultPolicy, "$$$protector", "$7-^$EndUserMsgs");
            // For each template item, the code reads the Global flag of its MessageCenterLayout.
            // It clones the item with that flag and assigns the clone as the target of a new
            // DefItemRef on the copy's definition.
            foreach (DefItem item in defItems)
            {
                DefItemRef newDefItem = new DefItemRef(pdClone);
                DefItemRef templateDefItem = new DefItemRef(item);

                bool global = new MessageCenterLayout(templateDefItem.TargetItem).Global;
                newDefItem.TargetItem = templateDefItem.TargetItem.Clone(global) as DefItem;
            }

            return resultPolicy;
        }

        /// <summary>
        /// Throws for a null or empty name. Unlike GetCustomizedPolicy_, the policy is returned
        /// offline without going through policyManager_.CreatePolicy.
        /// </summary>
        protected override DlpPolicy GenerateNewPolicy_(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }

            DlpPolicy dlpPolicy = DlpPolicy.CreateOfflinePolicy(false);

            dlpPolicy.SetBody("$$$protector", new ProtectorPolicyBody(), ProtectorPolicyBody.Version);
            dlpPolicy.Name = name;

            return dlpPolicy;
        }

        /// <summary>
        /// Everything the tabs and frm_BeforeSaving need travels in the context dictionary built
        /// here. The form is disposed once ShowDialog returns.
        /// </summary>
        protected override DialogResult ShowPolicyDialog_(DlpPolicy dlpPolicy)
        {
            using (PolicyPropertyForm frm = new PolicyPropertyForm(PolicyCategory.Inspector))
            {
                Dictionary<PolicyPropertiesContextItems, object> context = new Dictionary<PolicyPropertiesContextItems, object>();
                context.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                context.Add(PolicyPropertiesContextItems.ResourceManager, ResourceMngr);
                context.Add(PolicyPropertiesContextItems.LicensingService, this.licensingInfo_);
                context.Add(PolicyPropertiesContextItems.PolicyManager, policyManager_);
                context.Add(PolicyPropertiesContextItems.Tracer, tracer_);

                // For a new policy, the formatter is seeded from the default template's legacy
                // body, because the new policy's own body is still empty. Otherwise it is seeded
                // from the policy's own body.
                string policyLegacyBody = null;
                if (DlpPolicyUtils.IsNew(dlpPolicy))
                {
                    DlpPolicy templatePolicy = null;

                    //Workaround bug that even after success we get A first chance exception of 
                    //System.ApplicationException: Failed in IComm.Call - SERVER_NO_FEATURE_SUPPORT
                    try
                    {
                        templatePolicy = policyManager_.GetDefaultPolicy(true, "$$$protector");
                    }
                    catch
                    {
                        // If the first call throws, the same request is retried with the flag set
                        // to false, and that result is used.
                        templatePolicy = policyManager_.GetDefaultPolicy(false, "$$$protector");
                    }

                    policyLegacyBody = templatePolicy.GetBody("$$$protector").GetLegacyBody();
                }
                else
                {
                    policyLegacyBody = dlpPolicy.GetBody("$$$protector").GetLegacyBody();
                }

                SecurityPolicyFormatter securityPolicyFormatter = new SecurityPolicyFormatter(policyLegacyBody);
                context.Add(
                    PolicyPropertiesContextItems.UIPolicyFormatter,
                    securityPolicyFormatter);

                context.Add(PolicyPropertiesContextItems.MessagingHandler, new ProtectorMessagesHandler(dlpPolicy, this.policyManager_, this.ResourceMngr));

                // The tabs are created only after the context is complete, because the creator
                // receives it. The same dictionary then becomes frm.Context, which the save
                // handler reads back.
                frm.PropertyTabs = _tabsCreator.CreateTabs(context);
                frm.Context = context;
                frm.Localize(ResourceMngr);
                frm.HelpTopic = HelpTopics.PolicyWorld.ProtectorPolicy.PolicyAssociations;

                // Subscribed before ShowDialog so that the body is rebuilt whenever the form
                // saves.
                frm.BeforeSaving += new System.ComponentModel.CancelEventHandler(frm_BeforeSaving);

                return frm.ShowDialog();
            }
        }

        protected override bool ValidatePolicyLicense_(DlpPolicy dlpPolicy)
        {
            return DlpPolicyUtils.ValidatePolicyLicense(dlpPolicy, PolicyCategory.Inspector, licensingInfo_, policyManager_);
        }

        #endregion Abstract Implementations

        #region Event handlers

        /// <summary>
        /// Rebuilds the body text: the formatter's output comes first, followed by the text of
        /// every non-null definition in the order Definitions.Values yields them. It depends on the
        /// DlpPolicy and UIPolicyFormatter entries that ShowPolicyDialog_ placed in the context.
        /// This handler never sets e.Cancel.
        /// </summary>
        void frm_BeforeSaving(object sender, System.ComponentModel.CancelEventArgs e)
        {
            PolicyPropertyForm frm = sender as PolicyPropertyForm;

            DlpPolicy dlpPolicy = frm.Context[PolicyPropertiesContextItems.DlpPolicy] as DlpPolicy;
            SecurityPolicyFormatter formatter = frm.Context[PolicyPropertiesContextItems.UIPolicyFormatter] as SecurityPolicyFormatter;

            System.Text.StringBuilder legacyBody = new System.Text.StringBuilder();
            legacyBody.Append(formatter.ToString());

            foreach (PolicyDefinition definition in dlpPolicy.GetBody("$$$protector").Definitions.Values)
            {
                if (definition != null)
                {
                    legacyBody.Append(definition.ToString());
                }
            }

            // Replaces the whole body with one constructed from the combined text and stamped with
            // ProtectorPolicyBody.Version.
            dlpPolicy.SetBody("$$$protector", new ProtectorPolicyBody(legacyBody.ToString()), ProtectorPolicyBody.Version);
        }

        #endregion Event handlers
    }
}
