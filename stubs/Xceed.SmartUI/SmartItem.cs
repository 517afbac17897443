// Stand-in for Xceed's Windows Forms SmartUI library (Xceed.SmartUI): the items of tool bars, menus and status bars.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Xceed.SmartUI.Controls")]

namespace Xceed.SmartUI
{
    /// <summary>
    /// An item of a SmartUI control (tool, menu item, panel...). The stand-in shows each item
    /// as a Windows Forms tool strip item that it keeps in step with its properties.
    /// </summary>
    public class SmartItem
    {
        private string text_ = string.Empty;
        private Image image_;
        private bool enabled_ = true;
        private bool visible_ = true;
        private string toolTipText_;
        private Font font_;
        private int width_;
        private ToolStripItem item_;

        /// <summary>Raised when the item is clicked.</summary>
        public event SmartItemClickEventHandler Click;

        /// <summary>Raised when the item is double-clicked.</summary>
        public event EventHandler DoubleClick;

        /// <summary>Creates an item.</summary>
        public SmartItem()
        {
            Items = new SmartItemCollection(this);
        }

        /// <summary>Creates an item with a text.</summary>
        public SmartItem(string text)
            : this()
        {
            text_ = text ?? string.Empty;
        }

        /// <summary>The items shown under this one (a menu's entries).</summary>
        public SmartItemCollection Items { get; private set; }

        /// <summary>The item or control this item is in.</summary>
        public object Parent { get; internal set; }

        /// <summary>The name of the item.</summary>
        public string Name { get; set; }

        /// <summary>Data the program keeps with the item.</summary>
        public object Tag { get; set; }

        /// <summary>The name accessibility tools give the item.</summary>
        public string AccessibleName { get; set; }

        /// <summary>The cursor shown over the item.</summary>
        public Cursor Cursor { get; set; }

        /// <summary>The index of the item's image in its control's image list.</summary>
        public int ImageIndex { get; set; }

        /// <summary>Whether the item sizes itself to its content.</summary>
        public bool FitWidthToLayout { get; set; }

        /// <summary>The text of the item.</summary>
        public virtual string Text
        {
            get { return text_; }
            set { text_ = value ?? string.Empty; Update_(); }
        }

        /// <summary>The image of the item.</summary>
        public Image Image
        {
            get { return image_; }
            set { image_ = value; Update_(); }
        }

        /// <summary>Whether the item can be used.</summary>
        public bool Enabled
        {
            get { return enabled_; }
            set { enabled_ = value; Update_(); }
        }

        /// <summary>Whether the item shows.</summary>
        public bool Visible
        {
            get { return visible_; }
            set { visible_ = value; Update_(); }
        }

        /// <summary>The tool tip of the item.</summary>
        public string ToolTipText
        {
            get { return toolTipText_; }
            set { toolTipText_ = value; Update_(); }
        }

        /// <summary>The font of the item, or null for its control's.</summary>
        public Font Font
        {
            get { return font_ ?? (item_ != null ? item_.Font : Control.DefaultFont); }
            set { font_ = value; Update_(); }
        }

        /// <summary>The width of the item, or 0 to fit its content.</summary>
        public int Width
        {
            get { return width_ > 0 ? width_ : item_ != null ? item_.Width : 0; }
            set { width_ = value; Update_(); }
        }

        /// <summary>The tool strip item that shows this item, made on first use.</summary>
        protected ToolStripItem ToolStripItem
        {
            get
            {
                if (item_ == null)
                {
                    item_ = CreateToolStripItem();
                    item_.Click += delegate { OnClick(); };
                    item_.DoubleClick += delegate { if (DoubleClick != null) { DoubleClick(this, EventArgs.Empty); } };
                    Update_();
                }
                return item_;
            }
        }

        /// <summary>Makes the tool strip item that shows this item.</summary>
        protected virtual ToolStripItem CreateToolStripItem()
        {
            return new ToolStripButton();
        }

        /// <summary>Copies the item's properties to its tool strip item.</summary>
        protected virtual void UpdateToolStripItem(ToolStripItem item)
        {
            item.Text = text_;
            item.Image = image_;
            item.Enabled = enabled_;
            item.Visible = visible_;
            item.ToolTipText = toolTipText_;
            item.Name = Name;
            if (font_ != null) { item.Font = font_; }
            if (width_ > 0) { item.AutoSize = false; item.Width = width_; }
        }

        /// <summary>Adds the tool strip items that show this item.</summary>
        protected virtual void AddToolStripItems(ToolStripItemCollection items)
        {
            items.Add(ToolStripItem);
        }

        /// <summary>Raises Click.</summary>
        protected virtual void OnClick()
        {
            if (Click != null)
            {
                Click(this, new SmartItemClickEventArgs(this));
            }
        }

        internal void PerformClick()
        {
            OnClick();
        }

        internal void AddTo(ToolStripItemCollection items)
        {
            AddToolStripItems(items);
        }

        internal void ChildrenChanged()
        {
            if (item_ != null)
            {
                UpdateToolStripItem(item_);
            }
            SmartControl control = Parent as SmartControl;
            if (control != null)
            {
                control.RebuildItems();
            }
        }

