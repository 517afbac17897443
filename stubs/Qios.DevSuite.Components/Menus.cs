// Stand-in for Qios DevSuite (Qios.DevSuite.Components): menu items, context menus and the main menu.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Qios.DevSuite.Components
{
    /// <summary>The arguments of a menu event: the item concerned.</summary>
    public class QMenuEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QMenuEventArgs(QMenuItem menuItem)
        {
            MenuItem = menuItem;
        }

        /// <summary>The item concerned.</summary>
        public QMenuItem MenuItem { get; private set; }
    }

    /// <summary>Handles a menu event.</summary>
    public delegate void QMenuEventHandler(object sender, QMenuEventArgs e);

    /// <summary>The arguments of a menu event that can be cancelled.</summary>
    public class QMenuCancelEventArgs : CancelEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QMenuCancelEventArgs(QMenuItem menuItem)
        {
            MenuItem = menuItem;
        }

        /// <summary>The item concerned.</summary>
        public QMenuItem MenuItem { get; private set; }
    }

    /// <summary>Handles a menu event that can be cancelled.</summary>
    public delegate void QMenuCancelEventHandler(object sender, QMenuCancelEventArgs e);

    /// <summary>
    /// An entry of a menu, with entries of its own; shown as a Windows Forms menu item.
    /// </summary>
    public class QMenuItem : Component
    {
        private string title_ = string.Empty;
        private bool enabled_ = true;
        private bool visible_ = true;
        private bool checked_;
        private Image image_;
        private string toolTip_;
        private ToolStripItem view_;

        /// <summary>Raised when the item, or an entry under it, is chosen.</summary>
        public event QMenuEventHandler MenuItemActivated;

        /// <summary>Creates an item.</summary>
        public QMenuItem()
        {
            MenuItems = new QMenuItemCollection(this);
        }

        /// <summary>Creates an item and adds it to a container.</summary>
        public QMenuItem(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>Creates an item with a title.</summary>
        public QMenuItem(string title)
            : this()
        {
            title_ = title ?? string.Empty;
        }

        /// <summary>Creates an item with a title and a name.</summary>
        public QMenuItem(string title, string itemName)
            : this(title)
        {
            ItemName = itemName;
        }

        /// <summary>The entries under this item.</summary>
        public QMenuItemCollection MenuItems { get; private set; }

        /// <summary>The item or menu this item is in.</summary>
        public object ParentMenu { get; internal set; }

        /// <summary>The name the item is found by in its collection.</summary>
        public string ItemName { get; set; }

        /// <summary>Whether the item is a separator line.</summary>
        public bool IsSeparator { get; set; }

        /// <summary>The colour of the icon that is drawn transparent.</summary>
        public Color IconColorToReplace { get; set; }

        /// <summary>Whether the item is hidden from the system's shortcut handling.</summary>
        public bool SuppressShortcutToSystem { get; set; }

        /// <summary>Data the program keeps with the item.</summary>
        public object Tag { get; set; }

        /// <summary>The text of the item.</summary>
        public string Title
        {
            get { return title_; }
            set { title_ = value ?? string.Empty; Update_(); }
        }

        /// <summary>The tool tip of the item.</summary>
        public string ToolTip
        {
            get { return toolTip_; }
            set { toolTip_ = value; Update_(); }
        }

        /// <summary>Whether the item can be chosen.</summary>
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

        /// <summary>Whether the item shows a check mark.</summary>
        public bool Checked
        {
            get { return checked_; }
            set { checked_ = value; Update_(); }
        }

        /// <summary>The icon of the item.</summary>
        public Image Icon
        {
            get { return image_; }
            set { image_ = value; Update_(); }
        }

        /// <summary>Makes the Windows Forms item that shows this item and its entries.</summary>
        internal ToolStripItem CreateView()
        {
            if (IsSeparator)
            {
                view_ = new ToolStripSeparator();
            }
            else
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                foreach (QMenuItem child in MenuItems)
                {
                    item.DropDownItems.Add(child.CreateView());
                }
                item.Click += delegate
                {
                    if (MenuItems.Count == 0)
                    {
                        Activate();
                    }
                };
                view_ = item;
            }
            Update_();
            return view_;
        }

        private void Update_()
        {
            if (view_ == null)
            {
                return;
            }
            view_.Text = title_;
            view_.Enabled = enabled_;
            view_.Visible = visible_;
            view_.ToolTipText = toolTip_;
            view_.Image = image_;
            ToolStripMenuItem item = view_ as ToolStripMenuItem;
            if (item != null)
            {
                item.Checked = checked_;
            }
        }

        /// <summary>Chooses the item: raises MenuItemActivated on it and on the items and menu above it.</summary>
        public void Activate()
        {
            QMenuEventArgs e = new QMenuEventArgs(this);
            for (object owner = this; owner != null;)
            {
                QMenuItem item = owner as QMenuItem;
                if (item != null)
                {
                    item.RaiseActivated(e);
                    owner = item.ParentMenu;
                }
                else
                {
                    IQMenuOwner menu = owner as IQMenuOwner;
                    if (menu != null)
                    {
                        menu.RaiseActivated(e);
                    }
                    owner = null;
                }
            }
        }

        internal void RaiseActivated(QMenuEventArgs e)
        {
            if (MenuItemActivated != null)
            {
                MenuItemActivated(this, e);
            }
        }

        internal void ItemsChanged()
        {
            for (object owner = ParentMenu; owner != null; owner = owner is QMenuItem ? ((QMenuItem)owner).ParentMenu : null)
            {
                if (owner is IQMenuOwner)
                {
                    ((IQMenuOwner)owner).ItemsChanged();
                }
            }
        }

        /// <summary>The title of the item.</summary>
        public override string ToString()
        {
            return title_;
        }
    }

    /// <summary>A menu that holds items and hears their activation.</summary>
    internal interface IQMenuOwner
    {
        void RaiseActivated(QMenuEventArgs e);

        void ItemsChanged();
    }

    /// <summary>
    /// The entries of a menu or item, by position or item name.
    /// </summary>
    public class QMenuItemCollection : IEnumerable
    {
        private readonly List<QMenuItem> list_ = new List<QMenuItem>();
        private readonly object owner_;

        internal QMenuItemCollection(object owner)
        {
            owner_ = owner;
        }

        /// <summary>The number of entries.</summary>
        public int Count
        {
            get { return list_.Count; }
        }

        /// <summary>The entry at a position.</summary>
        public QMenuItem this[int index]
        {
            get { return list_[index]; }
        }

        /// <summary>The entry of an item name, or null.</summary>
        public QMenuItem this[string itemName]
        {
            get { return list_.Find(i => i.ItemName == itemName); }
        }

        /// <summary>Adds an entry.</summary>
        public void Add(QMenuItem item)
        {
            Insert(list_.Count, item);
        }

        /// <summary>Adds entries.</summary>
        public void AddRange(QMenuItem[] items)
        {
            foreach (QMenuItem item in items)
            {
                item.ParentMenu = owner_;
                list_.Add(item);
            }
            Changed_();
        }

        /// <summary>Inserts an entry at a position.</summary>
        public void Insert(int index, QMenuItem item)
        {
            item.ParentMenu = owner_;
            list_.Insert(index, item);
            Changed_();
        }

        /// <summary>Removes an entry.</summary>
        public void Remove(QMenuItem item)
        {
            list_.Remove(item);
            Changed_();
        }

        /// <summary>Removes every entry.</summary>
        public void Clear()
        {
            list_.Clear();
            Changed_();
        }

        /// <summary>Whether an entry is in the collection.</summary>
        public bool Contains(QMenuItem item)
        {
            return list_.Contains(item);
        }

        /// <summary>The position of an entry, or -1.</summary>
        public int IndexOf(QMenuItem item)
        {
            return list_.IndexOf(item);
        }

        /// <summary>Enumerates the entries.</summary>
        public IEnumerator GetEnumerator()
        {
            return new List<QMenuItem>(list_).GetEnumerator();
        }

        private void Changed_()
        {
            if (owner_ is QMenuItem)
            {
                ((QMenuItem)owner_).ItemsChanged();
            }
            else if (owner_ is IQMenuOwner)
            {
                ((IQMenuOwner)owner_).ItemsChanged();
            }
        }
    }

    /// <summary>
    /// A pop-up menu shown where the program asks.
    /// </summary>
    public class QContextMenu : Component, IQMenuOwner
    {
        private ContextMenuStrip strip_;

        /// <summary>Raised when an entry is chosen.</summary>
        public event QMenuEventHandler MenuItemActivated;

        /// <summary>Creates an empty menu.</summary>
        public QContextMenu()
        {
            MenuItems = new QMenuItemCollection(this);
        }

        /// <summary>Creates an empty menu and adds it to a container.</summary>
        public QContextMenu(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>The entries.</summary>
        public QMenuItemCollection MenuItems { get; private set; }

        /// <summary>The font of the entries; the default menu font when null.</summary>
        public Font Font { get; set; }

        /// <summary>Shows the menu at a point of the screen.</summary>
        public void ShowMenu(Point screenLocation)
        {
            if (strip_ != null)
            {
                strip_.Dispose();
            }
            strip_ = new ContextMenuStrip();
            if (Font != null)
            {
                strip_.Font = Font;
            }
            foreach (QMenuItem item in MenuItems)
            {
                strip_.Items.Add(item.CreateView());
            }
            strip_.Show(screenLocation);
        }

        /// <summary>Shows the menu at a point of the screen for a control (the control gets no say).</summary>
        public void ShowMenu(Point screenLocation, Control owner)
        {
            ShowMenu(screenLocation);
        }

        void IQMenuOwner.RaiseActivated(QMenuEventArgs e)
        {
            if (MenuItemActivated != null)
            {
                MenuItemActivated(this, e);
            }
        }

        void IQMenuOwner.ItemsChanged()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && strip_ != null)
            {
                strip_.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The menu bar of a window, shown as a Windows Forms menu strip.
    /// </summary>
    public class QMainMenu : Control, IQMenuOwner
    {
        private readonly MenuStrip strip_ = new MenuStrip();

        /// <summary>Raised when an entry is chosen.</summary>
        public event QMenuEventHandler MenuItemActivated;

        /// <summary>Creates an empty menu bar.</summary>
        public QMainMenu()
        {
            MenuItems = new QMenuItemCollection(this);
            strip_.Dock = DockStyle.Fill;
            Controls.Add(strip_);
            Height = Math.Max(24, strip_.PreferredSize.Height);
        }

        /// <summary>The entries.</summary>
        public QMenuItemCollection MenuItems { get; private set; }

        /// <summary>
        /// A main menu bar lies along the top of the control it is put in, whatever its anchors.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            Dock = DockStyle.Top;
            base.OnParentChanged(e);
        }

        void IQMenuOwner.RaiseActivated(QMenuEventArgs e)
        {
            if (MenuItemActivated != null)
            {
                MenuItemActivated(this, e);
            }
        }

        void IQMenuOwner.ItemsChanged()
        {
            strip_.SuspendLayout();
            strip_.Items.Clear();
            foreach (QMenuItem item in MenuItems)
            {
                strip_.Items.Add(item.CreateView());
            }
            strip_.ResumeLayout();
            Height = Math.Max(24, strip_.PreferredSize.Height);
        }
    }
}
