/*
 * Builds and maintains a multi-column tree of the data items found for an incident, and expands
 * container items on demand by extracting their children on a background worker. FillTree loads
 * the top level. FillNode_ turns ItemData into nodes and records each in nodesMap_ by item id,
 * while data-less items of Selective or Inspectors incidents are held back in parentsItemTable_
 * under their parent id. Expanding a node whose first child is an empty placeholder runs
 * GetNodeSubItems_ off the UI thread, and the results come back through Control.Invoke into
 * FillNode_. SelectNode first extracts held-back ancestors when the item has no node yet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Backend.Console.Events;
using Caltavex.Common;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.FileViewing;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using RawState = Caltavex.Utils.RawBytes.RawState;
using Syncfusion.Windows.Forms.Tools.MultiColumnTreeView;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{

	/// <summary>
	/// Works on the control it is given: the constructor hooks its expand and select events, and
	/// the public methods touch the control directly, so they must be called on the UI thread.
	/// </summary>
	public class DataItemsTreeManager
	{
		#region Strings

		public static class Strings
		{
			/// <summary>
			/// Resource key read by Localize; the resulting text names items whose name is empty
			/// and replaces the names of temporary KV files.
			/// </summary>
			public const string UntitledFile = "IncidentViewer_UntitledFile";
		}

		#endregion

		#region Delegates

		/// <summary>
		/// Delegate types matching the methods that re-run themselves on the UI thread;
		/// Control.Invoke needs a delegate instance, which the readonly fields below hold.
		/// </summary>
		private delegate void AddExtractedItemsToTreeCallback( TreeNodeAdv nodeToExpand, ItemData nodeData, List< ItemData > itemsList );
		private delegate Boolean SelectNodeCallback( TreeNodeAdv nodeToSelect, MatchedItemLocation match );
		private delegate void SetTreeCursorCallback( Cursor cur );

		#endregion
	
		#region Consts

		/// <summary>
		/// Added beyond a node's RightImagesX when a new node is wider than column 0; for example
		/// RightImagesX 212 against a 200-wide column sets the width to 217.
		/// </summary>
		private const int	COLUMN_WIDTH_PADDING		= 5;
		/// <summary>
		/// A name containing this substring is treated as a temporary KV file by GetNodeName_.
		/// </summary>
		private const String KV_TEMP_FILE_STRING		= "_kv";

		#endregion

		#region Fields

		private readonly AddExtractedItemsToTreeCallback			addExtractedItemsToTree_;
		private readonly MultiColumnTreeView						treeCtrl_;
		/// <summary>
		/// Item id to tree node for every node created since the last FillTree; for a repeated id
		/// the first node is kept and later ones are not recorded.
		/// </summary>
		private Dictionary< int, TreeNodeAdv >						nodesMap_;       
		private readonly FileIconsManager							iconsMgr_;
		private readonly ItemSelectedCallback						itemSelected_;
		/// <summary>
		/// Set by FillTree; Selective and Inspectors make data-less items be held back, and
		/// Inspectors also makes icons be chosen by name only.
		/// </summary>
		private MonitoringLevels									currentIncidentLevel_;
		/// <summary>
		/// Shown as the date and time of the item with id 0 when it carries no modification time.
		/// </summary>
		private DateTime											currentIncidentTime_;
		private KeyViewFileUtils										kvUtils_;
		private readonly ExpansionFailedCallback					expansionFailed_;
		private readonly EventLocalizer								eventLocalizer_;
		/// <summary>
		/// Runs one user-triggered extraction at a time; SelectNode and the expand and collapse
		/// handlers refuse new work while it is busy.
		/// </summary>
		private readonly AsyncWorker								nodeExpandAsyncWorker_;
		/// <summary>
		/// Runs SelectNode's ancestor extraction; it has no completion handler, so its DoWork
		/// resets the cursor and raises LongExpansionEnd itself.
		/// </summary>
		private AsyncWorker                                         hirarchyExpandAsyncWorker_;
		private readonly SetTreeCursorCallback						setTreeCursor_;
		/// <summary>
		/// Parent item id to (item id to item) for items FillNode_ held back instead of showing;
		/// GetNodeSubItems_ reuses them when the parent is extracted, and FindParent_ walks this
		/// table to find hidden ancestors.
		/// </summary>
		private readonly IDictionary< int, Dictionary< int, ItemData > >	parentsItemTable_;
		private readonly SelectNodeCallback                         selectNode_;
		/// <summary>
		/// Folder passed to the extractor for the current event's temporary files.
		/// </summary>
		private String												currentEventTempDir_;
		private String												untitledFileString_;
		private Context.IDGenerator									idGenerator_;
		
		#endregion

		#region Events

		/// <summary>
		/// Raised on the UI thread when an expansion starts a background extraction.
		/// </summary>
		public event EventHandler LongExpansionStart;

		/// <summary>
		/// Raised after either worker finishes; from the hierarchy worker it is raised inside
		/// DoWork, so handlers run on whatever thread executes DoWork.
		/// </summary>
		public event EventHandler LongExpansionEnd;

		#endregion

		public DataItemsTreeManager( MultiColumnTreeView treeCtrl, ImageList iconsList, IRawBytesRepository tempFilesRepos, IDictionary< FileFormats, Boolean > formatsConfig, EventLocalizer localizer, ExpansionFailedCallback expansionFailedCallback, ItemSelectedCallback selectCallback )
		{
			treeCtrl_ = treeCtrl;
			// The icons manager indexes this same list, so node image indices refer to it.
			treeCtrl_.LeftImageList = iconsList;
			idGenerator_ = new Context.IDGenerator();
			
			iconsMgr_ = new FileIconsManager( iconsList );

			// These delegates point back at the marshaling methods, so each one can re-run itself
			// on the UI thread through Control.Invoke.
			addExtractedItemsToTree_ = AddExtractedItemsToTree_;
			nodesMap_ = new Dictionary< int, TreeNodeAdv >();
			// Only BeforeExpand is hooked here; BeforeCollapse is first hooked at the end of
			// FillNode_, so collapse handling begins after the first fill.
			treeCtrl_.BeforeExpand += treeCtrl_BeforeExpand_;
			treeCtrl_.BeforeSelect += treeCtrl_BeforeSelect_;
			itemSelected_ = selectCallback;
			expansionFailed_ = expansionFailedCallback;
			kvUtils_ = new KeyViewFileUtils( tempFilesRepos, formatsConfig );
			nodeExpandAsyncWorker_ = new AsyncWorker( treeCtrl_ );
			nodeExpandAsyncWorker_.DoWork += nodeExpandAsyncWorker_DoWork_;
			// The completion handler restores the cursor that treeCtrl_BeforeExpand_ set to
			// waiting and raises LongExpansionEnd.
			nodeExpandAsyncWorker_.RunWorkerCompleted += nodeExpandAsyncWorker_RunWorkerCompleted_;
			setTreeCursor_ = SetTreeCursor_;
			eventLocalizer_ = localizer;
			parentsItemTable_ = new Dictionary< int, Dictionary< int, ItemData > >();
			hirarchyExpandAsyncWorker_ = new AsyncWorker( treeCtrl_ );
			hirarchyExpandAsyncWorker_.DoWork += hirarchyExpandAsyncWorker_DoWork_;
			selectNode_ = SelectNode_;
		}

		// Fills the tree with the inspector found data
		public void FillTree( List< ItemData > itemsList, MonitoringLevels incidentLevel, DateTime eventTime, String currentEventTempDir )
		{
			// All per-incident state is dropped before refilling, so nodes, held-back items and id
			// lookups from the previous incident never mix with the new ones.
			treeCtrl_.Nodes.Clear();
			parentsItemTable_.Clear();
			nodesMap_.Clear();
			currentEventTempDir_ = currentEventTempDir;
			currentIncidentLevel_ = incidentLevel;
			currentIncidentTime_ = eventTime;
			// Items whose PIID is -1 go to the top level; others attach under parents already
			// created or float until their parent appears.
			FillNode_( treeCtrl_.Nodes, -1, itemsList );
			// Expand child nodes
			if ( treeCtrl_.Root.Nodes.Count > 0 )
			{
				foreach ( TreeNodeAdv node in treeCtrl_.Root.Nodes )
				{
					// Only nodes whose first child is real are expanded; a node whose first child
					// is the empty placeholder stays closed, because the handlers are hooked again
					// by now and expanding it would start a background extraction.
					if ( node.Nodes.Count > 0 && node.Nodes[ 0 ].Text != "" )
					{
						node.Expand();
					}
				}
			}
		}

		// Selects node of specified item id (expands nodes on the path)
		public Boolean SelectNode( int itemId, MatchedItemLocation match )
		{
			// An item without a node is still hidden under held-back ancestors, so the selection
			// finishes asynchronously and false is returned at once.
			if ( !nodesMap_.ContainsKey( itemId ) )
			{
				object[] objs = { itemId, match };
				// If either worker is busy, the request is rejected through the failure callback
				// instead of being queued.
				if ( hirarchyExpandAsyncWorker_.IsBusy || nodeExpandAsyncWorker_.IsBusy )
				{
					expansionFailed_( Errors.CANT_EXCECUTE_MORE_THEN_ONE_JOB, null, null );
				}
				else
				{
					hirarchyExpandAsyncWorker_.RunWorkerAsync( objs );
				}
				return false;
			}
			TreeNodeAdv node = nodesMap_[ itemId ];
			// Negates SelectNode_'s result, which is the callback's isItemExtracted flag, or false
			// for a top-level node or when no callback is set; in those cases this returns true.
			return !SelectNode_( node, match );
		}

		// Selects the tree root node
		public void SelectRootNode()
		{
			// Expects at least one top-level node; on an empty tree the indexer throws.
			treeCtrl_.SelectedNode = treeCtrl_.Root.Nodes[ 0 ];
		}

		// Localizes inner strings
		public void Localize( ResourceManager mgr )
		{
			// Until this runs, untitledFileString_ is null and untitled nodes get an empty name or
			// just the extension, so call it before FillTree.
			untitledFileString_ = LocalizationUtils.GetString( mgr, Strings.UntitledFile );
		}

		#region Private methods

		// Recursively finds all items id's that should be extracted from memory cache for determined text match
		private int[] CalculateItemsToExtract_( int itemId )
		{
			// Walks upward through parentsItemTable_ until it reaches a parent that already has a
			// node, pushing each parent on the way. For item 7 held under 5, which is held under
			// the shown node 3, it pushes 5 then 3, and ToArray gives pop order [3, 5], so node 3
			// is extracted first and creates node 5 before 5 is extracted.
			Stack< int > itemsToExtract = new Stack< int >();
			int parentId = -1;
			while ( !nodesMap_.ContainsKey( parentId ) )
			{
				parentId = FindParent_( itemId );
				// When FindParent_ finds no table holding the id it returns -1; itemId then
				// becomes -1, and this check ends the walk on the next pass, keeping only the
				// parents found so far.
				if ( itemId == -1 )
				{
					break;
				}
				if ( parentId != -1 )
				{
					itemsToExtract.Push( parentId );
				}
				itemId = parentId;
			}
			return itemsToExtract.ToArray();
		}

		// Finds the item id parent
		private int FindParent_( int itemId )
		{
			// Linear scan over every held-back table; the first table containing the id gives its
			// parent key, and -1 means none does.
			foreach ( KeyValuePair< int, Dictionary< int, ItemData > > item in parentsItemTable_ )
			{
				if ( item.Value.ContainsKey( itemId ) )
				{
					return item.Key;
				}
			}
			return -1;
		}

		// Recursively fills tree nodes by their parents ids
		private void FillNode_( TreeNodeAdvCollection parentNodeChilds, int parentId, IEnumerable< ItemData > itemsList )
		{
			// The expand and collapse handlers are detached while filling, so the CollapseAll
			// below and nodes added under open parents start no extractions. They are reattached
			// at the end, but an exception on the way leaves them detached, which
			// AddExtractedItemsToTree_ repairs.
			treeCtrl_.BeforeExpand -= treeCtrl_BeforeExpand_;
			treeCtrl_.BeforeCollapse -= treeCtrl_BeforeCollapse_;
			List< TreeNodeAdv > floatingNodes = new List< TreeNodeAdv >();
			foreach ( ItemData item in itemsList )
			{
				if ( IsItemTreeDisplayable_( item ) )
				{
					Boolean isKvFile = false;
					// Items whose DataFormat names FileFormats.KV are never held back, and
					// CreateTreeNode_ receives the KV flag as its isFolder argument.
					if ( item.Context.Contains( SFieldStrings.DataFormat ) )
					{
						String dataFormat = item.Context.GetSingleValue( SFieldStrings.DataFormat );
						if ( Enum.IsDefined( typeof( FileFormats ), dataFormat ) )
						{
							FileFormats format = (FileFormats) Enum.Parse( typeof( FileFormats ), dataFormat );
							if ( format == FileFormats.KV )
							{
								isKvFile = true;
							}
						}
					}
					// In Selective or Inspectors incidents, a non-KV item with no data and a
					// parent is held back under its parent id instead of shown; it gets a node
					// only when its parent is extracted and GetNodeSubItems_ matches it.
					if ( IsCurrentIncidentShadowed_() && !isKvFile && item.Data == null && item.PIID != -1 )
					{
						if ( !parentsItemTable_.ContainsKey( item.PIID ) )
						{
							Dictionary< int, ItemData > table = new Dictionary< int, ItemData >();
							table.Add( item.IID, item );
							parentsItemTable_.Add( item.PIID, table );
						}
						else
						{
							// A second item with the same IID under the same parent makes
							// Dictionary.Add throw.
							parentsItemTable_[ item.PIID ].Add( item.IID, item );
						}
					}
					else
					{
						TreeNodeAdv node;

						try
						{
							node = CreateTreeNode_( item, isKvFile );
						}
						catch ( SOperationAbortedException e )
						{
							// A node that cannot be built is reported and skipped, and the rest of
							// the batch continues.
							expansionFailed_( e.Error, null, e.Message );
							continue;
						}

						// parentId is -1 from FillTree and the expanded item's IID from an
						// extraction, so direct children go straight into the given collection.
						if ( item.PIID == parentId )
						{
							parentNodeChilds.Add( node );
						}
						else
						{
							// last resort - parent may not be available if it has no data
							if ( nodesMap_.ContainsKey( item.PIID ) )
							{
								nodesMap_[ item.PIID ].Nodes.Add( node );
							}
							else
							{
								// The parent may come later in this batch; floating nodes are
								// placed after the loop.
								floatingNodes.Add( node );
							}
						}

						try
						{
							if ( !nodesMap_.ContainsKey( item.IID ) )
							{
								nodesMap_.Add( item.IID, node );
							}
						}
						catch
						{ }

						// Column 0 only grows here; it shrinks only in AdjustColumnWidth_ when a
						// node collapses.
						if ( node.RightImagesX > treeCtrl_.Columns[ 0 ].Width )
						{
							treeCtrl_.Columns[ 0 ].Width = node.RightImagesX + COLUMN_WIDTH_PADDING;
						}
					}
				}
			}
			// add floating nodes to the tree
			foreach ( TreeNodeAdv currentItem in floatingNodes )
			{
				// Tag holds the node's own item, so its PIID is the parent wanted; if that parent
				// still has no node, the node falls back to the current level.
				ItemData parentItem = (ItemData)currentItem.Tag;
				if ( nodesMap_.ContainsKey( parentItem.PIID ) )
				{
					nodesMap_[ parentItem.PIID ].Nodes.Add( currentItem );
				}
				else
				{
					parentNodeChilds.Add( currentItem );
				}

				if ( currentItem.RightImagesX > treeCtrl_.Columns[ 0 ].Width )
				{
					treeCtrl_.Columns[ 0 ].Width = currentItem.RightImagesX + COLUMN_WIDTH_PADDING;
				}
			}
			// Covers every node in the map, not only this batch: a container, per IsContainer,
			// with no children gets an empty-text placeholder child, so it shows an expand glyph
			// and starts an extraction when opened. Boolean.Parse throws on any value other than
			// true or false.
			foreach ( KeyValuePair< int, TreeNodeAdv > currentItem in nodesMap_ )
			{
				ItemData item = (ItemData)currentItem.Value.Tag;
				if ( item.Context.Contains( SFieldStrings.IsContainer ) )
				{
					Boolean isContainer = Boolean.Parse( item.Context.GetSingleValue( SFieldStrings.IsContainer ) );
					if ( isContainer && currentItem.Value.Nodes.Count == 0 )
					{
						currentItem.Value.Nodes.Add( "" );
						currentItem.Value.CollapseAll();
					}
				}
			}
			treeCtrl_.BeforeExpand += treeCtrl_BeforeExpand_;
			treeCtrl_.BeforeCollapse += treeCtrl_BeforeCollapse_;
		}

		// Checks if incident is shadowed
		private Boolean IsCurrentIncidentShadowed_()
		{
			// Any level other than these two shows every item directly.
			if ( currentIncidentLevel_ == MonitoringLevels.Selective )
			{
				return true;
			}
			if ( currentIncidentLevel_ == MonitoringLevels.Inspectors )
			{
				return true;
			}
			return false;
		}

		// Checks if item should be shown in the tree
		private static Boolean IsItemTreeDisplayable_( ItemData item )
		{
			// Items without an ItemType are shown; the five listed types are hidden, and an
			// unknown type name makes Enum.Parse throw.
			if ( !item.Context.Contains( SFieldStrings.ItemType ) )
			{
				return true;
			}
			String ctxType = item.Context.GetSingleValue( SFieldStrings.ItemType );
			ItemTypes ct = (ItemTypes)Enum.Parse( typeof( ItemTypes ), ctxType );
			switch ( ct )
			{
				case ItemTypes.Action:
					return false;
				case ItemTypes.ArchiveDescriptor:
					return false;
				case ItemTypes.Layer:
					return false;
				case ItemTypes.ProductMetadata:
					return false;
				case ItemTypes.Rule:
					return false;
			}
			return true;
		}

		// Before collapse node event handler
		private void treeCtrl_BeforeCollapse_( object sender, TreeViewAdvCancelableNodeEventArgs e )
		{
			// While a node extraction runs, the collapse is cancelled and reported, but the icon
			// and width updates below still run.
			if ( nodeExpandAsyncWorker_.IsBusy )
			{
				e.Cancel = true;
				expansionFailed_( Errors.CANT_EXCECUTE_MORE_THEN_ONE_JOB, null, null );
			}
			if ( IsFolderNode_( e.Node ) )
			{
				e.Node.LeftImageIndices = new[] { iconsMgr_.GetClosedFolderIconIndex() };
			}
			// Recomputes column 0 from zero so it can narrow.
			AdjustColumnWidth_( treeCtrl_.Root, true );
		}

		// Before select node event handler
		private void treeCtrl_BeforeSelect_( object sender, TreeViewAdvCancelableSelectionEventArgs args )
		{
			// Arrow-key selections never reach the callback; other actions do, and a true return
			// from the callback cancels the selection.
			if ( args.Action == TreeViewAdvAction.KeyUp || args.Action == TreeViewAdvAction.KeyDown )
			{
				return;
			}
			if ( args.SelectedNodes.Count < 1 )
			{
				return;
			}
			if ( itemSelected_ != null )
			{
				Boolean isItemExtracted;
				args.Cancel = itemSelected_( (ItemData)treeCtrl_.ActiveNode.Tag, IsFolderNode_( treeCtrl_.ActiveNode ), null, out isItemExtracted );
			}
		}

		// Before expand node event handler
		private void treeCtrl_BeforeExpand_( object sender, TreeViewAdvCancelableNodeEventArgs e )
		{
			// A node without children has nothing to extract or lay out.
			if ( e.Node.Nodes.Count == 0 )
			{
				return;
			}
			Boolean runOnThread = false;
			if ( e.Node.Nodes[ 0 ].Text == "" )
			{
				// Just to call BeforeExpand event for an item that has no "real" subitems but has subitems for node expanding
				runOnThread = true;
			}
			else if ( e.Node.Nodes[ 0 ].Tag != null )
			{
				ItemData itemData = (ItemData)e.Node.Tag;
				ItemData childData = (ItemData)e.Node.Nodes[ 0 ].Tag;
				if ( childData.Data == null && itemData.Data != null )
				{
					// If parent and child are "real" and parent has data -
					// parent has subitems that should be extracted
					runOnThread = true;
				}
			}

			if ( runOnThread )
			{
				// A second extraction is refused and the expand cancelled, so the placeholder
				// stays and the user can try again later.
				if ( nodeExpandAsyncWorker_.IsBusy )
				{
					e.Cancel = true;
					expansionFailed_( Errors.CANT_EXCECUTE_MORE_THEN_ONE_JOB, null, null );
					return;
				}
				// Arguments are node, user and password; expansion from the UI always passes null
				// credentials.
				object[] objs = new object[ 3 ];
				// Set directly because this handler runs on the UI thread; the completion handler
				// resets it through SetTreeCursor_.
				treeCtrl_.Cursor = Cursors.WaitCursor;
				if ( LongExpansionStart != null )
				{
					LongExpansionStart( this, null);
				}
				objs[ 0 ] = e.Node;
				objs[ 1 ] = null;
				objs[ 2 ] = null;
				nodeExpandAsyncWorker_.RunWorkerAsync( objs );
				
			}
			else
			{
				// Without an extraction, existing children become visible, so the width starts
				// from the current one and can only grow.
				AdjustColumnWidth_( treeCtrl_.Root, false );
			}

			// The folder icon switches to open even while the extraction is still running.
			if ( IsFolderNode_( e.Node ) )
			{
				e.Node.LeftImageIndices = new[] { iconsMgr_.GetOpenedFolderIconIndex() };
			}
		}

		// Async calls GetItemAndExpandTree on the queue
		private void nodeExpandAsyncWorker_DoWork_( object sender, System.ComponentModel.DoWorkEventArgs e )
		{
			object[] objs = (object[])e.Argument;
			// Reads node.Tag on the worker, but nodes are added only through
			// AddExtractedItemsToTree_, which marshals to the UI thread.
			GetItemsAndExpandTree_( (TreeNodeAdv)objs[ 0 ], (String)objs[ 1 ], (String)objs[ 2 ] );
		}

		private void nodeExpandAsyncWorker_RunWorkerCompleted_( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e )
		{
			// Runs whether the extraction succeeded, failed or added nothing.
			SetTreeCursor_( Cursors.Default );
			if ( LongExpansionEnd != null )
			{
				LongExpansionEnd( this, null );
			}
		}

		// Async extracts item hirarchy and selects a node in tree
		private void hirarchyExpandAsyncWorker_DoWork_(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				object[] objs = (object[])e.Argument;
				int itemId = (int)objs[0];
				MatchedItemLocation match = (MatchedItemLocation)objs[1];

				// Reads nodesMap_ and parentsItemTable_ from the worker thread.
				int[] itemsToExtract = CalculateItemsToExtract_(itemId);
				if (itemsToExtract == null)
				{
					SetTreeCursor_(Cursors.Default);
					if (LongExpansionEnd != null)
					{
						LongExpansionEnd(this, null);
					}
					return;
				}

				// Each extraction is marshaled synchronously through Invoke, so every parent's
				// node is in nodesMap_ before the next id is looked up.
				ExtractHirerachyForTextMatching_(itemsToExtract);
				SetTreeCursor_(Cursors.Default);
				if (LongExpansionEnd != null)
				{
					LongExpansionEnd(this, null);
				}

				// If extraction did not create the item's node, this lookup throws and the catch
				// reports FAILED_TO_EXTRACTED_ITEM.
				TreeNodeAdv nodeToSelect = nodesMap_[itemId];
				// The result is dropped, because SelectNode already returned false to its caller.
				SelectNode_(nodeToSelect, match);
			}
			catch (Exception ex)
			{
				expansionFailed_(Errors.FAILED_TO_EXTRACTED_ITEM, null, ex.Message);
			}
		}

		// Really selects node
		private Boolean SelectNode_( TreeNodeAdv nodeToSelect, MatchedItemLocation match )
		{
			// From the worker the call is repeated on the UI thread through Invoke, and its result
			// is discarded in favour of false.
			if ( treeCtrl_.InvokeRequired )
			{
				treeCtrl_.Invoke( selectNode_, new object[]{ nodeToSelect, match } );
				return false;
			}
			// Find all parents up to the first expanded parent
			List< TreeNodeAdv > parents = new List< TreeNodeAdv >();
			TreeNodeAdv parent = nodeToSelect;
			// Collects collapsed ancestors bottom-up and stops below the first expanded one; the
			// loop below expands them top-down, so each parent is open before its child.
			while ( parent.Parent != null && !parent.Parent.Expanded )
			{
				parent = parent.Parent;
				parents.Add( parent );
			}

			if ( nodeToSelect.Parent != null )
			{
				// BeforeSelect is detached so this selection does not reach the callback through
				// the handler; the callback is then called once, with the match location.
				treeCtrl_.BeforeSelect -= treeCtrl_BeforeSelect_;
				for ( int i = parents.Count - 1; i >= 0; i-- )
				{
					parents[ i ].Expand();
				}
				treeCtrl_.SelectedNode = nodeToSelect;
				treeCtrl_.BeforeSelect += treeCtrl_BeforeSelect_;

				ItemData item = (ItemData)nodeToSelect.Tag;
				if ( itemSelected_ != null )
				{
					Boolean isItemExtracted;
					itemSelected_( item, IsFolderNode_( nodeToSelect ), match, out isItemExtracted );
					return isItemExtracted;
				}
			}
			else
			{
				// Top-level nodes are neither selected nor reported.
				return false;
			}
			return false;
		}

		// Cross-thread call for set cursor
		private void SetTreeCursor_( Cursor cur )
		{
			// Invoke blocks until the UI thread has set the cursor.
			if ( treeCtrl_.InvokeRequired )
			{
				if ( setTreeCursor_ != null )
				{
					treeCtrl_.Invoke( setTreeCursor_, new object[] { cur } );
				}
			}
			else
			{
				treeCtrl_.Cursor = cur;
			}
		}

		// Extracts inner data from designated context
		private void GetItemsAndExpandTree_( TreeNodeAdv node, String user, String password )
		{
			ItemData nodeData = (ItemData)node.Tag;
			// null means the extraction was aborted and reported; the node and its placeholder are
			// then left untouched.
			List< ItemData > itemsList = GetNodeSubItems_( nodeData, user, password );
			if ( itemsList == null )
			{
				return;
			}
			AddExtractedItemsToTree_( node, nodeData, itemsList );
		}

		// Retrieves inner item data from designated item
		private List< ItemData > GetNodeSubItems_( ItemData data, String user, String password )
		{
			try
			{
				// Only SOperationAbortedException is caught below; other failures leave this
				// method.
				RawInfo[] found = kvUtils_.ExtractChildren( data.Data, data.Context, idGenerator_, currentEventTempDir_, user, password );
				if ( found == null || found.Length == 0 )
				{
					// An empty list still reaches AddExtractedItemsToTree_, which removes the
					// placeholder and leaves the node without children.
					return new List< ItemData >();
				}

				Dictionary< String, List< int > > mappedSpecialRawItems = null;
				// Held-back children of this item that carry a DataLocation are grouped by raw
				// signature, in the order the table yields them.
				if ( parentsItemTable_.ContainsKey( data.IID ) && data.Context.Contains( SFieldStrings.DataLocation ) )
				{
					// Itenterate rawInfo signatures that were found as subitems of special data location parent
					mappedSpecialRawItems = new Dictionary< String, List< int > >();
					foreach ( KeyValuePair< int, ItemData > subItem in parentsItemTable_[ data.IID ] )
					{
						if ( subItem.Value.Context.Contains( SFieldStrings.DataLocation ) )
						{
							String signature = subItem.Value.RawInfo.Signature;
							if ( !mappedSpecialRawItems.ContainsKey( signature ) )
							{
								mappedSpecialRawItems[ signature ] = new List< int >();
							}
							mappedSpecialRawItems[ signature ].Add( subItem.Value.IID );
						}
					}
				}
				
				// now iterate all found raw infos
				List< ItemData > ret = new List< ItemData >();
				for ( int i = 0; i < found.Length; i++ )
				{
					String signature = null;
					if ( found[ i ].Context.Contains( SFieldStrings.DataLocation ) )
					{
						signature = found[ i ].Signature;
					}

					// Held-back items are consumed first come, first served: with items 11 and 12
					// under signature S, the first found raw info with S reuses item 11, the
					// second item 12, and a third gets a new ItemData.
					if ( mappedSpecialRawItems != null && signature != null && mappedSpecialRawItems.ContainsKey( signature ) && mappedSpecialRawItems[ signature ].Count > 0 )
					{
						// we found a special location which contains this data (email / web page), so we must use it
						// first match - remove it from the list
						int itemIndex = mappedSpecialRawItems[ signature ][ 0 ];
						mappedSpecialRawItems[ signature ].RemoveAt( 0 );

						// lookup backup context info
						ItemData item = parentsItemTable_[data.IID][itemIndex];

						// Put the extracted bytes into the old item
						item.RawInfo.Bytes = found[i].Bytes;

						// insert the extracted data item instead of the old one
						ret.Add(item);
					}
					else
					{
						// Unmatched raw infos become new items with the ids from their own
						// context.
						ret.Add( new ItemData( found[ i ].Context.Id, found[ i ].Context.ParentId, found[ i ] ) );
					}
				}

				// The parent's held-back table is dropped once used, so a later extraction of the
				// same parent creates fresh items; parents without DataLocation keep their table.
				if ( parentsItemTable_.ContainsKey( data.IID ) && data.Context.Contains( SFieldStrings.DataLocation ) )
				{
					// It's a shadowed item, so remove it from parent Table
					parentsItemTable_.Remove( data.IID );
				}
				return ret;
			}
			catch ( SOperationAbortedException e )
			{
				if ( expansionFailed_ != null 
					)
				{
					expansionFailed_( e.Error, String.Empty, e.Message );
				}
				// Returning null tells GetItemsAndExpandTree_ to leave the tree as it is.
				return null;
			}
		}

		// Adds extracted items for tree expanded by user
		private void AddExtractedItemsToTree_( TreeNodeAdv nodeToExpand, ItemData nodeData, List< ItemData > itemsList )
		{
			if ( treeCtrl_.InvokeRequired )
			{
				if ( addExtractedItemsToTree_ != null )
				{
					treeCtrl_.Invoke( addExtractedItemsToTree_, new object[]{ nodeToExpand, nodeData, itemsList } );
				}
			}
			else
			{
				// Removes the placeholder or any earlier children before the new ones are added.
				nodeToExpand.Nodes.Clear();

				if ( itemsList.Count > 0 )
				{
					try
					{
						// Errors while filling are reported and the expand and collapse handlers restored.
						FillNode_( nodeToExpand.Nodes, nodeData.IID, itemsList );
					}
					catch ( Exception ex )
					{
						// Removing before adding restores each handler exactly once, whether or
						// not FillNode_ reached the point where it reattaches them.
						treeCtrl_.BeforeExpand -= treeCtrl_BeforeExpand_;
						treeCtrl_.BeforeCollapse -= treeCtrl_BeforeCollapse_;
						treeCtrl_.BeforeExpand += treeCtrl_BeforeExpand_;
						treeCtrl_.BeforeCollapse += treeCtrl_BeforeCollapse_;
						expansionFailed_( Errors.FAILED_TO_EXTRACTED_ITEM, null, ex.Message );
					}
				}
			}
		}

		// Adjusts incident tree Item column width
		private void AdjustColumnWidth_( TreeNodeAdv node, Boolean shrink )
		{
			// Shrinking starts from zero and, through checkExpanded, skips the own width of
			// collapsed nodes that have children; growing starts from the current width, so the
			// column never narrows.
			int maximumWidth = shrink ? CalculateMaximumNodeWidth_( node, 0, true ) : CalculateMaximumNodeWidth_( node, treeCtrl_.Columns[ 0 ].Width, false );
			treeCtrl_.Columns[ 0 ].Width = maximumWidth;
		}

		// Calculates maximum node width for tree columns
		private static int CalculateMaximumNodeWidth_( TreeNodeAdv node, int max, Boolean checkExpanded )
		{
			// With checkExpanded, a node with children counts its own width only when expanded;
			// leaves always count, and every descendant is visited whether its parent is expanded
			// or not.
			Boolean checkChild = true;
			if ( checkExpanded && node.Nodes.Count > 0 )
			{
				checkChild = node.Expanded;
			}
			if ( checkChild && node.RightImagesX > max )
			{
				max = node.RightImagesX;
			}
			foreach ( TreeNodeAdv child in node.Nodes )
			{
				max = CalculateMaximumNodeWidth_( child, max, checkExpanded );
			}
			return max;
		}

		// Iterates the array of parents ids and extracts items
		private void ExtractHirerachyForTextMatching_( int[] itemsToExtract )
		{
			foreach ( int item in itemsToExtract )
			{
				// Ids arrive outermost first from CalculateItemsToExtract_, so each node was
				// created by the previous step; a missing one throws out to the worker's catch.
				TreeNodeAdv node = nodesMap_[ item ];
				// Null credentials; an aborted extraction is reported and the next id is still
				// tried.
				GetItemsAndExpandTree_( node, null, null );
			}
		}

		// Creates a tree node for designated ItemData found by inspector
		private TreeNodeAdv CreateTreeNode_( ItemData item, Boolean isFolder )
		{
			// Create default node
			TreeNodeAdv node = new TreeNodeAdv( GetNodeName_( item ) );
			// Columns in order are name, size, date and time; an item with no modification time
			// and a non-zero id gets only the first two.
			node.SubItems.Add( new TreeNodeAdvSubItem( GetItemSize_( item ) ) );

			// Check for node creation time
			String creationTime = GetItemCreationTime_( item.Context );
			if ( creationTime != null )
			{
				try
				{
					// Parsed with the current culture; text that does not parse leaves both the
					// date and the time cell empty.
					DateTime parsed = DateTime.Parse( creationTime );
					node.SubItems.Add( new TreeNodeAdvSubItem( parsed.ToShortDateString() ) );
					node.SubItems.Add( new TreeNodeAdvSubItem( parsed.ToShortTimeString() ) );
				}
				catch
				{
					node.SubItems.Add( new TreeNodeAdvSubItem( String.Empty ) );
					node.SubItems.Add( new TreeNodeAdvSubItem( String.Empty ) );
				}
			}
			else if ( item.IID == 0 )
			{
				// Default by Incident
				node.SubItems.Add( new TreeNodeAdvSubItem( currentIncidentTime_.ToShortDateString() ) );
				node.SubItems.Add( new TreeNodeAdvSubItem( currentIncidentTime_.ToShortTimeString() ) );
			}

			node.Tag = item;

			// Try to get image index, only for "real" items (except channels)
			if ( item.IID != 0 || item.Context.Contains( SFieldStrings.DataLocation ) )
			{
				// isFolder is the KV flag from FillNode_, so KV files show the closed folder icon.
				node.LeftImageIndices = new[] { GetImageIndex_( node.Text, isFolder, item ) };
			}
			else if ( item.IID == 0 )
			{
				Image img = GetImageByChannel_( item );
				if ( img != null )
				{
					node.LeftImage = img;
				}
			}
			return node;
		}

		// Gets name of tree node
		private String GetNodeName_( ItemData item )
		{
			// hack for printer channel which has no further context in the incident
			if ( item.ContextOnly && !item.IsFolderItem() )
			{
				// Channel must be present and name a Channels value, or Enum.Parse throws and node
				// creation fails.
				String type = item.Context.GetSingleValue( SFieldStrings.Channel );
				Channels channel = (Channels)Enum.Parse( typeof( Channels ), type );
				return eventLocalizer_.ToString( channel );
			}

			try
			{
				String name = CommonIncidentUtils.GetNameFromContext( item.Context, eventLocalizer_ );
				// Check if file is temporary KV file
				if ( name.Contains( KV_TEMP_FILE_STRING ) )
				{
					// For example the name abc_kv.doc becomes the untitled text followed by .doc.
					return untitledFileString_ + System.IO.Path.GetExtension( name );
				}
				return String.IsNullOrEmpty( name ) ? untitledFileString_ : name;
			}
			catch ( SOperationAbortedException )
			{
				// An aborted name lookup falls back to the untitled text.
				return untitledFileString_;
			}
		}

		// Gets size of item
		private static String GetItemSize_( ItemData item )
		{
			// The DataSize context field wins over the raw data's size; with neither, or if
			// reading Size throws, the cell is empty.
			String size = item.Context.GetSingleValue( SFieldStrings.DataSize );
			if ( size != null )
			{
				return size;
			}
			if ( item.Data == null )
			{
				return String.Empty;
			}
			try
			{
				size = item.Data.Size.ToString();
				return size;
			}
			catch
			{
				return String.Empty;
			}
		}

		// Gets item creation time
		private static String GetItemCreationTime_( Context ctx )
		{
			return ctx.GetSingleValue( SFieldStrings.FileModificationTime );
		}

		// Returns true if node has no file icon
		private static Boolean IsFolderNode_( TreeNodeAdv node )
		{
			// Nodes without an item, such as the empty placeholder, never count as folders.
			if ( node.Tag == null )
			{
				return false;
			}
			return ( (ItemData)node.Tag ).IsFolderItem();
		}

		// Gets extension icon index from list
		private int GetImageIndex_( String nodeName, Boolean isFolder, ItemData item )
		{
			if ( isFolder )
			{
				return iconsMgr_.GetClosedFolderIconIndex();
			}

			// Inspectors-level incidents choose icons by node name only.
			if ( currentIncidentLevel_ == MonitoringLevels.Inspectors )
			{
				return iconsMgr_.GetIconIndex( nodeName );
			} 

			// try raw bytes - maybe it holds a CLEAR ext
			if ( item.Data != null && item.Data.State == RawState.Clear &&
				!String.IsNullOrEmpty( System.IO.Path.GetExtension( item.Data.FilePath ) ) )
			{
				return iconsMgr_.GetIconIndex( item.Data.FilePath );
			}

			return iconsMgr_.GetIconIndex( nodeName );
		}

		// Retrieves channel icon if it's a channel
		private static Image GetImageByChannel_( ItemData item )
		{
			if ( !item.Context.Contains( SFieldStrings.Channel ) )
			{
				return null;
			}

			String type = item.Context.GetSingleValue( SFieldStrings.Channel );
			// An unknown channel name makes Enum.Parse throw.
			Channels channel = (Channels) Enum.Parse( typeof( Channels ), type );
			return EventUiUtils.ToImage( channel );
		}
		#endregion
	}
}
