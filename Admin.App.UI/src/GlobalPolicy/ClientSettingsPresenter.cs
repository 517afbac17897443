/*
 * Builds the client-settings editor from a set of property tabs and writes their edits back into
 * one settings policy. The constructor picks the licensed tabs from the enabled features.
 * Initialize gives every tab a shared context, hooks its change event, and hands it to the view
 * with saving disabled. A change event from any tab sets a flag and enables saving. Save runs each
 * tab's check and save, stores the shared settings body into the policy, commits it through the
 * policy manager, then notifies the tabs, restoring a copy of the policy if an exception is
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Interfaces;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    public class ClientSettingsPresenter
    {
        /// <summary>
        /// Tabs chosen by InitilizeLicensedTabs_ from the enabled features; every pass over the
        /// tabs handles the unlicensed list first, then this one.
        /// </summary>
        private readonly IList<IPolicyPropertyTab> licensedTabs_ = new List<IPolicyPropertyTab>();
        private readonly IList<IPolicyPropertyTab> unlicensedTabs_ = new List<IPolicyPropertyTab>();

        /// <summary>
        /// Set by any tab's SettingsChanged event and returned by a successful Save; no code in
        /// this class clears it.
        /// </summary>
        private bool policyChanged_;

        private DlpPolicy settingsPolicy_;
        private SettingsPolicyBody settingsPolicyBody_;
        private IClientSettings clientSettings_;

        private readonly ResourceManager resourceManager_;
        private readonly IPolicyManager policyManager_;
        private readonly Tracer tracer_;

        /// <summary>
        /// Initializes an instance of Presenter
        /// </summary>
        /// <param name="tracer">The tracer resource</param>
        /// <param name="licensingInfo">The licensing info resource</param>
        /// <param name="policyManager">A manager of policies</param>
        /// <param name="settingsPolicy">A policy to save settings to</param>
        public ClientSettingsPresenter(Tracer tracer, ILicensingInfo licensingInfo, IPolicyManager policyManager, DlpPolicy settingsPolicy)
        {
            ArgumentGuard.NotNull(tracer, "tracer");
            ArgumentGuard.NotNull(licensingInfo, "licensingInfo");
            ArgumentGuard.NotNull(policyManager, "policyManager");
            ArgumentGuard.NotNull(settingsPolicy, "settingsPolicy");

            tracer_ = tracer;
            // The licensed tab set is decided once, here, from the features enabled at
            // construction.
            InitilizeLicensedTabs_(licensingInfo);

            policyManager_ = policyManager;
            settingsPolicy_ = settingsPolicy;

            resourceManager_ = LocalizationUtils.OpenResource();

        }


        public IList<IPolicyPropertyTab> UnlicensedTabs
        {
            // Returns the live list rather than a copy, so tabs added through it are initialized
            // and saved along with the licensed ones.
            get { return unlicensedTabs_; }
        }

        public void Initialize(IClientSettings clientSettings)
        {
            // The "as" cast yields null when the stored body is not a SettingsPolicyBody, and
            // every tab then receives null in its context.
            settingsPolicyBody_ = settingsPolicy_.GetBody("$$$settings") as SettingsPolicyBody;

            // One dictionary instance is shared by all tabs, so they all edit the same settings
            // body object that Save later writes back.
            var context = new Dictionary<PolicyPropertiesContextItems, object>();

            context[PolicyPropertiesContextItems.SettingsPolicyBody] = settingsPolicyBody_;
            context[PolicyPropertiesContextItems.PolicyManager] = policyManager_;
            context[PolicyPropertiesContextItems.Tracer] = tracer_;
            
            foreach (IPolicyPropertyTab clientSettingsTab in unlicensedTabs_)
            {
                clientSettingsTab.Context = context;
                clientSettingsTab.Initialize();
                // Subscribing after Initialize means changes a tab makes while initializing itself
                // do not mark the policy changed or enable saving.
                clientSettingsTab.SettingsChanged += tab_SettingsChanged;

                clientSettings.AddTab(clientSettingsTab);
            }

            foreach (IPolicyPropertyTab clientSettingsTab in licensedTabs_)
            {
                clientSettingsTab.Context = context;
                clientSettingsTab.Initialize();
                clientSettingsTab.SettingsChanged += tab_SettingsChanged;

                clientSettings.AddTab(clientSettingsTab);
            }

            clientSettings.Localize();
            // Saving stays disabled until some tab raises SettingsChanged.
            clientSettings.EnableSave = false;
            clientSettings_ = clientSettings;
        }

        public bool Save(IPolicyManager policyManager)
        {
            // Snapshot with the same id, put back into settingsPolicy_ if committing throws, so a
            // failed save leaves the presenter on the last good policy.
            DlpPolicy savedSettingsPolicy = settingsPolicy_.Copy(settingsPolicy_.Id);
            try
            {
                foreach (IPolicyPropertyTab clientSettingsTab in unlicensedTabs_)
                {
                    // A tab that refuses BeforeSave stops the whole save: nothing is committed,
                    // though tabs processed before it have already run Save.
                    if (!clientSettingsTab.BeforeSave())
                    {
                        return false;
                    }
                    clientSettingsTab.Save();
                }

                foreach (IPolicyPropertyTab clientSettingsTab in licensedTabs_)
                {
                    if (!clientSettingsTab.BeforeSave())
                    {
                        return false;
                    }
                    clientSettingsTab.Save();
                }

                // Writes the shared body, now updated by every tab, into the policy before it is
                // committed.
                settingsPolicy_.SetBody("$$$settings", settingsPolicyBody_, SettingsPolicyBody.Version);

                // The policy returned by the manager replaces the field, so later saves start from
                // the committed one.
                settingsPolicy_ = policyManager.CommitReservedPolicy(settingsPolicy_);

                foreach (IPolicyPropertyTab clientSettingsTab in unlicensedTabs_)
                {
                    clientSettingsTab.SaveCompleted();
                }

                foreach (IPolicyPropertyTab clientSettingsTab in licensedTabs_)
                {
                    clientSettingsTab.SaveCompleted();
                }

                // True only if some tab raised SettingsChanged since construction; a commit with
                // no reported changes still returns false.
                return policyChanged_;
            }
            catch (SOperationAbortedException e)
            {
                // An aborted operation restores the snapshot and shows the error, then falls
                // through to return false.
                settingsPolicy_ = savedSettingsPolicy;
                MessageBoxUtils.ShowError(resourceManager_, e);
            }
            catch (Exception e)
            {
                // Any other exception is traced and restores the copy. The method then returns
                // false, so the caller keeps the editor open.
                tracer_.Error(e, "Failed to save the client settings.");
                settingsPolicy_ = savedSettingsPolicy;
            }
            return false;
        }


        private void InitilizeLicensedTabs_(ILicensingInfo licensingInfo)
        {
            // Tabs are added in the order of these checks; for example, with DeviceControl and
            // Discovery enabled the list holds PortAndDeviceControlTab, then DataControlTab.
            IList<ApplicationFeatures> features = ListUtils.GetEnumList<ApplicationFeatures>(licensingInfo.GetEnabledFeatures());

            if (features.Contains(ApplicationFeatures.HardDiskEncryption))
            {
                licensedTabs_.Add(new HardDiskEncryptionTab());
            }

            if (features.Contains(ApplicationFeatures.DeviceControl))
            {
                licensedTabs_.Add(new PortAndDeviceControlTab());
            }

            if (features.Contains(ApplicationFeatures.FLASH))
            {
                licensedTabs_.Add(new MediaEncryptionTab(licensingInfo));
            }

            if (features.Contains(ApplicationFeatures.Discovery))
            {
                licensedTabs_.Add(new DataControlTab());
            }

            if (features.Contains(ApplicationFeatures.MobileSparc))
            {
                licensedTabs_.Add(new MobileControlTab());
            }
        }
        
        private void tab_SettingsChanged(object sender, EventArgs e)
        {
            policyChanged_ = true;
            // Relies on Initialize having stored the view, since this handler is attached only
            // there.
            clientSettings_.EnableSave = true;
        }
    }
}
