using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.PasswordChecker;
using Xceed.Editors;
using Xunit;

namespace Caltavex.Tests.UI
{
    /// <summary>
    /// A new password (of a backup file, of clients) is accepted only when both entries match and
    /// it meets the password restrictions; OK is passed on only then.
    /// </summary>
    public class PasswordConfirmationControlTests
    {
        [Fact]
        public void MismatchOrWeakPasswordIsRefused()
        {
            PasswordConfirmationControl control = new PasswordConfirmationControl();
            int okClicks = 0;
            control.OK_Clicked += delegate { okClicks++; };
            List<WinTextBox> boxes = Find_<WinTextBox>(control);
            Button ok = Find_<Button>(control).Find(delegate(Button b) { return b.Text == "OK"; });
            boxes[0].Text = "Secret12";
            boxes[1].Text = "Secret13";
            Assert.True(control.IsValidArgs);
            ok.PerformClick();
            Assert.Equal(0, okClicks);

            boxes[1].Text = "Secret12";
            ok.PerformClick();
            Assert.Equal(1, okClicks);
            Assert.Equal("Secret12", control.Password);

            XmlDocument restrictions = new XmlDocument();
            restrictions.LoadXml("<passwordRestrictions minLength=\"10\" minDigits=\"1\"/>");
            control.PasswordCheckerObject = new PasswordChecker(restrictions);
            Assert.False(control.ValidatePassword());
        }

        private static List<T> Find_<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                {
                    found.Add((T)child);
                }
                found.AddRange(Find_<T>(child));
            }
            return found;
        }
    }
}
