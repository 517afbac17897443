// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): the rows and columns of a WinComboBox.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid;
using Xceed.Grid.Collections;

namespace Xceed.Editors
{
    /// <summary>
    /// A column of a WinComboBox's items: its name, type and width in the drop-down list (a
    /// column of the drop-down grid).
    /// </summary>
    public class ColumnInfo
    {
        private readonly Column column_;

        /// <summary>Creates a column of the given name and type.</summary>
        public ColumnInfo(string name, Type dataType)
            : this(name, dataType, 75, -1, ColumnSortDirection.None, true)
        {
        }

        /// <summary>Creates a column of the given name, type and width.</summary>
        public ColumnInfo(string name, Type dataType, int width)
            : this(name, dataType, width, -1, ColumnSortDirection.None, true)
        {
        }

        /// <summary>Creates a column of the given name, type, width, position and sorting.</summary>
        public ColumnInfo(string name, Type dataType, int width, int visibleIndex, ColumnSortDirection sortDirection)
            : this(name, dataType, width, visibleIndex, sortDirection, true)
        {
        }

        /// <summary>Creates a column of the given name, type, width, position, sorting and visibility.</summary>
        public ColumnInfo(string name, Type dataType, int width, int visibleIndex, ColumnSortDirection sortDirection, bool visible)
        {
            column_ = new Column(name, dataType);
            column_.Width = width;
            if (visibleIndex >= 0)
            {
                column_.VisibleIndex = visibleIndex;
            }
            column_.Visible = visible;
            SortDirection = sortDirection;
        }

        /// <summary>The name items are indexed by.</summary>
        public string Name
        {
            get { return column_.FieldName; }
        }

        /// <summary>The type of the column's values.</summary>
        public Type DataType
        {
            get { return column_.DataType; }
        }

        /// <summary>The width in the drop-down list.</summary>
        public int Width
        {
            get { return column_.Width; }
            set { column_.Width = value; }
        }

        /// <summary>Whether the column shows in the drop-down list.</summary>
        public bool Visible
        {
            get { return column_.Visible; }
            set { column_.Visible = value; }
        }

        /// <summary>How the column is sorted.</summary>
        public ColumnSortDirection SortDirection { get; set; }

        internal Column Column
        {
            get { return column_; }
        }
    }

    /// <summary>
    /// The columns of a WinComboBox, indexed by position or name.
    /// </summary>
    public class ColumnInfoCollection : IEnumerable
    {
        private readonly List<ColumnInfo> list_ = new List<ColumnInfo>();
        private readonly WinComboBox owner_;

        internal ColumnInfoCollection(WinComboBox owner)
        {
            owner_ = owner;
        }

        /// <summary>The number of columns.</summary>
        public int Count
        {
            get { return list_.Count; }
        }

        /// <summary>The column at a position.</summary>
        public ColumnInfo this[int index]
        {
            get { return list_[index]; }
        }

        /// <summary>The column of a name, or null.</summary>
        public ColumnInfo this[string name]
        {
            get { return list_.Find(c => c.Name == name); }
        }

        /// <summary>Adds a column.</summary>
        public void Add(ColumnInfo column)
        {
            list_.Add(column);
            owner_.DropDownControl.Columns.Add(column.Column);
        }

        /// <summary>Adds columns.</summary>
        public void AddRange(ColumnInfo[] columns)
        {
            foreach (ColumnInfo c in columns)
            {
                Add(c);
            }
        }

        /// <summary>Removes every column.</summary>
        public void Clear()
        {
            list_.Clear();
            owner_.DropDownControl.Columns.Clear();
        }

        /// <summary>The position of a column, or -1.</summary>
        public int IndexOf(ColumnInfo column)
        {
            return list_.IndexOf(column);
        }

        /// <summary>Enumerates the columns.</summary>
        public IEnumerator GetEnumerator()
        {
            return list_.GetEnumerator();
        }
    }

    /// <summary>
    /// An item of a WinComboBox: one value per column, read by column name or position. Once
    /// added, the item is a data row of the drop-down grid.
    /// </summary>
    public class ComboBoxItem
    {
        private object[] values_;
        internal DataRow row_;

        /// <summary>Creates an item with no values.</summary>
        public ComboBoxItem()
            : this(new object[0])
        {
        }

        /// <summary>Creates an item with one value per column.</summary>
        public ComboBoxItem(params object[] values)
        {
            values_ = values ?? new object[0];
        }

