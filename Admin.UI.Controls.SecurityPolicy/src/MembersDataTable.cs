using System;
using System.Data;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// A table of the Add-Members wizard whose rows are of one typed row class: text columns and
    /// flag columns, the flags false until set.
    /// </summary>
    public abstract class MembersDataTable<TRow> : DataTable where TRow : DataRow
    {
        private readonly Func<DataRowBuilder, TRow> newRow_;

        /// <summary>Creates the table with its text and flag columns.</summary>
        protected MembersDataTable(string tableName, Func<DataRowBuilder, TRow> newRow, string[] textColumns, string[] flagColumns)
            : base(tableName)
        {
            newRow_ = newRow;
            foreach (string name in textColumns)
            {
                Columns.Add(name, typeof(string));
            }
            foreach (string name in flagColumns)
            {
                Columns.Add(name, typeof(bool)).DefaultValue = false;
            }
        }

        /// <summary>The typed row class.</summary>
        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        /// <summary>Creates a typed row.</summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return newRow_(builder);
        }
    }

    /// <summary>
    /// A row of an Add-Members wizard table; its text columns read as null while unset.
    /// </summary>
    public abstract class MembersDataRow : DataRow
    {
        /// <summary>Creates the row.</summary>
        protected MembersDataRow(DataRowBuilder builder) : base(builder)
        {
        }

        /// <summary>The text of a column, null when unset.</summary>
        protected string GetText_(string column)
        {
            return this[column] as string;
        }

        /// <summary>Sets a column; null clears it.</summary>
        protected void Set_(string column, object value)
        {
            this[column] = value ?? DBNull.Value;
        }

        /// <summary>Whether a flag column is set.</summary>
        protected bool GetFlag_(string column)
        {
            return true.Equals(this[column]);
        }
    }
}
