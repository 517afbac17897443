using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Cluster;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Shows the properties of one server of the cluster (read only): its name, type, role,
    /// address, last handshake and the ports and application names it serves.
    /// </summary>
    public class ClusterNodeDialog : Form
    {
        private readonly ListView properties_ = new ListView();
        private readonly HelpButton helpBtn_ = new HelpButton();
        private readonly Button closeBtn_ = new Button();
        private ClusterNode node_;

        public ClusterNodeDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Icon = ControlUtils.CompanyIcon;
            ClientSize = new Size(420, 300);

            properties_.View = View.Details;
            properties_.FullRowSelect = true;
            properties_.HeaderStyle = ColumnHeaderStyle.None;
            properties_.SetBounds(10, 10, 400, 245);
            properties_.Columns.Add(string.Empty, 170);
            properties_.Columns.Add(string.Empty, 225);

            helpBtn_.SetBounds(10, 266, 22, 22);
            closeBtn_.SetBounds(330, 264, 80, 26);
            closeBtn_.DialogResult = DialogResult.OK;
            Controls.AddRange(new Control[] { properties_, helpBtn_, closeBtn_ });
            AcceptButton = CancelButton = closeBtn_;
        }

        /// <summary>The help topic of the help button.</summary>
        public string HelpTopic
        {
            get { return helpBtn_.HelpTopic; }
            set { helpBtn_.HelpTopic = value; }
        }

        /// <summary>Keeps the node whose properties Localize shows.</summary>
        public void Init(IConfiguration configuration, ClusterNode node)
        {
            node_ = node;
        }

        /// <summary>
        /// Fills the texts and the property list; type and role come as the grid shows them.
        /// </summary>
        public void Localize(ResourceManager resourceManager, string type, string role)
        {
            Text = LocalizationUtils.GetString(resourceManager, "ClusterNodeDialog_Title", node_.Name);
            closeBtn_.Text = LocalizationUtils.GetString(resourceManager, "ClusterNodeDialog_Close");
            ClusterNodeInfo info = node_.NodeInfo;
            AddProperty_(resourceManager, "Name", node_.Name);
            AddProperty_(resourceManager, "Type", type);
            AddProperty_(resourceManager, "Role", role);
            AddProperty_(resourceManager, "IP", node_.IP);
            AddProperty_(resourceManager, "LastHandshake", node_.Timestamp.ToString(CultureInfo.CurrentCulture));
            AddProperty_(resourceManager, "ConsolePorts", info.ConsoleHTTPPort + " / " + info.ConsoleSSLPort);
            AddProperty_(resourceManager, "ClientPorts", info.ClientHTTPPort + " / " + info.ClientSSLPort);
            AddProperty_(resourceManager, "ConsoleApplication", info.ConsoleApplicationName);
            AddProperty_(resourceManager, "ClientApplication", info.ClientApplicationName);
            AddProperty_(resourceManager, "Certificate", info.CertificateThumbPrint);
        }

        private void AddProperty_(ResourceManager resourceManager, string name, string value)
        {
            properties_.Items.Add(new ListViewItem(new string[] { LocalizationUtils.GetString(resourceManager, "ClusterNodeDialog_" + name), value ?? string.Empty }));
        }
    }
}
