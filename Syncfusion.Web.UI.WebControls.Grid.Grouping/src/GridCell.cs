using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Syncfusion.Web.UI.WebControls.Tools;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Represents the cell displayed in a grid cell on the client browser.
	/// </summary>
	public class GridCell : GridCellBase
	{
		private GridTableCellStyleInfo style;
		private Syncfusion.Grouping.Element rowElem;
		private GridColumnDescriptor gcd;
		private Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange;
		private GridRow gridRow;
		private GridTable table;

		/// <summary>
		/// Initializes a new instance of the <see cref="GridCell"/> class. 
		/// </summary>
        /// <param name="grid">Reference to the <see cref="GridGroupingControl"/></param>
        /// <param name="style">Reference to <see cref="GridTableCellStyleInfo"/></param>
        /// <param name="rowElem">Reference to the <see cref="Syncfusion.Grouping.Element"/></param>
        /// <param name="gcd">Reference to the <see cref="GridColumnDescriptor"/></param>
        /// <param name="cellRange">Reference to the <see cref="Syncfusion.Windows.Forms.Grid.GridRangeInfo"/></param>
        /// <param name="gridRow">Reference to the <see cref="GridRow"/></param>
        /// <param name="table">Reference to the <see cref="GridTable"/></param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
		public GridCell(GridGroupingControl grid, GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange, GridRow gridRow, GridTable table, ITemplate template, string id) : base(grid, gridRow, template, id)
		{
			// The base constructor receives gridRow, so a generated id for a templated cell is
			// based on that row's ID.
			this.style = style;
			this.rowElem = rowElem;
			this.gcd = gcd;
			this.cellRange = cellRange;
			this.gridRow = gridRow;
			this.table = table;
		}

		/// <summary>
		/// Returns the <see cref="GridTableCellStyleInfo"/> object containing this cell.
		/// </summary>
		public GridTableCellStyleInfo StyleInfo
		{
			// Returns the <see cref="GridTableCellStyleInfo"/> object containing this cell.
			get
			{
				return style;
			}
		}

		/// <summary>
		/// Returns a reference to the <see cref="Grouping.Element"/> object for this cell.
		/// </summary>
		public Syncfusion.Grouping.Element RowElement
		{
			get
			{
				return this.rowElem;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="GridColumnDescriptor"/> object for this cell.
		/// </summary>
		public GridColumnDescriptor ColumnDescriptor
		{
			get
			{
				return this.gcd;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="Windows.Forms.Grid.GridRangeInfo"/> object for this cell.
		/// </summary>
		public Syncfusion.Windows.Forms.Grid.GridRangeInfo CellRange
		{
			get
			{
				return this.cellRange;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="GridRow"/> object containing this cell.
		/// </summary>
		public GridRow Row
		{
			get
			{
				return this.gridRow;
			}
		}

		/// <summary>
		/// Gets the <see cref="GridTable"/> object containing this cell.
		/// </summary>
		public GridTable Table
		{
			get
			{
				return this.table;
			}
		}


		/// <summary>
		/// Calls the ValidateChangedText method on the Grid, and sets the value of this cell.
		/// </summary>
		/// <param name="modifiedText">The new value of the cell.</param>
		protected virtual void SetValue(string modifiedText)
		{
			// On success the edited text becomes the style's formatted text. On failure the
			// message written back by validation is reported and nothing is stored.
			string сurrentText = string.Empty;
			Syncfusion.Windows.Forms.Grid.GridStyleInfo styleInfo = this.StyleInfo;
			
			// When validation fails, the ref string holds the text used as the error message.
			bool success = this.grid.ValidateChangedText(styleInfo, modifiedText, ref сurrentText, this.ColumnDescriptor);
			
            if (success)
			{
				styleInfo.FormattedText = modifiedText;
			}
			else
			{
				// The exception is not thrown. It is only passed to the grid's exception event,
				// with no record attached.
				Exception exc = new Exception(сurrentText);
				((Syncfusion.Grouping.ITableEventsTarget)this.grid).OnExceptionRaised(new Syncfusion.Grouping.ExceptionRaisedEventArgs(this.Table, null, exc));
				// This flags the grid so the pending record update is treated as unsuccessful.
				grid.recordUpdateUnsuccessful = true;
			}
		}
	}

    /// <summary>
    /// Represents the cell for System.Web.UI.WebControls.DropDownList class displayed in a grid cell on the client browser.
    /// </summary>
    public class GridDropDownListCell : GridCell
    {
        private MultiColumnDropDownCombo mcddc;

        /// <summary>
        /// Initializes a new instance of the GridDropDownListCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="dropDownList">Instance of MultiColumnDropDownCombo to display on the cell.</param>
        public GridDropDownListCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, MultiColumnDropDownCombo dropDownList)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            // The editor is styled before it is added to the cell's controls.
            this.mcddc = dropDownList;

            SetDDLStyle(grid);

            // An empty width lets the dropdown's grid size to its content. The popup height is
            // fixed at 300 pixels.
            this.mcddc.DataGrid.Width = Unit.Empty;
            this.mcddc.PopupHeight = Unit.Pixel(300);

            // Selection changes are raised on postback only if the cell is rebuilt and added to
            // the control tree again with the same id.
            this.mcddc.SelectedIndexChanged += new MultiColumnDropDownCombo.MultiColumnItemSelectedEventHandler(ddl_SelectedIndexChanged);
            this.Controls.Add(this.mcddc);
        }

        /// <summary>
        /// Gets an instance of DropDownList.
        /// </summary>
        public MultiColumnDropDownCombo GridDDL
        {
            get
            {
                return this.mcddc;
            }
        }

        // The SelectedIndexChanged handler for the object.
        private void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the cell value corresponding to the selected item.
            DataGrid dataGrid = ((System.Web.UI.WebControls.DataGrid)((MultiColumnDropDownCombo)sender).DataGrid);

            // This finds the column whose header text equals DataKeyField. For example,
            // DataKeyField "ID" with columns "Name" and "ID" gives index 1.
            int columnIndex = -1;

            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                if (dataGrid.Columns[i].HeaderText == dataGrid.DataKeyField)
                {
                    columnIndex = i;
                    break;
                }
            }

            // If no column header matches the key field, the cell value is left unchanged.
            // SelectedIndex must be a valid row index of the dropdown's grid.
            if (columnIndex != -1)
                // Set the cell value to the new value.
                this.SetValue(dataGrid.Items[this.mcddc.SelectedIndex].Cells[columnIndex].Text);
        }

        private void SetDDLStyle(GridGroupingControl grid)
        {
            // A null AutoFormat is treated as empty and matches no case below.
            string position = (grid.AutoFormat == null) ? string.Empty : grid.AutoFormat;
            GridTableCellAppearance appearance = grid.Appearance;
            GridAutoFormatSettingBase AF;
            // Office 2003 names map to the dropdown's "Classic" names, and WindowsXP names pass
            // through unchanged. "Office 2007" and any other name leave the dropdown's format as
            // it is.
            switch (position)
            {
                case "Office 2003 Blue":
                    this.mcddc.AutoFormat = "Classic Blue";
                    break;
                case "Office 2003 Olive":
                    this.mcddc.AutoFormat = "Classic Olive";
                    break;
                case "Office 2003 Silver":
                    this.mcddc.AutoFormat = "Classic Silver";
                    break;
                case "WindowsXP Blue":
                    this.mcddc.AutoFormat = "WindowsXP Blue";
                    break;
                case "WindowsXP Olive":
                    this.mcddc.AutoFormat = "WindowsXP Olive";
                    break;
                case "WindowsXP Silver":
                    this.mcddc.AutoFormat = "WindowsXP Silver";
                    break;
                case "Office 2007":
                    break;
            }

            // Under auto-format, item, header and alternate rows reuse the grid's appearance
            // classes. Hover and selected classes add a suffix to the base class, so base "X"
            // gives "XMouseHover".
            if (grid.UseAutoFormat)
            {
                AF = grid.OwnAutoFormatImpl.GetCurrentAutoFormat();
                // An unset or "None" format falls back to "Office2007 Luna Blue".
                if (string.IsNullOrEmpty(this.mcddc.AutoFormat) || this.mcddc.AutoFormat == "None")
                    this.mcddc.AutoFormat = "Office2007 Luna Blue";
                this.mcddc.HoverItemStyle.CssClass = AF.BaseCssClass + "MouseHover";
                this.mcddc.HeaderStyle.CssClass = appearance.ColumnHeaderCell.CssClass;
                this.mcddc.ItemStyle.CssClass = appearance.AnyRecordFieldCell.CssClass;
                this.mcddc.AlternatingItemStyle.CssClass = appearance.AlternateRecordFieldCell.CssClass;
                this.mcddc.SelectedItemStyle.CssClass = AF.BaseCssClass + "SelectedRowCells";
            }
            else
            {
                // Without auto-format, "None" overrides any name mapped above, and fixed colors
                // are used instead.
                this.mcddc.AutoFormat = "None";
                this.mcddc.HoverItemStyle.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLight);
                this.mcddc.SelectedItemStyle.BackColor = System.Drawing.Color.Silver;
                this.mcddc.ItemStyle.BackColor = System.Drawing.Color.White;
                this.mcddc.HeaderStyle.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);

            }
        }
    }

    /// <summary>
    /// Represents the cell for RadioButtonList displayed in a grid cell on the client browser.
    /// </summary>
    public class GridRadioButtonListCell : GridCell
    {
        private RadioButtonList radioButtonList;

        /// <summary>
        /// Initializes a new instance of the GridRadioButtonListCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="radioButtonList">The instance of RadioButtonList to display on the cell.</param>
        public GridRadioButtonListCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, RadioButtonList radioButtonList)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            this.radioButtonList = radioButtonList;
            // The list must be in the cell's controls on postback for its selection change to be
            // raised.
            this.Controls.Add(this.radioButtonList);

            this.radioButtonList.SelectedIndexChanged += new EventHandler(radioButtonList_SelectedIndexChanged);
        }

        /// <summary>
        /// Gets an instance of RadioButtonList.
        /// </summary>
        public RadioButtonList RadioButtonList
        {
            get
            {
                return this.radioButtonList;
            }
        }

        // event handler called when the list selected index is changed.
        private void radioButtonList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Sets the new value of the cell.
            this.SetValue(this.radioButtonList.SelectedItem.Text);
        }
    }

    /// <summary>
    /// Represents the cell for DropDownCalendarControl displayed in a grid cell on the client browser.
    /// </summary>
    public class GridDDCalControlCell : GridCell
    {
        private DropDownCalendarControl dropDownCalendarControl;

        /// <summary>
        /// Initializes a new instance of the GridDDCalControlCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="dropDownCalendarControl">The instance of DropDownCalendarControl to display on the cell.</param>
        public GridDDCalControlCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, DropDownCalendarControl dropDownCalendarControl)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            // The calendar is added and its text change hooked, so the chosen date is written back
            // on postback.
            this.dropDownCalendarControl = dropDownCalendarControl;
            this.Controls.Add(this.dropDownCalendarControl);

            this.dropDownCalendarControl.TextChanged += new EventHandler(dropDownCalendarControl_TextChanged);
        }

        /// <summary>
        /// Gets the instance of DropDownCalendarControl.
        /// </summary>
        public DropDownCalendarControl DropDownCalendarControl
        {
            get
            {
                return this.dropDownCalendarControl;
            }
        }

        private void dropDownCalendarControl_TextChanged(object sender, EventArgs e)
        {
            // A null date clears the cell with an empty string instead of writing the control's
            // text.
            if (dropDownCalendarControl.IsNullDate)
                this.SetValue(string.Empty);
            else
                this.SetValue(dropDownCalendarControl.Text);
        }
    }

    /// <summary>
    /// Represents the cell for CurrencyTextBox displayed in a grid cell on the client browser.
    /// </summary>
    public class GridCurrencyTextBoxCell : GridCell
    {
        private CurrencyTextBox textBox;

        /// <summary>
        /// Initializes a new instance of the GridCurrencyTextBoxCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="textBox">The instance of CurrencyTextBox to display on the cell.</param>
        public GridCurrencyTextBoxCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, CurrencyTextBox textBox)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            // Text changes are written back only if this cell is recreated on postback with the
            // same id.
            this.textBox = textBox;
            this.Controls.Add(this.textBox);

            this.textBox.TextChanged += new EventHandler(textBox_TextChanged);
        }

        /// <summary>
        /// Gets the CurrencyTextBox.
        /// </summary>
        public CurrencyTextBox CurrencyTextBox
        {
            get
            {
                return this.textBox;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // The text is written as entered in the control and must pass grid validation before
            // it is stored.
            this.SetValue(this.textBox.Text);
        }
    }

    /// <summary>
    /// Represents the cell for CheckBox displayed in a grid cell on the client browser.
    /// </summary>
    public class GridCheckBoxCell : GridCell
    {
        private System.Web.UI.WebControls.CheckBox checkBox;

        /// <summary>
        /// Initializes a new instance of the GridCheckBoxCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="checkBox">The instance of CheckBox to display on the cell.</param>
        public GridCheckBoxCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, System.Web.UI.WebControls.CheckBox checkBox)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            this.checkBox = checkBox;
            this.Controls.Add(this.checkBox);

            this.checkBox.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
        }

        /// <summary>
        /// Gets the CheckBox.
        /// </summary>
        public System.Web.UI.WebControls.CheckBox CheckBox
        {
            get
            {
                return this.checkBox;
            }
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The value is written as "True" or "False", the text form of the boolean.
            this.SetValue(this.checkBox.Checked.ToString());
        }
    }

    /// <summary>
    /// Represents the cell for NumericTextBox displayed in a grid cell on the client browser.
    /// </summary>
    public class GridNumericTextBoxCell : GridCell
    {
        private NumericTextBox textBox;

        /// <summary>
        /// Initializes a new instance of the GridNumericTextBoxCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="textBox">The instance of NumericTextBox to display on the cell.</param>
        public GridNumericTextBoxCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, NumericTextBox textBox)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            // The numeric box's change is written back through the same validation as other
            // editors.
            this.textBox = textBox;
            this.Controls.Add(this.textBox);

            this.textBox.TextChanged += new EventHandler(textBox_TextChanged);
        }

        /// <summary>
        /// Gets the NumericTextBox.
        /// </summary>
        public NumericTextBox NumericTextBox
        {
            get
            {
                return this.textBox;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // The control's text, not a parsed number, is passed on for validation.
            this.SetValue(this.textBox.Text);
        }
    }

    /// <summary>
    /// Represents the cell for MaskedEditTextBox displayed in a grid cell on the client browser.
    /// </summary>
    public class GridMaskedEditTextBoxCell : GridCell
    {
        private MaskedEditTextBox textBox;

        /// <summary>
        /// Initializes a new instance of the GridMaskedEditTextBoxCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="textBox">The instance of MaskedEditTextBox to display on the cell.</param>
        public GridMaskedEditTextBoxCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, MaskedEditTextBox textBox)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            // The masked box's change is written back through the same validation as other
            // editors.
            this.textBox = textBox;
            this.Controls.Add(this.textBox);

            this.textBox.TextChanged += new EventHandler(textBox_TextChanged);
        }

        /// <summary>
        /// Gets the MaskedEditTextBox.
        /// </summary>
        public MaskedEditTextBox MaskedEditTextBox
        {
            get
            {
                return this.textBox;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // The text is passed as the control reports it, including any mask formatting in that
            // text.
            this.SetValue(this.textBox.Text);
        }
    }

    /// <summary>
    /// Represents the cell for TextBox displayed in a grid cell on the client browser.
    /// </summary>
    public class GridTextBoxCell : GridCell
    {
        private System.Web.UI.WebControls.TextBox textBox;

        /// <summary>
        /// Initializes a new instance of the GridTextBoxCell class. 
        /// </summary>
        /// <param name="grid">Reference to the GridGroupingControl.</param>
        /// <param name="style">Reference to the GridTableCellStyleInfo.</param>
        /// <param name="rowElem">Reference to the Syncfusion.Grouping.Element.</param>
        /// <param name="gcd">Reference to the GridColumnDescriptor.</param>
        /// <param name="cellRange">Reference to the Syncfusion.Windows.Forms.Grid.GridRangeInfo.</param>
        /// <param name="gridRow">Reference to the GridRow.</param>
        /// <param name="table">Reference to the GridTable.</param>
        /// <param name="template">The template to instantiate this cell.</param>
        /// <param name="id">Client-side unique id.</param>
        /// <param name="textBox">The instance of TextBox to display on the cell.</param>
        public GridTextBoxCell(GridGroupingControl grid,
            GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange,
            GridRow gridRow, GridTable table, ITemplate template, string id, System.Web.UI.WebControls.TextBox textBox)
            : base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
        {
            // The plain text box is hooked so edits reach the grid's validation on postback.
            this.textBox = textBox;
            this.Controls.Add(this.textBox);

            this.textBox.TextChanged += new EventHandler(textBox_TextChanged);
        }

        /// <summary>
        /// Gets the TextBox.
        /// </summary>
        public System.Web.UI.WebControls.TextBox TextBox
        {
            get
            {
                return this.textBox;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Empty text is passed on as is and left to validation.
            this.SetValue(this.textBox.Text);
        }
    }
}
