// Stand-in for Syncfusion.Tools.Windows (Syncfusion Essential Studio for Windows Forms): TreeViewAdv.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// How many nodes a TreeViewAdv lets the user select.
    /// </summary>
    public enum TreeSelectionMode
    {
        /// <summary>One node.</summary>
        Single,
        /// <summary>Several nodes with the same parent (Ctrl+click).</summary>
        MultiSelectSameLevel,
        /// <summary>Several nodes anywhere (Ctrl+click).</summary>
        MultiSelectAll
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
    /// Handles BeforeCollapse.
    /// </summary>
    public delegate void TreeViewAdvCancelableNodeEventHandler(object sender, TreeViewAdvCancelableNodeEventArgs e);

    /// <summary>
    /// Display options of the nodes of a tree (kept; the tree's own properties apply).
    /// </summary>
    public class TreeNodeAdvStyleInfo
    {
        /// <summary>How node texts compare.</summary>
        public CompareOptions CompareOptions { get; set; }

        /// <summary>Whether an option child is kept.</summary>
        public bool EnsureDefaultOptionedChild { get; set; }

        /// <summary>Whether check boxes follow their children.</summary>
        public bool InteractiveCheckBox { get; set; }

        /// <summary>Whether nodes show a check box.</summary>
        public bool ShowCheckBox { get; set; }

        /// <summary>Whether nodes show the plus/minus button.</summary>
        public bool ShowPlusMinus { get; set; }
    }

    /// <summary>
    /// A named node style.
    /// </summary>
    public class StyleNamePair
    {
        /// <summary>
        /// Names the style.
        /// </summary>
        public StyleNamePair(string name, TreeNodeAdvStyleInfo style)
        {
            Name = name;
            Style = style;
        }

        /// <summary>The style's name.</summary>
        public string Name { get; private set; }

        /// <summary>The style.</summary>
        public TreeNodeAdvStyleInfo Style { get; private set; }
    }

    /// <summary>
    /// The help-text and tool-tip boxes of a tree: their display settings.
    /// </summary>
    public class TreeViewAdvTipControl : Label
    {
        /// <summary>The box's fill.</summary>
        public BrushInfo BackgroundColor { get; set; }

        /// <summary>Three-dimensional border style.</summary>
        public Border3DStyle Border3DStyle { get; set; }

        /// <summary>Single-line border style.</summary>
        public ButtonBorderStyle BorderSingle { get; set; }

        /// <summary>Whether key presses are ignored.</summary>
        public bool IgnoreKeys { get; set; }

        /// <summary>Whether the box uses the tree's cursor.</summary>
        public bool InheritHostCursor { get; set; }

        /// <summary>Largest width of the box (0: none).</summary>
        public int RestrictWidth { get; set; }
    }

    /// <summary>
    /// A Windows Forms tree view whose nodes are TreeNodeAdv: an invisible Root holding the
    /// top-level nodes, three-state check boxes that can follow the children
    /// (InteractiveCheckBoxes), several selected nodes (Ctrl+click), disabled nodes, and a
    /// ShowContextMenu event before the context menu opens.
    /// </summary>
    public class TreeViewAdv : TreeView, ISupportInitialize
    {
        private const int WM_CONTEXTMENU = 0x007B;
        private readonly TreeNodeAdv root_;
        private readonly SelectedNodesCollection selectedNodes_;
        private readonly List<StyleNamePair> baseStylePairs_ = new List<StyleNamePair>();
        private readonly Dictionary<Image, int> leftImages_ = new Dictionary<Image, int>();
        private bool showCheckBoxes_;
        private bool propagating_;
        private Keys lastKey_;
        private TreeNodeAdv keptSelection_;

        /// <summary>
        /// Creates an empty tree.
        /// </summary>
        public TreeViewAdv()
        {
            root_ = CreateRoot();
            root_.RootOf = this;
            selectedNodes_ = new SelectedNodesCollection(this);
            HelpTextControl = new TreeViewAdvTipControl();
            ToolTipControl = new TreeViewAdvTipControl();
            HideSelection = false;
        }

        /// <summary>
        /// Raised after the selected node changed.
        /// </summary>
        public new event EventHandler AfterSelect;

        /// <summary>
        /// Raised before a node collapses.
        /// </summary>
        public new event TreeViewAdvCancelableNodeEventHandler BeforeCollapse;

        /// <summary>
        /// Raised before the context menu opens, with the screen point; Cancel keeps it closed.
        /// </summary>
        public event ShowContextMenuEventHandler ShowContextMenu;

        /// <summary>The invisible node whose children are the top-level nodes.</summary>
        public TreeNodeAdv Root
        {
            get { return root_; }
        }

        /// <summary>The top-level nodes.</summary>
        public new TreeNodeAdvCollection Nodes
        {
            get { return root_.Nodes; }
        }

        /// <summary>The node with the focus; setting it selects that node alone. It stays once the
        /// tree's window is gone (a closed dialog's), as the library's tree keeps it.</summary>
        public new TreeNodeAdv SelectedNode
        {
            get { return IsHandleCreated || keptSelection_ == null ? base.SelectedNode as TreeNodeAdv : keptSelection_; }
            set { keptSelection_ = null; base.SelectedNode = value; }
        }

        /// <summary>Keeps the selected node, which Mono's tree view forgets with its window.</summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            keptSelection_ = base.SelectedNode as TreeNodeAdv;
            base.OnHandleDestroyed(e);
        }

        /// <summary>Every selected node.</summary>
        public SelectedNodesCollection SelectedNodes
        {
            get { return selectedNodes_; }
        }

        /// <summary>The fully checked nodes, in tree order.</summary>
        public ArrayList CheckedNodes
        {
            get
            {
                ArrayList list = new ArrayList();
                AddChecked_(root_, list);
                return list;
            }
        }

        /// <summary>How many nodes can be selected.</summary>
        public TreeSelectionMode SelectionMode { get; set; }

        /// <summary>Whether nodes show check boxes.</summary>
        public bool ShowCheckBoxes
        {
            get
            {
                return showCheckBoxes_;
            }
            set
            {
                showCheckBoxes_ = value;
                StateImageList = value ? CheckImages_() : null;
            }
        }

        /// <summary>
        /// Whether check boxes follow each other: checking a node checks its subtree, and a
        /// parent shows checked, unchecked or partly checked from its children.
        /// </summary>
        public bool InteractiveCheckBoxes { get; set; }

        /// <summary>The images shown left of the node texts.</summary>
        public ImageList LeftImageList
        {
            get { return ImageList; }
            set { ImageList = value; }
        }

        /// <summary>Named node styles (kept).</summary>
        public List<StyleNamePair> BaseStylePairs
        {
            get { return baseStylePairs_; }
        }

        /// <summary>The help-text box.</summary>
        public TreeViewAdvTipControl HelpTextControl { get; private set; }

        /// <summary>The tool-tip box.</summary>
        public TreeViewAdvTipControl ToolTipControl { get; private set; }

        /// <summary>Three-dimensional border style (kept).</summary>
        public Border3DStyle Border3DStyle { get; set; }

        /// <summary>Border colour (kept).</summary>
        public Color BorderColor { get; set; }

        /// <summary>Whether the view follows a dragged horizontal scroll thumb (kept).</summary>
        public bool HorizontalThumbTrack { get; set; }

        /// <summary>Whether the view follows a dragged vertical scroll thumb (kept).</summary>
        public bool VerticalThumbTrack { get; set; }

        /// <summary>Whether the selection stays drawn with dots (kept).</summary>
        public bool KeepDottedSelection { get; set; }

        /// <summary>Whether a drag keeps its capture point (kept).</summary>
        public bool KeepDragCapturePoint { get; set; }

        /// <summary>Whether children are loaded when a node expands (kept; children are given by the host).</summary>
        public bool LoadOnDemand { get; set; }

        /// <summary>Whether the plus/minus box is sized to the font (kept).</summary>
        public bool SmartSizeBox { get; set; }

        /// <summary>Whether a cue shows where a dragged node would drop (kept).</summary>
        public bool ShowDragNodeCue { get; set; }

        /// <summary>Vertical scroll position (kept).</summary>
        public int VScrollPos { get; set; }

        /// <summary>
        /// The node at the point (client coordinates), or null.
        /// </summary>
        public TreeNodeAdv PointToNode(Point point)
        {
            return GetNodeAt(point) as TreeNodeAdv;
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

        internal TreeNodeCollection ShownNodes_
        {
            get { return base.Nodes; }
        }

        /// <summary>
        /// Creates the invisible root node.
        /// </summary>
        internal virtual TreeNodeAdv CreateRoot()
        {
            return new TreeNodeAdv();
        }

        /// <summary>
        /// Called before the selection changes to the given nodes; returns true to cancel.
        /// </summary>
        internal virtual bool OnSelecting(SelectedNodesCollection nodes, Keys key)
        {
            return false;
        }

        /// <summary>
        /// Called before the node expands or collapses; returns true to cancel.
        /// </summary>
        internal virtual bool OnExpanding(TreeNodeAdv node, bool expand)
        {
            TreeViewAdvCancelableNodeEventArgs args = new TreeViewAdvCancelableNodeEventArgs(node);
            if (!expand && BeforeCollapse != null)
            {
                BeforeCollapse(this, args);
            }

            return args.Cancel;
        }

        /// <summary>
        /// Works out the new selection (Ctrl+click adds to it) and applies it unless cancelled.
        /// </summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            TreeNodeAdv node = e.Node as TreeNodeAdv;
            if (e.Cancel || node == null)
            {
                return;
            }

            SelectedNodesCollection nodes = new SelectedNodesCollection();
            if (SelectionMode != TreeSelectionMode.Single && e.Action == TreeViewAction.ByMouse &&
                (ModifierKeys & Keys.Control) != 0)
            {
                foreach (TreeNodeAdv selected in selectedNodes_)
                {
                    if (SelectionMode == TreeSelectionMode.MultiSelectAll || selected.Parent == node.Parent)
                    {
                        nodes.Add(selected);
                    }
                }
            }

            nodes.Remove(node);
            nodes.Add(node);
            if (OnSelecting(nodes, e.Action == TreeViewAction.ByKeyboard ? lastKey_ : Keys.None))
            {
                e.Cancel = true;
                return;
            }

            selectedNodes_.Clear();
            foreach (TreeNodeAdv selected in nodes)
            {
                selectedNodes_.Add(selected);
            }
        }

        /// <summary>
        /// Repaints the selection (the focused node is drawn by the tree view itself) and raises
        /// AfterSelect.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            foreach (TreeNodeAdv selected in selectedNodes_)
            {
                PaintNode_(selected);
            }

            if (AfterSelect != null)
            {
                AfterSelect(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Lets the host cancel an expansion.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (!e.Cancel && e.Node is TreeNodeAdv && OnExpanding((TreeNodeAdv)e.Node, true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Lets the host cancel a collapse.
        /// </summary>
        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            if (!e.Cancel && e.Node is TreeNodeAdv && OnExpanding((TreeNodeAdv)e.Node, false))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A click on a node's check box toggles it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeViewHitTestInfo hit = HitTest(e.Location);
            if (showCheckBoxes_ && e.Button == MouseButtons.Left && hit.Location == TreeViewHitTestLocations.StateImage)
            {
                Toggle_(hit.Node as TreeNodeAdv);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Remembers the key for the selection events; Space toggles the selected node's check box.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            lastKey_ = e.KeyCode;
            if (showCheckBoxes_ && e.KeyCode == Keys.Space)
            {
                Toggle_(SelectedNode);
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises ShowContextMenu before the context menu opens.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CONTEXTMENU && ShowContextMenu != null)
            {
                int position = (int)(long)m.LParam;
                Point point = position == -1
                    ? PointToScreen(SelectedNode != null ? SelectedNode.Bounds.Location : Point.Empty)
                    : new Point((short)(position & 0xFFFF), (short)((position >> 16) & 0xFFFF));
                ShowContextMenuEventArgs args = new ShowContextMenuEventArgs(point);
                ShowContextMenu(this, args);
                if (args.Cancel)
                {
                    return;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Shows the node selected or not, and greyed when disabled.
        /// </summary>
        internal virtual void PaintNode_(TreeNodeAdv node)
        {
            bool selected = selectedNodes_.Contains(node) && node != base.SelectedNode;
            node.BackColor = selected ? SystemColors.Highlight : Color.Empty;
            node.ForeColor = selected ? SystemColors.HighlightText : node.Enabled ? Color.Empty : SystemColors.GrayText;
        }

        internal void ShowLeftImage_(TreeNodeAdv node)
        {
            if (node.LeftImage == null)
            {
                return;
            }

            int index;
            if (!leftImages_.TryGetValue(node.LeftImage, out index))
            {
                if (ImageList == null)
                {
                    ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
                }

                ImageList.Images.Add(node.LeftImage);
                index = ImageList.Images.Count - 1;
                leftImages_[node.LeftImage] = index;
            }

            node.ImageIndex = node.SelectedImageIndex = index;
        }

        internal void OnNodeAdded_(TreeNodeAdv node)
        {
            ShowLeftImage_(node);
            PaintNode_(node);
            foreach (TreeNodeAdv child in node.Nodes)
            {
                OnNodeAdded_(child);
            }
        }

        internal void OnNodeRemoved_(TreeNodeAdv node)
        {
            selectedNodes_.Remove(node);
            foreach (TreeNodeAdv child in node.Nodes)
            {
                OnNodeRemoved_(child);
            }
        }

        /// <summary>
        /// With interactive check boxes, a checked or unchecked node passes its state to its
        /// subtree and its ancestors show the state of their children.
        /// </summary>
        internal void OnNodeCheckStateChanged_(TreeNodeAdv node)
        {
            if (!InteractiveCheckBoxes || propagating_)
            {
                return;
            }

            propagating_ = true;
            try
            {
                if (node.CheckState != CheckState.Indeterminate)
                {
                    SetSubtree_(node, node.CheckState);
                }

                for (TreeNodeAdv parent = node.Parent; parent != null && parent != root_; parent = parent.Parent)
                {
                    bool all = true;
                    bool none = true;
                    foreach (TreeNodeAdv child in parent.Nodes)
                    {
                        all &= child.CheckState == CheckState.Checked;
                        none &= child.CheckState == CheckState.Unchecked;
                    }

                    parent.CheckState = all ? CheckState.Checked : none ? CheckState.Unchecked : CheckState.Indeterminate;
                }
            }
            finally
            {
                propagating_ = false;
            }
        }

        private static void SetSubtree_(TreeNodeAdv node, CheckState state)
        {
            foreach (TreeNodeAdv child in node.Nodes)
            {
                child.CheckState = state;
                SetSubtree_(child, state);
            }
        }

        private static void AddChecked_(TreeNodeAdv node, ArrayList list)
        {
            foreach (TreeNodeAdv child in node.Nodes)
            {
                if (child.CheckState == CheckState.Checked)
                {
                    list.Add(child);
                }

                AddChecked_(child, list);
            }
        }

        private static void Toggle_(TreeNodeAdv node)
        {
            if (node != null && node.Enabled && node.EnabledButtons)
            {
                node.Checked = !node.Checked;
            }
        }

        private ImageList CheckImages_()
        {
            ImageList images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            foreach (CheckBoxState state in new[] { CheckBoxState.UncheckedNormal, CheckBoxState.CheckedNormal, CheckBoxState.MixedNormal })
            {
                Bitmap image = new Bitmap(16, 16);
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    CheckBoxRenderer.DrawCheckBox(graphics, new Point(1, 1), state);
                }

                images.Images.Add(image);
            }

            return images;
        }
    }
}
