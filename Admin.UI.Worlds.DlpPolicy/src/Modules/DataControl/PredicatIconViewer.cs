/*
 * Shows one icon from the assembly's embedded resources in every cell of an Xceed grid column,
 * whatever the cell value. The static constructor loads the image once, and all viewers share it;
 * each instance records that image's size for ImageHeight and ImageWidth.
 */
using System.Drawing;
using System.Reflection;

using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    internal class PredicatIconViewer : ImageViewer
    {
        private const string _PREDICAT_ICON = "PredicateIcon.gif";
        private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Data_Control.";
        private static Image _Image;
        
        private int _imageHeight;
        private int _imageWidth;

        public PredicatIconViewer()
        {
            this.ImageAlignment = ViewerImageAlignment.Centered;
            _imageHeight = _Image.Height;
            _imageWidth = _Image.Width;
        }

        static PredicatIconViewer()
        {
            // The resource name is the folder prefix, which ends in a dot, joined directly to the
            // file name.
            _Image = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + _PREDICAT_ICON));  //load image file
        }

        protected override Image GetImageCore(object value, CellImageFormatInfo formatInfo, GridElement gridElement)
        {
            return _Image;
        }

        public int ImageHeight
        {
            get { return _imageHeight; }
        }

        public int ImageWidth
        {
            get { return _imageWidth; }
        }
    }

}
