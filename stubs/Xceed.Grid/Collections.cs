// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the collections of a grid.

using System;
using System.Collections;
using System.Collections.Generic;

namespace Xceed.Grid.Collections
{
    /// <summary>
    /// A list of grid items that tells its owner when items come and go.
    /// </summary>
    public abstract class GridList<T> : IList, IEnumerable<T> where T : class
    {
        internal readonly List<T> items_ = new List<T>();

        /// <summary>The number of items.</summary>
        public int Count
        {
            get { return items_.Count; }
        }

        /// <summary>The item at a position.</summary>
        public T this[int index]
        {
            get { return items_[index]; }
        }

        /// <summary>Adds an item.</summary>
        public virtual void Add(T item)
        {
            Insert(items_.Count, item);
        }

        /// <summary>Adds items.</summary>
        public void AddRange(T[] items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        /// <summary>Inserts an item at a position.</summary>
        public void Insert(int index, T item)
        {
            if (item == null || items_.Contains(item))
            {
                return;
            }
            items_.Insert(index, item);
            Added(item);
        }

        /// <summary>Removes an item.</summary>
        public bool Remove(T item)
        {
            if (!items_.Remove(item))
            {
                return false;
            }
            Removed(item);
            return true;
        }

        /// <summary>Removes the item at a position.</summary>
        public void RemoveAt(int index)
        {
            Remove(items_[index]);
        }

        /// <summary>Removes every item.</summary>
        public virtual void Clear()
        {
            List<T> old = new List<T>(items_);
            items_.Clear();
            foreach (T item in old)
            {
                Removed(item);
            }
        }

        /// <summary>Whether an item is in the list.</summary>
        public bool Contains(T item)
        {
            return items_.Contains(item);
        }

        /// <summary>The position of an item, or -1.</summary>
        public int IndexOf(T item)
        {
            return items_.IndexOf(item);
        }

        /// <summary>Enumerates the items.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new List<T>(items_).GetEnumerator();
        }

        internal virtual void Added(T item)
        {
        }

