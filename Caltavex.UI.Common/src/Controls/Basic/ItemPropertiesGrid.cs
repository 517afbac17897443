using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A read-only two-column list of an item's properties (name, then value with an optional
    /// image) under a header. With grouping, the properties are shown under collapsible group
    /// headers whose colors and images come from HeaderColors and HeaderImages by group name.
    /// A link value raises LinkClicked with its object when clicked.
    /// </summary>
    public class ItemPropertiesGrid : UserControl
    {
        private const int GAP = 4;
        private readonly List<Item_> items_ = new List<Item_>();
        private readonly List<string> groups_ = new List<string>();
        private readonly Dictionary<string, bool> collapsed_ = new Dictionary<string, bool>();
        private readonly List<KeyValuePair<Rectangle, object>> hotSpots_ = new List<KeyValuePair<Rectangle, object>>();
        private string headerText_ = string.Empty;
        private string statusText_;
        private Font headerFont_;
        private int itemNameWidth_ = 150;

        /// <summary>Handles a click on a link value.</summary>
        public delegate void LinkClickedDelegate(object values);

        private class Item_
        {
            public string Name;
            public string Value;
            public string Group;
            public Image Image;
            public object Link;
        }

        /// <summary>
        /// Creates an empty grid.
        /// </summary>
        public ItemPropertiesGrid()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            UseImages = true;
        }

        /// <summary>Called with the object of a clicked link value.</summary>
        public LinkClickedDelegate LinkClicked { get; set; }

        /// <summary>The text of the header above the properties.</summary>
        public string HeaderText
        {
            get { return headerText_; }
            set { headerText_ = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>The font of the header; the control's font when null.</summary>
        public Font HeaderFont
        {
            get { return headerFont_ ?? Font; }
            set { headerFont_ = value; Invalidate(); }
        }

        /// <summary>The background of each group header, by group name.</summary>
        public IDictionary<string, Color> HeaderColors { get; set; }

        /// <summary>The image of each group header, by group name.</summary>
        public IDictionary<string, Image> HeaderImages { get; set; }

        /// <summary>The width of the names column.</summary>
        public int ItemNameWidth
        {
            get { return itemNameWidth_; }
            set { itemNameWidth_ = value; Invalidate(); }
        }

        /// <summary>A text shown instead of the properties (e.g. why there are none); null for none.</summary>
        public string StatusText
        {
            get { return statusText_; }
            set { statusText_ = value; Invalidate(); }
        }

        /// <summary>Whether the properties are shown under headers of their groups.</summary>
        public bool UseGrouping { get; set; }

        /// <summary>Whether the values' images are shown.</summary>
        public bool UseImages { get; set; }

        /// <summary>Whether the grid holds no property.</summary>
        public bool IsEmpty
        {
            get { return items_.Count == 0; }
        }

        /// <summary>Adds a property.</summary>
        public void Add(string name, string value)
        {
            Add(name, value, null, null);
        }

        /// <summary>Adds a property whose value has an image.</summary>
        public void Add(string name, string value, Image image)
        {
            Add(name, value, null, image);
        }

        /// <summary>Adds a property of a group.</summary>
        public void Add(string name, string value, string group)
        {
            Add(name, value, group, null);
        }

        /// <summary>Adds a property of a group whose value has an image.</summary>
        public void Add(string name, string value, string group, Image image)
        {
            AddItem_(name, value, group, image, null);
        }

        /// <summary>Adds a property whose value is a link; a click raises LinkClicked with linkValues.</summary>
        public void AddLink(string name, string value, Image image, object linkValues)
        {
            AddItem_(name, value, null, image, linkValues);
        }

        /// <summary>Removes every property; the groups' collapsed states are kept.</summary>
        public void Clear()
        {
            items_.Clear();
            groups_.Clear();
            Invalidate();
        }

        /// <summary>Whether each group is collapsed, in the order the groups were added.</summary>
        public List<bool> GetGroupsCollapsedState()
        {
            return groups_.ConvertAll(delegate(string g) { return IsCollapsed_(g); });
        }

        /// <summary>Collapses or expands the groups, in the order the groups were added.</summary>
        public void SetGroupsCollapsedState(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < groups_.Count; i++)
            {
                collapsed_[groups_[i]] = states[i];
            }
            Invalidate();
        }

        private void AddItem_(string name, string value, string group, Image image, object link)
        {
            Item_ item = new Item_();
            item.Name = name ?? string.Empty;
            item.Value = value ?? string.Empty;
            item.Group = group ?? string.Empty;
            item.Image = image;
            item.Link = link;
            items_.Add(item);
            if (!groups_.Contains(item.Group))
            {
                groups_.Add(item.Group);
            }
            Invalidate();
        }

        private bool IsCollapsed_(string group)
        {
            bool collapsed;
            return collapsed_.TryGetValue(group, out collapsed) && collapsed;
        }

        private int RowHeight_
        {
            get { return Font.Height + 2 * GAP; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            hotSpots_.Clear();
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            int width = ClientSize.Width;
            int y = 0;
            if (headerText_.Length > 0)
            {
                Rectangle header = new Rectangle(0, 0, width, HeaderFont.Height + 2 * GAP);
                g.FillRectangle(SystemBrushes.Control, header);
                TextRenderer.DrawText(g, headerText_, HeaderFont, Rectangle.Inflate(header, -GAP, 0), ForeColor, flags);
                y = header.Bottom;
            }
            if (items_.Count == 0 && !string.IsNullOrEmpty(statusText_))
            {
                TextRenderer.DrawText(g, statusText_, Font, new Rectangle(GAP, y + GAP, width - 2 * GAP, Height), SystemColors.GrayText, TextFormatFlags.WordBreak);
            }
            using (Font valueFont = new Font(Font, FontStyle.Regular))
            using (Font linkFont = new Font(Font, FontStyle.Underline))
            {
                foreach (string group in UseGrouping ? groups_ : new List<string> { null })
                {
                    if (!string.IsNullOrEmpty(group))
                    {
                        y = PaintGroupHeader_(g, group, y, width, flags);
                        if (IsCollapsed_(group))
                        {
                            continue;
                        }
                    }
                    foreach (Item_ item in items_)
                    {
                        if (group != null && item.Group != group)
                        {
                            continue;
                        }
                        Rectangle row = new Rectangle(0, y, width, RowHeight_);
                        TextRenderer.DrawText(g, item.Name, Font, new Rectangle(GAP, y, itemNameWidth_ - GAP, row.Height), ForeColor, flags);
                        int x = itemNameWidth_;
                        if (UseImages && item.Image != null)
                        {
                            g.DrawImage(item.Image, x, y + (row.Height - item.Image.Height) / 2, item.Image.Width, item.Image.Height);
                            x += item.Image.Width + GAP;
                        }
                        Rectangle value = new Rectangle(x, y, Math.Max(0, width - x), row.Height);
                        TextRenderer.DrawText(g, item.Value, item.Link == null ? valueFont : linkFont, value, item.Link == null ? ForeColor : Color.Blue, flags);
                        if (item.Link != null)
                        {
                            hotSpots_.Add(new KeyValuePair<Rectangle, object>(value, item));
                        }
                        g.DrawLine(SystemPens.ControlLight, 0, row.Bottom - 1, width, row.Bottom - 1);
                        y = row.Bottom;
                    }
                }
            }
            AutoScrollMinSize = new Size(0, y);
        }

        private int PaintGroupHeader_(Graphics g, string group, int y, int width, TextFormatFlags flags)
        {
            Rectangle header = new Rectangle(0, y, width, RowHeight_);
            Color color;
            using (Brush back = new SolidBrush(HeaderColors != null && HeaderColors.TryGetValue(group, out color) ? color : SystemColors.ControlDark))
            {
                g.FillRectangle(back, header);
            }
            int x = GAP;
            Image image;
            if (HeaderImages != null && HeaderImages.TryGetValue(group, out image) && image != null)
            {
                g.DrawImage(image, x, y + (header.Height - image.Height) / 2, image.Width, image.Height);
                x += image.Width + GAP;
            }
            string text = (IsCollapsed_(group) ? "+ " : "- ") + group;
            TextRenderer.DrawText(g, text, HeaderFont, new Rectangle(x, y, width - x, header.Height), SystemColors.HighlightText, flags);
            hotSpots_.Add(new KeyValuePair<Rectangle, object>(header, group));
            return header.Bottom;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Point p = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
            foreach (KeyValuePair<Rectangle, object> spot in hotSpots_)
            {
                if (!spot.Key.Contains(p))
                {
                    continue;
                }
                string group = spot.Value as string;
                if (group != null)
                {
                    collapsed_[group] = !IsCollapsed_(group);
                    Invalidate();
                }
                else if (LinkClicked != null)
                {
                    LinkClicked(((Item_)spot.Value).Link);
                }
                return;
            }
        }
    }
}
