/*
 * Base tab for editing client settings. Entries are read from and written to a global settings
 * body, or the settings body of a DlpPolicy when one is supplied. The host sets Context first,
 * which fills both bodies and the tracer, then calls Initialize, which opens resources and runs
 * the LoadSettingsPolicyCore hook. Derived tabs read through GetSetting_, which marks the
 * container Specific when the policy overrides an entry, and write through SetSetting_, which
 * raises SettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.UI.Common.Controls.Basic;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;

using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

using Caltavex.Protector.Admin.UI.Controls.Domain;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    public class BaseClientSettingsTab : UserControl, IPolicyPropertyTab
    {
        public event System.EventHandler SettingsChanged;

        public abstract class BaseStrings
        {
            public const string GlobalSettingsLabel = "SettingPolicyEditorForm_GlobalSettingsLabel";
            public const string SpecificSettingsLabel = "SettingPolicyEditorForm_SpecificSettingsLabel";
        }

        protected static readonly int DefaultIndentation_ = 10;

        protected string tabName_ = string.Empty;
        protected DlpPolicy policy_;
        protected SettingsPolicyBody globalSettingsPolicyBody_;
        protected SettingsPolicyBody specificSettingsPolicyBody_;
        protected ResourceManager resourceManager_;
        /// <summary>
        /// True once Context has received a Policy entry. From then on, reads prefer the policy's
        /// settings body and writes go to it.
        /// </summary>
        private bool specificSettingsPolicyAvailable_ = false;
        protected Tracer tracer_;

        private System.ComponentModel.IContainer components = null;


        public BaseClientSettingsTab()
        {
            InitializeComponent();
        }


        public virtual bool Editable
        {
            set { }
        }

        public virtual string TabName
        {
            get { return tabName_; }
        }

        public virtual Control TabObject
        {
            get { return this; }
        }

        /// <summary>
        /// Policy and Tracer are optional, but the SettingsPolicyBody entry is read with the
        /// indexer, so a context without it throws.
        /// </summary>
        public virtual Dictionary<PolicyPropertiesContextItems, object> Context
        {
            set
            {
                if (value.ContainsKey(PolicyPropertiesContextItems.Policy))
                {
                    policy_ = value[PolicyPropertiesContextItems.Policy] as DlpPolicy;
                    specificSettingsPolicyBody_ = policy_.GetBody("$$$settings") as SettingsPolicyBody;
                    specificSettingsPolicyAvailable_ = true;
                }

                if (value.ContainsKey(PolicyPropertiesContextItems.Tracer))
                {
                    tracer_ = (Tracer)value[PolicyPropertiesContextItems.Tracer];
                }
                else
                {
                    tracer_ = TracerFactory.GetTracer(typeof(BaseClientSettingsTab));
                }

                globalSettingsPolicyBody_ = value[PolicyPropertiesContextItems.SettingsPolicyBody] as SettingsPolicyBody;
            }
        }

        /// <summary>
        /// GetExecutingAssembly names the assembly holding this base class, so derived tabs in
        /// other assemblies still load this assembly's ".Strings" resources. Resources are opened
        /// before LoadSettingsPolicyCore so that overrides can use resourceManager_.
        /// </summary>
        public virtual void Initialize()
        {
            // init resource manager
            string resourceName = Assembly.GetExecutingAssembly().GetName().Name + ".Strings";
            resourceManager_ = LocalizationUtils.OpenResource(resourceName);

            LoadSettingsPolicyCore();
        }

        public virtual bool BeforeSave()
        {
            return true;
        }

        public virtual void Save()
        {
        }

        public virtual void SaveCompleted()
        {
        }

        public void Activated()
        {
        }

        public virtual string HelpTopic
        {
            get { return Caltavex.UI.Common.HelpTopics.CommonControls.Base; }
        }

        public virtual bool IsForceAllowed
        {
            get { return false; }
        }

        protected virtual void ConfigureCore()
        {
        }

        protected virtual void LoadSettingsPolicyCore()
        {
        }

        protected void OnSettingsChanged_()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, System.EventArgs.Empty);
            }
        }

        protected bool SpecificPolicyAvailable_
        {
            get { return specificSettingsPolicyAvailable_; }
        }

        /// <summary>
        /// Starts from the global body and switches to the specific body only when a policy was
        /// supplied and its body holds the entry, setting the container to Specific. Nothing here
        /// sets the container back to Global, so a reused container keeps its earlier state.
        /// </summary>
        protected SettingsPolicyBody GetSettingsBody_(string entry, GlobalSpecificSettingsControl container)
        {
            SettingsPolicyBody body = globalSettingsPolicyBody_;

            if (SpecificPolicyAvailable_ && specificSettingsPolicyBody_.HasItem(entry))
            {
                body = specificSettingsPolicyBody_;
                container.State = GlobalSpecificSettingsControl.SettingsState.Specific;
            }

            return body;
        }

        protected object GetSetting_(string entry, GlobalSpecificSettingsControl container)
        {
            SettingsPolicyBody body = GetSettingsBody_(entry, container);
            return body[entry];
        }

        /// <summary>
        /// With a policy and state Global, the entry is removed from the policy body so later reads
        /// fall back to the global value. With a policy and any other state, the value goes to the
        /// policy body. Without a policy, it goes to the global body whatever the state. Every path
        /// then raises SettingsChanged.
        /// </summary>
        protected void SetSetting_(string entry, object value, GlobalSpecificSettingsControl.SettingsState state)
        {
            if (SpecificPolicyAvailable_ && state == GlobalSpecificSettingsControl.SettingsState.Global)
            {
                specificSettingsPolicyBody_.RemoveItem(entry);
            }
            else
            {
                SettingsPolicyBody body = SpecificPolicyAvailable_ ? specificSettingsPolicyBody_ : globalSettingsPolicyBody_;
                body[entry] = value;
            }

            OnSettingsChanged_();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseClientSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "BaseClientSettingsTab";
            this.ResumeLayout(false);
        }

        #endregion

    }
}
