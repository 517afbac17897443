/*
 * Manages the grid's server-side child control tree and builds the client script that sets up the
 * browser-side grid object. ClearControlHierarchy removes and disposes the generated child
 * controls, except while EnsureDataBound is running, which it detects through the
 * inEnsureDataBound flag. SaveControlValues walks the tree and records the values of editable
 * input controls in uniqueIdPropNameVsPropValue. UpdateControlValues writes those values back onto
 * a tree whose controls have the same UniqueIDs and then empties the map, so saving has to happen
 * before a rebuild and restoring after it. OnPreRender binds data, rebuilds the hierarchy and
 * fixes up selection before scripts are registered. CreateStartupScript emits JavaScript that
 * creates the client grid, sets its options and registers one client table per entry in
 * htTablesByTdid, with filters and column layout for records of one row or of several rows.
 */
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	using System;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.ComponentModel.Design.Serialization;
	using Syncfusion;
	using Syncfusion.Grouping;
	using Syncfusion.Styles;
	using Syncfusion.Runtime.Serialization;
	using Syncfusion.Web;
	using Syncfusion.Web.UI.WebControls;
	using Syncfusion.Web.UI.WebControls.Grid.Grouping;
	using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
	using Syncfusion.Web.UI.WebControls.Base;
	using Syncfusion.Web.UI.WebControls.Base.Design;
	using Syncfusion.Web.UI.WebControls.Tools;
	using Syncfusion.Web.ExceptionHandling;

	public partial class GridGroupingControl : CallbackDataBoundControl,
		Syncfusion.Web.UI.WebControls.Tools.Common.IAutoFormat,
		IImagePropertiesOwner, IPropertiesCollectionOwner, IOptionsOwner,
		IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget
	{
		#region Methods
		/// <summary>
		/// Clears controls in the grid.
		/// </summary>
		public void ClearControlHierarchy()
		{
			// Runs only when a hierarchy has been created, and is skipped while inEnsureDataBound
			// is true, which covers the base data-binding call that EnsureDataBound wraps.
			if (m_bControlsCreated && !inEnsureDataBound)
			{
				// topLevelTable and tableScroller are disposed but their fields keep the
				// instances, unlike the two button bars below, which are set to null, so later
				// null checks on these two fields still see the disposed objects.
				if (topLevelTable != null)
				{
					Controls.Remove(topLevelTable);
					topLevelTable.Dispose();
				}
				if (tableScroller != null)
				{
					Controls.Remove(tableScroller);
					tableScroller.Dispose();
				}

				if (tableButtonBarUp != null)
				{
					Controls.Remove(tableButtonBarUp);
					tableButtonBarUp.Dispose();
					tableButtonBarUp = null;
				}
				if (tableButtonBarDown != null)
				{
					Controls.Remove(tableButtonBarDown);
					tableButtonBarDown.Dispose();
					tableButtonBarDown = null;
				}

				// Resetting these flags makes the next hierarchy build start from a clean state,
				// with editControlIndex back at -1.
				m_bControlsCreated = false;
				nestedTableRendered = false;
				editControlIndex = -1;
			}
		}

		/// <summary>
		/// Binds a data source to the invoked server control and all its child controls.
		/// </summary>
		protected override void EnsureDataBound()
		{
			// The flag brackets the base call so that ClearControlHierarchy does nothing during
			// binding; there is no try/finally, so if the base call throws, the flag stays true.
			inEnsureDataBound = true;

			base.EnsureDataBound();

			inEnsureDataBound = false;
		}


		/// <summary>
		/// Saves the values of editable controls before rendering.
		/// </summary>
		private void SaveControlValues()
		{
			// Values are captured only on a postback or callback, when the inputs hold posted
			// values; without a page, on a first request, or without a top-level table there is
			// nothing to save.
			if (Page == null || (!Page.IsPostBack && !Page.IsCallback) || TopLevelTable == null)
				return;

			SaveEditableControlValues(TopLevelTable);
		}

		/// <summary>
		/// Updates the values of the editable controls.
		/// </summary>
		private void UpdateControlValues()
		{
			// An empty map means nothing was saved; clearing it after the restore makes each saved
			// value apply only once.
			if (uniqueIdPropNameVsPropValue.Keys.Count == 0)
				return;

			UpdateEditableControlValues(TopLevelTable);
			uniqueIdPropNameVsPropValue.Clear();

		}

		/// <summary>
		/// Depth-first recursive walk. Each key is the UniqueID, a "+", and a property name, so a
		/// TextBox with UniqueID "g$t1" is stored under "g$t1+Text". A control with an empty
		/// UniqueID is skipped together with its whole subtree. Only the first matching type branch
		/// runs, so the order of the checks decides which property is stored.
		/// </summary>
		private void SaveEditableControlValues(System.Web.UI.Control control)
		{
			if (control.UniqueID == string.Empty)
				return;

			string strUniqueID = control.UniqueID;

			if (control is TextBox)
			{
				TextBox txtControl = control as TextBox;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "Text"] = txtControl.Text;
			}
			else if (control is CheckBox)
			{
				CheckBox chk = control as CheckBox;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "Checked"] = chk.Checked;
			}
			else if (control is ListBox)
			{
				ListBox lstControl = control as ListBox;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"] = lstControl.SelectedValue;
			}
			else if (control is DropDownList)
			{
				DropDownList ddlControl = control as DropDownList;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"] = ddlControl.SelectedValue;
			}
			else if (control is MultiColumnDropDownCombo)
			{
				MultiColumnDropDownCombo mcddlControl = control as MultiColumnDropDownCombo;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedIndex"] = mcddlControl.SelectedIndex;
			}
			else if (control is CheckBoxList)
			{
				CheckBoxList chkLstControl = control as CheckBoxList;
				// Several items can be checked, so a list of the selected values is stored instead
				// of a single string; with items A, B and C and only A and C checked, the list
				// holds A and C.
				ArrayList chkValues = new ArrayList();
				foreach (ListItem item in chkLstControl.Items)
					if (item.Selected)
						chkValues.Add(item.Value);
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"] = chkValues;
			}
			else if (control is RadioButtonList)
			{
				RadioButtonList radLstControl = control as RadioButtonList;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"] = radLstControl.SelectedValue;
			}
			else if (control is RadioButton)
			{
				RadioButton radControl = control as RadioButton;
				this.uniqueIdPropNameVsPropValue[strUniqueID + "+" + "Checked"] = radControl.Checked;
			}

			// Children are visited even when the parent matched one of the input types above.
			foreach (System.Web.UI.Control childControl in control.Controls)
			{
				if (childControl != null)
				{
					SaveEditableControlValues(childControl);
				}
			}
		}

		/// <summary>
		/// Updates the editable controls values.
		/// </summary>
		/// <param name="control">editable control</param>
		private void UpdateEditableControlValues(System.Web.UI.Control control)
		{
			// Mirrors SaveEditableControlValues, with the same key format and branch order, so
			// each control looks up exactly the key saved for it. When no value comes back for a
			// key, the null check leaves the control unchanged. Subtrees under an empty UniqueID
			// are skipped here as well.
			if (control.UniqueID == string.Empty)
				return;
			string strUniqueID = control.UniqueID;

			if (control is TextBox)
			{
				TextBox txtControl = control as TextBox;
				object text = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "Text"];
				if (text != null)
					txtControl.Text = (string)text;
			}
			else if (control is CheckBox)
			{
				CheckBox chk = control as CheckBox;
				object isChecked = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "Checked"];
				if (isChecked != null)
					chk.Checked = (bool)isChecked;
			}
			else if (control is ListBox)
			{
				ListBox lstControl = control as ListBox;
				object lstVal = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"];
				if (lstVal != null)
					lstControl.SelectedValue = (string)lstVal;
			}
			else if (control is DropDownList)
			{
				DropDownList ddlControl = control as DropDownList;
				object ddlVal = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"];
				if (ddlVal != null)
					ddlControl.SelectedValue = (string)ddlVal;
			}
			else if (control is MultiColumnDropDownCombo)
			{
				MultiColumnDropDownCombo mcddlControl = control as MultiColumnDropDownCombo;
				object mcddlVal = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedIndex"];
				if (mcddlVal != null)
					mcddlControl.SelectedIndex = (int)mcddlVal;
			}
			else if (control is CheckBoxList)
			{
				CheckBoxList chkLstControl = control as CheckBoxList;
				object chkVal = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"];
				// Every item is either selected or cleared, so an item that is selected now but
				// was not in the saved list becomes unselected.
				if (chkVal != null)
					foreach (ListItem item in chkLstControl.Items)
						item.Selected = ((ArrayList)chkVal).Contains(item.Value);
			}
			else if (control is RadioButtonList)
			{
				RadioButtonList radLstControl = control as RadioButtonList;
				object lstRadio = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "SelectedValue"];
				if (lstRadio != null)
					radLstControl.SelectedValue = (string)lstRadio;
			}
			else if (control is RadioButton)
			{
				RadioButton statements = control as RadioButton;
				object statement = uniqueIdPropNameVsPropValue[strUniqueID + "+" + "Checked"];
				if (statement != null)
					statements.Checked = (bool)statement;
			}

			foreach (System.Web.UI.Control childControl in control.Controls)
			{
				if (childControl != null)
				{
					UpdateEditableControlValues(childControl);
				}
			}
		}
		#endregion

		#region Event Handlers
		private void EnsureSelectionBeforeRender()
		{
			// When selection is on but no row is selected, the current row's record is selected
			// and the row added, so the rendered page shows the focused row as selected.
			if(IsSelectionOn() && visibleSelectedRows.Count == 0 
				&& CurrentRow != null && CurrentRow.Record != null)
			{
				CurrentRow.Record.SetSelected(true);
				this.visibleSelectedRows.Add(this.CurrentRow);
			}
		}

		/// <summary>
		/// Prepares the control for rendering
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnPreRender(EventArgs e)
		{
			// The order matters: data is bound first, the hierarchy is rebuilt from it, and
			// selection is fixed up against the rebuilt rows. Calling GetPostBackEventReference
			// makes ASP.NET emit its postback script for the page.
			EnsureDataBound();

			ResolveResourceFiles();

			RecreateControlHierarchy();
			EnsureSelectionBeforeRender();
			Page.ClientScript.GetPostBackEventReference(this, string.Empty);

			if (!DesignTime)
			{
				// While a callback is in progress, the element to disable is the scroller's
				// element when a scroller exists; otherwise it is an id built from ClientID.
				if (ShowLoadingIndicatorOnCallback)
				{
					if (tableScroller == null)
					{
						base.CallbackEnabler.DisableOnCallbackElementID = this.ClientID + "~OT~";
					}
					else
					{
						base.CallbackEnabler.DisableOnCallbackElementID = this.tableScroller.ClientID + "~ch";
					}
				}
			}
			RegisterResourceFiles();

			// Clearing RequiresDataBinding before the base call means no binding is pending when
			// base.OnPreRender runs, because binding was already done above.
			this.RequiresDataBinding = false;
			base.OnPreRender(e);

			// With view state off and Session caching, the data source and source list set are
			// stored on every prerender in this mode.
			if (!EnableViewState &&
				DataSourceCachingMode ==
				Syncfusion.Web.UI.WebControls.Grid.Grouping.Common.DataSourceCachingMode.Session)
			{
				SaveDataSource();
				SaveSourceListSet();
			}
		}
		#endregion

		#region StartupScripts
		void BuildScriptElements(PreRenderingContext prcContext)
		{
			prcContext.WebResources.RegisterStandardCommonScriptSet();
		}

		string CreateStartupScript()
		{
			StringBuilder stb = new StringBuilder();

			// When DataSource is null no script is built, and the caller gets an empty string.
			if (DataSource != null)
			{
				stb.Append("\n<script language=\"javascript\">\n<!--\n");

				// The client object is built from RenderID and UniqueID and added to the
				// collection before the property script runs against it; everything is wrapped in
				// HTML comment markers inside the script tag.
				stb.Append("var __essentialGrid = new SF_EssentialGridObject(\""
					+ RenderID + "\", \"" + this.UniqueID + "\");\n");
				stb.Append("__EssentialGridCollection.Add(__essentialGrid);\n");

				CreatePropertyInitingStartupScript(stb, "__essentialGrid");

				stb.Append("\n// -->\n</script>\n");
			}
			return stb.ToString();
		}

		void CreatePropertyInitingStartupScript(
			StringBuilder stb, string clientObjectId)
		{
			bool isInFormEditMode = IsInFormEditMode();
			// Each option below is written in only one of its states; in the other state nothing
			// is emitted, and the client object keeps whatever value it already has.
			stb.Append("__EssentialGridCollection = " 
				+ CallbackControlEnabler.ControlCollectionObjectId + ";\n");

			if (this.BeforePostback != string.Empty)
			{
				stb.Append(clientObjectId + ".BeforePostback=\"" +
					this.BeforePostback + "\";\n");
			}

			if (!ShowGroupDropArea)
				stb.Append(clientObjectId + ".showGroupDropArea=false;\n");

			if (PostBackOnFocusedChanged)
				stb.Append(clientObjectId + ".postBackOnFocusedChanged=true;\n");

			if (!PostBackOnRowDblClick)
				stb.Append(clientObjectId + ".postBackOnRowDblClick=false;\n");

			if (ReadOnly)
				stb.Append(clientObjectId + ".readOnly=true;\n");

			if (PreventEnterKeyInEditMode)
				stb.Append(clientObjectId + ".preventEnterKey=true;\n");

			if (!ConfirmDelete)
				stb.Append(clientObjectId + ".confirmDelete=false;\n");

			if (!ClientSideColumnResizing)
				stb.Append(clientObjectId + ".m_bClientSideResizing=false;\n");

			if (UseAutoFormat)
			{
				// The quoted value begins with a space, so CssClass "Blue" is written as " Blue".
				stb.Append(clientObjectId + ".cssPrefix= \" " + CssClass + "\";\n");
			}

			if (TableDescriptor.TableOptions.RecordMouseHoverColor != Color.Empty)
				stb.Append(clientObjectId + ".hoverColor= \"" + ColorTranslator.ToHtml(TableDescriptor.TableOptions.RecordMouseHoverColor) + "\";\n");

			//Update pageSize and current page values.
			stb.Append(clientObjectId + ".pageSize=" + this.PageSize + ";\n");
			// Page size and current page are always emitted, unlike the optional flags above.
			stb.Append(clientObjectId + ".currentPage=" + this.CurrentPage + ";\n");

			// focusedIndex is the row's position within its parent Table's Rows, which requires
			// CurrentRow.Parent to be a Table; it is left out in form edit mode.
			if (CurrentRow != null && false == isInFormEditMode)
			{
				int rowIndex = ((System.Web.UI.WebControls.Table)CurrentRow.Parent).Rows.GetRowIndex(CurrentRow);
				stb.Append(clientObjectId + ".focusedIndex=" + rowIndex + ";\n");
			}

			if (AllowDragSelectForCopy)
			{
				stb.Append(clientObjectId + ".allowDragSelectionForCopy = true;;\n");
				stb.Append(clientObjectId + ".dragSelectionBackColor=\"" +
					ColorTranslator.ToHtml(this.DragSelectionBackColor) + "\";\n");
			}
			if (ShowFocusedBorder)
			{
				stb.Append(clientObjectId + ".showFocusedBorder=true;\n");
				stb.Append(clientObjectId + ".focusedBorderStyle=\"" +
					this.FocusedBorderStyle.ToString() + "\";\n");
				stb.Append(clientObjectId + ".focusedBorderColor=\"" +
					ColorTranslator.ToHtml(this.FocusedBorderColor) + "\";\n");
				stb.Append(clientObjectId + ".focusedBorderWidth=\"1px\";\n");
			}

			if (this.BorderCollapse == BorderCollapse.Separate)
			{
				stb.Append(clientObjectId + ".borderCollapse = false;\n");
			}

			stb.Append(clientObjectId + ".imgNBOk=\"" + this.Images.GetBtnSave()
				+ "\";\n");
			stb.Append(clientObjectId + ".imgNBChPS=\"" + this.Images.GetBtnChPS()
				+ "\";\n");
			stb.Append(clientObjectId + ".arrowImgWidth=" + arrowImgWidth + ";\n");

			if (ShowIndicator)
			{
				stb.Append(clientObjectId + ".imgDummy=\"" +
					this.Images.Dummy
					+ "\";\n");
				stb.Append(clientObjectId + ".imgNewRowIndicator=\"" +
					this.Images.GetNewRow()
					+ "\";\n");
				stb.Append(clientObjectId + ".imgIndicator=\"" +
					this.Images.GetIndicator()
					+ "\";\n");
			}

			// The selection mode is sent as the enum member name in lower case.
			string selectionMode = this.TableOptions.ListBoxSelectionMode.ToString().ToLower();
			stb.Append(clientObjectId + ".selectionMode=\"" + selectionMode + "\";\n");

			if (IsMultiSelectOn())
			{
				stb.Append(clientObjectId + ".rowsSelected=new Array();\n");
				stb.Append(clientObjectId + ".savedSelectedColors=new Array();\n");

				stb.Append(clientObjectId + ".selectedRows=[");
				// A comma goes before every client ID except the first; when no rows are selected
				// the result is an empty array.
				for (int i = 0; i < visibleSelectedRows.Count; i++)
				{
					GridRow row = visibleSelectedRows[i] as GridRow;

					if (i > 0)
						stb.Append(",");

					stb.Append("\"" + row.ClientID + "\"");
				}
				stb.Append("];\n");
			}

			// Edit State
			if (this.IsEditing)
				stb.Append(clientObjectId + ".gridState = \"Edit\";\n");
			

			// One client table is built for each table cell id recorded in htTablesByTdid.
			foreach (string tdId in htTablesByTdid.Keys)
			{
				ChildTable ctable = htTablesByTdid[tdId] as ChildTable;
				AddGridTablesScript(stb, ctable, tdId, clientObjectId);
			}

			string getElement = "getElementById";
			// forceFocus is set before Init and SetFocusOnLoad is called after it; both are
			// skipped in form edit mode.
			if (!isInFormEditMode)
				if (forceFocusOnGrid)
					stb.Append(clientObjectId + ".forceFocus = true;\n");

			// Init comes after all property assignments and table registrations, and
			// InitializeSelection comes after Init.
			stb.Append(clientObjectId + ".Init();\n");

			if (IsMultiSelectOn())
			{
				stb.Append(clientObjectId + ".InitializeSelection();\n");
			}

			// Client side, the script reads the hidden input with id RenderID plus "CurrentRow"
			// and moves focus to the row whose id that input holds, if it holds one.
			if (CurrentRow != null)
			{
				stb.Append("var input = document." + getElement + "(\"" + RenderID + "\" + \"CurrentRow" + "\");\n");
				stb.Append("var tr = null;\n");
				stb.Append("if(input != null && input.value != \"\") tr = document." + getElement + "(input.value);\n");
				stb.Append("if(tr != null) " + clientObjectId + ".MoveTo(tr, false, false, false);\n");
			}

			if (isInFormEditMode)
				stb.Append(clientObjectId + ".formEditMode = true;\n");

			// A non-empty WarningMessage shows a confirm dialog when the page loads.
			if (this.WarningMessage != string.Empty)
				stb.Append("window.confirm(\"" + this.WarningMessage + "\");\n");

			if (!isInFormEditMode)
				if (forceFocusOnGrid)
					stb.Append(clientObjectId + ".SetFocusOnLoad();\n");
		}

		/// <summary>
		/// Appends one object literal per filterable column into the array that the caller opened.
		/// LogicalOperator defaults to Or when the column has no filter, and Conditions is an empty
		/// array when there are no conditions. The final Remove strips the trailing comma; when no
		/// column allows filtering it strips the newline after "[" instead, which still gives
		/// "[];".
		/// </summary>
		void CreateClientFilterObject(StringBuilder stb, GridTableDescriptor gtd)
		{
			foreach (GridColumnDescriptor gcd in gtd.Columns)
			{
				if (gcd.AllowFilter)
				{
					stb.Append("{");
					stb.Append("Name:'" + gcd.Name + "',");
					stb.Append("Type:'" + gcd.FieldDescriptor.FieldPropertyType.Name + "',");
					stb.Append("LogicalOperator:'");
					if (gtd.RecordFilters[gcd.Name] != null)					
						stb.Append(gtd.RecordFilters[gcd.Name].LogicalOperator);					
					else
						stb.Append("Or");
					stb.Append("',Conditions:");
					if (gtd.RecordFilters[gcd.Name] != null &&
						gtd.RecordFilters[gcd.Name].Conditions.Count > 0)
					{
						stb.Append("[");
						foreach (FilterCondition fc in gtd.RecordFilters[gcd.Name].Conditions)
						{
							stb.Append("{");
							stb.Append("CompareOp:'" + fc.CompareOperator + "',");
							// CompareText is escaped because it is placed inside a single-quoted
							// script literal.
							stb.Append("CompareText:'" + EncodeScriptStringLiteral(Convert.ToString(fc.CompareText)));
							stb.Append("'},");
						}

						// Removes the comma after the last condition object.
						stb.Remove(stb.Length - 1, 1);
						stb.Append("]");
					}
					else
						stb.Append("new Array()");
					stb.Append("},");
				}
			}

			stb.Remove(stb.Length - 1, 1);
			stb.Append("];\n");
		}

		private static string EncodeScriptStringLiteral(string value)
		{
			if (value == null)
				return string.Empty;

			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (c == '\\')
					sb.Append("\\\\");
				else if (c < 0x20 || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&'
					|| c == '\u2028' || c == '\u2029')
					sb.AppendFormat("\\u{0:x4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Counts the rows above the first data row: the group drop area (top-level table only),
		/// the caption and the column headers. A top-level table with all three gives 3; a nested
		/// table with only a caption gives 1.
		/// </summary>
		int GetFirstRowIndex(GridTableDescriptor td, GridGroupOptionsStyleInfo groupOptions)
		{
			int firstRowIndex = 0;

			if (this.ShowGroupDropArea && Table.TableDescriptor == td)
			{
				firstRowIndex++;
			}

			if (groupOptions.ShowCaption)
			{
				firstRowIndex++;
			}

			if (groupOptions.ShowColumnHeaders)
			{
				firstRowIndex++;
			}

			return firstRowIndex;
		}

		void AddGridTablesScript(StringBuilder stb, ChildTable ctable, string tdId, string clientObjectId)
		{
			// The client table gets its filters, its selection colors when auto format is off,
			// grouped column indexes, edit flags, column layout and firstRowIndex, and is then
			// stored in gridTables under tdId.
			stb.Append("var __gridTable = new GridTable(" + clientObjectId + ".id, \"" + tdId + "\");\n");

			stb.Append("__gridTable.CustomFilters = [\n");

			GridTableDescriptor td = ctable.ParentTableDescriptor as GridTableDescriptor;
			CreateClientFilterObject(stb, td);

			if (!UseAutoFormat)
			{
				stb.Append("__gridTable.selectedForeColor=\"" +
					ColorTranslator.ToHtml(td.TableOptions.SelectionTextColor) +
					"\";\n");
				stb.Append("__gridTable.selectedBackColor=\"" +
					ColorTranslator.ToHtml(td.TableOptions.SelectionBackColor) +
					"\";\n");
				stb.Append("__gridTable.selectedufBackColor=\"" +
					ColorTranslator.ToHtml(td.TableOptions.SelectionUnfocusedBackColor) +
					"\";\n");
				stb.Append("__gridTable.selectedufForeColor=\"" +
					ColorTranslator.ToHtml(td.TableOptions.SelectionUnfocusedTextColor) +
					"\";\n");
			}

			foreach (SortColumnDescriptor scd in td.GroupedColumns)
			{
				int columnIndex = td.Columns.IndexOf(scd.Name);
				stb.Append("__gridTable.groupedColumns.push(\"" + columnIndex + "\");\n");
			}

			if (!td.AllowRemove)
				stb.Append("__gridTable.allowRemove = false;\n");

			if (!td.AllowEdit)
				stb.Append("__gridTable.allowEdit = false;\n");

			// A RowsPerRecord of 0 or 1 uses the flat visible-column list; larger values use the
			// multi-row layout.
			if (td.RowsPerRecord <= 1)
			{
				AddVisibleColumns(stb, td);
			}
			else
			{
				AddMultiRowInfo(stb, td);
			}

			// The top-level table uses TopLevelGroupOptions and every nested table uses
			// NestedTableGroupOptions.
			GridGroupOptionsStyleInfo groupOptions = td == Table.TableDescriptor ? TopLevelGroupOptions : NestedTableGroupOptions;
			stb.Append("__gridTable.firstRowIndex="
				+ GetFirstRowIndex(td, groupOptions).ToString()
				+ ";\n");

			stb.Append(clientObjectId + ".gridTables[\"" + tdId + "\"] = __gridTable;\n");

			GridTable parentTable = ctable.ParentTable as GridTable;
			if (parentTable != null)
			{
				// Builds a comma-separated list of the parent header rows' quoted client IDs; when
				// there are no header rows the builder stays empty and the result is an empty
				// array.
				StringBuilder sbParentHdrIds = new StringBuilder();
				foreach (GridRow gRow in parentTable.HeaderList)
					sbParentHdrIds.AppendFormat("\"{0}\",", gRow.ClientID);

				if (sbParentHdrIds.Length > 1)
					sbParentHdrIds.Remove(sbParentHdrIds.Length - 1, 1);

				stb.AppendFormat("__gridTable.HeaderIdList = [{0}];", sbParentHdrIds);
				stb.Append("\n");
			}
		}

		/// <summary>
		/// Sets ismultiRowTableShown and, on a first request, turns off column dragging. Builds one
		/// column list per record row; only row 0 gets the row header and indent columns. It then
		/// emits column info for each distinct data column and a client multiRowInfo object with
		/// one array per row.
		/// </summary>
		private void AddMultiRowInfo(StringBuilder stb, GridTableDescriptor td)
		{
			this.ismultiRowTableShown = true;
			if (!Page.IsPostBack && !Page.IsCallback)
				td.TableOptions.AllowDragColumns = false;

			stb.Append(string.Format("__gridTable.rowsPerRecord = {0};\n", td.RowsPerRecord));

			ArrayList arrayListOfRows = new ArrayList();
			for (int i = 0; i < td.RowsPerRecord; i++)
				arrayListOfRows.Add(new ArrayList());

			ArrayList baseRow = arrayListOfRows[0] as ArrayList;
			if (td.TableOptions.ShowRowHeader && td.TableOptions.RowHeaderWidth > 0)
				baseRow.Add(new GridColumnInfo(0, "RowHdrCol"));

			int rowHeaderCount = 0;
			for (int i = 0; i < td.GroupedColumns.Count; i++)
			{
				rowHeaderCount++;
				baseRow.Add(new GridColumnInfo(rowHeaderCount, "IndentCol"));
			}

			if (td.Relations.Count > 0)
			{
				bool hasChildtable = false;
				foreach (RelationDescriptor rd in td.Relations)
				{
					GridRelationDescriptor grd = (GridRelationDescriptor)rd;
					if (grd.RelationKind == RelationKind.RelatedMasterDetails)
					{
						hasChildtable = true;
						break;
					}
				}
				if (hasChildtable)
				{
					rowHeaderCount++;
					baseRow.Add(new GridColumnInfo(rowHeaderCount, "IndentCol"));
				}
			}

			// Each cell holds an index into arrVisibleColumns, or -1 when empty. Column sets are
			// laid side by side, and each span marks only its top-left cell. A set with spans at
			// Left 0 width 2 and Left 2 width 1 has maxCol 3, so the next set starts at column 3.
			int[,] arrColumnSets = new int[td.RowsPerRecord, td.GetColCount()];
			Init2dArray(arrColumnSets, -1);

			string[] arrVisibleColumns = new string[td.Columns.Count];
			int columnInenterm = 0;
			int visibleColCount = -1;

			foreach (GridColumnSetDescriptor colSet in td.ColumnSets)
			{
				int maxCol = 0;
				foreach (GridColumnSpanDescriptor span in colSet.ColumnSpans)
				{
					visibleColCount++;
					arrVisibleColumns[visibleColCount] = span.Name;

					Syncfusion.Windows.Forms.Grid.GridRangeInfo rect = span.Range;
					arrColumnSets[rect.Top, columnInenterm + rect.Left] = visibleColCount;

					if (rect.Left + rect.Width > maxCol)
						maxCol = rect.Left + rect.Width;
				}
				columnInenterm += maxCol;
			}
			// Visible columns at positions from ColumnSets.Count upward are appended on row 0, one
			// grid column each.
			if (td.VisibleColumns.Count > td.ColumnSets.Count)
			{
				for (int i = td.ColumnSets.Count; i < td.VisibleColumns.Count; i++)
				{
					visibleColCount++;
					arrVisibleColumns[visibleColCount] = td.VisibleColumns[i].Name;
					arrColumnSets[0, columnInenterm] = visibleColCount;
					columnInenterm++;
				}
			}

			// Seeding the table with -1 makes empty cells count as already added. The number given
			// to each column is rowHeaderCount plus the running count of all cells scanned, empty
			// ones included. With 3 grid columns and rowHeaderCount 1, cell (1,0) gets 1 + 4 = 5.
			Hashtable htAddedColumns = new Hashtable();
			htAddedColumns[-1] = 1;
			int k = -1;
			int totalCellCount = 0;
			foreach (ArrayList oneRow in arrayListOfRows)
			{
				++k;
				int len = arrColumnSets.GetLength(1);

				for (int j = 0; j < len; j++)
				{
					totalCellCount++;
					int colInfoIndex = arrColumnSets[k, j];
					if (!htAddedColumns.Contains(colInfoIndex))
					{
						htAddedColumns[colInfoIndex] = 1;
						oneRow.Add(new GridColumnInfo(rowHeaderCount + totalCellCount,
							"DataCol", arrVisibleColumns[colInfoIndex]));

						GridColumnDescriptor cd = td.Columns.FindByMappingName(arrVisibleColumns[colInfoIndex]);
						AddColumnInfoScript(stb, rowHeaderCount + totalCellCount, cd, td);
					}
				}
			}

			stb.Append("__gridTable.multiRowInfo = new GridMultiRowRecordInfo();\n");

			k = -1;
			// Emits the client rows in the same order, with each column's index, type and name.
			foreach (ArrayList row in arrayListOfRows)
			{
				++k;
				stb.Append(string.Format("__gridTable.multiRowInfo.rows.push(new Array);\n"));
				foreach (GridColumnInfo colInfo in row)
				{
					stb.Append(string.Format("__gridTable.multiRowInfo.rows[{0}].push(new GridColumn({1}, \"{2}\", \"{3}\"));\n",
						k,
						colInfo.index,
						colInfo.colType,
						colInfo.Name));
				}
			}
		}

		/// <summary>
		/// The row header is number 0 when it is shown with a positive width. Indent columns number
		/// 1 to n, one per grouped column, with one more if any relation is master-details. Each
		/// visible column then takes the next number, and every column GetColumns returns for it
		/// shares that number. Grouped columns that are not visible come last. With two grouped
		/// columns, a master-details relation and three visible columns, the numbers are indents 1,
		/// 2 and 3, then 4, 5 and 6.
		/// </summary>
		private void AddVisibleColumns(StringBuilder stb, GridTableDescriptor td)
		{
			if (td.TableOptions.ShowRowHeader && td.TableOptions.RowHeaderWidth > 0)
				stb.Append("__gridTable.visibleColumns.push(new GridColumn(0,\"RowHdrCol\"));\n");

			int rowHeaderCount = 0;
			for (int i = 0; i < td.GroupedColumns.Count; i++)
			{
				rowHeaderCount++;
				stb.Append("__gridTable.visibleColumns.push(new GridColumn("
					+ rowHeaderCount + ",\"IndentCol\"));\n");
			}

			if (td.Relations.Count > 0)
			{
				bool hasChildtable = false;
				foreach (RelationDescriptor rd in td.Relations)
				{
					GridRelationDescriptor grd = (GridRelationDescriptor)rd;
					if (grd.RelationKind == RelationKind.RelatedMasterDetails)
					{
						hasChildtable = true;
						break;
					}
				}
				if (hasChildtable)
				{
					rowHeaderCount++;
					stb.Append("__gridTable.visibleColumns.push(new GridColumn("
						+ rowHeaderCount + ",\"IndentCol\"));\n");
				}
			}

			foreach (GridVisibleColumnDescriptor vcd in td.VisibleColumns)
			{
				ArrayList listOfColumns = GetColumns(vcd, td);
				rowHeaderCount++;
				foreach (GridColumnDescriptor column in listOfColumns)
				{
					AddColumnInfoScript(stb, rowHeaderCount, column, td);
				}
			}
			foreach (SortColumnDescriptor scd in td.GroupedColumns)
			{
				if (td.VisibleColumns.Find(scd.Name) == -1)
				{
					GridColumnDescriptor cd = td.Columns.FindByMappingName(scd.Name);
					rowHeaderCount++;
					AddColumnInfoScript(stb, rowHeaderCount, cd, td);
				}
			}
		}

		/// <summary>
		/// Sets every cell of both dimensions to the given value; AddMultiRowInfo uses -1 to mark
		/// cells that hold no column.
		/// </summary>
		private void Init2dArray(int[,] array, int value)
		{
			for (int k = 0; k < array.GetLength(0); k++)
			{
				for (int j = 0; j < array.GetLength(1); j++)
				{
					array[k, j] = value;
				}
			}
			return;
		}
		#endregion
	}
}
