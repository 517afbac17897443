/*
 * Hosts IWindow contents either as tabs in a Qios tab control or as separate floating forms, each
 * identified by an integer ID that AddPage issues. Three dictionaries share the state: tab pages
 * by ID, floating forms by ID, and every known window by ID. A window stays in the window map
 * while its ID is in the page map or the form map. Undocking closes the tab and clones
 * FloatFormTemplate around the same content, and docking does the reverse. Closing raises the
 * cancellable OnWindowClosing and then OnWindowClosed, and once Load has run, minimizing or
 * restoring the parent form is mirrored onto all floating forms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Protector.Admin.UI.Worlds.Interfaces;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
    public class MultiWindowWorld : UserControl
    {
        /// <summary>
        /// Upper limit in pixels on a tab button's width, applied in _CreatePage; the button height
        /// limit is left as it was.
        /// </summary>
        private const int _MaxButtonWidth = 250;

        public event WindowClosingEventHandler OnWindowClosing;

        public delegate void WindowClosingEventHandler(object sender, WindowCancelEventArgs e);

        public event WindowClosedEventHandler OnWindowClosed;

        public delegate void WindowClosedEventHandler(object sender, WindowCancelEventArgs e);

        private delegate void EmptyDelegate();

        private Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
        private QTabControl _mainTabControl;
        private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
        private System.ComponentModel.IContainer components;
        private QTabPage qTabPage2;

        /// <summary>
        /// Template for floating forms, created lazily by FloatFormTemplate; each undock clones it
        /// instead of showing it directly.
        /// </summary>
        private FloatingForm _floatingForm;
        /// <summary>
        /// Last ID handed out; AddPage pre-increments it, so IDs start at 1 and a closed ID is not
        /// issued again.
        /// </summary>
        private int _pagesIndexer = 0;
        private Dictionary<int, QTabPage> _pagesByControlId = new Dictionary<int, QTabPage>();
        /// <summary>
        /// Holds every live window whether it is tabbed or floating; GetControl and the caption and
        /// icon accessors reject IDs missing from here.
        /// </summary>
        private Dictionary<int, IWindow> _controlsByControlId = new Dictionary<int, IWindow>();
        private Dictionary<int, FloatingForm> _floatingFormsByControlId = new Dictionary<int, FloatingForm>();
        /// <summary>
        /// Remembers whether the parent form was minimized, so the resize handler acts only on
        /// transitions into or out of the minimized state.
        /// </summary>
        private bool _isParentFormMinimized;
        private ToolTip toolTip1;
        protected QContextMenu _pageContextMenu;
        private QTabButton _tooltipBtn;
        EventHandler _dockHandler;
        EventHandler _undockHandler;
        private FloatingForm.ProcessCmdKeyHandler _cmdKeyHandler;

        /// <summary>
        /// The dock and undock delegates are built once, so AddPage subscribes every window with
        /// the same two delegate instances.
        /// </summary>
        public MultiWindowWorld()
        {
            InitializeComponent();
            _InitTabControl();
            _dockHandler = new EventHandler(this.mainPageControl_OnDock);
            _undockHandler = new EventHandler(this.mainPageControl_OnUndock);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after InitializeComponent and overrides the designer's font and tab button
        /// backgrounds with shared application values.
        /// </summary>
        private void _InitTabControl()
        {
            _mainTabControl.LocalFont = LocalizationUtils.SmallFont;
            _mainTabControl.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("WORLDS_BACKGROUND")));
            Color commonBackgroundColor = ControlUtils.CommonBackgroundColor;

            _mainTabControl.ColorScheme.TabButtonBackground1.SetColor("Default", commonBackgroundColor, false);
            _mainTabControl.ColorScheme.TabButtonBackground2.SetColor("Default", commonBackgroundColor, false);
        }
        #region [ Component Designer generated code ]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.qTabPage2 = new Qios.DevSuite.Components.QTabPage();
            this._mainTabControl = new Qios.DevSuite.Components.QTabControl();
            this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainTabControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // qTabPage2
            // 
            this.qTabPage2.Appearance.BorderWidth = 10;
            this.qTabPage2.Location = new System.Drawing.Point(0, 27);
            this.qTabPage2.Name = "qTabPage2";
            this.qTabPage2.Size = new System.Drawing.Size(270, 121);
            // 
            // _mainTabControl
            // 
            this._mainTabControl.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Transparent;
            this._mainTabControl.Appearance.BorderWidth = 0;
            this._mainTabControl.BackgroundImageAlign = Qios.DevSuite.Components.QImageAlign.TopRight;
            this._mainTabControl.ColorScheme.TabButtonActiveBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this._mainTabControl.ColorScheme.TabButtonActiveBorder.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(128)))), ((int)(((byte)(132))))), false);
            this._mainTabControl.ColorScheme.TabButtonBorder.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(128)))), ((int)(((byte)(132))))), false);
            this._mainTabControl.ColorScheme.TabButtonHotBackground1.SetColor("Default", System.Drawing.Color.White, false);
            this._mainTabControl.ColorScheme.TabButtonHotBackground2.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(236)))), ((int)(((byte)(237))))), false);
            this._mainTabControl.ColorScheme.TabButtonHotBorder.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(128)))), ((int)(((byte)(132))))), false);
            this._mainTabControl.ColorScheme.TabButtonHotText.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(115)))), ((int)(((byte)(39))))), false);
            this._mainTabControl.ColorScheme.TabControlBackground1.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226))))), false);
            this._mainTabControl.ColorScheme.TabControlBorder.SetColor("Default", System.Drawing.Color.Transparent, false);
            this._mainTabControl.ColorScheme.TabStripNavigationAreaBackground1.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226))))), false);
            this._mainTabControl.ColorScheme.TabStripNavigationAreaBackground2.SetColor("Default", System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226))))), false);
            this._mainTabControl.FocusTabButtons = false;
            this._mainTabControl.FontScope = Qios.DevSuite.Components.QFontScope.TabText;
            this._mainTabControl.LocalFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._mainTabControl.Location = new System.Drawing.Point(0, 0);
            this._mainTabControl.Name = "_mainTabControl";
            this._mainBorderLayout.SetPosition(this._mainTabControl, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this._mainBorderLayout.SetPreferredSize(this._mainTabControl, new System.Drawing.Size(184, 104));
            this._mainTabControl.Size = new System.Drawing.Size(376, 328);
            this._mainTabControl.TabIndex = 0;
            this._mainTabControl.TabStripLeftConfiguration.FontStyleHot = new Qios.DevSuite.Components.QFontStyle(true, false, false, false);
            this._mainTabControl.TabStripTopConfiguration.Appearance.BorderWidth = 0;
            this._mainTabControl.TabStripTopConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.Rectangle);
            this._mainTabControl.TabStripTopConfiguration.ButtonAreaClip = true;
            this._mainTabControl.TabStripTopConfiguration.ButtonAreaMargin = new Qios.DevSuite.Components.QMargin(10, 10, 5, 5);
            this._mainTabControl.TabStripTopConfiguration.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Transparent;
            this._mainTabControl.TabStripTopConfiguration.ButtonConfiguration.Appearance.BorderWidth = 0;
            this._mainTabControl.TabStripTopConfiguration.ButtonConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RoundedUpperCorners);
            this._mainTabControl.TabStripTopConfiguration.ButtonConfiguration.AppearanceActive.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RoundedUpperCorners);
            this._mainTabControl.TabStripTopConfiguration.ButtonConfiguration.AppearanceHot.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RoundedUpperCorners);
            this._mainTabControl.TabStripTopConfiguration.ButtonConfiguration.MinimumSize = new System.Drawing.Size(100, -1);
            this._mainTabControl.TabStripTopConfiguration.ButtonSpacing = 10;
            this._mainTabControl.TabStripTopConfiguration.CloseButtonVisible = true;
            this._mainTabControl.TabStripTopConfiguration.FontStyleHot = new Qios.DevSuite.Components.QFontStyle(true, false, false, false);
            this._mainTabControl.TabStripTopConfiguration.NavigationAreaAppearance.BorderWidth = 0;
            this._mainTabControl.TabStripTopConfiguration.NavigationAreaAppearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RoundedLowerCorners);
            this._mainTabControl.TabStripTopConfiguration.NavigationAreaMargin = new Qios.DevSuite.Components.QMargin(0, 5, 5, 8);
            this._mainTabControl.TabStripTopConfiguration.NavigationButtonHotAppearance.BorderWidth = 0;
            this._mainTabControl.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorders = false;
            this._mainTabControl.TabStripTopConfiguration.ScrollBehavior = Qios.DevSuite.Components.QTabStripScrollBehaviors.Wrap;
            this._mainTabControl.TabStripTopConfiguration.ScrollButtonsAlwaysVisible = true;
            this._mainTabControl.TabStripTopConfiguration.ScrollStep = 2;
            this._mainTabControl.TabStripTopConfiguration.StripMinimumHeight = 33;
            this._mainTabControl.TabStripTopConfiguration.StripVisibleWithoutButtons = true;
            this._mainTabControl.Text = "qTabControl1";
            this._mainTabControl.ToolTipConfiguration.BalloonWindowConfiguration.MarkupTextEnabled = false;
            this._mainTabControl.ToolTipConfiguration.Enabled = false;
            this._mainTabControl.MouseDown += new System.Windows.Forms.MouseEventHandler(_mainTabControl_MouseDown);
            this._mainTabControl.ActivePageChanged += new Qios.DevSuite.Components.QTabPageChangeEventHandler(this._ActivePageChanged);
            this._mainTabControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this._mainTabControl_MouseMove);

            // 
            // _mainBorderLayout
            // 
            this._mainBorderLayout.ContainerControl = this;
            this._mainBorderLayout.HGap = 0;
            this._mainBorderLayout.VGap = 0;
            // 
            // borderLayout1
            // 
            this.borderLayout1.ContainerControl = this.qTabPage2;
            this.borderLayout1.HGap = 0;
            this.borderLayout1.VGap = 0;
            // 
            //toolTip1
            //
            this.toolTip1.Active = false;
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // MultiWindowWorld
            // 
            this.Controls.Add(this._mainTabControl);
            this.Name = "MultiWindowWorld";
            this.Size = new System.Drawing.Size(376, 328);
            this.Load += new EventHandler(MultiWindowWorld_Load);
            ((System.ComponentModel.ISupportInitialize)(this._mainTabControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Right-clicking a tab first activates that tab, so the context menu opened next applies
        /// to the tab under the cursor; the loop stops at the first button hit.
        /// </summary>
        private void _mainTabControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                foreach (QTabButton btn in _mainTabControl.TabStripTop.TabButtons)
                {
                    if (btn.ContainsControlPoint(new Point(e.X, e.Y)))
                    {
                        if (!btn.IsActivated)
                        {
                            _mainTabControl.ActivateTabPage((QTabPage)btn.Control);
                        }
                        if (_pageContextMenu != null)
                        {
                            _pageContextMenu.ShowMenu(Control.MousePosition);
                            break;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The tooltip text is set only when the hovered tab button changes, not on every mouse
        /// move, and it is turned off once the cursor leaves all buttons. The tab control's own
        /// tooltips are disabled in InitializeComponent.
        /// </summary>
        private void _mainTabControl_MouseMove(object sender, MouseEventArgs e)
        {
            bool found = false;
            foreach (QTabButton btn in _mainTabControl.TabStripTop.TabButtons)
            {
                if (btn.ContainsControlPoint(new Point(e.X, e.Y)))
                {
                    if (_tooltipBtn == null || _tooltipBtn != btn)
                    {
                        _tooltipBtn = btn;
                        toolTip1.SetToolTip(this._mainTabControl, btn.Text);
                        toolTip1.Active = true;
                    }
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                _tooltipBtn = null;
                toolTip1.Active = false;
            }
        }

        /// <summary>
        /// When the form closes because of DockControl, the ID is already in the page map. In that
        /// case OnWindowClosing is skipped and the form entry is dropped while the window entry is
        /// kept. A form closed by the user raises OnWindowClosing, and a handler can cancel it.
        /// </summary>
        private void _FloatingForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FloatingForm ff = (FloatingForm)sender;
            bool isDocked = _pagesByControlId.ContainsKey(ff.ControlID);
            if (!isDocked)
            {
                _FireOnWindowClosing(sender, new WindowCancelEventArgs(GetControl(ff.ControlID), e));
            }
            // Equivalent to isDocked || !e.Cancel: a docking close always goes ahead with cleanup,
            // and a user close only when no handler cancelled it.
            if (isDocked || !isDocked && !e.Cancel)
            {
                if (_floatingFormsByControlId.ContainsKey(ff.ControlID))
                {
                    _floatingFormsByControlId.Remove(ff.ControlID);
                }
                if (!_pagesByControlId.ContainsKey(ff.ControlID))
                {
                    _controlsByControlId.Remove(ff.ControlID);
                }
            }
        }

        /// <summary>
        /// OnWindowClosed is raised only when the window did not move into a tab, and it carries no
        /// window.
        /// </summary>
        private void _FloatingForm_Closed(object sender, System.EventArgs e)
        {
            FloatingForm ff = (FloatingForm)sender;
            if (!_pagesByControlId.ContainsKey(ff.ControlID))
            {
                _FireOnWindowClosed(sender, new WindowCancelEventArgs(null));
            }
        }

        /// <summary>
        /// The page Tag holds the window ID. The window's own WindowClosing runs only if no
        /// OnWindowClosing handler cancelled the close.
        /// </summary>
        private void _Page_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IWindow window = GetControl((int)((QTabPage)sender).Tag);
            this._FireOnWindowClosing(sender, new WindowCancelEventArgs(window, e));
            if (!e.Cancel)
                window.WindowClosing();
        }

        /// <summary>
        /// Removes the closed page from the tab control and the page map. The window entry is kept
        /// only if the same ID still has a floating form.
        /// </summary>
        private void page_Closed(object sender, System.EventArgs e)
        {
            object tag = ((QTabPage)sender).Tag;
            int id = (int)tag;

            this._mainTabControl.Controls.Remove(this._pagesByControlId[id]);
            this._pagesByControlId.Remove(id);
            if (!_floatingFormsByControlId.ContainsKey(id))
            {
                this._controlsByControlId.Remove(id);
            }
            WindowCancelEventArgs args = new WindowCancelEventArgs(null);
            this._FireOnWindowClosed(sender, args);
        }

        /// <summary>
        /// Example: the parent goes from Normal to Minimized, so every floating form is minimized
        /// and the flag is set; later resizes while minimized do nothing until the parent is
        /// restored.
        /// </summary>
        private void _MultiWindowWorldParentForm_Resize(object sender, EventArgs e)
        {
            if (!_isParentFormMinimized && ParentForm.WindowState == FormWindowState.Minimized)
            {
                foreach (FloatingForm form in _floatingFormsByControlId.Values)
                {
                    form.WindowState = FormWindowState.Minimized;
                }
                _isParentFormMinimized = true;
            }

            if (_isParentFormMinimized && ParentForm.WindowState != FormWindowState.Minimized)
            {
                foreach (FloatingForm form in _floatingFormsByControlId.Values)
                {
                    form.WindowState = FormWindowState.Normal;
                }
                _isParentFormMinimized = false;
            }
        }

        /// <summary>
        /// ParentForm is only available once the control is hosted, so the initial state and the
        /// Resize subscription are set up here rather than in the constructor.
        /// </summary>
        private void MultiWindowWorld_Load(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                _isParentFormMinimized = (ParentForm.WindowState == FormWindowState.Minimized);
                ParentForm.Resize += new EventHandler(_MultiWindowWorldParentForm_Resize);
            }
        }

        /// <summary>
        /// Empty hook called after every active-tab change; subclasses override it to react.
        /// </summary>
        protected virtual void OnActivePageChanged_()
        {
            // dummy
        }

        /// <summary>
        /// The caller adds the ID to the form map before calling this method when undocking. Then
        /// the page's child controls are cleared before page.Close so the content is detached, and
        /// the window entry survives. Exceptions from removing or closing the page are swallowed,
        /// but the page map entry is removed either way.
        /// </summary>
        private void _ClosePage(int controlID)
        {
            QTabPage page = _pagesByControlId[controlID];
            try
            {
                _mainTabControl.Controls.Remove(page);
                if (_floatingFormsByControlId.ContainsKey(controlID))
                    page.Controls.Clear();
                page.Close();
            }
            catch { } // in case we accidently tried to close a non-closeable page
            _pagesByControlId.Remove(controlID);

            if (!_floatingFormsByControlId.ContainsKey(controlID))
            {
                _controlsByControlId.Remove(controlID);
            }
        }

        /// <summary>
        /// Takes object so it can be wrapped in the WaitCallback that Close posts with BeginInvoke.
        /// </summary>
        private void _CloseFloatingForm(object controlID)
        {
            _floatingFormsByControlId[(int)controlID].Close();
        }

        /// <summary>
        /// ButtonOrder is one past the current page count, which places the new tab after the
        /// existing ones; the content fills the page.
        /// </summary>
        private QTabPage _CreatePage(string pageCaption, IWindow mainPageControl, object tag, Icon icon)
        {
            // view tab
            QTabPage viewPage = new QTabPage();
            viewPage.ButtonOrder = _mainTabControl.Controls.Count + 1;
            viewPage.Text = pageCaption;
            viewPage.Tag = tag;
            viewPage.Icon = icon;
            viewPage.ButtonConfiguration.MaximumSize = new Size(_MaxButtonWidth, viewPage.ButtonConfiguration.MaximumSize.Height);
            viewPage.Closing += new System.ComponentModel.CancelEventHandler(_Page_Closing);
            viewPage.Closed += new EventHandler(page_Closed);
            viewPage.Controls.Add(mainPageControl.Contents);
            mainPageControl.Contents.Dock = DockStyle.Fill;
            this._mainTabControl.Controls.Add(viewPage);
            return viewPage;

        }

        private void _FireOnWindowClosing(object sender, WindowCancelEventArgs e)
        {
            if (this.OnWindowClosing != null)
            {
                this.OnWindowClosing(sender, e);
            }
        }

        private void _FireOnWindowClosed(object sender, WindowCancelEventArgs e)
        {
            if (this.OnWindowClosed != null)
                this.OnWindowClosed(sender, e);
        }



        /// <summary>
        /// Returns the live internal map of all windows, not a copy.
        /// </summary>
        public Dictionary<int, IWindow> PagesControl
        {
            get { return this._controlsByControlId; }
        }

        public FloatingForm FloatFormTemplate
        {
            get
            {
                if (_floatingForm == null)
                {
                    _floatingForm = new FloatingForm();
                    _floatingForm.Icon = ControlUtils.CompanyIcon;
                    _floatingForm.BackColor = this.BackColor;
                }

                return _floatingForm;
            }
            set
            {
                _floatingForm = value;
            }
        }


        /// <summary>
        /// Returns -1 when no tab is active. Setting the property activates the tab with that ID if
        /// there is one and brings its floating form to the front if there is one, and an unknown
        /// ID is ignored.
        /// </summary>
        public int ActivePageID
        {
            get
            {
                int pageId = -1;
                if (this._mainTabControl.ActiveTabPage != null)
                {
                    pageId = (int)this._mainTabControl.ActiveTabPage.Tag;
                }
                return pageId;
            }
            set
            {
                if (this._pagesByControlId.ContainsKey(value))
                {
                    this._mainTabControl.ActiveTabPage = this._pagesByControlId[value];
                }
                if (_floatingFormsByControlId.ContainsKey(value))
                {
                    _floatingFormsByControlId[value].BringToFront();
                }
            }
        }

        public QTabControl TabControl
        {
            get { return _mainTabControl; }
        }


        public FloatingForm.ProcessCmdKeyHandler CmdKeyHandler
        {
            set
            {
                _cmdKeyHandler = value;
            }
            get
            {
                return _cmdKeyHandler;
            }
        }


        /// <summary>
        /// When an ID has both a page and a floating form, the form's icon wins because it is
        /// checked last; the same order applies to the caption and the control.
        /// </summary>
        public Icon GetPageIcon(int controlID)
        {
            if (!_controlsByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            Icon result = null;
            if (_pagesByControlId.ContainsKey(controlID))
            {
                result = _pagesByControlId[controlID].Icon;
            }
            if (_floatingFormsByControlId.ContainsKey(controlID))
            {
                result = _floatingFormsByControlId[controlID].Icon;
            }
            return result;
        }

        public string GetPageCaption(int controlID)
        {
            if (!_controlsByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            string result = null;
            if (_pagesByControlId.ContainsKey(controlID))
            {
                result = _pagesByControlId[controlID].Text;
            }
            if (_floatingFormsByControlId.ContainsKey(controlID))
            {
                result = _floatingFormsByControlId[controlID].Text;
            }
            return result;
        }

        public void SetPageCaption(int controlID, string caption)
        {
            if (!_controlsByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            if (_pagesByControlId.ContainsKey(controlID))
            {
                _pagesByControlId[controlID].Text = caption;
            }
            if (_floatingFormsByControlId.ContainsKey(controlID))
            {
                _floatingFormsByControlId[controlID].Text = caption;
            }
        }

        /// <summary>
        /// A tabbed window is read from the page's first child control. The result is null if that
        /// child is not an IWindow, and UnDockControl treats such a window as not dockable.
        /// </summary>
        public IWindow GetControl(int controlID)
        {
            if (!_controlsByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            IWindow result = null;
            if (_pagesByControlId.ContainsKey(controlID))
            {
                result = _pagesByControlId[controlID].Controls[0] as IWindow;
            }
            if (_floatingFormsByControlId.ContainsKey(controlID))
            {
                result = _floatingFormsByControlId[controlID].Window;
            }
            return result;
        }


        /// <summary>
        /// Example: on a fresh instance, two calls return 1 and then 2. The same ID is used as the
        /// page Tag, as the key in both maps and as the window's ID, and the window's dock and
        /// undock requests are routed back to this control.
        /// </summary>
        public int AddPage(string pageCaption, IWindow mainPageControl, Icon icon)
        {
            QTabPage tabPage = _CreatePage(pageCaption, mainPageControl, ++_pagesIndexer, icon);
            _pagesByControlId.Add(_pagesIndexer, tabPage);
            _controlsByControlId.Add(_pagesIndexer, mainPageControl);
            mainPageControl.ID = _pagesIndexer;
            mainPageControl.OnDock += this._dockHandler;
            mainPageControl.OnUndock += this._undockHandler;
            return _pagesIndexer;
        }

        /// <summary>
        /// Pages are removed by clearing the tab control. Window entries are dropped only for IDs
        /// that have no floating form, so floating windows stay known.
        /// </summary>
        public void CloseAllPages()
        {
            _mainTabControl.Controls.Clear();
            foreach (int id in _pagesByControlId.Keys)
            {
                if (!_floatingFormsByControlId.ContainsKey(id))
                {
                    _controlsByControlId.Remove(id);
                }
            }
            _pagesByControlId.Clear();
        }

        /// <summary>
        /// The new page goes into the page map before the form closes, so _FloatingForm_Closing
        /// sees the window as docked, skips OnWindowClosing and keeps the window entry. The form's
        /// key handler is detached first, and the new tab is activated afterwards.
        /// </summary>
        public void DockControl(int controlID)
        {
            if (!_floatingFormsByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            FloatingForm ff = _floatingFormsByControlId[controlID];
            IWindow window = ff.Window;
            window.SetUndocked();
            _pagesByControlId[controlID] = _CreatePage(ff.Caption, window, controlID, ff.PageIcon);
            ff.CmdKeyHandler = null;
            ff.Close();
            ActivePageID = controlID;
        }

        /// <summary>
        /// Caption, icon and window are read while the page still exists. The floating form gets
        /// its own Icon instance built from the page icon.
        /// </summary>
        public void UnDockControl(int controlID)
        {
            if (!_pagesByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            string text = GetPageCaption(controlID);
            Icon icon = GetPageIcon(controlID);
            Icon copyIcon = new Icon(icon, icon.Size);
            IWindow control = GetControl(controlID);
            if (control == null)
                throw new ArgumentException(string.Format("Control with ID {0} is not dockable",controlID));
            control.SetUndocked();
            FloatingForm floatform = null;
            // A null placeholder is added to the form map before _ClosePage so that method clears
            // the page's children rather than letting them close with it, and keeps the window
            // entry; the real form replaces the placeholder right after.
            _floatingFormsByControlId.Add(controlID, floatform);
            _ClosePage(controlID);
            floatform = FloatFormTemplate.Clone(text, control, controlID, copyIcon);
            _floatingFormsByControlId[controlID] = floatform;
            floatform.Closing += new System.ComponentModel.CancelEventHandler(_FloatingForm_Closing);
            floatform.Closed += new EventHandler(_FloatingForm_Closed);
            floatform.CmdKeyHandler = this.CmdKeyHandler;
            floatform.StartPosition = FormStartPosition.CenterScreen;
            // Showing the form is marshalled onto the UI thread when the caller is on another
            // thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new EmptyDelegate(floatform.Show));
            }
            else
            {
                floatform.Show();
            }
        }

        /// <summary>
        /// Tabs are closed at once through _ClosePage, while a floating form is closed later
        /// through BeginInvoke, so its Closing and Closed handlers run after this method returns.
        /// </summary>
        public void Close(int controlID)
        {
            if (!_controlsByControlId.ContainsKey(controlID))
            {
                throw new ArgumentException("Unknwon control ID", "controlID");
            }
            if (_pagesByControlId.ContainsKey(controlID))
            {
                _ClosePage(controlID);
            }
            if (_floatingFormsByControlId.ContainsKey(controlID))
            {
                this.BeginInvoke(new System.Threading.WaitCallback(this._CloseFloatingForm), controlID);
            }
        }

        /// <summary>
        /// Clears Active on the content of the tab being left and sets it on the new tab's content,
        /// then calls the overridable hook.
        /// </summary>
        private void _ActivePageChanged(object sender, QTabPageChangeEventArgs e)
        {
            if (e.FromPage != null)
                ((IWindow)e.FromPage.Controls[0]).Active = false;

            if (e.ToPage != null)
                ((IWindow)e.ToPage.Controls[0]).Active = true;
            OnActivePageChanged_();
        }

        // handler called when dock asked from mainPageControl
        void mainPageControl_OnDock(object sender, EventArgs e)
        {
            // Requests from a sender that is not an IWindow are ignored; DockControl throws if the
            // window's ID has no floating form.
            IWindow window = sender as IWindow;
            if (window == null)
                return;
            int id = window.ID;
            DockControl(id);
            window.SetDocked();
        }

        // handler called when undock asked from mainPageControl
        void mainPageControl_OnUndock(object sender, EventArgs e)
        {
            // The ID undocked is taken from the currently active tab through ActivePageID, not
            // from the sender's ID.
            IWindow window = sender as IWindow;
            if (window == null)
                return;
            int id = ActivePageID;
            UnDockControl(id);
            window.SetUndocked();
        }
    }
}
