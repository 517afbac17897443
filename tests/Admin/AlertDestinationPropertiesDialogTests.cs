using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Caltavex.Common.Events;
using Caltavex.Common.Mail;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Utils.Platform.Features;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// Administration, alert destinations: an e-mail destination saved with OK stores its sender
    /// (from address and SMTP settings) in the server's mail senders, so the destinations load
    /// again with that sender's settings.
    /// </summary>
    public class AlertDestinationPropertiesDialogTests
    {
        /// <summary>The console's feature that stores the mail senders on the server.</summary>
        private class Console_
        {
            public MailManager Stored;

            [Feature("UpdateMailManager")]
            private bool UpdateMailManager_(MailManager mailManager)
            {
                Stored = mailManager;
                return true;
            }
        }

        [Fact]
        public void EmailDestinationLoadsAgainWithItsSender()
        {
            Console_ console = new Console_();
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(console));
            EventActionManager actions = new EventActionManager("<eventActionManager><eventActions/><serverEvents/></eventActionManager>", new MailManager("<mailSenders/>"));
            EventAction action = actions.AddEventAction("", "Email", "");
            ISettingsManager settings = (ISettingsManager)new Senders_().GetTransparentProxy();

            using (AlertDestinationPropertiesDialog dialog = new AlertDestinationPropertiesDialog(settings, action))
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    timer.Stop();
                    ((TextBox)dialog.Controls[dialog.Controls.Count - 3]).Text = "Mail admins";
                    Dictionary<string, TextBox> boxes = (Dictionary<string, TextBox>)typeof(AlertDestinationPropertiesDialog)
                        .GetField("propertyBoxes_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    boxes["to"].Text = "admin@example.com";
                    boxes["from"].Text = "server@example.com";
                    boxes["smtpServer"].Text = "mail.example.com";
                    boxes["smtpServerPort"].Text = "2525";
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                timer.Start();
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }

            EventActionManager loaded = new EventActionManager(actions.ToString(), console.Stored);
            foreach (EventAction read in loaded.EventActions)
            {
                Assert.Equal("Mail admins", read.Name);
                Assert.Equal("mail.example.com", read.GetProperty("smtpServer"));
                Assert.Equal("2525", read.GetProperty("smtpServerPort"));
            }
            Assert.Equal(1, loaded.EventActions.Count);
        }

        /// <summary>A settings manager whose server holds no mail sender yet.</summary>
        private class Senders_ : RealProxy
        {
            public Senders_() : base(typeof(ISettingsManager)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object result = call.MethodName == "get_MailSendersXmlList" ? "<mailSenders/>" : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
