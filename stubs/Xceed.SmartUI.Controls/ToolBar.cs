// Stand-in for Xceed's Windows Forms SmartUI controls library (Xceed.SmartUI.Controls): the tool bar and its tools.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.ToolBar
{
    /// <summary>
    /// A tool bar: a row of tools.
    /// </summary>
    public class SmartToolBar : SmartControl
    {
        /// <summary>Creates a tool bar.</summary>
        public SmartToolBar()
        {
        }

        /// <summary>Creates a tool bar and adds it to a container.</summary>
        public SmartToolBar(IContainer container)
            : base(container)
        {
        }
    }

    /// <summary>
    /// A button of a tool bar.
    /// </summary>
    public class Tool : SmartItem
    {
        /// <summary>Creates a tool.</summary>
        public Tool()
        {
        }

        /// <summary>Creates a tool with a text.</summary>
        public Tool(string text)
            : base(text)
        {
        }

        /// <summary>Creates a tool showing the image of that index in the tool bar's image list.</summary>
        public Tool(int imageIndex)
        {
            ImageIndex = imageIndex;
        }
    }

    /// <summary>
    /// A line between tools.
    /// </summary>
    public class SeparatorTool : Tool
    {
        /// <summary>Makes a separator.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripSeparator();
        }
    }

    /// <summary>
    /// A text on a tool bar.
    /// </summary>
    public class LabelTool : Tool
    {
        /// <summary>Creates a label.</summary>
        public LabelTool()
        {
        }

        /// <summary>Creates a label with a text.</summary>
        public LabelTool(string text)
            : base(text)
        {
        }

        /// <summary>Makes a label.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripLabel();
        }
    }

    /// <summary>
    /// A tool that drops down a menu of its items.
    /// </summary>
    public class MenuTool : Tool
    {
        /// <summary>Creates a menu tool.</summary>
        public MenuTool()
        {
        }

        /// <summary>Creates a menu tool with a text.</summary>
        public MenuTool(string text)
            : base(text)
        {
        }

        /// <summary>Makes a drop-down button.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripDropDownButton();
        }

        /// <summary>Copies the properties and the menu's items.</summary>
        protected override void UpdateToolStripItem(ToolStripItem item)
        {
            base.UpdateToolStripItem(item);
            ToolStripDropDownItem dropDown = (ToolStripDropDownItem)item;
            dropDown.DropDownItems.Clear();
            foreach (SmartItem child in Items)
            {
                child.AddTo(dropDown.DropDownItems);
            }
        }
    }

    /// <summary>
    /// A button with a drop-down menu of its items beside it.
    /// </summary>
    public class MixedTool : MenuTool
    {
        /// <summary>Creates a mixed tool.</summary>
        public MixedTool()
        {
        }

        /// <summary>Creates a mixed tool with a text.</summary>
        public MixedTool(string text)
            : base(text)
        {
        }

        /// <summary>Makes a split button.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            ToolStripSplitButton button = new ToolStripSplitButton();
            button.ButtonClick += delegate { OnClick(); };
            return button;
        }
    }

    /// <summary>
    /// An entry of a ComboBoxTool.
    /// </summary>
    public class ComboBoxItem : SmartItem
    {
        /// <summary>Creates an entry.</summary>
        public ComboBoxItem()
        {
        }

        /// <summary>Creates an entry with a text.</summary>
        public ComboBoxItem(string text)
            : base(text)
        {
        }
    }

    /// <summary>
    /// A drop-down list of ComboBoxItems on a tool bar, with its text as a label before it.
    /// </summary>
    public class ComboBoxTool : Tool
    {
        private readonly ToolStripLabel label_ = new ToolStripLabel();
        private SmartItem selectedItem_;
        private bool filling_;

        /// <summary>Raised when SelectedItem changes.</summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>Creates a combo box tool.</summary>
        public ComboBoxTool()
        {
            MaxDropDownItems = 8;
        }

        /// <summary>Creates a combo box tool with a label.</summary>
        public ComboBoxTool(string text)
            : base(text)
        {
            MaxDropDownItems = 8;
        }

        /// <summary>Whether an ampersand in the label marks a mnemonic.</summary>
        public bool UseMnemonic { get; set; }

        /// <summary>The most entries the list shows without scrolling.</summary>
        public int MaxDropDownItems { get; set; }

        /// <summary>The width of the label.</summary>
        public int TextWidth
        {
            get { return string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, Font).Width + 6; }
        }

        /// <summary>The selected entry, or null.</summary>
        public SmartItem SelectedItem
        {
            get { return selectedItem_; }
            set
            {
                if (selectedItem_ == value)
                {
                    return;
                }
                selectedItem_ = value;
                filling_ = true;
                Combo_.SelectedItem = value;
                filling_ = false;
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Closes the list if it is open.</summary>
        public void CloseDropDown()
        {
            Combo_.DroppedDown = false;
        }

        private ToolStripComboBox Combo_
        {
            get { return (ToolStripComboBox)ToolStripItem; }
        }

        /// <summary>Makes a drop-down list.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            ToolStripComboBox combo = new ToolStripComboBox();
            // Mono's host disposes its combo box from the finalizer too, laying out a tool bar
            // whose font may be gone already; the tool bar's own Dispose still disposes the item.
            GC.SuppressFinalize(combo);
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SelectedIndexChanged += delegate
            {
                if (filling_)
                {
                    return;
                }
                SmartItem item = combo.SelectedItem as SmartItem;
                if (item != null && !item.Enabled)
                {
                    combo.SelectedItem = selectedItem_;
                    return;
                }
                SelectedItem = item;
                // Only a pick in the list clicks the entry; setting SelectedItem in code does not.
                if (item != null)
                {
                    item.PerformClick();
                }
            };
            return combo;
        }

        /// <summary>Copies the properties and the entries to the list and its label.</summary>
        protected override void UpdateToolStripItem(ToolStripItem item)
        {
            ToolStripComboBox combo = (ToolStripComboBox)item;
            label_.Text = UseMnemonic ? Text : Text.Replace("&", "&&");
            label_.Visible = Visible && Text.Length > 0;
            label_.Enabled = Enabled;
            combo.Enabled = Enabled;
            combo.Visible = Visible;
            combo.ToolTipText = ToolTipText;
            combo.MaxDropDownItems = Math.Max(1, MaxDropDownItems);
            if (Width > TextWidth)
            {
                combo.Width = Width - TextWidth;
            }
            filling_ = true;
            combo.Items.Clear();
            foreach (SmartItem entry in Items)
            {
                combo.Items.Add(entry);
            }
            combo.SelectedItem = selectedItem_;
            filling_ = false;
        }

        /// <summary>Adds the label and the list.</summary>
        protected override void AddToolStripItems(ToolStripItemCollection items)
        {
            items.Add(label_);
            base.AddToolStripItems(items);
        }
    }
}

