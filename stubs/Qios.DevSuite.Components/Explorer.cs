// Stand-in for Qios DevSuite (Qios.DevSuite.Components): the explorer bar, panels and markup label.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Qios.DevSuite.Components
{
    /// <summary>
    /// A group of an explorer bar: a title that expands to show its entries, or an entry that
    /// shows a control.
    /// </summary>
    public class QExplorerItem : QMenuItem
    {
        private bool expanded_ = true;
        private Control control_;

        /// <summary>Creates an item.</summary>
        public QExplorerItem()
        {
        }

        /// <summary>Creates an item and adds it to a container.</summary>
        public QExplorerItem(IContainer container)
            : base(container)
        {
        }

        /// <summary>Whether the group shows its entries.</summary>
        public bool Expanded
        {
            get { return expanded_; }
            set { expanded_ = value; Relayout_(); }
        }

        /// <summary>The control the entry shows, or null.</summary>
        public Control Control
        {
            get { return control_; }
            set { control_ = value; Relayout_(); }
        }

        /// <summary>Whether the control is stretched to the bar's width.</summary>
        public bool ControlStretched { get; set; }

        /// <summary>The width the item has in its bar.</summary>
        public int Width
        {
            get { QExplorerBar bar = Bar_; return bar != null ? bar.ClientSize.Width : 0; }
        }

        private QExplorerBar Bar_
        {
            get
            {
                object owner = ParentMenu;
                while (owner is QMenuItem) { owner = ((QMenuItem)owner).ParentMenu; }
                return owner as QExplorerBar;
            }
        }

        private void Relayout_()
        {
            QExplorerBar bar = Bar_;
            if (bar != null)
            {
                bar.PerformLayout();
                bar.Invalidate();
            }
        }
    }

    /// <summary>The look of the explorer bar's groups.</summary>
    public class QGroupItemConfiguration
    {
        /// <summary>Whether several groups can be expanded at once.</summary>
        public bool CanExpandMultiple { get; set; } = true;

        /// <summary>Whether group titles take the bar's width.</summary>
        public bool ItemStretched { get; set; }

        /// <summary>The space between groups.</summary>
        public int ItemSpacing { get; set; }

        /// <summary>Whether the top-left corner of a title is rounded.</summary>
        public bool ItemRoundedCornerTopLeft { get; set; }

        /// <summary>Whether the top-right corner of a title is rounded.</summary>
        public bool ItemRoundedCornerTopRight { get; set; }

        /// <summary>The look of the titles.</summary>
        public QAppearance ItemAppearance { get; } = new QAppearance();
    }

    /// <summary>The look of menus an explorer bar opens.</summary>
    public class QChildMenuConfiguration
    {
        /// <summary>Whether the icon column has a background.</summary>
        public bool IconBackgroundVisible { get; set; }

        /// <summary>Whether hot keys are underlined.</summary>
        public QHotkeyVisibilityType HotkeyVisibilityType { get; set; }
    }

    /// <summary>The look of an explorer bar.</summary>
    public class QExplorerBarConfiguration
    {
        /// <summary>The space inside the bar.</summary>
        public QPadding ExplorerBarPadding { get; set; } = new QPadding(4, 4, 4, 4);

        /// <summary>Whether the focused title is outlined.</summary>
        public bool FocusRectangleVisible { get; set; }
    }

    /// <summary>
    /// An explorer bar: a column of group titles; an expanded group shows the controls of its
    /// entries under its title.
    /// </summary>
    public class QExplorerBar : Control, IQMenuOwner
    {
        private readonly List<KeyValuePair<QExplorerItem, Rectangle>> titles_ = new List<KeyValuePair<QExplorerItem, Rectangle>>();

        /// <summary>Raised before a group expands; a handler may cancel.</summary>
        public event QMenuCancelEventHandler MenuShowing;

        /// <summary>Raised after a group expanded.</summary>
        public event QMenuEventHandler MenuShowed;

        /// <summary>Raised when an entry is chosen.</summary>
        public event QMenuEventHandler MenuItemActivated;

        /// <summary>Creates an empty explorer bar.</summary>
        public QExplorerBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw, true);
            ExplorerItems = new QMenuItemCollection(this);
        }

        /// <summary>The groups.</summary>
        public QMenuItemCollection ExplorerItems { get; private set; }

        /// <summary>The colours of the bar.</summary>
        public QColorScheme ColorScheme { get; } = new QColorScheme();

        /// <summary>The look of the bar.</summary>
        public QExplorerBarConfiguration Configuration { get; } = new QExplorerBarConfiguration();

        /// <summary>The look of the groups.</summary>
        public QGroupItemConfiguration GroupItemConfiguration { get; } = new QGroupItemConfiguration();

        /// <summary>The look of menus the bar opens.</summary>
        public QChildMenuConfiguration ChildMenuConfiguration { get; } = new QChildMenuConfiguration();

        /// <summary>The key the bar's layout is saved under.</summary>
        public Guid PersistGuid { get; set; }

        void IQMenuOwner.RaiseActivated(QMenuEventArgs e)
        {
            if (MenuItemActivated != null)
            {
                MenuItemActivated(this, e);
            }
        }

        void IQMenuOwner.ItemsChanged()
        {
            PerformLayout();
            Invalidate();
        }

        private int TitleHeight_
        {
            get { return Font.Height + 10; }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            titles_.Clear();
            QPadding pad = Configuration.ExplorerBarPadding;
            int y = pad.Top, width = Math.Max(0, ClientSize.Width - pad.Left - pad.Right);
            HashSet<Control> shown = new HashSet<Control>();
            foreach (QMenuItem item in ExplorerItems)
            {
                QExplorerItem group = item as QExplorerItem;
                if (group == null || !group.Visible)
                {
                    continue;
                }
                titles_.Add(new KeyValuePair<QExplorerItem, Rectangle>(group, new Rectangle(pad.Left, y, width, TitleHeight_)));
                y += TitleHeight_;
                if (group.Expanded)
                {
                    foreach (QMenuItem child in group.MenuItems)
                    {
                        QExplorerItem entry = child as QExplorerItem;
                        if (entry != null && entry.Visible && entry.Control != null)
                        {
                            Control c = entry.Control;
                            if (c.Parent != this) { Controls.Add(c); }
                            c.SetBounds(pad.Left, y, entry.ControlStretched ? width : Math.Min(width, c.Width), c.Height);
                            c.Visible = true;
                            shown.Add(c);
                            y += c.Height;
                        }
                    }
                }
                y += GroupItemConfiguration.ItemSpacing;
            }
            foreach (Control c in Controls)
            {
                if (!shown.Contains(c)) { c.Visible = false; }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            foreach (KeyValuePair<QExplorerItem, Rectangle> title in titles_)
            {
                if (!title.Value.Contains(e.Location))
                {
                    continue;
                }
                QExplorerItem group = title.Key;
                if (!group.Expanded)
                {
                    QMenuCancelEventArgs showing = new QMenuCancelEventArgs(group);
                    if (MenuShowing != null) { MenuShowing(this, showing); }
                    if (showing.Cancel) { return; }
                    if (!GroupItemConfiguration.CanExpandMultiple)
                    {
                        foreach (QMenuItem other in ExplorerItems)
                        {
                            if (other is QExplorerItem && other != group) { ((QExplorerItem)other).Expanded = false; }
                        }
                    }
                    group.Expanded = true;
                    if (MenuShowed != null) { MenuShowed(this, new QMenuEventArgs(group)); }
                }
                else if (GroupItemConfiguration.CanExpandMultiple)
                {
                    group.Expanded = false;
                }
                return;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color back1 = ColorScheme.Current(ColorScheme.ExplorerBarBackground1, SystemColors.Window);
            using (SolidBrush back = new SolidBrush(back1))
            {
                e.Graphics.FillRectangle(back, ClientRectangle);
            }
            Color titleBack = ColorScheme.Current(ColorScheme.ExplorerBarGroupItemBackground1, SystemColors.ControlLight);
            Color text = ColorScheme.Current(ColorScheme.ExplorerBarText, SystemColors.ControlText);
            foreach (KeyValuePair<QExplorerItem, Rectangle> title in titles_)
            {
                Rectangle r = title.Value;
                using (SolidBrush brush = new SolidBrush(titleBack))
                {
                    e.Graphics.FillRectangle(brush, r);
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(e.Graphics, title.Key.Title, new Font(Font, FontStyle.Bold), Rectangle.Inflate(r, -6, 0), text,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                int ax = r.Right - 14, ay = r.Top + r.Height / 2;
                Point[] arrow = title.Key.Expanded
                    ? new[] { new Point(ax, ay + 2), new Point(ax + 8, ay + 2), new Point(ax + 4, ay - 2) }
                    : new[] { new Point(ax, ay - 2), new Point(ax + 8, ay - 2), new Point(ax + 4, ay + 2) };
                e.Graphics.FillPolygon(SystemBrushes.ControlText, arrow);
            }
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// A container of controls that an explorer bar entry shows.
    /// </summary>
    public class QCommandControlContainer : Panel
    {
        /// <summary>The size the container asks for; setting it sizes the container.</summary>
        public new Size PreferredSize
        {
            get { return Size; }
            set { Size = value; }
        }
    }

    /// <summary>
    /// A panel filled with a gradient from BackColor to BackColor2.
    /// </summary>
    public class QPanel : Panel
    {
        private Color backColor2_ = Color.Empty;

        /// <summary>Creates a panel.</summary>
        public QPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The look of the panel.</summary>
        public QAppearance Appearance { get; } = new QAppearance();

        /// <summary>The colours of the panel.</summary>
        public QColorScheme ColorScheme { get; } = new QColorScheme();

        /// <summary>The second colour of the gradient; the scheme's or BackColor by default.</summary>
        public Color BackColor2
        {
            get { return !backColor2_.IsEmpty ? backColor2_ : ColorScheme.Current(ColorScheme.PanelBackground2, BackColor); }
            set { backColor2_ = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Color first = ColorScheme.Current(ColorScheme.PanelBackground1, BackColor);
            if (Appearance.BackgroundStyle != QColorStyle.Linear || ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                using (SolidBrush brush = new SolidBrush(first))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, first, BackColor2, Appearance.GradientAngle))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }

    /// <summary>
    /// A label whose text is markup: &lt;br/&gt; breaks a line, &lt;b&gt;...&lt;/b&gt; is bold,
    /// other tags are left out.
    /// </summary>
    public class QMarkupLabel : Control
    {
        private string markupText_ = string.Empty;

        /// <summary>Creates a label.</summary>
        public QMarkupLabel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>The markup the label shows.</summary>
        public string MarkupText
        {
            get { return markupText_; }
            set { markupText_ = value ?? string.Empty; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            string text = Regex.Replace(markupText_, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            Point p = Point.Empty;
            bool bold = false;
            foreach (string part in Regex.Split(text, "(<[^>]*>)"))
            {
                if (part.StartsWith("<"))
                {
                    string tag = part.ToLowerInvariant();
                    if (tag == "<b>") { bold = true; }
                    else if (tag == "</b>") { bold = false; }
                    continue;
                }
                Font font = bold ? new Font(Font, FontStyle.Bold) : Font;
                string[] lines = System.Net.WebUtility.HtmlDecode(part).Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0) { p = new Point(0, p.Y + font.Height); }
                    int space = TextRenderer.MeasureText(e.Graphics, "a a", font, Size.Empty, TextFormatFlags.NoPadding).Width
                        - TextRenderer.MeasureText(e.Graphics, "aa", font, Size.Empty, TextFormatFlags.NoPadding).Width;
                    foreach (string word in Regex.Split(lines[i], @"(\s+)"))
                    {
                        if (word.Length > 0 && char.IsWhiteSpace(word[0]))
                        {
                            p.X += space * word.Length;
                            continue;
                        }
                        Size size = TextRenderer.MeasureText(e.Graphics, word, font, Size.Empty, TextFormatFlags.NoPadding);
                        if (p.X > 0 && p.X + size.Width > Width)
                        {
                            p = new Point(0, p.Y + font.Height);
                        }
                        TextRenderer.DrawText(e.Graphics, word, font, p, ForeColor, TextFormatFlags.NoPadding);
                        p.X += size.Width;
                    }
                }
            }
            base.OnPaint(e);
        }
    }
}
