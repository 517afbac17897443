using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Security;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Reflection;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Grouping;
using Syncfusion.Styles;
using Syncfusion.Windows.Forms;
using Syncfusion.Core.Licensing;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;
using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// GridGroupControl maintains a list of grid groups which hold
	/// Grid controls which are bound to each other using there table
	/// descriptors. It also provides a drop panel where users can 
	/// drop columns to group by them.
	/// </summary>
	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	[ToolboxBitmap(typeof(GridGroupingControl),"ToolboxIcons.GridGroupingControl.bmp")]
	[System.ComponentModel.Designer(typeof(Syncfusion.Web.UI.WebControls.Grid.Grouping.Design.GridGroupingWebControlDesigner), typeof(IDesigner))]
	[ToolboxData("<{0}:GridGroupingControl runat=server></{0}:GridGroupingControl>")]
	public partial class GridGroupingControl : Syncfusion.Web.UI.WebControls.Tools.CallbackDataBoundControl, 
			Syncfusion.Web.UI.WebControls.Tools.Common.IAutoFormat,
			Syncfusion.Web.UI.WebControls.Tools.IImagePropertiesOwner,
			Syncfusion.Web.UI.WebControls.Tools.IPropertiesCollectionOwner, 
			Syncfusion.Web.UI.WebControls.Tools.IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget
	{
		private const string c_sDefaultWaitingPopupText = "Loading...";

		#region Constructor

		/// <summary>
		/// Constructor to initalize our GridGroupingControl
		/// </summary>
        /// 
        public GridGroupingControl()
            : base("_ggc", null)
        {
			// The resolve handler is attached only around the license check, so it is never left
			// hooked on the AppDomain once the constructor returns. The finally block detaches it
			// even when the check throws.
			try
			{
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Syncfusion.GridGroupingWebAssembly.AssemblyResolver);
				// The object is created only for the license check its constructor runs; the
				// instance itself is not kept.
				new LicensedWebComponent(typeof(GridGroupingControl));
			}
			finally
			{
				// A new delegate built from the same static method compares equal to the one
				// added, so this removes the handler attached above.
				AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(Syncfusion.GridGroupingWebAssembly.AssemblyResolver);
			}

			// Replaces the Color.Empty field defaults with the button border colors.
			brightBtnBorder = Color.FromKnownColor(KnownColor.White);
			darkBtnBorder = Color.FromKnownColor(KnownColor.Gray);

			// Sets the default waiting text used when the loading indicator is shown during a
			// callback.
			this.CallbackEnabler.WaitingPopupText = c_sDefaultWaitingPopupText;
			this.buttonBars = new ButtonBarCollection(this);
			GridFactoryProvider.Init(new GridGroupingCellObjectFactory());
		}
		#endregion

		private GridAutoFormatImpl m_mafAutoFormatImpl;
		private bool m_bEnsureSelection = true;
		private bool m_bIsInitializing = true;

		#region Other Functions and Properties

		/// <summary>
		/// Called by the server control
		/// to clean up all resources that were allocated during
		/// the lifetime of the application. Back to base class.
		/// </summary>
		public override void Dispose()
		{	
			// Saved images are cleared only at design time.
			if(this.InDesigner)
			{
				ImageHolder.ClearSavedImages();								
			}
			base.Dispose();		
		}

		/// <summary>
		/// Gets if the control is being rendered in the designer
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool InDesigner
		{
			get
			{
				return this.DesignTime;
			}
		}

		private string GetResolvedScriptFilesPath()
		{
			// At design time scripts come from the physical write-out path. At run time a custom
			// ScriptFilesPath is used only if it maps to an existing directory. Otherwise,
			// including when it is empty, the virtual resource write-out path is used.
			if(this.DesignTime)
			{
				return Utilities.GetPhysicalResourceWriteOutPath(typeof(GridGroupingControl).Assembly) + ScriptsDir;
			}
			else
			{
				if(ScriptFilesPath != string.Empty)
				{
					string sResPath = this.Page.MapPath(ScriptFilesPath);

					if(Directory.Exists(sResPath))
						return ScriptFilesPath;
				}

				return Utilities.GetVirtualResourceWriteOutPath(typeof(GridGroupingControl).Assembly) + ScriptsDir;

			}
		}

		#region IImagePropertiesOwner Members

		string IImagePropertiesOwner.GetResolvedImageFilesPath(string filename)
		{
            string path = String.Empty;

            try
            {
                // A null filename throws inside the try block and ends up as an empty path. Any
                // failure to build the resource URL likewise returns an empty string.
                path = this.Page.ClientScript.GetWebResourceUrl(typeof(GridGroupingControl), "Syncfusion.Web.UI.WebControls.Grid.Grouping.Resources.Images.".ToString() + filename.Trim());
            }
            catch (System.Exception)
            {
            }

			return path;		
		}

		#endregion

		#region Resource management

		private GroupingGridWebResourceManager ggwrmWebResourceManager;
		/// <summary>
		/// Must stay in step with the ScriptFilesPath default, which is this directory plus
		/// ScriptsDir.
		/// </summary>
		internal const string GridVirtualDir = "/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/";		
		
		internal const string ImagesDir = "Images/";
		internal const string ScriptsDir = "Scripts/";

		private void ResolveResourceFiles()
		{
			
		}
		#endregion

		#region Data Source Handling
		private bool m_bRequiresBindToNull = false;

		private string SearchTextBoxValue
		{
			get
			{
				string s = this.ViewState["SearchTextBoxValue"] as string;
				if(s != null)
					return s;
				else
					return string.Empty;
			}
			set
			{
				// Values that Utilities.IsStringEmpty reports as empty are removed from ViewState
				// rather than stored. The getter then returns string.Empty.
				if (!Utilities.IsStringEmpty(value))
					this.ViewState["SearchTextBoxValue"] = value;
				else
					this.ViewState.Remove("SearchTextBoxValue");
			}
		}
		#endregion

		/// <summary>
		/// Binds the grid to its data source.
		/// </summary>
		public override void DataBind()
		{
			// In the designer the control hierarchy is cleared and no data binding happens.
			if(this.DesignTime)
			{
				this.ClearControlHierarchy();
				return;
			}
			else
			{
				// When an entry's value matches DataSourceID on the first request during
				// ensure-data-bound, the grid binds straight to that engine list and returns
				// without calling base.DataBind.
				foreach(DictionaryEntry de in this.SourceListSet)
				{
					if(de.Value.ToString() == this.DataSourceID)
					{
						if(!Page.IsPostBack &&
							inEnsureDataBound)
						{
							Syncfusion.Grouping.SourceListSetEntry ss = this.Engine.SourceListSet[de.Key.ToString()];

							if(ss != null)
							{
								this.DataSource = ss.List;
								this.Table.TableDescriptor.Name = de.Key.ToString();
								this.RequiresDataBinding = false;
								m_bRequiresBindToNull = false;
							}
							// This return happens whether or not the engine holds a list under
							// that key, so a matching entry always skips the base binding on the
							// first request.
							return;
						}
					}
				}
			}

			base.DataBind();
			m_bRequiresBindToNull = false;
		}

		#region Grouping method overrides

		private int sortImgWidth = 18;
		private int groupImgWidth = 15;
		private int arrowImgWidth = 11;
		
		internal Color brightBtnBorder = Color.Empty;
		internal Color darkBtnBorder = Color.Empty;

		#endregion

		private Color m_cDragSelectionBackColor = Color.Yellow;
		
		private string m_sClientSideOnContextMenu = string.Empty;
		
		private string m_sClientSideOnSelectionChanged = string.Empty;
		
		private string m_sClientSideOnRecordClick = string.Empty;

		private bool m_bShouldRestoreScrollPosition = true;

		private readonly string InitializeEssentialGridObjectScriptKey = "InitializeEssentialGridObject";
		private Hashtable headerSamples = new Hashtable();

		private ArrayList visibleSelectedRows = new ArrayList();

		private Hashtable htTablesByTdid = new Hashtable(); //Table descriptor ids vs. corresponding Grid instances
		
		// Physical control layout
		private System.Web.UI.WebControls.Table tableButtonBarUp;
		private System.Web.UI.WebControls.Table tableButtonBarDown;
		private System.Web.UI.WebControls.Table topLevelTable;

		private int editControlIndex = -1;

		private int focusedColumnIndex = -1;
	    private Options options;
		private Images images;
		private ButtonTooltips buttonTooltips;
		
		private PreRenderingContext m_prcContext;
		private SourceListDataSource m_slds = null;

		// used to save record when saving form changes and posting back.
		internal Record CorrectParentRecord = null;

		private PageInfoCollection pic;

		private                     GridFormEditCell            curFormEditCell;
		private                     GridRow                     _currentRow;

		#region Web Designer

		private string warningMessage = string.Empty;	

		private string versionInfo = "";
		
		#endregion
		
		private Hashtable htIndentInfo = new Hashtable();
		
		private Hashtable uniqueIdPropNameVsPropValue = new Hashtable();

		private Syncfusion.Web.UI.WebControls.Tools.TableScroller tableScroller;

		/// <summary>
		/// ensures that current record is always visible after paging or some grouping operations.
		/// I.e. call this Row.EnsureVisible
		/// </summary>		
		private bool ensureCurrentRecordVisible = false;

		internal bool recordUpdateUnsuccessful = false;

		private int typePropertiesCount = -1;
		
		internal ArrayList tdPropertiesCache = new ArrayList();
		
		internal PropertyDescriptorCollection pdcCache;
		
		private int pdcPropertiesCount	=	-1;
		
		private PropertyDescriptorCollection typeProperties;
		
		private SortColumnDescriptorCollection m_scdcStoredSortedColumns;

		private bool ismultiRowTableShown = false;

		private ButtonBarCollection buttonBars;
		private GridEngine engine;
		private bool m_bControlsCreated;

		private System.Web.UI.ITemplate barBtnTemplate;

		private System.Web.UI.ITemplate groupDropAreaTemplate;

		private bool forceFocusOnGrid = false;

		private bool nestedTableRendered = false;

		private ButtonBar pagerBar;

		private ButtonBar navigatorBar;


		/// <summary>
		/// Specifies the client side function to call, on right-clicking the cell.
		/// </summary>
		[Category("Behavior"), Browsable(true), Bindable(true),
		Description("Specifies the client side function to call, on right-clicking the cell."),
		DefaultValue("")]
		public string ClientSideOnContextMenu
		{
			get
			{
				return this.m_sClientSideOnContextMenu;
			}
			set
			{
				this.m_sClientSideOnContextMenu = value;
			}
		}

		/// <summary>
		/// Fires when record selection is changed.
		/// </summary>
		[Category("Behavior"), Browsable(true), Bindable(true),
		Description("Specifies the client side function to call, when record selection is changed."),
		DefaultValue("")]
		public string ClientSideOnSelectionChanged
		{
			get
			{
				return this.m_sClientSideOnSelectionChanged;
			}
			set
			{
				// The client attribute is written only when the value changes, and it is rendered
				// as "OnSelectionChanged".
				if(m_sClientSideOnSelectionChanged != value)
				{
					m_sClientSideOnSelectionChanged = value;
					this.Attributes.Add("OnSelectionChanged", value);
				}
			}
		}
		
		/// <summary>
		/// Fires when record is clicked.
		/// </summary>
		[Category("Behavior"), Browsable(true), Bindable(true),
		Description("Specifies the client side function to call, when record is clicked."),
		DefaultValue("")]
		public string ClientSideOnRecordClick
		{
			get
			{
				return this.m_sClientSideOnRecordClick;
			}
			set
			{
				// The client attribute is written only when the value changes, and it is rendered
				// as "OnRecordClick".
				if(m_sClientSideOnRecordClick != value)
				{
					m_sClientSideOnRecordClick = value;
					this.Attributes.Add("OnRecordClick", value);
				}
			}
		}
		
		/// <summary>
		/// Specifies whether the control is currently initializing or not.
		/// </summary>
		[Browsable(false)]
		public bool IsInitializing
		{
			get{ return m_bIsInitializing; }
		}

		
		/// <summary>
		/// Specifies whether a "Loading..." text and image should be shown on disabled element
		/// when the callback is being processed.
		/// </summary>
		[Category("Behavior"), Description("Specifies whether a \"Loading...\" text and image should be shown on disabled element when the callback is being processed."), DefaultValue(false)]
		public bool ShowLoadingIndicatorOnCallback
		{
			get
			{
				return this.CallbackEnabler.ShowWaitingPopupOnCallback;
			}
			set
			{
				this.CallbackEnabler.ShowWaitingPopupOnCallback = value;
			}
		}
		
		/// <summary>
		/// Specifies whether first record must be selected automatically, when the page loads.
		/// </summary>
		[Category("Behavior"), Description("Specifies whether first record must be selected automatically, when the page loads."), DefaultValue(true)]
		public bool EnsureSelection
		{
			get
			{
				return m_bEnsureSelection;
			}
			set
			{
				m_bEnsureSelection = value;
			}
		}

		/// <summary>
		/// Gets or sets the user script that performs validation before a postback.
		/// </summary>
		[Description("User script that perform validation")]
		[DefaultValue("")]
		public string BeforePostback
		{
			get
			{
				object o = this.ViewState["BeforePostback"];
				// A missing value reads as an empty string.
				return (o == null) ? string.Empty : (string) o;
			}
			set
			{
				this.ViewState["BeforePostback"] = value;
			}
		}
		
		#region Event Members
		private CreateEngineEventHandler createEngineHandler;
		private Syncfusion.Grouping.FieldValueEventHandler queryValueHandler;
		private Syncfusion.Grouping.FieldValueEventHandler saveValueHandler;
		private GridTableQueryCoveredRangeEventHandler queryCoveredRangeHandler;
		private GridTableCellStyleInfoEventHandler queryCellStyleInfoHandler;
		private GridCellTextEventHandler queryCellTextHandler;
		private GridCellTextEventHandler saveCellTextHandler;
		private GridCellTextEventHandler queryCellFormattedTextHandler;
		private GridCellTextEventHandler saveCellFormattedTextHandler;
		private GridCellTextEventHandler cellTextChangedHandler;

		#endregion

		#region Web Control Designer

		/// <summary>
		/// Represents the designer for the Grid control.
		/// </summary>
		private GridGroupingWebControlDesigner	designer;

		/// <summary>
		/// Represents serializer for this controls.
		/// </summary>
		private XmlSerializer					xmlSerializer;

		#endregion

		#region Ensure DataBinding delegate/events
		private BeforeRenderEventHandler beforeRenderHandler;

		/// <summary>
		/// Returns true if GridGroupingControl is in ensure data binding.
		/// </summary>
		private bool inEnsureDataBound = false;

		#endregion

		#region Syncfusion GroupingControl Table Event Handler Target Interface

		private Syncfusion.Grouping.ITableEventsTarget tableEventsTarget;
		
		private Syncfusion.Grouping.GroupEventHandler groupExpandingHandler;
		private Syncfusion.Grouping.GroupEventHandler groupExpandedHandler;
		
		private Syncfusion.Grouping.TableEventHandler tableSummaryInvalidatedHandler;
		
		private Syncfusion.Grouping.GroupEventHandler groupCollapsingHandler;
		private Syncfusion.Grouping.DisplayElementChangedEventHandler displayElementChangedHandler;
		
		private Syncfusion.Grouping.TableListChangedEventHandler sourceListListChangedHandler;
		private Syncfusion.Grouping.SelectedRecordsChangedEventHandler selectedRecordsChangedHandler;
		private Syncfusion.Grouping.RecordChangedEventHandler recordDeletingHandler;
		private Syncfusion.Grouping.RecordEventHandler recordExpandedHandler;
		private Syncfusion.Grouping.RecordChangedEventHandler recordDeletedHandler;

		private Syncfusion.Grouping.GroupEventHandler groupCollapsedHandler;
		private Syncfusion.Grouping.TableEventHandler tablePropertyChangedHandler;
		private Syncfusion.Grouping.DisplayElementChangingEventHandler displayElementChangingHandler;
		private Syncfusion.Grouping.TableEventHandler currentRecordManagerResetHandler;
		private Syncfusion.Grouping.CurrentRecordContextChangeEventHandler currentRecordContextChangeHandler;
		private Syncfusion.Grouping.RecordEventHandler recordCollapsedHandler;
		private Syncfusion.Grouping.RecordValueChangedEventHandler recordValueChangedHandler;
		 
		private Syncfusion.Grouping.RecordEventHandler recordCollapsingHandler;
		
		private Syncfusion.Grouping.TableEventHandler tableSortedHandler;
		private Syncfusion.Grouping.RecordValueChangingEventHandler recordValueChangingHandler;

		private Syncfusion.Grouping.TableEventHandler tableSortingHandler;
		
		private Syncfusion.Grouping.GroupEventHandler groupAddedHandler;
		private Syncfusion.Grouping.RecordEventHandler recordExpandingHandler;
		private Syncfusion.Grouping.ExceptionRaisedEventHandler exceptionRaisedHandler;
		private Syncfusion.Grouping.RecordEventHandler recordAddedHandler;
		private Syncfusion.Grouping.GroupEventHandler groupRemovingHandler;
		
		private Syncfusion.Grouping.SelectedRecordsChangedEventHandler selectedRecordsChangingHandler;
		
		private Syncfusion.Grouping.TableListChangedEventHandler sourceListListChangedCompletedHandler;
		
		private Syncfusion.Grouping.TableEventHandler tableCategorizedHandler;
		
		private Syncfusion.Grouping.RecordEventHandler recordMeetsFilterHandler;
		private Syncfusion.Grouping.GroupEventHandler groupSummaryInvalidatedHandler;
		private Syncfusion.Grouping.GroupEventHandler groupSortingHandler;
		private Syncfusion.Grouping.GroupEventHandler groupSortedHandler;
		#endregion

		private GridDataSourceControlRowUpdateEventHandler rowUpdateHandler;
		private GridDataSourceControlRowUpdatedEventHandler rowUpdatedHandler;
		private GridDataSourceControlRowDeleteEventHandler rowDeleteHandler;
		private GridDataSourceControlRowDeletedEventHandler rowDeletedHandler;
		private GridDataSourceControlRowAddingEventHandler rowAddingHandler;
		private GridDataSourceControlRowAddedEventHandler rowAddedHandler;

		/// <summary>
		/// Gets or sets the Group drop area's back color. This property is obsolete, use 
		/// GroupDropAreaCssClass instead.
		/// </summary>	
		[Obsolete("This class is obsolete; use class GroupDropAreaCSSClass instead"), 
		Category("Appearance"), DefaultValue(typeof(System.Drawing.Color), "ControlDark"), Browsable(false), 
		Bindable(true)]	
		[Description("Gets or sets the Group drop area's back color. This property is obsolete, use GroupDropAreaCssClass instead.")]

		public Color GroupDropAreaBackColor
		{
			get{ return GetGroupDropAreaBackColor();}
			set
			{
				// Only the known color ControlDark counts as the default and clears the stored
				// value. A color with the same ARGB value that is not a known color, such as one
				// built with Color.FromArgb, is stored.
				if((!value.IsKnownColor) 
					|| (value.ToKnownColor() !=
					System.Drawing.KnownColor.ControlDark))
				{
					this.ViewState["GroupDropAreaBackColor"] =
						value;
				}
				else
				{
					this.ViewState["GroupDropAreaBackColor"] =
						null;
				}
			}
		}

		private Color GetGroupDropAreaBackColor()
		{
			object backColor = 
				this.ViewState["GroupDropAreaBackColor"];
			if(backColor != null)
			{
				return (Color)backColor;
			}
			// With nothing stored, the default is ControlDark.
			return 	Color.FromKnownColor(KnownColor.ControlDark);
		}

		/// <summary>
		/// Gets or sets the number of buttons displayed within the ButtonBarItemType.PageIndexes type bar item
		/// </summary>
		[Category("Layout")]
		[DefaultValue(10)]
		[Bindable(true)]
		[Description("Specifies the number of buttons displayed within the ButtonBarItemType.PageIndexes type bar item. Default is 10")]
		public int PageIndexButtonCount
		{
			get 
			{
				object o =this.ViewState["PgIndBtnCount"];
								
				return (o == null) ? 10: (int) o;
			}
			set 
			{
				// Values below 1 are clamped, so 0 or -5 become 1. The default 10 is stored as
				// null so it is not persisted in ViewState.
				if(value < 1)
					value = 1;
				if(value != 10) 
					this.ViewState["PgIndBtnCount"] = value;
				else
					this.ViewState["PgIndBtnCount"] = null;
			}
		}

		/// <summary>
		/// Gets or sets the virtual path of Java script files used by the grid.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Specifies the virtual path of Java script files used by the grid. Specify String.Empty to make it use the embedded resources.")]
		[DefaultValue("/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/Scripts/")]
		public string ScriptFilesPath
		{
			get
			{
				object o = this.ViewState["ScriptsPath"];
				// The default path equals GridVirtualDir followed by ScriptsDir, i.e.
				// "/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/" + "Scripts/". A stored value
				// is trimmed on every read.
				return (o == null) ? "/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/Scripts/" : ((string)o).Trim();

			}
			set
			{
				// Setting the default path, or null, stores null, and the getter then returns the
				// default. Setting an empty string makes the resolved script path fall back to the
				// embedded resources.
				this.ViewState["ScriptsPath"] = (value == "/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/Scripts/") ? null : value;
			}
		}
		
		
		/// <summary>
		/// Specifies if the client-side column resizing is enabled or not.
		/// </summary>
		[Description("Enables/disables client-side column resizing")]
		[DefaultValue(true)]
		public bool ClientSideColumnResizing
		{
			get
			{
				object o = this.ViewState["ClientSideColumnResizing"];
				return (o == null) ? true : (bool) o;
			}
			set
			{
				this.ViewState["ClientSideColumnResizing"] = value;				
			}
		}

		/// <summary>
		/// Specifies the number of rows that are to be frozen on top the grid while scrolling is enabled.
		/// </summary>
		[Category("Layout")]
		[Description("Specifies the number of rows that are to be frozen on top the grid while scrolling is enabled.")]
		[DefaultValue(0)]
		public int FrozenRows
		{
			get
			{
				object o = this.ViewState["FrozenRows"];
				return (o == null) ? 0 : (int) o;
			}
			set
			{
				// Negative counts are clamped to 0, and 0 is removed from ViewState rather than
				// stored.
				if(value < 0)
					value = 0;				
				if(value != 0)
					this.ViewState["FrozenRows"] = value;
				else
					this.ViewState.Remove("FrozenRows");
			}
		}

		/// <summary>
		/// Specifies the number of columns that are to be frozen to the left of the grid while scrolling is enabled.
		/// </summary>
		[Description("Specifies the number of columns that are to be frozen to the left of the grid while scrolling is enabled.")]
		[Category("Layout")]
		[DefaultValue(0)]
		public int FrozenColumns
		{
			get
			{
				object o = this.ViewState["FrozenColumns"];
				return (o == null) ? 0 : (int) o;
			}
			set
			{
				// Negative counts are clamped to 0, and 0 is removed from ViewState rather than
				// stored.
				if(value < 0)
					value = 0;				
				if(value != 0)
					this.ViewState["FrozenColumns"] = value;
				else
					this.ViewState.Remove("FrozenColumns");
			}
		}

		internal GridRow CurrentRow
		{
			get
			{
				return _currentRow;
			}
			set
			{
				// The row is replaced only when one side is null, or when the current row has a
				// record that differs from the new row's record. A non-null row for the same
				// record, or any non-null row while the current row has no record, leaves the
				// current row unchanged. Assigning null always clears it.
				if(_currentRow != value)
				{
					if(value != null && _currentRow != null)
					{
						if(_currentRow.Record != null && _currentRow.Record != value.Record)
							_currentRow = value;
					}
					else
					{
						_currentRow = value;
					}
				}
			}
		}

		/// <summary>
		/// Specifies if the grid should let the Enter key pass through while in edit mode.
		/// </summary>
		[Description("Specifies if the grid should let the Enter key pass through while in edit mode.")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool PreventEnterKeyInEditMode
		{
			get
			{
				object o = this.ViewState["PrevEnterKey"];
				return (o == null) ? false : (bool) o;
			}
			set
			{
				// Only true is stored; false is removed from ViewState and read back as the
				// default.
				if(value)
					this.ViewState["PrevEnterKey"] = value;
				else
					this.ViewState.Remove("PrevEnterKey");
			}
		}

		/// <summary>
		/// Specifies the html table layout mode to follow while rendering.
		/// </summary>
		[Category("Layout")]
		[Description("Specifies the html table layout mode to follow while rendering.")]
		[DefaultValue(TableLayoutMode.Auto)]
		public TableLayoutMode TableLayoutMode
		{
			get
			{
				object o = this.ViewState["TableLayoutMode"];
				return (o == null) ? TableLayoutMode.Auto : (TableLayoutMode) o;
			}
			set
			{
				// The default Auto is stored as null, so only non-default modes take ViewState
				// space.
				if(value != TableLayoutMode.Auto)
					this.ViewState["TableLayoutMode"] = value;
				else
					this.ViewState["TableLayoutMode"] = null;
			}
		}

		/// <summary>
		/// Gets or sets the amount of space between the contents of the cell and the cell's border.
		/// </summary>
		[Category("Layout")]
		[Bindable(true)]
		[DefaultValue(0)]
		[Description("Gets or sets the amount of space between the contents of the cell and the cell's border.")]
		public virtual int CellPadding
		{
			get
			{
				// Reading returns 0 without creating the control style. The setter casts
				// ControlStyle to TableStyle, so the control style must be a TableStyle.
				if(!this.ControlStyleCreated)
					return 0;
				return ((System.Web.UI.WebControls.TableStyle) this.ControlStyle).CellPadding;
			}
			set
			{
				((System.Web.UI.WebControls.TableStyle) this.ControlStyle).CellPadding = value;
			}
		}

		/// <summary>
		/// Gets or sets the distance between table cells.
		/// </summary>
		[Category("Layout")]
		[Bindable(true)]
		[DefaultValue(0)]
		[Description("Gets or sets the distance between table cells.")]
		public virtual int CellSpacing
		{
			get
			{
				// Reading returns 0 without creating the control style. The setter casts
				// ControlStyle to TableStyle, so the control style must be a TableStyle.
				if(!this.ControlStyleCreated)
					return 0;
				return ((System.Web.UI.WebControls.TableStyle) this.ControlStyle).CellSpacing;
			}
			set
			{
				((System.Web.UI.WebControls.TableStyle) this.ControlStyle).CellSpacing = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the border between the cells of the table control is displayed.
		/// </summary>
		[Category("Appearance")]
		[Bindable(true)]
		[DefaultValue(System.Web.UI.WebControls.GridLines.Both)]
		[Description("Gets or sets a value that specifies whether the border between the cells of the table control is displayed.")]
		public virtual System.Web.UI.WebControls.GridLines GridLines
		{
			get
			{
				// Reading returns None without creating the control style.
				if(!this.ControlStyleCreated)
					return System.Web.UI.WebControls.GridLines.None;
				return ((System.Web.UI.WebControls.TableStyle) this.ControlStyle).GridLines;
			}
			set
			{
				((System.Web.UI.WebControls.TableStyle) this.ControlStyle).GridLines = value;
			}
		}

		/// <summary>
		/// Specifies whether the row and cell borders of the grid are joined together or detached.
		/// </summary>
		[Category("Appearance")]
		[Bindable(true)]
		[DefaultValue(BorderCollapse.Collapse)]
		[Description("Specifies whether the row and cell borders of the grid control are joined togather or detached as in standard HTML.")]
		public virtual BorderCollapse BorderCollapse
		{
			get
			{
				object o = this.ViewState["BorderCollapse"];
				return (o == null) ? BorderCollapse.Collapse : (BorderCollapse) o;
			}
			set
			{
				if(value != BorderCollapse.Collapse)
					this.ViewState["BorderCollapse"] = value;
				else
					this.ViewState["BorderCollapse"] = null;
			}
		}

		/// <summary>
		/// Gets or sets the URL of an image to display in the background of the control.
		/// </summary>
		[Category("Appearance")]
		[Bindable(true)]
		[DefaultValue("")]
		[Description("Gets or sets the URL of an image to display in the background of the control.")]
		[Editor(typeof(ImageUrlEditor), typeof(UITypeEditor))]
		public virtual string BackImageUrl
		{
			get
			{
				// Reading returns an empty string without creating the control style.
				if(!this.ControlStyleCreated)
					return "";
				return ((System.Web.UI.WebControls.TableStyle) this.ControlStyle).BackImageUrl;
			}
			set
			{
				((System.Web.UI.WebControls.TableStyle) this.ControlStyle).BackImageUrl = value;
			}
		}

		/// <summary>
		/// Gets or sets the warning message that will be shown in a message
		/// box when the page is downloaded.
		/// </summary>
		[Description("Specifies the warning message that will be shown in a message box when the page is downloaded.")]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string WarningMessage
		{
			get
			{
				return warningMessage;
			}
			set
			{
				warningMessage = value;
			}
		}

		/// <summary>
		/// Gets or sets the Product Version info of the grouping assembly
		/// </summary>
		[Browsable(false),	
		DefaultValue(""),
		Category("Grouping Control"), 		
		Description("Product Version Information at the time this control was dropped on a form.")]
		public string VersionInfo
		{
			get
			{
				return versionInfo;
			}
			set
			{
				versionInfo = value;
			}
		}

		internal string ProductVersion
		{
			get
			{
				return typeof(GridGroupingControl).Assembly.
					GetName().Version.ToString();
			}
		}

		#region Grouping control properties

		/// <summary>
		/// Gets or sets the grouping engine of the grid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		[XmlIgnore]
		public GridEngine Engine
		{
			get
			{
				// Created on first access. A CreateEngine handler may supply the engine through
				// e.GridEngine. It is then initialized, attached to this control, and given an
				// update helper, in that order.
				if(engine == null)
				{
					CreateEngineEventArgs e = new CreateEngineEventArgs();
					OnCreateEngine(e);
					engine = e.GridEngine;
					
					this.InitEngine(engine);
					engine.SetParentControl(this);
					engine.Table.CurrentRecordManager.UpdateHelper = new UpdateHelper(this);
				}
				return engine;
			}
			set
			{
				// Copies settings into the existing engine, creating it first if needed. The
				// engine reference itself is never replaced.
				this.Engine.InitializeFrom(value);
			}
		}

		
		/// <summary>
		/// Gets or Sets the Forecolor of the grid
		/// </summary>
		public override Color ForeColor 
		{
			get 
			{
				return base.ForeColor;
			}
			set 
			{
				// An unchanged color skips the engine call. Otherwise the engine is re-attached to
				// this control after the change, and it is created first if it does not exist yet.
				if(value != base.ForeColor)
				{
					base.ForeColor = value;
					this.Engine.SetParentControl(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the Backcolor of the grid
		/// </summary>
		public override Color BackColor 
		{
			get 
			{
				return base.BackColor;
			}
			set 
			{
				// An unchanged color skips the engine call. Otherwise the engine is re-attached to
				// this control after the change, and it is created first if it does not exist yet.
				if(value != base.BackColor)
				{
					base.BackColor = value;
					this.Engine.SetParentControl(this);
				}
			}
		}

		public override string CssClass
		{
			get
			{
				// While auto-format is on, the getter ignores any assigned class and returns the
				// current auto-format's base class.
				if(this.UseAutoFormat)
				{
					GridAutoFormatSettingBase ags =
						this.OwnAutoFormatImpl.GetCurrentAutoFormat();
					return ags.BaseCssClass;
				}
				else
					return base.CssClass;
			}
			set
			{
				// While auto-format is on, the assigned value is discarded and the auto-format
				// base class is stored instead.
				if(this.UseAutoFormat)
				{
					GridAutoFormatSettingBase ags =
						this.OwnAutoFormatImpl.GetCurrentAutoFormat();
					base.CssClass = ags.BaseCssClass;
				}
				else
					base.CssClass = value;
			}
		}
		
		/// <summary>
		/// Gets the grid table
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Always)]
		public GridTable Table
		{
			get
			{
				return this.Engine.Table;
			}
		}

		/// <summary>
		/// Gets the current table
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal GridTable CurrentTable
		{
			get
			{
				Element element = this.Engine.Table.CurrentElement;
				// Walks from the root table's current element down through nested tables until it
				// reaches a record, caption or group. Any other element kind met on the way must
				// be a NestedTable, or the cast throws.
				while(element != null && 
					!(element.IsRecord() || element.IsCaption() || element is GridGroup))
				{
					Element parent = ((NestedTable)element).ChildTable;
					element = parent.ParentTable.CurrentElement;
				}

				// With no current element anywhere, the root table is used.
				GridTable gt = element != null ? 
					(GridTable) element.ParentTable :
					this.Engine.Table;

				// Attaches the update helper lazily, so every table returned here has one, not
				// just the root table that the Engine getter sets up.
				if(gt.CurrentRecordManager.UpdateHelper == null)
					gt.CurrentRecordManager.UpdateHelper = new UpdateHelper(this);

				return gt;
			}
		}


		/// <summary>
		/// Specifies the basic table descriptor information for the associated grid 
		/// table properties.
		/// </summary>
		[Category("TableDescriptors")]
		[Description("Maintains the table schema information of the root table in the datasource.")]
		[Browsable(true), NotifyParentProperty(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty)]
		public GridTableDescriptor TableDescriptor
		{
			get 
			{ 
				return this.Engine.TableDescriptor; 
			}
		}

		/// <summary>
		/// Returns true if the current table descriptor should be serialized.
		/// </summary>
		public bool ShouldSerializeTableDescriptor()
		{
			return this.TableDescriptor.GetModified(); 
		}

		/// <summary>
		/// Resets the table descriptor.
		/// </summary>
		public void ResetTableDescriptor()
		{
			// Does nothing unless the descriptor reports changes. The descriptor is reset before
			// the engine's table is rebuilt.
			if(ShouldSerializeTableDescriptor())
			{
				this.TableDescriptor.ResetTableDescriptor();
				this.Engine.ResetTable();

			}
		}
		
		/// <summary>
		/// Maintains the appearance settings for different portions of the grouping grid control.
		/// </summary>
		[Category("Look and Feel")]
		[Description("Contains the appearance settings for different portions of the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty)]
		public GridTableCellAppearance Appearance
		{
			get
			{
				return this.Engine.Appearance;
			}
		}
		
		/// <summary>
		/// Maintains the grid group options.
		/// </summary>
		[Browsable(true), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Look and Feel")]
		[Description("Specifies the look and feel of the child groups.")]
		public GridGroupOptionsStyleInfo ChildGroupOptions
		{
			get
			{
				return this.Engine.ChildGroupOptions;
			}
			set
			{
				// Copies into the engine's options object rather than replacing it, so the engine
				// keeps its own instance.
				this.ChildGroupOptions.CopyFrom(value);
			}
		}
		
		/// <summary>
		/// Gets the grid table options
		/// </summary>
		[Browsable(true), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Look and Feel")]
		[Description("Specifies table-wide properties like width of indent column, etc.")]
		public GridTableOptionsStyleInfo TableOptions
		{
			get
			{
				return this.Engine.TableOptions;
			}
			set
			{
				// Copies into the engine's options object rather than replacing it, so the engine
				// keeps its own instance.
				this.TableOptions.CopyFrom(value);
			}
		}

		#endregion

		#endregion
	}

}
