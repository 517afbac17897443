// Stand-in for Syncfusion.Tools.Windows (Syncfusion Essential Studio for Windows Forms): TreeNodeAdv and its collections.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// A node of a TreeViewAdv: a Windows Forms tree node with a three-state check box, an
    /// enabled flag and an ArrayList of child nodes. The top-level nodes are children of the
    /// tree's invisible Root.
    /// </summary>
    public class TreeNodeAdv : TreeNode
    {
        private readonly TreeNodeAdvCollection nodes_;
        private CheckState checkState_;
        private bool enabled_ = true;
        private int[] leftImageIndices_;
        private Image leftImage_;

        /// <summary>
        /// Creates a node without text.
        /// </summary>
        public TreeNodeAdv()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Creates a node with the given text.
        /// </summary>
        public TreeNodeAdv(string text)
            : base(text)
        {
            nodes_ = CreateNodes();
            EnabledButtons = true;
            StateImageIndex = 0;
        }

        /// <summary>
        /// Raised when CheckState (or Checked) changes.
        /// </summary>
        public event EventHandler CheckStateChanged;

        /// <summary>The child nodes.</summary>
        public new TreeNodeAdvCollection Nodes
        {
            get { return nodes_; }
        }

        /// <summary>The parent node: the tree's Root for a top-level node, null for the Root.</summary>
        public new TreeNodeAdv Parent { get; internal set; }

        /// <summary>Checked, unchecked, or partly checked (some children checked).</summary>
        public CheckState CheckState
        {
            get
            {
                return checkState_;
            }
            set
            {
                if (checkState_ == value)
                {
                    return;
                }

                checkState_ = value;
                StateImageIndex = (int)value;
                if (CheckStateChanged != null)
                {
                    CheckStateChanged(this, EventArgs.Empty);
                }

                TreeViewAdv tree = Tree;
                if (tree != null)
                {
                    tree.OnNodeCheckStateChanged_(this);
                }
            }
        }

        /// <summary>Whether the node is fully checked.</summary>
        public new bool Checked
        {
            get { return checkState_ == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        /// <summary>A disabled node is greyed and its check box can't be clicked.</summary>
        public bool Enabled
        {
            get
            {
                return enabled_;
            }
            set
            {
                enabled_ = value;
                TreeViewAdv tree = Tree;
                if (tree != null)
                {
                    tree.PaintNode_(this);
                }
                else
                {
                    ForeColor = value ? Color.Empty : SystemColors.GrayText;
                }
            }
        }

        /// <summary>When false the user can't click the node's check box.</summary>
        public bool EnabledButtons { get; set; }

        /// <summary>Brush for a partly checked box (kept; the box is drawn in the standard mixed style).</summary>
        public Brush IntermediateCheckBoxBackGround { get; set; }

        /// <summary>Whether the node's children are shown; the Root is always expanded.</summary>
        public bool Expanded
        {
            get { return RootOf != null || IsExpanded; }
        }

        /// <summary>Whether the node is among the tree's selected nodes.</summary>
        public new bool IsSelected
        {
            get
            {
                TreeViewAdv tree = Tree;
                return tree != null && tree.SelectedNodes.Contains(this);
            }
        }

        /// <summary>Indices in the tree's LeftImageList of the images left of the text (the first is shown).</summary>
        public int[] LeftImageIndices
        {
            get
            {
                return leftImageIndices_;
            }
            set
            {
                leftImageIndices_ = value;
                ImageIndex = SelectedImageIndex = value != null && value.Length > 0 ? value[0] : -1;
            }
        }

        /// <summary>An image shown left of the text instead of one of LeftImageList.</summary>
        public Image LeftImage
        {
            get
            {
                return leftImage_;
            }
            set
            {
                leftImage_ = value;
                TreeViewAdv tree = Tree;
                if (tree != null)
                {
                    tree.ShowLeftImage_(this);
                }
            }
        }

        /// <summary>
        /// Collapses the node and every node below it.
        /// </summary>
        public void CollapseAll()
        {
            Collapse(false);
        }

        /// <summary>
        /// Removes the node from its parent.
        /// </summary>
        public new void Remove()
        {
            if (Parent != null)
            {
                Parent.Nodes.Remove(this);
            }
        }

        /// <summary>
        /// The tree showing this node, if any.
        /// </summary>
        internal TreeViewAdv Tree
        {
            get { return RootOf ?? TreeView as TreeViewAdv; }
        }

        /// <summary>
        /// The tree whose invisible root this node is.
        /// </summary>
        internal TreeViewAdv RootOf { get; set; }

        /// <summary>
        /// The Windows Forms collection this node's children are shown in.
        /// </summary>
        internal TreeNodeCollection ShownNodes
        {
            get { return RootOf != null ? RootOf.ShownNodes_ : base.Nodes; }
        }

        /// <summary>
        /// Creates the collection of child nodes.
        /// </summary>
        internal virtual TreeNodeAdvCollection CreateNodes()
        {
            return new TreeNodeAdvCollection(this);
        }

        /// <summary>
        /// Creates a child node with the given text.
        /// </summary>
        internal virtual TreeNodeAdv CreateNode(string text)
        {
            return new TreeNodeAdv(text);
        }
    }

    /// <summary>
    /// The child nodes of a TreeNodeAdv. Changes are shown in the tree at once.
    /// </summary>
    public class TreeNodeAdvCollection : ArrayList
    {
        private readonly TreeNodeAdv owner_;

        /// <summary>
        /// Creates the children collection of the given node.
        /// </summary>
        internal TreeNodeAdvCollection(TreeNodeAdv owner)
        {
            owner_ = owner;
        }

        /// <summary>The node at the index.</summary>
        public new TreeNodeAdv this[int index]
        {
            get { return (TreeNodeAdv)base[index]; }
        }

        /// <summary>
        /// Adds a node at the end.
        /// </summary>
        public override int Add(object value)
        {
            Insert(Count, value);
            return Count - 1;
        }

        /// <summary>
        /// Adds a new node with the given text at the end.
        /// </summary>
        public TreeNodeAdv Add(string text)
        {
            TreeNodeAdv node = owner_.CreateNode(text);
            Add(node);
            return node;
        }

        /// <summary>
        /// Inserts a node, taking it from its former parent.
        /// </summary>
        public override void Insert(int index, object value)
        {
            TreeNodeAdv node = (TreeNodeAdv)value;
            node.Remove();
            base.Insert(index, node);
            node.Parent = owner_;
            owner_.ShownNodes.Insert(index, node);
            TreeViewAdv tree = owner_.Tree;
            if (tree != null)
            {
                tree.OnNodeAdded_(node);
            }
        }

        /// <summary>
        /// Removes the node at the index.
        /// </summary>
        public override void RemoveAt(int index)
        {
            TreeNodeAdv node = this[index];
            TreeViewAdv tree = owner_.Tree;
            base.RemoveAt(index);
            node.Parent = null;
            owner_.ShownNodes.Remove(node);
            if (tree != null)
            {
                tree.OnNodeRemoved_(node);
            }
        }

        /// <summary>
        /// Removes the node if it is a child here.
        /// </summary>
        public override void Remove(object value)
        {
            int index = IndexOf(value);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes every child node.
        /// </summary>
        public override void Clear()
        {
            TreeViewAdv tree = owner_.Tree;
            foreach (TreeNodeAdv node in this)
            {
                node.Parent = null;
                if (tree != null)
                {
                    tree.OnNodeRemoved_(node);
                }
            }

            base.Clear();
            owner_.ShownNodes.Clear();
        }
    }

    /// <summary>
    /// A list of nodes; the one a tree gives as its SelectedNodes shows its changes in the tree.
    /// </summary>
    public class SelectedNodesCollection : ArrayList
    {
        private readonly TreeViewAdv tree_;

        /// <summary>
        /// Creates a list of nodes that is not bound to a tree.
        /// </summary>
        public SelectedNodesCollection()
        {
        }

        internal SelectedNodesCollection(TreeViewAdv tree)
        {
            tree_ = tree;
        }

        /// <summary>
        /// Adds the node (once, in a tree's selection) and shows it selected.
        /// </summary>
        public override int Add(object value)
        {
            if (tree_ != null && Contains(value))
            {
                return IndexOf(value);
            }

            int index = base.Add(value);
            Paint_(value);
            return index;
        }

        /// <summary>
        /// Removes the node and shows it unselected.
        /// </summary>
        public override void Remove(object value)
        {
            base.Remove(value);
            Paint_(value);
        }

        /// <summary>
        /// Removes every node and shows them unselected.
        /// </summary>
        public override void Clear()
        {
            object[] nodes = ToArray();
            base.Clear();
            foreach (object node in nodes)
            {
                Paint_(node);
            }
        }

        private void Paint_(object node)
        {
            if (tree_ != null && node is TreeNodeAdv)
            {
                tree_.PaintNode_((TreeNodeAdv)node);
            }
        }
    }
}