        internal ComboBoxItem(DataRow row)
        {
            row_ = row;
        }

        /// <summary>The values, one per column.</summary>
        public object[] Values
        {
            get
            {
                if (row_ == null)
                {
                    return values_;
                }
                object[] values = new object[row_.Cells.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = row_.Cells[i].Value;
                }
                return values;
            }
            set
            {
                values_ = value ?? new object[0];
                if (row_ != null)
                {
                    for (int i = 0; i < values_.Length && i < row_.Cells.Count; i++)
                    {
                        row_.Cells[i].Value = values_[i];
                    }
                }
            }
        }

        /// <summary>Data the program keeps with the item.</summary>
        public object Tag { get; set; }

        /// <summary>The number of values.</summary>
        public int ValueCount
        {
            get { return row_ != null ? row_.Cells.Count : values_.Length; }
        }

        /// <summary>The value of a column, by position.</summary>
        public object this[int index]
        {
            get
            {
                if (row_ != null)
                {
                    return index >= 0 && index < row_.Cells.Count ? row_.Cells[index].Value : null;
                }
                return index >= 0 && index < values_.Length ? values_[index] : null;
            }
        }

        /// <summary>The value of a column, by name.</summary>
        public object this[string columnName]
        {
            get
            {
                Cell cell = row_ == null ? null : row_.Cells[columnName];
                if (cell == null)
                {
                    throw new ArgumentException("No column named " + columnName, "columnName");
                }
                return cell.Value;
            }
        }
    }

    /// <summary>
    /// The items of a WinComboBox: the data rows of its drop-down grid.
    /// </summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly WinComboBox owner_;
        private readonly Dictionary<DataRow, ComboBoxItem> items_ = new Dictionary<DataRow, ComboBoxItem>();

        internal ComboBoxItemCollection(WinComboBox owner)
        {
            owner_ = owner;
        }

        private DataRowList Rows_
        {
            get { return owner_.DropDownControl.DataRows; }
        }

        /// <summary>The number of items.</summary>
        public int Count
        {
            get { return Rows_.Count; }
        }

        /// <summary>The item at a position.</summary>
        public ComboBoxItem this[int index]
        {
            get { return ItemOf(Rows_[index]); }
        }

        internal ComboBoxItem ItemOf(DataRow row)
        {
            ComboBoxItem item;
            if (row == null)
            {
                return null;
            }
            if (!items_.TryGetValue(row, out item))
            {
                item = new ComboBoxItem(row);
                items_[row] = item;
            }
            return item;
        }

        /// <summary>Adds an item made of one value per column.</summary>
        public ComboBoxItem Add(params object[] values)
        {
            ComboBoxItem item = new ComboBoxItem(values);
            Add(item);
            return item;
        }

        /// <summary>Adds an item.</summary>
        public void Add(ComboBoxItem item)
        {
            object[] values = item.Values;
            // As the library, an item with more values than there are columns adds the columns
            // its values need (Column1, Column2...).
            for (int i = owner_.Columns.Count; i < values.Length; i++)
            {
                owner_.Columns.Add(new ColumnInfo("Column" + (i + 1), values[i] == null ? typeof(object) : values[i].GetType()));
            }
            DataRow row = Rows_.AddNew();
            for (int i = 0; i < values.Length && i < row.Cells.Count; i++)
            {
                row.Cells[i].Value = values[i];
            }
            row.EndEdit();
            item.row_ = row;
            items_[row] = item;
        }

        /// <summary>Removes an item.</summary>
        public void Remove(ComboBoxItem item)
        {
            if (item.row_ != null)
            {
                Rows_.Remove(item.row_);
                items_.Remove(item.row_);
            }
            owner_.ItemsChanged();
        }

        /// <summary>Removes every item.</summary>
        public void Clear()
        {
            Rows_.Clear();
            items_.Clear();
            owner_.ItemsChanged();
        }

        /// <summary>The position of an item, or -1.</summary>
        public int IndexOf(ComboBoxItem item)
        {
            return item == null || item.row_ == null ? -1 : Rows_.IndexOf(item.row_);
        }

        /// <summary>Enumerates the items.</summary>
        public IEnumerator GetEnumerator()
        {
            List<ComboBoxItem> list = new List<ComboBoxItem>();
            foreach (DataRow row in Rows_)
            {
                list.Add(ItemOf(row));
            }
            return list.GetEnumerator();
        }
    }
}
