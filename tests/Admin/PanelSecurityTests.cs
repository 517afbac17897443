using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Utils.Config;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// The Security page of the administration settings edits the password rules of the clients;
    /// on Apply they go to the server configuration, and the clients' passwords are checked
    /// against them.
    /// </summary>
    public class PanelSecurityTests
    {
        [Fact]
        public void ChangedRuleIsCommittedAndChecksPasswords()
        {
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration["clientPasswordRestrictions"] = "<passwordRestrictions minLength=\"8\" minDigits=\"1\"/>";
            configuration.ReleaseModificationLock();
            PanelSecurity panel = new PanelSecurity();
            panel.Init(configuration, null, TracerFactory.GetTracer(typeof(PanelSecurityTests)));
            Assert.False(panel.Dirty);

            List<NumericUpDown> rules = Find_(panel);
            Assert.Equal(8, (int)rules[0].Value);
            // Typed in the digits box, then Apply (the box has not taken the text as its value).
            rules[3].Text = "2";
            bool showErrors;
            ICollection<string> errors;
            Assert.True(panel.Validate(out showErrors, out errors));
            panel.CommitChanges();

            Assert.True(panel.RepublishPolicies);
            XmlDocument restrictions = new XmlDocument();
            restrictions.LoadXml((string)configuration["clientPasswordRestrictions"]);
            PasswordChecker checker = new PasswordChecker(restrictions);
            Assert.False(checker.CheckPassword("abcdefg1"));
            Assert.True(checker.CheckPassword("abcdef12"));
        }

        private static List<NumericUpDown> Find_(Control parent)
        {
            List<NumericUpDown> found = new List<NumericUpDown>();
            foreach (Control child in parent.Controls)
            {
                if (child is NumericUpDown)
                {
                    found.Add((NumericUpDown)child);
                }
                found.AddRange(Find_(child));
            }
            return found;
        }
    }
}
