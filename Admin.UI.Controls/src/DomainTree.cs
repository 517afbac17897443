/*
 * Shows the directory objects held by a DomainTreeLogic as a Syncfusion TreeViewAdv and reports
 * what the user selected or checked, as DirectoryObjects or as their Id keys. Init and RefreshTree
 * go through LoadTree_, which saves the current DomainTreeState, clears the tree and calls
 * PopulateTree_. PopulateTree_ builds a sorted in-memory DirectoryObjectTreeNode hierarchy from
 * the flat Organization array using distinguished-name depths, copies it into visual nodes, and
 * then disables the logic's parent containers. Check changes move up through
 * node_CheckStateChanged, which marks ancestors indeterminate, and down through
 * PropagateToAllChildren_. Init reads logic_ without a null check, so DomainLogic must be assigned
 * before it is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.Text;
using System;


using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Resources;

using Caltavex.Common.Domain;
using Caltavex.UI.Common.Utils;

using Caltavex.Utils.Exceptions;

using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;

using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;


namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// A domain tree control
	/// </summary>
	public class DomainTree : UserControl
	{
		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString by Localize and by the search
		/// dialog's browse handler.
		/// </summary>
		private static class Strings
		{
			public const string DomainTree_OrganizationName = "DomainTree_OrganizationName";
			public const string DomainTree_NotInDomain = "DomainTree_NotInDomain";
			public const string DomainTree_VisualNodesSelected = "DomainTree_VisualNodesSelected";
			public const string DomainTree_VisualNodesSelectedTitle = "DomainTree_VisualNodesSelectedTitle";
		}

		/// <summary>
		/// Orders sibling nodes: domain-level objects sort after all others, then OU-level objects
		/// after the remaining ones, then by Type descending, then by Name. For example, an
		/// OU-level node compared with a domain-level node returns -1, so the OU comes first.
		/// </summary>
		private class DirectoryObjectNodeComparer : IComparer<DirectoryObjectTreeNode>
		{
			public int Compare(DirectoryObjectTreeNode x, DirectoryObjectTreeNode y)
			{
				var firstDirObject = x.DirectoryObject as DirectoryObject;
				var secondDirObject = y.DirectoryObject as DirectoryObject;

				if (firstDirObject == null ||
				    secondDirObject == null)
				{
					// Raised when either node carries no DirectoryObject, including a null one, so
					// the in-memory tree may hold only nodes built from DirectoryObjects.
					throw new ArgumentException("One of the parameters is not of type  DirectoryObject");
				}

				if (firstDirObject.LevelType == LevelType.Domain &&
				    secondDirObject.LevelType != LevelType.Domain)
				{
					return 1;
				}
				if (secondDirObject.LevelType == LevelType.Domain &&
				    firstDirObject.LevelType != LevelType.Domain)
				{
					return -1;
				}

				if (firstDirObject.LevelType == LevelType.OrganizationUnit &&
				    secondDirObject.LevelType != LevelType.OrganizationUnit)
				{
					return 1;
				}
				if (secondDirObject.LevelType == LevelType.OrganizationUnit &&
				    firstDirObject.LevelType != LevelType.OrganizationUnit)
				{
					return -1;
				}

				// The operands are reversed, so objects with a higher Type value come first.
				int typeCompareRes = secondDirObject.Type.CompareTo(firstDirObject.Type);
				if (typeCompareRes != 0)
				{
					return typeCompareRes;
				}

				// string.CompareTo is culture-sensitive, so names are ordered by the current
				// culture.
				return firstDirObject.Name.CompareTo(secondDirObject.Name);
			}
		}

		#region Constants

		/// <summary>
		/// Properties category constant
		/// </summary>
		private const string PROPERTIES_CATEGORY = "DomainTree";

		/// <summary>
		/// The organization node text constant
		/// </summary>
		private const string ORGANIZATION_NODE_TEXT = "My Company";

		/// <summary>
		/// Not in domain text constant
		/// </summary>
		private const string NOT_IN_DOMAIN = "Not In Domain";

		/// <summary>
		/// Defines after how many iteminsertions to call a refresh
		/// </summary>
		public const int REFRESH_ELEMENT_NUM = 20;

		#endregion
		/// <summary>
		/// Delegate type definition, for performing actions on nodes
		/// </summary>
		private delegate void NodeActionDelegate(TreeNodeAdv node);

		#region Members

		/// <summary>
		/// Running total shared by the recursive CountRecurcive_ calls; Count resets it before each
		/// walk.
		/// </summary>
		private int nodesCount_;
		/// <summary>
		/// The logic's DataRevision as of the last load, compared by RefreshNeeded.
		/// </summary>
		private int dataRevision_;
		/// <summary>
		/// Supplies Organization, ParentContainers and DataRevision. It stays null until
		/// DomainLogic is set, or until RefreshTree or the design-time Load handler creates one.
		/// </summary>
		private DomainTreeLogic logic_;
		/// <summary>
		/// When set, population keeps only virtual OUs and OU-level objects and fully expands each
		/// branch.
		/// </summary>
		private bool onlyNotInDomain_;
		/// <summary>
		/// Passed to the DomainTreeLogic constructor only when the control creates its own logic.
		/// </summary>
		private bool shouldFilter_ = true;
		private object searchObj_ = new object();
		/// <summary>
		/// The dialog most recently returned by GetSearchDialog; the browse handler writes the
		/// chosen OUs into it.
		/// </summary>
		private SearchDialog searchDlg_;
		/// <summary>
		/// Set by Localize and passed to the search and browser dialogs; stays null if Localize is
		/// never called.
		/// </summary>
		private ResourceManager resourceManager_;
		/// <summary>
		/// Display text that replaces an object whose Name equals ORGANIZATION_NODE_TEXT.
		/// </summary>
		private string organizationName_ = ORGANIZATION_NODE_TEXT;
		/// <summary>
		/// Bit mask ANDed with each object's Type in IsFiltered_.
		/// </summary>
		private DirectoryObject.ObjectType filter_ = DirectoryObject.ObjectType.ALL_TYPES;
		private string notInDomain_ = NOT_IN_DOMAIN;
		private TreeViewAdv tree_;
		private ImageList nodesImageList1_;
		private BorderLayout mainBorderLayout_;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Flat pre-order snapshot of every node, filled on the worker by AsyncGetAllNodes_DoWork_
		/// and read by the CheckedPaths setter.
		/// </summary>
		private SelectedNodesCollection allNodes_;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a key is released
		/// </summary>
		public event KeyEventHandler KeyUp;

		/// <summary>
		/// Occurs when 'ContextMenu' is needed
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Browsable(true)]
		[Description("Occurs when 'ContextMenu' is needed")]
		public event ContextMenuHandler ShowContextMenu;

		/// <summary>
		/// Occurs after new node was selected
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Browsable(true)]
		[Description("Occurs after new node was selected")]
		public event EventHandler AfterSelect;

		/// <summary>
		/// Raised when an operation is aborted
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Description("Occurs when an SOperationAbortedException is caught")]
		[Browsable(true)]
		public event OperationAbortedEventHandler OperationAborted;

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets 'ShowParentChildRelationships'
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowParentChildRelationships
		{
			// AddNode_ reads this when it creates a node to decide whether to wire
			// node_CheckStateChanged, so a change here does not affect nodes that already exist.
			get
			{
				return tree_.InteractiveCheckBoxes;
			}
			set
			{
				tree_.InteractiveCheckBoxes = value;
			}
		}


		/// <summary>
		/// Sets the collection of nodes that should be disabled
		/// </summary>
		public List<uint> DisabledNodes
		{
			set
			{
				// Walks the whole tree from the root; nodes whose Id is not in the list are left
				// as they are, not re-enabled.
				DisableNodes_(tree_.Root, value);
			}
		}

		/// <summary>
		/// A matching node is expanded before it is disabled, and its children are still visited.
		/// Disabled nodes are left out of SelectedNodes, SelectedPaths and FullyCheckedPaths but
		/// appear in SelectedVisualNodes.
		/// </summary>
		private void DisableNodes_(TreeNodeAdv currNode, List<uint> disabledNodes)
		{
			DirectoryObject dirObject = currNode.Tag as DirectoryObject;
			if (dirObject != null)
			{
				if (disabledNodes.Contains(dirObject.Id))
				{
					currNode.Expand();
					currNode.Enabled = false;
				}
			}
			
			foreach (TreeNodeAdv node in currNode.Nodes)
			{
				DisableNodes_(node, disabledNodes);
			}
		}

		/// <summary>
		/// Gets the nodes count
		/// </summary>
		public int Count
		{
			get
			{
				// The root itself is counted, so an empty tree gives 1; a root with two children,
				// one of which has a child, gives 4.
				nodesCount_ = 0;
				return CountRecurcive_(tree_.Root);
			}
		}

		/// <summary>
		/// Returns the shared counter, so only the outermost call's result is the full total.
		/// </summary>
		private int CountRecurcive_(TreeNodeAdv currNode)
		{
			nodesCount_++;

			foreach (TreeNodeAdv node in currNode.Nodes)
			{
				CountRecurcive_(node);
			}

			return nodesCount_;
		}


		/// <summary>
		/// Gets indication if all nodes are checked
		/// </summary>
		[Browsable(false)]
		public bool AllChecked
		{
			get
			{
				// Only top-level nodes are tested, and a tree with no nodes reports true.
				foreach (TreeNodeAdv node in tree_.Root.Nodes)
				{
					if (!node.Checked)
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Gets the selected nodes
		/// </summary>
		[Browsable(false)]
		public DirectoryObject SelectedNode
		{
			get
			{
				// Returns null when nothing is selected or when the selected node carries no
				// DirectoryObject.
				if (tree_.SelectedNode == null)
				{
					return null;
				}

				return tree_.SelectedNode.Tag as DirectoryObject;
			}
		}


		/// <summary>
		/// Gets a list of the selected nodes
		/// </summary>
		[Browsable(false)]
		public List<DirectoryObject> SelectedNodes
		{
			get
			{
				List<DirectoryObject> selected = new List<DirectoryObject>();

				// Only the selected nodes themselves are returned, not their descendants; untagged
				// and disabled nodes are skipped.
				foreach (TreeNodeAdv node in tree_.SelectedNodes)
				{
					if (node.Tag != null && node.Enabled)
					{
						selected.Add(node.Tag as DirectoryObject);
					}
				}

				return selected;
			}
		}

        /// <summary>
        /// Gets a list of the selected nodes text
        /// </summary>
        [Browsable(false)]
        public List<string> SelectedVisualNodes
        {
            get
            {
                List<string> selected = new List<string>();

                // Returns the text of exactly the selected nodes that SelectedNodes skips: those
                // without a tag or those that are disabled.
                foreach (TreeNodeAdv node in tree_.SelectedNodes)
                {
                    if (node.Tag == null || !node.Enabled)
                    {
                        selected.Add(node.Text);
                    }
                }

                return selected;
            }
        }

		/// <summary>
		/// Gets a list of the selected nodes
		/// </summary>
		[Browsable(false)]
		public List<uint> SelectedPaths
		{
			get
			{
				List<uint> selected = new List<uint>();
				// Each selected node contributes its own Id and the Ids of all enabled, tagged
				// nodes below it.
				foreach (TreeNodeAdv node in tree_.SelectedNodes)
				{
					AddNodePKeys_(node, selected);
				}

				return selected;
			}
		}

		/// <summary>
		/// Gets a list of the recrusivly selected nodes
		/// </summary>
		[Browsable(false)]
		public List<DirectoryObject> RecursiveSelectedNodes
		{
			get
			{
				List<DirectoryObject> selected = new List<DirectoryObject>();

				foreach (TreeNodeAdv node in tree_.SelectedNodes)
				{
					// Only the starting node must be tagged and enabled; RecursiveChildNodes_ then
					// adds every tagged descendant, whether enabled or not.
					if (node.Tag != null && node.Enabled)
					{
						RecursiveChildNodes_(node, selected);
					}
				}

				return selected;
			}
		}

		private void RecursiveChildNodes_(TreeNodeAdv fatherNode, List<DirectoryObject> childNodes)
		{
			if(fatherNode.Tag != null)
			{
				// The direct cast throws InvalidCastException if a tag is not a DirectoryObject.
				childNodes.Add((DirectoryObject)fatherNode.Tag);
			}
			
			foreach (TreeNodeAdv node in fatherNode.Nodes)
			{
				RecursiveChildNodes_(node, childNodes);
			}
		}

		/// <summary>
		/// Builds a pre-order list: each node comes before its subtree. Each level copies its
		/// children's collections, so an entry is copied once per ancestor.
		/// </summary>
		private SelectedNodesCollection GetAllNodes_(TreeNodeAdv currNode)
		{
			SelectedNodesCollection allNodes = new SelectedNodesCollection();
			allNodes.Add(currNode);

			foreach (TreeNodeAdv node in currNode.Nodes)
			{
				SelectedNodesCollection tempSelectedNodesCollection = GetAllNodes_(node);
				foreach (TreeNodeAdv childNode in tempSelectedNodesCollection)
				{
					allNodes.Add(childNode);
				}
			}

			return allNodes;
		}

		private void PropagateToAllChildren_(TreeNodeAdv currNode)
		{
			// The handler is detached while Checked is set, so that the child's change does not
			// re-enter node_CheckStateChanged and walk the tree again. It is reattached after the
			// subtree has been handled.
			foreach (TreeNodeAdv node in currNode.Nodes)
			{
				node.CheckStateChanged -= new EventHandler(node_CheckStateChanged);
				node.IntermediateCheckBoxBackGround = (Brush)SystemBrushes.Control.Clone();
				node.Checked = currNode.Checked;
				// Children of a checked node lose their expand buttons, and unchecking the parent
				// brings them back.
				node.EnabledButtons = !currNode.Checked;
				PropagateToAllChildren_(node);
				node.CheckStateChanged += new EventHandler(node_CheckStateChanged);
			}
		}


		/// <summary>
		/// Gets or sets the checked paths
		/// </summary>
		[Browsable(false)]
		public uint[] CheckedPaths
		{
			get
			{
				var checkedKeys = new List<uint>(tree_.CheckedNodes.Count);
				DirectoryObject currentDirObject;
				foreach (TreeNodeAdv node in tree_.CheckedNodes)
				{
					if (node.Tag != null)
					{
						currentDirObject = node.Tag as DirectoryObject;
						checkedKeys.Add(currentDirObject.Id);
					}
				}
				return checkedKeys.ToArray();
			}
			set
			{
				// A null or empty array returns early and leaves every existing check mark
				// unchanged; only the counter is reset.
				if (value == null || value.Length == 0)
				{
					nodesCount_ = 0;
					return;
				}

				List<uint> pKeys = new List<uint>(value.Length);
				pKeys.AddRange(value);

				// The node snapshot is taken on an AsyncWorker while this thread polls every 200
				// ms. Application.DoEvents lets paint and input messages run during the wait, so
				// UI handlers can run inside this setter.
				AsyncWorker asyncWorker = new AsyncWorker(this);

				asyncWorker.DoWork += new DoWorkEventHandler(AsyncGetAllNodes_DoWork_);
				asyncWorker.RunWorkerAsync(tree_.Root);

				while (asyncWorker.IsBusy)
				{
					System.Threading.Thread.Sleep(200);
					Application.DoEvents();
				}


				DirectoryObject currentDirObject = null;

				// Every tagged node is set to checked or unchecked by list membership. Each
				// assignment may fire node_CheckStateChanged, which adjusts ancestors and
				// descendants, but nodes later in pre-order then receive their own value.
				foreach (TreeNodeAdv node in allNodes_)
				{
					if (node.Tag != null)
					{
						currentDirObject = node.Tag as DirectoryObject;

						if (pKeys.Contains(currentDirObject.Id))
						{
							node.Checked = true;
						}
						else
						{
							node.Checked = false;
						}
					}
				}
			}
		}

		private void AsyncGetAllNodes_DoWork_(object sender, DoWorkEventArgs e)
		{
			// The result is stored in allNodes_ rather than e.Result, and the setter reads it
			// after IsBusy turns false.
			allNodes_ = GetAllNodes_((TreeNodeAdv)e.Argument);	
		}

		/// <summary>
		/// Depth-first: collects the Ids of indeterminate tagged nodes, plus its descendants'
		/// results, and skips any Id in fullyChecked. For root→A(indeterminate)→B(checked, enabled)
		/// with fullyChecked [B], it returns [A].
		/// </summary>
		private uint[] GetAllCheckedPaths_(TreeNodeAdv root, List<uint> fullyChecked)
		{
			uint[] childPaths = null;
			var checkedKeys = new List<uint>(tree_.CheckedNodes.Count);
			DirectoryObject currentDirObject;
			foreach (TreeNodeAdv node in root.Nodes)
			{
				currentDirObject = node.Tag as DirectoryObject;
				childPaths = GetAllCheckedPaths_(node, fullyChecked);
				if (node.CheckState == CheckState.Indeterminate && currentDirObject != null &&
					!fullyChecked.Contains(currentDirObject.Id))
				{
					checkedKeys.Add(currentDirObject.Id);
				}

				if (childPaths != null && childPaths.Length > 0)
				{
					foreach (uint childPath in childPaths)
					{
						if (!fullyChecked.Contains(childPath))
						{
							checkedKeys.Add(childPath);
						}	
					}
				}
			}

			return checkedKeys.ToArray();
		}

		/// <summary>
		/// Gets the fully checked paths
		/// </summary>
		public uint[] FullyCheckedPaths
		{
			get
			{
				var fullyCheckedKeys = new List<uint>(tree_.CheckedNodes.Count);
				DirectoryObject currentDirObject;
				// Only enabled nodes that carry a DirectoryObject count, so disabled parent
				// containers are never reported here.
				foreach (TreeNodeAdv node in tree_.CheckedNodes)
				{
					currentDirObject = node.Tag as DirectoryObject;
					if (node.Enabled && currentDirObject != null)
					{
						fullyCheckedKeys.Add(currentDirObject.Id);
					}
				}

				return fullyCheckedKeys.ToArray();
			}
		}

		/// <summary>
		/// Gets all the check paths.
		/// </summary>
		public uint[] AllCheckedPaths
		{
			get
			{
				// The result holds only Ids of indeterminate nodes that are not in
				// FullyCheckedPaths; the fully checked Ids are used as an exclusion list and are
				// not added.
				List<uint> fullyCheckedNodes = new List<uint>();
				fullyCheckedNodes.AddRange(FullyCheckedPaths);

				return GetAllCheckedPaths_(tree_.Root, fullyCheckedNodes);
			}
		}
		/// <summary>
		/// Gets or sets the domain logic
		/// </summary>
		public DomainTreeLogic DomainLogic
		{
			set
			{
				// Replaces the logic without reloading; call Init or RefreshTree afterwards to
				// show its data.
				logic_ = value;
			}
		}

		/// <summary>
		/// Gets or sets 'ShowCheckBox'
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Browsable(true)]
		[Description("Indicates if check box will be shown for each node")]
		public bool ShowCheckBox
		{
			get
			{
				return tree_.ShowCheckBoxes;
			}
			set
			{
				tree_.ShowCheckBoxes = value;
			}
		}

		/// <summary>
		/// Gets or sets 'LeftImageList'
		/// </summary>
		[Browsable(true)]
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Description("Indicates the imagelist that holds images to be drawn on the left of the node")]
		public ImageList NodesImageList
		{
			get
			{
				return tree_.LeftImageList;
			}
			set
			{
				tree_.LeftImageList = value;
			}
		}

		/// <summary>
		/// Gets or sets the organization name, shown in the top node
		/// </summary>
		[Browsable(true)]
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Description("Organization name")]
		public string OrganizationName
		{
			get
			{
				return organizationName_;
			}
			set
			{
				organizationName_ = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of nodes to be shown in the tree, defines the units to filter out
		/// In AD mode, it is enough to filter by schema object (OU, or container)
		/// No generic filter mechanism exists for NetBios
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Browsable(true)]
		[Description("The types of nodes to be shown in the tree.")]
		public DirectoryObject.ObjectType Filter
		{
			get
			{
				return filter_;
			}
			set
			{
				filter_ = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the tree should be organized by Not-In-Domain 
		/// Organization Units rules
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Browsable(true)]
		[Description("Should the tree include only the \"Not In Domain\" branch.")]		
		public bool ShowOnlyNotInDomain
		{
			get
			{
				return onlyNotInDomain_;
			}
			set
			{
				onlyNotInDomain_ = value;
			}
		}

		/// <summary>
		/// Gets or sets indication if multiple selction is allowed in the tree
		/// </summary>
		[Category(DomainTree.PROPERTIES_CATEGORY)]
		[Browsable(true)]
		[Description("Allow selection of multiple nodes.")]
		public bool AllowMultiSelection
		{
			get
			{
				// Any mode other than Single counts as multi-selection; the setter uses
				// MultiSelectSameLevel, which is also the designer default.
				return TreeSelectionMode.Single != tree_.SelectionMode;
			}
			set
			{
				tree_.SelectionMode =
					value ? TreeSelectionMode.MultiSelectSameLevel : TreeSelectionMode.Single;
			}
		}
		#endregion
		#region Operations

		/// <summary>
		/// Localizes the control
		/// </summary>
		/// <param name="resourceMgr">The resource manager to use</param>
		public void Localize(ResourceManager resourceMgr)
		{
			resourceManager_ = resourceMgr;

			// Overwrites any value given through OrganizationName. The new names apply only to
			// nodes created afterwards, because GetName_ runs during population.
			organizationName_ =
				LocalizationUtils.GetString(resourceManager_, Strings.DomainTree_OrganizationName);
			notInDomain_ =
				LocalizationUtils.GetString(resourceManager_, Strings.DomainTree_NotInDomain);
		}

		/// <summary>
		/// Localizes the control using this assembly's string resources
		/// </summary>
		public void Localize()
		{
			// The resource base name is the executing assembly's simple name followed by
			// ".Strings".
			Localize(LocalizationUtils.OpenResource(
				Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
		}

		/// <summary>
		/// Searches for a node with the specific path
		/// </summary>
		/// <param name="dnPk">Distinguished Name path</param>
		/// <returns>True if found otherwise false</returns>
		public bool CheckByPath(uint dnPk)
		{
			return ExecuteActionOnNode_(dnPk, delegate(TreeNodeAdv n)
			{
				// Setting Checked fires node_CheckStateChanged on nodes that have it wired, so
				// ancestors and descendants update too.
				n.Checked = true;
			});
		}

		/// <summary>
		/// Searches for a node with the specific path
		/// </summary>
		/// <param name="dnPk">Distinguished Name path</param>
		/// <returns>True if found otherwise false</returns>
		public bool SelectByPath(uint dnPk)
		{
			return ExecuteActionOnNode_(dnPk, delegate(TreeNodeAdv n)
			{
				tree_.SelectedNode = n;
			});
		}

		/// <summary>
		/// Searches for a node with the specific path
		/// </summary>
		/// <param name="dnPk">Distinguished Name path</param>
		/// <param name="newTitle">New node title</param>
		/// <returns>True if found otherwise false</returns>
		public bool RenameByPath(uint dnPk, string newTitle)
		{
			return ExecuteActionOnNode_(dnPk, delegate(TreeNodeAdv n)
			{
				n.Text = newTitle;
			});
		}

		/// <summary>
		/// Searches for a node with the specific path
		/// </summary>
		/// <param name="dnPk">Distinguished Name path</param>
		/// <returns>True if found otherwise false</returns>
		public bool DeleteByPath(uint dnPk)
		{
			return ExecuteActionOnNode_(dnPk, delegate(TreeNodeAdv n)
			{
				// Removes the node together with its whole subtree.
				n.Remove();
			});
		}

		/// <summary>
		/// Gets the tree's root
		/// </summary>
		public TreeNodeAdv Root
		{
			get
			{
				return tree_.Root;
			}
		}

		/// <summary>
		/// Performs a quick toggle checking of all nodes
		/// </summary>
		public void CheckAll()
		{
			this.CheckAll(true);
		}

		/// <summary>
		/// Performs a quick toggle checking of all nodes
		/// </summary>
		public void CheckAll(bool isChecked)
		{
			// Only top-level nodes are set directly; their descendants follow through
			// PropagateToAllChildren_ when the check handler is wired.
			foreach (TreeNodeAdv node in tree_.Root.Nodes)
			{
				node.Checked = isChecked;
			}
		}

		/// <summary>
		/// Returns indication if refresh is needed (the logic raises a newer data revision)
		/// </summary>
		/// <returns></returns>
		public bool RefreshNeeded()
		{
			// logic_ must be non-null here. A revision that differs in either direction counts as
			// needing a refresh.
			return !(dataRevision_ == logic_.DataRevision);
		}

		/// <summary>
		/// Gets the tree state
		/// </summary>
		/// <returns>Current tree state object</returns>
		public DomainTreeState GetState()
		{
			return DomainTreeState.FromTree(tree_);
		}

		/// <summary>
		/// Receives a state desciption and restores the tree to that state
		/// </summary>
		/// <param name="state">Tree state to restore to</param>
		public void ApplyState(DomainTreeState state)
		{
			state.Apply(tree_);
		}

		/// <summary>
		/// Initializes the control - Should be called after properties are set and after 
		/// logic is set
		/// </summary>
		public void Init()
		{
			this.Init(false);
		}

		/// <summary>
		/// Initializes the control - Should be called after properties are set and after 
		/// logic is set
		/// </summary>
		public void Init(bool checkAllNodes)
		{
			// Calls from a worker thread are re-run synchronously on the UI thread through Invoke.
			if (this.InvokeRequired)
			{
				this.Invoke(
					new GuiBooleanDelegate(this.Init),
					new object[] { checkAllNodes });
				return;
			}

			// Disabling triggers OnEnabledChanged, which greys the background until the finally
			// block enables the control again.
			this.Enabled = false;
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// wait for organization to be populated before logic initialization
				while (logic_.Organization == null)
				{
					// There is no timeout: the loop returns only once the logic publishes an
					// organization, and it pumps messages every 100 ms while waiting.
					System.Threading.Thread.Sleep(100);
					Application.DoEvents();
				}

				// The revision is captured before loading, so RefreshNeeded compares against the
				// data that was shown.
				dataRevision_ = logic_.DataRevision;

				LoadTree_(checkAllNodes);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				this.Enabled = true;
			}
		}

		/// <summary>
		/// Begins a synchronization attempt against the root
		/// </summary>
		/// <param name="callback">Delegate to use on complete</param>
		public void BeginSynchronization(OperationAbortedEventHandler callback)
		{
			try
			{
				logic_.BeginSynchronization(callback);
			}
			catch (SOperationAbortedException oaEx)
			{
				// An abort thrown synchronously is delivered through the same callback as a later
				// asynchronous one, so callers handle both in one place.
				callback(this, new OperationAbortedEventArgs(oaEx));
			}
		}

		/// <summary>
		/// Gets or sets indication if the tree should take into account filter object and
		/// relevant flags when populating the tree
		/// </summary>
		public bool ShouldFilter
		{
			get
			{
				return shouldFilter_;
			}
			set
			{
				shouldFilter_ = value;
			}
		}

		/// <summary>
		/// Refreshes the tree
		/// </summary>
		public void RefreshTree()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(
					new MethodInvoker(this.RefreshTree));
				return;
			}

			// With no logic, the control creates its own, routes its background exceptions to the
			// UI thread and populates directly. This path saves no state and does not call
			// Refresh, and it returns before the try, so the cursor is not touched.
			if (logic_ == null)
			{
				logic_ = new DomainTreeLogic(null, shouldFilter_);
				logic_.BackgroundException +=
					new OperationAbortedEventHandler(
						this.BackgroundExceptionHandler_);

				PopulateTree_();
				return;
			}

			try
			{
				// Refresh returns the new revision, which is stored so that RefreshNeeded reports
				// false afterwards.
				dataRevision_ = logic_.Refresh();

				LoadTree_(false);
			}
			catch (SOperationAbortedException oaEx)
			{
				// Only SOperationAbortedException is turned into the OperationAborted event; other
				// exceptions propagate to the caller.
				FireOperationAborted_(oaEx);
			}
			finally
			{
				// Resets the cursor and enables the control even though this method did not
				// disable it.
				RestoreDefaultCursor_();
			}
		}

		public SearchDialog GetSearchDialog()
		{
			// Each call creates a new dialog and replaces searchDlg_, so the browse handler always
			// edits the latest dialog.
			searchDlg_ = new SearchDialog();
			if (resourceManager_ != null)
			{
				searchDlg_.Localize(resourceManager_);
			}

			searchDlg_.OnOrganizationUnitBrowse +=
				new EventHandler(this.SearchDialogOnOrganizationUnitBrowse_);
			return searchDlg_;
		}

		#endregion
		#region Lifetime

		/// <summary>
		/// Ctor
		/// </summary>
		public DomainTree()
		{
			// null before initializecomponent !!
			logic_ = null;

			// The Load handler tests logic_ for null, so the field must be cleared before the
			// component's events are wired.
			InitializeComponent();

			// Enables double-buffered painting done entirely by the control to reduce flicker.
			SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);

			UpdateStyles();
		}

		/// <summary>
		/// Disposes members
		/// </summary>
		/// <param name="disposing">Indication of called from dispose or destructor</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components owns the image list and the border layout created in
				// InitializeComponent.
				if (components != null)
				{
					components.Dispose();
				}
			}

			try
			{
				base.Dispose(disposing);
			}
			catch (Exception ex)
			{
				// Any exception from the base Dispose is rethrown wrapped, with the original kept
				// as InnerException.
				throw new Exception("Error during base.Dispose", ex);
			}
		}
		#endregion
		#region Designer generated code
		/// <summary>
		/// Initializes the component (Private method)
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Syncfusion.Windows.Forms.Tools.TreeNodeAdvStyleInfo treeNodeAdvStyleInfo1 = new Syncfusion.Windows.Forms.Tools.TreeNodeAdvStyleInfo();			
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DomainTree));

			this.tree_ = new Syncfusion.Windows.Forms.Tools.TreeViewAdv();
			this.nodesImageList1_ = new System.Windows.Forms.ImageList(this.components);
			this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.tree_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// tree_
			// 
			treeNodeAdvStyleInfo1.CompareOptions = System.Globalization.CompareOptions.Ordinal;
			treeNodeAdvStyleInfo1.EnsureDefaultOptionedChild = true;
			treeNodeAdvStyleInfo1.InteractiveCheckBox = true;
			this.tree_.BaseStylePairs.AddRange(new Syncfusion.Windows.Forms.Tools.StyleNamePair[] {
																									   new Syncfusion.Windows.Forms.Tools.StyleNamePair("Standard", treeNodeAdvStyleInfo1)});
			this.tree_.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
			this.tree_.BorderColor = System.Drawing.Color.Black;
			this.tree_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// 
			// tree_.HelpTextControl
			// 
			this.tree_.HelpTextControl.BackgroundColor = new Syncfusion.Drawing.BrushInfo();
			this.tree_.HelpTextControl.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.tree_.HelpTextControl.BorderSingle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.tree_.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tree_.HelpTextControl.IgnoreKeys = true;
			this.tree_.HelpTextControl.InheritHostCursor = true;
			this.tree_.HelpTextControl.Location = new System.Drawing.Point(732, 0);
			this.tree_.HelpTextControl.Name = "helpText";
			this.tree_.HelpTextControl.RestrictWidth = 0;
			this.tree_.HelpTextControl.Size = new System.Drawing.Size(50, 17);
			this.tree_.HelpTextControl.TabIndex = 0;
			this.tree_.HelpTextControl.Text = "help text";
			this.tree_.HelpTextControl.Visible = false;
			this.tree_.HorizontalThumbTrack = true;
			this.tree_.InteractiveCheckBoxes = true;
			this.tree_.KeepDottedSelection = true;
			this.tree_.KeepDragCapturePoint = false;
			this.tree_.LeftImageList = this.nodesImageList1_;
			this.tree_.LoadOnDemand = false;
			this.tree_.Location = new System.Drawing.Point(3, 5);
			this.tree_.Name = "_tree";
			this.mainBorderLayout_.SetPosition(this.tree_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).SetPreferredSize(this.tree_, new System.Drawing.Size(176, 176));
			this.tree_.SelectionMode = Syncfusion.Windows.Forms.Tools.TreeSelectionMode.MultiSelectSameLevel;
			this.tree_.Size = new System.Drawing.Size(197, 187);
			this.tree_.SmartSizeBox = false;
			this.tree_.TabIndex = 0;
			this.tree_.Text = "treeViewAdv1";
			// 
			// tree_.ToolTipControl
			// 
			this.tree_.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
			this.tree_.ToolTipControl.BackgroundColor = new Syncfusion.Drawing.BrushInfo();
			this.tree_.ToolTipControl.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.tree_.ToolTipControl.BorderSingle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.tree_.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tree_.ToolTipControl.Enabled = true;
			this.tree_.ToolTipControl.IgnoreKeys = true;
			this.tree_.ToolTipControl.InheritHostCursor = true;
			this.tree_.ToolTipControl.Location = new System.Drawing.Point(642, 0);
			this.tree_.ToolTipControl.Name = "toolTip";
			this.tree_.ToolTipControl.RestrictWidth = 0;
			this.tree_.ToolTipControl.Size = new System.Drawing.Size(41, 17);
			this.tree_.ToolTipControl.TabIndex = 1;
			this.tree_.ToolTipControl.Text = "toolTip";
			this.tree_.ToolTipControl.Visible = false;
			this.tree_.VerticalThumbTrack = true;
			this.tree_.VScrollPos = 1;
			this.tree_.AfterSelect += new System.EventHandler(this.tree_AfterSelect_);
			this.tree_.ShowContextMenu += new Syncfusion.Windows.Forms.ShowContextMenuEventHandler(this.Tree_ShowContextMenu_);
			this.tree_.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tree_KeyUp_);
			// 
			// _nodesImageList1
			// 
			this.nodesImageList1_.ImageSize = new System.Drawing.Size(16, 16);
			this.nodesImageList1_.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_nodesImageList1.ImageStream")));
			this.nodesImageList1_.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainBorderLayout_
			// 
			((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).ContainerControl = this;
			this.mainBorderLayout_.HGap = 0;
			((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).HorzNearMargin = 3;
			((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).TopMargin = 5;
			this.mainBorderLayout_.VGap = 0;
			// 
			// DomainTree
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.tree_);
			this.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(19)), ((System.Byte)(19)), ((System.Byte)(19)));
			this.Name = "DomainTree";
			this.Size = new System.Drawing.Size(200, 192);
			this.Font = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
			this.Load += new System.EventHandler(this.DomainTree_Load_);
			((System.ComponentModel.ISupportInitialize)(this.tree_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (this.Enabled)
			{				
				// Both the tree and the host control are recoloured so that no border of a
				// different colour shows through the layout margins.
				tree_.BackColor = Color.White;
				this.BackColor = Color.White;
			}
			else
			{				
				tree_.BackColor = Color.FromArgb(212, 208, 200);
				this.BackColor = Color.FromArgb(212, 208, 200);
			}

			// The base call comes last, so EnabledChanged subscribers already see the new colours.
			base.OnEnabledChanged(e);
		}	
	
		#region Event Handlers
		private void tree_KeyUp_(object sender, KeyEventArgs e)
		{
			if (KeyUp != null)
			{
				// Re-raises the tree's key event with this control as sender.
				KeyUp(this, e);
			}
		}

		private void DomainTree_Load_(object sender, EventArgs e)
		{
			// Runs only inside a designer. It creates a logic if none exists and populates, so the
			// designer shows a tree; at run time Init or RefreshTree must be called instead.
			if (this.Site != null && this.Site.DesignMode)
			{
				if (logic_ == null)
				{
					logic_ = new DomainTreeLogic(null, shouldFilter_);
					logic_.BackgroundException +=
						new OperationAbortedEventHandler(
						this.BackgroundExceptionHandler_);
				}

				PopulateTree_();
			}
		}

		private void Tree_ShowContextMenu_(object sender, ShowContextMenuEventArgs e)
		{
			DirectoryObject dObj = null;
			// e.Point is in screen coordinates; it is converted to the tree's client space for
			// hit-testing.
			TreeNodeAdv node = tree_.PointToNode(
				tree_.PointToClient(e.Point));
			bool expandable = false;
			bool isExpanded = false;
			bool isChecked = false;

			if (node != null)
			{
				// Right-clicking a node selects it first, so selection-based properties describe
				// the node the menu is for.
				if (!node.IsSelected)
				{
					tree_.SelectedNode = node;
				}

				dObj = node.Tag as DirectoryObject;
				if (node.Nodes != null && node.Nodes.Count > 0)
				{
					expandable = true;
				}
				isExpanded = node.Expanded;
				isChecked = node.Checked;
			}

			// Suppresses the tree's own menu so the ShowContextMenu subscriber can supply one.
			// With no node under the point, the tag is null and all flags are false.
			e.Cancel = true;

			FireShowContextMenu_(
				PointToClient(e.Point), dObj, expandable, isExpanded, isChecked);
		}

		private void tree_AfterSelect_(object sender, EventArgs e)
		{
			if (AfterSelect != null)
			{
				AfterSelect(
					this,
					e);
			}
		}

		private void BackgroundExceptionHandler_(object sender, OperationAbortedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(
					new OperationAbortedEventHandler(this.BackgroundExceptionHandler_),
					new object[] { sender, e });
				return;
			}

			// Throws on the UI thread, so the exception surfaces through the application's
			// UI-thread exception handling rather than on the logic's worker.
			throw e.Exception;
		}
		#endregion
		#region Helpers

		private void RestoreDefaultCursor_()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(
					new GuiEmptyDelegate(this.RestoreDefaultCursor_));
				return;
			}

			// Pairs with Init and RefreshTree, which show a wait cursor and disable the control.
			this.Cursor = Cursors.Default;
			this.Enabled = true;
		}

		private void LoadTree_(bool checkAllNodes)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(
					new GuiBooleanDelegate(this.LoadTree_),
					new object[] { checkAllNodes });
				return;
			}

			// The state is taken before clearing, so that whatever DomainTreeState records can be
			// reapplied to the rebuilt nodes.
			DomainTreeState currState = GetState();

			// The selection and check collections are cleared along with the nodes so that they
			// hold no nodes from the old tree.
			tree_.SelectedNodes.Clear();
			tree_.CheckedNodes.Clear();

			tree_.Nodes.Clear();
			PopulateTree_();
			ApplyState(currState);

			// CheckAll runs after ApplyState, so checking everything overrides any restored check
			// state.
			if (checkAllNodes)
			{
				this.CheckAll();
			}

			tree_.Refresh();
		}

		private TreeNodeAdv GetNewNode_(TreeNodeAdv node, 
			TreeNodeAdv previousParentNode,
			Stack<int> depths, 
			ref int previousDepth, int depth)
		{
			if (depth == previousDepth && previousParentNode != null)
			{
				return previousParentNode;
			}

			try
			{
				while (depth <= previousDepth)
				{
					previousDepth = depths.Pop();
					node = node.Parent;
				}

				return node;
			}
			finally
			{
				depths.Push(previousDepth);
			}
		}

		private string GetName_(DirectoryObject obj)
		{
			string retVal;
			// The English placeholder names are matched exactly and replaced with the current,
			// possibly localized, text; all other names are formatted through
			// LdapUtils.FormatForDisplay.
			if (ORGANIZATION_NODE_TEXT == obj.Name)
			{
				retVal =
					organizationName_;
			}
			else if (NOT_IN_DOMAIN == obj.Name)
			{
				retVal =
					notInDomain_;
			}
			else
			{
				retVal =
					LdapUtils.FormatForDisplay(obj.Name);
			}
			return retVal;
		}

		private TreeNodeAdv AddNode_(string name, object obj, TreeNodeAdv node)
		{
			TreeNodeAdv item = new TreeNodeAdv(name);
			// The check handler is wired only when interactive checkboxes are off, so in that mode
			// node_CheckStateChanged keeps parents and children consistent.
			if(!ShowParentChildRelationships)
			{
				item.CheckStateChanged += new EventHandler(node_CheckStateChanged);
			}
			item.Tag = obj;
			if (obj != null)
			{
				// GetImageIndex_ throws for any type other than the three it handles, which aborts
				// population.
				item.LeftImageIndices = new int[] { GetImageIndex_((DirectoryObject)obj) };
			}
			else
			{
				// Tagless nodes use image 2, the same index as organizational units.
				item.LeftImageIndices = new int[] { 2 };
			}
			node.Nodes.Add(item);
			return item;
		}

		private void node_CheckStateChanged(object sender, EventArgs e)
		{
			TreeNodeAdv parentNode, 
				desendentNode, 
				desendentNodePrevParent;

			desendentNode = sender as TreeNodeAdv;
			desendentNodePrevParent = desendentNode;

			// Walks every ancestor except the invisible root, whose Parent is null. Each
			// ancestor's handler is detached while its state is set, so the change does not
			// recurse.
			for (parentNode = desendentNode.Parent;
				parentNode != null && parentNode.Parent != null;
				parentNode = parentNode.Parent)
			{
				parentNode.CheckStateChanged -= new EventHandler(node_CheckStateChanged);
				if (desendentNode.CheckState == CheckState.Checked)
				{
					// Checking a node makes every ancestor indeterminate and highlights its box;
					// for A→B→C, checking C makes B and A indeterminate.
					parentNode.CheckState = CheckState.Indeterminate;
					parentNode.IntermediateCheckBoxBackGround = (Brush)SystemBrushes.Highlight.Clone();
				}
				else if (desendentNode.CheckState == CheckState.Unchecked)
				{
					// At the immediate parent the changed node is excluded from the test. Higher
					// up, every child is tested, because the ancestor below has already been
					// updated; an ancestor is cleared only when no child remains checked or
					// indeterminate.
					if (desendentNodePrevParent == desendentNode)
					{
						if (!SomeChildChecked_(
							parentNode,
							desendentNodePrevParent))
						{
							parentNode.CheckState = CheckState.Unchecked;
						}
					}
					else
					{
						if (!SomeChildChecked_(parentNode))
						{
							parentNode.CheckState = CheckState.Unchecked;
						}
					}
				}
				parentNode.CheckStateChanged += new EventHandler(node_CheckStateChanged);
				desendentNodePrevParent = parentNode;
			}

			// After the ancestors, the node's own checked value is pushed down its whole subtree.
			PropagateToAllChildren_(desendentNode);
		}

		/// <summary>
		/// Looks only at direct children and counts indeterminate as checked.
		/// </summary>
		private static bool SomeChildChecked_(TreeNodeAdv node)
		{
			foreach (TreeNodeAdv child in node.Nodes)
			{
				if (child.CheckState == CheckState.Checked ||
					child.CheckState == CheckState.Indeterminate)
				{
					return true;
				}
			}

			return false;
		}

		private static bool SomeChildChecked_(TreeNodeAdv node, TreeNodeAdv excludedNode)
		{
			foreach (TreeNodeAdv child in node.Nodes)
			{
				if (child != excludedNode)
				{
					if (child.CheckState == CheckState.Checked ||
						child.CheckState == CheckState.Indeterminate)
					{
						return true;
					}
				}
			}

			return false;
		}

		private void SortMemoryTree_(DirectoryObjectTreeNode currRoot)
		{
			// Each level is sorted separately with DirectoryObjectNodeComparer, then each child's
			// subtree is sorted in turn.
			currRoot.ChildNodes.Sort(new DirectoryObjectNodeComparer());
		
			foreach (DirectoryObjectTreeNode node in currRoot.ChildNodes)
			{
				SortMemoryTree_(node);
			}
		}

		private DirectoryObjectTreeNode PopulateMemoryTree_()
		{
			// Placeholder root returned empty when no organization is available; only its children
			// are copied to the visual tree.
			DirectoryObjectTreeNode rootNode = new DirectoryObjectTreeNode(0, "Root", string.Empty, null);

			if (logic_ == null ||
				logic_.Organization == null)
			{
				return rootNode;
			}

			int insertions = 0;

			DirectoryObject[] organization = logic_.Organization;
			DirectoryObjectTreeNode currNode = rootNode;
			DirectoryObjectTreeNode previousParentNode = null;
			Stack<int> depths = new Stack<int>();

			// The -1 sentinel is below any real depth, so the unwinding loop always stops at the
			// root.
			depths.Push(-1);
			int previousDepth, depth;

			// Nesting follows array order: each object goes under the most recent kept object with
			// fewer DN elements. Depths 3,4,4,3 give A containing B and C, with D as A's sibling.
			foreach (DirectoryObject curObject in organization)
			{
				if (IsFiltered_(curObject))
				{
					// Filtered objects are skipped without touching the depth stack.
					continue;
				}

				if (onlyNotInDomain_ &&
					!(curObject.IsVirtualOU ||
					LevelType.OrganizationUnit == curObject.LevelType))
				{
					continue;
				}

				// The depth is the number of elements in the distinguished name.
				depth = LdapUtils.CountElements(curObject.DistinguishedName);

				previousDepth = depths.Pop();
				// Same depth as the previous object means a sibling, so the saved parent is
				// reused. The popped depth is not pushed back, because the sibling's own depth is
				// pushed below.
				if (depth == previousDepth && previousParentNode != null)
				{
					currNode = previousParentNode;
				}
				else
				{
					try
					{
						// Climbs one parent per popped depth until the depth on the stack is
						// shallower than the new object's.
						while (depth <= previousDepth)
						{
							previousDepth = depths.Pop();
							currNode = currNode.Parent;
						}
					}
					finally
					{
						// Pushes back the shallower depth that ended the loop, so the parent's
						// depth stays on the stack.
						depths.Push(previousDepth);
					}
				}

				previousParentNode = currNode;
				// The node that AddNode returns becomes the current node, so the next deeper
				// object nests under it.
				currNode = currNode.AddNode(
					curObject.Id, 
					GetName_(curObject),
					curObject.DistinguishedName,
					curObject);

				depths.Push(depth);
				insertions++;
			}

			// Sorting runs only after the whole hierarchy exists, because the depth walk depends
			// on array order.
			SortMemoryTree_(rootNode);

			return rootNode;
		}

		private void AddNodeFromMemory_(TreeNodeAdv node, DirectoryObjectTreeNode memoryNode)
		{
			for (int i = 0; i < memoryNode.ChildNodes.Count; i++)
			{
				// Names were already resolved by GetName_, so the visual text is taken as stored.
				TreeNodeAdv currNode = 
					AddNode_(memoryNode.ChildNodes[i].Name, memoryNode.ChildNodes[i].DirectoryObject, node);
				
				AddNodeFromMemory_(currNode, memoryNode.ChildNodes[i]);
			}
		}
	
		private void PopulateTree_()
		{
			if (logic_ == null ||
				logic_.Organization == null)
			{
				return;
			}

			try
			{
				DirectoryObjectTreeNode rootNode = PopulateMemoryTree_();

				// BeginUpdate and EndUpdate suppress repainting while the nodes are added.
				tree_.BeginUpdate();
				AddNodeFromMemory_(tree_.Root, rootNode);
				foreach (TreeNodeAdv branchNode in tree_.Root.Nodes)
				{
					// Top-level branches are opened one level, or opened fully when only the
					// Not-In-Domain branch is shown.
					if(onlyNotInDomain_)
					{
						branchNode.ExpandAll();
					}
					else
					{
						branchNode.Expand();
					}
				}
				
				List<uint> disabledNodes = new List<uint>();
				disabledNodes.AddRange(logic_.ParentContainers);
				// Assigning the setter disables and expands every node whose Id appears in
				// ParentContainers.
				DisabledNodes = disabledNodes;
			}
			finally
			{
				tree_.EndUpdate();
			}

			// Forces a collection once the in-memory hierarchy is no longer referenced.
			GC.Collect();
		}

		private void SearchDialogOnOrganizationUnitBrowse_(object sender, EventArgs e)
		{
			// The browser shares this control's resources and logic, so it shows the same data and
			// texts.
			using (DomainBrowserDialog browser =
				new DomainBrowserDialog(resourceManager_, logic_))
			{
				browser.Font = this.Font;

				if (browser.ShowDialog() != DialogResult.OK)
				{
					return;
				}				

				// The warning lists the browser's SelectedVisualNodes. Each name is followed by
				// ",\n" and the last two characters are then removed; for ["A","B"] the list is
				// "A,\nB".
				List<string> visualNodesSelected = browser.SelectedVisualNodes;
				if(visualNodesSelected.Count>0)
				{
					StringBuilder visualNodesNames = new StringBuilder();
					foreach (string node in visualNodesSelected)
					{
						visualNodesNames.AppendFormat("{0},\n", node);
					}
					visualNodesNames.Remove(visualNodesNames.Length - 2, 2);
					string message = LocalizationUtils.GetString(resourceManager_,
						Strings.DomainTree_VisualNodesSelected,
						visualNodesNames.ToString());

					string title = LocalizationUtils.GetString(resourceManager_,
						Strings.DomainTree_VisualNodesSelectedTitle);

					MessageBoxUtils.ShowWarning(message, title);
				}

				// Appends each newly chosen object's name to the existing comma-separated string;
				// starting empty with X and Y gives "X,Y". Objects already in SelectedOUObjects
				// are skipped, so repeated browsing adds no duplicates.
				StringBuilder ouPath = new StringBuilder(searchDlg_.SelectedOrgUnitString);
				foreach (DirectoryObject obj in browser.RecursiveSelectedNodes)
				{
					if (!searchDlg_.SelectedOUObjects.Contains(obj))
					{
						searchDlg_.AddSelectedOrgUnitPath(obj.Id);
						searchDlg_.SelectedOUObjects.Add(obj, null);

						if (ouPath.Length == 0)
						{
							ouPath.Append(obj.Name);
						}
						else
						{
							ouPath.AppendFormat(",{0}", obj.Name);
						}
					}
				}

				searchDlg_.SelectedOrgUnitString = ouPath.ToString();
			}
		}

		private bool IsFiltered_(DirectoryObject obj)
		{
			// An object is filtered out when its Type shares no bit with Filter. For example, with
			// Filter set to ORGANIZATIONAL_UNIT only, a VIRTUAL_OU object is skipped.
			return DirectoryObject.ObjectType.NONE == (this.Filter & obj.Type);
		}

		private int GetImageIndex_(DirectoryObject obj)
		{
			// Maps VIRTUAL_OU to image 1, ORGANIZATIONAL_UNIT to 2 and ROOT to 0; any other type
			// throws.
			switch (obj.Type)
			{
				case DirectoryObject.ObjectType.VIRTUAL_OU:
					return 1;
				case DirectoryObject.ObjectType.ORGANIZATIONAL_UNIT:
					return 2;
				case DirectoryObject.ObjectType.ROOT:
					return 0;
			}
			throw new ArgumentException(
				"Object is of invalid type", "obj");
		}

		private void FireShowContextMenu_(
			Point point, DirectoryObject tag, bool expandable, bool isExpanded, bool isChecked)
		{
			// Raised only when there is a subscriber; the point is in this control's client
			// coordinates.
			if (ShowContextMenu != null)
			{
				ShowContextMenu(this, new ContextMenuArgs(
					point, tag, expandable, isExpanded, isChecked));
			}
		}

		private void FireOperationAborted_(SOperationAbortedException ex)
		{
			// Raised only when there is a subscriber; otherwise the abort is dropped.
			if (OperationAborted != null)
			{
				OperationAborted(this, new OperationAbortedEventArgs(ex));
			}
		}

		/// <summary>
		/// Recursively finds a node with the specific path
		/// </summary>
		/// <param name="dnPk">Distinguished Name path</param>
		/// <returns>The found node, otherwise null</returns>
		private TreeNodeAdv FindNode_(uint dnPk, TreeNodeAdv node)
		{
			// Pre-order search that returns the first node whose DirectoryObject Id matches; the
			// root is tested too.
			DirectoryObject currValue = node.Tag as DirectoryObject;
			if (currValue != null &&
				currValue.Id == dnPk)
			{
				return node;
			}

			TreeNodeAdv prevResult;
			
			foreach (TreeNodeAdv child in node.Nodes)
			{
				prevResult = FindNode_(dnPk, child);
				if (prevResult != null)
				{
					return prevResult;
				}
			}
 
			return null;
		}

		/// <summary>
		/// Searches for a node with the specific path
		/// </summary>
		/// <param name="dnPk">Distinguished Name path</param>
		/// <param name="action">The action to preform on the node</param>
		/// <returns>True if found otherwise false</returns>
		private bool ExecuteActionOnNode_(uint dnPk, NodeActionDelegate action)
		{
			// An Id of 0 is treated as "no node" and returns false without searching.
			if (dnPk == 0)
			{
				return false;
			}

			TreeNodeAdv node = FindNode_(dnPk, tree_.Root);
			if (node != null)
			{
				action(node);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Descendants are visited even under a disabled or untagged node, so their enabled tagged
		/// Ids are still added; the cast throws if a tag is not a DirectoryObject.
		/// </summary>
		private void AddNodePKeys_(TreeNodeAdv node, List<uint> pKeys)
		{
			if (node.Tag != null && node.Enabled)
			{
				pKeys.Add(
					((DirectoryObject)node.Tag).Id);
			}

			foreach (TreeNodeAdv childNode in node.Nodes)
			{
				AddNodePKeys_(childNode, pKeys);
			}
		}
		#endregion
	}
}
