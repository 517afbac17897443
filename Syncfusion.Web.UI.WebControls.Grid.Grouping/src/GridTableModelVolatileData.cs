/*
 * Supplies grid data by reading counts and cell styles from the model's table on every access
 * rather than storing them. Setters, resets and Clear do nothing, and both counts are 0 while the
 * model has no table.
 */
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Provides the cell data of a <see cref="GridTableModel"/> on demand from its table.
	/// </summary>
	internal class GridTableModelVolatileData : Syncfusion.Windows.Forms.Grid.IGridVolatileData, Syncfusion.Windows.Forms.Grid.IGridData
	{
		private GridTableModel model;

		public GridTableModelVolatileData(GridTableModel model)
		{
			this.model = model;
		}

		public void ResetRowCount()
		{
		}

		public int ColCount
		{
			get
			{
				if (model.HasTable)
				{
					// For example, 5 column-set columns and 1 grouped column give 5 + 1 + 2 = 8.
					return model.Table.TableDescriptor.GetColumnSetColCount() + model.Table.TableDescriptor.GroupedColumns.Count + 2;
				}
				return 0;
			}
			set
			{
			}
		}

		public int RowCount
		{
			get
			{
				if (model.HasTable)
				{
					// One less than the number of display elements, so 10 elements report 9 rows.
					return model.Table.DisplayElements.Count - 1;
				}
				return 0;
			}
			set
			{
			}
		}

		public bool HasRowCount
		{
			get
			{
				return true;
			}
		}

		public void Clear()
		{
		}

		public bool HasColCount
		{
			get
			{
				return true;
			}
		}

		public void ResetColCount()
		{
		}

		public void ResetItem(Syncfusion.Windows.Forms.Grid.GridCellPos cell)
		{
		}

		public Syncfusion.Windows.Forms.Grid.GridStyleInfo this[int rowIndex, int colIndex]
		{
			get
			{
				// Every read asks the table for the style; assigned values are discarded by the
				// empty setter.
				return model.Table.GetTableCellStyle(rowIndex, colIndex);
			}
			set
			{
			}
		}

		public Syncfusion.Windows.Forms.Grid.GridCellModelBase LookupCellModel(string id)
		{
			return model.CellModels[id];
		}

		public Syncfusion.Windows.Forms.Grid.GridBaseStylesMap BaseStylesMap
		{
			get
			{
				return model.BaseStylesMap;
			}
		}

		public Syncfusion.Windows.Forms.Grid.GridStyleInfo[] GetBaseStyles(Syncfusion.Windows.Forms.Grid.GridStyleInfo styleInfo, int rowIndex, int colIndex)
		{
			// An empty array, so this source adds no base styles to any cell.
			return new Syncfusion.Windows.Forms.Grid.GridStyleInfo[0];
		}
	}
}
