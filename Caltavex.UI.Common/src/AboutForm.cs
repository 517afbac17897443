using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Caltavex.UI.Common
{
    /// <summary>
    /// The application's About box: the application text (whose web addresses are links), the
    /// version and an OK button.
    /// </summary>
    public class AboutForm : Form
    {
        private static readonly Regex URL_ = new Regex(@"(https?://|www\.)[^\s]+", RegexOptions.IgnoreCase);

        private readonly LinkLabel text_;

        /// <summary>
        /// Creates the box with its caption, application text and version line.
        /// </summary>
        public AboutForm(string title, string text, string version)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 180);
            Padding = new Padding(12);

            text_ = new LinkLabel();
            text_.Dock = DockStyle.Fill;
            text_.Text = text + "\n\n" + version;
            // Only the addresses in the text are links, not the whole text a LinkLabel starts with.
            text_.Links.Clear();
            foreach (Match match in URL_.Matches(text_.Text))
            {
                text_.Links.Add(match.Index, match.Length, match.Value);
            }
            text_.LinkClicked += text_LinkClicked_;

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            AcceptButton = ok;
            CancelButton = ok;

            Controls.Add(text_);
            Controls.Add(ok);
        }

        /// <summary>The colour of the links.</summary>
        public Color LinkColor
        {
            get { return text_.LinkColor; }
            set { text_.LinkColor = value; }
        }

        /// <summary>The colour of the links already opened.</summary>
        public Color VisitedLinkColor
        {
            get { return text_.VisitedLinkColor; }
            set { text_.VisitedLinkColor = value; }
        }

        private void text_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = (string)e.Link.LinkData;
            Process.Start(url.StartsWith("www.") ? "http://" + url : url);
            e.Link.Visited = true;
        }
    }
}
