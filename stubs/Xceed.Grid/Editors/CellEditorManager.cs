// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the editors that edit cells.

using System;
using System.Reflection;
using System.Windows.Forms;
using Xceed.Grid.Viewers;

namespace Xceed.Grid.Editors
{
    /// <summary>
    /// Edits a cell through a control: the control's property takes the cell's value when the
    /// edit starts and gives it back when the edit ends.
    /// </summary>
    public class CellEditorManager : System.ComponentModel.Component, ICellEditor
    {
        private readonly string propertyName_;
        private Control control_;

        /// <summary>Raised when the control is about to edit a cell.</summary>
        public event CellEditorEventHandler ActivatingControl;

        /// <summary>Raised when the control has stopped editing a cell.</summary>
        public event CellEditorEventHandler DeactivatingControl;

        /// <summary>Raised after the control took the cell's value.</summary>
        public event CellEditorEventHandler SettingControlValue;

        /// <summary>Raised to read the value the control holds.</summary>
        public event GettingEditorControlValueEventHandler GettingControlValue;

        /// <summary>Raised to place the control in the cell.</summary>
        public event QueryEditorBoundsEventHandler QueryEditorBounds;

        /// <summary>Raised to fit the cell's height to the control.</summary>
        public event QueryEditorFittedHeightEventHandler QueryFittedHeight;

        /// <summary>Creates an editor whose control comes from CreateControl.</summary>
        public CellEditorManager()
        {
        }

        /// <summary>Creates an editor of a template control and the property that holds the value.</summary>
        public CellEditorManager(Control templateControl, string propertyName, bool inPlace, bool handleActivationClick)
        {
            TemplateControl = templateControl;
            propertyName_ = propertyName;
            InPlace = inPlace;
            HandleActivationClick = handleActivationClick;
        }

        /// <summary>The control edits are made with.</summary>
        public Control TemplateControl { get; protected set; }

        /// <summary>Whether the control is placed over the cell.</summary>
        public bool InPlace { get; private set; }

        /// <summary>Whether the click that starts an edit also reaches the control.</summary>
        public bool HandleActivationClick { get; private set; }

        /// <summary>How the edit control is obtained; the stand-in makes it once and reuses it.</summary>
        protected virtual CreateControlMode CreateControlMode
        {
            get { return CreateControlMode.SingleInstance; }
        }

        /// <summary>Makes the edit control: the template control.</summary>
        protected virtual Control CreateControl()
        {
            return TemplateControl;
        }

        /// <summary>Gives the control the cell's value.</summary>
        protected virtual void SetControlValueCore(Control control, Cell cell)
        {
            PropertyInfo property = propertyName_ == null ? null : control.GetType().GetProperty(propertyName_);
            if (property != null && property.CanWrite)
            {
                property.SetValue(control, CellViewerManager.ConvertTo(cell.Value, property.PropertyType), null);
            }
        }

        /// <summary>The value the control holds.</summary>
        protected virtual object GetControlValueCore(Control control, Cell cell)
        {
            PropertyInfo property = propertyName_ == null ? null : control.GetType().GetProperty(propertyName_);
            return property != null ? property.GetValue(control, null) : control.Text;
        }

        /// <summary>The control to place over the cell, holding the cell's value.</summary>
        public Control ActivateControl(Cell cell)
        {
            if (control_ == null || control_.IsDisposed)
            {
                control_ = CreateControl();
            }
            if (control_ == null)
            {
                return null;
            }
            if (ActivatingControl != null)
            {
                ActivatingControl(this, new CellEditorEventArgs(control_, cell));
            }
            SetControlValueCore(control_, cell);
            if (SettingControlValue != null)
            {
                SettingControlValue(this, new CellEditorEventArgs(control_, cell));
            }
            return control_;
        }

        /// <summary>The value the control holds, to store in the cell.</summary>
        public object GetControlValue(Control control, Cell cell)
        {
            GettingEditorControlValueEventArgs e = new GettingEditorControlValueEventArgs(control, cell,
                cell.ParentColumn != null ? cell.ParentColumn.DataType : null, GetControlValueCore(control, cell));
            if (GettingControlValue != null)
            {
                GettingControlValue(this, e);
            }
            return e.CellValue;
        }

        /// <summary>Ends the control's edit of a cell.</summary>
        public void DeactivateControl(Control control, Cell cell)
        {
            if (DeactivatingControl != null)
            {
                DeactivatingControl(this, new CellEditorEventArgs(control, cell));
            }
        }

        /// <summary>Where the control goes in a cell, from the cell's own area.</summary>
        internal System.Drawing.Rectangle QueryBounds(Control control, Cell cell, System.Drawing.Rectangle bounds)
        {
            if (QueryFittedHeight != null)
            {
                QueryEditorFittedHeightEventArgs h = new QueryEditorFittedHeightEventArgs(control, cell, bounds.Height);
                QueryFittedHeight(this, h);
                bounds.Height = Math.Min(bounds.Height, h.FittedHeight);
            }
            if (QueryEditorBounds == null)
            {
                return bounds;
            }
            QueryEditorBoundsEventArgs e = new QueryEditorBoundsEventArgs(control, cell, bounds);
            QueryEditorBounds(this, e);
            return e.Bounds;
        }

    }
}
