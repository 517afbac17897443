/*
 * Turns postback arguments from the browser into changes on the grid engine, and keeps paging,
 * auto-format and button-bar state for the control. RaisePostBackEvent passes the argument to
 * ProcessClientEvent. ProcessClientEvent splits it into a verb, event type, attribute name and
 * value, then dispatches on the verb to sort, group, move or resize columns, expand rows, edit,
 * filter, search, page or delete. CurrentPage and PageSize live in view state, and Pages derives
 * the page count from them. The button-bar verbs first raise the bar-item click event and stop if
 * a handler sets Handled. Many branches finish with DoDataBound, which keeps CurrentPage inside
 * the page range before rebinding.
 */
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping 
{	
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Text;       
    using System.Web.SessionState;
    
    using Syncfusion.Grouping;
    using Syncfusion.Windows.Forms.Grid;
    using Syncfusion.Windows.Forms.Grid.Grouping;        
    using Syncfusion.Windows.Forms.Grid.Grouping.Parsing;
    using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
    using Syncfusion.Licensing;
    using Syncfusion.Web.UI.WebControls.Tools.Common;
    using Syncfusion.Web.UI.WebControls.Tools;
    using Syncfusion.Collections;
    

    /// <summary>
	/// Web control that displays bound data with grouping, sorting, filtering, paging and editing.
	/// </summary>
    public partial class GridGroupingControl : Syncfusion.Web.UI.WebControls.Tools.CallbackDataBoundControl, IAutoFormat, 
        IImagePropertiesOwner, IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget
    {
        /// <summary>
        /// CSS class of the group drop area.
        /// </summary>
        [Category("Appearance"), Description("CSS class of grid grouping control's GroupDropArea.")]
        [Bindable(true), Browsable(true), DefaultValue("")]
        public string GroupDropAreaCssClass
        {
            get
            {
                // An active auto format takes precedence over any stored class, and the setter
                // ignores writes in that state. The view state value therefore only matters while
                // AutoFormat is "None".
                if (this.UseAutoFormat)
                {
                    GridAutoFormatSettingBase format = this.OwnAutoFormatImpl.GetCurrentAutoFormat();
                    return format.GroupDropAreaCssClass;
                }

                object value = this.ViewState["GroupDropAreaCssClass"];
                if (value == null)
                {
                    return "";
                }
                return (string)value;
            }
            set
            {
                if (!this.UseAutoFormat)
                {
                    // An empty string is stored as null, so no view state entry is kept for the
                    // default and the getter returns "" through its null branch.
                    this.ViewState["GroupDropAreaCssClass"] = value != "" ? value : null;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal int VisibleRowsCount
        {
            get
            {
                // Pages uses this display element count of the top-level group as its last
                // fallback.
                return this.Table.TopLevelGroup.DisplayElements.Count;
            }
        }

        internal int Pages
        {
            get
            {
                // The count is taken from the first available source: the select arguments' total
                // row count, then pic.LastPage, then the visible rows. For example, TotalRowCount
                // 30 with PageSize 12 gives Ceiling(2.5) = 3.
                DataSourceSelectArguments arguments = base.SelectArguments;
                // A value of -1 means the select arguments carry no total row count.
                if (arguments.TotalRowCount != -1)
                {
                    return (int)Math.Ceiling((double)arguments.TotalRowCount / (double)this.PageSize);
                }

                if (pic != null)
                {
                    return pic.LastPage;
                }

                return (int)Math.Ceiling((double)this.VisibleRowsCount / (double)this.PageSize);
            }
        }

        /// <summary>
        /// Returns true if the current row is being edited.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Returns true if the current row is being edited.")]
        [Browsable(false)]
        public bool IsEditing
        {
            get
            {
                // Reads the editing state of the current table's record manager, so it follows
                // whichever table is current.
                return this.CurrentTable.CurrentRecordManager.IsEditing;
            }
        }

        /// <summary>
        /// Specifies the current page to be shown.
        /// </summary>
        [Description("Specifies the current page to be shown. Specify 0 to turn off paging.")]
        [DefaultValue(1)]
        [Category("Layout")]
        public int CurrentPage
        {
            get
            {
                if (this.ViewState["CurrentPage"] != null)
                {
                    return (int)this.ViewState["CurrentPage"];
                }
                return 1;
            }
            set
            {
                // Every write clears m_bShouldRestoreScrollPosition, including a write of the page
                // that is already current.
                m_bShouldRestoreScrollPosition = false;
                // Page 1 is the default, so its entry is removed instead of stored, and the
                // getter's missing-entry branch returns 1.
                if (value == 1)
                {
                    this.ViewState.Remove("CurrentPage");
                    return;
                }
                this.ViewState["CurrentPage"] = value;
            }
        }

        /// <summary>
        /// Specifies the number of rows to display within a single page.
        /// </summary>
        [Category("Layout")]
        [DefaultValue(12)]
        [Description("Specifies the number of rows to display within a single page of the grid control.")]
        [Bindable(true)]
        public int PageSize
        {
            get
            {
                object value = this.ViewState["PageSize"];
                if (value == null)
                {
                    // 12 matches the declared DefaultValue.
                    return 12;
                }
                return (int)value;
            }
            set
            {
                // Writes go through SetPageSize. CHANGEPAGESIZE reaches this setter with any
                // non-negative value, including 0.
                SetPageSize(value);
            }
        }

        /// <summary>
        /// Returns the form edit cell.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridFormEditCell FormEditCell
        {
            get
            {
                return curFormEditCell;
            }
        }

        /// <summary>
        /// Returns the source list data source of this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SourceListDataSource SourceListSet
        {
            get
            {
                // Created on first access and reused on every later read.
                if (m_slds == null)
                {
                    m_slds = new SourceListDataSource(this);
                }
                return m_slds;
            }
        }

        /// <summary>
        /// Predefined set of colors, border styles, and other settings.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue("None")]
        [Description("Predefined set of colors, border styles, and other settings.")]
        [TypeConverter(typeof(Syncfusion.Web.UI.WebControls.Tools.Common.Designers.AutoFormatAsStringConverter))]
        public string AutoFormat
        {
            get
            {
                string format = (string)this.ViewState["AutoFormat"];
                // A null or empty entry reads as "None", which UseAutoFormat treats as no auto
                // format.
                if (string.IsNullOrEmpty(format))
                {
                    return "None";
                }
                return (string)this.ViewState["AutoFormat"];
            }
            set
            {
                this.ViewState["AutoFormat"] = value;
            }
        }

        internal GridAutoFormatImpl OwnAutoFormatImpl
        {
            get
            {
                // Created on first use and shared by the auto-format members below.
                if (m_mafAutoFormatImpl == null)
                {
                    m_mafAutoFormatImpl = new GridAutoFormatImpl(this);
                }
                return m_mafAutoFormatImpl;
            }
        }

        string[] IAutoFormat.AutoFormats
        {
            get
            {
                return this.OwnAutoFormatImpl.AutoFormats;
            }
        }

        string IAutoFormat.GetAutoFormatCSSLink(string sAutoFormat)
        {
            return this.OwnAutoFormatImpl.GetAutoFormatCSSLink(sAutoFormat);
        }

        bool IAutoFormat.HasItems
        {
            get
            {
                // Always reports that auto-format items exist.
                return true;
            }
        }

        CommonAutoFormatBase IAutoFormat.GetCurrentAutoFormat()
        {
            return this.OwnAutoFormatImpl.GetCurrentAutoFormat();
        }

        internal bool UseAutoFormat
        {
            get
            {
                // Any value other than the exact string "None" counts as an active auto format.
                return this.AutoFormat != "None";
            }
        }

        internal ButtonBar NavigatorBar
        {
            get
            {
                return navigatorBar;
            }
            set
            {
                navigatorBar = value;
            }
        }

        internal ButtonBar PagerBar
        {
            get
            {
                return pagerBar;
            }
            set
            {
                pagerBar = value;
            }
        }

        internal string GetActualClientObjectIdInternal()
        {
            return base.GetActualClientObjectId();
        }

        /// <summary>
        /// Returns Visible of the first bar item of the given type, or false when the bar has no
        /// item of that type.
        /// </summary>
        internal bool GetButtonVisibility(ButtonBar bar, ButtonBarItemType buttonType)
        {
			foreach (ButtonBarItem b in bar.BarItems) 
			{
				if (b.ButtonBarItemType == buttonType) 
				{
					return b.Visible;
				}
			}

			return false;
        }

        /// <summary>
        /// Unlike the getter, this sets every matching item, not only the first one.
        /// </summary>
        internal void SetButtonVisibility(ButtonBar bar, ButtonBarItemType buttonType, bool value)
        {
			foreach (ButtonBarItem b in bar.BarItems) 
			{
				if (b.ButtonBarItemType == buttonType) 
				{
                    b.Visible = value;
				}
			}
        }

        /// <summary>
        /// A button ID has the form "bar~item", two integer indexes. For example, "1~3" selects
        /// BarItems[3] of ButtonBars[1]. Any split that does not give exactly two parts returns
        /// null.
        /// </summary>
        ButtonBarItem ParseBarButtonID(string barButtonID) 
        {
			char[] sep = new char[] { '~' };
			string[] parts = barButtonID.Split(sep);
			if (parts != null && parts.Length == 2) 
			{
				int barid = Convert.ToInt32(parts[0]);
				int itemid = Convert.ToInt32(parts[1]);

				return ((ArrayList)((ButtonBar)ButtonBars[barid]).BarItems)[itemid] as ButtonBarItem;
			}

			return null;
        }

		/// <summary>
		/// Adds a row that holds a nested table with a ButtonBarRow. The vertical indent goes on
		/// the side facing the grid: before the row for bars below the grid, after it for bars
		/// above.
		/// </summary>
		void AddButtonBarRow(System.Web.UI.WebControls.Table table, ButtonBar bar)
		{
			// Add Indent before me
			if (bar.RelativePosition == RelativePosition.BelowGrid) 
			{
				if (!bar.VerticalIndent.IsEmpty) 
				{
					RenderUtils.CreateIndentBetweenRows(table, bar.VerticalIndent);
				}
			}

			TableRow barbar = new TableRow();
			table.Rows.Add(barbar);
			System.Web.UI.WebControls.Table table2 = RenderUtils.CreateTableInsideRow(barbar);

			ButtonBarRow rowBar = new ButtonBarRow(bar, this);
			table2.Rows.Add(rowBar);

			BarEventArgs be = new BarEventArgs(rowBar);
			// BarCreated handlers see the row before DataBind runs. The same args object is then
			// passed to the data-bound notification.
			this.OnBarCreated(be);

			rowBar.DataBind();
			this.OnBarDataBound(be);

			// Add Indent after me
			if (bar.RelativePosition == RelativePosition.AboveGrid) 
			{
				if (!bar.VerticalIndent.IsEmpty) 
				{
					RenderUtils.CreateIndentBetweenRows(table, bar.VerticalIndent);
				}
			}
		}

		/// <summary>
		/// At design time, forwards the change to the designer's IComponentChangeService. At run
		/// time it does nothing.
		/// </summary>
		void PropertyChanged(object sender, MemberDescriptor property, object oldValue, object newValue)
		{
			if (this.DesignTime) 
			{
				IComponentChangeService componentChange = (IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
				componentChange.OnComponentChanged(sender, property, oldValue, newValue);
			}
		}

		internal bool DesignTime 
		{
			// A control with no site counts as run time.
			get { return this.Site != null && this.Site.DesignMode; }			
        }

		internal string RenderID
		{
			get
			{
				return this.ClientID;
			}
        }

		internal int SortImgWidth 
        {
			get
			{
				return sortImgWidth;
			}
        }

		internal int GroupImgWidth
        {
			get
			{
				return groupImgWidth;
			}
        }
		
        /// <summary>
        /// This event lets you provide a custom grid engine instance.
        /// </summary>
        /// <example>
        /// <code lang="C#">
        /// protected void GridGroupingControl1_CreateEngine(object sender, Syncfusion.Web.UI.WebControls.Grid.Grouping.CreateEngineEventArgs e)
        /// {
        /// 	e.GridEngine = new MyGridEngineInstance();
        /// }
        /// </code>
        /// </example>
        [Category("Engine"), Description("Lets you specify a custom GridEngine instance with the grid control.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event Syncfusion.Web.UI.WebControls.Grid.Grouping.CreateEngineEventHandler CreateEngine
        {
            add
            {
                d += value;
            }
            remove
            {
                d -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="CreateEngine" /> event.
        /// </summary>
        protected virtual void OnCreateEngine(CreateEngineEventArgs e)
        {
			// Handlers run first. The factory engine is only created when no handler has supplied
			// one, so an engine set by a handler is kept.
			if (d != null)
				d(this, e);

            if (e.GridEngine == null)
            {
                e.GridEngine = GridEngineFactory.CreateEngine();                  
            }
        }

        /// <summary>
        /// This event lets you provide data for cells before render.
        /// </summary>
        [Category("Data"), Description("Lets you provide data for cells before render.")]
        public event Syncfusion.Grouping.FieldValueEventHandler QueryValue
        {
            add
            {
                f += value;
            }
            remove
            {
                f -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="QueryValue" /> event.
        /// </summary>
        /// <param name="e">A <see cref="Syncfusion.Grouping.FieldValueEventArgs" /> object that contains the event data.</param>
        protected virtual void OnQueryValue(Syncfusion.Grouping.FieldValueEventArgs e)
        {
            // With no subscriber, the values in the args are left as they are.
            if (f != null)
                f(this, e);
        }

        /// <summary>
        /// Raises the <see cref="QueryValue" /> event.
        /// </summary>
        /// <param name="e">A <see cref="Syncfusion.Grouping.FieldValueEventArgs" /> object that contains the event data.</param>
        public void RaiseQueryValue(Syncfusion.Grouping.FieldValueEventArgs e)
        {
            // Public entry point that lets code outside the control raise QueryValue through the
            // overridable OnQueryValue.
            this.OnQueryValue(e);
        }

        /// <summary>
        /// This event lets you save cell values.
        /// </summary>
        [Browsable(false)]
        public event Syncfusion.Grouping.FieldValueEventHandler SaveValue
        {
            add
            {
                h += value;
            }
            remove
            {
                h -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="SaveValue" /> event.
        /// </summary>
        /// <param name="e">A <see cref="Syncfusion.Grouping.FieldValueEventArgs" /> object that contains the event data.</param>
        protected virtual void OnSaveValue(Syncfusion.Grouping.FieldValueEventArgs e)
        {
            if (h != null)
                h(this, e);
        }

        /// <summary>
        /// Raises the <see cref="SaveValue" /> event.
        /// </summary>
        /// <param name="e">A <see cref="Syncfusion.Grouping.FieldValueEventArgs" /> object that contains the event data.</param>
        public void RaiseSaveValue(Syncfusion.Grouping.FieldValueEventArgs e)
        {
            // Public entry point for SaveValue, routed through the overridable OnSaveValue.
            this.OnSaveValue(e);
        }

		/// <summary>
		/// Does nothing unless verb, attribute name and value are all non-null. The event type may
		/// be null. Verbs not matched by the switch are ignored after the focus flag is set.
		/// </summary>
		void ProcessClientEvent(string eventArgument) 
		{
			string verb, eventType, attributename, eventvalue;
			ParseEventArgument(eventArgument, out verb, out eventType, 
				out attributename, out eventvalue);

			// process only needs to know verb, attributename and eventvalue
			if( verb != null && attributename != null && eventvalue != null ) 
			{
                // Set for every accepted argument before dispatch, including unknown verbs and
                // branches that return early.
                forceFocusOnGrid = true;
				switch(verb)
				{
					case "SORT":
						// Sorting, grouping, ungrouping, filtering and page-size changes all call
						// CheckBrowseMode before touching the descriptors.
						CheckBrowseMode();
										
						GridTable table = null;
						
						//default
						bool colHeader = true;

						// Resolves the column and the table that owns it. The colHeader output
						// later makes ChangeSorting choose between column sorting and group
						// sorting.
						GridColumnDescriptor column = Utils.GetColumnFromKey(
							attributename, Table, out table, out colHeader);
						
						// When the owning table does not allow sorting, nothing changes and no
						// rebind happens.
						if(column.TableDescriptor.TableOptions.AllowSortColumns)
						{
							ChangeSorting(column, table, colHeader);

							DoDataBound();
						}
					break;
					case "GROUP":
						CheckBrowseMode();
						GridTable gridTableInsert = null;
						bool transposedInsert;
						GridColumnDescriptor gridColumnDescriptorInsert = Utils.GetColumnFromKey(
						   attributename, Table, out gridTableInsert,out transposedInsert);

						// The value is the target position in GroupedColumns, and -1 means append.
						// For example, with two grouped columns, -1 becomes index 2.
						int idxNewInsert = Convert.ToInt32(eventvalue);
					
						if(idxNewInsert == -1)
						{
							idxNewInsert = gridTableInsert.TableDescriptor.GroupedColumns.Count;
						}

						SortColumnDescriptor sortColumnInsert = new SortColumnDescriptor(
							gridColumnDescriptorInsert.MappingName);
						sortColumnInsert.SortDirection = 
							System.ComponentModel.ListSortDirection.Ascending;
						// A column that is already grouped is removed instead of inserted, so this
						// verb toggles grouping for the column.
						if( gridTableInsert.TableDescriptor.GroupedColumns.IndexOf(
							gridColumnDescriptorInsert.MappingName) != - 1)
						{
							sortColumnInsert.SortDirection =
								gridTableInsert.TableDescriptor.GroupedColumns[gridColumnDescriptorInsert.MappingName].SortDirection;
							gridTableInsert.TableDescriptor.GroupedColumns.Remove(sortColumnInsert.Name);
						}
						else
						{
							gridTableInsert.TableDescriptor.GroupedColumns.Insert(idxNewInsert, 
								sortColumnInsert);
						}        
						// Grouping sets the visibility flag but does not call DoDataBound here.
						this.ensureCurrentRecordVisible = true;
						break;                 
					case "UNGROUP":
						CheckBrowseMode();
						GridTable gridTableDelete = null;
						bool transposedDeleted;
						GridColumnDescriptor gridColumnDescriptorDelete = Utils.GetColumnFromKey(
							attributename, Table, out gridTableDelete, out transposedDeleted);

						// The value is the column's new position in Columns after ungrouping, and
						// -1 keeps its current index.
						int idxNewDelete = Convert.ToInt32(eventvalue);
						
						if(idxNewDelete == -1)
						{
							idxNewDelete = gridColumnDescriptorDelete.index;
						}
						
						if(idxNewDelete != gridColumnDescriptorDelete.index && gridTableDelete.TableOptions.AllowDragColumns)
						{
							// The target index counts the column's own old slot, so a move to the
							// right is shifted down by one. For example, moving index 1 to drop
							// position 4 ends at index 3.
							if(gridColumnDescriptorDelete.index<idxNewDelete) idxNewDelete--;
							gridTableDelete.TableDescriptor.Columns.Move(gridColumnDescriptorDelete.index,idxNewDelete);
						}
						// The column leaves the grouping whether or not the move above took place.
						gridTableDelete.TableDescriptor.GroupedColumns.Remove(gridColumnDescriptorDelete.MappingName);
						break;
					case "MOVECOLUMN":
						GridTable gridTableMove = null;
						bool transposedMove;
						GridColumnDescriptor gridColumnDescriptorMove = Utils.GetColumnFromKey(
							attributename, Table, out gridTableMove, out transposedMove);

						// The client sends an index into Columns, which is converted to a
						// VisibleColumns index. The old position is looked up by Name in
						// VisibleColumns. This verb neither checks browse mode nor rebinds.
						int idxNewMove = Utils.ConvertColumnsIndexToVisibleColumnsIndex(
							Convert.ToInt32(eventvalue), gridTableMove.TableDescriptor);
						int idxOldMove = gridTableMove.TableDescriptor.VisibleColumns.IndexOf(gridColumnDescriptorMove.Name);
						gridTableMove.TableDescriptor.VisibleColumns.Move(idxOldMove, idxNewMove);
						break;
					case "RESIZECOLUMN":
						// The attribute names the column, and the value holds the new width as
						// integer text.
						ResizeColumn(attributename, eventvalue);
						break;
					case "GROUP_EXPAND":
						// Groups only flip their expanded state. Records flip it and also become
						// the current element, which clears all selected records. Any other
						// element type is ignored.
						object grp = Utils.GetTableElement(attributename, this.Table);
						if(grp is Group)
						{
							// perform the collapse or expand
							((Group)grp).IsExpanded = !((Group)grp).IsExpanded;
						}
						else if(grp is Record)
						{
							((Record)grp).IsExpanded = !((Record)grp).IsExpanded;
							this.SetCurrentElement(grp as Element);
						}
						break;

					case "START_EDIT":
					{
						// A button-bar click counts only when the event type is "BB" and the value
						// is non-empty. A handler that sets Handled stops BeginEdit.
						bool fCustomBarClick = true;
						if (eventType == "BB" && eventvalue != "") 
						{
                            ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
							ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                            OnBarButtonItemClicked(bn);
							fCustomBarClick = !bn.Handled;
						}

						if(fCustomBarClick)
						{	
							this.CurrentTable.BeginEdit();
						}
					}
                    break;

					case "MOVETO":
						// An element key that does not resolve ends processing without changing
						// the current element.
						object ge = Utils.GetTableElement(attributename, this.Table);
						if (ge == null) 
						{
							return;
						}

						this.SetCurrentElement(ge as Element);
						break;

					case "FILTER":
						CheckBrowseMode();

						// The "Custom~" prefix switches from a single-value filter to a list of
						// serialized filter descriptors. The prefix is stripped before the element
						// is resolved.
						bool methodOverridesSet = false;
						if (attributename.StartsWith("Custom~")) 
						{
							attributename  =attributename.Replace("Custom~", string.Empty);
							methodOverridesSet = true;
						}

						object target = Utils.GetTableElement(attributename, this.Table);

						// Only column descriptors are filtered. Any other resolved element, or
						// none, ends processing.
						if (!(target is GridColumnDescriptor))
						{
							return;
						}
						
						GridColumnDescriptor gcd = target as GridColumnDescriptor;

						if (!methodOverridesSet) 
						{
							// "(All)" removes the column's filter. "(Empty)" filters on equality
							// with DBNull. Any other value filters on equality with the string
							// exactly as sent.
							if (eventvalue != "(All)") 
							{
								RecordFilterDescriptor rfd = 
									gcd.TableDescriptor.RecordFilters[gcd.Name] ;
								RecordFilterDescriptor rfdNew = 
									new RecordFilterDescriptor(gcd.Name);

								if (eventvalue == "(Empty)") 
								{
									rfdNew.Conditions.Add(new FilterCondition(
										FilterCompareOperator.Equals, System.DBNull.Value));
								}
								else 
								{
									rfdNew.Conditions.Add(new FilterCondition(
										FilterCompareOperator.Equals, eventvalue));
								}

								// An existing filter for the column name is updated in place with
								// InitializeFrom, so the column never gets a second descriptor.
								if (rfd == null)
								{
									gcd.TableDescriptor.RecordFilters.Add(rfdNew);                   
								}
								else
								{
									rfd.InitializeFrom(rfdNew); 
								}
							}
							else
							{
								gcd.TableDescriptor.RecordFilters.Remove(gcd.Name);
							}
						}
						else 
						{
							// The value holds one descriptor per newline-separated line. Every
							// record filter on the table is cleared, not only this column's, and
							// each non-empty line is then parsed and added.
							string [] allNewRecordFilterDescriptors = eventvalue.Split('\n');

							//Cleanup the entire RecordFilters. 
							gcd.TableDescriptor.RecordFilters.Clear();

							//Insert All filters witht the eventvalue parameters
							//From the client.
							//Traverse through all descriptors.
							foreach (string s in allNewRecordFilterDescriptors) 
							{
								//Ignore Empty Strings
								if (s != string.Empty) 
								{
									ParseFilterConditionString(s,gcd);
								}
							}
						}
						
						break;
						
					case "SEARCH":
						// The filter named "~SearchBox~" is removed first, so each search replaces
						// the previous one and an empty search only clears it. SearchTextBoxValue
						// keeps the text as sent.
						const string Key = "~SearchBox~";
						TableDescriptor.RecordFilters.Remove(Key);
						SearchTextBoxValue = eventvalue;
						
						//Remove all Record Filters with the name ~SearchBox~........
						if (!Syncfusion.Web.UI.WebControls.Tools.Utilities.IsStringEmpty(eventvalue)) 
						{
							RecordFilterDescriptor rfd = new RecordFilterDescriptor();

							//Add a single compareOperation for each COLUMN in your VISIBLECOLUMN
							//COLLECTION with an ORED expression
							StringBuilder querybuilder = new StringBuilder();

							// Builds one OR expression across the visible, non-templated columns.
							// For example, the text "ab" over columns Name and City gives "[Name]
							// like '*ab*' OR [City] like '*ab*'".
							foreach (GridVisibleColumnDescriptor visibleColumn in TableDescriptor.VisibleColumns)
							{
								//Conditions
								if (this.IsTemplatedColumn(visibleColumn))
								{
									continue;
								}                               

								// EscapeFilterLiteral doubles single quotes so the text stays
								// inside the quoted literal. For example, it's becomes it''s.
								querybuilder.AppendFormat("[{0}] like '*{1}*' OR ",visibleColumn.Name,EscapeFilterLiteral(eventvalue));                                                
							}

							//Remove the last OR
							querybuilder.Remove(querybuilder.Length - 4, 4);
							rfd.Expression=querybuilder.ToString();
							rfd.Name=Key;
							//Add a filter for all columns.
							TableDescriptor.RecordFilters.Add(rfd);
						}

						break;

					case "FIRST":
					{
						// A handler that sets Handled stops the move. Otherwise a pageable view
						// goes to page 1 and rebinds, and the first record becomes current in
						// either case.
						ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                        OnBarButtonItemClicked(bn);
						if (bn.Handled) 
						{
							return;
						}
                        
						DataSourceView dv = this.GetData();
						if (dv.CanPage) 
						{
							this.CurrentPage = 1;
							DoDataBound();
						}                       
						this.CurrentTable.MoveFirst();
						this.ensureCurrentRecordVisible = true;
					}
					break;

					case "LAST":
					{
						ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                        OnBarButtonItemClicked(bn);
						if (bn.Handled) 
						{
							return;
						}

						DataSourceView dv = this.GetData();
						if (dv.CanPage) 
						{
							// Pages is computed before the page changes. For example, 30 rows at
							// 12 per page gives page 3.
							int p = this.Pages;
							this.CurrentPage = p;
							DoDataBound();
						}
						this.CurrentTable.MoveLast();
						this.ensureCurrentRecordVisible = true;
					}
				    break;

					case "PREVPAGE":
					{
						ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                        OnBarButtonItemClicked(bn);
						if (bn.Handled) 
						{
							return;
						}

						// Page changes rebind right away. The record-level PREV and NEXT below do
						// not rebind.
						MovePreviousPage();					
						DoDataBound();
						break;
					}	
					
					case "NEXTPAGE":
					{
						ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                        OnBarButtonItemClicked(bn);
						if (bn.Handled) 
						{
						    return;
						}
                        
						MoveNextPage();
						DoDataBound();
						break;
					}

					case "PREV":
					{
						ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                        OnBarButtonItemClicked(bn);
						if (bn.Handled) 
						{
							return;
						}

						//Navigate one backward
						this.CurrentTable.CurrentRecordManager.Navigate(-1);                        
						
						this.ensureCurrentRecordVisible = true;
						break;
					}

					case "NEXT":
					{
						ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                        OnBarButtonItemClicked(bn);
						if (bn.Handled) 
						{
							return;
						}
						
						//Navigate one forward
						this.CurrentTable.CurrentRecordManager.Navigate(1);
                        
						this.ensureCurrentRecordVisible = true;
						break;
					}

					case "GOTOPAGE":
						// The page number comes in the attribute name and the bar-button ID in the
						// value. A page below 1 is ignored before the click event is raised. A
						// page past the end is pulled back by DoDataBound.
						string newCurrentPageString = attributename;

						if (newCurrentPageString!=null && newCurrentPageString != string.Empty)
						{
							int newCurrentPage = Convert.ToInt32(newCurrentPageString);                            
							if (newCurrentPage >= 1)
							{
								ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
								ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                                OnBarButtonItemClicked(bn);
								if (bn.Handled) 
								{
									return;
								}

								this.CurrentPage = newCurrentPage;
								DoDataBound();
							}  
						}
						break;

					case "CHANGEPAGESIZE":
						CheckBrowseMode();
						// The size comes in the attribute name, and negative sizes are ignored. A
						// size of 0 is accepted, and DoDataBound then skips binding because it
						// requires PageSize above 0.
						int newPageSize = Convert.ToInt32(attributename);
						if(newPageSize >= 0)
						{
							ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
							ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                            OnBarButtonItemClicked(bn);

							if (bn.Handled) 
							{
								return;
							}

							this.PageSize = newPageSize;
							DoDataBound();
						}
						break; 
						
					case "POSTEDIT":
					{						
						bool fCustomBarClick = true;
						// Unlike START_EDIT, any "BB" event parses the value as a bar-button ID,
						// even when it is empty.
						if (eventType == "BB") 
						{
							ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
							ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                            OnBarButtonItemClicked(bn);
							fCustomBarClick = !bn.Handled;
						}

						if(fCustomBarClick)
						{							
							// Commits the edit, then rebinds so the saved values are shown.
							this.CurrentTable.EndEdit();
							this.ensureCurrentRecordVisible = true;
							this.DoDataBound();
						}
						break;  
					}

					case "CANCELEDIT":
					{
						bool fCustomBarClick = true;
						if (eventType == "BB") 
						{
							ButtonBarItem barItem = this.ParseBarButtonID(eventvalue);
							ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                            OnBarButtonItemClicked(bn);
							fCustomBarClick = !bn.Handled;
						}

						if(fCustomBarClick)
						{							
							// Cancelling does not rebind.
							this.CurrentTable.CancelEdit();
						}
						break; 
					}
                    
					case "DELETE":
					{
						bool fCustomBarClick = true;
						if (eventType == "BB") 
						{
							// Builds a new DeleteRow item instead of parsing the value, so
							// handlers receive an item that belongs to no bar.
							ButtonBarItem barItem = new ButtonBarItem(ButtonBarItemType.DeleteRow);
							ButtonBarItemClickEventArgs bn = new ButtonBarItemClickEventArgs(barItem);
                            OnBarButtonItemClicked(bn);
							fCustomBarClick = !bn.Handled;							
						}

						if(fCustomBarClick)
						{
						    // With no current record, nothing is deleted, but DoDataBound still
						    // runs.
						    if (this.CurrentTable.CurrentRecord != null) 
						    {
						        if (CurrentTable.CurrentRecordManager != null)
						        {
						            // A control bound through DataSourceID deletes through the
						            // record manager. Otherwise the record deletes itself.
						            if (IsBoundUsingDataSourceID)
						            {
						                CurrentTable.CurrentRecordManager.DeleteCurrentRecord();
						            }
						            else
						            {
						                CurrentTable.CurrentRecord.Delete();
						            }
						        }
						        else
						        {
						            CurrentTable.CurrentRecord.Delete();
						        }
						    }
						    
						    DoDataBound();
						}
						break;  
					}

					case "CUSTOM":
						// Only raises the click event. Any further action is left to the handlers.
						ButtonBarItem barItemz = this.ParseBarButtonID(eventvalue);
						ButtonBarItemClickEventArgs bnc = new ButtonBarItemClickEventArgs(barItemz);
                        OnBarButtonItemClicked(bnc);
						break;
					default:
						break;
				}//case
			}//if		
		}

        static string EscapeFilterLiteral(string value)
        {
            // A null value escapes to an empty string.
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("'", "''");
        }

        bool IsTemplatedColumn(GridVisibleColumnDescriptor gcd) 
        {
            // Looks the column up by the visible column's name in Columns. A column counts as
            // templated when its ItemTemplate is set.
            return (TableDescriptor.Columns[gcd.Name].ItemTemplate != null);
        }

        void ParseFilterConditionString(string s, GridColumnDescriptor gcd)
        {
            // Fields are tab-separated: the filter name, the logical operator, then operator/value
            // pairs. For example, "Price\tAnd\tGreaterThan\t10\tLessThan\t50" gives a filter named
            // Price with two And-joined conditions.
            string [] clientState = s.Split('\t'); //tab is non writable in textbox

            // The descriptor takes its name from the first field, not from the column passed in.
            RecordFilterDescriptor rfdNew = new RecordFilterDescriptor(clientState[0]);

            //0=Name,1=Logical operator,2..=operator/value pairs
            if (clientState[1] == "Or")
            {
                rfdNew.LogicalOperator = FilterLogicalOperator.Or;
            }
            else
            {
                rfdNew.LogicalOperator = FilterLogicalOperator.And;
            }

            // Each pass reads an operator at i, then a value at ++i, so i moves two fields per
            // pair.
            for (int i = 2; i < clientState.Length; i++)
            {
                //Get the compare operator.
                FilterCompareOperator fco = new FilterCompareOperator();
                // An operator name that is not listed leaves fco at the enum's default value.
                switch (clientState[i])
                {
                    case "Equal":
                        fco = FilterCompareOperator.Equals;
                        break;
                    case "NotEquals":
                        fco = FilterCompareOperator.NotEquals;
                        break;
                    case "GreaterThan":
                        fco = FilterCompareOperator.GreaterThan;
                        break;
                    case "GreaterThanOrEqualTo":
                        fco = FilterCompareOperator.GreaterThanOrEqualTo;
                        break;
                    case "LessThan":
                        fco = FilterCompareOperator.LessThan;
                        break;
                    case "LessThanOrEqualTo":
                        fco = FilterCompareOperator.LessThanOrEqualTo;
                        break;
                    case "Like":
                        fco = FilterCompareOperator.Like;
                        break;
                    case "Match":
                        fco = FilterCompareOperator.Match;
                        break;
                }//end switch
                rfdNew.Conditions.Add(fco, clientState[++i]);
            }//end for
            // The descriptor is added only when at least one field follows the name and operator.
            if (clientState.Length > 2)
            {
                gcd.TableDescriptor.RecordFilters.Add(rfdNew);
            }
        }

		void ResizeColumn(string activeElement, string assistElement)
		{
			bool transposed;
			GridTable gridTable = null;
			GridColumnDescriptor gcd = Utils.GetColumnFromKey(
				activeElement, this.Table, out gridTable, out transposed);
			
            // A key that does not resolve to a column is ignored. Otherwise the value is parsed as
            // an integer width.
            if(gcd != null)
			{
				gcd.Width = Convert.ToInt32(assistElement);
			}
		}
        
        #region Paging helper        
        void DoDataBound() 
        {            
            DataSourceView dataView = GetData();
          
            // Nothing is rebound when the view cannot page or PageSize is 0, so verbs that call
            // this method change no bound data in that case.
            if (dataView.CanPage && this.PageSize > 0)
            {
			    // make sure we are still on a valid page after our size change has been applied
			    if(this.CurrentPage > this.Pages)
			    {
			        // A page past the end is moved back to the last page before rebinding.
			        // Example: a page size change from 12 to 25 on 30 rows while on page 3
			        // leaves CurrentPage at 2.
			        this.CurrentPage = Math.Max(1, this.Pages);
			    }

			    this.DataBind();

			    // Runs only after a rebind has taken place.
			    this.TableDescriptor.EnableOneTimePopulate();
            }
        }
        #endregion

		[Syncfusion.Documentation.DocumentationExclude]
		public void RaisePostBackEvent(string eventArgument) 
		{         
                // Every postback argument addressed to this control goes through
                // ProcessClientEvent.
                this.ProcessClientEvent(eventArgument);            
        }

		void SetCurrentElement(Element e) 
        {
			// Unselect everything
			ClearAllSelectedRecords();
			
			// The element becomes current on its own parent table, which may be a nested table and
			// not the top-level one.
			e.ParentTable.CurrentElement = e;
        }

        SortingOrder GetNewSortingOrder(SortingOrder currentOrder)
        {
            // Ascending becomes Descending, while None and Descending become Ascending. None is
            // never returned, so repeated clicks alternate between the two directions.
            switch(currentOrder)
            {
                case SortingOrder.Ascending:
                    return SortingOrder.Descending;
                case SortingOrder.None:
                case SortingOrder.Descending:
                    return SortingOrder.Ascending;
            }
            return SortingOrder.Ascending;
        }

        SortingOrder GetCurrentSortingOrder(GridColumnDescriptor column) 
        {
            SortingOrder order = SortingOrder.None;

            // The column is looked up by MappingName. A column that is not sorted reports None.
            int sortIndex = column.TableDescriptor.SortedColumns.IndexOf(column.MappingName);
            if (sortIndex != -1)
            {
                if (column.TableDescriptor.SortedColumns[sortIndex].SortDirection == System.ComponentModel.ListSortDirection.Ascending)
                {
                    order = SortingOrder.Ascending;
                }
                else
                {
                    order = SortingOrder.Descending;
                }
            }

            return order;
        }
        
        void SetNewSortingOrder(GridColumnDescriptor column, SortingOrder order)
        {
            // None removes the column from SortedColumns. The other two orders either add the
            // column or update its direction, so each column appears at most once.
            switch(order)
            {
                case SortingOrder.None:
                    column.TableDescriptor.SortedColumns.Remove(column.MappingName);
                    break;
                case SortingOrder.Ascending:
                {
                    if(!column.TableDescriptor.SortedColumns.Contains(column.MappingName))
                    {
                        column.TableDescriptor.SortedColumns.Add(
                            column.MappingName,System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        column.TableDescriptor.SortedColumns[column.MappingName].SortDirection =
                            System.ComponentModel.ListSortDirection.Ascending;
                    }
                    break;
                }
                case SortingOrder.Descending:
                {
                    if(!column.TableDescriptor.SortedColumns.Contains(column.MappingName))
                    {
                        column.TableDescriptor.SortedColumns.Add(
                            column.MappingName,System.ComponentModel.ListSortDirection.Descending);
                    }
                    else
                    {
                        column.TableDescriptor.SortedColumns[column.MappingName].SortDirection =
                            System.ComponentModel.ListSortDirection.Descending;
                    }
                    break;
                }
            }
        }

        void ChangeSorting(GridColumnDescriptor column, GridTable table, bool colHeader)
        {
            // Clicks on a column header go to ChangeColumnSorting, and all other clicks go to
            // ChangeGroupSorting.
            if(colHeader)
            {
                ChangeColumnSorting(column, table);
            }
            else
            {
                ChangeGroupSorting(column, table);
            }
        }

     	static SortingOrder ToSortingOrder(System.ComponentModel.ListSortDirection lsd) 
        {
			// Only Ascending maps to Ascending. Every other direction maps to Descending.
			if (lsd == System.ComponentModel.ListSortDirection.Ascending) 
			{
				return SortingOrder.Ascending;
			}
			return SortingOrder.Descending;
		}

		static System.ComponentModel.ListSortDirection ToListSortDirection(
			SortingOrder sortingOrder) 
		{
			// Only Descending maps to Descending, so None becomes Ascending.
			if (sortingOrder == SortingOrder.Descending) 
			{
				return System.ComponentModel.ListSortDirection.Descending;
			}
			return System.ComponentModel.ListSortDirection.Ascending;
        }
    }
}
