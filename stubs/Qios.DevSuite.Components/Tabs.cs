// Stand-in for Qios DevSuite (Qios.DevSuite.Components): the tab control and its pages.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Qios.DevSuite.Components
{
    /// <summary>The arguments of a change of the active page.</summary>
    public class QTabPageChangeEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QTabPageChangeEventArgs(QTabPage fromPage, QTabPage toPage)
        {
            FromPage = fromPage;
            ToPage = toPage;
        }

        /// <summary>The page that was active, or null.</summary>
        public QTabPage FromPage { get; private set; }

        /// <summary>The page now active, or null.</summary>
        public QTabPage ToPage { get; private set; }
    }

    /// <summary>Handles a change of the active page.</summary>
    public delegate void QTabPageChangeEventHandler(object sender, QTabPageChangeEventArgs e);

    /// <summary>
    /// A page of a QTabControl: a panel with a tab button.
    /// </summary>
    public class QTabPage : Panel
    {
        private int buttonOrder_ = -1;
        private bool buttonVisible_ = true;
        private Icon icon_;

        /// <summary>Raised when the page becomes the active one.</summary>
        public event EventHandler Activated;

        /// <summary>Raised before the page closes; a handler may cancel.</summary>
        public event CancelEventHandler Closing;

        /// <summary>Raised after the page closed.</summary>
        public event EventHandler Closed;

        /// <summary>Creates a page.</summary>
        public QTabPage()
        {
            Visible = false;
        }

        /// <summary>The look of the page.</summary>
        public QAppearance Appearance { get; } = new QAppearance();

        /// <summary>The colours of the page.</summary>
        public QColorScheme ColorScheme { get; } = new QColorScheme();

        /// <summary>The look of the page's tab button.</summary>
        public QTabButtonConfiguration ButtonConfiguration { get; } = new QTabButtonConfiguration();

        /// <summary>Where the tab button docks.</summary>
        public QTabButtonDockStyle ButtonDockStyle { get; set; }

        /// <summary>The key the page's layout is saved under.</summary>
        public Guid PersistGuid { get; set; }

        /// <summary>Which controls the page's font reaches.</summary>
        public QFontScope FontScope { get; set; }

        /// <summary>The font of the page and its tab button.</summary>
        public Font LocalFont
        {
            get { return Font; }
            set { Font = value; RefreshOwner_(); }
        }

        /// <summary>The position of the tab button; -1 keeps the order the pages were added in.</summary>
        public int ButtonOrder
        {
            get { return buttonOrder_; }
            set { buttonOrder_ = value; RefreshOwner_(); }
        }

        /// <summary>Whether the page has a tab button.</summary>
        public bool ButtonVisible
        {
            get { return buttonVisible_; }
            set { buttonVisible_ = value; RefreshOwner_(); }
        }

        /// <summary>The icon of the tab button.</summary>
        public Icon Icon
        {
            get { return icon_; }
            set { icon_ = value; RefreshOwner_(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            RefreshOwner_();
        }

        /// <summary>Closes the page, unless a Closing handler cancels.</summary>
        public void Close()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (Closing != null)
            {
                Closing(this, e);
            }
            if (e.Cancel)
            {
                return;
            }
            if (Parent != null)
            {
                Parent.Controls.Remove(this);
            }
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        internal void RaiseActivated()
        {
            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }

        private void RefreshOwner_()
        {
            QTabControl owner = Parent as QTabControl;
            if (owner != null)
            {
                owner.LayoutPages();
            }
        }
    }

    /// <summary>
    /// The tab button of a page.
    /// </summary>
    public class QTabButton
    {
        internal QTabButton(QTabPage page, Rectangle bounds, bool active)
        {
            Control = page;
            Bounds = bounds;
            IsActivated = active;
        }

        /// <summary>The page of the button.</summary>
        public Control Control { get; private set; }

        /// <summary>The text of the button.</summary>
        public string Text
        {
            get { return Control.Text; }
        }

        /// <summary>Whether the button's page is the active one.</summary>
        public bool IsActivated { get; internal set; }

        /// <summary>Where the button is, in the tab control's coordinates.</summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>Whether a point of the tab control is on the button.</summary>
        public bool ContainsControlPoint(Point point)
        {
            return Bounds.Contains(point);
        }
    }

    /// <summary>The area of a tab strip that holds its navigation buttons.</summary>
    public class QTabStripNavigationArea
    {
        /// <summary>Whether the close button shows.</summary>
        public bool CloseButtonVisible { get; set; }
    }

    /// <summary>
    /// The strip of tab buttons of a QTabControl.
    /// </summary>
    public class QTabStrip
    {
        internal readonly List<QTabButton> buttons_ = new List<QTabButton>();

        /// <summary>The tab buttons, in the order they show.</summary>
        public IList<QTabButton> TabButtons
        {
            get { return buttons_.AsReadOnly(); }
        }

        /// <summary>The navigation area of the strip.</summary>
        public QTabStripNavigationArea NavigationArea { get; } = new QTabStripNavigationArea();
    }

    /// <summary>
    /// A tab control: a strip of buttons at the top, one per page, and the active page below.
    /// </summary>
    public class QTabControl : Control, ISupportInitialize
    {
        private const int CloseSize_ = 14;
        private QTabPage activePage_;
        private Rectangle closeBounds_;

        /// <summary>Raised when the active page changes.</summary>
        public event QTabPageChangeEventHandler ActivePageChanged;

        /// <summary>Creates an empty tab control.</summary>
        public QTabControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw, true);
            TabStripTop = new QTabStrip();
            FocusTabButtons = true;
        }

        /// <summary>The look of the control.</summary>
        public QAppearance Appearance { get; } = new QAppearance();

        /// <summary>The colours of the control.</summary>
        public QColorScheme ColorScheme { get; } = new QColorScheme();

        /// <summary>The look of the content area.</summary>
        public QTabControlConfiguration Configuration { get; } = new QTabControlConfiguration();

        /// <summary>The look of the top strip.</summary>
        public QTabStripConfiguration TabStripTopConfiguration { get; } = new QTabStripConfiguration();

        /// <summary>The look of a left strip.</summary>
        public QTabStripConfiguration TabStripLeftConfiguration { get; } = new QTabStripConfiguration();

        /// <summary>The look of a bottom strip.</summary>
        public QTabStripConfiguration TabStripBottomConfiguration { get; } = new QTabStripConfiguration();

        /// <summary>How tool tips show.</summary>
        public QToolTipConfiguration ToolTipConfiguration { get; } = new QToolTipConfiguration();

        /// <summary>The strip of tab buttons.</summary>
        public QTabStrip TabStripTop { get; private set; }

        /// <summary>The key the control's layout is saved under.</summary>
        public Guid PersistGuid { get; set; }

        /// <summary>Whether tab buttons take the focus.</summary>
        public bool FocusTabButtons { get; set; }

        /// <summary>Which controls the font reaches.</summary>
        public QFontScope FontScope { get; set; }

        /// <summary>Where the background image is placed.</summary>
        public QImageAlign BackgroundImageAlign { get; set; }

        /// <summary>The font of the tab buttons.</summary>
        public Font LocalFont
        {
            get { return Font; }
            set { Font = value; LayoutPages(); }
        }

        /// <summary>The active page, or null.</summary>
        public QTabPage ActiveTabPage
        {
            get { return activePage_; }
            set { ActivateTabPage(value); }
        }

        /// <summary>Starts a batch of designer settings.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public void EndInit()
        {
            LayoutPages();
        }

        /// <summary>Makes a page the active one.</summary>
        public void ActivateTabPage(QTabPage page)
        {
            if (page == activePage_ || (page != null && page.Parent != this))
            {
                return;
            }
            QTabPage from = activePage_;
            activePage_ = page;
            LayoutPages();
            if (page != null)
            {
                page.RaiseActivated();
            }
            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, new QTabPageChangeEventArgs(from, page));
            }
        }

        private List<QTabPage> Pages_()
        {
            List<QTabPage> pages = new List<QTabPage>();
            foreach (Control c in Controls)
            {
                if (c is QTabPage) { pages.Add((QTabPage)c); }
            }
            List<QTabPage> ordered = new List<QTabPage>(pages);
            ordered.Sort((a, b) =>
            {
                int oa = a.ButtonOrder < 0 ? int.MaxValue : a.ButtonOrder, ob = b.ButtonOrder < 0 ? int.MaxValue : b.ButtonOrder;
                return oa != ob ? oa.CompareTo(ob) : pages.IndexOf(a).CompareTo(pages.IndexOf(b));
            });
            return ordered;
        }

        private int StripHeight_(bool hasButtons)
        {
            if (!hasButtons && !TabStripTopConfiguration.StripVisibleWithoutButtons)
            {
                return 0;
            }
            return Math.Max(TabStripTopConfiguration.StripMinimumHeight, Font.Height + 10);
        }

        /// <summary>Places the tab buttons and shows the active page under them.</summary>
        internal void LayoutPages()
        {
            List<QTabPage> pages = Pages_();
            if (activePage_ != null && activePage_.Parent != this)
            {
                activePage_ = null;
            }
            if (activePage_ == null && pages.Count > 0)
            {
                // The first page becomes active as any other: its handlers learn of it.
                ActivateTabPage(pages[0]);
            }
            TabStripTop.buttons_.Clear();
            List<QTabPage> withButtons = pages.FindAll(p => p.ButtonVisible);
            int strip = StripHeight_(withButtons.Count > 0);
            int x = 2 + (TabStripTopConfiguration.ButtonAreaMargin != null ? TabStripTopConfiguration.ButtonAreaMargin.Left : 0);
            // Measured without the control's graphics, which would create its window (and its
            // children's) while the page is still being built.
            foreach (QTabPage page in withButtons)
            {
                int w = TextRenderer.MeasureText(page.Text ?? string.Empty, Font).Width + 16 + (page.Icon != null ? 18 : 0);
                Size max = page.ButtonConfiguration.MaximumSize, min = TabStripTopConfiguration.ButtonConfiguration.MinimumSize;
                if (max.Width > 0) { w = Math.Min(w, max.Width); }
                if (min.Width > 0) { w = Math.Max(w, min.Width); }
                TabStripTop.buttons_.Add(new QTabButton(page, new Rectangle(x, 2, w, strip - 2), page == activePage_));
                x += w + Math.Max(0, TabStripTopConfiguration.ButtonSpacing);
            }
            bool closable = TabStripTopConfiguration.CloseButtonVisible || TabStripTop.NavigationArea.CloseButtonVisible;
            closeBounds_ = closable && activePage_ != null && strip > 0
                ? new Rectangle(Width - CloseSize_ - 4, (strip - CloseSize_) / 2, CloseSize_, CloseSize_) : Rectangle.Empty;
            foreach (QTabPage page in pages)
            {
                if (page == activePage_)
                {
                    page.SetBounds(1, strip + 1, Math.Max(0, Width - 2), Math.Max(0, Height - strip - 2));
                    page.Visible = true;
                }
                else
                {
                    page.Visible = false;
                }
            }
            Invalidate();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            LayoutPages();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (e.Control == activePage_)
            {
                activePage_ = null;
                List<QTabPage> pages = Pages_();
                ActivateTabPage(pages.Count > 0 ? pages[0] : null);
            }
            LayoutPages();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutPages();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutPages();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (closeBounds_.Contains(e.Location) && activePage_ != null)
            {
                activePage_.Close();
                return;
            }
            foreach (QTabButton button in TabStripTop.buttons_)
            {
                if (button.ContainsControlPoint(e.Location))
                {
                    ActivateTabPage((QTabPage)button.Control);
                    if (FocusTabButtons) { Focus(); }
                    return;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int strip = TabStripTop.buttons_.Count > 0 ? TabStripTop.buttons_[0].Bounds.Bottom : StripHeight_(false);
            using (SolidBrush back = new SolidBrush(ColorScheme.Current(ColorScheme.TabStripBackground1, SystemColors.Control)))
            {
                g.FillRectangle(back, 0, 0, Width, strip);
            }
            Color border = ColorScheme.Current(ColorScheme.TabControlBorder, SystemColors.ControlDark);
            using (Pen pen = new Pen(border))
            {
                g.DrawRectangle(pen, 0, strip, Width - 1, Math.Max(0, Height - strip - 1));
                foreach (QTabButton button in TabStripTop.buttons_)
                {
                    QTabPage page = (QTabPage)button.Control;
                    Rectangle r = button.Bounds;
                    Color fill = button.IsActivated ? ColorScheme.Current(ColorScheme.TabButtonActiveBackground1, SystemColors.Window)
                        : ColorScheme.Current(ColorScheme.TabButtonBackground1, SystemColors.ControlLight);
                    using (SolidBrush brush = new SolidBrush(fill))
                    {
                        g.FillRectangle(brush, r);
                    }
                    g.DrawLine(pen, r.Left, r.Bottom, r.Left, r.Top);
                    g.DrawLine(pen, r.Left, r.Top, r.Right, r.Top);
                    g.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom);
                    int textLeft = r.Left + 6;
                    if (page.Icon != null)
                    {
                        g.DrawIcon(page.Icon, new Rectangle(r.Left + 4, r.Top + (r.Height - 16) / 2, 16, 16));
                        textLeft += 18;
                    }
                    Font font = button.IsActivated ? new Font(page.Font, FontStyle.Bold) : page.Font;
                    TextRenderer.DrawText(g, page.Text, font, new Rectangle(textLeft, r.Top, r.Right - textLeft - 2, r.Height),
                        ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
            if (!closeBounds_.IsEmpty)
            {
                Rectangle c = Rectangle.Inflate(closeBounds_, -3, -3);
                g.DrawLine(SystemPens.ControlText, c.Left, c.Top, c.Right, c.Bottom);
                g.DrawLine(SystemPens.ControlText, c.Left, c.Bottom, c.Right, c.Top);
            }
            base.OnPaint(e);
        }
    }
}