        private void Update_()
        {
            if (item_ != null)
            {
                UpdateToolStripItem(item_);
            }
        }

        /// <summary>The text of the item.</summary>
        public override string ToString()
        {
            return text_;
        }
    }

    /// <summary>
    /// The arguments of a click on a SmartItem.
    /// </summary>
    public class SmartItemClickEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a click on an item.</summary>
        public SmartItemClickEventArgs(SmartItem item)
        {
            Item = item;
        }

        /// <summary>The item clicked.</summary>
        public SmartItem Item { get; private set; }
    }

    /// <summary>Handles a click on a SmartItem.</summary>
    public delegate void SmartItemClickEventHandler(object sender, SmartItemClickEventArgs e);

    /// <summary>
    /// The items of a SmartUI control or of an item.
    /// </summary>
    public class SmartItemCollection : IEnumerable<SmartItem>, IEnumerable
    {
        private readonly List<SmartItem> list_ = new List<SmartItem>();
        private readonly object owner_;

        internal SmartItemCollection(object owner)
        {
            owner_ = owner;
        }

        /// <summary>The number of items.</summary>
        public int Count
        {
            get { return list_.Count; }
        }

        /// <summary>The item at a position.</summary>
        public SmartItem this[int index]
        {
            get { return list_[index]; }
        }

        /// <summary>Adds an item.</summary>
        public void Add(SmartItem item)
        {
            item.Parent = owner_;
            list_.Add(item);
            Changed_();
        }

        /// <summary>Adds an item with that text and returns its position.</summary>
        public int Add(string text)
        {
            Add(new SmartItem(text));
            return list_.Count - 1;
        }

        /// <summary>Adds items.</summary>
        public void AddRange(object[] items)
        {
            foreach (SmartItem item in items)
            {
                item.Parent = owner_;
                list_.Add(item);
            }
            Changed_();
        }

        /// <summary>Removes an item.</summary>
        public void Remove(SmartItem item)
        {
            list_.Remove(item);
            Changed_();
        }

        /// <summary>Removes every item.</summary>
        public void Clear()
        {
            list_.Clear();
            Changed_();
        }

        /// <summary>Whether an item is in the collection.</summary>
        public bool Contains(SmartItem item)
        {
            return list_.Contains(item);
        }

        /// <summary>The position of an item, or -1.</summary>
        public int IndexOf(SmartItem item)
        {
            return list_.IndexOf(item);
        }

        /// <summary>Enumerates the items.</summary>
        public IEnumerator<SmartItem> GetEnumerator()
        {
            return new List<SmartItem>(list_).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        private void Changed_()
        {
            SmartItem item = owner_ as SmartItem;
            if (item != null)
            {
                item.ChildrenChanged();
            }
            SmartControl control = owner_ as SmartControl;
            if (control != null)
            {
                control.RebuildItems();
            }
        }
    }

    /// <summary>
    /// A control made of SmartItems (tool bar, status bar), shown on a Windows Forms tool strip.
    /// </summary>
    public class SmartControl : Control, ISupportInitialize
    {
        private readonly ToolStrip strip_;

        /// <summary>Creates the control.</summary>
        public SmartControl()
        {
            Items = new SmartItemCollection(this);
            strip_ = CreateToolStrip();
            strip_.Dock = DockStyle.Fill;
            strip_.GripStyle = ToolStripGripStyle.Hidden;
            Controls.Add(strip_);
            Height = 25;
        }

        /// <summary>Creates the control and adds it to a container.</summary>
        public SmartControl(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>The items of the control.</summary>
        public SmartItemCollection Items { get; private set; }

        /// <summary>The visual style of the control.</summary>
        public UIStyle.UIStyle UIStyle { get; set; }

        /// <summary>The images items take by index.</summary>
        public ImageList ImageList
        {
            get { return strip_.ImageList; }
            set { strip_.ImageList = value; }
        }

        /// <summary>Starts a batch of designer settings.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public void EndInit()
        {
        }

        /// <summary>Makes the tool strip the items are shown on.</summary>
        protected virtual ToolStrip CreateToolStrip()
        {
            return new ToolStrip();
        }

        internal void RebuildItems()
        {
            strip_.SuspendLayout();
            strip_.Items.Clear();
            foreach (SmartItem item in Items)
            {
                item.AddTo(strip_.Items);
            }
            strip_.ResumeLayout();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            strip_.BackColor = BackColor;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            strip_.Font = Font;
        }
    }

    /// <summary>
    /// Holds the licence key a program sets before it uses SmartUI; the stand-in needs none.
    /// </summary>
    public static class Licenser
    {
        /// <summary>The licence key the program sets.</summary>
        public static string LicenseKey { get; set; }
    }
}

namespace Xceed.SmartUI.UIStyle
{
    /// <summary>The visual style of a SmartUI control; the stand-in draws every style the Windows Forms way.</summary>
    public enum UIStyle { System, Office2003, Office2007Blue, Office2k7SilverTeal, VisualStudio }
}
