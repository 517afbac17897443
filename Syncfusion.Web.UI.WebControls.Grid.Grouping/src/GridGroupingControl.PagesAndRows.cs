/*
 * Splits a grouped table's display elements into pages and turns each element into HTML table rows
 * and cells for the grid control. ParseGroupsAndCreatePages walks the flat DisplayElements list
 * one group at a time, recursing into nested groups, and moves a shared index passed by ref while
 * registering elements with a PageInfoCollection. CreateRowFromDisplayElement builds a GridRow,
 * sets its height by element kind and calls FillTableRowFromRowElement, which walks the columns,
 * handles covered ranges and nested tables, and gets each cell from CreateCell.
 * InitializeGroupDropArea builds the group drop area row through AddGroupHeaderRows, plus an
 * optional search box. Rendering updates control-level state as it goes: visibleSelectedRows,
 * CurrentRow, editControlIndex, nestedTableRendered and CorrectParentRecord.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using Syncfusion.Grouping;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Syncfusion.Windows.Forms.Grid;
using System.Security.Permissions;


namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	public partial class GridGroupingControl : CallbackDataBoundControl, Syncfusion.Web.UI.WebControls.Tools.Common.IAutoFormat,
		IImagePropertiesOwner, IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget
	{
		/// <summary>
		/// Registers one group's display elements with pic, starting at curDisplayElementIndex. On
		/// return the index points at the last element consumed, not the next one, because the
		/// caller's loop increments it afterwards. Each branch below steps the index back by one to
		/// keep this rule.
		/// </summary>
		private void ParseGroupsAndCreatePages( ChildTable cTable, Group group, ref int curDisplayElementIndex, PageInfoCollection pic )
		{			
			// The element at the index counts as this group's own element only if its ParentGroup
			// is this group. Otherwise e becomes null and BeginGroup gets -1 as its index.
			Element e = cTable.DisplayElements[curDisplayElementIndex];
			Group manageGroup = e.ParentGroup;
			
			if (manageGroup!=group)
				e = null;

			if(group.IsExpanded)
			{
				if(e!=null)
					pic.BeginGroup(group, e, curDisplayElementIndex);
				else
					pic.BeginGroup(group, null, -1);
				// Pagination stops consuming elements as soon as enough pages exist. Later
				// elements of the group are then skipped.
				if(!pic.HasGeneratedEnoughPages())
				{
					int count = 0;
					// count is the number of loop units to consume: filtered child groups, or
					// filtered records when there are no subgroups, plus one each for a visible
					// add-new record and a visible filter bar row. Example: 5 filtered records, a
					// visible add-new record and no filter bar give count 6.
					bool hasGroups = group.Groups.Count > 0;
					bool ShowAddNewRecord = false;
					Record addNewRecord = group.FindAddNewRecord();
					
					if(addNewRecord!=null)
						ShowAddNewRecord = group.IsChildVisible(addNewRecord.ParentSection);
									
					bool ShowFilterBarRow = false;
					// If Sections holds more than one FilterBarSection, the last one visited
					// decides ShowFilterBarRow.
					foreach(Section s in group.Sections)
					{
						if(s is FilterBarSection)
						{
							ShowFilterBarRow = group.IsChildVisible(s);
						}
					};

					if(hasGroups)
					{
						count = GetFilteredGroupsCount(group) + (ShowAddNewRecord? 1 : 0) + (ShowFilterBarRow ? 1 : 0);	
					}
					else
					{
						count = group.FilteredRecords.Count + (ShowAddNewRecord? 1 : 0) + (ShowFilterBarRow ? 1 : 0);
						
					}

					if(e!=null)
					{
						// Only a GridCaptionRow moves the index past its caption rows. For any
						// other element numCaptionRows stays 0.
						int numCaptionRows = 0;

						if(e is GridCaptionRow)
						{
							numCaptionRows+=((GridCaptionRow)e).ParentElement.CaptionRows.Count;
						}
						// An empty expanded group consumes only its caption rows. The index is
						// left on the last caption row, and the method returns before EndGroup is
						// reached. Example: 2 caption rows starting at index 10 leave the index at
						// 11.
						if(count==0)
						{
							curDisplayElementIndex += numCaptionRows-1;
							return;
						}
						curDisplayElementIndex += numCaptionRows;
					}
					int i = 0;
					while(i<count)
					{
						Element runningElement = cTable.DisplayElements[curDisplayElementIndex];
						if((runningElement.Kind==DisplayElementKind.Record)||(runningElement.Kind==DisplayElementKind.AddNewRecord))
						{
							for(int j=0;j<TableDescriptor.RowsPerRecord-1;j++)
							{
								pic.AddElement(runningElement, curDisplayElementIndex, false, false);
								curDisplayElementIndex++;
								runningElement = cTable.DisplayElements[curDisplayElementIndex];
							}
							pic.AddRecord(runningElement, curDisplayElementIndex);
							i++;
						}
						else 
							if(runningElement.Kind==DisplayElementKind.Caption)
						{
							// A caption marks the start of a nested group. The recursion consumes
							// that whole group and counts it as one unit.
							ParseGroupsAndCreatePages(cTable, runningElement.ParentGroup,
								ref curDisplayElementIndex, pic);
							i++;
						}
						else
						{
							if(pic.IsCurrentPageFilled())
							{
								AddTrailingElements(cTable, ref curDisplayElementIndex, pic);
								curDisplayElementIndex--;
							}

							else
							{
								for(int j=0;j<TableDescriptor.RowsPerRecord-1;j++)
								{
									pic.AddElement(runningElement, curDisplayElementIndex, false, false);
									curDisplayElementIndex++;
									runningElement = cTable.DisplayElements[curDisplayElementIndex];
								}
								
								// Among non-record kinds only a visible filter bar counts toward
								// count. Headers, summaries and other kinds are added without
								// advancing i.
								pic.AddElement(runningElement, curDisplayElementIndex, false, true);
								if(runningElement.Kind==DisplayElementKind.FilterBar)
								{
									if(ShowFilterBarRow)
									{
										i++;
									}
								}
							}
						}
						curDisplayElementIndex++;
						if(pic.HasGeneratedEnoughPages())
							break;
					}
					// Elements after the last counted unit, such as footers and summaries, are
					// attached as trailing elements. The index is stepped back only when something
					// was counted.
					AddTrailingElements(cTable, ref curDisplayElementIndex, pic);
					if(count>0)
						curDisplayElementIndex--;
				}
				pic.EndGroup(group);
			}
			else
			{
				// A collapsed group contributes only its own element plus any trailing elements
				// that directly follow it.
				pic.AddElement(e, curDisplayElementIndex, false, true);
				curDisplayElementIndex++;
				AddTrailingElements(cTable, ref curDisplayElementIndex, pic);		
				curDisplayElementIndex--;
			}
		}

		/// <summary>
		/// Consumes consecutive trailing elements up to the end of DisplayElements. It leaves the
		/// index on the first element it did not consume, or on Count.
		/// </summary>
		private void AddTrailingElements(ChildTable cTable, ref int curDisplayElementIndex, PageInfoCollection pic)
		{
			while(cTable.DisplayElements.Count>curDisplayElementIndex && IsTrailingElement(cTable.DisplayElements[curDisplayElementIndex]))
			{
				pic.AddTrailingElement(cTable.DisplayElements[curDisplayElementIndex], curDisplayElementIndex);
				curDisplayElementIndex++;
			}
		}

		/// <summary>
		/// Records, add-new records and captions start new content. Every other kind is treated as
		/// trailing.
		/// </summary>
		private bool IsTrailingElement(Element e)
		{
			if(e.Kind==DisplayElementKind.Record || e.Kind==DisplayElementKind.Caption || e.Kind == DisplayElementKind.AddNewRecord)
				return false;
			return true;
		}

		/// <summary>
		/// Paging back has an effect only when paging is active, and it never goes below page 1.
		/// </summary>
		public void MovePreviousPage()
		{
			if(IsPagingOn(CurrentPage, PageSize))
			{
				if(CurrentPage >= 2)
					CurrentPage--;
			}
		}

		public void MoveNextPage()
		{			
			// CurrentPage is read once, so the paging check and the bound comparison use the same
			// value.
			int currentPage = CurrentPage;
			if(IsPagingOn(currentPage, PageSize))
			{	
				// The increment is skipped only when the current page already equals Pages + 1.
				if(currentPage != Pages + 1)
					CurrentPage++;
			}
		}
		/// <summary>
		/// Allows to determine whether we need to highlight row in current table.
		/// </summary>
		/// <returns>True if row should be highlighted. Otherwise - false.</returns>
		private bool IsSelectedRecord(Syncfusion.Grouping.Element e, GridTable gTable)
		{
			// A row is a highlight candidate when the record it belongs to is selected.
			bool bRet = false;
			if( e.ParentRecord != null && e.ParentRecord.IsSelected() )
				bRet = true;

			if( bRet )
			{
				GridTableDescriptor td = gTable.TableDescriptor;
				// With several rows per record, only the first record row of a selected record
				// stays highlighted, so each record shows one highlight. Example: with
				// RowsPerRecord 2, row index 0 returns true and row index 1 returns false.
				// Elements that are not GridRecordRow keep true.
				if( td.RowsPerRecord > 1 )
				{
					if( e is GridRecordRow )
					{
						GridRecordRow recRow = e as GridRecordRow;
						int rr = recRow.ParentElement.RecordRows.IndexOf(recRow);
						if( rr != 0 )
							bRet = false;
					}
				}
			}

			return bRet;
		}
		/// <summary>
		/// Populates row in html table with cell values from row in base table.
		/// This method invokes sequentially FillTableRowFromRowElement.
		/// </summary>
		/// <param name="e">The row element.</param>
		/// <param name="rowIndex">Index of row.</param>
		/// <param name="gTable">A table model.</param>
		/// <remarks>Add new rows into html table with values from base table.</remarks>
		private TableRow CreateRowFromDisplayElement(Syncfusion.Grouping.Element e, int rowIndex, GridTable gTable)
		{
			GridRow row = new GridRow( e, gTable, this, rowIndex);

			// The style for column -1 holds row-wide settings such as back color and the enabled
			// flag.
			GridTableCellStyleInfo rowStyle = gTable.GetTableCellStyle( rowIndex, -1);
			InitRowFromRowStyle( row, rowStyle);
			Element cur = CurrentTable.CurrentElement;
			// Rows of selected records are collected for client-side highlighting. Nested table
			// rows are excluded because the nested grid renders its own rows.
			if( IsSelectedRecord(e, gTable) && IsSelectionOn() && e.Kind != DisplayElementKind.NestedTable )
			{
				visibleSelectedRows.Add(row);
			}
			if( e == cur )
			{
				CurrentRow = row;
			}

			switch(e.Kind)
			{
				case Syncfusion.Grouping.DisplayElementKind.Record:
				case Syncfusion.Grouping.DisplayElementKind.AddNewRecord:
					// Every row of the current record becomes CurrentRow in turn, so the most
					// recently built one remains. Each such row is also added once to
					// visibleSelectedRows even if the record is not selected.
					if( e.ParentRecord == cur )
					{
						CurrentRow = row;
						if( !visibleSelectedRows.Contains(row) )
							visibleSelectedRows.Add(row);
					}

					// Hover scripts are attached only when a hover color is set or auto format
					// styling is used.
					if(TableDescriptor.TableOptions.RecordMouseHoverColor != Color.Empty || UseAutoFormat)
					{
						row.Attributes.Add("onmouseover","EG_OnGRMouseOver( event )");
						row.Attributes.Add("onmouseout","EG_OnGRMouseOut( event )");
					}
					// The default height is a plain number, so Unit.Parse reads it as pixels.
					row.Height=Unit.Parse(gTable.DefaultRecordRowHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				case Syncfusion.Grouping.DisplayElementKind.Caption:
					if(e.ParentSection==cur || e.ParentGroup == cur)
					{
						CurrentRow = row;
					}
					row.Height=Unit.Parse(gTable.DefaultCaptionRowHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				case Syncfusion.Grouping.DisplayElementKind.ColumnHeader:					
					row.Height=Unit.Parse(gTable.DefaultColumnHeaderRowHeight.ToString());
					gTable.HeaderList.Add(row);
					row.VerticalAlign = VerticalAlign.Top;
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				// Nested table rows share the group footer section height.
				case Syncfusion.Grouping.DisplayElementKind.NestedTable:
				case Syncfusion.Grouping.DisplayElementKind.GroupFooter:
					row.Height=Unit.Parse(gTable.DefaultGroupFooterSectionHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				case Syncfusion.Grouping.DisplayElementKind.GroupPreview:
					row.Height=Unit.Parse(gTable.DefaultGroupPreviewSectionHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				case Syncfusion.Grouping.DisplayElementKind.RecordPreview:
					row.Height=Unit.Parse(gTable.DefaultRecordPreviewRowHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				case Syncfusion.Grouping.DisplayElementKind.Summary:
					row.Height=Unit.Parse(gTable.DefaultSummaryRowHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				case Syncfusion.Grouping.DisplayElementKind.GroupHeader:
					row.Height=Unit.Parse(gTable.DefaultGroupHeaderSectionHeight.ToString());
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
				// None and FilterBar rows get no explicit height. This empty height is what
				// FillTableRowFromRowElement checks when deciding whether to stretch cells to
				// 100%.
				case Syncfusion.Grouping.DisplayElementKind.None:
				case Syncfusion.Grouping.DisplayElementKind.FilterBar:
					FillTableRowFromRowElement(row, e, gTable, rowIndex);
					break;
			}
			return row;
		}
		/// <summary>
		/// Initializes Row by TableCellStyleInfo.
		/// </summary>
		/// <param name="row">Html table row.</param>
		/// <param name="rowStyle">TableCell style.</param>
		private void InitRowFromRowStyle(GridRow row, GridTableCellStyleInfo rowStyle)
		{
			// set style
			row.BackColor = rowStyle.BackColor;
			// Preview and summary rows never get the click handler, and neither do rows whose
			// style is disabled.
			if(rowStyle.Enabled && row.DisplayElement.Kind != Syncfusion.Grouping.DisplayElementKind.RecordPreview && 
				row.DisplayElement.Kind != Syncfusion.Grouping.DisplayElementKind.GroupPreview && 
				row.DisplayElement.Kind != Syncfusion.Grouping.DisplayElementKind.Summary)
			{
				row.Attributes.Add("onclick", "EG_OnGRClick(event)");
			}
		}

		private void InitializeGroupDropArea(System.Web.UI.WebControls.Table topLevelTable, GridTable gtable)
		{
			// add a row for topLevelTable
			TableRow tableRow = new TableRow();

			// add style
			if(GroupDropAreaCssClass == string.Empty)
				tableRow.BackColor = GetGroupDropAreaBackColor();
			else
				tableRow.CssClass = GroupDropAreaCssClass;

			// Unless GroupDropAreaCssClass is set, the row falls back to a computed back color.
			tableRow.HorizontalAlign = HorizontalAlign.Justify;

			string text = Utils.ReplaceSpaces(" " + GroupDropAreaText + " ");

			// set header part of the groupDropArea
			// add a cell that contains a the HTML table for group drop area
			TableCell tableCell = new TableCell();
			// Outside design time, text selection is suppressed in the drop area so dragging
			// column headers does not select text.
			if(!DesignTime)
			{
				tableCell.Attributes.Add("onselectstart","return false;");
				tableCell.Style.Add("-moz-user-select", "none");
			}
			tableCell.BorderWidth = 0;
			tableCell.HorizontalAlign = HorizontalAlign.Justify;
			System.Web.UI.WebControls.Table t = RenderUtils.CreateTable();
			if(GroupDropAreaCssClass == string.Empty)
				t.ForeColor = Color.FromKnownColor(KnownColor.HighlightText);

			tableCell.Controls.Add(t);

			t.CellPadding= 3;			
			AddGroupHeaderRows(t, gtable, text);

			// When the control has an explicit height, the drop area row height is the sum of the
			// inner table's row heights. Rows with an empty height add 0. Example: two rows of 22
			// give 44.
			if(Height!=Unit.Empty)
			{
				double height = 0;
				foreach(TableRow row in t.Rows)
				{
					height+=row.Height.Value;
				}
				tableRow.Height = (int)height;
			}

			tableRow.Cells.AddAt(0, tableCell);
			// The drop area cell spans all visible columns, minus one when the search box needs
			// its own cell. Example: 8 visible columns with the search box give a span of 7.
			tableCell.ColumnSpan = GetVisibleColsCount(gtable) + (ShowSearchBox ? -1 : 0);

			#region Search textbox and button.

			if(ShowSearchBox)
			{
				tableCell = new TableCell();
				tableCell.BorderWidth = 0;
				tableCell.HorizontalAlign = HorizontalAlign.Right;
				tableRow.Cells.Add(tableCell);
				t = RenderUtils.CreateTable();
				if(GroupDropAreaCssClass == string.Empty)
					t.ForeColor = Color.FromKnownColor(KnownColor.HighlightText);

				tableCell.Controls.Add(t);

				TableRow r = new TableRow();
				tableCell = new TableCell();

				HtmlInputText searchBox = new HtmlInputText();
				// The search box and button IDs are derived from the control ID, so each grid
				// instance gets its own names.
				searchBox.ID = ID + "~SearchBox";
				searchBox.Attributes.Add("onselectstart", "return true");
				searchBox.Value = SearchTextBoxValue;
				
				GridAutoFormatSettingBase settings = null;
				
				if(UseAutoFormat)
				{
					settings = OwnAutoFormatImpl.GetCurrentAutoFormat();
					searchBox.Attributes.Add("class", settings.ButtonBarEditCssClass);
					searchBox.Style.Add(HtmlTextWriterStyle.Height, "19px");
				}

				tableCell.Controls.Add(searchBox);

				r.Cells.Add(tableCell);

				tableCell = new TableCell();
				tableCell.ID = ID + "~SearchButton";
				HtmlInputSubmit button = new HtmlInputSubmit();
				button.Value = "Search";
				
				// At run time, clicks are handled by the cell's script. The submit button's own
				// click returns false, so it never posts the form directly.
				if(!DesignTime)
				{
					tableCell.Attributes.Add("onclick","EG_OnSearchStart( this )");
					button.Attributes.Add("onclick","return false;");
					button.Attributes.Add("title","Clear the textbox and click on this button to clear the search");
				}

				if(UseAutoFormat)
				{
					button.Attributes.Add("class", settings.ButtonBarCssClass);
					button.Style.Add(HtmlTextWriterStyle.Height, "23px");
				}

				tableCell.Controls.Add(button);				
				
				r.Cells.Add(tableCell);

				t.Rows.Add(r);
			}

			#endregion

			topLevelTable.Rows.Add(tableRow);
		}
		
		/// <summary>
		/// Adds one drop area row for gtable. It then recurses into each RelatedMasterDetails
		/// relation, so every related table appends its own row to the same table.
		/// </summary>
		private void AddGroupHeaderRows(System.Web.UI.WebControls.Table table, GridTable gtable, string GroupDropAreaText)
		{
			TableRow tablerow = new TableRow();
			table.Rows.Add(tablerow);
			// The row ID combines the control ID with the table key, so each related table's drop
			// area row has a distinct ID.
			tablerow.ID = this.ID + Utils.GetTableKey(gtable) + "groupdroparea";
			tablerow.Height = Unit.Parse(gtable.DefaultColumnHeaderRowHeight.ToString());

			// add "GroupDropArea" text
			TableCell cell = new TableCell();
			cell.Text = gtable.TableDescriptor.Name;
			
			if(UseAutoFormat)
				cell.CssClass = OwnAutoFormatImpl.GetCurrentAutoFormat().GroupDropAreaCssClass + "Text";
			else
				cell.CssClass = gtable.TableDescriptor.GroupDropAreaCssClass;
				
			cell.BorderWidth=0;
			tablerow.Cells.AddAt(0, cell);

			// With no grouped columns the row shows the drop area text. Otherwise it shows one
			// header cell per grouped column, in GroupedColumns order, built by InitGroupHeader.
			if(gtable.TableDescriptor.GroupedColumns.Count == 0)
			{
				cell = new TableCell();
				cell.Style.Add("cursor","default");
				WebControl web = new WebControl(HtmlTextWriterTag.Div);
				web.Attributes.Add("nowrap","nowrap");
				web.Style.Add("overflow","hidden");
				LiteralControl lit = new LiteralControl(GroupDropAreaText);
				web.ToolTip=GroupDropAreaTextTooltip;
				
				
				if(UseAutoFormat)
					web.CssClass = OwnAutoFormatImpl.GetCurrentAutoFormat().GroupDropAreaCssClass + "Text";
				else
					web.CssClass = gtable.TableDescriptor.GroupDropAreaCssClass;

				web.Controls.Add(lit);
				cell.Controls.Add(web);
				tablerow.Controls.Add(cell);
			}
			else
			{
				// insert detail row
				TableCell detailTableCell = new TableCell();
				tablerow.Cells.Add(detailTableCell);
				detailTableCell.BorderWidth = 0;

				TableRow r;
				System.Web.UI.WebControls.Table detailTable;

				// style
				detailTable = RenderUtils.CreateTable();
				detailTable.ForeColor = Appearance.ColumnHeaderCell.TextColor;
				detailTableCell.Controls.Add(detailTable);

				// set row heights
				r=new TableRow();
				r.Attributes.Add("height",gtable.DefaultColumnHeaderRowHeight.ToString() + "px");
				detailTable.Rows.Add(r);
				
				r.BackColor = System.Drawing.SystemColors.Control;

				// add each header row
				SortColumnDescriptorCollection grouped = gtable.TableDescriptor.GroupedColumns;
				for(int i = 0; i < grouped.Count; i++)
				{
					SortColumnDescriptor scd = grouped[i];
					TableCell cell2 = new TableCell();
					InitGroupHeader(cell2, gtable.TableDescriptor.Columns.FindByMappingName(scd.Name), gtable);
					r.Cells.Add(cell2);
				}
			}

			// An extra empty cell is appended after the text or header cells in every drop area
			// row.
			TableCell tc = new TableCell();
			tablerow.Cells.Add(tc);

			foreach(RelationDescriptor rd in gtable.TableDescriptor.Relations)
			{
				if(rd.RelationKind==RelationKind.RelatedMasterDetails)
					AddGroupHeaderRows(table, gtable.RelatedTables[rd.Name] as GridTable, GroupDropAreaText);
			}
		}
		/// <summary>
		/// Updates Row in Html table with values from base table's row.
		/// </summary>
		/// <param name="row">A html table row.</param>
		/// <param name="rowElem">A row in the base table.</param>
		/// <param name="table">A table model.</param>
		/// <param name="rowIndex">Index of a row in base table.</param>
		/// <remarks>
		/// Populate a row in the Html table with values from the base table's row.
		/// </remarks>
		private void FillTableRowFromRowElement(GridRow row, Syncfusion.Grouping.Element rowElem, GridTable table, int rowIndex)
		{
			GridTableDescriptor td = table.TableDescriptor;
			// Walks every column of the row. Covered ranges can skip columns, because the loop
			// variable is advanced inside the loop.
			int colCount = td.GetColCount();

			for(int col = 0; col < colCount; col++)
			{
				GridTableCellStyleInfo cellStyle = table.GetTableCellStyle(rowIndex, col);
				
				// Check to see if we need this cell
				if (cellStyle.CellType != "RowHeaderCell" || (table.TableOptions.ShowRowHeader && table.DefaultRowHeaderWidth > 0) )
				{
					GridRangeInfo rowCol = GridRangeInfo.FromTlhw(rowIndex, col, 1, 1);
					GridRangeInfo cellRange = table.GetCoveredRange(rowIndex, col);
					GridColumnDescriptor gcd = table.GetColumnDescriptorAt(rowElem, col);
					TableCell cell = CreateCell(cellStyle, rowElem, gcd, cellRange, row, table);

					bool okay = true;
					if( cellRange != rowCol )
					{
						// A covered range that starts on an earlier row was already emitted with a
						// row span there. This row therefore skips the cell entirely.
						if(cellRange.Top<rowCol.Top)
						{
							okay = false;
						}
						if(okay)
						{
							cell.ColumnSpan =  cellRange.Width;
							cell.RowSpan = cellRange.Height;
					
							// When row headers are hidden, a group caption starting at column 0
							// gets one column less of span, because the row header column is not
							// rendered.
							if(((GridTableCellStyleInfoIdentity)cellStyle.Identity).TableCellType == GridTableCellType.GroupCaptionCell && cellRange.Left == 0)
							{
								if(!table.TableOptions.ShowRowHeader || table.DefaultRowHeaderWidth<=0)
									cell.ColumnSpan -= 1;
							}
					
							// let the loop promote the index past the covered range
							col = col + cellRange.Width - 1; // minus since the col is incremented by the for loop
							// end of promotion

							if(cellStyle.TableCellIdentity.TableCellType == GridTableCellType.NestedTableCell)
							{
								// Renders the nested child table into its own web table. During
								// RenderAll the parent's FilteredChildTable points at this child,
								// and CorrectParentRecord holds the nested element's record when
								// it differs. Both are restored right after RenderAll, so other
								// rows see the original values.
								nestedTableRendered=true;
								GridNestedTable nt = (GridNestedTable)rowElem;
								
								bool corr=true;
								System.Web.UI.WebControls.Table tempNested=CreateWebTable(nt.ChildTable,true, out corr);
								
								ChildTable tempChldTbl = nt.ChildTable.ParentTable.FilteredChildTable;
								
								nt.ChildTable.ParentTable.FilteredChildTable = (ChildTable)(nt.ChildTable);
						
								if(nt.ParentRecord != nt.ChildTable.ParentDisplayElement.ParentRecord)
									CorrectParentRecord = nt.ParentRecord;

								RenderAll(tempNested, nt.ChildTable.ParentTable, nt.ChildTable);

								CorrectParentRecord = null;

								nt.ChildTable.ParentTable.FilteredChildTable = tempChldTbl;

								cell.Controls.Add(tempNested);
							}
							else if(rowElem.Kind == Syncfusion.Grouping.DisplayElementKind.GroupHeader || rowElem.Kind == Syncfusion.Grouping.DisplayElementKind.GroupFooter)
							{
								// Spanning header and footer cells with no text get a fixed small
								// height so they do not collapse or stretch.
								if(cellStyle.Text == string.Empty)
									cell.Height = Unit.Parse("10");;
							}
						}
					}

					if(okay)
					{
						// In rows without an explicit height, cells stretch to the full row
						// height. Filter bar cells are the exception.
						if(row.Height.IsEmpty && rowElem.Kind != Syncfusion.Grouping.DisplayElementKind.FilterBar)
							cell.Height  = new Unit(100, UnitType.Percentage);

						// InitCell and DataBind run before the cell is added, so templates are
						// bound when the row is rendered.
						InitCell(cell, cellStyle, rowElem, gcd, cellRange, row, table);
						cell.DataBind();
						row.Cells.Add(cell);
					}
				}
			}
		}

		private string GetSortImage(System.ComponentModel.ListSortDirection sortDir)
		{
			// Any direction other than Ascending uses the down image.
			if (sortDir == System.ComponentModel.ListSortDirection.Ascending)
				return TableDescriptor.SortUpImage;
			else
				return TableDescriptor.SortDownImage;
		}	
	
		/// <summary>
		/// check whether the row is current row or not.
		/// </summary>
		/// <param name="gridRow">Row to check.</param>
		/// <returns>reflect whether the row is current row or not.</returns>
		private bool IsCurrentRow(GridRow gridRow)
		{
			// Rows are matched by record, so every row of the current record counts as current.
			return CurrentRow!=null && CurrentRow.Record == gridRow.Record;
		}

		private int NextEditControlIndex
		{
			get
			{
				// Each read increments the counter as a side effect. CreateCell reads it once for
				// every cell, even when not editing, so numbering advances for every cell built.
				// Example: with editControlIndex at 4, a read returns 5 and leaves 5.
				editControlIndex++;
				return editControlIndex;
			}
		}
		/// <summary>
		/// Builds correct Cell control for specified cell state. This method returns TableCell when the specified cell is read-only.
		/// Otherwise, this method returns cell object that support between mode (edit and display mode).
		/// </summary>
		/// <param name="style">Cell style.</param>
		/// <param name="rowElem">A row in the table that represents a current cell.</param>
		/// <param name="gcd">Column descriptor that represents an object in the base table.</param>
		/// <param name="cellRange">Range of cells that covers the current cell. The range can be only one cell.</param>
		/// <param name="gridRow">Grid Row which holds Cell</param>
		/// <param name="table">Table that holds specified cell.</param>
		private TableCell CreateCell(GridTableCellStyleInfo style, 
									 Syncfusion.Grouping.Element rowElem, 
									 GridColumnDescriptor gcd,
									 GridRangeInfo cellRange, 
									 GridRow gridRow, 
									 GridTable table)
		{
			// Picks a template first, then chooses the cell class. The column's item or edit
			// template is the base choice. A group caption template overrides it, and then the
			// CellType cases below can override it again.
			bool curRow = IsCurrentRow(gridRow);

			// cell by default
			TableCell cell = null;

			ITemplate ct = null;

			if(gcd!=null && gridRow.Record!=null)
			{
				// The edit template applies only to the current row while editing and only for
				// columns that are not read-only.
				if(curRow && IsEditing && !gcd.ReadOnly)
					ct = gcd.GetEditItemTemplate();
				else
					ct = gcd.GetItemTemplate();
			}

			// set control ID for edit cell
			string editCellID = this.ID + "EditCell" + NextEditControlIndex;
			// The edit ID is generated for every cell but kept only for cells of the current row
			// while editing.
			if(!curRow || !IsEditing)
				editCellID = string.Empty;

			if(style.TableCellIdentity.TableCellType == GridTableCellType.GroupCaptionCell)
				ct = table.TableDescriptor.GroupCaptionTemplate;

			switch(style.CellType)
			{
				case "PushButton":
				{
					// has row expander
					// check style.Tag			
					ct = table.TableDescriptor.ExpandBtnTemplate;
					break;
				}
				case "ColumnHeaderCell":
				{
					ct = gcd.GetHeaderTemplate();
					break;
				}
				case "RowHeaderCell":
				{
					ct = table.TableDescriptor.RowBtnTemplate;
					break;
				}
				case "TextBox":
				{
					// Editor cells such as this one are built only when no template applies, the
					// row is current, and ShouldCellBeEditable allows it. Otherwise the fallback
					// below creates the cell.
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridTextBoxCell(
							this, 
							style,
							rowElem,
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new TextBox());
					break;
				}
				case "Static":
				{
					if(rowElem is GridSummaryRow)
					{
						GridSummaryRow s = rowElem as GridSummaryRow;
						switch(style.TableCellIdentity.TableCellType)
						{
							case GridTableCellType.SummaryTitleCell:
								ct = s.SummaryRowDescriptor.TitleTemplate;
								break;
							case GridTableCellType.SummaryFieldCell:
								ct = style.TableCellIdentity.SummaryColumn.DisplayTemplate;
								break;
							case GridTableCellType.SummaryFillRowCell:
								ct = style.TableCellIdentity.SummaryColumn.DisplayTemplate;
								break;
						}
					}
					else if(rowElem is GridCaptionRow)
					{
						GridCaptionRow cr = rowElem as GridCaptionRow;
						ct = (cr.GetCaptionSection().ParentTableDescriptor as  GridTableDescriptor).GroupCaptionTemplate;
					}
					break;
				}
				case "MonthCalendar":
				{
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridDDCalControlCell(
							this, 
							style, 
							rowElem, 
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new Syncfusion.Web.UI.WebControls.Tools.DropDownCalendarControl());
					break;
				}
				case "CheckBox":
				{
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridCheckBoxCell(
							this, 
							style, 
							rowElem, 
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new CheckBox());
					break;
				}
				case "NumericUpDown":
				{
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridNumericTextBoxCell(
							this, 
							style,
							rowElem,
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new Syncfusion.Web.UI.WebControls.Tools.NumericTextBox());
					break;
				}
				case "MaskEdit":
				{
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridMaskedEditTextBoxCell(
							this,
							style,
							rowElem,
							gcd,
							cellRange,
							gridRow,
							table,
							ct,
							editCellID, 
							new Syncfusion.Web.UI.WebControls.Tools.MaskedEditTextBox());
					break;
				}
				case "Currency":
				{
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridCurrencyTextBoxCell(
							this, 
							style,
							rowElem,
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new Syncfusion.Web.UI.WebControls.Tools.CurrencyTextBox());
					break;
				}
				case "ComboBox":
				case "ForeignKeyCell":
				{
					// Drop-down cells use a different test: editing must be on, and either the
					// grid is not in inline form edit mode or a FormEditCell exists.
					if(ct==null && curRow && IsEditing && (!IsInlineFormEditMode() || FormEditCell != null))
						cell = new GridDropDownListCell(
							this, 
							style,
							rowElem,
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new Syncfusion.Web.UI.WebControls.Tools.MultiColumnDropDownCombo());
					break;
				}
				case "RadioButton":
				{
					if(ct==null && curRow && ShouldCellBeEditable(gcd))
						cell = new GridRadioButtonListCell(
							this, 
							style,
							rowElem,
							gcd,
							cellRange,
							gridRow, 
							table,
							ct,
							editCellID, 
							new DerivedRadioButtonList());
					break;
				}
				case "Image":
				{
					// Image cells are always created here, choosing the templated class when a
					// template is present.
					if(ct!=null)
						cell = new GridCellTemplated(this, style, rowElem, gcd, cellRange, gridRow, table, ct, editCellID);
					else
						cell = new GridCell(this, style, rowElem, gcd, cellRange, gridRow, table, ct, editCellID);
					break;
				}
				case "FilterBarCell":
				{
					cell = new TableCell();
					break;
				}
			}
			// Any case that left cell null falls back here. A nested table cell stays a plain
			// TableCell, which FillTableRowFromRowElement fills later. Otherwise the templated or
			// plain grid cell is chosen based on ct.
			if(cell==null)
			{
				// if it's nested table
				if(style.TableCellIdentity.TableCellType == GridTableCellType.NestedTableCell)
				{
					cell = new TableCell();
				}
				else if(ct!=null)
				{
					cell = new GridCellTemplated(this, style, rowElem, gcd, cellRange, gridRow, table, ct, editCellID);
				}
				else
					cell = new GridCell(this, style, rowElem, gcd, cellRange, gridRow, table, ct, editCellID);
			}

			return cell;
		}
	}
}
