// Stand-in for Syncfusion.Tools.Windows (Syncfusion Essential Studio for Windows Forms): the nodes, columns and event types of MultiColumnTreeView.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools.MultiColumnTreeView
{
    /// <summary>
    /// How many nodes a MultiColumnTreeView lets the user select.
    /// </summary>
    public enum TreeSelectionMode
    {
        /// <summary>One node.</summary>
        Single = Tools.TreeSelectionMode.Single,
        /// <summary>Several nodes with the same parent (Ctrl+click).</summary>
        MultiSelectSameLevel = Tools.TreeSelectionMode.MultiSelectSameLevel,
        /// <summary>Several nodes anywhere (Ctrl+click).</summary>
        MultiSelectAll = Tools.TreeSelectionMode.MultiSelectAll
    }

    /// <summary>
    /// What made the selection change.
    /// </summary>
    public enum TreeViewAdvAction
    {
        /// <summary>The mouse or the program.</summary>
        Unknown,
        /// <summary>The Up arrow key.</summary>
        KeyUp,
        /// <summary>The Down arrow key.</summary>
        KeyDown
    }

    /// <summary>
    /// A node of a MultiColumnTreeView: its text fills the first column, its sub-items the others.
    /// </summary>
    public class TreeNodeAdv : Tools.TreeNodeAdv
    {
        private readonly List<TreeNodeAdvSubItem> subItems_ = new List<TreeNodeAdvSubItem>();

        /// <summary>
        /// Creates a node without text.
        /// </summary>
        public TreeNodeAdv()
        {
        }

        /// <summary>
        /// Creates a node with the given text.
        /// </summary>
        public TreeNodeAdv(string text)
            : base(text)
        {
        }

        /// <summary>The child nodes.</summary>
        public new TreeNodeAdvCollection Nodes
        {
            get { return (TreeNodeAdvCollection)base.Nodes; }
        }

        /// <summary>The parent node: the tree's Root for a top-level node, null for the Root.</summary>
        public new TreeNodeAdv Parent
        {
            get { return (TreeNodeAdv)base.Parent; }
        }

        /// <summary>The texts of the second and following columns.</summary>
        public List<TreeNodeAdvSubItem> SubItems
        {
            get { return subItems_; }
        }

        /// <summary>Where the node's image and text end, in tree coordinates.</summary>
        public int RightImagesX
        {
            get { return Bounds.Right; }
        }

        internal override Tools.TreeNodeAdvCollection CreateNodes()
        {
            return new TreeNodeAdvCollection(this);
        }

        internal override Tools.TreeNodeAdv CreateNode(string text)
        {
            return new TreeNodeAdv(text);
        }
    }

    /// <summary>
    /// The child nodes of a MultiColumnTreeView node.
    /// </summary>
    public class TreeNodeAdvCollection : Tools.TreeNodeAdvCollection
    {
        internal TreeNodeAdvCollection(TreeNodeAdv owner)
            : base(owner)
        {
        }

        /// <summary>The node at the index.</summary>
        public new TreeNodeAdv this[int index]
        {
            get { return (TreeNodeAdv)base[index]; }
        }
    }

    /// <summary>
    /// The text of a node in one of the columns after the first.
    /// </summary>
    public class TreeNodeAdvSubItem
    {
        /// <summary>
        /// Creates the sub-item with its text.
        /// </summary>
        public TreeNodeAdvSubItem(string text)
        {
            Text = text;
        }

        /// <summary>The text shown.</summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// A column of a MultiColumnTreeView.
    /// </summary>
    public class TreeColumnAdv
    {
        private int width_ = 100;

        /// <summary>
        /// Creates a column with the given header text.
        /// </summary>
        public TreeColumnAdv(string text)
        {
            Text = text;
        }

        /// <summary>The header text.</summary>
        public string Text { get; set; }

        /// <summary>The column's width.</summary>
        public int Width
        {
            get
            {
                return width_;
            }
            set
            {
                width_ = value;
                if (Owner != null)
                {
                    Owner.Invalidate(true);
                }
            }
        }

        /// <summary>The fill behind the column's cells.</summary>
        public BrushInfo AreaBackground { get; set; }

        /// <summary>Colour of the header text.</summary>
        public Color TextColor { get; set; }

        /// <summary>Font of the header text.</summary>
        public Font Font { get; set; }

        internal MultiColumnTreeView Owner { get; set; }
    }

    /// <summary>
    /// The columns of a MultiColumnTreeView.
    /// </summary>
    public class TreeColumnAdvCollection : Collection<TreeColumnAdv>
    {
        private readonly MultiColumnTreeView owner_;

        internal TreeColumnAdvCollection(MultiColumnTreeView owner)
        {
            owner_ = owner;
        }

        /// <summary>
        /// Adds the column and shows it.
        /// </summary>
        protected override void InsertItem(int index, TreeColumnAdv item)
        {
            item.Owner = owner_;
            base.InsertItem(index, item);
            owner_.Invalidate(true);
        }
    }

    /// <summary>
    /// Display options of nodes (kept).
    /// </summary>
    public class TreeNodeAdvStyleInfo
    {
    }

    /// <summary>
    /// Display options of sub-items (kept).
    /// </summary>
    public class TreeNodeAdvSubItemStyleInfo
    {
    }

    /// <summary>
    /// Display options of columns (kept).
    /// </summary>
    public class TreeColumnAdvStyleInfo
    {
        /// <summary>Whether a cell's text may run into the next column.</summary>
        public bool AllowTextOverlap { get; set; }
    }

    /// <summary>
    /// A named style.
    /// </summary>
    public class StyleNamePair
    {
        /// <summary>
        /// Names the style (node, sub-item or column style).
        /// </summary>
        public StyleNamePair(string name, object style)
        {
            Name = name;
            Style = style;
        }

        /// <summary>The style's name.</summary>
        public string Name { get; private set; }

        /// <summary>The style.</summary>
        public object Style { get; private set; }
    }

    /// <summary>
    /// Raised before a node expands or collapses; Cancel stops it.
    /// </summary>
    public class TreeViewAdvCancelableNodeEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Creates the arguments for the node.
        /// </summary>
        public TreeViewAdvCancelableNodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        /// <summary>The node expanding or collapsing.</summary>
        public TreeNodeAdv Node { get; private set; }
    }

    /// <summary>
    /// Raised before the selection changes; Cancel keeps the old selection.
    /// </summary>
    public class TreeViewAdvCancelableSelectionEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Creates the arguments for the nodes about to be selected.
        /// </summary>
        public TreeViewAdvCancelableSelectionEventArgs(SelectedNodesCollection selectedNodes, TreeViewAdvAction action)
        {
            SelectedNodes = selectedNodes;
            Action = action;
        }

        /// <summary>The nodes about to be selected.</summary>
        public SelectedNodesCollection SelectedNodes { get; private set; }

        /// <summary>What made the selection change.</summary>
        public TreeViewAdvAction Action { get; private set; }
    }
}
