using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Security.Principal;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using Syncfusion.Windows.Utils;
using Syncfusion.Grouping.Design;
using Syncfusion.Grouping;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls.Tools.Design;
using Syncfusion.Web.UI.WebControls.Grid;
using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using EM = Syncfusion.Grouping;
using WebTable = System.Web.UI.WebControls.Table;
using Syncfusion.Styles;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
    /// Represents the outline and behavior for a Syncfusion Grid Grouping web control.
    /// This class provides core UI behavior for settings as well as for grouping and
    /// hierarchically arranging items in a grid.
	/// </summary>
    public partial class GridGroupingControl : CallbackDataBoundControl, IAutoFormat, IImagePropertiesOwner, IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, EM.ITableEventsTarget
    {
		/// <summary>
		/// Renders the div used while dragging a column header, built from the sample cell
		/// collected for this table and column. The sample's child controls are restyled only while
		/// they are written and are then restored. Nothing is written when no samples exist for the
		/// table.
		/// </summary>
		private void RenderDraggingHeader( HtmlTextWriter writer, GridTable table, GridColumnDescriptor gcd,TableItemStyle draggingHeaderStyle)
		{
			Hashtable htSC = headerSamples[ table ] as Hashtable;
			if ( htSC == null )
			{
				return;
			}

			writer.AddAttribute( HtmlTextWriterAttribute.Id, RenderID+"+"+ Utils.GetDragHeaderKey(table, gcd));
			if (this.Enabled)
			{
				writer.AddAttribute ("onselectstart", "return false;");
				writer.AddStyleAttribute("-moz-user-select", "none");
				writer.AddAttribute("onmouseout", "OnDragHeaderMouseOut(event)");
				writer.AddAttribute("onmouseup", "OnDragHeaderMouseUp(event)");
				writer.AddAttribute ("language","javascript");
				if (HotTrack && FlatStyle && Enabled)
				{
					writer.AddAttribute("onmousemove", "OnHeaderMouseMove(event, false, false, \"\", \"\")");
					writer.AddAttribute("onmousedown", "OnDHMDown(event)");
				}
			}
			
			// Attributes queued on the writer from here on attach to the div opened below.
			RenderUtils.AddHiddenElementAttributes( writer );

			TableCell tc = htSC[ gcd.Name ] as TableCell;
			if ( tc != null )
			{
				draggingHeaderStyle.AddAttributesToRender(writer);
				writer.RenderBeginTag( HtmlTextWriterTag.Div );

				for ( int i = 0; i < tc.Controls.Count; i++ )
				{
					string strBkColor = null;
					string borderColor = null;
					
					WebControl theControl = tc.Controls[ i ] as WebControl;

					if ( theControl != null )
					{
						// The previous value is kept so the shared control can be restored after
						// rendering.
						strBkColor = theControl.Style["background-color"];
						theControl.Style.Add( "background-color", ColorTranslator.ToHtml(this.DraggingHeaderBackColor) );
						Color clrBorder = this.DraggingHeaderBorderColor;
						if (!clrBorder.IsEmpty && FlatStyle)
						{
							borderColor = theControl.Style["border-color"];
							theControl.Style.Add( "border-color", ColorTranslator.ToHtml(this.DraggingHeaderBorderColor) );
						}
					}
					// The CSS class is swapped to RenderID + "DH" only for non-flat hot tracking,
					// and restored right after rendering.
					HeaderControl hc = (!FlatStyle && HotTrack) ? tc.Controls[i] as HeaderControl : null;

					string css = "";
					if ( hc != null ) 
					{
						css = hc.CssClass;
						hc.CssClass = RenderID + "DH";
					}

					tc.Controls[ i ].RenderControl( writer );
					if (hc != null)
					{
						hc.CssClass = css;
					}
					
					if ( theControl != null ) 
					{
						// The cell instance is shared with headerSamples, so the original styles
						// are put back for any later rendering of it.
						theControl.Style.Add( "background-color", strBkColor );
						if (!DraggingHeaderBorderColor.IsEmpty && FlatStyle)
						{
							theControl.Style.Add("border-color", borderColor);
						}
					}
				}
				writer.RenderEndTag();

				writer.WriteLine("");
			}
		}

		/// <summary>
		/// Only the first cell registered for a column name within a table is kept, and later
		/// duplicates are ignored. The table's entry is created on first use.
		/// </summary>
		private void AddSampleColHeaderCell( GridTable table, GridColumnDescriptor gcd, TableCell cell )
		{
			if ( headerSamples[ table ] == null )
			{
				headerSamples[ table ] = new Hashtable();
			}

			Hashtable htSC = (Hashtable) headerSamples[ table ];

			if ( htSC[ gcd.Name ] == null )
			{
				htSC[ gcd.Name ] = cell;
			}
		}
		#region Form Editing handling

		/// <summary>
		/// CurrentRecord is checked first because CurrentFormEditMode dereferences it.
		/// </summary>
		private bool IsInFormEditMode()
		{
			return CurrentTable.CurrentRecord != null && IsEditing && CurrentFormEditMode() != TableEditMode.Normal;
		}

		/// <summary>
		/// Requires CurrentTable.CurrentRecord to be non-null, because CurrentFormEditMode
		/// dereferences it.
		/// </summary>
		private bool IsInlineFormEditMode()
		{
			TableEditMode mode = CurrentFormEditMode();
			return mode == TableEditMode.UseInlineForm || mode == TableEditMode.UseInlineTemplateForm;
		}

		private TableEditMode CurrentFormEditMode()
		{
			return ((GridTableDescriptor) CurrentTable.CurrentRecord.ParentTableDescriptor).FormEditMode;
		}

		private ITemplate CurrentFormEditTemplate()
		{
			return ((GridTableDescriptor) CurrentTable.CurrentRecord.ParentTableDescriptor).FormModeTemplate;
		}

		private ITemplate CurrentInlineFormEditTemplate()
		{
			return ((GridTableDescriptor) CurrentTable.CurrentRecord.ParentTableDescriptor).InlineFormModeTemplate;
		}

		#endregion

		/// <summary>
		/// Overrides Control.EnsureChildControls()
		/// </summary>
		protected override void EnsureChildControls()
		{
			base.EnsureChildControls();
		}

		/// <summary>
		/// Indiciates whether control hierarchy has to be recreated right after control is removed from viewstate
		/// or later (may further the removal of buttons if template is available)
		/// </summary>
		/// <returns>Return whether control hierarchy has to be recreated right after control is removed from viewstate
		/// or later (may further the removal of buttons if template is available)</returns>
		private bool ShouldCreateChildrenOnLoad()
		{
			return IsEditing || AreTemplatesAvailable();
		}

		/// <summary>
		/// Checks if templates are available for the current table settings.
		/// If templates are available (not null) then recreate child controls on page load to recover previous state
		/// if templates are not available (eg null) the child controls are not recreated on postback
		/// this improves performance since child controls do not need to be fully recreated on each callback
		/// </summary>
		/// <returns>
		/// True, if templates are available; false, otherwise
		/// </returns>
		private bool AreTemplatesAvailable()
		{
			if (ButtonTemplate != null)
			{
				return true;
			}

			if (Table != null)
			{
				GridTableDescriptor tableDescriptor = Table.TableDescriptor;
                if (tableDescriptor.AreTemplatesAvailable())
                {
                    return true;
                }

				// Only direct RelatedMasterDetails relations of the top-level descriptor are
				// inspected. Deeper levels are not.
				foreach (GridRelationDescriptor relation in tableDescriptor.Relations)
				{
					if (relation.RelationKind == RelationKind.RelatedMasterDetails)
					{
						if (relation.ChildTableDescriptor.AreTemplatesAvailable())
						{
							return true;
						}
					}
				}
			}

			foreach (ButtonBar buttonBar in ButtonBars)
			{
				if (buttonBar.AreTemplatesAvailable())
				{
					return true;
				}
			}

			return false;
		}

        private void RecreateControlHierarchy()
        {
            // Values are saved before the hierarchy is cleared and reapplied after it is
            // recreated. Reversing this order would lose them.
            this.SaveControlValues();
            this.ClearControlHierarchy();
            this.CreateControlHierarchy();
            this.UpdateControlValues();
        }

        /// <summary>
        /// Creates the select arguments that need to be passed in order to perform the data binding operation.
        /// </summary>
        /// <returns>
        /// An instance of the <see cref="T:System.Web.UI.DataSourceSelectArguments" /> class that contains the select arguments that need to be passed in order to perform the data binding operation.
        /// </returns>
        protected override DataSourceSelectArguments CreateDataSourceSelectArguments()
        {
            DataSourceSelectArguments dss = new DataSourceSelectArguments();
            DataSourceView view = this.GetData();
            if (view.CanPage)
            {
                if (view.CanRetrieveTotalRowCount)
                {
                    dss.RetrieveTotalRowCount = true;
                    dss.MaximumRows = this.PageSize;
                    if (TableDescriptor.SortedColumns.Count > 0)
                    {
                        string str = string.Empty;
                        // Builds a comma-separated sort expression in SortedColumns order. For
                        // example, A ascending then B descending gives "A,B DESC".
                        foreach (SortColumnDescriptor sortColumn in TableDescriptor.SortedColumns)
                        {
                            str += sortColumn.Name;
                            if (sortColumn.SortDirection == ListSortDirection.Descending)
                            {
                                str += " DESC"; ;
                            }
                            str += ",";
                        }
                        str = str.TrimEnd(',');
                        dss.SortExpression = str;
                    }
                }
                else
                {
                    // -1 is used when the view cannot report a total row count.
                    dss.MaximumRows = -1;
                }
                // CurrentPage is 1-based here. For example, PageSize 10 and CurrentPage 3 give
                // StartRowIndex 20. This is set even when MaximumRows is -1.
                dss.StartRowIndex = this.PageSize * (this.CurrentPage - 1);
            }
            return dss;
        }

        
        /// <summary>
        /// Creates the control hierarchy for the GridGroupingControl.
        /// </summary>
        public void CreateControlHierarchy()
        {
            // save the current sorting state to reestablish it after the control 
            // hierarchy has been created
            StoreSortedColumns();

			if ( m_bControlsCreated )
				return;
            if (this.UseAutoFormat)
            {
                GridAutoFormatSettingBase actAutoFormat = this.OwnAutoFormatImpl.GetCurrentAutoFormat();
                // At design time the appearance is replaced by the auto format. At run time the
                // auto format is applied onto the existing appearance with ApplyNew.
                if (DesignTime)
                {
                    Appearance.InitializeFrom(actAutoFormat.Appearance);
                }
                else
                {
                    Appearance.ModifyAppearance(actAutoFormat.Appearance, Syncfusion.Styles.StyleModifyType.ApplyNew);
                }
            }
			else
			{
				if ( DesignTime )
				{
					GridTableOptionsStyleInfo.Reset();					  //Reset static if switching from one DesignTime Environment to another								
					GridTableOptionsStyleInfo defaultOptions = GridTableOptionsStyleInfo.Default;
                    Appearance.Reset();
				}
			}
		
			ResolveResourceFiles();
			EnsureEngineInit();

			EnsureCurrentElement();
			// These caches and references are filled during this build, so stale entries from an
			// earlier build must be dropped first.
			CurrentRow = null;
			visibleSelectedRows.Clear();
			this.headerSamples.Clear();
			
			pic = null;
			this.htTablesByTdid.Clear();
			curFormEditCell = null;
            topLevelTable = null;
            nestedTableRendered = false;
			
			// This is set before any child is built, so a nested call made during the build
			// returns at the guard above.
			m_bControlsCreated = true;

			for ( int n = 0; n < ButtonBars.Count; n++ )
			{
				if ( ButtonBars[n].Visible && ButtonBars[n].RelativePosition == RelativePosition.AboveGrid )
				{
					// Bar tables are created only when a visible bar needs them. Controls render
					// in the order they are added, so this one precedes the grid.
					if ( tableButtonBarUp == null )
					{
						tableButtonBarUp = new System.Web.UI.WebControls.Table();
						this.Controls.Add( tableButtonBarUp );
					}
					AddButtonBarRow( tableButtonBarUp, ButtonBars[n] as ButtonBar);
				}
			}

			// The grid table is built unless a non-inline form edit is active. In that case the
			// whole grid is replaced by a single cell holding the edit form.
			if ( !IsInFormEditMode() || IsInlineFormEditMode() )
			{
				bool bAdd = true;
				topLevelTable = CreateWebTable( Table.TopLevelGroup, false, out bAdd );
                topLevelTable.ID = this.ID +"~OT~";
				// bAdd is false when a TableScroller wraps the table. The scroller was already
				// added to Controls, so adding the table as well would render it twice.
				if(bAdd)
				{
					Controls.Add(topLevelTable);
				}

				if(ShowGroupDropArea)
					this.InitializeGroupDropArea(topLevelTable, Table);

				EnsureCurrentElementVisible();

				InitHtmlTableFromGridTable( topLevelTable, Table, Table.TopLevelGroup, CurrentPage, PageSize );
			}
			else
			{
				Record rec = CurrentTable.CurrentRecord;
				// The row index is the record's position among its own child table's display
				// elements.
				CurrentRow = new GridRow( rec, rec.ParentTable as GridTable, this, rec.ParentChildTable.DisplayElements.IndexOf( rec ) );

				GridFormEditCell cell = new GridFormEditCell( rec );
				curFormEditCell = cell;

				topLevelTable = new System.Web.UI.WebControls.Table();
				topLevelTable.Rows.Add( new TableRow() );
				topLevelTable.Rows[0].Cells.Add( cell );
				Controls.Add(topLevelTable);
				
				ITemplate tpl = CurrentFormEditTemplate();
				// The template form is used only in UseTemplateForm mode with a non-null template.
				// Otherwise the default form is built.
				if ( CurrentFormEditMode() == TableEditMode.UseTemplateForm && tpl != null )
				{
					tpl.InstantiateIn(cell);
					cell.DataBind();
				}
				else
					InitDefaultEditModeForm();
			}


			for ( int n = 0; n < ButtonBars.Count; n++ )
			{
				if ( ButtonBars[n].Visible && ButtonBars[n].RelativePosition == RelativePosition.BelowGrid )
				{
					if ( tableButtonBarDown == null )
					{
						tableButtonBarDown = new System.Web.UI.WebControls.Table();
						this.Controls.Add( tableButtonBarDown );
					}
					AddButtonBarRow( tableButtonBarDown, ButtonBars[n]);
				}
			}

			if ( tableScroller != null )
			{
				// this is to workaround the problem
				// that the scrolling doesn't work correctly
				// for the first time when the column widths aren't set
				// in percent
				if ( this.Height == Unit.Empty )
				{
					topLevelTable.Width = Unit.Percentage(100);
				}
				if ( this.Width == Unit.Empty )
				{
					topLevelTable.Height = Unit.Percentage(100);
				}

                // Frozen rows and columns are turned off whenever a nested table was rendered.
                if (nestedTableRendered)
                {
                    tableScroller.FrozenCols = 0;
                    tableScroller.FrozenRows = 0;
                }
			
				tableScroller.EnsureChildControls();
				tableScroller.ShouldRestoreScrollPosition = this.m_bShouldRestoreScrollPosition;

				// scroll the grid so that the current record appears
				// in view
				if ( this.EnsureCurrentRowVisibility )
					ScrollToCurrentRecord();
			}
			RestoreSortedColumn();

			OnBeforeRender( EventArgs.Empty );
		}

		/// <summary>
		/// Adds the client id and the client-side event handler attributes of the control.
		/// </summary>
		/// <param name="writer">The writer to render to.</param>
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute( HtmlTextWriterAttribute.Id, this.ClientID );

			if (Attributes["ClientOnContextMenu"] != String.Empty)
				writer.AddAttribute("ClientOnContextMenu", Attributes["ClientOnContextMenu"]);

			if(ClientSideOnSelectionChanged != string.Empty)
				writer.AddAttribute("ClientOnSelectionChanged", ClientSideOnSelectionChanged);
			
			if(ClientSideOnRecordClick!=string.Empty)
				writer.AddAttribute("ClientOnRecordClick", ClientSideOnRecordClick);			
		}

        /// <summary>
        /// Restore the SortedColumns from the m_scdcStoredSortedColumns collection.
        /// </summary>
        private void RestoreSortedColumn()
        {
            TableDescriptor.SortedColumns.InitializeFrom(this.m_scdcStoredSortedColumns, false);
        }
        /// <summary>
        /// Read SortedColumns from the Table and store them in the m_scdcStoredSortedColumns collection.
        /// </summary>
        private void StoreSortedColumns()
        {
            this.m_scdcStoredSortedColumns = TableDescriptor.SortedColumns.Clone();
        }

        /// <summary>
        /// Clear the list of SortedColumns.
        /// </summary>
        private void ClearSortedColumns()
        {
            TableDescriptor.SortedColumns.InitializeFrom(
                SortColumnDescriptorCollection.Empty, false);
        }

        ///<summary>
		///Fires after Control hierarchy was created, but before rendering.
		///</summary>
		[
		Description("Occurs after Control hierarchy is created, but before rendering."),
		Category("Look and Feel")
		]
		public event BeforeRenderEventHandler BeforeRender
		{
			add { q += value; }
			remove { q -= value; }
		}

		/// <summary>
		/// Raises the BeforeRender event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnBeforeRender( EventArgs e )
		{
			if ( q != null )
				q( this, e );
		}

        /// <summary>
        /// Scrolls the table so that the CurrentRecord appears in view.
        /// </summary>
        private void ScrollToCurrentRecord()
        {
        
			if(CurrentRow != null)
			{
				// the following if condittion prevents the scrolling to the current cell
                if (Page.IsPostBack || Page.IsCallback) 
				{
					// The id is built from "TR", the row level and the row key, which is how the
					// client locates the row to scroll to.
					string gridJsKeyString = CreateElementId("TR", CurrentRow.Level, CurrentRow.GetKey());

					tableScroller.ScrollToRow( gridJsKeyString );
				}
			}
		}

		private WebTable CreateWebTable( ChildTable ctable, bool bIsChildTable, out bool addTableToControlHierarchy )
		{
			ChildTable savedCTable = ctable;

			WebTable	gGrid = new TableWithColGroups( this );
			addTableToControlHierarchy = true;

			// A scroller is created only for the top-level table outside design time, and only
			// when Width or Height is set. The table then lives inside the scroller, and the
			// caller must not add it again.
			if ( !DesignTime && !bIsChildTable )
			{
				if ( !Width.Equals(Unit.Empty) || !Height.Equals(Unit.Empty) )
				{
					tableScroller = new TableScroller( gGrid, DesignTime );
					System.Web.UI.WebControls.Unit h = this.Height;
					if ( !h.IsEmpty )
					{
						tableScroller.ClientHeight = this.Height;
					}
					if ( !this.Width.IsEmpty )
					{
						tableScroller.ClientWidth = this.Width;
					}
					tableScroller.FrozenCols = this.FrozenColumns;
					tableScroller.FrozenRows = this.FrozenRows;
					tableScroller.ID = this.ID + "XXtablescrollerXX";

					this.Controls.Add( tableScroller );
					addTableToControlHierarchy= false;
				}
			}

            //Get Every Relation Name for each child table (including the Top Level group)
            string tdid = string.Empty;
            // The path is built from the innermost table outward by prepending each relation name.
            // For example, a table nested under relation "Details" inside a record reached through
            // "Orders" gives "TopGroupTag+Orders+Details".
            while(ctable != null)
            {
                if(tdid == string.Empty)
                    tdid = GetRelationName(ctable);
                else
                    tdid = GetRelationName(ctable) + "+" + tdid;

                if (ctable.ParentNestedTable != null)
                {
                    ctable = ctable.ParentNestedTable.ParentRecord.ParentChildTable;
                }
                else
                    ctable = null;
					

            }
            gGrid.Attributes.Add("tdid", tdid);   

            if (AllowDragSelectForCopy)
            {
                gGrid.Attributes.Add("onmousedown", "_sfSelectMgr.Register( this, 4, _sfGridSelectionManager.BeginDragging, _sfGridSelectionManager.DoDragging, _sfGridSelectionManager.StopDragging, null );");                    
            }

			// Tables with the same relation path share one tdid. Only the first table registered
			// for a tdid is kept, and later ones are not stored.
			if ( htTablesByTdid[ tdid ] == null )
			{
				htTablesByTdid[ tdid ] = savedCTable;
			}

            gGrid.Style.Add("-moz-user-focus", "normal");
            gGrid.Style.Add("-moz-outline-style", "none");
			if(this.BorderCollapse == BorderCollapse.Separate)
				gGrid.Style.Add("border-collapse", "separate");
			
			if ( ControlStyleCreated )
			{
                gGrid.ApplyStyle(this.ControlStyle);
                if (this.UseAutoFormat)
                {
                    GridAutoFormatSettingBase actAutoFormat = this.OwnAutoFormatImpl.GetCurrentAutoFormat();
                    gGrid.CssClass = actAutoFormat.BaseCssClass;
                }
			}
			else
			{
                // These defaults apply only when no ControlStyle was created.
                gGrid.GridLines = GridLines.Both;
				gGrid.CellPadding = 0;
				gGrid.CellSpacing = 0;
			}
			if ( bIsChildTable )
			{
				// Child tables never keep a Height copied from the control style.
				gGrid.Height = System.Web.UI.WebControls.Unit.Empty;
			}
			gGrid.TabIndex = this.TabIndex;

			if ( this.Enabled && !this.DesignTime )
			{
				gGrid.Attributes.Add("hidefocus", "true");
				gGrid.Attributes.Add("onkeydown", "OnGKeyDown(event);");
				gGrid.Attributes.Add("onfocusin", "EG_OnFocusIn(event)");
				gGrid.Attributes.Add("onfocusout", "EG_OnFocusOut(event)");
				gGrid.Attributes.Add("onfocus", "EG_OnFocus(event)");
				gGrid.Attributes.Add("onblur", "EG_OnBlur(event)");
			}

			return gGrid;
		}

        /// <summary>
        /// On Ajax the nested tables can be identified on the client side by their relation names. So this method helps to get the relation name.
        /// </summary>
        /// <param name="ctable">The child table.</param>
        /// <returns>The relation name of the child table.</returns>
        private string GetRelationName(ChildTable ctable)
        {
            if (ctable == Table.TopLevelGroup)
            {
                return Utils.TopGroupTag;
            }
            else
            {
                // The nested table's position in the parent record's NestedTables is used as an
                // index into the parent descriptor's Relations. This relies on both lists having
                // the same order and length.
                int index = ctable.ParentNestedTable.ParentRecord.NestedTables.IndexOf(ctable.ParentNestedTable);
                return ((GridTableDescriptor)((GridTable)ctable.ParentNestedTable.ParentRecord.ParentTable).TableDescriptor).Relations[index].Name;
            }
            
        }
        
		private void InitHtmlTableFromGridTable(WebTable table,GridTable gTable,ChildTable cTable,int curPage,int pageSize) 
		{
            // setup column groups and col lists
            this.AddColGroups(table, gTable);

            
            DataSourceSelectArguments args = base.SelectArguments;
            // TotalRowCount other than -1 means the data source already returned just the current
            // page, so all of its rows are rendered and paging is skipped.
            if (args.TotalRowCount != -1)
            {
                //what this means is that we are using the DataSourceCapabilities of the underlying data source to populate the grid
                //the datasource will update our TotalRecords and TotalPages and allow only for the records that fall onto the current page.
                TopLevelGroupOptions.BeginUpdate();
                // Caption example: 45 total rows, StartRowIndex 40, pageSize 10. The end index 50
                // is capped to 45, giving "45 Items ( Showing 41 to 45 )". With pageSize 0 the end
                // index is always the total.
                string pageIndexStr = "{0} Items ( Showing {1} to {2} )";
                int endIndexCount = args.StartRowIndex + pageSize;
                if (endIndexCount > args.TotalRowCount || pageSize ==0)
                    endIndexCount = args.TotalRowCount;

                string info = string.Format(pageIndexStr, args.TotalRowCount.ToString(), args.StartRowIndex + 1, endIndexCount);
                TopLevelGroupOptions.CaptionText = info;                    
                TopLevelGroupOptions.EndUpdate();
                //since we already are assured that each page has at most pageSize elements, and there are totalRecords, we dont need paging support.
                this.RenderAll(table, gTable, cTable);
                return;
            }
            else if (!this.IsPagingOn(curPage, pageSize))
            {
                this.RenderAll(table, gTable, cTable);
                return;
            }
            
			// firstRecordRow is the index of the first display element that is neither a group
			// caption nor None. It stays -1 if there is no such element.
			int j = -1;
			int firstRecordRow = -1;
			foreach ( EM.Element elem in cTable.DisplayElements )
			{
				j++;
				if ( elem.Kind != DisplayElementKind.GroupCaption && elem.Kind != DisplayElementKind.None )
				{
					firstRecordRow = j;
					break;
				}
			}
            

			int columnCount = 0;

            columnCount = gTable.TableDescriptor.GroupedColumns.Count;

			// Used for grouping visible rows
            GroupVisibleElementsInfo	gvei  = new GroupVisibleElementsInfo();
            gvei.TotalChildCount = gTable.FilteredRecords.Count;
			GridPageInfo	gpi  = new GridPageInfo( pageSize, curPage, ensureCurrentRecordVisible, ArePageIndicesRendered );

			// Create the page info for each page.
			// In the process, compute and store all information to group the
			// indent cells and info cells horizontal and vertical
			ParseGroupsAndCreatePages(cTable, cTable, ref firstRecordRow, pic = new PageInfoCollection( gpi ));

			pic.EndParsing( this );

			// The parsed pages may suggest another page, for example the one holding the current
			// record. CurrentPage is moved there before rendering.
			if(pic.SuggestedVisiblePage != CurrentPage)
				CurrentPage = pic.SuggestedVisiblePage;

			// Render the visible page latest
			RenderVisiblePage(table, gTable, cTable, pic.VisiblePage, gpi, pic.CurrentRecordPage == CurrentPage);
		}

        private bool IsRowHeaderVisible(GridTable gTable)
        {            
            if ( gTable.TableOptions.ShowRowHeader && gTable.DefaultRowHeaderWidth > 0 )
                return true;

            return false;
        }

        private int GetIndentColsCount(GridTable gTable)
        {
            // The indent count includes a slot for the row header, which is removed when the
            // header is hidden or has zero width.
            int colIndentCount = gTable.TableDescriptor.GetColumnIndentCount();
            if (!this.IsRowHeaderVisible(gTable))
                colIndentCount--;
            return colIndentCount;
        }

        private int GetVisibleColsCount(GridTable gTable)
        {
            return this.GetIndentColsCount(gTable)
                + gTable.TableDescriptor.VisibleColumns.Count;
        }

        private void AddColGroups(WebTable table, GridTable gTable)
        {
            TableColGroup cg;
            int j;
            // compute # of columns for colgroup
            int visibleColumnsCount = GetVisibleColsCount(gTable);

            // if auto layout : generate cols with width -1
            if (this.TableLayoutMode != TableLayoutMode.Fixed)
            {
                cg = new TableColGroup();
                // In auto layout every col is emitted with width -1.
                for (j = 1; j <= visibleColumnsCount; j++)
                {
                    cg.Cols.Add(new TableColGroupCol(-1));
                }
                ((TableWithColGroups)(table)).ColGroup = cg;
                return;
            }

            // (else) fixed layout: generate cols

            int colIndentCount = GetIndentColsCount(gTable);
            bool showRowHeader = IsRowHeaderVisible(gTable);
            // When indent columns exist, only the first data column is narrowed by
            // DefaultIndentWidth, and only once. For example, a Width of 100 with an indent width
            // of 20 gives a col of 80.
            bool isIndentMixCellColunm = (!showRowHeader && colIndentCount > 0) || (colIndentCount > 1);
   
            cg = new TableColGroup();

            bool isFirstVisibleColumn = false;
            for (j = 1; j <= visibleColumnsCount; j++)
            {
                TableColGroupCol col = null;
                // With the row header visible, col 1 is the row header and cols 2..colIndentCount
                // are indents. The indent count includes the row header, as GetIndentColsCount
                // shows.
                if (j == 1 && showRowHeader != false)
                {
                    col = new TableColGroupCol(gTable.DefaultRowHeaderWidth);
                }
                else
                {
                    if (j <= colIndentCount)
                    {
                        // fixed indent column witdh
                        col = new TableColGroupCol(gTable.DefaultIndentWidth);
                    }
                    else
                    {
                        // Maps the 1-based col number to a 0-based VisibleColumns index. For
                        // example, colIndentCount 2 and j 3 give k 0.
                        int k = j - colIndentCount - 1;

                        GridColumnDescriptor gcd = gTable.TableDescriptor.Columns[gTable.TableDescriptor.VisibleColumns[k].Name];
                        int width = gcd.Width;
                        // if incident is not showm, first regular column will be extended with indent column width
                        if (!isFirstVisibleColumn)
                        {
                            if (isIndentMixCellColunm)
                            {
                                isFirstVisibleColumn = true;
                                width -= gTable.DefaultIndentWidth;
                            }
                        }
                        col = new TableColGroupCol(width);
                    }
                }
                cg.Cols.Add(col);
            }
            ((TableWithColGroups)(table)).ColGroup = cg;
        }


		private bool ArePageIndicesRendered
		{
			get
			{
				foreach ( Bar bar in ButtonBars )
				{
					foreach ( BarItem item in bar.BarItems )
					{
						if ( item is ButtonBarItem )
						{
							ButtonBarItem butt = item as ButtonBarItem;
							if ( butt.ButtonBarItemType == ButtonBarItemType.PageIndexes )
								return true;
						}
					}
				}

				// A caption containing "{PageCount}" also needs page indices.
				if(TopLevelGroupOptions.CaptionText.IndexOf("{PageCount}") != -1)
					return true;

				return false;
			}
		}


		private void RenderAll(WebTable table,GridTable gTable,ChildTable cTable) 
		{
			TableRow row;

			for ( int i = 0; i < cTable.DisplayElements.Count; i++ )
			{
				EM.Element de = cTable.DisplayElements[i];
				row = CreateRowFromDisplayElement( de, i, gTable );
				table.Rows.Add(row);

				// An inline form row follows every non-spacing display element of the current
				// record.
				if ( IsEditing && IsInlineFormEditMode() && de.Kind != DisplayElementKind.Spacing && de.ParentRecord == CurrentTable.CurrentRecord )
				{
					RenderInlineForm(table, row);
				}
			}
		}

		private void RenderInlineForm(WebTable table, TableRow row)
		{
			TableRow formEditRow = new TableRow();
			GridFormEditCell cell = new GridFormEditCell( CurrentRow.Record );
			// The form cell spans every cell of the row it follows.
			cell.ColumnSpan = row.Cells.Count;

			cell.CssClass = Appearance.AnyRecordFieldCell.CssClass;
			formEditRow.CssClass = Appearance.AnyRecordFieldCell.CssClass;
			formEditRow.Cells.Add( cell );

			curFormEditCell = cell;

			ITemplate tpl = CurrentInlineFormEditTemplate();
			if ( CurrentFormEditMode() == TableEditMode.UseInlineTemplateForm && tpl != null )
			{
				tpl.InstantiateIn(cell);
				cell.DataBind();
			}
			else
				InitDefaultEditModeForm(); 
			table.Rows.Add( formEditRow );
		}

        private bool IsNestedTablesAvailable()
        {
            foreach (RelationDescriptor relation in Table.TableDescriptor.Relations)
            {
                if (relation.RelationKind == RelationKind.RelatedMasterDetails ||
                    relation.RelationKind == RelationKind.ForeignKeyReference)
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// This is the function where the actual rendering of a page goes on.
		/// The visible page, pages that are "invisible" because they are within the
		/// viewport of the scrollbar are not rendered at this stage.
		/// </summary>
        private void RenderVisiblePage(WebTable table,GridTable gTable,ChildTable cTable,PageInfo pi,
							           GridPageInfo gpi, bool currentRecordFound) 
		{
			int j = -1;
            TableRow row;
			foreach ( EM.Element groupHeaderElement in pi.GroupHeaders )
			{
				row = CreateRowFromDisplayElement( groupHeaderElement, cTable.DisplayElements.IndexOf( groupHeaderElement ), gTable );
				table.Rows.Add( row );
			}

			// currentRecord table not found && NestedTable might be in
            if (!currentRecordFound && this.IsNestedTablesAvailable())
                currentRecordFound = true;

			// render boundary records
			j = pi.TopRow;
            for (; j <= pi.BottomRow; j++)
            {
                EM.Element lineItem = cTable.DisplayElements[j];
                // The first Record element on the page becomes the current element when the
                // current record was not found on this page.
                if (!currentRecordFound && lineItem.Kind == DisplayElementKind.Record)
                {
                    currentRecordFound = true;
                    SetCurrentElement(lineItem);
                }
                row = CreateRowFromDisplayElement(lineItem, j, gTable);

                table.Rows.Add(row);
                if (this.IsEditing && this.IsInlineFormEditMode() && lineItem.Kind != DisplayElementKind.Spacing && lineItem.ParentRecord == this.CurrentTable.CurrentRecord)
                {
                    RenderInlineForm(table, row);
                }
            }
            // When the page ends before the end-of-page mark, the scroller's fixed height is
            // cleared.
            if (!pi.EndOfPageReached && tableScroller != null)
            {
                tableScroller.ClientHeight = Unit.Empty;
            }
        }

		internal bool IsPagingOn(int curPage,int pageSize) 
		{
			// Paging is on only when both values are positive, so zero for either one renders all
			// rows.
			return curPage>0 && pageSize>0;
		}

        internal bool IsPagingOn()
        {
            return this.IsPagingOn(CurrentPage, PageSize);
        }

        internal bool IsSelectionOn()
        {
            return TableOptions.ListBoxSelectionMode != SelectionMode.None;
        }

        internal bool IsMultiSelectOn()
        {
            return TableOptions.ListBoxSelectionMode == SelectionMode.MultiExtended
                || TableOptions.ListBoxSelectionMode == SelectionMode.MultiSimple;
        }

		/// <summary>
		/// Counts only direct subgroups that have at least one filtered record. An empty group
		/// gives 0.
		/// </summary>
		private int GetFilteredGroupsCount( Group group )
		{
			int filteredGroupsCount = 0;
			foreach ( Group g in group.Groups )
			{
				if( g.GetFilteredRecordCount() > 0 )
					filteredGroupsCount++;
			}
			return filteredGroupsCount;
		}
    }
}
