// Stand-in for the ImageCombo control (System.Windows.Forms.ImageCombo): a combo box whose items show an image before their text.

using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// An item of an ImageCombo: a text and the index of its image in the combo's Images.
    /// </summary>
    public class ImageComboItem
    {
        /// <summary>Creates an item with no image.</summary>
        public ImageComboItem()
            : this(string.Empty, -1)
        {
        }

        /// <summary>Creates an item with a text and the index of its image.</summary>
        public ImageComboItem(string text, int imageIndex)
        {
            Text = text;
            ImageIndex = imageIndex;
        }

        /// <summary>The text of the item.</summary>
        public string Text { get; set; }

        /// <summary>The index of the item's image, or -1 for none.</summary>
        public int ImageIndex { get; set; }

        /// <summary>Data the program keeps with the item.</summary>
        public object Tag { get; set; }

        /// <summary>The text of the item.</summary>
        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }

    /// <summary>
    /// A combo box whose ImageComboItems show an image from Images before their text.
    /// </summary>
    public class ImageCombo : ComboBox
    {
        /// <summary>Creates an empty image combo.</summary>
        public ImageCombo()
        {
            Images = new ImageCollection();
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>The images items refer to by index.</summary>
        public ImageCollection Images { get; private set; }

        /// <summary>Ends adding items: fits the item height to the images and repaints.</summary>
        public void EndToAddItems()
        {
            int height = Font.Height;
            foreach (Image image in Images)
            {
                height = Math.Max(height, image.Height);
            }
            ItemHeight = height + 2;
            Invalidate();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                ImageComboItem imageItem = item as ImageComboItem;
                int x = e.Bounds.Left + 2;
                if (imageItem != null && imageItem.ImageIndex >= 0 && imageItem.ImageIndex < Images.Count)
                {
                    Image image = Images[imageItem.ImageIndex];
                    e.Graphics.DrawImage(image, x, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height);
                    x += image.Width + 3;
                }
                TextRenderer.DrawText(e.Graphics, Convert.ToString(item), e.Font,
                    new Rectangle(x, e.Bounds.Top, Math.Max(0, e.Bounds.Right - x), e.Bounds.Height), e.ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        /// <summary>
        /// The images of an ImageCombo.
        /// </summary>
        public class ImageCollection : IEnumerable
        {
            private readonly List<Image> list_ = new List<Image>();

            /// <summary>The number of images.</summary>
            public int Count
            {
                get { return list_.Count; }
            }

            /// <summary>The image at an index.</summary>
            public Image this[int index]
            {
                get { return list_[index]; }
            }

            /// <summary>Adds an image and returns its index.</summary>
            public int Add(Image image)
            {
                list_.Add(image);
                return list_.Count - 1;
            }

            /// <summary>Removes every image.</summary>
            public void Clear()
            {
                list_.Clear();
            }

            /// <summary>Enumerates the images.</summary>
            public IEnumerator GetEnumerator()
            {
                return list_.GetEnumerator();
            }
        }
    }
}
