// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the cell editors and viewers
// built on the Xceed.Editors controls. They live in this assembly because they need those
// controls while the combo box's drop-down needs the grid.

using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.Grid.Viewers;

namespace Xceed.Grid.Editors
{
    /// <summary>
    /// Edits a cell with a WinComboBox: the cell's value is the selected item's value.
    /// </summary>
    public class ComboBoxEditor : CellEditorManager
    {
        /// <summary>Creates the editor with its own combo box.</summary>
        public ComboBoxEditor()
            : this(new WinComboBox())
        {
        }

        /// <summary>Creates the editor of a combo box.</summary>
        public ComboBoxEditor(WinComboBox templateControl)
            : base(templateControl, "SelectedValue", true, true)
        {
        }

        /// <summary>Selects the item holding the cell's value.</summary>
        protected override void SetControlValueCore(Control control, Cell cell)
        {
            WinComboBox combo = (WinComboBox)control;
            combo.SelectedValue = cell.Value;
            if (combo.SelectedItem == null && combo.AllowFreeText)
            {
                combo.Text = Convert.ToString(cell.Value);
            }
        }

        /// <summary>The selected item's value, or the typed text.</summary>
        protected override object GetControlValueCore(Control control, Cell cell)
        {
            WinComboBox combo = (WinComboBox)control;
            return combo.SelectedItem != null ? combo.SelectedValue : combo.AllowFreeText ? combo.Text : cell.Value;
        }
    }

    /// <summary>
    /// Edits a cell with a WinTextBox.
    /// </summary>
    public class TextEditor : CellEditorManager
    {
        /// <summary>Creates the editor with its own text box.</summary>
        public TextEditor()
            : this(new WinTextBox())
        {
        }

        /// <summary>Creates the editor of a text box.</summary>
        public TextEditor(WinTextBox templateControl)
            : base(templateControl, "Text", true, true)
        {
        }
    }

    /// <summary>
    /// Edits a number with a WinNumericTextBox.
    /// </summary>
    public class NumericEditor : CellEditorManager
    {
        /// <summary>Creates the editor of a numeric text box.</summary>
        public NumericEditor(WinNumericTextBox templateControl)
            : base(templateControl, "Value", true, true)
        {
        }
    }

    /// <summary>
    /// Edits a boolean with a WinCheckBox.
    /// </summary>
    public class CheckBoxEditor : CellEditorManager
    {
        /// <summary>Creates the editor with its own check box.</summary>
        public CheckBoxEditor()
            : this(NewCheckBox_())
        {
        }

        /// <summary>Creates the editor of a check box.</summary>
        public CheckBoxEditor(WinCheckBox templateControl)
            : base(templateControl, "Checked", true, true)
        {
        }

        private static WinCheckBox NewCheckBox_()
        {
            WinCheckBox box = new WinCheckBox();
            box.CheckAlign = ContentAlignment.MiddleCenter;
            return box;
        }
    }
}

namespace Xceed.Grid.Viewers
{
    /// <summary>
    /// Shows a cell's value as a check box.
    /// </summary>
    public class CheckBoxViewer : CellViewerManager
    {
        /// <summary>Creates the viewer with its own check box.</summary>
        public CheckBoxViewer()
            : this(new WinCheckBox())
        {
        }

        /// <summary>Creates the viewer of a check box.</summary>
        public CheckBoxViewer(WinCheckBox control)
            : base(control, "CheckState")
        {
        }

        /// <summary>Gives the check box the state of the cell's value (a boolean, check state, number or text).</summary>
        protected override void SetControlValueCore(Control control, Cell cell)
        {
            object v = cell.Value;
            bool parsed;
            CheckState state = v is CheckState ? (CheckState)v
                : v is bool ? ((bool)v ? CheckState.Checked : CheckState.Unchecked)
                : v is string && bool.TryParse((string)v, out parsed) ? (parsed ? CheckState.Checked : CheckState.Unchecked)
                : v is IConvertible && !(v is string) && Convert.ToInt32(v) != 0 ? CheckState.Checked : CheckState.Unchecked;
            ((WinCheckBox)control).CheckState = state;
        }

