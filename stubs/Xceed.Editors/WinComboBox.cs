// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): a multi-column combo box.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xceed.Grid;

namespace Xceed.Editors
{
    /// <summary>
    /// A combo box whose items hold one value per column; the text shows the selected item through
    /// DisplayFormat and the drop-down button opens the list of items.
    /// </summary>
    public class WinComboBox : WinTextBoxBase
    {
        /// <summary>The usual name of the column that holds an item's tag.</summary>
        public const string TAG = "Tag";

        /// <summary>The usual name of the column that holds an item's value.</summary>
        public const string VALUE = "Value";

        private readonly ColumnInfoCollection columns_;
        private readonly ComboBoxItemCollection items_;
        private readonly GridControl dropDownControl_;
        private ToolStripDropDown dropDown_;
        private ComboBoxItem selectedItem_;
        private bool allowFreeText_ = true;
        private Size fittedSize_ = Size.Empty;

        /// <summary>Raised when SelectedItem changes.</summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>Raised when SelectedValue changes.</summary>
        public event EventHandler SelectedValueChanged;

        /// <summary>Raised when SelectedIndex changes.</summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>Creates an empty combo box.</summary>
        public WinComboBox()
        {
            columns_ = new ColumnInfoCollection(this);
            items_ = new ComboBoxItemCollection(this);
            dropDownControl_ = new GridControl();
            dropDownControl_.ReadOnly = true;
            dropDownControl_.SelectionMode = SelectionMode.One;
            dropDownControl_.RowSelectorPane.Visible = false;
            dropDownControl_.GridLineColor = Color.Transparent;
            dropDownControl_.ScrollBars = GridScrollBars.Vertical;
            dropDownControl_.MouseClick += delegate { CloseDropDown(true); };
            dropDownControl_.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    CloseDropDown(e.KeyCode == Keys.Enter);
                }
            };
            AllowDropDown = true;
            MaxDropDownItems = 8;
            DisplayFormat = string.Empty;
            dropDownControl_.Size = Size.Empty;
            CreateDefaultDropDownButton();
            TextBoxArea.KeyDown += TextBoxArea_KeyDown_;
            TextBoxArea.MouseDown += delegate { if (!allowFreeText_) { ShowDropDown(); } };
        }

        /// <summary>The columns of the items.</summary>
        public ColumnInfoCollection Columns
        {
            get { return columns_; }
        }

        /// <summary>The items.</summary>
        public ComboBoxItemCollection Items
        {
            get { return items_; }
        }

        /// <summary>The grid the drop-down shows: one data row per item.</summary>
        public GridControl DropDownControl
        {
            get { return dropDownControl_; }
        }

        /// <summary>How the text shows an item: column names between percent signs, e.g. "%Name%".</summary>
        public string DisplayFormat { get; set; }

        /// <summary>The column SelectedValue reads.</summary>
        public string ValueMember { get; set; }

        /// <summary>Whether text other than an item's may be typed.</summary>
        public bool AllowFreeText
        {
            get { return allowFreeText_; }
            set { allowFreeText_ = value; TextBoxArea.ReadOnly = !value; }
        }

        /// <summary>Whether the drop-down can open.</summary>
        public bool AllowDropDown { get; set; }

        /// <summary>Whether the user may resize the drop-down.</summary>
        public bool DropDownResizable { get; set; }

        /// <summary>The most items the drop-down shows without scrolling.</summary>
        public int MaxDropDownItems { get; set; }

        /// <summary>The column that takes the space left in the drop-down.</summary>
        public int AutosizeColumn { get; set; }

        /// <summary>Where the drop-down opens.</summary>
        public DropDownDirection DropDownDirection { get; set; }

        /// <summary>How the drop-down fits its columns.</summary>
        public ColumnWidthAdjustment ColumnWidthAdjustment { get; set; }

        /// <summary>The size of the drop-down; a zero side is fitted to the combo box and its items.</summary>
        public Size DropDownSize { get; set; }

        /// <summary>The height of an item in the drop-down.</summary>
        public int ItemHeight
        {
            get { return dropDownControl_.Font.Height + 5; }
        }

        /// <summary>The selected item, or null.</summary>
        public ComboBoxItem SelectedItem
        {
            get { return selectedItem_; }
            set
            {
                if (selectedItem_ == value)
                {
                    return;
                }
                object oldValue = SelectedValue;
                selectedItem_ = value;
                Text = value == null ? string.Empty : FormatItem(value);
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, EventArgs.Empty);
                }
                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, EventArgs.Empty);
                }
                if (!Equals(oldValue, SelectedValue) && SelectedValueChanged != null)
                {
                    SelectedValueChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>The position of the selected item, or -1.</summary>
        public int SelectedIndex
        {
            get { return selectedItem_ == null ? -1 : items_.IndexOf(selectedItem_); }
            set { SelectedItem = value < 0 ? null : items_[value]; }
        }

        /// <summary>The ValueMember column of the selected item; setting it selects the item that has it.</summary>
        public object SelectedValue
        {
            get
            {
                if (selectedItem_ == null)
                {
                    return null;
                }
                return string.IsNullOrEmpty(ValueMember) ? selectedItem_[0] : selectedItem_[ValueMember];
            }
            set { SelectedItem = FindItemByValue(value); }
        }

        /// <summary>The item whose ValueMember column holds a value, or null.</summary>
        internal ComboBoxItem FindItemByValue(object value)
        {
            foreach (ComboBoxItem item in items_)
            {
                object v = string.IsNullOrEmpty(ValueMember) ? item[0] : item[ValueMember];
                if (Equals(v, value))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>The text the combo box shows for an item.</summary>
        public string FormatItem(ComboBoxItem item)
        {
            if (string.IsNullOrEmpty(DisplayFormat))
            {
                for (int i = 0; i < columns_.Count; i++)
                {
                    if (columns_[i].Visible && !(item[i] is Image))
                    {
                        return Convert.ToString(item[i]);
                    }
                }
                return Convert.ToString(item[0]);
            }
            return Regex.Replace(DisplayFormat, "%([^%]+)%", m =>
            {
                ColumnInfo column = columns_[m.Groups[1].Value];
                return column == null ? m.Value : Convert.ToString(item[columns_.IndexOf(column)]);
            });
        }

        internal void ItemsChanged()
        {
            if (selectedItem_ != null && items_.IndexOf(selectedItem_) < 0)
            {
                SelectedItem = null;
            }
        }

        /// <summary>Opens the drop-down list under the combo box.</summary>
        public void ShowDropDown()
        {
            if (!AllowDropDown || items_.Count == 0 || !Enabled)
            {
                return;
            }
            if (dropDown_ == null)
            {
                dropDown_ = new ListDropDown_(this);
                dropDown_.Padding = Padding.Empty;
                ToolStripControlHost host = new ToolStripControlHost(dropDownControl_);
                host.Margin = Padding.Empty;
                host.Padding = Padding.Empty;
                dropDown_.Items.Add(host);
            }
            dropDownControl_.SelectedRows.Clear();
            if (selectedItem_ != null && selectedItem_.row_ != null)
            {
                selectedItem_.row_.IsSelected = true;
                dropDownControl_.CurrentRow = selectedItem_.row_;
            }
            // Each side not set by the caller (still zero, or as last fitted) is fitted: a cell
            // editor sets only the list's width, to its combo box's.
            Size size = dropDownControl_.Size;
            fittedSize_ = new Size(size.Width == 0 || size.Width == fittedSize_.Width ? Width : size.Width,
                size.Height == 0 || size.Height == fittedSize_.Height ? Math.Min(items_.Count, Math.Max(1, MaxDropDownItems)) * ItemHeight + 2 : size.Height);
            dropDownControl_.Size = fittedSize_;
            if (DropDownSize.Width > 0 || DropDownSize.Height > 0)
            {
                dropDownControl_.Size = new Size(DropDownSize.Width > 0 ? DropDownSize.Width : dropDownControl_.Width,
                    DropDownSize.Height > 0 ? DropDownSize.Height : dropDownControl_.Height);
            }
            Point below = new Point(0, Height), above = new Point(0, -dropDownControl_.Height);
            bool up = DropDownDirection == DropDownDirection.BelowOrAbove
                && PointToScreen(below).Y + dropDownControl_.Height > Screen.FromControl(this).WorkingArea.Bottom;
            dropDown_.Show(this, DropDownDirection == DropDownDirection.RightDown ? new Point(Width, 0) : up ? above : below);
            dropDownControl_.Focus();
        }

        internal void CloseDropDown(bool commit)
        {
            if (dropDown_ != null)
            {
                dropDown_.Close();
            }
            // The focus was in the list: it comes back to the combo box, as the keys go on there.
            if (Visible && CanFocus)
            {
                Focus();
            }
            DataRow row = dropDownControl_.CurrentRow as DataRow;
            if (commit && row != null)
            {
                SelectedItem = items_.ItemOf(row);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dropDown_ != null)
                {
                    dropDown_.Dispose();
                }
                dropDownControl_.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnDropDownButtonClick()
        {
            ShowDropDown();
        }

        /// <summary>
        /// The keys of the open list: Up and Down move through the items, Enter takes the item,
        /// Escape closes the list. Mono hands them to the drop-down, not to the list's grid.
        /// </summary>
        private bool ListKey_(Keys keyData)
        {
            if (keyData == Keys.Enter || keyData == Keys.Escape)
            {
                CloseDropDown(keyData == Keys.Enter);
                return true;
            }
            if (keyData != Keys.Up && keyData != Keys.Down || items_.Count == 0)
            {
                return false;
            }
            DataRow current = dropDownControl_.CurrentRow as DataRow;
            int index = current != null ? items_.IndexOf(items_.ItemOf(current)) : SelectedIndex;
            index = Math.Max(0, Math.Min(items_.Count - 1, index + (keyData == Keys.Up ? -1 : 1)));
            DataRow row = items_[index].row_;
            dropDownControl_.SelectedRows.Clear();
            row.IsSelected = true;
            dropDownControl_.CurrentRow = row;
            row.BringIntoView();
            return true;
        }

        private sealed class ListDropDown_ : ToolStripDropDown
        {
            private readonly WinComboBox owner_;

            internal ListDropDown_(WinComboBox owner)
            {
                owner_ = owner;
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                return owner_.ListKey_(keyData) || base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Mono moves the focus on Alt+Down before the text area's KeyDown sees it.
            if (keyData == (Keys.Alt | Keys.Down))
            {
                ShowDropDown();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void TextBoxArea_KeyDown_(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down && e.Alt || e.KeyCode == Keys.F4)
            {
                ShowDropDown();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down && SelectedIndex < items_.Count - 1)
            {
                SelectedIndex = SelectedIndex + 1;
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Up && SelectedIndex > 0)
            {
                SelectedIndex = SelectedIndex - 1;
                e.Handled = true;
            }
        }
    }
}
