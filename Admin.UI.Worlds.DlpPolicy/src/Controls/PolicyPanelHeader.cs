/*
 * A user control that shows a header strip on a colored panel, with an icon, the module name, a
 * thin separator and the panel name. Init pushes a PanelHeaderAppearance into the wrapper
 * properties. Each of those properties reads and writes a child control directly, so the header
 * keeps no state of its own.
 */
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public partial class PolicyPanelHeader : System.Windows.Forms.UserControl
    {
        public PolicyPanelHeader()
        {
            InitializeComponent();
        }

        public void Init(PanelHeaderAppearance appearance)
        {
            PanelBackColor = appearance.BackColor;
            PanelBackColor2 = appearance.BackColor2;
            ForeColor = appearance.ForeColor;
            ModuleImage = appearance.Image;
            ModuleName = appearance.ModuleName;
            PanelName = appearance.PanelName;
        }

        public System.Drawing.Color PanelBackColor
        {
            get { return _headerPanel.BackColor; }
            set { _headerPanel.BackColor = value; }
        }

        public System.Drawing.Color PanelBackColor2
        {
            get { return _headerPanel.BackColor2; }
            set { _headerPanel.BackColor2 = value; }
        }

        public string ModuleName
        {
            get { return _module.Text; }
            set { _module.Text = value; }
        }

        public string PanelName
        {
            get { return _panelNameLbl.Text; }
            set { _panelNameLbl.Text = value; }
        }

        public System.Drawing.Image ModuleImage
        {
            get { return _icon.Image; }
            set { _icon.Image = value; }
        }

        /// <summary>
        /// Wired to ForeColorChanged in InitializeComponent. It fires only when ForeColor actually
        /// changes, so if Init sets an equal color the labels and separator keep their designer
        /// colors.
        /// </summary>
        private void PolicyPanelHeader_ForeColorChanged(object sender, System.EventArgs e)
        {
            _module.ForeColor = ForeColor;
            _panelNameLbl.ForeColor = ForeColor;
            _splitter.BackColor = ForeColor;
        }
    }
}