        /// <summary>Draws the check box, centred in the cell unless placed otherwise.</summary>
        protected override void PaintControl(Graphics graphics, Control control, Rectangle bounds, Cell cell)
        {
            WinCheckBox box = (WinCheckBox)control;
            const int size = 13;
            Rectangle r = bounds.Size == control.Size || bounds.Width < size ? bounds
                : new Rectangle(bounds.X + (bounds.Width - size) / 2, bounds.Y + (bounds.Height - size) / 2, size, size);
            if (box.CheckState == CheckState.Indeterminate)
            {
                ControlPaint.DrawMixedCheckBox(graphics, r.X, r.Y, Math.Min(size, r.Width), Math.Min(size, r.Height), ButtonState.Checked);
            }
            else
            {
                ControlPaint.DrawCheckBox(graphics, r.X, r.Y, Math.Min(size, r.Width), Math.Min(size, r.Height),
                    (box.Checked ? ButtonState.Checked : ButtonState.Normal) | (cell.ReadOnly ? ButtonState.Inactive : 0));
            }
        }
    }

    /// <summary>
    /// Shows a cell's value as the combo box shows the item holding it.
    /// </summary>
    public class ComboBoxViewer : CellViewerManager
    {
        /// <summary>Creates the viewer of a combo box.</summary>
        public ComboBoxViewer(WinComboBox control)
            : base(control, "SelectedValue")
        {
        }

        /// <summary>Leaves the combo box as it is: the viewer only looks its items up.</summary>
        protected override void SetControlValueCore(Control control, Cell cell)
        {
        }

        /// <summary>Draws the image (if any) and text of the item holding the cell's value.</summary>
        protected override void PaintControl(Graphics graphics, Control control, Rectangle bounds, Cell cell)
        {
            WinComboBox combo = (WinComboBox)control;
            ComboBoxItem item = combo.FindItemByValue(cell.Value);
            Image image = null;
            if (item != null)
            {
                foreach (object v in item.Values)
                {
                    if (v is Image) { image = (Image)v; break; }
                }
            }
            string text = item != null ? combo.FormatItem(item) : Convert.ToString(cell.Value);
            cell.PaintText(new GridPaintEventArgs(graphics, Point.Empty, bounds, bounds, 0, false), text, image);
        }
    }

    /// <summary>
    /// Shows a cell's number as a numeric text box shows it.
    /// </summary>
    public class NumericViewer : CellViewerManager
    {
        /// <summary>Creates the viewer of a numeric text box.</summary>
        public NumericViewer(WinNumericTextBox control)
            : base(control, "Value")
        {
        }

        /// <summary>Draws the number, and the spin buttons the text box shows.</summary>
        protected override void PaintControl(Graphics graphics, Control control, Rectangle bounds, Cell cell)
        {
            int buttons = 0;
            foreach (Control child in control.Controls)
            {
                if (child.Visible && child.Dock == DockStyle.Right)
                {
                    buttons += child.Width;
                    Rectangle b = new Rectangle(bounds.Right - buttons, bounds.Y, child.Width, bounds.Height);
                    ControlPaint.DrawScrollButton(graphics, new Rectangle(b.X, b.Y, b.Width, b.Height / 2), ScrollButton.Up, ButtonState.Normal);
                    ControlPaint.DrawScrollButton(graphics, new Rectangle(b.X, b.Y + b.Height / 2, b.Width, b.Height - b.Height / 2), ScrollButton.Down, ButtonState.Normal);
                }
            }
            Rectangle text = new Rectangle(bounds.X, bounds.Y, Math.Max(0, bounds.Width - buttons), bounds.Height);
            cell.PaintText(new GridPaintEventArgs(graphics, Point.Empty, text, text, 0, false), Convert.ToString(cell.Value), null);
        }
    }
}
