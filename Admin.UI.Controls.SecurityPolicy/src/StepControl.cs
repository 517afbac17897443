/*
 * Shows one step as an image plus a bold white caption. Assigning SelectionStatus swaps in
 * SelectedImage or UnSelectedImage and sets the background to RGB (241,115,39) when selected or
 * (87,87,87) when not.
 */
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    public partial class StepControl : UserControl
    {
        public StepControl()
        {
            InitializeComponent();
        }

        public string StepText
        {
            get { return _textLabel.Text; }
            set { _textLabel.Text = value; }
        }

        /// <summary>
        /// Assigning this does not change what is displayed; the image is applied only at the next
        /// SelectionStatus assignment.
        /// </summary>
        public System.Drawing.Image SelectedImage
        {
            get { return _selectedImage; }
            set { _selectedImage = value; }
        }

        public System.Drawing.Image UnSelectedImage
        {
            get { return _unSelectedImage; }
            set { _unSelectedImage = value; }
        }

        public bool SelectionStatus
        {
            get { return _selectionStatus; }
            set
            {
                _selectionStatus = value;
                if (_selectionStatus)
                {
                    _image.Image = this._selectedImage;
                    this.BackColor = Color.FromArgb(241, 115, 39);
                }
                else
                {
                    _image.Image = this._unSelectedImage;
                    this.BackColor = Color.FromArgb(87,87,87);
                }
            }
        }

        private PictureBox _image;
        private LayoutLabel _textLabel;
        private Image _selectedImage;
        private Image _unSelectedImage;
        /// <summary>
        /// Starts false, but the image loaded by InitializeComponent stays visible until
        /// SelectionStatus is first assigned.
        /// </summary>
        private bool _selectionStatus;     
    }
}