        internal virtual void Removed(T item)
        {
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        object IList.this[int index] { get { return items_[index]; } set { throw new NotSupportedException(); } }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { Add((T)value); return IndexOf((T)value); }
        bool IList.Contains(object value) { return Contains(value as T); }
        int IList.IndexOf(object value) { return IndexOf(value as T); }
        void IList.Insert(int index, object value) { Insert(index, (T)value); }
        void IList.Remove(object value) { Remove(value as T); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)items_).CopyTo(array, index); }
    }

    /// <summary>
    /// The cells of a row, by position, field name or column.
    /// </summary>
    public class CellList : GridList<Cell>
    {
        private readonly CellRow row_;

        internal CellList(CellRow row)
        {
            row_ = row;
        }

        /// <summary>The cell of a field name, or null.</summary>
        public Cell this[string fieldName]
        {
            get { return items_.Find(c => c.FieldName == fieldName); }
        }

        /// <summary>The cell of a column, or null.</summary>
        public Cell this[Column column]
        {
            get { return items_.Find(c => c.ParentColumn == column) ?? this[column.FieldName]; }
        }

        internal override void Added(Cell item)
        {
            item.row_ = row_;
            row_.cellsVersion_ = -1;
        }

        internal void Reorder(List<Cell> cells)
        {
            items_.Clear();
            items_.AddRange(cells);
        }
    }

    /// <summary>
    /// The columns of a grid, by position or field name.
    /// </summary>
    public class ColumnList : GridList<Column>
    {
        private readonly GridControl grid_;

        internal ColumnList(GridControl grid)
        {
            grid_ = grid;
        }

        /// <summary>The column of a field name, or null.</summary>
        public Column this[string fieldName]
        {
            get { return items_.Find(c => c.FieldName == fieldName); }
        }

        /// <summary>The position of the column of a field name, or -1.</summary>
        public int IndexOf(string fieldName)
        {
            return items_.FindIndex(c => c.FieldName == fieldName);
        }

        /// <summary>Whether a column of a field name is in the list.</summary>
        public bool Contains(string fieldName)
        {
            return this[fieldName] != null;
        }

        internal override void Added(Column item)
        {
            item.grid_ = grid_;
            grid_.ColumnsChanged();
        }

        internal override void Removed(Column item)
        {
            item.grid_ = null;
            grid_.ColumnsChanged();
        }
    }

    /// <summary>
    /// Rows of a grid (header, footer or group rows).
    /// </summary>
    public class RowList : GridList<Row>
    {
        private readonly GridControl grid_;

        internal RowList(GridControl grid)
        {
            grid_ = grid;
        }

        internal override void Added(Row item)
        {
            if (grid_ != null)
            {
                item.Attach(grid_, this);
                grid_.InvalidateLayout();
            }
        }

        internal override void Removed(Row item)
        {
            if (grid_ != null)
            {
                item.Detach();
                grid_.InvalidateLayout();
            }
        }
    }

    /// <summary>
    /// The data rows of a grid.
    /// </summary>
    public class DataRowList : ReadOnlyDataRowList, IList
    {
        private readonly GridControl grid_;

        internal DataRowList(GridControl grid)
            : base(new List<DataRow>())
        {
            grid_ = grid;
        }

        /// <summary>
        /// Adds a new row made from the grid's data row template and returns it; a bound grid's new
        /// row is a new row of its table too, which the row's cell values then fill.
        /// </summary>
        public DataRow AddNew()
        {
            DataRow row = grid_.CreateDataRow();
            Add(row);
            grid_.AddBoundRow(row);
            return row;
        }

        /// <summary>Adds a row.</summary>
        public void Add(DataRow row)
        {
            if (row == null || rows_.Contains(row))
            {
                return;
            }
            rows_.Add(row);
            row.Attach(grid_, this);
            grid_.DataRowAdded(row);
        }

        /// <summary>Removes a row.</summary>
        public bool Remove(DataRow row)
        {
            if (!rows_.Remove(row))
            {
                return false;
            }
            row.Detach();
            grid_.InvalidateLayout();
            return true;
        }

        /// <summary>Removes the row at a position.</summary>
        public void RemoveAt(int index)
        {
            Remove(rows_[index]);
        }

        void IList.Remove(object value) { Remove(value as DataRow); }

        /// <summary>Removes every row.</summary>
        public void Clear()
        {
            foreach (DataRow row in new List<DataRow>(rows_))
            {
                Remove(row);
            }
        }
    }

    /// <summary>
    /// The selected rows of a grid, in the order they were selected.
    /// </summary>
    public class SelectedRowList : GridList<Row>
    {
        private readonly GridControl grid_;

        internal SelectedRowList(GridControl grid)
        {
            grid_ = grid;
        }

        /// <summary>Selects a row, when it can be selected.</summary>
        public override void Add(Row item)
        {
            if (item != null && item.CanBeSelected && grid_.SelectionMode != System.Windows.Forms.SelectionMode.None)
            {
                if (grid_.SelectionMode == System.Windows.Forms.SelectionMode.One)
                {
                    ClearSilently_();
                }
                base.Add(item);
            }
        }

        /// <summary>Unselects every row.</summary>
        public override void Clear()
        {
            if (Count > 0)
            {
                base.Clear();
            }
        }

        private void ClearSilently_()
        {
            foreach (Row r in new List<Row>(items_))
            {
                items_.Remove(r);
                DataRow d = r as DataRow;
                if (d != null) { d.RaiseIsSelectedChanged(); }
            }
        }

        internal override void Added(Row item)
        {
            DataRow d = item as DataRow;
            if (d != null) { d.RaiseIsSelectedChanged(); }
            grid_.SelectionChanged();
        }

        internal override void Removed(Row item)
        {
            DataRow d = item as DataRow;
            if (d != null) { d.RaiseIsSelectedChanged(); }
            grid_.SelectionChanged();
        }
    }

    /// <summary>
    /// The columns the data rows are sorted by, first key first.
    /// </summary>
    public class SortedColumnList : GridList<Column>
    {
        private readonly GridControl grid_;

        internal SortedColumnList(GridControl grid)
        {
            grid_ = grid;
        }

        internal override void Added(Column item)
        {
            if (item.SortDirection == SortDirection.None)
            {
                item.SetSortDirection(SortDirection.Ascending);
            }
            grid_.InvalidateLayout();
        }

        internal override void Removed(Column item)
        {
            item.SetSortDirection(SortDirection.None);
            grid_.InvalidateLayout();
        }
    }

    /// <summary>
    /// Groups: the grid's group templates, or the groups it made.
    /// </summary>
    public class GroupList : GridList<Group>
    {
    }
}

namespace Xceed.Grid
{
    using System.Collections.Generic;

    /// <summary>
    /// Data rows in a given order, to read.
    /// </summary>
    public class ReadOnlyDataRowList : IList, IEnumerable<DataRow>
    {
        internal readonly List<DataRow> rows_;

        internal ReadOnlyDataRowList(List<DataRow> rows)
        {
            rows_ = rows;
        }

        /// <summary>The number of rows.</summary>
        public int Count
        {
            get { return rows_.Count; }
        }

        /// <summary>The row at a position.</summary>
        public DataRow this[int index]
        {
            get { return rows_[index]; }
        }

        /// <summary>Whether a row is in the list.</summary>
        public bool Contains(DataRow row)
        {
            return rows_.Contains(row);
        }

        /// <summary>The position of a row, or -1.</summary>
        public int IndexOf(DataRow row)
        {
            return rows_.IndexOf(row);
        }

        /// <summary>Enumerates the rows.</summary>
        public IEnumerator<DataRow> GetEnumerator()
        {
            return new List<DataRow>(rows_).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        object IList.this[int index] { get { return rows_[index]; } set { throw new NotSupportedException(); } }
        bool IList.IsReadOnly { get { return true; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        bool IList.Contains(object value) { return Contains(value as DataRow); }
        int IList.IndexOf(object value) { return IndexOf(value as DataRow); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)rows_).CopyTo(array, index); }
    }
}
