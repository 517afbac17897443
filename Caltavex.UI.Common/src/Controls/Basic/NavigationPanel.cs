using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Carries the tag of the navigation item the user selected.
    /// </summary>
    public class NavigationPanelEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the item of the given tag.
        /// </summary>
        public NavigationPanelEventArgs(object itemTag)
        {
            ItemTag = itemTag;
        }

        /// <summary>The tag of the selected item.</summary>
        public object ItemTag { get; private set; }
    }

    /// <summary>
    /// Handles the selection of a navigation item by the user.
    /// </summary>
    public delegate void NavigationItemSelectedHandler(object sender, NavigationPanelEventArgs e);

    /// <summary>
    /// A captioned column of navigation buttons of which at most one is pressed: a click presses
    /// the clicked button, releases the others and raises OnNavigationItemSelected.
    /// </summary>
    public class NavigationPanel : Panel
    {
        private const int BUTTON_HEIGHT = 24;
        private readonly List<FiveImagesButton> buttons_ = new List<FiveImagesButton>();
        private Color captionBorderColor_ = Color.White;
        private int captionBorderThickness_ = 1;

        /// <summary>Raised when the user selects an item.</summary>
        public event NavigationItemSelectedHandler OnNavigationItemSelected;

        /// <summary>
        /// Creates an empty panel.
        /// </summary>
        public NavigationPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            UpdatePadding_();
        }

        /// <summary>The color of the line under the caption and around the panel.</summary>
        public Color CaptionBorderColor
        {
            get { return captionBorderColor_; }
            set { captionBorderColor_ = value; Invalidate(); }
        }

        /// <summary>The width of the line under the caption and around the panel.</summary>
        public int CaptionBorderThickness
        {
            get { return captionBorderThickness_; }
            set { captionBorderThickness_ = Math.Max(0, value); UpdatePadding_(); Invalidate(); }
        }

        /// <summary>The buttons of the items, in the order they were added.</summary>
        public ReadOnlyCollection<FiveImagesButton> Buttons
        {
            get { return buttons_.AsReadOnly(); }
        }

        /// <summary>
        /// Adds an item button showing the name, tagged with the tag; a pressed item releases the
        /// others.
        /// </summary>
        public void AddNavigationItem(string name, object tag, bool pressed)
        {
            FiveImagesButton button = new FiveImagesButton();
            button.Text = name;
            button.Tag = tag;
            button.LeftTextMargin = 8;
            button.Height = BUTTON_HEIGHT;
            button.Dock = DockStyle.Top;
            button.Click += Button_Click_;
            buttons_.Add(button);
            Controls.Add(button);
            button.BringToFront();
            Height = Padding.Vertical + buttons_.Count * BUTTON_HEIGHT;
            if (pressed)
            {
                Select_(button);
            }
        }

        /// <summary>
        /// Presses the button of the item of the given tag and releases the others, without
        /// raising OnNavigationItemSelected.
        /// </summary>
        public void SelectButton(object tag)
        {
            Select_(buttons_.Find(delegate(FiveImagesButton b) { return Equals(b.Tag, tag); }));
        }

        /// <summary>
        /// Releases every button.
        /// </summary>
        public void UnselectAllButtons()
        {
            Select_(null);
        }

        private void Select_(FiveImagesButton selected)
        {
            foreach (FiveImagesButton button in buttons_)
            {
                button.Pressed = button == selected;
            }
        }

        private void Button_Click_(object sender, EventArgs e)
        {
            FiveImagesButton button = (FiveImagesButton)sender;
            Select_(button);
            if (OnNavigationItemSelected != null)
            {
                OnNavigationItemSelected(this, new NavigationPanelEventArgs(button.Tag));
            }
        }

        private void UpdatePadding_()
        {
            int captionHeight = Text.Length > 0 ? Font.Height + 6 : 0;
            Padding = new Padding(captionBorderThickness_, captionBorderThickness_ + captionHeight, captionBorderThickness_, captionBorderThickness_);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            UpdatePadding_();
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Text.Length > 0)
            {
                Rectangle caption = new Rectangle(captionBorderThickness_ + 4, captionBorderThickness_, Width, Padding.Top - captionBorderThickness_);
                TextRenderer.DrawText(e.Graphics, Text, Font, caption, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            if (captionBorderThickness_ > 0)
            {
                using (Pen pen = new Pen(captionBorderColor_, captionBorderThickness_))
                {
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                    if (Text.Length > 0)
                    {
                        e.Graphics.DrawLine(pen, 0, Padding.Top - 1, Width, Padding.Top - 1);
                    }
                }
            }
        }
    }
}
