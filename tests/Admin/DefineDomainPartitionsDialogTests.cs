using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Utils.Config;
using Xunit;
using static Caltavex.Tests.PolicyWorld.PolicyWorldTests;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// Administration, user management, Define Domain Partitions, New: the partition dialog
    /// refuses an empty name; a named partition of the containers ticked goes, on OK, to the
    /// configuration that Apply sends to the server.
    /// </summary>
    public class DefineDomainPartitionsDialogTests
    {
        [Fact]
        public void NamedPartitionIsStoredAndAnEmptyNameRefused()
        {
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration["domainPartitionsManager"] = new DomainPartitionsManager(null);
            configuration.ReleaseModificationLock();
            DirectoryObject[] organization = new[] { DirectoryObject.ExistingObject(DirectoryObject.ObjectType.Root, 1),
                DirectoryObject.ExistingObject(DirectoryObject.ObjectType.OU, 2), DirectoryObject.ExistingObject(DirectoryObject.ObjectType.OU, 3) };
            string[] names = { "corp", "Sales", "HR" };
            for (int i = 0; i < 3; i++)
            {
                organization[i].Name = names[i];
                organization[i].DistinguishedName = (i == 0 ? "" : "OU=" + names[i] + ",") + "DC=corp,DC=local";
            }
            IDomainManager domains = (IDomainManager)new DomainTreeTests.DomainManager_(organization).GetTransparentProxy();
            List<string> refusals = new List<string>();
            int step = 0;
            bool busy = false;
            using (DefineDomainPartitionsDialog dialog = new DefineDomainPartitionsDialog(Fake_<ISettingsManager>(call => null), configuration, domains, new DomainTreeLogic(domains, false)))
            using (Timer timer = new Timer { Interval = 200 })
            {
                // The partition dialog is modal: each tick takes its next step.
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            refusals.Add(open.Text);
                            open.Close();
                        }
                        else if (open is DomainPartitionPropertiesDialog && step < 2 && !busy)
                        {
                            // Its OK, clicked after this tick, shows the refusal; a later tick closes it.
                            busy = true;
                            if (step++ == 0)
                            {
                                ((DomainTree)open.Controls.Find("trvContainers", true)[0]).CheckedPaths = new uint[] { 2 };
                            }
                            else
                            {
                                ((DomainPartitionPropertiesDialog)open).DomainPartitionName = " Sales team ";
                            }
                            IButtonControl ok = (IButtonControl)open.Controls.Find("btnOK", true)[0];
                            open.BeginInvoke((MethodInvoker)delegate { ok.PerformClick(); busy = false; });
                        }
                    }
                };
                timer.Start();
                dialog.Show();
                dialog.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.None).PerformClick();
                timer.Stop();
                Assert.Equal(2, step);
                Assert.Single(refusals);
                dialog.DialogResult = DialogResult.OK;
                dialog.Close();
            }
            DomainPartitionsManager stored = (DomainPartitionsManager)configuration["domainPartitionsManager"];
            string guid = stored.DomainPartitionsGuids.Single();
            Assert.Equal("Sales team", stored.GetDomainPartitionProperty(guid, "name"));
            Assert.Equal(new uint[] { 2 }, stored.AllowedContainers(guid));
        }
    }
}
