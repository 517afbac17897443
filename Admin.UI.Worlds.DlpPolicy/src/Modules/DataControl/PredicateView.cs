/*
 * Keeps a user control that edits one policy predicate tree in two grids: an include grid, and an
 * exclude grid whose contents go under a NOT node. Init must run first; it wires both grids to
 * this control, links each grid to the other, and builds the AND root and NOT holder that later
 * reads fill. Setting CurPredicate splits a loaded tree into the two grids, and reading it builds
 * the tree again from them. The exclude grid is opened and closed by its link or by
 * ExcludeShowing, and only one grid keeps a selection at a time.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.Utils.Resources;

using Xceed.Grid;
using System.Collections.Generic;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	/// <summary>
	/// View for displaying predicates
	/// </summary>
	public partial class PredicateView : UserControl
	{
		#region Fields

 		private const string _SPLITTER_ICON = "Spliter_H_update.gif";
 		private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Data_Control.";

		private ComplexPredicate	_predicate;
		/// <summary>
		/// NOT node that wraps the exclude grid's predicate each time CurPredicate is read; a
		/// loaded NOT node can replace it.
		/// </summary>
		private ComplexPredicate	_ExcludedPredicateHolder;
		/// <summary>
		/// Loaded NOT node that the exclude grid could not show; it is put back into the tree on
		/// every read so its content is kept.
		/// </summary>
		private ComplexPredicate	_unloadedExcludedPredicate;
		private bool				_excludeShowing = false;
		private string				_warnCaption;
		private string				_warnMessage;
		private ResourceManager		_resourceManager;
		private IPolicyManager		_policyManager;

		/// <summary>
		/// Public delegate field, not an event, raised with this control as sender and null args
		/// when either grid's selection changes.
		/// </summary>
		public EventHandler OnSelectedItemChanged;

		public event EventHandler RemoveExcludingPredicates;
		public event EventHandler GridPredicateDoubleClick;

		#endregion

		#region c'tor

		public PredicateView()
		{
			InitializeComponent();
		}

		public void Init(IPolicyManager _PM, ComplexPredicate _CPred)
		{
            // The image is read from a resource embedded in this assembly, named by the folder
            // prefix plus the file name.
            _mainsplitter.HorizontalImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + _SPLITTER_ICON));
			predicateViewerMain.ELblExcludeClick = new System.EventHandler(this.ExcludeClick);
			predicateViewerExclude.ELblExcludeClick = new System.EventHandler( this.ExcludeClick );
			predicateViewerMain.ESelectedRowsChanged = new System.EventHandler( this._MainSelectedRowsChanged );
			predicateViewerExclude.ESelectedRowsChanged = new System.EventHandler( this._ExcludeSelectedRowsChanged );
			// The exclude grid starts with no height; ExcludeClick sizes it when it opens.
			predicateViewerExclude.Height = 0;
			
			_resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			if (_resourceManager != null)
			{
				_warnCaption = LocalizationUtils.GetString(_resourceManager, "PV_WARN",		new object[] {} );
				_warnMessage = LocalizationUtils.GetString(_resourceManager, "PV_CONFIRM",	new object[] {} );
			}

			_policyManager = _PM;
			// Each grid gets the other grid's control and its own screen location.
			predicateViewerMain.Init(_resourceManager, predicateViewerExclude.GridControl, PredicateBag.PredicateScreenLocation.InclusiveGrid);
			predicateViewerExclude.Init(_resourceManager, predicateViewerMain.GridControl, PredicateBag.PredicateScreenLocation.ExclusiveGrid);

			predicateViewerMain.PredicateDoubleClick		+= new System.EventHandler(DoubleClickHandler);
			predicateViewerExclude.PredicateDoubleClick		+= new System.EventHandler(DoubleClickHandler);

			// Both the root and the NOT holder are built from the metadata of the all-definitions
			// entry.
			PolicyDefinition selectedDef = _policyManager.GetDefMetadata( ReservedDefinitions.All_Definitions, null ) ;
			_predicate				= new ComplexPredicate(selectedDef);
			_ExcludedPredicateHolder = new ComplexPredicate(selectedDef);
			_predicate.Operator		= PredicateOps.AND;
			_predicate.Name			= String.Empty;		// not really an inspector predicate so don't expose it's name
			_ExcludedPredicateHolder.Operator = PredicateOps.NOT;
			_ExcludedPredicateHolder.Name			= String.Empty;		// not really an inspector predicate so don't expose it's name
			
			// A given tree replaces the AND root built above as _predicate, and the setter splits
			// it into the grids.
			if (_CPred != null)
			{
				CurPredicate = _CPred;
			}

			// Each grid gets an empty AND predicate if loading gave it none, so later reads have
			// something to wrap.
			if (predicateViewerMain.CurPredicate == null)
			{
				ComplexPredicate _cp = new ComplexPredicate(selectedDef);
				_cp.Operator = PredicateOps.AND;
				predicateViewerMain.CurPredicate = _cp;
			}

			if (predicateViewerExclude.CurPredicate == null)
			{
				ComplexPredicate _cp = new ComplexPredicate(selectedDef);
				_cp.Operator = PredicateOps.AND;
				predicateViewerExclude.CurPredicate = _cp;
			}
		}

		#endregion

		public ComplexPredicate CurPredicate
		{
			// Builds the tree again from the grids on each read, reusing the same root object. For
			// example, include AND{a,b} and exclude AND{c} give root{AND{a,b}, NOT{AND{c}}}.
			// Returns null when the root was set to null.
			get 
			{
				if (_predicate != null)
				{
					_predicate.Children.Clear();

					ComplexPredicate iCP = predicateViewerMain.CurPredicate;
					if (iCP != null)
					{
						_predicate.Children.Add(iCP);
					}

					ComplexPredicate nCP = predicateViewerExclude.CurPredicate;
					if (nCP != null)
					{
						_ExcludedPredicateHolder.Children.Clear();
						_ExcludedPredicateHolder.Children.Add(nCP);
						
						_predicate.Children.Add(_ExcludedPredicateHolder);
					}
					// A loaded NOT node that the exclude grid could not show is kept as it was.
					if (_unloadedExcludedPredicate != null)
					{
						_predicate.Children.Add(_unloadedExcludedPredicate);
					}
					return _predicate;
				}
				return null;
			}
			set 
			{
				// The root is used as given; its operator and name are not reset here.
				_predicate = value;
				_RebulidPredicateView();
			}
		}
		
		public Boolean ExcludeShowing
		{
			get
			{
				return _excludeShowing;
			}
			set
			{
				_SetExcludeShow(value);
			}
		}

		public Boolean IsDirty
		{
			get
			{
				// Dirty if either grid is dirty; the setter sets both grids.
				return predicateViewerMain.IsDirty || predicateViewerExclude.IsDirty;
			}
			set 
			{ 
				predicateViewerMain.IsDirty = value;
				predicateViewerExclude.IsDirty = value;
			}
		}

		/// <summary>
		/// Setter only: each value is added to both grids' handlers, and earlier handlers stay
		/// attached.
		/// </summary>
		public EventHandler EViewIsDirty
		{
			set
			{
				predicateViewerMain.EViewIsDirty += value;
				predicateViewerExclude.EViewIsDirty += value;
			}
		}

		public void AddNewPredicate(BasePredicate bp, bool bInclude)
		{// if Include is true, add to inclusive grid. If false, add to exclusive grid
			if (bInclude)
			{
				predicateViewerMain.AddNewPredicate(bp);
			}
			else
			{
				predicateViewerExclude.AddNewPredicate(bp);
			}
		}

		/// <summary>
		/// The include grid is checked first; the selection handlers below clear the other grid, so
		/// at most one normally has a selection.
		/// </summary>
		public DataRow SelectedRow
		{
			get 
			{
				DataRow mainRow = predicateViewerMain.SelectedRow;
				if (mainRow != null)
				{
					return mainRow;
				}
				DataRow excludeRow = predicateViewerExclude.SelectedRow;
				if (excludeRow != null)
				{
					return excludeRow;
				}
				return null;
			}
		}

		public PredicateViewerBase SelectedViewer
		{
			get 
			{
				DataRow mainRow = predicateViewerMain.SelectedRow	;
				if (mainRow != null)
				{
					return predicateViewerMain;
				}
				DataRow excludeRow = predicateViewerExclude.SelectedRow;
				if (excludeRow != null)
				{
					return predicateViewerExclude;
				}
				return null;
			}
		}

		public Boolean ReadOnly
		{
			set
			{
				predicateViewerMain.ReadOnly	= value;
				predicateViewerExclude.ReadOnly = value;
			}
		}


		public Boolean IsPrediacteInGrids(BasePredicate bp)
		{
			return (predicateViewerMain.IsItemInGrid(bp) || predicateViewerExclude.IsItemInGrid(bp));
		}

		/// <summary>
		/// Only the include grid is checked; exclude criteria do not count.
		/// </summary>
		public Boolean IsEmpty()
		{
			return predicateViewerMain.IsEmpty();
		}
		
		#region private methods

		/// <summary>
		/// Rebuild the exclude/include views
		/// </summary>
		private void _RebulidPredicateView()
		{			
			// Cleared first so a NOT node from an earlier tree is not carried into this one.
			_unloadedExcludedPredicate = null;
			if (_predicate == null)
			{
				return;
			}

			ComplexPredicate iCP = null;
			ComplexPredicate nCP = null;
			
			// Only complex children are read; if several match, the last NOT child and the last
			// non-NOT child are used.
			foreach (BasePredicate bp in _predicate.Children)
			{
				if (bp.Type == PredicateTypes.Complex)
				{
					ComplexPredicate cp = bp as ComplexPredicate;
					if (cp.Operator == PredicateOps.NOT)
					{
						nCP = cp;
					}
					else
					{
						iCP = cp;
					}
				}
			}

			if (nCP != null)
			{
				// The loaded NOT node is kept as it is, unless the exclude grid shows it below. Then
				// it is reused as the holder, so the getter writes back into the same object
				// instead of the fresh holder made in Init.
				_unloadedExcludedPredicate = nCP;

				// The exclude grid can show a NOT node only when it has exactly one child that is
				// itself complex, e.g. NOT{AND{c}}. Any other shape stays in
				// _unloadedExcludedPredicate.
				if (nCP.Children.Count == 1)
				{
					foreach (BasePredicate bp in nCP.Children)
					{
						if (bp.Type == PredicateTypes.Complex)
						{
							_ExcludedPredicateHolder = nCP;
							_unloadedExcludedPredicate = null;
							predicateViewerExclude.CurPredicate = (ComplexPredicate)bp;
							if (predicateViewerExclude.CurPredicate.Children.Count > 0)
							{
								// Opens the exclude pane only when the loaded predicate has
								// children; since the pane is closed here, ExcludeClick opens it
								// with no prompt.
								ExcludeShowing = true;
							}
						}
					}
				}
			}

			if (iCP != null)
			{
				predicateViewerMain.CurPredicate = iCP;
			}
		}

		private void _RemoveExludingPredicates()
		{
			if (_predicate == null)
			{
				return;
			}

			ComplexPredicate nCP = null;

			List<BasePredicate> deletedPredicates = new List<BasePredicate>();

			// The last NOT child of the root is the one removed.
			foreach (BasePredicate bp in _predicate.Children)
			{
				if (bp.Type == PredicateTypes.Complex)
				{
					ComplexPredicate cp = bp as ComplexPredicate;
					if (cp.Operator == PredicateOps.NOT)
					{
						nCP = cp;
						deletedPredicates.AddRange(PredicatesUtils.GetFlatPredicateList(cp));
					}
				}
			}
			_predicate.Children.Remove(nCP);
		}


		/// <summary>
		/// Toggles the exclude pane. Closing it while the exclude grid has criteria asks first, and
		/// answering No leaves the pane open and the tree unchanged.
		/// </summary>
		private void ExcludeClick(object sender, EventArgs e)
		{			
			//User is closing the exclude window and has filled critria
			if (_excludeShowing && (!predicateViewerExclude.IsEmpty()))
			{
                System.Windows.Forms.DialogResult result = MessageBoxUtils.ShowWarning(_warnMessage, _warnCaption, System.Windows.Forms.MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
				{
					return;
				}
				// The NOT node is taken out of the root before listeners are told, so they see the
				// tree without it.
				_RemoveExludingPredicates();
				if (RemoveExcludingPredicates != null)
				{
					RemoveExcludingPredicates(sender, e);
				}
			}

			_excludeShowing = !_excludeShowing;

			predicateViewerExclude.Visible = _excludeShowing;

			_mainsplitter.Visible = _excludeShowing;

			if (_excludeShowing)
			{
				// The pane opens at half the control's height, e.g. 373 / 2 = 186 pixels.
				predicateViewerExclude.Height = this.Height / 2;
				predicateViewerMain.LabelLinkExclude.Visible = false;
			}
			else
			{
				predicateViewerExclude.Height = 0;
				predicateViewerMain.LabelLinkExclude.Visible = true;
				// Closing empties the exclude grid, so the next read wraps an empty predicate.
				predicateViewerExclude.ClearAll();
			}
		}

		private void _MainSelectedRowsChanged(object sender, EventArgs e)
		{
			// Clearing the other grid keeps the selection in one grid only, which SelectedRow and
			// SelectedViewer rely on.
			predicateViewerExclude.ClearSelectedRows();
			_SelectedRowsChanged(sender, e);
		}

		private void _ExcludeSelectedRowsChanged(object sender, EventArgs e)
		{
			predicateViewerMain.ClearSelectedRows();
			_SelectedRowsChanged(sender, e);
		}

		private void _SelectedRowsChanged(object sender, EventArgs e)
		{
			if (OnSelectedItemChanged != null)
			{
				OnSelectedItemChanged(this, null);
			}
		}

		/// <summary>
		/// ExcludeClick is called only when the state must change, since it always toggles. Setting
		/// false can still leave the pane open if the user declines the prompt.
		/// </summary>
		private void _SetExcludeShow(Boolean bValue)
		{
			if (bValue)
			{
				if (!_excludeShowing)
				{
					this.ExcludeClick(predicateViewerMain.LabelLinkExclude, null);
				}
			}
			else
			{
				if (_excludeShowing)
				{
					this.ExcludeClick(predicateViewerMain.LabelLinkExclude, null);
				}
			}
		}

		/// <summary>
		/// Forwards double-clicks from either grid with that grid as sender, so handlers can tell
		/// which grid was clicked.
		/// </summary>
		private void DoubleClickHandler(object sender, EventArgs e)
		{
			if (this.GridPredicateDoubleClick != null)
			{
				this.GridPredicateDoubleClick(sender, e);
			}
		}

		#endregion
	}
}
