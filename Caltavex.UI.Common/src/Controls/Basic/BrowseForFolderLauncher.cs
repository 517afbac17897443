using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Lets the user pick a folder in a tree of the machine's folders, with a caption, a
    /// description and, when asked, a help button of a help topic.
    /// </summary>
    public class BrowseForFolderLauncher : IDisposable
    {
        private readonly Form form_ = new Form();
        private readonly Label descriptionLabel_ = new Label();
        private readonly TreeView tree_ = new TreeView();
        private readonly HelpButton helpButton_ = new HelpButton();

        /// <summary>
        /// Creates the folder browser.
        /// </summary>
        public BrowseForFolderLauncher()
        {
            descriptionLabel_.Dock = DockStyle.Top;
            descriptionLabel_.Height = 36;
            tree_.Dock = DockStyle.Fill;
            tree_.HideSelection = false;
            tree_.BeforeExpand += delegate(object sender, TreeViewCancelEventArgs e) { FillChildren_(e.Node); };
            Button ok = new Button();
            ok.Text = ControlsStrings.Get("OK");
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = ControlsStrings.Get("Cancel");
            cancel.DialogResult = DialogResult.Cancel;
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 34;
            ok.Anchor = cancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            cancel.Location = new Point(buttons.Width - cancel.Width - 4, 6);
            ok.Location = new Point(cancel.Left - ok.Width - 6, 6);
            helpButton_.Location = new Point(4, 6);
            helpButton_.Visible = false;
            buttons.Controls.AddRange(new Control[] { helpButton_, ok, cancel });
            form_.Controls.AddRange(new Control[] { tree_, descriptionLabel_, buttons });
            form_.AcceptButton = ok;
            form_.CancelButton = cancel;
            form_.StartPosition = FormStartPosition.CenterParent;
            form_.ShowInTaskbar = false;
            form_.MinimizeBox = false;
            form_.MaximizeBox = false;
            form_.Padding = new Padding(6);
            form_.ClientSize = new Size(340, 380);
            SelectedPath = string.Empty;
        }

        /// <summary>The title of the browser window.</summary>
        public string Caption
        {
            get { return form_.Text; }
            set { form_.Text = value; }
        }

        /// <summary>The text above the tree.</summary>
        public string Description
        {
            get { return descriptionLabel_.Text; }
            set { descriptionLabel_.Text = value; }
        }

        /// <summary>Whether the help button is shown.</summary>
        public bool HelpButtonVisibility
        {
            get { return helpButton_.Visible; }
            set { helpButton_.Visible = value; }
        }

        /// <summary>The help topic of the help button.</summary>
        public string HelpTopic
        {
            get { return helpButton_.HelpTopic; }
            set { helpButton_.HelpTopic = value; }
        }

        /// <summary>The folder picked; set before showing to start there.</summary>
        public string SelectedPath { get; set; }

        /// <summary>Shows the browser over the active window.</summary>
        public DialogResult ShowDialog()
        {
            return ShowDialog(Form.ActiveForm);
        }

        /// <summary>
        /// Shows the browser; on OK, SelectedPath holds the picked folder.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            tree_.Nodes.Clear();
            foreach (string root in Directory.GetLogicalDrives())
            {
                tree_.Nodes.Add(NewNode_(root, root));
            }
            SelectPath_(SelectedPath);
            DialogResult result = form_.ShowDialog(owner);
            if (result == DialogResult.OK && tree_.SelectedNode != null)
            {
                SelectedPath = (string)tree_.SelectedNode.Tag;
            }
            return result == DialogResult.OK && tree_.SelectedNode != null ? DialogResult.OK : DialogResult.Cancel;
        }

        /// <summary>
        /// Releases the browser window.
        /// </summary>
        public void Dispose()
        {
            form_.Dispose();
        }

        private static TreeNode NewNode_(string text, string path)
        {
            TreeNode node = new TreeNode(text);
            node.Tag = path;
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private static void FillChildren_(TreeNode node)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }
            node.Nodes.Clear();
            try
            {
                foreach (string directory in Directory.GetDirectories((string)node.Tag))
                {
                    node.Nodes.Add(NewNode_(Path.GetFileName(directory), directory));
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }

        private void SelectPath_(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            TreeNodeCollection nodes = tree_.Nodes;
            TreeNode found = null;
            bool descended = true;
            while (descended)
            {
                descended = false;
                foreach (TreeNode node in nodes)
                {
                    string nodePath = ((string)node.Tag).TrimEnd(Path.DirectorySeparatorChar);
                    if (path.Equals(nodePath, StringComparison.OrdinalIgnoreCase) ||
                        path.StartsWith(nodePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) || nodePath.Length == 0)
                    {
                        found = node;
                        FillChildren_(node);
                        node.Expand();
                        nodes = node.Nodes;
                        descended = !path.Equals(nodePath, StringComparison.OrdinalIgnoreCase);
                        break;
                    }
                }
            }
            tree_.SelectedNode = found;
        }
    }
}
