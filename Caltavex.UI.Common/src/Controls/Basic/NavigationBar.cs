using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A navigation bar of collapsible groups of items: a click on a group header expands or
    /// collapses it, a click on an item selects it and raises ItemSelected.
    /// </summary>
    public class NavigationBar : ScrollableControl
    {
        private const int ITEM_INDENT = 20;
        private readonly List<Group_> groups_ = new List<Group_>();
        private Item_ selected_;

        /// <summary>Handles the selection of an item.</summary>
        public delegate void NavigationBarEventHandler(object sender, NavBarEventArgs e);

        /// <summary>Raised when the user selects an item.</summary>
        public event NavigationBarEventHandler ItemSelected;

        /// <summary>
        /// Carries the tag of the selected item.
        /// </summary>
        public class NavBarEventArgs : EventArgs
        {
            /// <summary>Creates the arguments for an item of the given tag.</summary>
            public NavBarEventArgs(object tag)
            {
                Tag = tag;
            }

            /// <summary>The tag of the item's appearance.</summary>
            public object Tag { get; private set; }
        }

        /// <summary>
        /// How a group header looks: its colors, the icons shown while it is expanded (collapse
        /// icon) or collapsed (expand icon), and a tag.
        /// </summary>
        public struct NavigatorGroupAppearance
        {
            /// <summary>The header's background.</summary>
            public Color BackColor;

            /// <summary>The header's text color.</summary>
            public Color ForeColor;

            /// <summary>The icon of an expanded group (a click collapses it).</summary>
            public Icon CollapseIcon;

            /// <summary>The icon of a collapsed group (a click expands it).</summary>
            public Icon ExpandIcon;

            /// <summary>Any object the caller keeps with the group.</summary>
            public object Tag;

            /// <summary>A dark red header with white text.</summary>
            public static NavigatorGroupAppearance Red
            {
                get
                {
                    NavigatorGroupAppearance red = new NavigatorGroupAppearance();
                    red.BackColor = Color.FromArgb(160, 30, 35);
                    red.ForeColor = Color.White;
                    return red;
                }
            }
        }

        /// <summary>
        /// How an item looks, and the tag ItemSelected carries.
        /// </summary>
        public struct NavigatorItemAppearance
        {
            /// <summary>The item's icon, or null.</summary>
            public Image Image;

            /// <summary>The object ItemSelected gives for the item.</summary>
            public object Tag;

            /// <summary>An item without icon or tag.</summary>
            public static NavigatorItemAppearance Empty
            {
                get { return new NavigatorItemAppearance(); }
            }
        }

        private class Item_
        {
            public string Title;
            public NavigatorItemAppearance Appearance;
            public Rectangle Bounds;
        }

        private class Group_
        {
            public string Title;
            public NavigatorGroupAppearance Appearance;
            public bool Expanded = true;
            public Rectangle Bounds;
            public readonly List<Item_> Items = new List<Item_>();
        }

        /// <summary>
        /// Creates an empty bar.
        /// </summary>
        public NavigationBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
        }

        /// <summary>
        /// Adds an expanded group and returns its index.
        /// </summary>
        public int AddGroup(string title, NavigatorGroupAppearance appearance)
        {
            Group_ group = new Group_();
            group.Title = title;
            group.Appearance = appearance;
            groups_.Add(group);
            Arrange_();
            return groups_.Count - 1;
        }

        /// <summary>
        /// Adds an item to the group of the given index.
        /// </summary>
        public void AddItem(string title, int groupIndex, NavigatorItemAppearance appearance)
        {
            Item_ item = new Item_();
            item.Title = title;
            item.Appearance = appearance;
            groups_[groupIndex].Items.Add(item);
            Arrange_();
        }

        /// <summary>
        /// Removes every group and item.
        /// </summary>
        public void Clear()
        {
            groups_.Clear();
            selected_ = null;
            Arrange_();
        }

        /// <summary>
        /// Collapses every group.
        /// </summary>
        public void CollapseAll()
        {
            groups_.ForEach(delegate(Group_ g) { g.Expanded = false; });
            Arrange_();
        }

        /// <summary>
        /// Expands the group of the given index.
        /// </summary>
        public void ExpandGroup(int groupIndex)
        {
            groups_[groupIndex].Expanded = true;
            Arrange_();
        }

        private int RowHeight_
        {
            get { return Font.Height + 10; }
        }

        private void Arrange_()
        {
            int y = 0;
            int width = ClientSize.Width;
            foreach (Group_ group in groups_)
            {
                group.Bounds = new Rectangle(0, y, width, RowHeight_);
                y += RowHeight_ + 1;
                foreach (Item_ item in group.Items)
                {
                    item.Bounds = group.Expanded ? new Rectangle(0, y, width, RowHeight_) : Rectangle.Empty;
                    y += group.Expanded ? RowHeight_ : 0;
                }
            }
            AutoScrollMinSize = new Size(0, y);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Arrange_();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Arrange_();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Point p = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
            foreach (Group_ group in groups_)
            {
                if (group.Bounds.Contains(p))
                {
                    group.Expanded = !group.Expanded;
                    Arrange_();
                    return;
                }
                Item_ item = group.Items.Find(delegate(Item_ i) { return i.Bounds.Contains(p); });
                if (item != null)
                {
                    selected_ = item;
                    Invalidate();
                    if (ItemSelected != null)
                    {
                        ItemSelected(this, new NavBarEventArgs(item.Appearance.Tag));
                    }
                    return;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis;
            foreach (Group_ group in groups_)
            {
                Rectangle r = group.Bounds;
                using (SolidBrush back = new SolidBrush(group.Appearance.BackColor.IsEmpty ? SystemColors.ControlDark : group.Appearance.BackColor))
                {
                    g.FillRectangle(back, r);
                }
                Icon icon = group.Expanded ? group.Appearance.CollapseIcon : group.Appearance.ExpandIcon;
                if (icon != null)
                {
                    g.DrawIcon(icon, new Rectangle(r.Right - r.Height + 2, r.Top + 2, r.Height - 4, r.Height - 4));
                }
                Color fore = group.Appearance.ForeColor.IsEmpty ? ForeColor : group.Appearance.ForeColor;
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, group.Title, bold, new Rectangle(r.X + 4, r.Y, r.Width - r.Height - 4, r.Height), fore, flags);
                }
                if (!group.Expanded)
                {
                    continue;
                }
                foreach (Item_ item in group.Items)
                {
                    Rectangle b = item.Bounds;
                    if (item == selected_)
                    {
                        g.FillRectangle(SystemBrushes.Highlight, b);
                    }
                    int x = b.X + ITEM_INDENT;
                    if (item.Appearance.Image != null)
                    {
                        g.DrawImage(item.Appearance.Image, x, b.Y + (b.Height - item.Appearance.Image.Height) / 2);
                        x += item.Appearance.Image.Width + 4;
                    }
                    TextRenderer.DrawText(g, item.Title, Font, new Rectangle(x, b.Y, b.Right - x, b.Height),
                        item == selected_ ? SystemColors.HighlightText : ForeColor, flags);
                }
            }
        }
    }
}
