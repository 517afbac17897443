using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps;
using Xceed.Editors;
using Xceed.Grid;
using Xunit;

namespace Caltavex.Tests.SecurityPolicy
{
    /// <summary>
    /// The Add-Members wizard adds the media of a media list to a custom group: a file that isn't
    /// an existing .xml list keeps the wizard on its first step, a medium listed twice or already in
    /// the group is added once at most.
    /// </summary>
    public class AddMembersWizardTests
    {
        [Fact]
        public void TickedMediaOfTheListJoinTheGroupOnce()
        {
            CustomGroup group = new CustomGroup("USB sticks", CustomGroup.GroupTypes.Media);
            CustomGroup.Member known = new CustomGroup.Member();
            known.SetAttribute("longFingerprint", "L1");
            group.AddMember(known);
            string list = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(list, "<mediaList/>");
            XmlDocument media = new XmlDocument();
            media.LoadXml("<mediaList><header/>" + Medium_("L1") + Medium_("L2") + Medium_("L2") + Medium_("L3") + "</mediaList>");
            List<XmlElement> items = new List<XmlElement>();
            foreach (XmlElement element in media.DocumentElement.ChildNodes) items.Add(element);

            AddMediaLogic logic = new AddMediaLogic();
            logic.PolicyName = "Policy";
            logic.Group = group;
            logic.UIPolicy = new SecurityPolicyFormatter(string.Empty);
            logic.PolicyManager = (IPolicyManager)new MediaListSource_(items).GetTransparentProxy();
            using (AddMembersWizard wizard = new AddMembersWizard())
            {
                wizard.WizardLogic = logic;
                wizard.Show();
                IButtonControl next = (IButtonControl)wizard.Controls.Find("_buttonNext", true)[0];
                WinTextBox fileName = Caltavex.Tests.PolicyWorld.PolicyWorldTests.FindAll_<WinTextBox>(wizard)[0];
                fileName.TextBoxArea.Text = list + ".txt";
                next.PerformClick();
                Assert.Null(Members_(wizard));
                fileName.TextBoxArea.Text = list;
                next.PerformClick();

                // The members step shows the list: one row per fingerprint, L1 marked as present.
                MediaDataSet found = Members_(wizard);
                Assert.Equal(3, found.Media.Rows.Count);
                Assert.True(found.Media.FindByLongFingerprint("L1").AlreadyInGroup);
                foreach (GridControl grid in Caltavex.Tests.PolicyWorld.PolicyWorldTests.FindAll_<GridControl>(wizard))
                {
                    foreach (Xceed.Grid.DataRow row in grid.DataRows)
                    {
                        if (!row.ReadOnly) row.Cells["IsSelected"].Value = true;
                    }
                }
                next.PerformClick();
                next.PerformClick();
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }
            File.Delete(list);
            Assert.Equal(3, group.Size);
            Assert.Equal("L2", group.GetMember(1).GetAttribute("longFingerprint"));
            Assert.Equal("L3", group.GetMember(2).GetAttribute("longFingerprint"));
        }

        private static MediaDataSet Members_(Control wizard)
        {
            foreach (SelectMediaMembersStep step in Caltavex.Tests.PolicyWorld.PolicyWorldTests.FindAll_<SelectMediaMembersStep>(wizard))
            {
                if (step.StepConfiguration.HasItem("members")) return (MediaDataSet)step.StepConfiguration["members"];
            }
            return null;
        }

        private static string Medium_(string longFingerprint)
        {
            return string.Format("<medium volumeName=\"Disk\" type=\"USB\" size=\"1024\" time=\"2020-01-01\" shortFingerprint=\"S{0}\" longFingerprint=\"{0}\"/>", longFingerprint);
        }

        /// <summary>A policy manager that only reads a media list.</summary>
        private class MediaListSource_ : RealProxy
        {
            private readonly List<XmlElement> items_;

            public MediaListSource_(List<XmlElement> items) : base(typeof(IPolicyManager))
            {
                items_ = items;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName != "GetMediaListFromFile") throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(items_, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
