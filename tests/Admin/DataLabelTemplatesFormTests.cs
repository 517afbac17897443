using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.App.UI;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// The data labelling dialog edits the labels of the global settings' sensitivity levels and
    /// commits them on OK, keeping the body's other items.
    /// </summary>
    public class DataLabelTemplatesFormTests
    {
        [Fact]
        public void AdvancedModeShowsLevelTemplateAndIsCommitted()
        {
            string item = SettingsPolicyProperties.ContentInspection.SensitivityLevel.ToString();
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            SettingsPolicyBody settings = new SettingsPolicyBody();
            settings[item] = "<sensitivityLevels mode=\"Basic\"><level priority=\"1\" name=\"High\"><template>"
                + "<label type=\"EmailSubject\" enabled=\"true\">[High]</label></template></level></sensitivityLevels>";
            settings["Other"] = 5;
            policy.SetBody("$$$settings", settings, 3);
            DlpPolicy committed = null;
            IPolicyManager manager = (IPolicyManager)new Manager_(policy, p => committed = p).GetTransparentProxy();

            using (DataLabelTemplatesForm form = new DataLabelTemplatesForm(TracerFactory.GetTracer(typeof(DataLabelTemplatesFormTests))))
            {
                form.Initialize(manager);
                form.Show();
                ((RadioButton)form.Controls.Find("advancedRadio_", true)[0]).Checked = true;
                ((LayoutComboBox)form.Controls.Find("levelsCombo_", true)[0]).SelectedIndex = 1;
                Control subject = form.Controls.Find("emailSubject_", true)[0];
                Assert.Equal("[High]", ((DataLabel)subject.GetType().GetProperty("DataLabel").GetValue(subject)).Text);
                form.DialogResult = DialogResult.OK;
                form.Close();
            }

            SettingsPolicyBody stored = (SettingsPolicyBody)committed.GetBody("$$$settings");
            SensitivityLevelsConfig config = new SensitivityLevelsConfig((string)stored[item]);
            Assert.Equal(SensitivityLevelsConfig.Modes.Advanced, config.GetMode());
            Assert.Equal("High", config.Levels[0].Name);
            Assert.Equal(5, stored["Other"]);
        }

        /// <summary>Serves the global policy and hears its commit.</summary>
        private class Manager_ : RealProxy
        {
            private readonly DlpPolicy global_;
            private readonly Action<DlpPolicy> commit_;

            public Manager_(DlpPolicy global, Action<DlpPolicy> commit) : base(typeof(IPolicyManager))
            {
                global_ = global;
                commit_ = commit;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName == "CommitReservedPolicy") commit_((DlpPolicy)call.Args[0]);
                return new ReturnMessage(global_, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
