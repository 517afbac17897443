/*
 * Records which nodes of a tree view are checked, expanded and selected, keyed by each node's full
 * path, and later reapplies that to a rebuilt tree. FromTree records the selection first, then
 * walks each top-level branch recursively, also marking every parent whose subtree holds a
 * recorded node. Apply clears the selection and descends only into nodes that are expanded or
 * marked as such parents, so untouched branches are skipped. Checked entries are removed as they
 * are restored, which is what HasUnprocessedNodes reports on.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// This class supports the remembering and reapplying of the state of the Domain Tree
	/// The state includes the checked, selected and expanded nodes
	/// </summary>
	public class DomainTreeState
	{
		#region Members
		/// <summary>
		/// All four tables map a node's FullPath to null and act as path sets; nodes sharing one
		/// full path collapse into a single entry.
		/// </summary>
		private Hashtable _checkedNodes = new Hashtable();
		private Hashtable _expandedNodes = new Hashtable();
		private Hashtable _selectedNodes = new Hashtable();

		/// <summary>
		/// Paths of nodes with at least one recorded descendant; Apply relies on it to reach
		/// recorded nodes under collapsed branches.
		/// </summary>
		private Hashtable _haveInterestingNodes = new Hashtable();
		#endregion

		#region Constructor
		private DomainTreeState()
		{ }
		#endregion

		#region Interface
		/// <summary>
		/// Selection is recorded before the walk because _BuildState counts a selected node as
		/// interesting when marking its ancestors.
		/// </summary>
		public static DomainTreeState FromTree(TreeViewAdv tree)
		{
			DomainTreeState state	= new DomainTreeState();
			state._BuildSelectedList(tree);
			foreach (TreeNodeAdv node in tree.Root.Nodes)
			{
				state._BuildState(node);
			}
			return state;
		}

		public void Apply(TreeViewAdv tree)
		{
			tree.BeginUpdate();
			tree.SelectedNodes.Clear();
			foreach (TreeNodeAdv node in tree.Root.Nodes)
				_ApplyToNode(node, tree);
			tree.EndUpdate();
		}

		/// <summary>
		/// Stays true while a recorded checked path has not matched any node during Apply, for
		/// example when the current tree has no node with that path.
		/// </summary>
		public bool HasUnprocessedNodes()
		{
			return (0 != _checkedNodes.Count);
		}

		/// <summary>
		/// Lets the same state be applied more than once, since Apply removes checked entries; a
		/// shallow copy is enough because every value is null.
		/// </summary>
		public DomainTreeState Clone()
		{
			DomainTreeState state			= new DomainTreeState();
			state._checkedNodes				= (Hashtable)_checkedNodes.Clone();
			state._expandedNodes			= (Hashtable)_expandedNodes.Clone();
			state._haveInterestingNodes		= (Hashtable)_haveInterestingNodes.Clone();
			state._selectedNodes			= (Hashtable)_selectedNodes.Clone();
			return state;
		}
		#endregion
		
		#region Implementation
		/// <summary>
		/// Returns true when this node or any descendant is checked, expanded or selected; every
		/// child is visited even after one returns true, so the whole subtree is recorded.
		/// </summary>
		private bool _BuildState(TreeNodeAdv root)
		{
			bool interesting				= false;

			// Record state
			if (root.Checked)
			{
				// We don't have to record 
				// children, if parent is checked
				if (null == root.Parent || false == root.Parent.Checked)
					_AddToHash(root, _checkedNodes);
				interesting		= true;
			}
			if (root.Expanded)
			{
				_AddToHash(root, _expandedNodes);
				interesting		= true;
			}
			if (_IsContained(root, _selectedNodes))
			{
				interesting		= true;
			}

			foreach (TreeNodeAdv node in root.Nodes)
			{
				if (_BuildState(node))
				{
					interesting = true;
					// Only parents of interesting children are stored here; a node that is
					// interesting itself is reached through its own parent's entry.
					_AddToHash(root, _haveInterestingNodes);
				}
			}
			return interesting;
		}

		// This second pass is needed, because
		// GetSelectedNodes returns a hashTable, and not root tree
		private void _BuildSelectedList(TreeViewAdv tree)
		{
			foreach (TreeNodeAdv node in tree.SelectedNodes)
			{
				_AddToHash(node, _selectedNodes);
			}
		}

		/// <summary>
		/// A checked parent is restored before its children are visited, and checked children of a
		/// checked parent were never recorded, so they stay as the tree sets them.
		/// </summary>
		private void _ApplyToNode(TreeNodeAdv node, TreeViewAdv tree)
		{
			bool interesting	= false;

			if (_IsChecked(node))
			{
				_ResotreAndDeleteCheckState(node);
			}

			if (_IsSelected(node))
			{
				tree.SelectedNodes.Add(node);
			}
			if (_IsExpanded(node))
			{
				node.Expand();
				interesting = true;
			}
			if (_HasInterestingNodes(node))
			{
				interesting = true;
			}

			if (interesting)
				foreach (TreeNodeAdv childNode in node.Nodes)
					_ApplyToNode(childNode, tree);
		}

		private static object _GetKey(TreeNodeAdv node)
		{
			return node.FullPath;
		}

		private static void _AddToHash(TreeNodeAdv node, Hashtable hash)
		{
			if (false == _IsContained(node, hash))
				hash.Add(_GetKey(node), null);
		}

		private static bool _IsContained(TreeNodeAdv node, Hashtable hash)
		{
			return hash.ContainsKey(_GetKey(node));
		}

		private bool _IsSelected(TreeNodeAdv node)
		{
			return _IsContained(node, _selectedNodes);
		}

		private bool _IsChecked(TreeNodeAdv node)
		{
			return _IsContained(node, _checkedNodes);
		}

		private bool _IsExpanded(TreeNodeAdv node)
		{
			return _IsContained(node, _expandedNodes);
		}

		private bool _HasInterestingNodes(TreeNodeAdv node)
		{
			return _IsContained(node, _haveInterestingNodes);
		}

		// Restore check state, and makes sure you'll
		// never get into the same hook
		private void _ResotreAndDeleteCheckState(TreeNodeAdv node)
		{
			node.Checked					= true;
			_checkedNodes.Remove(_GetKey(node));
		}

		#endregion
	}
}
