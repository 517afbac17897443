/*
 * Holds the look of a header as plain settable values. ModuleAppearance carries a module name, an
 * image, two background colors and a foreground color, and PanelHeaderAppearance adds a panel
 * name. FromModuleAppearance combines shared module settings with one panel's name, and
 * PolicyPanelHeader.Init then applies the result.
 */
using System.Drawing;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public class ModuleAppearance
    {
        private string _moduleName;
        private Image _image;
        private Color _backColor;
        private Color _backColor2;
        private Color _foreColor;

        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public Color BackColor2
        {
            get { return _backColor2; }
            set { _backColor2 = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }
    }

    public class PanelHeaderAppearance : ModuleAppearance
    {
        private string _panelName;

        public string PanelName
        {
            get { return _panelName; }
            set { _panelName = value; }
        }

        /// <summary>
        /// Copies every ModuleAppearance value into a new instance. Image is a reference, so all
        /// headers built from one module share the same Image object. A null moduleAppearance
        /// throws NullReferenceException.
        /// </summary>
        public static PanelHeaderAppearance FromModuleAppearance(ModuleAppearance moduleAppearance, string panelName)
        {
            return new PanelHeaderAppearance()
            {
                PanelName = panelName,
                ModuleName = moduleAppearance.ModuleName,
                Image = moduleAppearance.Image,
                BackColor = moduleAppearance.BackColor,
                BackColor2 = moduleAppearance.BackColor2,
                ForeColor = moduleAppearance.ForeColor
            };
        }
    }
}
