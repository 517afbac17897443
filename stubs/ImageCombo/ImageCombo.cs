// Stand-in for the ImageCombo control (System.Windows.Forms.ImageCombo): a drop-down list drawing
// each ImageComboItem with the image of its index in Images, then its text.
using System.Collections;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>An item of an ImageCombo: a text and the index of its image.</summary>
    public class ImageComboItem
    {
        /// <summary>Creates an item.</summary>
        public ImageComboItem(string text, int imageIndex)
        {
            Text = text;
            ImageIndex = imageIndex;
        }

        /// <summary>The text shown.</summary>
        public string Text { get; set; }

        /// <summary>Index of the image in the combo's Images; -1 for none.</summary>
        public int ImageIndex { get; set; }

        /// <summary>A value carried with the item.</summary>
        public object Tag { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>A combo box whose items show an image before their text.</summary>
    public class ImageCombo : ComboBox
    {
        /// <summary>Creates the combo, drawn by itself.</summary>
        public ImageCombo()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>The images the items refer to by index; Add returns the index.</summary>
        public ArrayList Images { get; } = new ArrayList();

        /// <summary>Ends a run of added items: repaints the list with them.</summary>
        public void EndToAddItems()
        {
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                object item = Items[e.Index];
                ImageComboItem imageItem = item as ImageComboItem;
                int x = e.Bounds.X;
                if (imageItem != null && imageItem.ImageIndex >= 0 && imageItem.ImageIndex < Images.Count)
                {
                    Image image = (Image)Images[imageItem.ImageIndex];
                    e.Graphics.DrawImage(image, x, e.Bounds.Y + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height);
                    x += image.Width + 2;
                }
                TextRenderer.DrawText(e.Graphics, GetItemText(item), e.Font, new Rectangle(x, e.Bounds.Y, e.Bounds.Right - x, e.Bounds.Height),
                    e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
