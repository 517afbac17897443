/*
 * A row of clickable, numbered page labels that shows at most five pages at a time, together with
 * the PageInfo wrapper behind each label. PageNavigatorControl keeps its pages in a SortedList
 * keyed by id and records the selection as an index into that sorted order, so ids and list
 * indexes need not match. RemovePage, AddPage, Clear and SetCurrentPage re-run themselves on the
 * UI thread and suspend layout while they change the list. Adding a new page, removing a page and
 * clearing all resize the control to its minimum size. Clicking a label finds its PageInfo through
 * the label's Tag and selects it, which raises OnCurrentPageChanged.
 */
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	public class PageNavigatorControl : UserControl, IProvideLayoutInformation
	{		
		#region Constructor, Destructor, Overrides and Initialization

		public PageNavigatorControl()
		{
			InitializeComponent();
			Init();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The getter reads the selected page by its sorted index; with no selection the index is
		/// -1, and SortedList.GetByIndex then throws. The setter selects the page and raises
		/// OnCurrentPageChanged.
		/// </summary>
		public PageInfo CurrentPage
		{
			get
			{
				return (PageInfo)_pages.GetByIndex(_currentPageIndex);
			}
			set
			{
				SetCurrentPage(value, true);
			}
		}
		public int CurrentPageId
		{
			get {return ((PageInfo)_pages.GetByIndex(_currentPageIndex)).Id;}
			set {SetCurrentPageId(value, true);}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable( true )]
		public Size MinimumSize
		{
			get
			{
				int minWidth = gridBagLayoutMain.MinimumLayoutSize().Width + gridBagLayoutMain.HorzFarMargin + gridBagLayoutMain.HorzNearMargin;
				int minHeight = gridBagLayoutMain.MinimumLayoutSize().Height + gridBagLayoutMain.TopMargin + gridBagLayoutMain.BottomMargin;

				// The floor leaves room for five default-size labels even when few pages are laid
				// out; for a default label width of 20 the width is at least 5 * 20 + 12 = 112.
				minWidth = Math.Max(minWidth, MaxVisiblePages * PageInfo.GetDefaultSize(Font).Width + 12);
				minHeight = Math.Max(minHeight, PageInfo.GetDefaultSize(Font).Height + gridBagLayoutMain.TopMargin + gridBagLayoutMain.BottomMargin);

				return new Size(minWidth, minHeight);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable( true )]
		public Size PreferredSize
		{
			get
			{
				int preferredWidth = gridBagLayoutMain.PreferredLayoutSize().Width + gridBagLayoutMain.HorzFarMargin + gridBagLayoutMain.HorzNearMargin;
				int preferredHeight = gridBagLayoutMain.PreferredLayoutSize().Height + gridBagLayoutMain.TopMargin + gridBagLayoutMain.BottomMargin;

				// Same floor as in MinimumSize, applied to the preferred layout size.
				preferredWidth = Math.Max(preferredWidth, MaxVisiblePages * PageInfo.GetDefaultSize(Font).Width + 12);
				preferredHeight = Math.Max(preferredHeight, PageInfo.GetDefaultSize(Font).Height + gridBagLayoutMain.TopMargin + gridBagLayoutMain.BottomMargin);

				return new Size(preferredWidth, preferredHeight);
			}
		}
		public int Count
		{
			get {return _pages.Count;}
		}

		#endregion

		#region Events

		public event System.EventHandler OnCurrentPageChanged;

		#endregion

		#region Public Methods

		/// <summary>
		/// Keeps at least five entries. With more than five pages, the label is removed from the
		/// control and from the list, and the current index moves down when the removed entry
		/// sorted before it, so the index still names the same page. With five or fewer pages, the
		/// page is only disabled and stays as a slot. An unknown id is ignored.
		/// </summary>
		public void RemovePage(int id)
		{
			// Re-runs this method on the UI thread and returns, so the list and the child controls
			// are only changed on that thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new RemovePageDelegate(RemovePage), new object[] {id});
				return;
			}

			if (!_pages.ContainsKey(id))
				return;

			this.SuspendLayout();

			PageInfo page = (PageInfo)_pages[id];
			if (_pages.Count > MaxVisiblePages)
			{
				this.Controls.Remove(page.Control);
				int removedIndex = _pages.IndexOfKey(id);
				_pages.Remove(id);
				if (removedIndex < _currentPageIndex)
					--_currentPageIndex;
				page.Visible = false;
			}
			else
			{
				page.Enabled = false;
			}

			Size = MinimumSize;

			this.ResumeLayout(true);
		}
			
		public void AddPage(int id, bool enabled)
		{
			AddPage(id, enabled, null);
		}
		/// <summary>
		/// Adds a label for id that reads id + 1, so id 0 shows "1". An existing id is updated in
		/// place with the new text, tag and enabled state, and layout is left alone. A new page is
		/// visible only while there are at most five pages; later pages stay hidden until
		/// SetCurrentPage moves the window onto them.
		/// </summary>
		public void AddPage(int id, bool enabled, object tag)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new AddPageDelegate(AddPage), new object[] {id, enabled, tag});
				return;
			}

			if (_pages.ContainsKey(id))
			{
				PageInfo pageAlreadyExists = (PageInfo)_pages[id];

				pageAlreadyExists.Name = (id + 1).ToString();
				pageAlreadyExists.Tag = tag;
				pageAlreadyExists.Enabled = enabled;

				return;
			}

			this.SuspendLayout();

			PageInfo page = new PageInfo(id, (id + 1).ToString(), tag);
			page.NormalBackColor = BackColor;
			page.SelectedBackColor = BackColor;
			page.NormalForeColor = Color.Black;
			// Both back colours follow the navigator, so a selected label differs only by this
			// fixed text colour and its border.
			page.SelectedForeColor = Color.FromArgb(241, 115, 39);
			page.Enabled = enabled;
			
			_pages.Add(id, page);
			if (_pages.Count <= MaxVisiblePages)
				page.Visible = true;

			Controls.Add(page.Control);
			// Control_Click depends on the label's Tag holding this PageInfo, which the PageInfo
			// constructor sets.
			page.Control.Click +=new EventHandler(Control_Click);

			// The grid column is the page id, not its sorted index, so labels are placed in id
			// order.
			gridBagLayoutMain.SetConstraints(page.Control, new GridBagConstraints(
				page.Id, 0, 1, 1, 0.0, 0.0, AnchorTypes.Center, FillType.None,
				new Insets(0, 0, 2, 0), 0, 0, false));
			// Fixes the layout cell at the label's measured size, so the layout neither stretches
			// nor shrinks it.
			gridBagLayoutMain.SetMinimumSize(page.Control, page.Control.Size);
			gridBagLayoutMain.SetPreferredSize(page.Control, page.Control.Size);

			Size = MinimumSize;

			this.ResumeLayout(true);
		}

		/// <summary>
		/// Removes every label and drops the selection, then adds five disabled placeholder pages
		/// with ids 0 to 4, so five slots remain after clearing.
		/// </summary>
		public void Clear()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ClearDelegate(Clear), new object[] {});
				return;
			}

			this.SuspendLayout();

			foreach (PageInfo page in _pages.Values)
			{
				Controls.Remove(page.Control);
			}

			_pages.Clear();
			_currentPageIndex = -1;

			Size = MinimumSize;

			this.ResumeLayout(true);

			for (int i=0; i < MaxVisiblePages;++i)
			{
				AddPage(i, false);
			}
		}

		/// <summary>
		/// An id that is not in the list is ignored, while SetCurrentPage throws for a page it
		/// cannot find.
		/// </summary>
		public void SetCurrentPageId(int id, bool fireEvent)
		{
			if (!_pages.ContainsKey(id))
				return;

			SetCurrentPage((PageInfo)_pages[id], fireEvent);
		}
		public void SetCurrentPage(PageInfo page, bool fireEvent)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetCurrentPageDelegate(SetCurrentPage), new object[] {page, fireEvent});
				return;
			}

			// IndexOfValue compares with Equals, which PageInfo does not override, so the page
			// must be the same instance that AddPage stored.
			int pageIndex = _pages.IndexOfValue(page);
			if (pageIndex == -1)
				throw new InvalidOperationException("Page doesn't exist in collection.");

			this.SuspendLayout();

			// Unselects the old page only when the stored index still falls inside the list.
			if (_currentPageIndex != -1 && _currentPageIndex < _pages.Count)
				((PageInfo)_pages.GetByIndex(_currentPageIndex)).Selected = false;

			page.Selected = true;
			_currentPageIndex = pageIndex;

			// Handle a page which isn't visible
			if (!page.Visible)
			{
				// Hide all pages
				foreach (PageInfo p in _pages.Values)
					p.Visible = false;

				// Calculate the first page which should be visible
				int firstPageToShow = 0;
				// The window starts two entries before the selected one. It is then clamped so
				// that five pages fit before the end and the start is not negative. With 12 pages
				// and index 10, the start goes 8, then 12 - 5 = 7, which shows indexes 7 to 11;
				// with index 1 it goes -1, then 0. The window moves only when the selected page
				// was hidden, so selecting a visible page keeps the current view.
				if (_pages.Count <= MaxVisiblePages)
				{
					firstPageToShow = 0;
				}
				else
				{
					firstPageToShow = _currentPageIndex - 2;
					if (firstPageToShow + MaxVisiblePages > _pages.Count)
						firstPageToShow = _pages.Count - MaxVisiblePages;
					if (firstPageToShow < 0)
						firstPageToShow = 0;
				}

				// Show the pages
				for (int i=0; i < MaxVisiblePages && firstPageToShow < _pages.Count; ++i)
				{
					PageInfo p = (PageInfo)_pages.GetByIndex(firstPageToShow++);
					p.Visible = true;
				}
			}

			this.ResumeLayout(true);

			// Raised after layout resumes, so handlers see the final set of visible pages.
			if (fireEvent)
				FireOnCurrentPageChanged();
		}

		#endregion

		#region Overrides Methods

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}
		/// <summary>
		/// Keeps every label's normal and selected back colours equal to the navigator's back
		/// colour.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);

			foreach (PageInfo page in _pages.Values)
			{
				page.NormalBackColor = BackColor;
				page.SelectedBackColor = BackColor;
			}
		}
		/// <summary>
		/// Acts only when the control is enabled again. Each page re-reads its label's Enabled,
		/// which WinForms reports as false while a parent is disabled, and reapplies its font and
		/// colours.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			if (!Enabled)
				return;

			foreach (PageInfo page in _pages.Values)
			{
				page.Refresh();
			}
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayoutMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).BeginInit();
			this.gridBagLayoutMain.ContainerControl = this;
			this.Name = "PageNavigatorControl";
			this.Size = new System.Drawing.Size(48, 48);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).EndInit();

		}

		/// <summary>
		/// Turns on double-buffered user painting to cut flicker, sets margins of 2 on the near,
		/// top and bottom sides and none on the far side, and starts with an empty list and no
		/// selection (-1).
		/// </summary>
		private void Init()
		{
			SetStyle(ControlStyles.UserPaint |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);
			UpdateStyles();

			// Setup margins
			gridBagLayoutMain.HorzNearMargin = _Padding;
			gridBagLayoutMain.TopMargin = _Padding;
			gridBagLayoutMain.BottomMargin = _Padding;
			gridBagLayoutMain.HorzFarMargin = 0;

			_pages = new SortedList();
			_currentPageIndex = -1;
		}

		private void Control_Click(object sender, EventArgs e)
		{
			// Clicking the page that is already selected does nothing, so the event fires only
			// when the selection actually changes.
			PageInfo page = (PageInfo)((Control)sender).Tag;
			if (!page.Selected)
				CurrentPage = page;
		}

		private void FireOnCurrentPageChanged()
		{
			if (OnCurrentPageChanged != null)
				OnCurrentPageChanged(this, null);
		}

		#endregion

		#region Delegates

		/// <summary>
		/// Signatures used to pass the public mutators to Invoke on the UI thread.
		/// </summary>
		private delegate void RemovePageDelegate(int id);
		private delegate void AddPageDelegate(int id, bool enabled, object tag);
		private delegate void ClearDelegate();
		private delegate void SetCurrentPageDelegate(PageInfo page, bool fireEvent);

		#endregion

		#region Private Datamembers

		/// <summary>
		/// The size of the visible window, the number of placeholder slots Clear creates, and the
		/// count RemovePage keeps as disabled slots.
		/// </summary>
		private const int MaxVisiblePages = 5;
		private const int _Padding = 2;

		/// <summary>
		/// Keyed by page id with PageInfo values; indexes follow ascending id order.
		/// </summary>
		private System.Collections.SortedList _pages;
		/// <summary>
		/// Sorted index of the selected page, or -1 when no page is selected.
		/// </summary>
		private int _currentPageIndex;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain;
		private System.ComponentModel.IContainer components;

		#endregion
	}

	/// <summary>
	/// Wraps one page label with its id, display text, tag, selection state and colours, and
	/// restyles the label whenever one of these changes.
	/// </summary>
	public class PageInfo
	{
		#region Constructor, Destructor and Overrides

		public PageInfo(int id) : this(id, "", null) { }
		public PageInfo(int id, string name) : this(id, name, null) { }
		/// <summary>
		/// A null name throws ArgumentNullException. The text and font are set before the change
		/// handlers are attached, so SetAdjustedSize is called once directly; after that, any
		/// change to the text or font resizes the label.
		/// </summary>
		public PageInfo(int id, string name, object tag)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			_fontNormal = new Font("Verdana", 8, FontStyle.Bold);
			_fontDisabled = new Font("Verdana", 8, FontStyle.Regular);

			_control = new LayoutLabel();
			_control.Tag = this;
			_control.AutoSize = false;
			_control.TextAlign = ContentAlignment.MiddleCenter;
			_control.Font = _fontNormal;
			_control.Cursor = Cursors.Hand;
			_control.Name = string.Format("{0}_{1}_{2}", typeof(PageInfo).Name, name, id.ToString());

			_id = id;
			Name = name;
			Tag = tag;
			Visible = false;
			Selected = false;

			SetAdjustedSize();

			_control.FontChanged +=new EventHandler(_control_FontChanged);
			_control.TextChanged +=new EventHandler(_control_TextChanged);
		}

		#endregion

		#region Properties

		public int Id
		{
			get {return _id;}
		}
		public string Name
		{
			get {return _control.Text;}
			set {_control.Text = value;}
		}
		public object Tag
		{
			get {return _tag;}
			set {_tag = value;}
		}
		public bool Visible
		{
			get {return _control.Visible;}
			set {_control.Visible = value;}
		}
		public Control Control
		{
			get {return _control;}
		}
		public bool Selected
		{
			get {return _selected;}
			set
			{
				_selected = value;
				UpdateControl();
			}
		}
		public Color NormalForeColor
		{
			get {return _normalForeColor;}
			set
			{
				_normalForeColor = value;
				UpdateControl();
			}
		}
		public Color NormalBackColor
		{
			get {return _normalBackColor;}
			set
			{
				_normalBackColor = value;
				UpdateControl();
			}
		}
		public Color SelectedForeColor
		{
			get {return _selectedForeColor;}
			set
			{
				_selectedForeColor = value;
				UpdateControl();
			}
		}
		public Color SelectedBackColor
		{
			get {return _selectedBackColor;}
			set
			{
				_selectedBackColor = value;
				UpdateControl();
			}
		}
		public bool Enabled
		{
			get {return _control.Enabled;}
			set
			{
				_control.Enabled = value;
				UpdateControl();
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Measures TextMask in the given font on a screen graphics context and adds 5 to both
		/// width and height; the navigator uses the result as its size floor for each label.
		/// </summary>
		public static Size GetDefaultSize(Font font)
		{
			using (Graphics gr = Graphics.FromHwnd(IntPtr.Zero))
			{
				RectangleF stringBounds = ControlUtils.MeasureDisplayStringWidth(gr, TextMask, font);
				return new Size((int) stringBounds.Width + _Padding, 
					(int) stringBounds.Height + _Padding);
			}
		}

		public void Refresh()
		{
			UpdateControl();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Sizes the label to the larger of TextMask and its own text in each direction, plus 5. A
		/// name "7" gets the width of "00" and a name "123" gets its own width, so one- and
		/// two-digit labels match.
		/// </summary>
		private void SetAdjustedSize()
		{
			// Reading Handle creates the label's window handle if it does not exist yet.
			using (Graphics gr = Graphics.FromHwnd(_control.Handle))
			{
				RectangleF minimalStringBounds = ControlUtils.MeasureDisplayStringWidth(gr, TextMask, _control.Font);
				RectangleF nameStringBounds = ControlUtils.MeasureDisplayStringWidth(gr, Name, _control.Font);
				int width = (int) Math.Max(minimalStringBounds.Width, nameStringBounds.Width) + _Padding;
				int height = (int) Math.Max(minimalStringBounds.Height, nameStringBounds.Height) + _Padding;
				_control.Size = new Size(width, height);
			}
		}
		private void _control_FontChanged(object sender, EventArgs e)
		{
			SetAdjustedSize();
		}
		private void _control_TextChanged(object sender, EventArgs e)
		{
			SetAdjustedSize();
		}
		/// <summary>
		/// A selected page gets a single border and the selected colours; any other page gets no
		/// border and the normal colours. An enabled label uses the bold font and a disabled one
		/// the regular font; a font change raises FontChanged and so resizes the label.
		/// </summary>
		private void UpdateControl()
		{
			if (_selected)
			{
				_control.BorderStyle = BorderStyle.FixedSingle;
				_control.ForeColor = _selectedForeColor;
				_control.BackColor = _selectedBackColor;
			}
			else
			{
				_control.BorderStyle = BorderStyle.None;
				_control.ForeColor = _normalForeColor;
				_control.BackColor = _normalBackColor;
			}

			_control.Font = Enabled ? _fontNormal : _fontDisabled;
		}

		#endregion

		#region Private Datamembers

		/// <summary>
		/// The minimum text that every label is sized to fit, also used by GetDefaultSize.
		/// </summary>
		public const string TextMask = "00";
		/// <summary>
		/// Added to the measured width and height; this is separate from the navigator's own
		/// padding of 2.
		/// </summary>
		private const int _Padding = 5;

		private int _id;
		private object _tag;
		private LayoutLabel _control;
		private bool _selected;
		private Font _fontNormal;
		private Font _fontDisabled;
		/// <summary>
		/// These system colours apply until the navigator sets its own colours in AddPage.
		/// </summary>
		private System.Drawing.Color _normalForeColor = System.Drawing.SystemColors.ControlText;
		private System.Drawing.Color _normalBackColor = System.Drawing.SystemColors.Control;
		private System.Drawing.Color _selectedForeColor = System.Drawing.SystemColors.HighlightText;
		private System.Drawing.Color _selectedBackColor = System.Drawing.SystemColors.Highlight;

		#endregion
	}
}
