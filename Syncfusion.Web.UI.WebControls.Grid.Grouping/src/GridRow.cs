/*
 * Turns one grouping display element into a web table row and gives it a row key and a client ID.
 * The constructor switches on the element's kind to find the record or caption group behind the
 * row, its group level, a key built through Utils and a short row-type tag. Only rows whose key
 * ends up non-empty get an ID, built by the owning control's CreateElementId. Caption and header
 * rows, and record and preview rows when selection is on and the record is not being edited, get
 * attributes that stop browser text selection. Command events that cells bubble up are rewrapped
 * with this row and passed further up.
 */
using System;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	#region GridRow
	/// <summary>
	/// Represents a row in the <see cref="GridGroupingControl.Table.DisplayElements"/> collection of <see cref="DisplayElement"/> objects .
	/// </summary>
	public class GridRow : GridRowBase
	{
		#region Declarations

		private GridCaptionRow crow;

		private Syncfusion.Grouping.Record r;

		/// <summary>
		/// Stays 0 for preview, nested-table, filter-bar and summary rows; header rows set it to
		/// -1.
		/// </summary>
		private int level = 0;

		/// <summary>
		/// While this stays empty the row gets no ID; nested-table rows never set it.
		/// </summary>
		private string rowKey = string.Empty;

		private Syncfusion.Grouping.Element e;

		#endregion

		#region public

		/// <summary>
		/// Initializes a new instance of the <see cref="GridRow"/> class for the given display element.
		/// </summary>
		public GridRow(Syncfusion.Grouping.Element e, GridTable gTable, GridGroupingControl parent, int eIndex)
			: base(parent)
		{
			this.e = e;

			string rowType = string.Empty;

			switch (e.Kind)
			{
				#region GridCaptionRow
				case Syncfusion.Grouping.DisplayElementKind.Caption:

					this.crow = e as GridCaptionRow;

					this.level = this.crow.ParentGroup.GroupLevel;

					this.rowKey = Utils.GetTableElementKey(this.crow.ParentGroup);

					rowType = "GTR";

					// Returning false from onselectstart and setting -moz-user-select to none keep
					// clicks on the row from selecting its text.
					this.Attributes.Add("onselectstart", "return false;");
					this.Style.Add("-moz-user-select", "none");
					break;
				#endregion

				#region GridAddNewRecordSection
				case Syncfusion.Grouping.DisplayElementKind.AddNewRecord:

					// Stays -1 when the element is itself a GridAddNewRecord; otherwise it becomes
					// this row's position among its record's rows, so each row of a multi-row
					// record gets its own key.
					int recordRowIndex = -1;
					//to find addNewRecord row

					if (e is Syncfusion.Web.UI.WebControls.Grid.Grouping.GridAddNewRecord)
					{
						this.r = e as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridAddNewRecord;
					}
					else
					{
						Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordRow baseRow = (e as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordRow) as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordRow;
						recordRowIndex = baseRow.ParentElement.RecordRows.IndexOf(baseRow);

						// Inside an add-new section the first record of that section is used;
						// elsewhere the parent group supplies its add-new record.
						if (e.ParentSection is Syncfusion.Web.UI.WebControls.Grid.Grouping.GridAddNewRecordSection)
						{
							this.r = ((Syncfusion.Web.UI.WebControls.Grid.Grouping.GridAddNewRecordSection)e.ParentSection).Records[0];
						}
						else
						{
							this.r = baseRow.ParentGroup.FindAddNewRecord();
						}
					}

					// One deeper than the group, so a record in a level-0 group gets level 1.
					this.level = this.r.ParentGroup.GroupLevel + 1;
					this.rowKey = Utils.GetTableElementKey(this.r);

					if (recordRowIndex != -1)//for break record row ids
					{
						// For example, key "K" at row index 2 becomes "K*R2".
						this.rowKey += "*R" + recordRowIndex.ToString();
					}

					rowType = "TR";
					break;
				#endregion

				#region GridRecordsRow
				case Syncfusion.Grouping.DisplayElementKind.Record:
					{
						int recordIndex = -1;//for break record row ids

						if (e is Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordRow)
						{
							Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordRow baseRow = (e as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordRow);

							recordIndex = baseRow.ParentElement.RecordRows.IndexOf(baseRow);

							this.r = baseRow.ParentRecord;
						}
						else
						{
							this.r = e as Syncfusion.Grouping.Record;
						}

						this.level = this.r.ParentGroup.GroupLevel + 1;
						this.rowKey = Utils.GetTableElementKey(this.r);

						if (recordIndex != -1)//for break record row ids
						{
							this.rowKey += "*R" + recordIndex.ToString();
						}

						rowType = "TR";

						// The editing check keeps text selectable inside a record that is being
						// edited.
						if (parent.IsSelectionOn() && !this.r.IsEditing)
						{
							this.Attributes.Add("onselectstart", "return false;");
							this.Style.Add("-moz-user-select", "none");
						}

						break;
					}
				#endregion

				#region Preview Row
				case Syncfusion.Grouping.DisplayElementKind.RecordPreview:

					// A preview element of any other type leaves the record null and the key
					// empty, so the row gets no ID.
					if (e is Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordPreviewRow)
					{
						Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordPreviewRow tempRecordPreviewRow = (e as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridRecordPreviewRow);
						this.r = tempRecordPreviewRow.ParentRecord;
						this.rowKey = Utils.GetTableElementKey(this.r);
						rowType = "preview";

						if (parent.IsSelectionOn() && !this.r.IsEditing)
						{
							this.Attributes.Add("onselectstart", "return false;");
							this.Style.Add("-moz-user-select", "none");
						}
					}

					break;

				#endregion

				#region Table row
				//Table header
				case Syncfusion.Grouping.DisplayElementKind.ColumnHeader:
					{
						this.level = -1;

						this.rowKey = Utils.GetTableKey(gTable);

						string groupLevelPartKey = "";

						// The part of the table key from its first "+" onward is appended to the
						// parent group's key; for a table key "A+B" the suffix is "+B", and with
						// no "+" nothing is appended.
						int groupPlusSymbol = this.rowKey.IndexOf("+");

						if (groupPlusSymbol != -1)
						{
							groupLevelPartKey = this.rowKey.Substring(groupPlusSymbol); ;
						}

						this.rowKey = Utils.GetTableElementKey(e.ParentGroup) + groupLevelPartKey;

						rowType = "header-row";

						if (e is Syncfusion.Web.UI.WebControls.Grid.Grouping.GridColumnHeaderRow)//add row index to make multiple header row keys unique
						{
							Syncfusion.Web.UI.WebControls.Grid.Grouping.GridColumnHeaderRow tempCHR = (e as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridColumnHeaderRow);

							// The index is added only when the parent has more than one row
							// element, so a single header row keeps the bare key.
							if (tempCHR.ParentElement.RowElements.Count > 1)
							{
								int indexCHR = tempCHR.ParentElement.RowElements.IndexOf(tempCHR);
								this.rowKey += "*R" + indexCHR.ToString();
							}
						}

						this.Attributes.Add("onselectstart", "return false;");
						this.Style.Add("-moz-user-select", "none");

						break;
					}
				#endregion

				//Child Table
				case Syncfusion.Grouping.DisplayElementKind.NestedTable:

					// The row is tagged "NT" only when the element's own index in its child
					// table's display elements equals the index passed in.
					if (e.ParentChildTable.DisplayElements.IndexOf(e) == eIndex)
					{
						rowType = "NT";
					}
					break;

				case Syncfusion.Grouping.DisplayElementKind.FilterBar:
					rowType = "FB";
					Syncfusion.Grouping.FilterBarRow fbRow = e as Syncfusion.Grouping.FilterBarRow;
					this.rowKey = Utils.GetTableElementKey(fbRow.ParentGroup);

					break;

				//SummaryRow
				case Syncfusion.Grouping.DisplayElementKind.Summary:
					rowType = "SM";
					Syncfusion.Web.UI.WebControls.Grid.Grouping.GridSummaryRow gsRow = e as Syncfusion.Web.UI.WebControls.Grid.Grouping.GridSummaryRow;
					// The summary descriptor's index is appended as plain digits, so group key "K"
					// and index 1 give "K1".
					this.rowKey = Utils.GetTableElementKey(gsRow.ParentGroup) + gsRow.ParentTableDescriptor.SummaryRows.IndexOf(gsRow.SummaryRowDescriptor);
					break;
			}

			if (this.rowKey != string.Empty)
			{
				this.ID = parent.CreateElementId(rowType, level, rowKey);
			}
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets the display element represented by this row.
		/// </summary>
		public Syncfusion.Grouping.Element DisplayElement
		{
			get
			{
				return e;
			}
		}

		/// <summary>
		/// Gets the group level of this row.
		/// </summary>
		public int Level
		{
			get
			{
				return level;
			}
		}

		/// <summary>
		/// Gets the record represented by this row.
		/// </summary>
		public Syncfusion.Grouping.Record Record
		{
			get
			{
				return r;
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Returns the key of this row.
		/// </summary>
		public string GetKey()
		{
			return rowKey;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Wraps a CellCommandEventArgs from a cell into a TemplateCommandEventArgs carrying this
		/// row, the cell and the original arguments; returning true stops the original event here
		/// so only the wrapped one travels upward.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs e)
		{
			if (e is Syncfusion.Web.UI.WebControls.Grid.Grouping.CellCommandEventArgs)
			{
				Syncfusion.Web.UI.WebControls.Grid.Grouping.CellCommandEventArgs ce = (Syncfusion.Web.UI.WebControls.Grid.Grouping.CellCommandEventArgs)e;
				Syncfusion.Web.UI.WebControls.Grid.Grouping.TemplateCommandEventArgs args = new Syncfusion.Web.UI.WebControls.Grid.Grouping.TemplateCommandEventArgs(this, ce.GridCell, ce.OriginalEventArgs);
				RaiseBubbleEvent(this, args);
				return true;
			}
			return false;
		}

		#endregion

	}
	#endregion
}
