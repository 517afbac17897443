// Stand-in for Syncfusion.Tools.Windows (Syncfusion Essential Studio for Windows Forms): MultiColumnTreeView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools.MultiColumnTreeView
{
    /// <summary>
    /// A tree with columns: a header row over a TreeViewAdv whose rows show each node's text
    /// in the first column and its sub-items in the others.
    /// </summary>
    public class MultiColumnTreeView : Control, ISupportInitialize
    {
        private readonly ColumnTree_ tree_;
        private readonly Control header_;
        private readonly TreeColumnAdvCollection columns_;
        private readonly List<StyleNamePair> baseStylePairs_ = new List<StyleNamePair>();
        private BrushInfo columnsHeaderBackground_;
        private TreeNodeAdv activeNode_;

        /// <summary>
        /// Creates an empty tree without columns.
        /// </summary>
        public MultiColumnTreeView()
        {
            columns_ = new TreeColumnAdvCollection(this);
            tree_ = new ColumnTree_(this) { Dock = DockStyle.Fill };
            header_ = new Control { Dock = DockStyle.Top, Height = Font.Height + 6 };
            header_.Paint += Header_Paint_;
            tree_.ShowContextMenu += Tree_ShowContextMenu_;
            tree_.MouseDoubleClick += Tree_MouseDoubleClick_;
            Controls.Add(tree_);
            Controls.Add(header_);
        }

        /// <summary>Raised before a node expands.</summary>
        public event EventHandler<TreeViewAdvCancelableNodeEventArgs> BeforeExpand;

        /// <summary>Raised before a node collapses.</summary>
        public event EventHandler<TreeViewAdvCancelableNodeEventArgs> BeforeCollapse;

        /// <summary>Raised before the selection changes; ActiveNode is then the node being selected.</summary>
        public event EventHandler<TreeViewAdvCancelableSelectionEventArgs> BeforeSelect;

        /// <summary>Raised before the context menu opens, with the screen point; Cancel keeps it closed.</summary>
        public event ShowContextMenuEventHandler ShowContextMenu;

        /// <summary>The columns.</summary>
        public TreeColumnAdvCollection Columns
        {
            get { return columns_; }
        }

        /// <summary>The header's fill.</summary>
        public BrushInfo ColumnsHeaderBackground
        {
            get { return columnsHeaderBackground_; }
            set { columnsHeaderBackground_ = value; header_.Invalidate(); }
        }

        /// <summary>The invisible node whose children are the top-level nodes.</summary>
        public TreeNodeAdv Root
        {
            get { return (TreeNodeAdv)tree_.Root; }
        }

        /// <summary>The top-level nodes.</summary>
        public TreeNodeAdvCollection Nodes
        {
            get { return (TreeNodeAdvCollection)tree_.Nodes; }
        }

        /// <summary>The selected node with the focus; setting it selects that node alone.</summary>
        public TreeNodeAdv SelectedNode
        {
            get { return tree_.SelectedNode as TreeNodeAdv; }
            set { tree_.SelectedNode = value; }
        }

        /// <summary>Every selected node.</summary>
        public SelectedNodesCollection SelectedNodes
        {
            get { return tree_.SelectedNodes; }
        }

        /// <summary>The node with the focus: during BeforeSelect, the node being selected.</summary>
        public TreeNodeAdv ActiveNode
        {
            get { return activeNode_ ?? SelectedNode; }
            set { activeNode_ = value; }
        }

        /// <summary>How many nodes can be selected.</summary>
        public TreeSelectionMode SelectionMode
        {
            get { return (TreeSelectionMode)tree_.SelectionMode; }
            set { tree_.SelectionMode = (Tools.TreeSelectionMode)value; }
        }

        /// <summary>The images shown left of the node texts.</summary>
        public ImageList LeftImageList
        {
            get { return tree_.LeftImageList; }
            set { tree_.LeftImageList = value; }
        }

        /// <summary>The help-text box.</summary>
        public TreeViewAdvTipControl HelpTextControl
        {
            get { return tree_.HelpTextControl; }
        }

        /// <summary>The tool-tip box.</summary>
        public TreeViewAdvTipControl ToolTipControl
        {
            get { return tree_.ToolTipControl; }
        }

        /// <summary>Named styles (kept).</summary>
        public List<StyleNamePair> BaseStylePairs
        {
            get { return baseStylePairs_; }
        }

        /// <summary>When scrolling speeds up (kept).</summary>
        public AccelerateScrollingBehavior AccelerateScrolling { get; set; }

        /// <summary>Whether multi-line rows grow to their text (kept).</summary>
        public bool AutoAdjustMultiLineHeight { get; set; }

        /// <summary>The context menu, shown over the rows.</summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                base.ContextMenuStrip = value;
                tree_.ContextMenuStrip = value;
            }
        }

        /// <summary>
        /// The node at the point (client coordinates of this control), or null.
        /// </summary>
        public TreeNodeAdv GetNodeAtPoint(Point point)
        {
            return tree_.PointToNode(tree_.PointToClient(PointToScreen(point))) as TreeNodeAdv;
        }

        /// <summary>
        /// Part of ISupportInitialize; nothing to defer.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Part of ISupportInitialize; nothing to defer.
        /// </summary>
        public void EndInit()
        {
        }

        private bool OnSelecting_(SelectedNodesCollection nodes, Keys key)
        {
            activeNode_ = (TreeNodeAdv)nodes[nodes.Count - 1];
            TreeViewAdvCancelableSelectionEventArgs args = new TreeViewAdvCancelableSelectionEventArgs(nodes,
                key == Keys.Up ? TreeViewAdvAction.KeyUp : key == Keys.Down ? TreeViewAdvAction.KeyDown : TreeViewAdvAction.Unknown);
            if (BeforeSelect != null)
            {
                BeforeSelect(this, args);
            }

            return args.Cancel;
        }

        private bool OnExpanding_(TreeNodeAdv node, bool expand)
        {
            TreeViewAdvCancelableNodeEventArgs args = new TreeViewAdvCancelableNodeEventArgs(node);
            EventHandler<TreeViewAdvCancelableNodeEventArgs> handler = expand ? BeforeExpand : BeforeCollapse;
            if (handler != null)
            {
                handler(this, args);
            }

            return args.Cancel;
        }

        /// <summary>
        /// Draws a row: each column's fill (or the selection colour) and text.
        /// </summary>
        private void DrawRow_(DrawTreeNodeEventArgs e)
        {
            TreeNodeAdv node = e.Node as TreeNodeAdv;
            if (node == null || e.Bounds.IsEmpty || columns_.Count == 0)
            {
                e.DrawDefault = true;
                return;
            }

            bool selected = tree_.SelectedNodes.Contains(node) || (e.State & TreeNodeStates.Selected) != 0;
            Color fore = selected ? SystemColors.HighlightText : node.Enabled ? tree_.ForeColor : SystemColors.GrayText;
            int left = 0;
            for (int i = 0; i < columns_.Count; i++)
            {
                TreeColumnAdv column = columns_[i];
                Rectangle cell = i == 0
                    ? Rectangle.FromLTRB(e.Bounds.X, e.Bounds.Y, Math.Max(e.Bounds.X, column.Width), e.Bounds.Bottom)
                    : new Rectangle(left, e.Bounds.Y, column.Width, e.Bounds.Height);
                if (selected)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, cell);
                }
                else if (column.AreaBackground != null)
                {
                    column.AreaBackground.Fill(e.Graphics, cell);
                }

                string text = i == 0 ? node.Text : i - 1 < node.SubItems.Count ? node.SubItems[i - 1].Text : string.Empty;
                TextRenderer.DrawText(e.Graphics, text, node.NodeFont ?? tree_.Font, cell, fore,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                left += column.Width;
            }
        }

        private void Header_Paint_(object sender, PaintEventArgs e)
        {
            if (columnsHeaderBackground_ != null)
            {
                columnsHeaderBackground_.Fill(e.Graphics, header_.ClientRectangle);
            }

            int left = 0;
            foreach (TreeColumnAdv column in columns_)
            {
                Rectangle cell = new Rectangle(left, 0, column.Width, header_.Height);
                TextRenderer.DrawText(e.Graphics, column.Text, column.Font ?? Font, cell,
                    column.TextColor.IsEmpty ? ForeColor : column.TextColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                e.Graphics.DrawLine(SystemPens.ControlDark, cell.Right - 1, 2, cell.Right - 1, cell.Bottom - 3);
                left += column.Width;
            }
        }

        private void Tree_ShowContextMenu_(object sender, ShowContextMenuEventArgs e)
        {
            if (ShowContextMenu != null)
            {
                ShowContextMenu(this, e);
            }
        }

        private void Tree_MouseDoubleClick_(object sender, MouseEventArgs e)
        {
            Point point = PointToClient(tree_.PointToScreen(e.Location));
            OnMouseDoubleClick(new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
        }

        /// <summary>
        /// The tree shown under the header: owner-drawn rows, events passed to the owner.
        /// </summary>
        private class ColumnTree_ : Tools.TreeViewAdv
        {
            private readonly MultiColumnTreeView owner_;

            public ColumnTree_(MultiColumnTreeView owner)
            {
                owner_ = owner;
                DrawMode = TreeViewDrawMode.OwnerDrawText;
            }

            internal override Tools.TreeNodeAdv CreateRoot()
            {
                return new TreeNodeAdv();
            }

            internal override bool OnSelecting(SelectedNodesCollection nodes, Keys key)
            {
                return owner_.OnSelecting_(nodes, key);
            }

            internal override bool OnExpanding(Tools.TreeNodeAdv node, bool expand)
            {
                return owner_.OnExpanding_((TreeNodeAdv)node, expand);
            }

            internal override void PaintNode_(Tools.TreeNodeAdv node)
            {
                Invalidate();
            }

            protected override void OnDrawNode(DrawTreeNodeEventArgs e)
            {
                base.OnDrawNode(e);
                owner_.DrawRow_(e);
            }
        }
    }
}
