namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	#region using ...
	
	using System;
	using System.Text;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Collections;
	using System.Security;
	using System.Security.Permissions;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	
	using Syncfusion.Windows.Forms;
	using Syncfusion.Windows.Forms.Grid;
	using Syncfusion.Windows.Forms.Tools;
	using Syncfusion.Grouping;
	using Syncfusion.Web;
	using Syncfusion.Web.UI;
	using Syncfusion.Web.UI.WebControls;
	using Syncfusion.Web.UI.WebControls.Tools;
	using Syncfusion.Web.UI.WebControls.Tools.Common;
	using Syncfusion.Runtime.Serialization;
	using Syncfusion.Licensing;
	
	using Syncfusion.Grouping.Runtime;
	using Syncfusion.Grouping.Base;
	using Syncfusion.Grouping.ComponentModel;
	using Syncfusion.ComponentModel;
	using Syncfusion.Base;
	using Syncfusion.Compatibility.Collections.Specialized;
	using System.Web.UI.Design;
	using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
	
	#endregion

	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	[ToolboxData("<{0}:GridGroupingControl runat=server></{0}:GridGroupingControl>")]
	[Designer(typeof(GridGroupingWebControlDesigner))]
	[ToolboxBitmap(typeof(GridGroupingControl), "ToolboxIcons.GridGroupingControl.bmp")]
	public partial class GridGroupingControl: CallbackDataBoundControl, Syncfusion.Web.UI.WebControls.Tools.Common.IAutoFormat, IImagePropertiesOwner, IPropertiesCollectionOwner, System.Web.UI.IPostBackEventHandler, IOptionsOwner, System.ComponentModel.ICustomTypeDescriptor, ITableEventsTarget
	{
		#region Private Stuff

		/// <summary>Changes the sorting order of grouped columns</summary>
		private void ChangeGroupSorting(GridColumnDescriptor column, GridTable table)
		{
			int iGrpColIndex = table.TableDescriptor.GroupedColumns.IndexOf(column.MappingName);
			// Only grouped columns are toggled here; a column that is not grouped leaves the table
			// unchanged.
			if (iGrpColIndex != -1)
			{
				SortingOrder order = ToSortingOrder(table.TableDescriptor.GroupedColumns[iGrpColIndex].SortDirection);
				SortingOrder newSortingOrder = GetNewSortingOrder(order);
				table.TableDescriptor.GroupedColumns[iGrpColIndex].SortDirection = ToListSortDirection(newSortingOrder);
			}
		}
			
		/// <summary>Changes the sorting order of a given column.</summary>
		private void ChangeColumnSorting(GridColumnDescriptor column, GridTable table)
		{
			int iSortColIndex = column.TableDescriptor.SortedColumns.IndexOf(column.MappingName);
			bool isMultiColumnSorting = AllowMultiSorting;

			SortingOrder order = GetCurrentSortingOrder(column);
			SortingOrder newSortingOrder = GetNewSortingOrder(order);

			// On Ctrl pressed clear sort immediately we don't want to show "3rd" click state
			object sCtrlPressed = Page.Request.Params[RenderID + "CtrlPressed"];
			// With multi-sorting on, a Ctrl click jumps straight to no sorting instead of stepping
			// through the next state.
			if (isMultiColumnSorting && sCtrlPressed != null && sCtrlPressed as string == "true")
			{
				newSortingOrder = SortingOrder.None;
			}

			// Apply only if different
			if (newSortingOrder != order)
			{
				object sShiftPressed = Page.Request.Params[RenderID + "ShiftPressed"];
				// A plain click, or any click when multi-sorting is off, makes this column the
				// only sorted one; Shift or Ctrl with multi-sorting keeps the other sorts.
				if (!isMultiColumnSorting || (sShiftPressed == null || sShiftPressed as string == "false") && (sCtrlPressed == null || sCtrlPressed as string == "false"))
				{
					// Not grouped? If so, reset all sorting
					if (column.TableDescriptor.GroupedColumns.IndexOf(column.MappingName) == -1)
					{
						for (int i = 0; i < table.TableDescriptor.Columns.Count; i++)
						{
							GridColumnDescriptor c = table.TableDescriptor.Columns[i];
							if (c != column
								&& table.TableDescriptor.GroupedColumns.IndexOf(c.Name) == -1 &&
									GetCurrentSortingOrder(c) != SortingOrder.None)
							{
								SetNewSortingOrder(c, SortingOrder.None);
							}
						}
					}
				}

				// This runs last so that clearing the other columns above cannot undo the new
				// order of the clicked column.
				SetNewSortingOrder(column, newSortingOrder);
			}
		}
					
		/// <summary>Parses the given event argument into its action, source type, active element and assist element parts.</summary>
		private void ParseEventArgument(string eventArgument, out string actionID, out string sourceType, out string activeElement, out string assistElement)
		{
			// escape ':'
			eventArgument = eventArgument.Replace("::", "@#");

			// parse...
			char[] splitChars = new char[] {':'}; 
			// A doubled colon is swapped for "@#" before splitting, so a literal colon can travel
			// inside the active element without ending a field. The assist element carries its
			// colons as '\x1b' instead, and both are turned back into ':' only after the split.
			string[] argument = eventArgument.Split(splitChars);
				
			// The argument must hold exactly four fields; any other count, including an empty
			// string, sets all four outputs to null, and callers must check for that.
			if (argument.Length == 4)
			{
				actionID = argument[0];
				sourceType = argument[1];
				activeElement = argument[2].Replace("@#", ":");
				assistElement = argument[3].Replace('\x1b', ':');
			}
			else
			{
				actionID = null;
				sourceType = null;
				activeElement = null;
				assistElement = null;
			}	
		}
		
		/// <summary>
		/// Process a callback event that targets a control.</summary>
		/// <remarks>
		/// Implement this method to process an event from client side.</remarks>
		/// <param name="eventArgument">A string that represents an event argument to pass to the event handler. </param>
		protected override void RaiseCallbackEvent(string eventArgument)
		{
			 // The client event is applied before the base handling, so the base sees the updated
			 // state.
			 ProcessClientEvent(eventArgument);

			 base.RaiseCallbackEvent(eventArgument);
		}

		/// <summary>
		/// Returns the results of a callback event that targets a control.
		/// </summary>
		/// <returns>
		/// The result of the callback.
		/// </returns>
		protected override string GetCallbackResult()
		{
			// The callback event may have changed sorting, grouping or selection, so the hierarchy
			// is rebuilt before the result is rendered.
			RecreateControlHierarchy();
			EnsureSelectionBeforeRender();

			return base.GetCallbackResult ();
		}

		/// <summary>
		/// Assigns the JavaScript object's name where the control's client-side implementation lives. The base implementation just returns 'SF_EssentialGridObject'.
		/// </summary>
		/// <returns>
		/// JavaScript object's name
		/// </returns>
		protected override string GetClientInstanceTypeName()
		{
			return "SF_EssentialGridObject";
		}

		/// <summary>
		/// Retrieve a client script that includes the JavaScript statements that initalizes properties of a client-side object.
		/// </summary>
		/// <remarks>
		/// Derived classes should override this method to return the JavaScript that moves the inital property settings 
		/// into the client-side library object.
		/// </remarks>
		/// <returns>
		/// A string that contains the client script.
		/// </returns>
		protected override string GetClientObjectPropertySettingScript()
		{
			// The hierarchy and the selection must exist before the property script is built from
			// them.
			CreateControlHierarchy ();
			EnsureSelectionBeforeRender();
				
			StringBuilder b = new StringBuilder();

			// Without a data source no property script is emitted and an empty string is returned.
			if (DataSource != null)
			{
				CreatePropertyInitingStartupScript(b, GetActualClientObjectId());
			}

			return b.ToString();
		}

		#endregion


		#region RenderingEvent

		internal void RaiseQueryCoveredRange(GridTableQueryCoveredRangeEventArgs e)
		{
			OnQueryCoveredRange(e);
		}

		/// <summary>
		/// Occurs when the control is being rendered. Lets you setup covered ranges (in other word merge cells).
		/// <para><b>Event Category: </b>Layout/Rendering</para></summary>
		[Category("Look and Feel")]
		[Description("Lets you setup covered ranges (in other words merge cells).")]
		public event GridTableQueryCoveredRangeEventHandler QueryCoveredRange;

		/// <summary>
		/// The method raises <see cref="QueryCoveredRange"/> events.
		/// </summary>
		protected virtual void OnQueryCoveredRange(GridTableQueryCoveredRangeEventArgs e)
		{
			if (QueryCoveredRange!=null) QueryCoveredRange(this,e);
		}

		#endregion


		#region DataEvent

		internal void RaiseRecordValueChanging(RecordValueChangingEventArgs e)
		{
		}

		internal void RaiseRecordValueChanged(RecordValueChangedEventArgs e)
		{
		}

		internal void RaiseQueryCustomSummary(GridQueryCustomSummaryEventArgs e)
		{
		}

		internal void RaiseQueryRecordMeetsFilterCriteria(QueryRecordMeetsFilterCriteriaEventArgs e)
		{
		}

		#endregion


		#region EventPageSizeChanging

		/// <summary>
		/// Occurs before the page size changes. Cancelable.
		/// <para><b>Event Category: </b>User Action</para></summary>
		[Category("User Action")]
		[Description("Occurs before the page size changes. Cancelable.")]
		public event PageSizeEventHandler PageSizeChanging
		{
			add	{ Events.AddHandler(EventPageSizeChanging, value); }
			remove { Events.RemoveHandler(EventPageSizeChanging, value); }
		}
		
		/// <summary>
		/// The method raises <see cref="PageSizeChanging"/> events.
		/// </summary>
		protected virtual void OnPageSizeChanging(ref PageSizeEventArgs e)
		{
			// Handlers are kept in the control's Events list under their key, so only the handlers
			// added through the accessor above are invoked.
			PageSizeEventHandler h = (PageSizeEventHandler) Events[EventPageSizeChanging];
			if (h != null)
				h(this, e);
		}
		#endregion

		#region EventBarCreated

		/// <summary>
		/// Occurs when an ButtonBarRow is created within the grid control.
		/// <para><b>Event Category: </b>Button Bars</para></summary>
		[Category("Button Bars")]
		[Description("Occurs when an ButtonBarRow is created within the grid control.")]
		public event BarEventHandler BarCreated
		{
			add	{ Events.AddHandler(EventBarCreated, value); }
			remove { Events.RemoveHandler(EventBarCreated, value); }
		}
		
		/// <summary>
		/// The method raises <see cref="BarCreated"/> events.
		/// </summary>
		protected virtual void OnBarCreated(BarEventArgs e)
		{
			BarEventHandler h = (BarEventHandler) Events[EventBarCreated];
			if (h != null)
				h(this, e);
		}

		#endregion

		#region EventBarButtonItemClicked

		/// <summary>
		/// Occurs when the user clicked on a bar button.
		/// <para><b>Event Category: </b>Button Bars</para></summary>
		[Category("Button Bars")]
		[Description("Occurs when the user clicked on a bar button.")]
		public event BarButtonItemClickEventHandler BarButtonItemClicked
		{
			add	{ Events.AddHandler(EventBarButtonItemClicked, value); }
			remove { Events.RemoveHandler(EventBarButtonItemClicked, value); }
		}
		
		/// <summary>
		/// The method raises <see cref="BarButtonItemClicked"/> events.
		/// </summary>
		protected virtual void OnBarButtonItemClicked(ButtonBarItemClickEventArgs e)
		{
			BarButtonItemClickEventHandler h = (BarButtonItemClickEventHandler) Events[EventBarButtonItemClicked];
			if (h != null)
				h(this, e);
		}

		#endregion

		#region EventBarDataBound

		/// <summary>
		/// Occurs after a ButtonBarRow is data bound.
		/// <para><b>Event Category: </b>Button Bars</para></summary>
		[Category("Button Bars")]
		[Description("Occurs after a ButtonBarRow is data bound.")]
		public event BarEventHandler BarDataBound
		{
			add	{ Events.AddHandler(EventBarDataBound, value); }
			remove { Events.RemoveHandler(EventBarDataBound, value); }
		}
		
		/// <summary>
		/// The method raises <see cref="BarDataBound"/> events.
		/// </summary>
		protected virtual void OnBarDataBound(BarEventArgs e)
		{
			BarEventHandler h = (BarEventHandler) Events[EventBarDataBound];
			if (h != null)
				h(this, e);
		}

		#endregion

		#region Auxiliary Methods

		internal void OnSerialPropertiesChanged()
		{
			NotifyDesignerOfChanges();
		}

		#endregion

		#region EventTemplateCommand

		/// <summary>
		/// Occurs when a button is clicked in a template within the grid control.
		/// <para><b>Event Category: </b>Template Action</para></summary>
		[Category("Template Action")]
		[Description("Occurs when a button is clicked in a template within the grid control.")]
		public event TemplateCommandEventHandler TemplateCommand
		{
			add	{ Events.AddHandler(EventTemplateCommand, value); }
			remove { Events.RemoveHandler(EventTemplateCommand, value); }
		}
		
		/// <summary>
		/// The method raises <see cref="TemplateCommand"/> events.
		/// </summary>
		protected virtual void OnTemplateCommand(TemplateCommandEventArgs e)
		{
			TemplateCommandEventHandler h = (TemplateCommandEventHandler) Events[EventTemplateCommand];
			if (h != null)
				h(this, e);
		}

		#endregion


		#region QueryCellStyleInfo Event

		/// <summary>Occurs for each cell before it gets rendered. Good place to customize the contents of the cell.</summary>
		[Description("Occurs for each cell before it gets rendered. Good place to customize the contents of the cell.")]
		[Category("Data")]
		public event GridTableCellStyleInfoEventHandler QueryCellStyleInfo;

		/// <summary>The method raises <see cref="QueryCellStyleInfo"/> events.</summary>
		protected virtual void OnQueryCellStyleInfo(GridTableCellStyleInfoEventArgs e)
		{
			if (QueryCellStyleInfo!=null) QueryCellStyleInfo(this, e);
		}

		private void engine_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
		{
			OnQueryCellStyleInfo(e);
		}

		#endregion

		#region QueryCellText Event

		/// <summary>Occurs each time the GridStyleInfo.Text is called to get the string that represents the underlying cell's value</summary>
		[Description("Occurs each time the GridStyleInfo.Text is called to get the string that represents the underlying cell's value")]
		[Category("Data")]
		public event GridCellTextEventHandler QueryCellText;

		/// <summary>The method raises <see cref="QueryCellText"/> events.</summary>
		protected virtual void OnQueryCellText(GridCellTextEventArgs e)
		{
			if (QueryCellText != null)
				QueryCellText(this, e);
		}

		/// <summary>Do not use!</summary>
		[Syncfusion.Documentation.DocumentationExclude]
		public void RaiseQueryCellText(GridCellTextEventArgs e)
		{
			OnQueryCellText(e);
		}

		#endregion

		#region SaveCellText Event

		/// <summary>Occurs each time the GridStyleInfo.Text is called to set the raw string that represents the underlying cell's value.</summary>
		[Category("Data")]
		[Description("Occurs each time the GridStyleInfo.Text is called to set the raw string that represents the underlying cell's value.")]
		public event GridCellTextEventHandler SaveCellText;

		/// <summary>The method raises <see cref="SaveCellText"/> events.</summary>
		protected virtual void OnSaveCellText(GridCellTextEventArgs e)
		{
			if (SaveCellText != null)
				SaveCellText(this, e);
		}


		/// <summary>Do not use!</summary>
		[Syncfusion.Documentation.DocumentationExclude]
		public void RaiseSaveCellText(GridCellTextEventArgs e)
		{
			OnSaveCellText(e);
		}

		#endregion

		#region QueryCellFormattedText Event

		/// <summary>Occurs each time the GridStyleInfo.Text is called to get the string that represents the underlying cell's value</summary>
		[Description("Occurs each time the GridStyleInfo.Text is called to get the string that represents the underlying cell's value")]
		[Category("Data")]
		public event GridCellTextEventHandler QueryCellFormattedText;

		/// <summary>The method raises <see cref="QueryCellFormattedText"/> events.</summary>
		protected virtual void OnQueryCellFormattedText(GridCellTextEventArgs e)
		{
			if (QueryCellFormattedText != null)
				QueryCellFormattedText(this, e);
		}

		/// <summary>Do not use!</summary>
		[Syncfusion.Documentation.DocumentationExclude]
		public void RaiseQueryCellFormattedText(GridCellTextEventArgs e)
		{
			OnQueryCellFormattedText(e);
		}

		#endregion

		#region ParseCellFormatting Event

		/// <summary>Handle this event to provide support for parsing the formatted string and convert it into the the underlying cell's value.</summary>
		[Description("Handle this event to provide support for parsing the formatted string and convert it into the the underlying cell's value.")]
		[Category("Data")]
		public event GridCellTextEventHandler ParseCommonFormats;

		/// <summary>The method raises <see cref="ParseCommonFormats"/> events.</summary>
		protected virtual void OnParseCommonFormats(GridCellTextEventArgs e)
		{
			if (ParseCommonFormats != null)
				ParseCommonFormats(this, e);
		}

		/// <summary>Do not use!</summary>
		[Syncfusion.Documentation.DocumentationExclude]
		public void RaiseParseCommonFormats(GridCellTextEventArgs e)
		{
			OnParseCommonFormats(e);
		}

		#endregion

		#region SaveCellFormat Event

		/// <summary>Occurs each time the GridStyleInfo.FormattedText is called to set the raw string that represents the underlying cell's value.</summary>
		[Category("Data")]
		[Description("Occurs each time the GridStyleInfo.FormattedText is called to set the raw string that represents the underlying cell's value.")]
		public event GridCellTextEventHandler SaveCellFormattedText;

		/// <summary>The method raises <see cref="SaveCellFormattedText"/> events.</summary>
		protected virtual void OnSaveCellFormattedText(GridCellTextEventArgs e)
		{
			if (SaveCellFormattedText != null)
				SaveCellFormattedText(this, e);
		}

		/// <summary>Do not use!</summary>
		[Syncfusion.Documentation.DocumentationExclude]
		public void RaiseSaveCellFormattedText(GridCellTextEventArgs e)
		{
			OnSaveCellFormattedText(e);
		}

		#endregion

		#region CheckBrowseMode

		/// <summary>If control is in editing mode, ends the editing.</summary>
		private void CheckBrowseMode()
		{
			// Any edit in progress is ended on the current table before browse-only work
			// continues.
			if (this.IsEditing)
				this.CurrentTable.EndEdit();
		}

		#endregion

		#region GetPage

		private System.Web.UI.Page GetPage()
		{
			// When this control is not yet attached to a page, naming containers are walked upward
			// until one has a page; the result is null if none does.
			System.Web.UI.Page page=this.Page;

			for (Control ctl=this.NamingContainer; page==null && ctl!=null; ctl = ctl.NamingContainer)
				page=ctl.Page;

			return page;
		}

		#endregion

		#region ImageFilesPath

		/// <summary>Specifies the root path of all images used by the grid control.  Specify String.Empty to make it use the embedded resources.</summary>
		[Description("Specifies the root path of all images used by the grid control.  Specify String.Empty to make it use the embedded resources.")]
		[Browsable(false)]
		[DefaultValue("/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/Images/")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ImageFilesPath
		{
			get 
			{ 
				object val=this.ViewState["ImagesPath"];
				
				if (val==null)
					return "/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/Images/";
					
				// Stored paths are trimmed on every read, so leading or trailing spaces in a set
				// value are dropped.
				return ((string)val).Trim(); 
			}
			set 
			{ 
				// The default path is stored as null so it does not take up ViewState space; the
				// getter returns the default when nothing is stored.
				this.ViewState["ImagesPath"]=value!="/Syncfusion_5_2_0_25/Resources/GroupingGridWeb/Images/"?value:null;
			}
		}

		#endregion
		
		#region CreateControlStyle

		/// <summary>
		/// Creates the style instance(adapted from the datagrid style specification)
		/// </summary>
		protected override Style CreateControlStyle()
		{
			// The style is backed by the control's ViewState, so style settings persist across
			// requests.
			TableStyle style = new TableStyle(ViewState);
			style.GridLines = GridLines.Both;
			style.CellPadding = 0;
			style.CellSpacing = 0;
			return style;
		}
		#endregion
		
		#region Style Conversion
		
		private void AddStylesToControl(WebControl c , Hashtable attributes)
		{
			foreach(string k in attributes.Keys)
				c.Style.Add(k,(string)attributes[k]);
		}

		private string GetStyleHtml(Hashtable attributes)
		{
			string style = "";
			// Builds inline CSS text such as "color:red;width:10px;" from the key/value pairs, in
			// the hashtable's enumeration order.
			foreach(string k in attributes.Keys)
				style += k + ":"+(string)attributes[k] +";";
			return style;
		}

		internal void AddStyleAttributes(CssStyleCollection collection , Hashtable attributes)
		{
			foreach(string k in attributes.Keys)
				collection.Add(k,(string)attributes[k]);
		}

		internal void AddStyleAttributes(CssStyleCollection dest , CssStyleCollection source)
		{
			foreach(string k in source.Keys)
				dest.Add(k,source[k]);
		}

		private bool IsGrouped
		{                                                             
			get
			{
				if(Table.TopLevelGroup.Groups.Count>0)
					return true;
				return false;
			}
		}

		#endregion
		
		#region IsIndentCellShown
		/// <summary>
		/// Checks whether the indent cell needs to be drawn for CaptionRows/HiddenColumn rows.
		/// </summary>
		private bool IsIndentCellShown(GridTable table)
		{
			// The answer is worked out once per table and cached; later calls read the cached
			// value.
			if(htIndentInfo[table] == null)
			{
				htIndentInfo[table] = _IsIndentCellShown(table);
			}

			return (bool)htIndentInfo[table];
		}

		/// <summary>
		/// Checks whether the indent cell needs to be drawn for CaptionRows/HiddenColumn rows.
		/// </summary>
		private bool _IsIndentCellShown(GridTable table)
		{
			// check the group relationship
			if(table.TopLevelGroup.Groups.Count>0)
			{
				return true;
			}

			// check the table relationship
			foreach(RelationDescriptor relationDescriptor in table.TableDescriptor.Relations)
			{
				if(relationDescriptor.RelationKind == RelationKind.RelatedMasterDetails)
					return true;
			}
			return false;
		}
		#endregion
		
		#region EngineHandling

		protected virtual void InitEngine(GridEngine engine)
		{
			// Each call adds another set of handlers, so calling this more than once on the same
			// descriptor and options would raise every designer notification more than once.
			TableDescriptor.PropertyChanged +=new DescriptorPropertyChangedEventHandler(TableDescriptor_PropertyChanged);
			TableDescriptor.ItemPropertiesChanged +=new EventHandler(TableDescriptor_ItemPropertiesChanged);

			TableOptions.Changed+=new Syncfusion.Styles.StyleChangedEventHandler(TableOptions_Changed);
			Appearance.Changed +=new GridTableCellStyleInfoChangedEventHandler(Appearance_Changed);
			ChildGroupOptions.Changed+=new Syncfusion.Styles.StyleChangedEventHandler(ChildGroupOptions_Changed);
			NestedTableGroupOptions.Changed+=new Syncfusion.Styles.StyleChangedEventHandler(NestedTableGroupOptions_Changed);
			TopLevelGroupOptions.Changed+=new Syncfusion.Styles.StyleChangedEventHandler(TopLevelGroupOptions_Changed);

			engine.QueryCellStyleInfo += new GridTableCellStyleInfoEventHandler(engine_QueryCellStyleInfo);
		}

		private void EnsureEngineInit()
		{
			// The returned list is discarded; the call is made only for its side effect on the
			// engine.
			this.Engine.GetSourceList();
		}

		#endregion

		#region Current Element Handling

		private void EnsureCurrentElement()
		{
			GridTable lTable = this.CurrentTable;

			// An empty table keeps no current element.
			if (lTable.Records.Count == 0)
				return;

			// Table(s) will start out with no CurrentElement, so we need to set it and then sync up
			if(lTable.CurrentElement == null)
			{
				// If the top-level group holds no records directly, every record is inside a
				// subgroup, so at least one group exists and the first group becomes current.
				// Otherwise the first record is made current only when EnsureSelection is set.
				if (lTable.TopLevelGroup.Records.Count == 0)
					lTable.CurrentElement = lTable.TopLevelGroup.Groups[0];
				else if(this.EnsureSelection)
					lTable.TopLevelGroup.GetFirstRecord().SetCurrent();
			}
		}

		private void EnsureCurrentElementVisible()
		{
			// Scrolling to the current element happens only when the flag is set and some element
			// is current.
			if (ensureCurrentRecordVisible)
			{
				GridTable lTable = this.CurrentTable;
				if (lTable.CurrentElement!=null)
					lTable.ShowRecord(lTable.CurrentElement, false);
			}
		}

		#endregion

		#region GridGroupingControlDesigner 
		// Control Designer
		internal GridGroupingWebControlDesigner ControlDesigner
		{
			get 
			{
				return this.designer;
			}
			set 
			{
				this.designer = value;
			}
		}

		private void TableDescriptor_PropertyChanged(object sender, DescriptorPropertyChangedEventArgs e)
		{	
			NotifyDesignerOfChanges();			
		}

		private void TableDescriptor_ItemPropertiesChanged(object sender, EventArgs e)
		{
			NotifyDesignerOfChanges();			
		}

		private void TableOptions_Changed(object sender, Syncfusion.Styles.StyleChangedEventArgs e)
		{
			NotifyDesignerOfChanges();			
		}

		private void Appearance_Changed(object sender, GridTableCellStyleInfoChangedEventArgs e)
		{
			NotifyDesignerOfChanges();			
		}

		private void ChildGroupOptions_Changed(object sender, Syncfusion.Styles.StyleChangedEventArgs e)
		{
			NotifyDesignerOfChanges();			
		}

		private void NestedTableGroupOptions_Changed(object sender, Syncfusion.Styles.StyleChangedEventArgs e)
		{
			NotifyDesignerOfChanges();			
		}

		private void TopLevelGroupOptions_Changed(object sender, Syncfusion.Styles.StyleChangedEventArgs e)
		{
			NotifyDesignerOfChanges();			
		}

		private void NotifyDesignerOfChanges()
		{
			// Outside the designer no designer is set, so these notifications do nothing.
			if(ControlDesigner != null)
				ControlDesigner.NotifyChanges();
		}
		#endregion

		#region Mementores

		/// <summary>
		/// Loads sort columns information on a given table.
		/// </summary>
		/// <param name="sortedInfoList">SortedColumnList.</param>
		private void LoadSortColumnsInfo(ArrayList sortedInfoList)
		{
			foreach (object[] sortedInfo in sortedInfoList)
			{
				string key = sortedInfo[0] as string;
				GridTable table = Utils.GetTableFromKey(key, this.Table);
				object[] columnNames = sortedInfo[1] as object[];
				object[] sortDirections = sortedInfo[2] as object[];

				// Existing sorts are cleared first, so the loaded list replaces the table's
				// sorting instead of adding to it.
				table.TableDescriptor.SortedColumns.Clear();

				// Adding columns.
				for (int i = 0; i < columnNames.Length; i++)
				{
					// Set the sort order.
					if ((int) sortDirections[i] == 0)
						table.TableDescriptor.SortedColumns.Add(columnNames[i] as string, ListSortDirection.Descending);
					else
						table.TableDescriptor.SortedColumns.Add(columnNames[i] as string, ListSortDirection.Ascending);
				}
			}
		}

		private void LoadGroupedColumnsInfo(ArrayList groupedInfoList)
		{
			foreach (object[] groupedInfo in groupedInfoList)
			{
				string key = groupedInfo[0] as string;
				GridTable table = Utils.GetTableFromKey(key, this.Table);
				object[] columnNames = groupedInfo[1] as object[];
				object[] sortDirections = groupedInfo[2] as object[];

				table.TableDescriptor.GroupedColumns.Clear();

				// Adding columns.
				for (int i = 0; i < columnNames.Length; i++)
				{
					// Set the sort order.
					table.TableDescriptor.GroupedColumns.Add(columnNames[i] as string, (((bool)sortDirections[i]) ? ListSortDirection.Descending : ListSortDirection.Ascending));
				}
			}
		}

		private void LoadSelectedRecords(ArrayList selRecsList)
		{
			foreach (string recordKey in selRecsList)
			{
				// Keys that no longer resolve to a record are skipped.
				Record rec = Utils.GetTableElementFromKey(recordKey, this.Table) as Record;

				if (rec != null)
					rec.SetSelected(true);
			}
		}

		/// <summary>
		/// Retrieves the display index of the columns.
		/// </summary>
		/// <param name="colPosList">ColumnPositionList.</param>
		private void LoadColumnsInfo(ArrayList colPosList)
		{
			foreach (object[] colPos in colPosList)
			{
				string key = colPos[0] as string;
				GridTable table = Utils.GetTableFromKey(key, this.Table);
				object[] columnNames = colPos[1] as object[];
				object[] columnWidths = colPos[2] as object[];

				// Retrieving columns.
				for (int i = 0; i < columnNames.Length; i++)
				{
					// Columns are put back in saved order by moving the named column to position
					// i. A name that is no longer found leaves that position as it is.
					if (table.TableDescriptor.Columns[i].Name != (string)columnNames[i])
					{
						int col = table.TableDescriptor.Columns.Find(columnNames[i] as string);
						if (col != -1)
							table.TableDescriptor.Columns.Move(col, i);
					}

					// The saved width at index i is applied to whatever column sits at position i
					// after the move.
					table.TableDescriptor.Columns[i].Width = (int)columnWidths[i];
				}
			}
		}

		/// <summary>
		/// Sets sort column information on a given table.
		/// </summary>
		/// <param name="resultList">ArrayList.</param>
		/// <param name="table">Table.</param>
		private void SaveSortColumnsInfo(ArrayList resultList, GridTable table)
		{

			if (table.TableDescriptor.SortedColumns.Count > 0)
			{
				object[] sorted = new object[3];
				object[] columns = new object[table.TableDescriptor.SortedColumns.Count];
				object[] sortDirection = new object[table.TableDescriptor.SortedColumns.Count];
				
				int index = -1;

				foreach (SortColumnDescriptor sortColumn in table.TableDescriptor.SortedColumns)
				{
					index += 1;
					columns[index] = sortColumn.Name;
					// Sort directions are saved as integers, 0 for descending and 1 for ascending.
					// LoadSortColumnsInfo reads them with the same meaning, so the two must change
					// together.
					sortDirection[index] =  ((sortColumn.SortDirection == ListSortDirection.Descending) ? 0 : 1);
				}

				// Each entry is laid out as {table key, column names, directions}, with the names
				// and directions in parallel arrays in the table's own column order.
				sorted[0] = Utils.GetTableKey(table);
				sorted[1] = columns;
				sorted[2] = sortDirection;

				resultList.Add(sorted);
			}

			// Sort info is gathered for every related table, while grouped columns and selections
			// below follow only master-details relations.
			foreach (GridTable childTable in table.RelatedTables)
				SaveSortColumnsInfo(resultList, childTable);
		}

		private void SaveGroupedColumnsInfo(ArrayList resultList, GridTable table)
		{
			if (table.TableDescriptor.GroupedColumns.Count > 0)
			{
				object[] sorted = new object[3];
				object[] columns = new object[table.TableDescriptor.GroupedColumns.Count];
				object[] sortDirection = new object[table.TableDescriptor.GroupedColumns.Count];
				
				int index = -1;

				foreach (SortColumnDescriptor sortColumn in table.TableDescriptor.GroupedColumns)
				{
					index += 1;
					columns[index] = sortColumn.Name;
					// Grouped directions are saved as booleans, true for descending, which differs
					// from the integer form used for sorted columns. LoadGroupedColumnsInfo
					// expects this form.
					sortDirection[index] = ((sortColumn.SortDirection == ListSortDirection.Ascending) ? 0 : 1) != 0;
				}

				sorted[0] = Utils.GetTableKey(table);
				sorted[1] = columns;
				sorted[2] = sortDirection;

				resultList.Add(sorted);
			}

			foreach (RelationDescriptor relationDesc in table.TableDescriptor.Relations)
				if (relationDesc.RelationKind == RelationKind.RelatedMasterDetails)
					SaveGroupedColumnsInfo(resultList, table.RelatedTables[relationDesc.Name] as GridTable);
		}

		private void SaveSelectedRecordsInfo(ArrayList resultList, GridTable table)
		{
			foreach (SelectedRecord rec in table.SelectedRecords)
				resultList.Add(Utils.GetTableElementKey(rec.Record));

			foreach (RelationDescriptor relationDesc in table.TableDescriptor.Relations)
				if (relationDesc.RelationKind == RelationKind.RelatedMasterDetails)
					SaveSelectedRecordsInfo(resultList, table.RelatedTables[relationDesc.Name] as GridTable);
		}

		/// <summary>
		/// Sets the display index of the columns.
		/// </summary>
		/// <param name="resultList">ArrayList</param>
		private void SaveColumnsInfo(ArrayList resultList, GridTable table)
		{
			if (table.TableDescriptor.Columns.Count > 0)
			{
				object[] colIndex = new object[3];
				object[] columns = new object[table.TableDescriptor.Columns.Count];
				object[] widths = new object[table.TableDescriptor.Columns.Count];

				int index = -1;

				foreach (GridColumnDescriptor column in table.TableDescriptor.Columns)
				{
					index += 1;
					columns[index] = column.Name;
					widths[index] = column.Width;
				}

				colIndex[0] = Utils.GetTableKey(table);
				colIndex[1] = columns;
				colIndex[2] = widths;

				resultList.Add(colIndex);
			}

			foreach (GridTable childTable in table.RelatedTables)
				SaveColumnsInfo(resultList, childTable);
		}

		private object SaveRowStates()
		{

			object[] rowStates = new object[3];

			// Expanded Record Ids
			rowStates[0] = GetExpandedState();

			// The edit flag is always saved, but selected rows are saved only when not editing;
			// slot 2 stays null when there is nothing to save.
			rowStates[1] = this.IsEditing;

			// Selected Rows
			if (!this.IsEditing)
			{
				// Saving selected rows of parent and child tables.
				ArrayList selectedRecords = new ArrayList();
				SaveSelectedRecordsInfo(selectedRecords, this.Table);

				if (selectedRecords.Count > 0)
				{
					object[] recArray = new object[selectedRecords.Count];
					selectedRecords.CopyTo(recArray);

					rowStates[2] = recArray;
				}
			}

			return rowStates;
		}

		private void LoadRowStates(object incomingRowStates)
		{
			object[] rowStates = incomingRowStates as object[];
			if (rowStates != null && rowStates.Length > 0)
			{
				object expandedState = rowStates[0];
				// Expanded state is restored before the current row and the selections, so the
				// records they refer to are reached with their groups already in place.
				SetExpandedState(expandedState);
			}

			// Load current row id
			LoadCurrentRow();

			// Setting edit mode.
			if ((bool)rowStates[1])
				CurrentTable.BeginEdit();

			// Load selected rows information. 
			if (rowStates[2] != null)
			{
				object[] selectedRecords = rowStates[2] as object[];
				// The saved array is copied into a list only to match what LoadSelectedRecords
				// takes.
				ArrayList recList = new ArrayList(selectedRecords);
				LoadSelectedRecords(recList);
			}

			// Selection changes sent by the browser are applied only when not editing, and on top
			// of the selection restored from saved state.
			if (!this.IsEditing && Page.Request.Params[RenderID + "SelectedRows"] != null)
			{
				string sSelectedRows = Page.Request.Params[RenderID + "SelectedRows"].ToString();
				string[] selectedRows = null;
					
				if (sSelectedRows != "")
					selectedRows = sSelectedRows.Split(';');


				string sUnSelectedRows = Page.Request.Params[RenderID + "UnSelectedRows"].ToString();
				string[] unSelectedRows = null;

				// "*" means every row was unselected; it is handled by clearing all selections
				// below instead of being split into ids.
				if (sUnSelectedRows != "" && sUnSelectedRows != "*")
					unSelectedRows = sUnSelectedRows.Split(';');

				// Unselections are applied before selections, so a row listed in both ends up
				// selected.
				if (unSelectedRows != null)
				{
					foreach (string rowID in unSelectedRows)
					{
						// Ids that no longer resolve to a record are skipped, not treated as an
						// error.
						Record rec = Utils.GetTableElement(rowID, this.Table) as Record;
						if (rec != null)
							rec.SetSelected(false);
					}
				}
				else if (sUnSelectedRows == "*")
				{
					ClearAllSelectedRecords();
				}

				if (selectedRows != null)
				{
					foreach (string rowID in selectedRows)
					{
						Record rec = Utils.GetTableElement(rowID, this.Table) as Record;
						if (rec != null)
							rec.SetSelected(true);
					}
				}
			}
		}

		private void LoadCurrentRow()
		{
			// A missing or empty current-row value, or an id that no longer resolves, leaves the
			// current element unchanged.
			if (Page.Request.Params[RenderID + "CurrentRow"] != null && Page.Request.Params[RenderID + "CurrentRow"] != "")
			{
				object currElement = Utils.GetTableElement(Page.Request.Params[RenderID + "CurrentRow"].ToString(), this.Table);
				if (currElement != null)
					SetCurrentElement(currElement as Element);
			}
		}

		private void ClearAllSelectedRecords()
		{
			// Selections are cleared on the top-level table and on its directly related tables
			// only.
			Table.SelectedRecords.Clear();

			foreach (Table table in Table.RelatedTables)
			{
				GridTable gridTable = (GridTable)table;
				gridTable.SelectedRecords.Clear();
			}
		}

		private object GetExpandedState()
		{
			object[] result = new object[2];

			ArrayList collapsedIds = new ArrayList();
			ArrayList expandedIds = new ArrayList();

			// Gets collapsed elements and elements that are expanded. 
			GetExpandedStateOfElement(this.Table.TopLevelGroup, collapsedIds, expandedIds, 1);

			// Logic to find which list of ids to save instead of saving both.
			// Idea here is to save the list which can intialize grid appropriately in 
			// next http request.
			if (collapsedIds.Count <= expandedIds.Count)
			{
				// The flag tells the loader which kind of list it holds: true means collapsed ids,
				// false means expanded ids.
				result[0] = true;
				result[1] = GetElementIdsList(collapsedIds);
			}
			else
			{
				result[0] = false;
				result[1] = GetElementIdsList(expandedIds);
			}

			return result;
		}

		#endregion
	}
}
