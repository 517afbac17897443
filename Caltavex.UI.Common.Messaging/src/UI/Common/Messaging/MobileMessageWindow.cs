using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Messaging;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Shows a message sent to mobile devices as a phone shows it: the subject above each body.
    /// </summary>
    public class MobileMessageWindow : Form
    {
        /// <summary>
        /// Creates the window of the template.
        /// </summary>
        public MobileMessageWindow(MobileTemplate template, ResourceManager resourceManager)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(240, 320);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            panel.Controls.Add(new Label { Text = template.Subject, AutoSize = true, MaximumSize = new Size(220, 0), Font = new Font(Font, FontStyle.Bold) });
            foreach (MobileBodyType type in Enum.GetValues(typeof(MobileBodyType)))
            {
                panel.Controls.Add(new Label { Text = template.GetBody(type), AutoSize = true, MaximumSize = new Size(220, 0) });
            }
            Controls.Add(panel);
        }
    }
}
