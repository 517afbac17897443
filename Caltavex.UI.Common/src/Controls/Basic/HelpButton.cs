using System.Drawing;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The help button of the console's forms: a FiveImagesButton with the help images that
    /// carries the help topic of its form.
    /// </summary>
    public class HelpButton : FiveImagesButton
    {
        private const string IMAGES_PREFIX = "Caltavex.UI.Common.Controls.Basic.Images.Help";

        /// <summary>
        /// Creates the button with the help images.
        /// </summary>
        public HelpButton()
        {
            Normal = GetImage_("Normal");
            MouseOver = GetImage_("MouseOver");
            Selected = GetImage_("Selected");
            Disable = GetImage_("Disable");
            Size = new Size(22, 22);
            TabStop = false;
        }

        /// <summary>The help topic the button stands for.</summary>
        public string HelpTopic { get; set; }

        private static Image GetImage_(string state)
        {
            return Image.FromStream(typeof(HelpButton).Assembly.GetManifestResourceStream(IMAGES_PREFIX + state + ".png"));
        }
    }
}
