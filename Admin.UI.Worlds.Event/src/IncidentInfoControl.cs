/*
 * Shows one event's attributes in two read-only grids with two columns each, as name and value
 * pairs, inside a tab control that also holds a data view tab and an incident management tab. The
 * constructor builds the grids, fonts, text and context menu. Init must run next to supply the
 * data source configuration, mappings and tracer, and then each SetEvent call clears both grids
 * and refills them from the event's mapped attributes. The up, down and full view buttons only
 * re-raise events to the host. Ctrl+C or the shared context menu copies the selected row's value
 * to the clipboard, and tmpGrid_ carries the target grid from MenuShowing to MenuItemActivated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using static Caltavex.Common.Queries.DataSource;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.UI;

using UserEventsProperties = Caltavex.Common.Events.ClientEventsProperties;
using ScopeTypes = Caltavex.Common.Events.Event.Scopes;


namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	public class IncidentInfoControl : UserControl
	{
		/// <summary>
		/// Annotation label checked in SetEvent: a mapped column carrying it goes to the general
		/// grid instead of the component grid.
		/// </summary>
		private const string GENERIC_INFO_LABEL = "IncidentInfoControl_GeneralInfo";
		/// <summary>
		/// Annotation label that keeps a column out of both grids, checked before the general
		/// label.
		/// </summary>
		private const string HIDDEN_LABEL = "IncidentInfoControl_Hidden";
		/// <summary>
		/// Annotation label that makes GetRowValue_ show the raw number as a formatted storage
		/// size.
		/// </summary>
		private const string FILE_SIZE_LABEL = "FileSize_Format";
    /// <summary>
    /// Column name whose value is reduced to its last path segment in GetRowValue_.
    /// </summary>
    public const string DATA_FIELD_APPLICATION_NAME = "ApplicationName";
		private const int THRESHOLD = 5;
		/// <summary>
		/// Event currently shown; null until the first SetEvent. Channel, the value formatting and
		/// the copy device button all read it.
		/// </summary>
		private Event ev_ = null;
		/// <summary>
		/// Created in Localize_ from the current culture; used for row names and for enum and size
		/// values.
		/// </summary>
		private EventLocalizer evLocalizer_;
		/// <summary>
		/// Built in Init from dataSourceConfig_; stays null until then, so SetEvent cannot run
		/// before Init.
		/// </summary>
		private EventMappings evMappings_;
		private DataSourceConfig dataSourceConfig_;
		/// <summary>
		/// Opened in Localize_ and released in Dispose; every text and tooltip lookup goes through
		/// it.
		/// </summary>
		private System.Resources.ResourceManager resourceManager_ = null;
		/// <summary>
		/// The button handlers raise these with this control as sender, not the button.
		/// </summary>
		public event EventHandler UpClicked;
		public event EventHandler DownClicked;
		public event EventHandler FullViewClicked;
		/// <summary>
		/// Owned by this control: replaced and disposed in SetHeaderLabelsFont_, and disposed again
		/// in Dispose.
		/// </summary>
		private Font boldFont_ = null;
		/// <summary>
		/// Only stores the flag; the host reacts to FullViewClicked and sets IsFullView to update
		/// the button text.
		/// </summary>
		private bool isFullView_ = false;
		readonly QMenuItem copyGridMenu_ = new QMenuItem();
		/// <summary>
		/// A single menu instance listens on both grids, so handlers must find out which grid
		/// opened it.
		/// </summary>
		readonly QContextMenuWrapper gridQContextMenu_ = new QContextMenuWrapper();
		/// <summary>
		/// Grid under the mouse when the menu last opened, or null when it opened over neither
		/// grid.
		/// </summary>
		GridControl tmpGrid_;
		/// <summary>
		/// False until Init; while false, file name and destination file name columns are not
		/// shown.
		/// </summary>
		bool showUserComputerInfo_;
		/// <summary>
		/// Set in Init; the copy device handler writes failures to it.
		/// </summary>
		Tracer tracer_;

		#region UI Definition

		/// <summary>
		/// Column keys used both to create the grid columns and to address cells, so both must stay
		/// equal.
		/// </summary>
		private abstract class Columns
		{
			public const string COL_ATTR_NAME = "AttributeName"; 
			public const string COL_ATTR_VALUE = "AttributeValue"; 
		}

		/// <summary>
		/// Resource keys looked up through resourceManager_.
		/// </summary>
		private static class Strings
		{
			public const string RESOURCE_NAME				= "Admin.UI.Worlds.Event.Strings";
			public const string DATA_VIEW_TAB_TITLE			= "IncidentInfoControl_DataViewTabTitle";
			public const string INCIDENT_MGMT_TAB_TITLE		= "IncidentInfoControl_IncidentMgmtTabTitle";
			public const string LOG_DETAILS_TAB_TITLE		= "IncidentInfoControl_LogDetailsTabTitle";
			public const string GENERAL_INFO_LABEL			= "IncidentInfoControl_LblGeneralInfoText";
			public const string COMPONENT_INFO_LABEL		= "IncidentInfoControl_LblSpecificInfoText";
			public const string FLAG_LABEL					= "IncidentInfoControl_LblFlagText";
			public const string ASSIGN_TO_LABEL				= "IncidentInfoControl_LblAssignToText";
			public const string ADMIN_COMMENTS_LABEL		= "IncidentInfoControl_LblAdminCommentsText";
			public const string FULL_VIEW_BUTTON_TEXT		= "IncidentInfoControl_BtnFullViewText";
			public const string INTEGRATED_VIEW_BUTTON_TEXT	= "IncidentInfoControl_BtnIntegratedViewText";
			public const string BUTTON_UP_TOOLTIP			= "IncidentInfoControl_btnUp_Tooltip";
			public const string BUTTON_DOWN_TOOLTIP			= "IncidentInfoControl_btnDown_Tooltip";
			public const string COPY_BUTTON_TOOLTIP			= "IncidentInfoControl_btnCopy_Tooltip";
			public const string COPY_GRID_MENU				= "CopyGridMenu";
			public const string COULDNT_COPY_DEVICE_INFO	= "IncidentInfoControl_btnCopy_CouldntCopyDeviceInfo";
			public const string TITLE_COULDNT_COPY_DEVICE_INFO = "IncidentInfoControl_btnCopy_TitleCouldntCopyDeviceInfo";
		}
		#endregion


		public IncidentInfoControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The grid columns must exist before AddToGrid_ writes cells by column name.
			InitializeGrids_();
			// Runs after InitializeComponent so the header labels exist and the bold font derives
			// from the control's designed Font.
			SetHeaderLabelsFont_();
			// Localize_ opens resourceManager_, so it has to run before the menu title below is
			// read from it.
			Localize_();
			btnDown_.Click += btnDown_Click_;
			btnUp_.Click += btnUp_Click_;
			btnFullView_.Click += btnFullView_Click_;
			btnCopyDeviceInfo_.Click += new EventHandler(btnCopyDeviceInfo_Click_);
			// Stays disabled until SetEvent finds the button visible and the event copyable.
			btnCopyDeviceInfo_.Enabled = false;
			copyGridMenu_.Title = LocalizationUtils.GetString( resourceManager_, Strings.COPY_GRID_MENU );
			gridQContextMenu_.MenuItemActivated += new QMenuEventHandler(gridQContextMenu_MenuItemActivated_);
			gridQContextMenu_.MenuShowing += new QMenuCancelEventHandler(gridQContextMenu_MenuShowing_);
			// Both grids share one menu and one copy item.
			gridQContextMenu_.AddListener(gridGeneralInfo_);
			gridQContextMenu_.AddListener(gridComponentInfo_);
			gridQContextMenu_.MenuItems.Add(copyGridMenu_);
		}

		/// <summary>
		/// Clears only the data view; the attribute grids keep their rows until the next SetEvent.
		/// </summary>
		public void CleanEventsData()
		{
			// Leaves ev_ and both grids untouched.
			if (dataView_ != null) 
			{
				dataView_.CleanData();
			}
		}

		/// <summary>
		/// Pass-throughs to button state; the host decides visibility and whether stepping up or
		/// down is possible.
		/// </summary>
		public bool ShowFullView
		{
			get{ return btnFullView_.Visible; }
			set{ btnFullView_.Visible = value; }
		}

		public bool UpEnabled
		{
			get{ return btnUp_.Enabled; }
			set{ btnUp_.Enabled = value; }
		}

		public bool DownEnabled
		{
			get{ return btnDown_.Enabled; }
			set{ btnDown_.Enabled = value; }
		}

		public bool IsFullView
		{
			get{ return isFullView_; }
			set{ isFullView_ = value;
				 // The button text names the view to switch to, so in full view it offers the
				 // integrated view.
				 btnFullView_.Text = LocalizationUtils.GetString(resourceManager_,
					 isFullView_ ? Strings.INTEGRATED_VIEW_BUTTON_TEXT : Strings.FULL_VIEW_BUTTON_TEXT);
			}
		}

    public Channels Channel
    {
      get
      {
        // Returns External when there is no event, the event is not an incident, or the channel
        // attribute is missing or empty. Otherwise the attribute is parsed as a Channels name.
        if (ev_ != null && ev_.Scope == ScopeTypes.Incident
          && ev_.Contains(Event.Attributes.DataControlChannel)
          && ev_[Event.Attributes.DataControlChannel] != String.Empty)
          return (Channels)Enum.Parse(typeof(Channels), ev_[Event.Attributes.DataControlChannel]);
        else
          return Channels.External;
      }
    }
		/// <summary>
		/// Runs once from the constructor and sets every static caption, including the tab titles
		/// and the management tab labels.
		/// </summary>
		private void Localize_()
		{
			resourceManager_ = LocalizationUtils.OpenResource(Strings.RESOURCE_NAME);
			evLocalizer_ = new EventLocalizer( LocalizationUtils.CultureInfo );
			dataViewTab_.Text		= LocalizationUtils.GetString(resourceManager_, Strings.DATA_VIEW_TAB_TITLE);
			incidentMgmtTab_.Text	= LocalizationUtils.GetString(resourceManager_, Strings.INCIDENT_MGMT_TAB_TITLE);
			logDetailsTab_.Text		= LocalizationUtils.GetString(resourceManager_, Strings.LOG_DETAILS_TAB_TITLE);
			lblGeneralInfoHeader_.Text						= LocalizationUtils.GetString(resourceManager_, Strings.GENERAL_INFO_LABEL);
			lblComponentInfoHeader_.Text					= LocalizationUtils.GetString(resourceManager_, Strings.COMPONENT_INFO_LABEL);
			lblFlag_.Text				= LocalizationUtils.GetString(resourceManager_, Strings.FLAG_LABEL);
			lblAssignTo_.Text			= LocalizationUtils.GetString(resourceManager_, Strings.ASSIGN_TO_LABEL);
			lblAdminComments_.Text		= LocalizationUtils.GetString(resourceManager_, Strings.ADMIN_COMMENTS_LABEL);
			SetButtonsTooltips_();
		}

		/// <summary>
		/// Sets the panel visibility, the data view tab, the tooltips, both grid contents and the
		/// copy button state for one event. Needs Init first for dataSourceConfig_, evMappings_ and
		/// showUserComputerInfo_.
		/// </summary>
		public void SetEvent(Event ev, DataSource.Types dsType)
		{
			ev_ = ev;
			// Both grids are emptied before they are refilled, so stepping between incidents never
			// leaves rows from the previous one.
			gridComponentInfo_.DataRows.Clear();
			gridGeneralInfo_.DataRows.Clear();
			// For an Output data source the component panel and grid are hidden, but matching
			// attributes are still added to that grid.
			pnlComponentInfo_.Visible		= (dsType != DataSource.Types.Output);
			gridComponentInfo_.Visible		= (dsType != DataSource.Types.Output);
      
			// Resolved from the dependency container on every call rather than cached.
			AccessRightsValidator arValidator = DIUtils.GetComponent<AccessRightsValidator>( "AccessRightsValidator" );
			
			bool hasAccesToLogs = arValidator.Validate( "logs", AccessRights.Rights.ReadOnly, false );

			// Both the mappings and the data view support check depend on this data source type.
			DataSource dataSource = dataSourceConfig_.GetDataSource( dsType );
			// The data view tab shows only when the user has read-only access to logs and the
			// viewer supports the event. Otherwise its data is cleared so the previous incident's
			// content cannot remain.
			if ( hasAccesToLogs && DataViewCtl.IsEventSupported(ev, dataSource.Type) )
			{
				dataViewTab_.ButtonVisible = true;
				dataView_.ShowEvent( ev_ );
			}
			else
			{
				dataViewTab_.ButtonVisible = false;
				dataView_.CleanData();
			}

			// RemoveAll also drops the button tooltips, so they are set again right after.
			toolTip_.RemoveAll();
			SetButtonsTooltips_();

			DataSourceColumn col;
			// Rows appear in the order GetEventAttributes returns the attributes, split between
			// the two grids.
			foreach(string attrib in ev_.GetEventAttributes())
			{
				// Null or empty attributes get no row, and attributes without a mapped column are
				// skipped.
				if (!string.IsNullOrEmpty(ev_[attrib]))
				{
					// A null column means the attribute has no mapping for this data source type
					// and gets no row.
					col = evMappings_.GetColumn(dsType, attrib);
					if (col != null)
					{
						// The checks run in order. Incident data never goes into a grid. Columns
						// with the hidden label are skipped. File and destination file names are
						// shown only when showUserComputerInfo_ is set. Columns with the general
						// label go to the left grid, and every remaining column goes to the
						// component grid.
						if (attrib == Event.Attributes.DataControlIncidentData)
						{
							// do nothing
						}
						else if (col.IsAnnotatedWithLabel(HIDDEN_LABEL))
						{
							// do nothing
						}
						else if (!showUserComputerInfo_ && ( col.Name.Equals( UserEventsProperties.FILE_NAME.ToString()) 
							|| col.Name.Equals( UserEventsProperties.DESTINATION_FILE_NAME.ToString()) ))
						{
							// do nothing
						}
						else if (col.IsAnnotatedWithLabel(GENERIC_INFO_LABEL))
						{
							AddToGeneralInfoGrid_(dsType, attrib, col);
						}
						else
						{
							AddToComponentInfoGrid_(dsType, attrib, col);
						}
					}
				}
			}

			// The enabled state is refreshed only while the button is visible. Otherwise it keeps
			// the false value set in the constructor.
			if (btnCopyDeviceInfo_.Visible)
			{
				// Reads the ev argument, which is the same object as ev_ at this point.
				btnCopyDeviceInfo_.Enabled = EventUtils.CanCopyDevice( ev );
			}
		}

		/// <summary>
		/// Delegates to the data view and returns its result unchanged.
		/// </summary>
		public int	SaveEventShadows(string parentDir)
		{
			return dataView_.SaveEventShadows(parentDir);
		}

		/// <summary>
		/// Must run before SetEvent, which relies on dataSourceConfig_ and evMappings_ being set
		/// here. It also relies on resourceManager_, which Localize_ already opened in the
		/// constructor.
		/// </summary>
		public void Init( IConfiguration dataViewerCfg, DataSourceConfig dsConfig, 
			bool showCopyDeviceInfo, bool showUserComputerInfo, Tracer trace )
		{
			dataView_.Init( dataViewerCfg );
			dataView_.Localize( resourceManager_ );
			dataSourceConfig_ = dsConfig;
			evMappings_ = new EventMappings( dataSourceConfig_ );
			btnCopyDeviceInfo_.Visible = showCopyDeviceInfo;
			showUserComputerInfo_ = showUserComputerInfo;
			tracer_ = trace;
		}
		/// <summary>
		/// Called from Localize_ and again from SetEvent after toolTip_.RemoveAll.
		/// </summary>
		private void SetButtonsTooltips_()
		{
			toolTip_.SetToolTip( btnDown_, 
				LocalizationUtils.GetString(resourceManager_, Strings.BUTTON_DOWN_TOOLTIP)	);
			toolTip_.SetToolTip( btnUp_, 
				LocalizationUtils.GetString(resourceManager_, Strings.BUTTON_UP_TOOLTIP));
			// The copy button tooltip is set only when Init has made the button visible.
			if ( btnCopyDeviceInfo_.Visible ) {
				toolTip_.SetToolTip( btnCopyDeviceInfo_, 
					LocalizationUtils.GetString(resourceManager_, Strings.COPY_BUTTON_TOOLTIP ) );
			}
		}

		/// <summary>
		/// The previous bold font is disposed before it is replaced. Because the new font derives
		/// from the control's Font, OnFontChanged calls this again to keep the headers in step.
		/// </summary>
		private void SetHeaderLabelsFont_()
		{
			if (boldFont_ != null)
			{
				boldFont_.Dispose();
			}

			// Keeps the family and size of the control's current Font and only adds bold.
			boldFont_ = new Font(Font, FontStyle.Bold);
			lblGeneralInfoHeader_.Font = boldFont_;
			lblComponentInfoHeader_.Font = boldFont_;
		}

		/// <summary>
		/// Base runs first so Font already holds the new value when the bold copy is made.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			SetHeaderLabelsFont_();
		}

		/// <summary>
		/// The name is localized and the value formatted before the row is added. The hover handler
		/// then attaches to the value cell only.
		/// </summary>
		private void AddToGeneralInfoGrid_(DataSource.Types dsType, string attrib, DataSourceColumn col)
		{
			Cell valueCell = AddToGrid_(gridGeneralInfo_, GetRowName_(dsType, col.Name), GetRowValue_(attrib, col));
			valueCell.MouseEnter += AddGeneralToolTip_;
		}

		private void AddToComponentInfoGrid_(DataSource.Types dsType, string attrib, DataSourceColumn col)
		{
			Cell valueCell = AddToComponentInfoGrid_(GetRowName_(dsType, col.Name), GetRowValue_(attrib, col));
			valueCell.MouseEnter += AddComponentToolTip_;
		}
		
		/// <summary>
		/// Overload taking a ready name and value, used by the method above.
		/// </summary>
		private Cell AddToComponentInfoGrid_(string name, object value)
		{
			return AddToGrid_(gridComponentInfo_, name, value);
		}

		/// <summary>
		/// Returns the value cell so the caller can attach a hover tooltip. EndEdit commits the new
		/// row to the grid.
		/// </summary>
		private static Cell AddToGrid_(GridControl grid, string name, object value)
		{
			// AddNew opens a new row for editing; cells are addressed by the column keys created
			// in ConfigureGrid_.
			DataRow row = grid.DataRows.AddNew();
			row.Cells[Columns.COL_ATTR_NAME].Value = name;
			row.Cells[Columns.COL_ATTR_VALUE].Value = value;
			row.EndEdit();
			return row.Cells[Columns.COL_ATTR_VALUE];
		}

		private string GetRowName_(DataSource.Types dsType, string colName)
		{
			return evLocalizer_.GetLocalizedColumnName( dsType, colName ); 
		}

		/// <summary>
		/// Picks a display format from the column: enum first, then a DateTime whose name ends in
		/// GMT, then the file size label, then the application name column, and otherwise the raw
		/// string. A column matching several cases takes the first.
		/// </summary>
		private object GetRowValue_(string attrib, DataSourceColumn col)
		{
			object value;

			// Enum values are parsed by name and shown in localized form.
			if (typeof(Enum).IsAssignableFrom(col.Type))
			{
				// Enum.Parse throws when the stored text is neither a member name nor a number of
				// that enum type.
				Enum val = (Enum)Enum.Parse(col.Type, ev_[attrib]);
				value = evLocalizer_.ToString( val );
			}
			else if (typeof(DateTime).IsAssignableFrom(col.Type) && col.Name.EndsWith("GMT"))
			{
				// A parsed string with no zone gives Unspecified kind, which ToLocalTime treats as
				// UTC. So a GMT timestamp becomes local time, shown in the current culture's
				// default format.
				DateTime dt = DateTime.Parse(ev_[attrib]);
				value = dt.ToLocalTime().ToString();
			}
			else if (col.IsAnnotatedWithLabel(FILE_SIZE_LABEL))
			{
				// UInt64.Parse rejects signs and fractions, so the stored size must be a plain
				// non-negative integer.
				value = evLocalizer_.FormatStorageSize(UInt64.Parse(ev_[attrib]));
			}
      else if (col.Name == DATA_FIELD_APPLICATION_NAME)
      {
        // For example C:\Apps\tool.exe becomes tool.exe; a value ending in a separator gives an
        // empty string.
        value = System.IO.Path.GetFileName(ev_[attrib]);
      }
			else
			{
				value = (string) ev_[attrib];
			}

			return value;
		}
		
		private void AddGeneralToolTip_(object sender, EventArgs e)
		{
			// The tooltip belongs to the whole grid, and its text is replaced with the value of
			// whichever cell the mouse last entered.
			toolTip_.SetToolTip(gridGeneralInfo_, ((Cell)sender).Value.ToString());
		}
		
		/// <summary>
		/// Same as the general version, for the component grid.
		/// </summary>
		private void AddComponentToolTip_(object sender, EventArgs e)
		{
			toolTip_.SetToolTip(gridComponentInfo_, ((Cell)sender).Value.ToString());
		}
		
		/// <summary>
		/// Both grids get identical columns and behavior, so the shared copy and resize handlers
		/// work on either.
		/// </summary>
		private void InitializeGrids_()
		{
			ConfigureGrid_(gridComponentInfo_);
			ConfigureGrid_(gridGeneralInfo_);
		}

		/// <summary>
		/// The grid is read-only with single-row selection and no cell navigation, so a selection
		/// is always one whole attribute row.
		/// </summary>
		private static void ConfigureGrid_(GridControl grid)
		{
			grid.BeginInit();
			// Settings after this call take precedence over any that SetGridStyle made to the same
			// properties.
			Caltavex.UI.Common.Utils.ControlUtils.SetGridStyle(grid);
			grid.UIStyle = UIStyle.Office2003;
			grid.AllowCellNavigation = false;
			grid.SelectionMode = SelectionMode.One;
			grid.ReadOnly = true;

			// Column order matters: grid_SizeChanged_ sizes index 0 and 1 only.
			grid.Columns.Add(new Column(Columns.COL_ATTR_NAME));
			grid.Columns.Add(new Column(Columns.COL_ATTR_VALUE));
			
			grid.EndInit();
		}

		/// <summary>
		/// Each click handler forwards only when a subscriber exists.
		/// </summary>
		private void btnFullView_Click_(object sender, System.EventArgs e)
		{
			if (FullViewClicked != null)
			{
				FullViewClicked(this, e);
			}
		}

		private void btnUp_Click_(object sender, System.EventArgs e)
		{
			if (UpClicked != null)
			{
				UpClicked(this, e);
			}
		}

		private void btnDown_Click_(object sender, System.EventArgs e)
		{
			if (DownClicked != null)
			{
				DownClicked(this, e);
			}
		}

		/// <summary>
		/// A failure while copying is reported in a localized error box and traced. tracer_ comes
		/// from Init.
		/// </summary>
		private void btnCopyDeviceInfo_Click_(object sender, System.EventArgs e)
		{
			try
			{
				EventUiUtils.CopyDeviceInformation( ev_ );
			}
			catch(Exception ex)
			{
				string message = LocalizationUtils.GetString( resourceManager_,
					Strings.COULDNT_COPY_DEVICE_INFO);
				string title = LocalizationUtils.GetString( resourceManager_, 
					Strings.TITLE_COULDNT_COPY_DEVICE_INFO);
				MessageBox.Show( message, title, 
					MessageBoxButtons.OK, MessageBoxIcon.Error );
				tracer_.Error( ex, "Couldn't copy device info" );
			}
		}

		/// <summary>
		/// Wired to both grids in InitializeComponent, so both columns get equal halves on every
		/// resize.
		/// </summary>
		private void grid_SizeChanged_(object sender, System.EventArgs e)
		{
			GridControl grid = (GridControl)sender;
			// The -5 is to fix the width of the Grid column for the focus rectangle border
			int half = (grid.ClientSize.Width - 5) / 2;
			// Worked example: a 205-pixel client width gives (205 - 5) / 2 = 100 per column.
			// Integer division truncates toward zero, so only widths of 3 or less give a negative
			// half and skip the resize.
			if (half < 0) {return;}
			grid.Columns[0].Width = half;
			grid.Columns[1].Width = half;
		}

		/// <summary>
		/// Wired to both grids; the event sender tells which one has focus.
		/// </summary>
		private void grid_KeyDown_(object sender, KeyEventArgs e)
		{
			GridControl grid = (GridControl) sender;
			// Ctrl+C copies only when a row is selected, since the copy reads SelectedRows[0].
			if (e.Control && e.KeyCode == Keys.C && grid.SelectedRows.Count > 0)
			{
				CopySelectedValueToClipboard_(grid);
			}
		}

		/// <summary>
		/// tmpGrid_ is non-null here because MenuShowing cancels the menu whenever it finds no
		/// grid.
		/// </summary>
		void gridQContextMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			// CopySelectedValueToClipboard_ casts the first selected row to DataRow, so both the
			// count and the type are checked first.
			if (tmpGrid_.SelectedRows.Count == 1
				&& tmpGrid_.SelectedRows[0] is DataRow
				&& e.MenuItem == copyGridMenu_)
			{
				CopySelectedValueToClipboard_(tmpGrid_);
			}
		}

		/// <summary>
		/// Copies the value cell only, never the attribute name. Callers must ensure at least one
		/// selected DataRow.
		/// </summary>
		private static void CopySelectedValueToClipboard_(GridControl grid)
		{
			DataRow row = (DataRow)grid.SelectedRows[0];
			string value = row.Cells[Columns.COL_ATTR_VALUE].Value.ToString();
			// An empty value is not copied, so the clipboard keeps its previous content.
			if (value != string.Empty)
			{
				Clipboard.SetText(row.Cells[Columns.COL_ATTR_VALUE].Value.ToString());
			}
		}


		void gridQContextMenu_MenuShowing_(object sender, QMenuCancelEventArgs e)
		{
			// The grid under the mouse is kept in tmpGrid_ so that MenuItemActivated copies from
			// the same grid the menu was opened on.
			tmpGrid_ = GetContextGrid_();
			// The screen position of the mouse is converted to each grid's client space by
			// GetCellAtPoint_.
			DataCell cell = tmpGrid_ != null ? GetCellAtPoint_(tmpGrid_, Control.MousePosition) : null;
			if (cell != null)
			{
				DataRow row = (DataRow)cell.ParentRow;
				// A right-click on an unselected row makes it the single selection, so the copy
				// targets the row that was clicked.
				if (!row.IsSelected)
				{
					tmpGrid_.SelectedRows.Clear();
					tmpGrid_.SelectedRows.Add(row);
				}
			}
			else
			{
				// When the mouse is not over a data cell in either grid, the menu is suppressed.
				e.Cancel = true;
				return;
			}

			// With single selection this is normally true after the forced selection above,
			// enabling the copy item.
			copyGridMenu_.Enabled = (tmpGrid_.SelectedRows.Count == 1);
		}

		/// <summary>
		/// Returns null when the point hits a header, empty area or any element that is not a data
		/// cell.
		/// </summary>
		private static DataCell GetCellAtPoint_(GridControl grid, Point p)
		{
			return grid.GetVisualGridElementAtPoint(grid.PointToClient(p)) as DataCell;
		}

		/// <summary>
		/// Hit-tests the live mouse position, so it reflects where the menu opens, not a stored
		/// point.
		/// </summary>
		private GridControl GetContextGrid_()
		{
			// The component grid is checked first; a point can only be inside one of the two grids
			// anyway.
			if (GetCellAtPoint_(gridComponentInfo_, Control.MousePosition) != null)
			{
				return gridComponentInfo_;
			}

			if (GetCellAtPoint_(gridGeneralInfo_, Control.MousePosition) != null)
			{
				return gridGeneralInfo_;
			}
			return null;
		}

		#region Private Members

		#region IDisposable Support

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The resource manager and bold font are released only on an explicit dispose when the
			// designer container exists.
			if(disposing && components != null)
			{
				// The components container owns the tooltip and the layout managers created with
				// it in InitializeComponent.
				components.Dispose();
				resourceManager_.ReleaseAllResources();
				boldFont_.Dispose();
			}
			// The base call runs in every case, including finalization, where the managed
			// resources above are not touched.
			base.Dispose( disposing );
		}
		#endregion

		#region Code generated by InitializeComponent

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Hosts the log details, incident management and data view tabs, and also the button panel
		/// that sits over the tab strip.
		/// </summary>
		private Qios.DevSuite.Components.QTabControl tabControl_;
		private Qios.DevSuite.Components.QTabPage logDetailsTab_;
		private Qios.DevSuite.Components.QTabPage dataViewTab_;
		private Qios.DevSuite.Components.QTabPage incidentMgmtTab_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout incidentMgmtTabLayout_;
		private Xceed.Editors.WinPanel pnlIncidentMgmtHeader_;
		private Xceed.Editors.WinPanel pnlIncidentMgmtBottom_;
		private Xceed.Editors.WinTextBox txtComment_;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox comboFlag_;
		private Xceed.Editors.WinButton winButton1;
		private Xceed.Editors.WinButton dropDownButton2;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFlag_;
		private Xceed.Editors.WinTextBox txtAssigned_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAdminComments_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAssignTo_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout pnlIncidentMgmtHeaderLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblSpacer_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout pnlIncidentMgmtBottomLayout_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout logDetailsTabLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlGeneralInfo_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblGeneralInfoHeader_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout pnlGeneralInfoLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlComponentInfo_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblComponentInfoHeader_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout pnlComponentInfoLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlButtons_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout pnlButtonsLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnDown_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnUp_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnFullView_;
		private Xceed.Grid.GridControl gridComponentInfo_;
		private Xceed.Grid.GridControl gridGeneralInfo_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout dataViewTabLayout_;
		/// <summary>
		/// Filled by SetEvent only when log access and event support allow; otherwise cleared.
		/// </summary>
		private DataViewCtl dataView_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlButonsPlaceholder_;
		/// <summary>
		/// Shared by the buttons and both grids; SetEvent clears it with RemoveAll before setting
		/// the tooltips again.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCopyDeviceInfo_;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl_ = new Qios.DevSuite.Components.QTabControl();
			this.logDetailsTab_ = new Qios.DevSuite.Components.QTabPage();
			this.gridComponentInfo_ = new Xceed.Grid.GridControl();
			this.gridGeneralInfo_ = new Xceed.Grid.GridControl();
			this.pnlComponentInfo_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.lblComponentInfoHeader_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.pnlGeneralInfo_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.lblGeneralInfoHeader_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.pnlButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.pnlButonsPlaceholder_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.btnFullView_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnUp_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnDown_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.incidentMgmtTab_ = new Qios.DevSuite.Components.QTabPage();
			this.pnlIncidentMgmtBottom_ = new Xceed.Editors.WinPanel();
			this.lblAdminComments_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtComment_ = new Xceed.Editors.WinTextBox();
			this.pnlIncidentMgmtHeader_ = new Xceed.Editors.WinPanel();
			this.lblSpacer_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblAssignTo_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.comboFlag_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.winButton1 = new Xceed.Editors.WinButton();
			this.dropDownButton2 = new Xceed.Editors.WinButton();
			this.lblFlag_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtAssigned_ = new Xceed.Editors.WinTextBox();
			this.dataViewTab_ = new Qios.DevSuite.Components.QTabPage();
			this.dataView_ = new Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.DataViewCtl();
			this.incidentMgmtTabLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.pnlIncidentMgmtHeaderLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.pnlIncidentMgmtBottomLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.logDetailsTabLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.pnlGeneralInfoLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.pnlComponentInfoLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.pnlButtonsLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.dataViewTabLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.toolTip_ = new System.Windows.Forms.ToolTip(this.components);
			this.btnCopyDeviceInfo_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();

			((System.ComponentModel.ISupportInitialize)(this.tabControl_)).BeginInit();
			this.tabControl_.SuspendLayout();
			this.logDetailsTab_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridComponentInfo_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridGeneralInfo_)).BeginInit();
			this.pnlComponentInfo_.SuspendLayout();
			this.pnlGeneralInfo_.SuspendLayout();
			this.pnlButtons_.SuspendLayout();
			this.incidentMgmtTab_.SuspendLayout();
			this.pnlIncidentMgmtBottom_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtComment_)).BeginInit();
			this.pnlIncidentMgmtHeader_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboFlag_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboFlag_.DropDownControl)).BeginInit();
			this.comboFlag_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAssigned_)).BeginInit();
			this.dataViewTab_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.incidentMgmtTabLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlIncidentMgmtHeaderLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlIncidentMgmtBottomLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.logDetailsTabLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlGeneralInfoLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlComponentInfoLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlButtonsLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataViewTabLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl_
			// 
			this.tabControl_.ActiveTabPage = this.logDetailsTab_;
			this.tabControl_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
			this.tabControl_.Appearance.BorderWidth = 0;
			this.tabControl_.ColorScheme.TabButtonActiveBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonActiveBorder.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169))))), false);
			this.tabControl_.ColorScheme.TabButtonHotBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonHotText.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(115)))), ((int)(((byte)(39))))), false);
			this.tabControl_.ColorScheme.TabPageBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabStripBorder.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169))))), false);
			this.tabControl_.Controls.Add(this.pnlButtons_);
			this.tabControl_.Controls.Add(this.logDetailsTab_);
			this.tabControl_.Controls.Add(this.incidentMgmtTab_);
			this.tabControl_.Controls.Add(this.dataViewTab_);
			this.tabControl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.tabControl_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl_.FocusTabButtons = false;
			this.tabControl_.Location = new System.Drawing.Point(0, 0);
			this.tabControl_.Name = "_tabControl";
			this.tabControl_.PersistGuid = new System.Guid("e541dc22-c804-4704-b529-0c18d7bce8e1");
			this.tabControl_.Size = new System.Drawing.Size(669, 405);
			this.tabControl_.TabIndex = 0;
			this.tabControl_.TabStripTopConfiguration.ButtonAreaMargin = new Qios.DevSuite.Components.QMargin(5, 5, 0, 0);
			this.tabControl_.TabStripTopConfiguration.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
			this.tabControl_.TabStripTopConfiguration.ButtonConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.Reverse7);
			this.tabControl_.TabStripTopConfiguration.ButtonConfiguration.AppearanceActive.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.Reverse7);
			this.tabControl_.TabStripTopConfiguration.ButtonSpacing = -12;
			this.tabControl_.TabStripTopConfiguration.FontStyleHot = new Qios.DevSuite.Components.QFontStyle(true, false, false, false);
			this.tabControl_.Text = "qTabControl1";
			// 
			// logDetailsTab_
			// 
			this.logDetailsTab_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
			this.logDetailsTab_.Appearance.ShowBorders = true;
			this.logDetailsTab_.Appearance.ShowBorderTop = false;
			this.logDetailsTab_.ButtonOrder = 0;
			this.logDetailsTab_.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.SystemColors.ControlLight, false);
			this.logDetailsTab_.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight, false);
			this.logDetailsTab_.Controls.Add(this.gridComponentInfo_);
			this.logDetailsTab_.Controls.Add(this.gridGeneralInfo_);
			this.logDetailsTab_.Controls.Add(this.pnlComponentInfo_);
			this.logDetailsTab_.Controls.Add(this.pnlGeneralInfo_);
			this.logDetailsTab_.Location = new System.Drawing.Point(0, 27);
			this.logDetailsTab_.Name = "_logDetailsTab";
			this.logDetailsTab_.PersistGuid = new System.Guid("2c3d951d-8d3f-4469-a2c5-f725071e30d3");
			this.logDetailsTab_.Size = new System.Drawing.Size(669, 378);
			this.logDetailsTab_.Text = "Log Details";
			// 
			// gridComponentInfo_
			// 
			this.logDetailsTabLayout_.SetConstraints(this.gridComponentInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 15, 5), 0, 0, false));
			this.gridComponentInfo_.Location = new System.Drawing.Point(339, 36);
			this.logDetailsTabLayout_.SetMinimumSize(this.gridComponentInfo_, new System.Drawing.Size(314, 275));
			this.gridComponentInfo_.Name = "_gridComponentInfo";
			this.logDetailsTabLayout_.SetPreferredSize(this.gridComponentInfo_, new System.Drawing.Size(314, 275));
			this.gridComponentInfo_.Font = LocalizationUtils.NormalFont;
			this.gridComponentInfo_.Size = new System.Drawing.Size(314, 336);
			this.gridComponentInfo_.TabIndex = 10;
			this.gridComponentInfo_.KeyDown += new KeyEventHandler(grid_KeyDown_);
			this.gridComponentInfo_.SizeChanged += new System.EventHandler(this.grid_SizeChanged_);
			// 
			// gridGeneralInfo_
			// 
			this.logDetailsTabLayout_.SetConstraints(this.gridGeneralInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 5, 5), 0, 0, false));
			this.gridGeneralInfo_.Location = new System.Drawing.Point(15, 36);
			this.logDetailsTabLayout_.SetMinimumSize(this.gridGeneralInfo_, new System.Drawing.Size(314, 275));
			this.gridGeneralInfo_.Name = "_gridGeneralInfo";
			this.logDetailsTabLayout_.SetPreferredSize(this.gridGeneralInfo_, new System.Drawing.Size(314, 275));
			this.gridGeneralInfo_.Font = LocalizationUtils.NormalFont;
			this.gridGeneralInfo_.Size = new System.Drawing.Size(314, 336);
			this.gridGeneralInfo_.TabIndex = 9;
			this.gridGeneralInfo_.KeyDown += new KeyEventHandler(grid_KeyDown_);
			this.gridGeneralInfo_.SizeChanged += new System.EventHandler(this.grid_SizeChanged_);
			// 
			// pnlComponentInfo_
			// 
			this.pnlComponentInfo_.BackColor = System.Drawing.Color.DimGray;
			this.logDetailsTabLayout_.SetConstraints(this.pnlComponentInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 15, 15, 3), 0, 0, false));
			this.pnlComponentInfo_.Controls.Add(this.lblComponentInfoHeader_);
			this.pnlComponentInfo_.Location = new System.Drawing.Point(339, 15);
			this.logDetailsTabLayout_.SetMinimumSize(this.pnlComponentInfo_, new System.Drawing.Size(314, 18));
			this.pnlComponentInfo_.Name = "_pnlComponentInfo";
			this.logDetailsTabLayout_.SetPreferredSize(this.pnlComponentInfo_, new System.Drawing.Size(314, 18));
			this.pnlComponentInfo_.PreferredSize = new System.Drawing.Size(314, 18);
			this.pnlComponentInfo_.Size = new System.Drawing.Size(314, 18);
			this.pnlComponentInfo_.TabIndex = 8;

			// 
			// lblComponentInfoHeader_
			// 
			this.lblComponentInfoHeader_.AutoSize = true;
			this.lblComponentInfoHeader_.BackColor = System.Drawing.Color.Transparent;
			this.pnlComponentInfoLayout_.SetConstraints(this.lblComponentInfoHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(2, 2, 2, 2), 0, 0, false));
			this.lblComponentInfoHeader_.ForeColor = System.Drawing.Color.White;
			this.lblComponentInfoHeader_.Location = new System.Drawing.Point(2, 2);
			this.pnlComponentInfoLayout_.SetMinimumSize(this.lblComponentInfoHeader_, new System.Drawing.Size(133, 13));
			this.lblComponentInfoHeader_.Name = "_lblComponentInfoHeader";
			this.pnlComponentInfoLayout_.SetPreferredSize(this.lblComponentInfoHeader_, new System.Drawing.Size(133, 13));
			this.lblComponentInfoHeader_.Size = new System.Drawing.Size(133, 13);
			this.lblComponentInfoHeader_.TabIndex = 6;
			this.lblComponentInfoHeader_.Text = "_lblComponentInfoHeader";

			// 
			// pnlGeneralInfo_
			// 
			this.pnlGeneralInfo_.BackColor = System.Drawing.Color.DimGray;
			this.pnlGeneralInfo_.CanSelect = false;
			this.logDetailsTabLayout_.SetConstraints(this.pnlGeneralInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(15, 15, 5, 3), 0, 0, false));
			this.pnlGeneralInfo_.Controls.Add(this.lblGeneralInfoHeader_);
			this.pnlGeneralInfo_.Location = new System.Drawing.Point(15, 15);
			this.logDetailsTabLayout_.SetMinimumSize(this.pnlGeneralInfo_, new System.Drawing.Size(314, 18));
			this.pnlGeneralInfo_.Name = "_pnlGeneralInfo";
			this.logDetailsTabLayout_.SetPreferredSize(this.pnlGeneralInfo_, new System.Drawing.Size(314, 18));
			this.pnlGeneralInfo_.PreferredSize = new System.Drawing.Size(314, 18);
			this.pnlGeneralInfo_.Size = new System.Drawing.Size(314, 18);
			this.pnlGeneralInfo_.TabIndex = 7;
			// 
			// lblGeneralInfoHeader_
			// 
			this.lblGeneralInfoHeader_.AutoSize = true;
			this.lblGeneralInfoHeader_.BackColor = System.Drawing.Color.Transparent;
			this.pnlGeneralInfoLayout_.SetConstraints(this.lblGeneralInfoHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(2, 2, 2, 2), 0, 0, false));
			this.lblGeneralInfoHeader_.ForeColor = System.Drawing.Color.White;
			this.lblGeneralInfoHeader_.Location = new System.Drawing.Point(2, 2);
			this.pnlGeneralInfoLayout_.SetMinimumSize(this.lblGeneralInfoHeader_, new System.Drawing.Size(115, 13));
			this.lblGeneralInfoHeader_.Name = "_lblGeneralInfoHeader";
			this.pnlGeneralInfoLayout_.SetPreferredSize(this.lblGeneralInfoHeader_, new System.Drawing.Size(115, 13));
			this.lblGeneralInfoHeader_.Size = new System.Drawing.Size(115, 13);
			this.lblGeneralInfoHeader_.TabIndex = 6;
			this.lblGeneralInfoHeader_.Text = "_lblGeneralInfoHeader";
			// 
			// pnlButtons_
			// 
			this.pnlButtons_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlButtons_.BackColor = System.Drawing.Color.White;
			this.pnlButtons_.Controls.Add(this.btnCopyDeviceInfo_);
			this.pnlButtons_.Controls.Add(this.pnlButonsPlaceholder_);
			this.pnlButtons_.Controls.Add(this.btnFullView_);
			this.pnlButtons_.Controls.Add(this.btnUp_);
			this.pnlButtons_.Controls.Add(this.btnDown_);
			this.pnlButtons_.ForeColor = System.Drawing.Color.Black;
			this.pnlButtons_.Location = new System.Drawing.Point(456, 0);
			this.pnlButtons_.Name = "_pnlButtons";
			this.pnlButtons_.PreferredSize = new System.Drawing.Size(213, 25);
			this.pnlButtons_.Size = new System.Drawing.Size(213, 25);
			this.pnlButtons_.TabIndex = 3;
			this.pnlButtons_.UIStyle = Xceed.UI.UIStyle.Office2003;

			// 
			// pnlButonsPlaceholder_
			// 
			this.pnlButtonsLayout_.SetConstraints(this.pnlButonsPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlButonsPlaceholder_.Location = new System.Drawing.Point(89, 11);
			this.pnlButtonsLayout_.SetMinimumSize(this.pnlButonsPlaceholder_, new System.Drawing.Size(20, 2));
			this.pnlButonsPlaceholder_.Name = "_pnlButonsPlaceholder";
			this.pnlButonsPlaceholder_.PreferredSize = new System.Drawing.Size(20, 2);
			this.pnlButtonsLayout_.SetPreferredSize(this.pnlButonsPlaceholder_, new System.Drawing.Size(20, 2));
			this.pnlButonsPlaceholder_.Size = new System.Drawing.Size(20, 2);
			this.pnlButonsPlaceholder_.TabIndex = 3;
			// 
			// btnFullView_
			// 
			this.btnFullView_.AutoSize = true;
			this.pnlButtonsLayout_.SetConstraints(this.btnFullView_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnFullView_.HGap = 15;
			this.btnFullView_.Location = new System.Drawing.Point(109, 1);
			this.btnFullView_.Name = "_btnFullView";
			this.btnFullView_.Size = new System.Drawing.Size(104, 23);
			this.btnFullView_.TabIndex = 2;
			this.btnFullView_.Text = "_btnFullView";
			// 
			// btnUp_
			// 
			this.btnUp_.AutoSize = true;
			this.btnUp_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Arrow, Xceed.Editors.ButtonImageType.UpArrow);
			this.pnlButtonsLayout_.SetConstraints(this.btnUp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.btnUp_.HGap = 15;
			this.btnUp_.Location = new System.Drawing.Point(59, 1);
			this.btnUp_.Name = "_btnUp";
			this.btnUp_.Size = new System.Drawing.Size(25, 23);
			this.btnUp_.TabIndex = 1;
			this.btnUp_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// btnDown_
			// 
			this.btnDown_.AutoSize = true;
			this.btnDown_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Arrow, Xceed.Editors.ButtonImageType.DownArrow);
			this.pnlButtonsLayout_.SetConstraints(this.btnDown_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 2, 0), 0, 0, false));
			this.btnDown_.HGap = 15;
			this.btnDown_.Location = new System.Drawing.Point(32, 1);
			this.btnDown_.Name = "_btnDown";
			this.btnDown_.Size = new System.Drawing.Size(25, 23);
			this.btnDown_.TabIndex = 0;
			this.btnDown_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// incidentMgmtTab_
			// 
			this.incidentMgmtTab_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
			this.incidentMgmtTab_.Appearance.ShowBorders = true;
			this.incidentMgmtTab_.Appearance.ShowBorderTop = false;
			this.incidentMgmtTab_.ButtonOrder = 1;
			this.incidentMgmtTab_.ButtonVisible = false;
			this.incidentMgmtTab_.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.SystemColors.ControlLight, false);
			this.incidentMgmtTab_.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight, false);
			this.incidentMgmtTab_.Controls.Add(this.pnlIncidentMgmtBottom_);
			this.incidentMgmtTab_.Controls.Add(this.pnlIncidentMgmtHeader_);
			this.incidentMgmtTab_.Location = new System.Drawing.Point(0, 27);
			this.incidentMgmtTab_.Name = "_incidentMgmtTab";
			this.incidentMgmtTab_.PersistGuid = new System.Guid("8f542fa2-c8fd-4d2b-b6d3-9d4bfc7fa34c");
			this.incidentMgmtTab_.Size = new System.Drawing.Size(663, 388);
			this.incidentMgmtTab_.Text = "Incident Management";
			// 
			// pnlIncidentMgmtBottom_
			// 
			this.pnlIncidentMgmtBottom_.BackColor = System.Drawing.Color.Transparent;
			this.incidentMgmtTabLayout_.SetConstraints(this.pnlIncidentMgmtBottom_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 3, 1F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlIncidentMgmtBottom_.Controls.Add(this.lblAdminComments_);
			this.pnlIncidentMgmtBottom_.Controls.Add(this.txtComment_);
			this.pnlIncidentMgmtBottom_.Location = new System.Drawing.Point(0, 40);
			this.incidentMgmtTabLayout_.SetMinimumSize(this.pnlIncidentMgmtBottom_, new System.Drawing.Size(524, 191));
			this.pnlIncidentMgmtBottom_.Name = "_pnlIncidentMgmtBottom";
			this.incidentMgmtTabLayout_.SetPreferredSize(this.pnlIncidentMgmtBottom_, new System.Drawing.Size(524, 191));
			this.pnlIncidentMgmtBottom_.Size = new System.Drawing.Size(661, 347);
			this.pnlIncidentMgmtBottom_.TabIndex = 13;
			// 
			// lblAdminComments_
			// 
			this.lblAdminComments_.AutoSize = true;
			this.lblAdminComments_.BackColor = System.Drawing.Color.Transparent;
			this.pnlIncidentMgmtBottomLayout_.SetConstraints(this.lblAdminComments_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 0, 0), 0, 0, false));
			this.lblAdminComments_.Location = new System.Drawing.Point(20, 5);
			this.lblAdminComments_.Name = "_lblAdminComments";
			this.lblAdminComments_.Size = new System.Drawing.Size(68, 13);
			this.lblAdminComments_.TabIndex = 15;
			this.lblAdminComments_.Text = "_lblComment";
			// 
			// txtComment_
			// 
			this.pnlIncidentMgmtBottomLayout_.SetConstraints(this.txtComment_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 20, 10), 0, 0, false));
			this.txtComment_.DropDownButton = null;
			this.txtComment_.Location = new System.Drawing.Point(20, 23);
			this.pnlIncidentMgmtBottomLayout_.SetMinimumSize(this.txtComment_, new System.Drawing.Size(484, 133));
			this.txtComment_.Name = "_txtComment";
			this.pnlIncidentMgmtBottomLayout_.SetPreferredSize(this.txtComment_, new System.Drawing.Size(484, 133));
			this.txtComment_.Size = new System.Drawing.Size(621, 314);
			this.txtComment_.TabIndex = 13;
			this.txtComment_.TextBoxArea.Name = "";
			this.txtComment_.TextBoxArea.TabIndex = 0;
		
			// 
			// pnlIncidentMgmtHeader_
			// 
			this.pnlIncidentMgmtHeader_.BackColor = System.Drawing.Color.Transparent;
			this.incidentMgmtTabLayout_.SetConstraints(this.pnlIncidentMgmtHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(-1, -1, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlIncidentMgmtHeader_.Controls.Add(this.lblSpacer_);
			this.pnlIncidentMgmtHeader_.Controls.Add(this.lblAssignTo_);
			this.pnlIncidentMgmtHeader_.Controls.Add(this.comboFlag_);
			this.pnlIncidentMgmtHeader_.Controls.Add(this.lblFlag_);
			this.pnlIncidentMgmtHeader_.Controls.Add(this.txtAssigned_);
			this.pnlIncidentMgmtHeader_.Location = new System.Drawing.Point(0, 0);
			this.incidentMgmtTabLayout_.SetMinimumSize(this.pnlIncidentMgmtHeader_, new System.Drawing.Size(524, 40));
			this.pnlIncidentMgmtHeader_.Name = "_pnlIncidentMgmtHeader";
			this.incidentMgmtTabLayout_.SetPreferredSize(this.pnlIncidentMgmtHeader_, new System.Drawing.Size(524, 40));
			this.pnlIncidentMgmtHeader_.Size = new System.Drawing.Size(661, 40);
			this.pnlIncidentMgmtHeader_.TabIndex = 12;
			// 
			// lblSpacer_
			// 
			this.lblSpacer_.AutoSize = true;
			this.lblSpacer_.BackColor = System.Drawing.Color.Transparent;
			this.pnlIncidentMgmtHeaderLayout_.SetConstraints(this.lblSpacer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblSpacer_.Location = new System.Drawing.Point(184, 13);
			this.pnlIncidentMgmtHeaderLayout_.SetMinimumSize(this.lblSpacer_, new System.Drawing.Size(0, 13));
			this.lblSpacer_.Name = "_lblSpacer";
			this.pnlIncidentMgmtHeaderLayout_.SetPreferredSize(this.lblSpacer_, new System.Drawing.Size(0, 13));
			this.lblSpacer_.Size = new System.Drawing.Size(0, 13);
			this.lblSpacer_.TabIndex = 16;
			// 
			// lblAssignTo_
			// 
			this.lblAssignTo_.AutoSize = true;
			this.lblAssignTo_.BackColor = System.Drawing.Color.Transparent;
			this.pnlIncidentMgmtHeaderLayout_.SetConstraints(this.lblAssignTo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblAssignTo_.Location = new System.Drawing.Point(436, 13);
			this.lblAssignTo_.Name = "_lblAssignTo";
			this.lblAssignTo_.Size = new System.Drawing.Size(54, 13);
			this.lblAssignTo_.TabIndex = 15;
			this.lblAssignTo_.Text = "_lblAssign";
			// 
			// comboFlag_
			// 
			this.comboFlag_.AutosizeColumn = 0;
			this.comboFlag_.BackColor = System.Drawing.SystemColors.ControlLight;
			this.comboFlag_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			this.pnlIncidentMgmtHeaderLayout_.SetConstraints(this.comboFlag_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.comboFlag_.Controls.Add(this.winButton1);
			this.comboFlag_.Controls.Add(this.dropDownButton2);
			this.comboFlag_.DropDownButton = this.dropDownButton2;
			this.comboFlag_.DropDownControl.Font = LocalizationUtils.NormalFont;
			this.comboFlag_.DropDownControl.TabIndex = 0;
			this.comboFlag_.DropDownResizable = false;
			this.comboFlag_.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] {
																																									"False Positive"}));
			this.comboFlag_.Location = new System.Drawing.Point(68, 7);
			this.comboFlag_.Name = "_comboFlag";
			this.comboFlag_.Size = new System.Drawing.Size(116, 25);
			this.comboFlag_.TabIndex = 14;
			this.comboFlag_.TextBoxArea.Name = "";
			this.comboFlag_.TextBoxArea.TabIndex = 0;
			// 
			// winButton1
			// 
			this.winButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Standard, Xceed.Editors.ButtonImageType.None);
			this.winButton1.CausesValidation = false;
			this.winButton1.Dock = System.Windows.Forms.DockStyle.Right;
			this.winButton1.Location = new System.Drawing.Point(64, 0);
			this.winButton1.Name = "winButton1";
			this.winButton1.Size = new System.Drawing.Size(32, 21);
			this.winButton1.TabIndex = 3;
			// 
			// dropDownButton2
			// 
			this.dropDownButton2.BackColor = System.Drawing.SystemColors.Control;
			this.dropDownButton2.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.DownArrow);
			this.dropDownButton2.CanSelect = false;
			this.dropDownButton2.CausesValidation = false;
			this.dropDownButton2.Dock = System.Windows.Forms.DockStyle.Right;
			this.dropDownButton2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.dropDownButton2.Location = new System.Drawing.Point(96, 0);
			this.dropDownButton2.Name = "dropDownButton2";
			this.dropDownButton2.Size = new System.Drawing.Size(16, 21);
			this.dropDownButton2.TabIndex = 2;
			// 
			// lblFlag_
			// 
			this.lblFlag_.AutoSize = true;
			this.lblFlag_.BackColor = System.Drawing.Color.Transparent;
			this.pnlIncidentMgmtHeaderLayout_.SetConstraints(this.lblFlag_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 5, 0), 0, 0, false));
			this.lblFlag_.Location = new System.Drawing.Point(20, 13);
			this.lblFlag_.Name = "_lblFlag";
			this.lblFlag_.Size = new System.Drawing.Size(43, 13);
			this.lblFlag_.TabIndex = 13;
			this.lblFlag_.Text = "_lblFlag";
			// 
			// txtAssigned_
			// 
			this.pnlIncidentMgmtHeaderLayout_.SetConstraints(this.txtAssigned_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 20, 0), 0, 0, false));
			this.txtAssigned_.DropDownButton = null;
			this.txtAssigned_.Location = new System.Drawing.Point(495, 9);
			this.txtAssigned_.Name = "_txtAssigned";
			this.txtAssigned_.Size = new System.Drawing.Size(146, 20);
			this.txtAssigned_.TabIndex = 11;
			this.txtAssigned_.TextBoxArea.Name = "";
			this.txtAssigned_.TextBoxArea.TabIndex = 0;
			// 
			// dataViewTab_
			// 
			this.dataViewTab_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
			this.dataViewTab_.Appearance.ShowBorders = true;
			this.dataViewTab_.Appearance.ShowBorderTop = false;
			this.dataViewTab_.AutoScroll = true;
			this.dataViewTab_.ButtonOrder = 2;
			this.dataViewTab_.ButtonVisible = false;
			this.dataViewTab_.Controls.Add(this.dataView_);
			this.dataViewTab_.Location = new System.Drawing.Point(0, 27);
			this.dataViewTab_.Name = "_dataViewTab";
			this.dataViewTab_.PersistGuid = new System.Guid("e1296072-6037-4ff3-984b-efc5283c6a60");
			this.dataViewTab_.Size = new System.Drawing.Size(669, 378);
			this.dataViewTab_.Text = "Data View";
			// 
			// dataView_
			// 
			this.dataView_.AutoScroll = true;
			this.dataView_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.dataViewTabLayout_.SetConstraints(this.dataView_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1F, 1F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.dataView_.Location = new System.Drawing.Point(0, 0);
			this.dataViewTabLayout_.SetMinimumSize(this.dataView_, new System.Drawing.Size(667, 377));
			this.dataView_.Name = "_dataView";
			this.dataViewTabLayout_.SetPreferredSize(this.dataView_, new System.Drawing.Size(667, 377));
			this.dataView_.Size = new System.Drawing.Size(667, 377);
			this.dataView_.TabIndex = 0;
			// 
			// incidentMgmtTabLayout_
			// 
			this.incidentMgmtTabLayout_.ContainerControl = this.incidentMgmtTab_;
			// 
			// pnlIncidentMgmtHeaderLayout_
			// 
			this.pnlIncidentMgmtHeaderLayout_.ContainerControl = this.pnlIncidentMgmtHeader_;
			// 
			// pnlIncidentMgmtBottomLayout_
			// 
			this.pnlIncidentMgmtBottomLayout_.ContainerControl = this.pnlIncidentMgmtBottom_;
			// 
			// logDetailsTabLayout_
			// 
			this.logDetailsTabLayout_.ContainerControl = this.logDetailsTab_;
			// 
			// pnlGeneralInfoLayout_
			// 
			this.pnlGeneralInfoLayout_.ContainerControl = this.pnlGeneralInfo_;
			// 
			// pnlComponentInfoLayout_
			// 
			this.pnlComponentInfoLayout_.ContainerControl = this.pnlComponentInfo_;
			// 
			// pnlButtonsLayout_
			// 
			this.pnlButtonsLayout_.ContainerControl = this.pnlButtons_;
			// 
			// dataViewTabLayout_
			// 
			this.dataViewTabLayout_.ContainerControl = this.dataViewTab_;
			// 
			// toolTip_
			// 
			this.toolTip_.AutoPopDelay = 30000;
			this.toolTip_.InitialDelay = 500;
			this.toolTip_.ReshowDelay = 100;
			// 
			// btnCopyDeviceInfo_
			// 
			this.btnCopyDeviceInfo_.AutoSize = true;
			this.btnCopyDeviceInfo_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Arrow, Xceed.Editors.ButtonImageType.Copy);
			this.pnlButtonsLayout_.SetConstraints(this.btnCopyDeviceInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0F, 0F, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 7, 0), 0, 0, false));
			this.btnCopyDeviceInfo_.HGap = 15;
			this.btnCopyDeviceInfo_.Location = new System.Drawing.Point(0, 1);
			this.btnCopyDeviceInfo_.Name = "_btnCopyDeviceInfo";
			this.btnCopyDeviceInfo_.Size = new System.Drawing.Size(25, 23);
			this.btnCopyDeviceInfo_.TabIndex = 7;
			this.btnCopyDeviceInfo_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// IncidentInfoControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tabControl_);
			this.MinimumSize = new System.Drawing.Size(400, 0);
			this.Name = "IncidentInfoControl";
			this.Size = new System.Drawing.Size(669, 405);
			((System.ComponentModel.ISupportInitialize)(this.tabControl_)).EndInit();
			this.tabControl_.ResumeLayout(false);
			this.logDetailsTab_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridComponentInfo_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridGeneralInfo_)).EndInit();
			this.pnlComponentInfo_.ResumeLayout(false);
			this.pnlComponentInfo_.PerformLayout();
			this.pnlGeneralInfo_.ResumeLayout(false);
			this.pnlGeneralInfo_.PerformLayout();
			this.pnlButtons_.ResumeLayout(false);
			this.incidentMgmtTab_.ResumeLayout(false);
			this.pnlIncidentMgmtBottom_.ResumeLayout(false);
			this.pnlIncidentMgmtBottom_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtComment_)).EndInit();
			this.pnlIncidentMgmtHeader_.ResumeLayout(false);
			this.pnlIncidentMgmtHeader_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboFlag_.DropDownControl)).EndInit();

			((System.ComponentModel.ISupportInitialize)(this.comboFlag_)).EndInit();
			this.comboFlag_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtAssigned_)).EndInit();
			this.dataViewTab_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.incidentMgmtTabLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlIncidentMgmtHeaderLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlIncidentMgmtBottomLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.logDetailsTabLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlGeneralInfoLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlComponentInfoLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlButtonsLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataViewTabLayout_)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#endregion
	}
}
