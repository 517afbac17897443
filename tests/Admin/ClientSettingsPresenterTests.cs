using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.App.UI;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// The client settings editor shows a tab per licensed feature; on OK the tabs write into the
    /// global policy's settings body, which is committed to the server.
    /// </summary>
    public class ClientSettingsPresenterTests
    {
        private static readonly string ITEM = SettingsPolicyProperties.ExchangeController.UnmanagedDeviceBehavior.ToString();

        [Fact]
        public void LicensedTabEditIsCommitted()
        {
            DlpPolicy committed = null;
            ClientSettingsPresenter presenter = Presenter_();
            using (SettingsPolicyEditorForm form = new SettingsPolicyEditorForm())
            {
                presenter.Initialize(form);
                form.Show();
                Assert.False(form.EnableSave);
                BooleanRadioControl radio = (BooleanRadioControl)form.Controls.Find("mobileBooleanRadioControl_", true)[0];
                Assert.False(radio.Value);
                radio.Value = true;
                Assert.True(form.EnableSave);
                Assert.True(presenter.Save(Manager_(call => committed = (DlpPolicy)call.Args[0])));
            }
            Assert.Equal(SecurityActions.Allow, ((SettingsPolicyBody)committed.GetBody("$$$settings"))[ITEM]);
        }

        [Fact]
        public void FailedCommitReturnsFalse()
        {
            ClientSettingsPresenter presenter = Presenter_();
            using (SettingsPolicyEditorForm form = new SettingsPolicyEditorForm())
            {
                presenter.Initialize(form);
                Assert.False(presenter.Save(Manager_(call => { throw new InvalidOperationException(); })));
            }
        }

        [Fact]
        public void LevelsThatFailedToLoadAreKeptOnSave()
        {
            string item = SettingsPolicyProperties.ContentInspection.SensitivityLevel.ToString();
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            SettingsPolicyBody settings = new SettingsPolicyBody();
            settings[item] = "<sensitivityLevels mode=\"Advanced\"><level priority=\"1\" name=\"High\"><template>"
                + "<label type=\"EmailSubject\" enabled=\"true\">[High]</label></template></level></sensitivityLevels>";
            policy.SetBody("$$$settings", settings, 3);
            ILicensingInfo licensing = (ILicensingInfo)new Fake_(typeof(ILicensingInfo),
                call => new List<string> { ApplicationFeatures.Discovery.ToString() }).GetTransparentProxy();
            // The policy manager fails every call, so the levels' classification rules cannot be read.
            ClientSettingsPresenter presenter = new ClientSettingsPresenter(TracerFactory.GetTracer(typeof(ClientSettingsPresenterTests)), licensing, Manager_(null), policy);
            DlpPolicy committed = null;
            using (SettingsPolicyEditorForm form = new SettingsPolicyEditorForm())
            {
                presenter.Initialize(form);
                form.Show();
                presenter.Save(Manager_(call => committed = (DlpPolicy)call.Args[0]));
            }
            Assert.Contains("name=\"High\"", (string)((SettingsPolicyBody)committed.GetBody("$$$settings"))[item]);
        }

        private static ClientSettingsPresenter Presenter_()
        {
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            SettingsPolicyBody settings = new SettingsPolicyBody();
            settings[ITEM] = SecurityActions.Block;
            policy.SetBody("$$$settings", settings, 3);
            ILicensingInfo licensing = (ILicensingInfo)new Fake_(typeof(ILicensingInfo),
                call => new List<string> { ApplicationFeatures.MobileSparc.ToString() }).GetTransparentProxy();
            return new ClientSettingsPresenter(TracerFactory.GetTracer(typeof(ClientSettingsPresenterTests)), licensing, Manager_(null), policy);
        }

        private static IPolicyManager Manager_(Func<IMethodCallMessage, object> commit)
        {
            return (IPolicyManager)new Fake_(typeof(IPolicyManager), commit).GetTransparentProxy();
        }

        /// <summary>Answers every call through one function.</summary>
        private class Fake_ : RealProxy
        {
            private readonly Func<IMethodCallMessage, object> answer_;

            public Fake_(Type type, Func<IMethodCallMessage, object> answer) : base(type)
            {
                answer_ = answer;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                try
                {
                    return new ReturnMessage(answer_(call), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception e)
                {
                    return new ReturnMessage(e, call);
                }
            }
        }
    }
}