namespace Xceed.SmartUI.Controls.MenuBar
{
    /// <summary>
    /// An entry of a menu.
    /// </summary>
    public class MenuItem : SmartItem
    {
        /// <summary>Creates an entry.</summary>
        public MenuItem()
        {
        }

        /// <summary>Creates an entry with a text.</summary>
        public MenuItem(string text)
            : base(text)
        {
        }

        /// <summary>Makes a menu entry.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripMenuItem();
        }
    }

    /// <summary>
    /// A line between menu entries.
    /// </summary>
    public class SeparatorMenuItem : MenuItem
    {
        /// <summary>Makes a separator.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripSeparator();
        }
    }
}

namespace Xceed.SmartUI.Controls.StatusBar
{
    /// <summary>
    /// A status bar: a row of panels.
    /// </summary>
    public class SmartStatusBar : SmartControl
    {
        /// <summary>Creates a status bar.</summary>
        public SmartStatusBar()
        {
            Dock = DockStyle.Bottom;
        }

        /// <summary>Creates a status bar and adds it to a container.</summary>
        public SmartStatusBar(IContainer container)
            : base(container)
        {
            Dock = DockStyle.Bottom;
        }

        /// <summary>Makes a status strip.</summary>
        protected override ToolStrip CreateToolStrip()
        {
            StatusStrip strip = new StatusStrip();
            strip.SizingGrip = false;
            return strip;
        }
    }

    /// <summary>
    /// A panel of a status bar: a text and an image, with a border.
    /// </summary>
    public class Panel : SmartItem
    {
        private Color borderColor_ = Color.Empty;

        /// <summary>Creates a panel.</summary>
        public Panel()
        {
        }

        /// <summary>Creates a panel with a text.</summary>
        public Panel(string text)
            : base(text)
        {
        }

        /// <summary>The colour of the panel's border, or Color.Empty for none.</summary>
        public Color BorderColor
        {
            get { return borderColor_; }
            set { borderColor_ = value; if (ToolStripItem != null) { UpdateToolStripItem(ToolStripItem); } }
        }

        /// <summary>Makes a status label.</summary>
        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripStatusLabel();
        }

        /// <summary>Copies the properties and the border.</summary>
        protected override void UpdateToolStripItem(ToolStripItem item)
        {
            base.UpdateToolStripItem(item);
            ToolStripStatusLabel label = (ToolStripStatusLabel)item;
            label.BorderSides = borderColor_.IsEmpty ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
            label.BorderStyle = Border3DStyle.Flat;
            label.ImageAlign = ContentAlignment.MiddleLeft;
            label.TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }

    /// <summary>
    /// A status bar panel that takes the space the others leave.
    /// </summary>
    public class SpringPanel : Panel
    {
        /// <summary>Creates a spring panel.</summary>
        public SpringPanel()
        {
        }

        /// <summary>Creates a spring panel with a text.</summary>
        public SpringPanel(string text)
            : base(text)
        {
        }

        /// <summary>Copies the properties and makes the label spring.</summary>
        protected override void UpdateToolStripItem(ToolStripItem item)
        {
            base.UpdateToolStripItem(item);
            ((ToolStripStatusLabel)item).Spring = true;
        }
    }
}
