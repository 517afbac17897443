using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A check box that edits a grid cell holding a bool.
    /// </summary>
    public class GridCheckBox : CheckBox, ICellEditor
    {
        /// <summary>
        /// Creates the check box, centered in its cell.
        /// </summary>
        public GridCheckBox()
        {
            CheckAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>The check box, checked when the cell's value is true.</summary>
        public virtual Control ActivateControl(Cell cell)
        {
            Checked = cell.Value != null && !(cell.Value is DBNull) && Convert.ToBoolean(cell.Value);
            BackColor = cell.BackColor;
            return this;
        }

        /// <summary>Whether the box is checked.</summary>
        public virtual object GetControlValue(Control control, Cell cell)
        {
            return Checked;
        }

        /// <summary>Nothing to undo when the box leaves the cell.</summary>
        public void DeactivateControl(Control control, Cell cell)
        {
        }
    }
}
