/*
 * Manages encryption-category DLP policies in an admin panel; each policy keeps its settings in a
 * body stored under the "$$$encryptor" key. When a policy is opened, ShowPolicyDialog_ parses that
 * body into a SecurityPolicyFormatter, or for a new policy the default policy's body. The property
 * tabs edit the formatter through a shared context dictionary. Just before the dialog opens, the
 * security action of the Encrypted built-in storage device group is recorded. When the form saves,
 * frm_BeforeSaving compares the current action with that value, asks the user to confirm a change,
 * and writes the formatter back into the body.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

using Xceed.Grid;
using Xceed.Editors;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using static Caltavex.Common.Domain.DirectoryObject;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Protector.Admin.UI.Controls.SecurityPolicy;

using Caltavex.Utils.Resources;
using Caltavex.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.HardDiskEncryption
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

    /// <summary>
    /// Fills the base panel's hooks for encryption policies: the panel ID, the feature key,
    /// creating policies, showing the editor and checking the license.
    /// </summary>
    public class EncryptorSecurityPolicyPanel : BaseSecurityPolicyPanel
    {
        #region const
        private const string PanelID = "EncryptorSecurityPolicyPanel";
        private const string HDESecuritySettingsChangedMsgTitle = "HDESecuritySettingsChangedMsgTitle";
        /// <summary>
        /// Resource keys for the confirmation message shown when the Encrypted group's action has
        /// changed.
        /// </summary>
        private const string HDESecuritySettingsChangedMsgText = "HDESecuritySettingsChangedMsgText";
        #endregion

        #region Data members
        /// <summary>
        /// Set by ShowPolicyDialog_ and read by frm_BeforeSaving, so it holds the value for the
        /// dialog opened most recently.
        /// </summary>
        private SecurityActions _initialHdeSecurityAction;
        /// <summary>
        /// Builds the tabs for each property form; EncryptorPolicyTabsCreator is one such creator
        /// and returns a single tab.
        /// </summary>
        private IPolicyTabsCreator _tabsCreator;
        #endregion

        #region ctor
        public EncryptorSecurityPolicyPanel(ResourceManager resourceManager, IPolicyTabsCreator tabsCreator) :
            base(resourceManager)
        {
            _tabsCreator = tabsCreator;
            // Policies in this panel can be assigned only to users and user groups.
            this.SelectObjectFormFilter = ObjectType.User | ObjectType.UserGroup;
            this.category_ = PolicyCategory.Encryption;
            this.VisiblePolicyOrder = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the base load so the built-in policy entries are hidden once the base
            // panel has set them up.
            HideBuiltinPolicies();
        }
        #endregion

        protected override string PanelID_
        {
            get { return PanelID; }
        }

        protected override string Feature_
        {
            // The same key names the policy body in every GetBody and SetBody call below.
            get { return "$$$encryptor"; }
        }

        /// <summary>
        /// Clones the template through its string form into a new offline policy, then copies the
        /// description and options and applies the new name. Throws if the name is null or empty or
        /// the template is null.
        /// </summary>
        protected override DlpPolicy GetCustomizedPolicy_(string customizedPolicyName, DlpPolicy templatePolicy)
        {
            if (string.IsNullOrEmpty(customizedPolicyName)) { throw new ArgumentException("customizedPolicyName"); }
            if (templatePolicy == null) { throw new ArgumentNullException("templatePolicy"); }

            DlpPolicy newPolicy = DlpPolicy.CreateOfflinePolicy(templatePolicy.ToString(), false);
            newPolicy.Description = templatePolicy.Description;
            newPolicy.Name = customizedPolicyName;
            newPolicy.Options = templatePolicy.Options;
            // Stores the copy through the policy manager and returns the object the manager hands
            // back, not the local copy.
            newPolicy = policyManager_.CreatePolicy(newPolicy, false);

            return newPolicy;
        }

        /// <summary>
        /// Builds an offline policy with an empty EncryptorPolicyBody at the current body version.
        /// Nothing is stored through the policy manager here.
        /// </summary>
        protected override DlpPolicy GenerateNewPolicy_(string name)
        {
            if (string.IsNullOrEmpty(name)) { throw new ArgumentException("name"); }

            DlpPolicy newTemp;
            newTemp = DlpPolicy.CreateOfflinePolicy(false);
            newTemp.SetBody("$$$encryptor", new EncryptorPolicyBody(), EncryptorPolicyBody.Version);
            newTemp.Name = name;
            return newTemp;
        }

        /// <summary>
        /// The using block disposes the form, and the BeforeSaving subscription with it, once the
        /// dialog closes.
        /// </summary>
        protected override DialogResult ShowPolicyDialog_(DlpPolicy dlpPolicy)
        {
            using (PolicyPropertyForm policyPropertyForm = new PolicyPropertyForm(PolicyCategory.Encryption, PolicyOptions.Mandatory))
            {
                Dictionary<PolicyPropertiesContextItems, object> context = new Dictionary<PolicyPropertiesContextItems, object>();
                context.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                context.Add(PolicyPropertiesContextItems.ResourceManager, ResourceMngr);
                context.Add(PolicyPropertiesContextItems.LicensingService, licensingInfo_);
                context.Add(PolicyPropertiesContextItems.PolicyManager, policyManager_);
                context.Add(PolicyPropertiesContextItems.Tracer, tracer_);

                string policyFrm = null;
                // A new policy has no settings of its own, so the editor starts from the default
                // encryption policy's body.
                if (DlpPolicyUtils.IsNew(dlpPolicy))
                {
                    DlpPolicy defaultPolicy = null;
                    // If the first GetDefaultPolicy call throws for any reason, it is retried with
                    // false; an exception from the retry is not caught.
                    try
                    {
                        defaultPolicy = policyManager_.GetDefaultPolicy(true, "$$$encryptor");
                    }
                    catch
                    {
                        defaultPolicy =
                            policyManager_.GetDefaultPolicy(false, "$$$encryptor");
                    }
                    policyFrm = defaultPolicy.GetBody("$$$encryptor").ToString();
                }
                else
                {
                    policyFrm = dlpPolicy.GetBody("$$$encryptor").ToString();
                }

                // Encryption policies are always mandatory; the form is also constructed with
                // PolicyOptions.Mandatory.
                dlpPolicy.Options = PolicyOptions.Mandatory;

                SecurityPolicyFormatter uiFormatter = new SecurityPolicyFormatter(policyFrm);
                // The tabs and frm_BeforeSaving reach this same formatter instance through the
                // context, so their edits are seen at save time.
                context.Add(PolicyPropertiesContextItems.UIPolicyFormatter, uiFormatter);

                policyPropertyForm.PropertyTabs = _tabsCreator.CreateTabs(context);
                policyPropertyForm.AvailableFilters = ObjectType.User | ObjectType.UserGroup | ObjectType.Domain;

                policyPropertyForm.Context = context;
                policyPropertyForm.Localize(ResourceMngr);

                policyPropertyForm.HelpTopic = HelpTopics.PolicyWorld.EncryptorPolicy.PolicyAssociations;

                policyPropertyForm.BeforeSaving += new CancelEventHandler(frm_BeforeSaving);

                // Taken after the formatter is built and before ShowDialog, so it holds the value
                // as it was before any edit.
                _initialHdeSecurityAction = uiFormatter.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.Encrypted);
                return policyPropertyForm.ShowDialog();
            }
        }

        protected override bool ValidatePolicyLicense_(DlpPolicy dlpPolicy)
        {
            return DlpPolicyUtils.ValidatePolicyLicense(dlpPolicy, PolicyCategory.Encryption, licensingInfo_, policyManager_);
        }

        /// <summary>
        /// Reads the policy and the formatter back from the form's context; the sender must be the
        /// PolicyPropertyForm that was set up in ShowPolicyDialog_.
        /// </summary>
        private void frm_BeforeSaving(object sender, CancelEventArgs e)
        {
            PolicyPropertyForm policyPropertyForm = sender as PolicyPropertyForm;
            DlpPolicy policy = policyPropertyForm.Context[PolicyPropertiesContextItems.DlpPolicy] as DlpPolicy;
            SecurityPolicyFormatter uiFormatter = policyPropertyForm.Context[PolicyPropertiesContextItems.UIPolicyFormatter] as SecurityPolicyFormatter;

            SecurityActions currentSecurityAction = uiFormatter.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.Encrypted);

            // Asks only when the Encrypted group's action differs from its value when the dialog
            // opened. Cancel stops the save, No restores the old action, and Yes keeps the new
            // one.
            if (_initialHdeSecurityAction != currentSecurityAction)
            {
                DialogResult dialogResult = _ShowHDESettingSaveMessage();
                if (DialogResult.Cancel == dialogResult)
                {
                    e.Cancel = true;
                }
                else if (DialogResult.No == dialogResult)
                {
                    uiFormatter.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.Encrypted, _initialHdeSecurityAction);
                }
            }
            // Writes the formatter's current text into the body at the current version, including
            // a value restored by the No answer.
            policy.SetBody("$$$encryptor", new EncryptorPolicyBody(uiFormatter.ToString()), EncryptorPolicyBody.Version);
        }

        /// <summary>
        /// Shows a Yes/No/Cancel warning using localized title and text from the panel's resource
        /// manager.
        /// </summary>
        private DialogResult _ShowHDESettingSaveMessage()
        {
            string title = LocalizationUtils.GetString(ResourceMngr, HDESecuritySettingsChangedMsgTitle);
            string text = LocalizationUtils.GetString(ResourceMngr, HDESecuritySettingsChangedMsgText);
            return MessageBox.Show(text, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
        }
    }
}
