using System;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.Gridable
{
    /// <summary>
    /// A check box that edits a grid cell holding 1 (checked) or 0 (unchecked); a ControlViewer
    /// of it shows the cell. IsEnabled tells whether the user may change it.
    /// </summary>
    public class GridableCheckBox : GridCheckBox
    {
        /// <summary>Whether the user may change the box (its Enabled state).</summary>
        public bool IsEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>1 when the box is checked, 0 otherwise.</summary>
        public override object GetControlValue(Control control, Cell cell)
        {
            return Checked ? 1 : 0;
        }
    }

    /// <summary>
    /// Shows grid cells as a picture of a control whose property takes each cell's value.
    /// </summary>
    public class ControlViewer : ICellViewer
    {
        private readonly Control control_;
        private readonly System.Reflection.PropertyInfo property_;

        /// <summary>
        /// Creates the viewer of a control and the name of the property that takes the value.
        /// </summary>
        public ControlViewer(Control control, string propertyName)
        {
            control_ = control;
            property_ = control.GetType().GetProperty(propertyName);
        }

        /// <summary>The height of the control.</summary>
        public int GetFittedHeight(Cell cell, AutoHeightMode mode)
        {
            return control_.Height;
        }

        /// <summary>The width of the control.</summary>
        public int GetFittedWidth(Cell cell)
        {
            return control_.Width;
        }

        /// <summary>Draws the control holding the cell's value, centered in the cell.</summary>
        public bool PaintCellValue(GridPaintEventArgs e, Cell cell)
        {
            object value = cell.Value == null || cell.Value is DBNull ? null : cell.Value;
            if (property_ != null && property_.CanWrite)
            {
                Type type = property_.PropertyType;
                property_.SetValue(control_, value == null ? (type.IsValueType ? Activator.CreateInstance(type) : null) : Convert.ChangeType(value, type), null);
            }
            Rectangle r = e.ClientRectangle;
            Size size = control_.Size;
            if (size.Width <= 0 || size.Height <= 0)
            {
                return true;
            }
            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            {
                control_.BackColor = cell.BackColor.A == 0 ? SystemColors.Window : cell.BackColor;
                control_.DrawToBitmap(bitmap, new Rectangle(Point.Empty, size));
                e.Graphics.DrawImage(bitmap, r.Left + (r.Width - size.Width) / 2, r.Top + (r.Height - size.Height) / 2);
            }
            return true;
        }
    }
}
