using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// A dialog's button closes it with its result once its Click handlers ran; a handler that
    /// refuses the input (the export dialog's empty file name) keeps the dialog open.
    /// </summary>
    public class DialogButtonTests
    {
        [Fact]
        public void ARefusedClickKeepsTheDialogOpen()
        {
            using (Form dialog = new Form())
            using (Timer timer = new Timer())
            {
                LayoutXPButton ok = new LayoutXPButton();
                ok.DialogResult = DialogResult.Cancel;
                dialog.Controls.Add(ok);
                int clicks = 0;
                bool openAfterRefusal = false;
                ok.Click += (sender, e) =>
                {
                    if (++clicks == 1)
                    {
                        dialog.DialogResult = DialogResult.None;
                    }
                };
                timer.Interval = 200;
                timer.Tick += (sender, e) =>
                {
                    if (clicks == 1)
                    {
                        openAfterRefusal = dialog.Visible;
                    }
                    if (clicks >= 2)
                    {
                        dialog.Close();
                        return;
                    }
                    ok.PerformClick();
                };
                timer.Start();

                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.True(openAfterRefusal);
                Assert.Equal(2, clicks);
            }
        }
    }
}
