/*
 * Builds the content of each server-side table cell of a grouping grid rendered with ASP.NET web
 * controls. InitCell first switches on the table cell type for expand-button and group-caption
 * cells, then on the style's CellType string, adding templates, expand buttons, header controls,
 * row buttons, edit controls or filter dropdowns. It then applies the common style, fills empty
 * cells, sets column widths and wires client-side script attributes. InitDefaultEditModeForm lays
 * out the current record as a form by running CreateCell and InitCell per column into per-column
 * tables inside FormEditCell. The smaller helpers build header controls, group headers and element
 * IDs, and store the page size in ViewState.
 */
using System;
using System.Collections;
using System.Drawing;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Syncfusion.Grouping;

using Syncfusion.Windows.Forms.Grid;

using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	public partial class GridGroupingControl
	{
		/// <summary>
		/// Runs two switches in sequence, so a cell can get content from both: the first keys on
		/// TableCellType, the second on the CellType string of the style. The common styling and
		/// sizing at the end runs for every cell, whatever branch was taken.
		/// </summary>
		private void InitCell(TableCell cell, GridTableCellStyleInfo style, Element rowElem,
			GridColumnDescriptor gcd, GridRangeInfo cellRange, GridRow gridRow,
			GridTable table)
		{
			// Edit controls below are added only when this is true and the column-level check also
			// passes.
			bool isEditing = IsCurrentRow(gridRow);


			// Only GridCell instances carry a template. Any other TableCell gets null, so every
			// template branch below is skipped for it.
			ITemplate template = (cell is GridCell)?((GridCell)cell).Template:null;

			switch (style.TableCellIdentity.TableCellType)
			{
			case GridTableCellType.RecordPlusMinusCell:
			case GridTableCellType.GroupCaptionPlusMinusCell:
                if (template == null)
                {
                    if (Enabled == true )
                    {
                        // The client click handler is attached only while the control is enabled,
                        // so a disabled grid renders expand cells without it.
                        cell.Attributes.Add("onclick", "OnEBCl(event)");
                    }

                    // With ID "G1", level 2 and key "k", CreateElementId yields "G1~EB~2~k".
                    cell.ID = CreateElementId("EB", gridRow.Level, gridRow.GetKey());
                    cell.Width = table.DefaultIndentWidth;
                }
            break;
			case GridTableCellType.GroupCaptionCell:
                if (template != null)
                {
                    // The caption template is instantiated straight into the cell, not wrapped in
                    // a holder as InitTemplate does.
                    template.InstantiateIn(cell);
                }
            break;
			}			

			switch (style.CellType)
			{
				case "PushButton":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					// Description "-" gives false. Any other value, including null, counts as
					// expanded.
					Boolean isExpanded = ( style.Description == "-" ) ? false : true;
					ImgButtonControl expandButtonControl = new ImgButtonControl();

					// Outside design time the button gets a CSS class only when auto format is
					// off. In design time the style attributes are written inline instead.
					if (!DesignTime)
					{
						if (UseAutoFormat)
						{
                            OwnAutoFormatImpl.GetCurrentAutoFormat();
						}
						else
						{
							expandButtonControl.CssClass = GetExpandButtonStyleName();
						}
					}
					else
					{
						AddStyleAttributes(expandButtonControl.Style, GetExpandButtonStyleAttributes());
					}

					// The fixed 14 px size is applied only without auto format, where the images
					// come from the built-in Images set.
					const int EXPAND_BUTTON_SIZE = 14;


					if (!UseAutoFormat)
					{

						expandButtonControl.Style.Add("height", EXPAND_BUTTON_SIZE.ToString() + "px");
						expandButtonControl.Style.Add("width", EXPAND_BUTTON_SIZE.ToString() + "px");
					}

					if (UseAutoFormat)
					{
						GridAutoFormatSettingBase autoFormatInfo = OwnAutoFormatImpl.GetCurrentAutoFormat();
						// An expanded row shows the auto format's expand image, and a collapsed
						// row shows the collapse image.
						expandButtonControl.ImgSrc = (isExpanded ) ? autoFormatInfo.ExpandButtonImgSrc : autoFormatInfo.CollapseButtonImgSrc;

					}
					else
					{
						// Without auto format the mapping is the other way round: expanded shows
						// EBCollapse and collapsed shows EBExpand.
						expandButtonControl.ImgSrc = (isExpanded ) ? Images.EBCollapse : Images.EBExpand;
					}

					if (HotTrack && Enabled == true )
					{
						Color backColor = FlatStyle? ExpandButtonHotTrackBackColor: brightBtnBorder;
						Color borderColor = FlatStyle? ExpandButtonHotTrackBorderColor: darkBtnBorder;

						// For example, FlatStyle true with colors built by Color.FromArgb(255,0,0)
						// and Color.FromArgb(0,0,255) yields OnBMMove(event,
						// true,"#FF0000","#0000FF").
						expandButtonControl.OnMouseMove = "OnBMMove(event, "  + (FlatStyle? "true,": "false,") + "\"" + ColorTranslator.ToHtml(backColor)  + "\",\"" + ColorTranslator.ToHtml(borderColor) + "\")";
		
					
						expandButtonControl.OnMouseOut = "OnButtonMouseOut()";

					}

					cell.HorizontalAlign = HorizontalAlign.Center;
					cell.VerticalAlign = VerticalAlign.Middle;

					cell.BorderColor = BorderColor;

					cell.Controls.Add(expandButtonControl);

					break;
				case "IndentCell":
					cell.Width = table.DefaultIndentWidth;
				break;

				case "ColumnHeaderCell":
					// The header cell ID is the control ID, a "+" and the column header key, so
					// each column header gets its own ID within this grid.
					cell.ID = ((WebControl)this).ID + "+" + Utils.GetColumnHeaderKey(rowElem, gcd);
					if (template != null)
					{
						InitTemplate(cell, template);
					}
					else
					{
						if (Enabled == true)
						{
							if (HotTrack)
							{
								Color mouseoverBackColor = FlatStyle? DraggingHeaderBackColor: this.brightBtnBorder;
								Color mouseoverBorderColor = FlatStyle? this.HeaderHotTrackBorderColor: this.darkBtnBorder;

								cell.Attributes.Add("onmousemove", "OnHeaderMouseMove(event, true," + (FlatStyle?"true,":"false,") + "\"" + ColorTranslator.ToHtml(mouseoverBackColor) + "\",\"" +
									ColorTranslator.ToHtml(mouseoverBorderColor) + "\")");
								if (!FlatStyle )
								{
									cell.Attributes.Add("onmouseout", "OnButtonMouseOut()");
								}
							}
							else
							{
								// Without hot tracking the same client handler is still attached,
								// but with false flags and empty colors.
								cell.Attributes.Add("onmousemove", "OnHeaderMouseMove(event, false, false, \"\", \"\")");
							}
						}

						DataSourceView dataSourceView = GetData();
						// The header is built between RestoreSortedColumn and ClearSortedColumns.
						// This way the SortedColumns lookup inside CreateHeaderControl runs while
						// whatever those calls set up is in place.
						if ((dataSourceView.CanPage) && (this.PageSize > 0 ))
						{
							RestoreSortedColumn();
							HeaderControl header1 = CreateHeaderControl( style.Text, style.ImageUrl, 
								GridRenderUtils.GetVAFromGVA(style.VerticalAlignment), gcd, false, table);
							ClearSortedColumns();
							cell.Controls.Add(header1);
						}
						else
						{
							HeaderControl hc = CreateHeaderControl( style.Text, style.ImageUrl, 
								GridRenderUtils.GetVAFromGVA(style.VerticalAlignment), gcd, false, table);
							cell.Controls.Add( hc );
						}
					}
					// Runs for every column header cell, whether it got a template or a
					// HeaderControl.
					AddSampleColHeaderCell( table, gcd, cell );
				break; 

				case "RowHeaderCell":
					if (template != null)
					{
						// As with group captions, a row header template goes straight into the
						// cell without a holder control.
						template.InstantiateIn(cell);
						break;
					}
					InitRowHeaderCell(cell, rowElem, style, table);
				break;						 

				case "TextBox":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}

					if (isEditing && ShouldCellBeEditable(gcd))
					{
						// The cast assumes a TextBox cell in edit mode was created as a
						// GridTextBoxCell. Any other cell class throws InvalidCastException here.
						TextBox editbox = ((GridTextBoxCell)cell).TextBox;
						editbox.Text = style.Text;
						GridRenderUtils.InitRecordEditModeControl(editbox, this, gcd, gridRow);
					}
					break;

				case "Static":
					if (template == null)
					{
						// Only static cells in record, alternate-record or add-new-record row
						// header positions get a row button. Other static cells get nothing here,
						// and their text comes from the common styling below.
						GridTableCellType cellType = style.TableCellIdentity.TableCellType;
						if( cellType == GridTableCellType.RecordRowHeaderCell ||
							cellType == GridTableCellType.AlternateRecordRowHeaderCell ||
							cellType == GridTableCellType.AddNewRecordRowHeaderCell)
							InitRowHeaderCell(cell, rowElem, style, table);
					}
					else
					{
						InitTemplate(cell, template);
					}
				break;

				case "MonthCalendar":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}

					if (isEditing && ShouldCellBeEditable(gcd))
					{
						// Like the other editors below, the control is taken from the typed cell,
						// filled from the style, set up for edit mode, then added to the cell.
						DropDownCalendarControl ddCalControl = ((GridDDCalControlCell)cell).DropDownCalendarControl;
						GridRenderUtils.InitDDCalControlFromStyle(ddCalControl, style);
						GridRenderUtils.InitRecordEditModeControl(ddCalControl, this, gcd, gridRow);
						cell.Controls.Add(ddCalControl);
					}
					break;

				case "CheckBox":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					if (isEditing && ShouldCellBeEditable(gcd))
					{
						CheckBox checkBox = ((GridCheckBoxCell)cell).CheckBox;
						GridRenderUtils.InitCheckBoxFromStyle(checkBox, style);
						GridRenderUtils.InitRecordEditModeControl(checkBox, this, gcd, gridRow);
						cell.Controls.Add(checkBox);
					}
					break;

				case "NumericUpDown":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					if (isEditing && ShouldCellBeEditable(gcd))
					{
						NumericTextBox numericTextBox = ((GridNumericTextBoxCell)cell).NumericTextBox;
						GridRenderUtils.InitNumericUpDownFromStyle(numericTextBox, style);
						GridRenderUtils.InitRecordEditModeControl(numericTextBox, this, gcd, gridRow);
						cell.Controls.Add(numericTextBox);
					}
					break;

				case "Currency":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					if (isEditing && ShouldCellBeEditable(gcd))
					{
						CurrencyTextBox currencyTextBox = ((GridCurrencyTextBoxCell)cell).CurrencyTextBox;
						GridRenderUtils.InitCurrencyTextBoxFromStyle(currencyTextBox, style);
						GridRenderUtils.InitRecordEditModeControl(currencyTextBox, this, gcd, gridRow);
						cell.Controls.Add(currencyTextBox);
					}
					break;

				case "MaskEdit":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					if (isEditing && ShouldCellBeEditable(gcd))
					{
						MaskedEditTextBox maskedEditTextBox = ((GridMaskedEditTextBoxCell)cell).MaskedEditTextBox;
						GridRenderUtils.InitMaskEditFromStyle(maskedEditTextBox, style);
						GridRenderUtils.InitRecordEditModeControl(maskedEditTextBox, this, gcd, gridRow);
						cell.Controls.Add(maskedEditTextBox);
					}
					break;

				case "ComboBox":
				case "ForeignKeyCell":
					if (template == null)
					{
						// Unlike ShouldCellBeEditable, this condition does not check gcd.ReadOnly,
						// so the combo is built for read-only columns too when the current row is
						// edited.
						if (isEditing && IsEditing && 
							(!(IsInlineFormEditMode() && FormEditCell == null)))
						{
                            MultiColumnDropDownCombo comboBox = ((GridDropDownListCell)cell).GridDDL;
							GridRenderUtils.FillWithChoices(comboBox, style);
							GridRenderUtils.InitRecordEditModeControl(comboBox, this, gcd, gridRow);
							comboBox.Attributes.Add("NoRecalculateWidth", "1");
							// The popup container is found through GetService and given a 1 px
							// solid black border.
							WebControl container = comboBox.GetService(typeof(PopupControlContainer)) as WebControl;
							container.BorderStyle = BorderStyle.Solid;
							container.BorderWidth = Unit.Pixel(1);
							container.BorderColor = Color.Black;
						}
					}
					else
					{
						InitTemplate(cell, template);
					}
					break;
				case "RadioButton":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					if (isEditing && ShouldCellBeEditable(gcd))
					{
						DerivedRadioButtonList radioBtnList = (DerivedRadioButtonList)((GridRadioButtonListCell)cell).RadioButtonList;
						bool needCaption;
						GridRenderUtils.InitRadioButtonListFromStyle(radioBtnList, style, out needCaption);
						GridRenderUtils.InitRecordEditModeControl(radioBtnList, this, gcd, gridRow);
						cell.Controls.Add(radioBtnList);
					}
					break;
				case "FilterBarCell":
					// A new dropdown is built on every pass with view state off. Its choices come
					// from the filter bar cell model of this style.
					DerivedDropDownList ddl = new DerivedDropDownList();
					ddl.EnableViewState = false;
					bool columnHasFilter = false;
					((GridTableFilterBarCellModel)style.CellModel).FillWithChoices(ddl, style, out columnHasFilter);
					GridRenderUtils.InitDropDownListFromStyle(ddl, style, this.Page);

					GridTableCellStyleInfoIdentity gtcsidf = style.Identity as GridTableCellStyleInfoIdentity;

					// find filter in table
					RecordFilterDescriptor rfd = gtcsidf.Table.TableDescriptor.RecordFilters[gtcsidf.Column.Name];

					object value = null;
                    if (rfd != null)
                    {
                        // Only a filter with exactly one Equals condition maps to a concrete
                        // value. For example, CompareValue 5 selects item "5". A null CompareValue
                        // falls back to CompareText, and DBNull or text "(null)" in any case
                        // becomes "(Empty)". Any other filter shape shows "(Custom...)".
                        if (rfd.Conditions.Count == 1 && rfd.Conditions[0].CompareOperator == FilterCompareOperator.Equals)
                        {
                            value = rfd.Conditions[0].CompareValue;
                            if (value == null)
                                value = rfd.Conditions[0].CompareText;

                            if (value == DBNull.Value || value.ToString().ToLower() == "(null)")
                                value = "(Empty)";
                        }
                        else
                        {
                            value = "(Custom...)";
                        }
                    }
					

					ListItem item = null;
					if (value != null)
					{
						// When the filtered value is not among the items, the "(Custom...)" item
						// is selected instead.
						item = ddl.Items.FindByValue(value.ToString());
						if (item == null)
							item = ddl.Items.FindByValue("(Custom...)");

						item.Selected = true;
					}
					else
					{
						// Select "(All)"
						item = ddl.Items.FindByValue("(All)");
						if (item != null)
							item.Selected = true;
					}

					GridRenderUtils.InitRecordEditModeControl(ddl, this, gcd, gridRow );
					// The dropdown ID joins the row ID and the column name with "^". The prevvalue
					// attribute carries the selected item's value as rendered.
					ddl.ID = gridRow.ID + "^" + gcd.GetName();
					ddl.Attributes.Add("onchange", "EG_OnFilterBarSelChange(event)");
					if( item != null )
						ddl.Attributes.Add("prevvalue", item.Value);
					cell.Controls.Add(ddl);
				break;
				case "Image":
					if (template != null)
					{
						InitTemplate(cell, template);
						break;
					}
					// A non-empty ImageUrl wins over the cell value. Otherwise the cell value is
					// converted to a System.Drawing.Image, and a value that does not convert
					// leaves the cell empty here.
					if( style.ImageUrl != string.Empty )
					{
						System.Web.UI.WebControls.Image cellImage = new System.Web.UI.WebControls.Image();
						cellImage.EnableViewState = false;
						cellImage.ImageUrl = style.ImageUrl;
						cell.Controls.Add(cellImage);
						break;
					}


					// if the cellImage is stored in cell
					object img = style.CellValue;
					System.Drawing.Image drawImage = Syncfusion.Windows.Forms.ImageUtil.ConvertToImage(img);
					if (drawImage == null)
					{
						break;
					}

					// The constructed control is not kept. The cell, the image, its size settings
					// and the page go to its constructor.
					new MemoryImageControl((Control)cell,drawImage,style.ImageSize,style.ImageSizeMode,this.Page);

					break;
			}

			// General part -----------------------------------------------------
			GridRenderUtils.InitCellFromStyle(cell, style, Page);


			// Runs after the common styling, so text set from the style counts. A cell still
			// without text or controls gets "&nbsp;" so the HTML cell keeps its box.
			if (cell.Text == string.Empty && cell.Controls.Count == 0)
				cell.Controls.Add(new LiteralControl("&nbsp;"));

			// Because of the filler just above, a cell with no controls here must have text.
			// Widths are set only for such single-span cells whose column width is not -1.
			if( cell.Controls.Count == 0 && gcd != null && gcd.Width != -1 && cell.ColumnSpan <= 1 )
			{
				if( Width == Unit.Empty )
				{
					// With no control width, the record field text margins are subtracted. For
					// example, width 100 with margins 3 and 3 gives 94, and width 4 gives -2,
					// which is clamped to 0.
					int cw = gcd.Width - this.Appearance.AnyRecordFieldCell.TextMargins.Left - this.Appearance.AnyRecordFieldCell.TextMargins.Right;
					if( cw < 0 )
						cw = 0;
					cell.Width = cw;
				}
				else
					cell.Width = gcd.Width;
			}

			if (ClientSideOnContextMenu != string.Empty || ClientSideOnRecordClick != string.Empty)
			{

				// Header cells and cells in column header or caption rows get no context menu
				// handler.
				if (
					style.CellType != "RowHeaderCell" &&
					style.CellType != "ColumnHeaderCell" &&
 					gridRow.DisplayElement.Kind != DisplayElementKind.ColumnHeader &&
					gridRow.DisplayElement.Kind != DisplayElementKind.Caption
					)
				{
					if (ClientSideOnContextMenu != string.Empty)
					{
						// The cell calls OnContextMenu on the client object, and the handler name
						// is stored on the grid's own attributes. Each qualifying cell adds it
						// again under the same key.
						cell.Attributes.Add("oncontextmenu",
							String.Format("{0}.OnContextMenu( this, event )", GetActualClientObjectId())
						);
						Attributes.Add("ClientOnContextMenu", ClientSideOnContextMenu);
					}
					else
						cell.Attributes.Add("oncontextmenu",
							String.Format("{0}.OnRecordRightClick( this, event )", GetActualClientObjectId()));
				}
			}

			if( TableLayoutMode == TableLayoutMode.Fixed && Page.Request.Browser.Browser == "Firefox" )
			{
				// work-around the FF bug, table has 100% width set from outside,
				// and thus we must make cell width overflow:hidden so that table will be able to 
				// shrink
				cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.Overflow, "hidden");
			}
		}

		// code chunk factorization
		private bool ShouldCellBeEditable(GridColumnDescriptor gcd)
		{
			// True while the grid is editing, unless inline form edit mode is on with no
			// FormEditCell, and only for columns that are not read-only.
			return (IsEditing && (!IsInlineFormEditMode() || FormEditCell != null) && !gcd.ReadOnly);
		}

		// code chunk factorization
		private void InitTemplate(Control cell, ITemplate template)
		{
			// The template's controls end up one level below the cell, inside a plain holder
			// control added first.
			Control templatemHolder = new Control();
			cell.Controls.Add(templatemHolder);
			template.InstantiateIn(templatemHolder);
		}
		/// <summary>
		/// Adds a row button sized to the table's default row header width and sets the same width
		/// on the cell. The button shows a placeholder image, or the new-row image in column header
		/// rows.
		/// </summary>
		private void InitRowHeaderCell(WebControl cell, Element rowElem, GridTableCellStyleInfo style,
			GridTable table)
		{
			RowButtonControl rbc = new RowButtonControl();
			Hashtable styles = new Hashtable();

			// The style table passed here is always new and empty.
			AddStylesToControl(cell, styles);

			rbc.Style.Add("overflow", "hidden");
			rbc.Style.Add("text-align", "center");
			rbc.Style.Add("vertical-align", "middle");

			rbc.ImgSrc = Images.Dummy;
			
			if (rowElem.Kind == DisplayElementKind.ColumnHeader)
				rbc.ImgSrc = Images.GetNewRow();

			rbc.Width = table.DefaultRowHeaderWidth;

			if (rowElem.Kind == DisplayElementKind.Record || style.CellType == "ColumnHeaderCell")
			{
				// Hover script is wired only for record rows or column header cells, and only
				// while hot tracking is on, the grid is enabled and no edit is in progress.
				if (HotTrack && Enabled == true && !IsEditing)
				{
					Color mouseoverBackColor = FlatStyle? RowButtonHotTrackBackColor: this.brightBtnBorder;
					Color mouseoverBorderColor = FlatStyle? RowButtonHotTrackBorderColor: this.darkBtnBorder;

					rbc.OnMouseMove = "OnBMMove(event, " +  (FlatStyle? "true,": "false,") + "\"" + System.Drawing.ColorTranslator.ToHtml(mouseoverBackColor) + "\",\"" +
						System.Drawing.ColorTranslator.ToHtml(mouseoverBorderColor) + "\")";
					rbc.OnMouseOut = "OnButtonMouseOut()";
				}
			}

			cell.Controls.Add(rbc);
			cell.Width = table.DefaultRowHeaderWidth;
		}

		/// <summary>
		/// Builds the header for a column or group header. Its style comes from auto format, a CSS
		/// class, or inline attributes in design time, in that order of choice.
		/// </summary>
		private HeaderControl CreateHeaderControl(
			string text, string imageUrl, VerticalAlign vAlign,
			GridColumnDescriptor gcd, Boolean isGrouped, GridTable table)
		{
			HeaderControl header = new HeaderControl();

			if (UseAutoFormat)
			{
				// auto-format can insert styles.
				header.HeaderTextCssClass = OwnAutoFormatImpl.GetCurrentAutoFormat().Appearance.ColumnHeaderCell.CssClass + "Text";
			}
			else if (!DesignTime)
			{
				header.CssClass = GetColumnHeaderStyleName();
			}
			else
				AddStyleAttributes(header.Style, GetColumnHeaderStyleAttributes());
			
			header.VerticalAlign = vAlign;
			header.Text = text;
			if( gcd != null )
			{
				// Ungrouped headers show a sort image only when the column is in SortedColumns.
				// Grouped headers always look the column up in GroupedColumns by mapping name.
				if ( !isGrouped )
				{
					if (gcd.TableDescriptor.SortedColumns[gcd.MappingName] != null)
					{
						header.SortingImgSrc = GetSortImage(gcd.TableDescriptor.SortedColumns[gcd.MappingName].SortDirection);
					}
				} else {
					header.SortingImgSrc = GetSortImage(table.TableDescriptor.GroupedColumns[gcd.MappingName].SortDirection);
				}
			}

			// An explicit image URL replaces any sort image chosen above.
			if (imageUrl != null && imageUrl != string.Empty)
				header.SortingImgSrc = imageUrl;
			
			if (ShowHeaderGroupingIndicators && gcd.AllowGroupByColumn)
			{
				// An ungrouped header shows the Grouped image and a grouped header shows the
				// Ungrouped one.
				header.GroupingImgSrc = (!isGrouped? Images.Grouped: Images.Ungrouped);
				// Button ID is the control ID, "+" and the group button key. The class is the
				// control ID plus "GB", for example "G1GB".
				header.GroupingBtnId =this.ID.ToString() + "+" + Utils.GetGroupButtonKey(table, gcd);
				header.GroupingBtnClass = this.ID + "GB";
                if (Enabled == true )
				    header.GroupingBtnOnClick = "EG_OnGBCl(event)";
			}
			header.Width = Unit.Percentage(100);
			return header;
		}

		/// <summary>
		/// Needs CurrentRow with a record and a non-null FormEditCell, since the form is added to
		/// FormEditCell's controls. It builds an optional caption row, then one nested table per
		/// edit form column, and puts one caption/field row per grid column into the table chosen
		/// by that column's EditFormColumnIndex.
		/// </summary>
		private void InitDefaultEditModeForm()
		{
			GridTable table = CurrentRow.Record.ParentTable as GridTable;
			Element currentElement = CurrentTable.CurrentElement;
			// The position of the current element among the child table's display elements is used
			// below as the row index for style lookups.
			int rowIndex = CurrentRow.Record.ParentChildTable.DisplayElements.IndexOf(currentElement);
			currentElement = CurrentRow.Record.ParentChildTable.DisplayElements[rowIndex];

			GridTableDescriptor td = table.TableDescriptor;
			int colCount = td.GetColCount();
			int indentCount = td.GetColumnIndentCount();
			int columnNumber = td.EditFormSettings.ColumnNumber;

			string captionCssClass = string.Empty;
			string columnCssClass = string.Empty;
			string fieldCssClass = string.Empty;

			if (UseAutoFormat)
			{
				GridAutoFormatSettingBase autoFormatInfo = OwnAutoFormatImpl.GetCurrentAutoFormat();
				captionCssClass = autoFormatInfo.EditFormCaptionCssClass;
				columnCssClass = autoFormatInfo.EditFormColumnCssClass;
				fieldCssClass = autoFormatInfo.EditFormFieldCssClass;
			}

			// One nested table per configured form column. ColumnNumber also sets the caption cell
			// span.
			System.Web.UI.WebControls.Table[] columnTables = new System.Web.UI.WebControls.Table[columnNumber];

			HtmlGenericControl formDiv = new HtmlGenericControl("div");
			FormEditCell.Controls.Add(formDiv);

			System.Web.UI.WebControls.Table formTable = new System.Web.UI.WebControls.Table();
			formTable.Width = Unit.Percentage(100);

			TableRow formRow = null;
			TableCell formCell = null;
			GridTableCellStyleInfo style = null;

			if (td.EditFormSettings.CaptionDataField != string.Empty)
			{
				formCell = new TableCell();
				formRow = new TableRow();
				style = table.GetTableCellStyle(CurrentRow.Record, td.EditFormSettings.CaptionDataField);
				// The caption value is passed through CaptionFormatString. For example, "Order
				// {0}" with text "42" gives "Order 42".
				formCell.Text = string.Format(td.EditFormSettings.CaptionFormatString, style.Text);
				formCell.CssClass = captionCssClass;
				formCell.Width = Unit.Percentage(100);
				formCell.Height = Unit.Percentage(100);
				formCell.ColumnSpan = columnNumber;
				formRow.Cells.Add(formCell);
				formTable.Rows.Add(formRow);
			}

			formRow = new TableRow();
			formTable.Rows.Add(formRow);

			for (int i = 0; i < columnNumber; i++)
			{
				formCell = new TableCell();
				formRow.Cells.Add(formCell);

				System.Web.UI.WebControls.Table columnTable = new System.Web.UI.WebControls.Table();
				columnTable.CssClass = columnCssClass;
				columnTable.Width = Unit.Percentage(100);
				columnTable.Height = Unit.Percentage(100);
				columnTables[i] = columnTable;
				formCell.Controls.Add(columnTable);
			}

			formDiv.Controls.Add(formTable);

			// Indent columns are skipped by starting at the indent count. Row header and
			// push-button cells, and positions without a column descriptor, are skipped as well.
			for (int col = indentCount; col < colCount; col++)
			{
				style = table.GetTableCellStyle(rowIndex, col);
				if (style.CellType == "RowHeaderCell" || style.CellType == "PushButton")
					continue;

				GridColumnDescriptor gcd = table.GetColumnDescriptorAt(currentElement, col);
				if (gcd == null)
					continue;

				TableRow fieldRow = new TableRow();
				// The index must lie in 0..ColumnNumber-1. For example, with ColumnNumber 2 an
				// index of 2 throws.
				if (gcd.EditFormColumnIndex < columnNumber && gcd.EditFormColumnIndex > -1)
					columnTables[gcd.EditFormColumnIndex].Rows.Add(fieldRow);
				else
					throw new Exception(string.Format("EditFormColumnIndex for column \"{0}\" is wrong", gcd.HeaderText));

				TableCell captionCell = new TableCell();
				captionCell.Text = gcd.HeaderText;
				fieldRow.Cells.Add(captionCell);
				fieldRow.CssClass = fieldCssClass;

				// CreateCell still sees the style's CSS class. It is cleared before InitCell, and
				// cellRange is passed as null.
				TableCell fieldCell = CreateCell(style, currentElement, gcd, null, CurrentRow, table);
				style.CssClass = string.Empty;
				InitCell(fieldCell, style, currentElement, gcd, null, CurrentRow, table);
				fieldRow.Cells.Add(fieldCell);
			}

			// Binds the finished form hierarchy, including any templates InitCell instantiated,
			// once every field cell is in place.
			formTable.DataBind();
		}

		/// <summary>
		/// Builds a header cell for a grouped column. It has its own ID, a mouse-down handler when
		/// the grid is enabled, optional hot-track script, and a HeaderControl created with the
		/// grouped flag and the column name as text.
		/// </summary>
		private void InitGroupHeader(TableCell cell, GridColumnDescriptor column, GridTable table)
		{
			cell.ID = this.ID.ToString() + "+" + Utils.GetGroupHeaderKey(table, column);

			if (Enabled == true)
			{
				cell.Attributes.Add("onmousedown", "OnHeaderMouseDown(event)");
				if (HotTrack)
				{
					Color hotBackColor = FlatStyle? DraggingHeaderBackColor: this.brightBtnBorder;
					Color hotBorderColor = FlatStyle? this.HeaderHotTrackBorderColor: this.darkBtnBorder;

					cell.Attributes.Add("onmousemove", "OnHeaderMouseMove(event, true," + (FlatStyle? "true,": "false,") + "\"" +
						ColorTranslator.ToHtml(hotBackColor) + "\",\"" + ColorTranslator.ToHtml(hotBorderColor) + "\")");
					if (!FlatStyle)
						cell.Attributes.Add("onmouseout", "OnButtonMouseOut()");
				}
			}

			cell.VerticalAlign = VerticalAlign.Top;

			HeaderControl groupHeader = CreateHeaderControl(column.Name, null, VerticalAlign.Middle, column, true, table);
			groupHeader.Height = Unit.Percentage(100);
			groupHeader.BackColor = SystemColors.Control;
			cell.Controls.Add(groupHeader);

			// The column header appearance is applied after the header control has been added.
			GridRenderUtils.InitCellFromStyle(cell, Appearance.ColumnHeaderCell, Page);
		}

		internal string CreateElementId(string elemType, int level, string key)
		{
			// Fields are joined with "~". For example, ID "G1", type "EB", level 0 and key "5"
			// give "G1~EB~0~5".
			string elemId = ID + "~" + elemType + "~" + level.ToString() + "~" + key;

			return elemId;
		}

		internal void SuspendLayout()
		{
		}

		internal void ResumeLayout()
		{
		}

		private void SetPageSize(int value) 
		{
			// Negative sizes are clamped to 0, and an unchanged value raises no event.
			if (value < 0)
				value = 0;

			if (PageSize != value)
			{
				PageSizeEventArgs e = new PageSizeEventArgs(value);

				// Handlers receive the arguments by reference and can cancel. On cancel, ViewState
				// is left untouched.
				OnPageSizeChanging(ref e);
				if (!e.Cancel)
				{
                    // N.B. we store ViewState["PageSize"] only if it different from default value (12)
                    // so as not to bloat ViewState.
                    if (value == 12)
                        ViewState.Remove("PageSize");
                    else
					    ViewState["PageSize"] = value;
				}
			}
		}

		internal void PrepareForRepaintInDesigner()
		{
			// Drops the existing child control tree before the designer repaints.
			this.ClearControlHierarchy();

		}
	}
}
