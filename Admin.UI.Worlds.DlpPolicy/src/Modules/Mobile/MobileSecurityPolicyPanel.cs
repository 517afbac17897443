/*
 * Handles mobility-category policies within BaseSecurityPolicyPanel by overriding its hooks: the
 * panel ID, the feature key, creating new and customized policies, the properties dialog and the
 * license check. The dialog's tabs come from the IPolicyTabsCreator passed to the constructor, so
 * the panel does not fix which tabs appear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.Resources;
using Xceed.Editors;
using Xceed.Grid;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using MessageBox = System.Windows.Forms.MessageBox;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.Mobile
{
    public class MobileSecurityPolicyPanel : BaseSecurityPolicyPanel
    {
        private const string PanelID = "MobileSecurityPolicyPanel";

        #region Private members

        IPolicyTabsCreator _tabsCreator;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Construction & Initialization

        /// <summary>
        /// Sets the category to Mobility, limits object selection to organizations, and shows the
        /// policy order.
        /// </summary>
        public MobileSecurityPolicyPanel(System.Resources.ResourceManager resourceManager, IPolicyTabsCreator tabsCreator)
            : base(resourceManager)
        {
            _tabsCreator = tabsCreator;
            SelectObjectFormFilter = ObjectType.Organization;
            category_ = PolicyCategory.Mobility;
            VisiblePolicyOrder = true;
        }

        #endregion

        #region BaseDataControlPanel overrides

        protected override string PanelID_
        {
            get { return PanelID; }
        }

        protected override string Feature_
        {
            get { return "$$$mobile"; }
        }

        /// <summary>
        /// An empty or null name throws ArgumentException and a null template throws
        /// ArgumentNullException. Otherwise it builds an offline policy from
        /// templatePolicy.ToString(), copies the template's description and options, renames it,
        /// and returns whatever policyManager_.CreatePolicy returns.
        /// </summary>
        protected override Caltavex.Common.Policy.DlpPolicy GetCustomizedPolicy_(string customizedPolicyName, Caltavex.Common.Policy.DlpPolicy templatePolicy)
        {
            if (String.IsNullOrEmpty(customizedPolicyName))
            {
                throw new ArgumentException("customizedPolicyName");
            }

            if (templatePolicy == null)
            {
                throw new ArgumentNullException("templatePolicy");
            }

            Caltavex.Common.Policy.DlpPolicy policy = Caltavex.Common.Policy.DlpPolicy.CreateOfflinePolicy(templatePolicy.ToString(), false);
            policy.Description = templatePolicy.Description;
            policy.Name = customizedPolicyName;
            policy.Options = templatePolicy.Options;

            policy = policyManager_.CreatePolicy(policy, false);

            return policy;
        }

        protected override Caltavex.Common.Policy.DlpPolicy GenerateNewPolicy_(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }

            // Unlike the customized path, this offline policy is returned without being passed to
            // policyManager_.
            Caltavex.Common.Policy.DlpPolicy policy = Caltavex.Common.Policy.DlpPolicy.CreateOfflinePolicy(false);

            // Set general channel properties body
            policy.SetBody("$$$mobile", new MobilePolicyBody(), MobilePolicyBody.Version);

            policy.Name = name;
            

            return policy;
        }
        
        protected override DialogResult ShowPolicyDialog_(Caltavex.Common.Policy.DlpPolicy dlpPolicy)
        {
            using (PolicyPropertyForm dlg = new PolicyPropertyForm(PolicyCategory.Mobility, PolicyOptions.NewPolicy))
            {
                // The same dictionary goes to the tabs creator and to dlg.Context, so both see the
                // same three entries.
                Dictionary<PolicyPropertiesContextItems, Object> context = 
                    new Dictionary<PolicyPropertiesContextItems, Object>();

                context.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                context.Add(PolicyPropertiesContextItems.ResourceManager, ResourceMngr);
                context.Add(PolicyPropertiesContextItems.LicensingService, licensingInfo_);

                // MobilePolicyTabsCreator reads ResourceManager and LicensingService from this
                // context, so both must be added before this call.
                dlg.PropertyTabs = _tabsCreator.CreateTabs(context);
    		    dlg.AvailableFilters = ObjectType.OrganizationalUnit | ObjectType.Groups | ObjectType.User | ObjectType.Computer |
                    ObjectType.ComputersUnit;

                dlg.Context = context; 

                dlg.Localize(ResourceMngr);
                dlg.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.PolicyAssociations;

                // The dialog's result is returned, and the using block disposes the dialog after
                // it closes.
                return dlg.ShowDialog();
            }
        }

        protected override bool ValidatePolicyLicense_(Caltavex.Common.Policy.DlpPolicy dlpPolicy)
        {
            // Passes the Mobility category, the licensing info and the policy manager to the
            // shared validation helper.
            return DlpPolicyUtils.ValidatePolicyLicense(dlpPolicy, PolicyCategory.Mobility, licensingInfo_, policyManager_);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Releases the component container only when called from Dispose() and only if one
            // exists.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }

}
