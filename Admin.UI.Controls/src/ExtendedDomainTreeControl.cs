/*
 * Wraps a DomainTree in a three-tab panel: a tree tab, a search-by-name tab and a search-by-user
 * tab. Each tab has its own object-type filter combo, and all three combos share one set of item
 * objects that the selection handlers keep at the same index. The apply tools, Enter in the name
 * box and every set of InitialFilter raise ApplyButtonClicked, so the host runs the search and
 * reads the filters back. Construction only builds the controls; Initialize must then open the
 * resources, localize the texts and attach the tree logic. Refresh and synchronization disable the
 * control under a wait cursor until the tree reports back, and ExtendedDomainTreeState captures
 * and reapplies the filter, text, tree and tab settings.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;

using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Qios.DevSuite.Components;
using Caltavex.Utils.Resources;
using System.Resources;
using Caltavex.UI.Common.Utils;

#endregion

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// Summary description for ExtendedDomainTreeControl.
	/// </summary>
	public class ExtendedDomainTreeControl : UserControl
	{
		#region Types

		#region ExtendedDomainTreeState

		/// <summary>
		/// Snapshot of the panel's filter, search and tree settings that can be taken from one
		/// control and applied to the same or another control later.
		/// </summary>
		public class ExtendedDomainTreeState
		{
			/// <summary>
			/// As read from SelectedFilter, this can be a combined flag value, such as the whole
			/// available set when "All" was chosen, or Forest | Domain for the domain item.
			/// </summary>
			private DirectoryObject.ObjectType selectedFilter_;
			/// <summary>
			/// Written back through AvailableFilters, which decides which items exist in the combos
			/// before the selection is restored.
			/// </summary>
			private DirectoryObject.ObjectType availableFilters_;
			private bool exactMatch_;
			/// <summary>
			/// Name-tab box text. FromDomainTree keeps whatever it is given, null included; Apply
			/// passes it to FilterByNameText, which turns null into an empty string.
			/// </summary>
			private string filterByNameText_;
			/// <summary>
			/// Opaque to this class: it is taken from DomainTree.GetState and handed back to
			/// DomainTree.ApplyState.
			/// </summary>
			private DomainTreeState domainTreeState_;
			/// <summary>
			/// Records which tab was active. Apply selects the page whose Tag equals this value.
			/// </summary>
			private SearchType searchType_;

			/// <summary>
			/// Instances come only from FromTree, FromDomainTree or Clone, so every field is always
			/// set by one of them.
			/// </summary>
			private ExtendedDomainTreeState() { /* EMPTY */ }

			/// <summary>
			/// Captures only the name-tab text and exact-match flag; the user-tab text, its
			/// exact-match flag and both split flags are not part of the state.
			/// </summary>
			public static ExtendedDomainTreeState FromTree(ExtendedDomainTreeControl tree)
			{
				// Checked first, because every later line reads members of the given control.
				if (tree == null)
					throw new ArgumentNullException("tree");

				// The private constructor leaves every field at its default until the lines below
				// fill it.
				ExtendedDomainTreeState state = new ExtendedDomainTreeState();

				// Read from the backing field, so this is the set last passed to AvailableFilters,
				// or All if it was never set.
				state.availableFilters_ = tree.AvailableFilters;
				// SelectedFilter returns the override filter when one is set, so the snapshot
				// holds that value rather than the combo selection.
				state.selectedFilter_ = tree.SelectedFilter;
				state.exactMatch_ = tree.ExactMatch;
				state.filterByNameText_ = tree.FilterByNameText;
				// A nested class may read the private domainTree field of the outer control, which
				// is how the inner tree's own state is reached.
				state.domainTreeState_ = tree.domainTree.GetState();
				// Requires an active tab whose Tag holds a SearchType; the cast throws if there is
				// no active tab or the Tag is something else.
				state.searchType_ = (SearchType)tree.tabControl_.ActiveTabPage.Tag;

				return state;
			}

			/// <summary>
			/// Defaults: every object type offered, Computer selected.
			/// </summary>
			public static ExtendedDomainTreeState FromDomainTree(DomainTree tree)
			{
				// Goes through the four-argument overload. The result therefore has the tree tab
				// active, an empty name text and exact match on.
				return FromDomainTree(tree, DirectoryObject.ObjectType.All, DirectoryObject.ObjectType.Computer);
			}

			/// <summary>
			/// Builds a state from a bare DomainTree with chosen filters. The search type and name
			/// text get their defaults from the five-argument overload.
			/// </summary>
			public static ExtendedDomainTreeState FromDomainTree(DomainTree tree, DirectoryObject.ObjectType availableFilters, DirectoryObject.ObjectType selectedFilter)
			{
				// Defaults: tree tab active and an empty name filter.
				return FromDomainTree(tree, availableFilters, selectedFilter, SearchType.OU, String.Empty);
			}

			/// <summary>
			/// Values are stored as passed, with no check beyond the null test on tree, so each
			/// argument is taken exactly as it will later be applied.
			/// </summary>
			public static ExtendedDomainTreeState FromDomainTree(DomainTree tree, DirectoryObject.ObjectType availableFilters, DirectoryObject.ObjectType selectedFilter, SearchType searchType, string filterByName)
			{
				if (tree == null)
					throw new ArgumentNullException("tree");

				ExtendedDomainTreeState state = new ExtendedDomainTreeState();

				state.availableFilters_ = availableFilters;
				state.selectedFilter_ = selectedFilter;
				// Exact match is always true for a state built from a bare DomainTree.
				state.exactMatch_ = true;
				state.domainTreeState_ = tree.GetState();
				state.searchType_ = searchType;
				state.filterByNameText_ = filterByName;

				return state;
			}

			/// <summary>
			/// Copies every field, so the copy can be applied to a control while the original is
			/// kept unchanged.
			/// </summary>
			public ExtendedDomainTreeState Clone()
			{
				ExtendedDomainTreeState state = new ExtendedDomainTreeState();

				state.availableFilters_ = availableFilters_;
				state.selectedFilter_ = selectedFilter_;
				state.exactMatch_ = exactMatch_;
				state.filterByNameText_ = filterByNameText_;
				// The nested tree state is cloned through its own Clone; the other fields are
				// value types or an immutable string.
				state.domainTreeState_ = domainTreeState_.Clone();
				state.searchType_ = searchType_;

				return state;
			}

			/// <summary>
			/// Pushes each field through the control's public setters, so the same side effects run
			/// as when a caller sets them one by one.
			/// </summary>
			public void Apply(ExtendedDomainTreeControl tree)
			{
				if (tree == null)
					throw new ArgumentNullException("tree");

				// Available filters must be applied before the selected filter, because setting
				// them rebuilds all three combos and resets the selection to the first item.
				tree.AvailableFilters = availableFilters_;
				// Resolved through ObjectTypeToFilterItem_; a value equal to the available set
				// selects the "All" item.
				tree.SelectedFilter = selectedFilter_;
				tree.ExactMatch = exactMatch_;
				// Neither of these setters raises ApplyButtonClicked, so applying a state does not
				// start a search on its own.
				tree.FilterByNameText = filterByNameText_;
				// Reaches the private domainTree field of the target control to restore the inner
				// tree.
				tree.domainTree.ApplyState(domainTreeState_);
				// Applied last; if no current tab carries this search type, the active tab is left
				// as it was.
				tree.ActiveSearchType = searchType_;
			}
		}

		#endregion

		#region SearchType

		/// <summary>
		/// Each tab page stores one of these values in its Tag, which is how the active tab maps to
		/// a search type.
		/// </summary>
		public enum SearchType
		{
			/// <summary>
			/// Tag value of the tree tab, assigned in InitializeComponent.
			/// </summary>
			OU = 0,
			/// <summary>
			/// Tag value of the name tab.
			/// </summary>
			Name = 1,
			/// <summary>
			/// Tag value of the user tab. No alias maps to it.
			/// </summary>
			ByUser = 2,
			// The names other versions give the tree and the text tabs.
			Location = OU,
			FullTree = OU,
			Tree = OU,
			/// <summary>
			/// Each of these equals Name, so all of them select the name tab.
			/// </summary>
			Text = Name,
			CONTAINS_TEXT_SEARCH = Name,
			Filter = Name,
			ByFilter = Name,
		}

		#endregion

		#region Strings

		/// <summary>
		/// Resource keys that Localize looks up. Each constant's value is its own name, so a key
		/// can only be renamed together with its resource entry.
		/// </summary>
		private static class Strings
		{
			public const string ExtendedDomainTreeControl_lblFilterByOU = "ExtendedDomainTreeControl_lblFilterByOU";
			public const string ExtendedDomainTreeControl_topMenuItemFind = "ExtendedDomainTreeControl_topMenuItemFind";
			public const string ExtendedDomainTreeControl_topMenuItemRefresh = "ExtendedDomainTreeControl_topMenuItemRefresh";
			public const string ExtendedDomainTreeControl_topMenuItemSynchronize = "ExtendedDomainTreeControl_topMenuItemSynchronize";
			public const string ExtendedDomainTreeControl_lblFilterByName = "ExtendedDomainTreeControl_lblFilterByName";
			public const string ExtendedDomainTreeControl_filterCbComputers = "ExtendedDomainTreeControl_filterCbComputers";
			public const string ExtendedDomainTreeControl_filterCbUsers = "ExtendedDomainTreeControl_filterCbUsers";
			public const string ExtendedDomainTreeControl_filterCbGroups = "ExtendedDomainTreeControl_filterCbGroups";
			public const string ExtendedDomainTreeControl_filterCbOUs = "ExtendedDomainTreeControl_filterCbOUs";
			public const string ExtendedDomainTreeControl_filterCbDomains = "ExtendedDomainTreeControl_filterCbDomains";
			public const string ExtendedDomainTreeControl_filterCbAll = "ExtendedDomainTreeControl_filterCbAll";
			public const string ExtendedDomainTreeControl_exactMatchCB = "ExtendedDomainTreeControl_exactMatchCB";
			public const string ExtendedDomainTreeControl_splitNamesCB = "ExtendedDomainTreeControl_splitNamesCB";
			public const string ExtendedDomainTreeControl_ToolbarApply = "ExtendedDomainTreeControl_ToolbarApply";
			/// <summary>
			/// The name and user tabs share this help key, and they also share the exact-match,
			/// split and apply keys; only the title keys differ.
			/// </summary>
			public const string ExtendedDomainTreeControl_splitNamesCBHelp = "ExtendedDomainTreeControl_splitNamesCBHelp";
			public const string ExtendedDomainTreeControl_lblFilterByUser = "ExtendedDomainTreeControl_lblFilterByUser";
		}
		#endregion

		#region FilterImageDefs

		/// <summary>
		/// Image names and combo image indexes for the object-type filter items.
		/// </summary>
		private static class FilterImageDefs
		{
			/// <summary>
			/// File names that GetResourceImage appends to the namespace plus ".Images." to form a
			/// manifest resource name.
			/// </summary>
			public const string COMPUTER_IMG = "ObjectType-Computer.gif";
			public const string MOBILE_IMG = "ObjectType-MobileDevice.gif";
			public const string USER_IMG = "ObjectType-User.gif";
			public const string GROUP_IMG = "ObjectType-Group.gif";
			public const string DOMAIN_IMG = "ObjectType-Domain.gif";
			public const string OU_IMG = "ObjectType-OU.gif";

			// Microsoft has a flaw that we can't set the image spot to -1
			// so thats why it looks wrong in the code
			public const int AllImg = -1;
			/// <summary>
			/// Each index must equal the position at which InitFilterItems_ adds that image to
			/// every combo, because ImageIndexToObjectType_ maps a selected item back to its type
			/// by this number.
			/// </summary>
			public const int ComputerImg = 0;
			public const int UserImg = 1;
			public const int GroupImg = 2;
			public const int OUImg = 3;
			public const int DomainImg = 4;
			/// <summary>
			/// Six images, indexes 0 to 5. A new type needs the next free index and an image added
			/// at that same position in every combo.
			/// </summary>
			public const int MobileDeviceImg = 5;
		}

		#endregion

		#endregion Types

		#region Fields

		#region Logic

		/// <summary>
		/// Each item object is placed in all three combos, so Localize sets each text once and that
		/// text serves all three lists.
		/// </summary>
		private ImageComboItem computerFilterItem_;
		private ImageComboItem userFilterItem_;
		private ImageComboItem groupFilterItem_;
		private ImageComboItem ouFilterItem_;
		private ImageComboItem domainFilterItem_;
		private ImageComboItem mobileDeviceFilterItem_;
		/// <summary>
		/// Stands for the current available set. ImageIndexToObjectType_ recognises it by its image
		/// index of -1.
		/// </summary>
		private ImageComboItem allFilterItem_;

		/// <summary>
		/// Flag set of the object types the combos offer; it is also what the "All" item stands
		/// for.
		/// </summary>
		private DirectoryObject.ObjectType availableFilters_ = DirectoryObject.ObjectType.All;

		// used to override the filter when used in Active directory new directory wizard
		private DirectoryObject.ObjectType overideFilter_ = DirectoryObject.ObjectType.All;

		#endregion
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		/// <summary>
		/// The inner tree that does the directory work. Most of the tree-related members of this
		/// control forward to it.
		/// </summary>
		private DomainTree domainTree;
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar toolbarTop;
		private Xceed.SmartUI.Controls.ToolBar.MenuTool topMenuItemMain;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem topMenuItemFind;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem topMenuItemRefresh;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem topMenuItemSynchronize;
		/// <summary>
		/// Name-tab search box. ProcessCmdKey turns Enter here into ApplyButtonClicked.
		/// </summary>
		private Xceed.Editors.WinTextBox txtFilterText;
		/// <summary>
		/// User-tab search box. Enter in this box is not turned into an apply.
		/// </summary>
		private Xceed.Editors.WinTextBox txtUsersFilterText;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Opened by Initialize and read only by Localize.
		/// </summary>
		private ResourceManager resourceManager_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFilterByOU;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFilterByName;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFilterByUser;

		// context menu objects
		private Xceed.SmartUI.Controls.ToolBar.MixedTool mixedTool1;
		private Xceed.SmartUI.Controls.ToolBar.MenuTool menuToolApply;

		// toolbar objects
		private Xceed.SmartUI.Controls.ToolBar.Tool toolApply;
		private Xceed.SmartUI.Controls.ToolBar.Tool userToolApply;
		/// <summary>
		/// Holds the tree, name and user pages. AvailableTabs and InitialFilter add or remove pages
		/// from its Controls, and each page's Tag gives its SearchType.
		/// </summary>
		private QTabControl tabControl_;
		private QTabPage treeTab_;
		private QTabPage nameTab_;
		private QTabPage userTab_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout2;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout userGridBagLayout2;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel searchByNameLbl_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel searchByUsersLbl_;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool1;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool userSeparatorTool1;
		private Xceed.SmartUI.Controls.ToolBar.LabelTool applyLbl_;
		private Xceed.SmartUI.Controls.ToolBar.LabelTool userApplyLbl_;
		private System.Windows.Forms.Panel titlePanel_;
		private System.Windows.Forms.Panel userTitlePanel_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout titlePanelLayout_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout userTitlePanelLayout_;
		private System.Windows.Forms.Panel titleTopPanel_;
		private System.Windows.Forms.Panel titleBottomPanel_;
		private System.Windows.Forms.Panel titleCenterPanel_;
		private System.Windows.Forms.Panel userTitleTopPanel_;
		private System.Windows.Forms.Panel userTitleBottomPanel_;
		private System.Windows.Forms.Panel userTitleCenterPanel_;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel usersPanel1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout titleCenterPanelLayout_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout userTitleCenterPanelLayout_;
		private System.Windows.Forms.Panel titleGraySeparatorPanel_;
		private System.Windows.Forms.Panel userTitleGraySeparatorPanel_;
		private System.Windows.Forms.Panel treeTitlePanel_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout treeTitlePanelLayout_;
		private System.Windows.Forms.Panel treeTitleTopPanel_;
		private System.Windows.Forms.Panel treeTitleCenterPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout treeTitleCenterPanelLayout_;
		private System.Windows.Forms.Panel treeTitleBottomPanel_;
		private System.Windows.Forms.Panel treeTitlePlaceHolder_;
		private System.Windows.Forms.Panel treeTitleWhiteSeparator_;
		private System.Windows.Forms.Panel treeTitleGraySeparator_;
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar treeGoToolbar_;
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar searchByNameToolbar_;
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar searchByUsersToolbar_;
		private Xceed.SmartUI.Controls.ToolBar.Tool treeGoTool_;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool treeSeparatorTool_;
		private Xceed.SmartUI.Controls.ToolBar.LabelTool treeApplyLabel_;
		/// <summary>
		/// Set as a drop-down list in the designer, so only listed items can be picked.
		/// </summary>
		private ImageCombo filterCbByName_;
		private ImageCombo filterCbByUsers_;
		private System.Windows.Forms.Panel titlePlaceHolderPanel_;
		private System.Windows.Forms.Panel userTitlePlaceHolderPanel_;
		/// <summary>
		/// The combo that SelectedFilter reads when no override is set.
		/// </summary>
		private ImageCombo filterCbByOU_;
		/// <summary>
		/// Checked by default in the designer. It is read and written only through SplitNames and
		/// is not part of the state snapshot.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox splitNamesCB_;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox splitUsersCB_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblSplitNamesHelp;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblSplitUsersHelp;
		private System.Windows.Forms.Panel pnlNameTab;
		private System.Windows.Forms.Panel pnlUserTab;
		private System.Windows.Forms.Panel pnlNameForScroll;
		private System.Windows.Forms.Panel pnlUserForScroll;

		/// <summary>
		/// Unchecked by default. It is saved and restored by ExtendedDomainTreeState, unlike
		/// exactUsersMatchCB_.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox exactMatchCB_;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox exactUsersMatchCB_;

		#endregion

		#region Events

		#region ApplyButtonClicked

		/// <summary>
		/// Raised by the three apply tools, by Enter in the name box and by every set of
		/// InitialFilter, always with this control as the sender.
		/// </summary>
		public event System.EventHandler ApplyButtonClicked;

		#endregion

		#region TreeRefreshed

		/// <summary>
		/// Raised only after the inner tree's refresh returns normally, whether the refresh came
		/// from the menu, F5, RefreshTree or a finished synchronization.
		/// </summary>
		public event System.EventHandler TreeRefreshed;

		#endregion

		#region ShowContextMenu

		/// <summary>
		/// Relayed from the inner tree with the tree's Location added to the reported point.
		/// </summary>
		public event ContextMenuHandler ShowContextMenu;

		#endregion

		#region OperationAborted

		/// <summary>
		/// Raised when the inner tree aborts an operation and when a synchronization ends with an
		/// exception. The original sender is passed on in both cases.
		/// </summary>
		public event OperationAbortedEventHandler OperationAborted;

		#endregion

		#region ActiveTabChanged

		/// <summary>
		/// Raised whenever the tab control reports an active-page change. The sender is this
		/// control, not the tab control.
		/// </summary>
		public event System.EventHandler ActiveTabChanged;

		#endregion
		#endregion

		#region Properties

		#region AvailableFilters

		/// <summary>
		/// Example: User | Group gives the items All, Group, User in each combo, with All selected.
		/// User alone gives just the User item, selected, with the combos hidden.
		/// </summary>
		public DirectoryObject.ObjectType AvailableFilters
		{
			get { return this.availableFilters_; }
			// Rebuilds the three filter combos with the same shared items in the same order, so
			// the selection handlers can keep them in step by index alone.
			set
			{
				// Stored first, so the "All" item already maps to the new set when the selection
				// is reset at the end.
				this.availableFilters_ = value;
				// Clearing drops the order set up by InitFilterItems_, where "All" came last; from
				// here on it comes first.
				filterCbByName_.Items.Clear();
				filterCbByUsers_.Items.Clear();
				filterCbByOU_.Items.Clear();

				// "All" always goes first; the order afterwards is domain, OU, group, user,
				// computer, mobile device.
				filterCbByName_.Items.Add(this.allFilterItem_);
				filterCbByUsers_.Items.Add(this.allFilterItem_);
				filterCbByOU_.Items.Add(this.allFilterItem_);

				// The domain item stands for both Domain and Forest, so either flag makes it
				// appear.
				if (((DirectoryObject.ObjectType.Domain | DirectoryObject.ObjectType.Forest) & value) != DirectoryObject.ObjectType.Unknown)
				{
					filterCbByName_.Items.Add(this.domainFilterItem_);
					filterCbByUsers_.Items.Add(this.domainFilterItem_);
					filterCbByOU_.Items.Add(this.domainFilterItem_);
				}
				if ((value & DirectoryObject.ObjectType.OrganizationalUnit) != DirectoryObject.ObjectType.Unknown)
				{
					filterCbByName_.Items.Add(this.ouFilterItem_);
					filterCbByUsers_.Items.Add(this.ouFilterItem_);
					filterCbByOU_.Items.Add(this.ouFilterItem_);
				}
				if ((value & DirectoryObject.ObjectType.Group) != DirectoryObject.ObjectType.Unknown)
				{
					filterCbByName_.Items.Add(this.groupFilterItem_);
					filterCbByUsers_.Items.Add(this.groupFilterItem_);
					filterCbByOU_.Items.Add(this.groupFilterItem_);
				}
				if ((value & DirectoryObject.ObjectType.User) != DirectoryObject.ObjectType.Unknown)
				{
					filterCbByName_.Items.Add(this.userFilterItem_);
					filterCbByUsers_.Items.Add(this.userFilterItem_);
					filterCbByOU_.Items.Add(this.userFilterItem_);
				}
				if ((value & DirectoryObject.ObjectType.Computer) != DirectoryObject.ObjectType.Unknown)
				{
					filterCbByName_.Items.Add(this.computerFilterItem_);
					filterCbByUsers_.Items.Add(this.computerFilterItem_);
					filterCbByOU_.Items.Add(this.computerFilterItem_);
				}
				if ((value & DirectoryObject.ObjectType.MobileDeviceUser) != DirectoryObject.ObjectType.Unknown)
				{
					filterCbByName_.Items.Add(this.mobileDeviceFilterItem_);
					filterCbByUsers_.Items.Add(this.mobileDeviceFilterItem_);
					filterCbByOU_.Items.Add(this.mobileDeviceFilterItem_);
				}

				// Two items means "All" plus exactly one type; "All" would add nothing, so it is
				// removed and the combos are hidden. With no matching flag only "All" remains and
				// the combos stay visible.
				if (2 == this.filterCbByName_.Items.Count)
				{
					this.filterCbByName_.Items.Remove(this.allFilterItem_);
					this.filterCbByName_.Visible = false;

					this.filterCbByUsers_.Items.Remove(this.allFilterItem_);

					this.filterCbByUsers_.Visible = false;


					this.filterCbByOU_.Items.Remove(this.allFilterItem_);

					this.filterCbByOU_.Visible = false;
				}
				else
				{
					this.filterCbByName_.Visible = true;

					this.filterCbByUsers_.Visible = true;

					this.filterCbByOU_.Visible = true;
				}

				// Index 0 is "All", or the single remaining type when "All" was removed.
				this.filterCbByName_.SelectedIndex = 0;
				this.filterCbByUsers_.SelectedIndex = 0;
				this.filterCbByOU_.SelectedIndex = 0;
			}
		}

		#endregion

		#region GoButtonEnabled
		/// <summary>
		/// Gets or sets a value indicating whether the GO button is enabled or disabled.
		/// </summary>
		/// <value></value>
		public bool GoButtonEnabled
		{
			get { return this.treeGoTool_.Enabled; }
			// The getter reads only the tree tab's tool; the setter keeps all three apply tools
			// alike.
			set
			{
				this.treeGoTool_.Enabled = value;
				this.toolApply.Enabled = value;
				this.userToolApply.Enabled = value;
			}
		}
		#endregion

		#region ExactMatch

		/// <summary>
		/// Covers the name tab only. The user tab has its own flag, ExactUsersMatch.
		/// </summary>
		public bool ExactMatch
		{
			get { return this.exactMatchCB_.Checked; }
			set { this.exactMatchCB_.Checked = value; }
		}

		/// <summary>
		/// Not part of ExtendedDomainTreeState, so a saved state does not restore it.
		/// </summary>
		public bool ExactUsersMatch
		{
			get { return this.exactUsersMatchCB_.Checked; }
			set { this.exactUsersMatchCB_.Checked = value; }
		}

		#endregion

		#region SplitNames

		public bool SplitNames
		{
			get { return this.splitNamesCB_.Checked; }
			set { this.splitNamesCB_.Checked = value; }
		}

		public bool SplitUserNames
		{
			get { return this.splitUsersCB_.Checked; }
			set { this.splitUsersCB_.Checked = value; }
		}

		/// <summary>
		/// Write-only. Non-empty text narrows the name combo to a single hidden item and takes the
		/// tree tab out before the search event is raised.
		/// </summary>
		public string InitialFilter
		{
			set
			{
				// A null value is stored as an empty string.
				this.txtFilterText.TextBoxArea.Text = (value != null) ? value : string.Empty;
				// Compares the stored text, so a null or empty value skips the whole block and
				// only raises the event.
				if (this.txtFilterText.TextBoxArea.Text != string.Empty)
				{
					// Only the name combo is cleared; the tree and user combos keep their items.
					this.filterCbByName_.Items.Clear();
					ImageComboItem objType = null;

					// Users are preferred; the domain item is used only when users are not
					// available but OUs, domains or forests are.
					if ((availableFilters_ & DirectoryObject.ObjectType.User) != DirectoryObject.ObjectType.Unknown)
					{
						objType = userFilterItem_;
					}
					else if (((availableFilters_ & DirectoryObject.ObjectType.OrganizationalUnit) != DirectoryObject.ObjectType.Unknown)
					|| ((availableFilters_ & DirectoryObject.ObjectType.Domain) != DirectoryObject.ObjectType.Unknown)
					|| ((availableFilters_ & (DirectoryObject.ObjectType.OrganizationalUnit | DirectoryObject.ObjectType.Domain | DirectoryObject.ObjectType.Forest)) != DirectoryObject.ObjectType.Unknown))
					{
						objType = domainFilterItem_;
					}
					this.filterCbByName_.Items.Add(objType);
					this.filterCbByName_.SelectedItem = objType;
					this.filterCbByName_.Visible = false;

					// With text given, the tree tab is taken out of the tab control.
					this.tabControl_.Controls.Remove(this.treeTab_);

					foreach (QTabPage page in this.tabControl_.Controls)
					{
						if (SearchType.OU.Equals(page.Tag))
						{
							this.tabControl_.ActiveTabPage = page;
							break;
						}
					}
				}
				// Raised on every set, including an empty or null value, so setting this property
				// also starts a search.
				if (ApplyButtonClicked != null)
					ApplyButtonClicked(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Neither the getter nor the setter starts a search.
		/// </summary>
		public string FilterByNameText
		{
			get { return this.txtFilterText.TextBoxArea.Text; }
			set { this.txtFilterText.TextBoxArea.Text = (value != null) ? value : string.Empty; }
		}

		/// <summary>
		/// Not captured by ExtendedDomainTreeState.
		/// </summary>
		public string FilterByUsersText
		{
			get { return this.txtUsersFilterText.TextBoxArea.Text; }
			set { this.txtUsersFilterText.TextBoxArea.Text = (value != null) ? value : string.Empty; }
		}

		/// <summary>
		/// Write-only. Sets the instruction label above the name box.
		/// </summary>
		public string SearchByNameText
		{
			set { this.searchByNameLbl_.Text = value; }
		}

		/// <summary>
		/// The same text goes to the title label and the tab button. Localize sets both from
		/// resources too, so a value set before Initialize is overwritten.
		/// </summary>
		public string SearchByNameTitle
		{
			set
			{
				this.lblFilterByName.Text = value;

				this.nameTab_.Text = value;
			}
		}

		public string SearchByUsersText
		{
			set { this.searchByUsersLbl_.Text = value; }
		}

		public SearchType ActiveSearchType
		{
			// Throws if there is no active tab or its Tag is not a SearchType.
			get { return (SearchType)this.tabControl_.ActiveTabPage.Tag; }

			set
			{
				// Matches the value against each tab's Tag; if no tab in the control matches,
				// nothing changes.
				foreach (QTabPage page in this.tabControl_.Controls)
				{
					// Only pages currently in the tab control are searched, so a tab taken out by
					// AvailableTabs or InitialFilter cannot be selected here.
					if (value.Equals(page.Tag))
					{
						this.tabControl_.ActiveTabPage = page;
						break;
					}
				}
			}
		}
		#endregion

		#region TreeSelection

		#region FullyCheckedPaths

		/// <summary>
		/// Forwarded unchanged from the inner tree and hidden from the designer's property grid.
		/// </summary>
		[Browsable(false)]
		public uint[] FullyCheckedPaths
		{
			get { return this.domainTree.FullyCheckedPaths; }
		}

		#endregion

		#region CheckedPaths

		/// <summary>
		/// The setter hands the array to the inner tree. The designer starts the tree with an empty
		/// array.
		/// </summary>
		[Browsable(false)]
		public uint[] CheckedPaths
		{
			get { return this.domainTree.CheckedPaths; }
			set { this.domainTree.CheckedPaths = value; }
		}

		#endregion

		#region SelectedPaths

		[Browsable(false)]
		public uint[] SelectedPaths
		{
			get
			{
				// ToArray gives the caller its own array, so changing that array does not touch
				// the tree's collection.
				return this.domainTree.SelectedPaths.ToArray();
			}
		}

		#endregion

		#region SelectedNode

		[Browsable(false)]
		public DirectoryObject SelectedNode
		{
			get
			{
				// Checked only in debug builds; release builds return whatever the tree holds,
				// null included.
				Debug.Assert(this.domainTree.SelectedNode != null);
				return this.domainTree.SelectedNode;
			}
		}

		#endregion

		#region SelectedNodes

		[Browsable(false)]
		public List<DirectoryObject> SelectedNodes
		{
			get
			{
				return this.domainTree.SelectedNodes;
			}
		}

		#endregion

		#region SelectedFilter

		/// <summary>
		/// Example: with the domain item chosen and no override, the result is Forest | Domain;
		/// with "All" chosen it is the available set.
		/// </summary>
		[Browsable(false)]
		public DirectoryObject.ObjectType SelectedFilter
		{
			get
			{
				// Any override other than All takes precedence over the combo selection.
				if (this.overideFilter_ != DirectoryObject.ObjectType.All)
				{
					return this.overideFilter_;
				}
				// Reads only the tree-tab combo; the selection handlers keep the other two at the
				// same index.
				ImageComboItem imgComboItem = this.filterCbByOU_.SelectedItem as ImageComboItem;

				if (imgComboItem == null)
				{
					// Unknown is returned when nothing is selected.
					return DirectoryObject.ObjectType.Unknown;
				}

				return this.ImageIndexToObjectType_(imgComboItem.ImageIndex);
			}

			set
			{
				// Null for a combined flag value that is neither the available set nor one of the
				// listed types.
				ImageComboItem objType = this.ObjectTypeToFilterItem_(value);

				this.filterCbByName_.SelectedItem = objType;
				this.filterCbByUsers_.SelectedItem = objType;
				this.filterCbByOU_.SelectedValue = objType;
			}
		}
		#endregion

		#region AvailableTabs

		/// <summary>
		/// Write-only. Pages are added back in the order tree, name, user; for example, Name | User
		/// keeps all three tabs and Name alone drops the user tab.
		/// </summary>
		[Browsable(false)]
		public SearchByType AvailableTabs
		{
			set
			{
				// The tree tab is always kept; the name and user tabs are added back only when
				// their flags are set.
				QTabPage activeTab = this.tabControl_.ActiveTabPage;
				this.tabControl_.Controls.Clear();
				this.tabControl_.Controls.Add(this.treeTab_);

				if ((value & SearchByType.Name) == SearchByType.Name)
				{
					this.tabControl_.Controls.Add(this.nameTab_);
				}

				if ((value & SearchByType.User) == SearchByType.User)
				{
					this.tabControl_.Controls.Add(this.userTab_);
				}

				// The previously active tab is restored only if it is still present.
				if (this.tabControl_.Controls.Contains(activeTab))
				{
					this.tabControl_.ActiveTabPage = activeTab;
				}
			}
		}

		#endregion

		/// <summary>
		/// Write-only. Shows or hides all three combos together; the next set of AvailableFilters
		/// decides their visibility again.
		/// </summary>
		public bool ShowFilterComboboxes
		{
			set { this.filterCbByOU_.Visible = this.filterCbByName_.Visible = this.filterCbByUsers_.Visible = value; }
		}

		#endregion

		#endregion
		#region public methods

		#region Ctors

		/// <summary>
		/// Only builds the controls. Initialize must still be called to load the texts and attach
		/// the tree logic.
		/// </summary>
		public ExtendedDomainTreeControl()
		{
			// InitializeComponent must run first, because Init and InitFilterItems_ use the
			// controls it creates; Init also sets the tool images that Localize later measures.
			InitializeComponent();
			Init();
			InitFilterItems_();
			// DoubleBuffer together with AllPaintingInWmPaint draws the control through an
			// off-screen buffer, during WM_PAINT only.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
		}

		#endregion

		~ExtendedDomainTreeControl()
		{
			this.domainTree.Dispose();
		}

		#region Initialize

		/// <summary>
		/// checkAllNodes is passed on to DomainTree.Init. Localize runs before the logic is
		/// attached, so the tree's texts and font are set before it is initialized.
		/// </summary>
		public void Initialize(DomainTreeLogic treeLogic, bool checkAllNodes)
		{
			// Must be called before the control is used, because Localize needs the resource
			// manager opened here. The resource base name is the assembly name plus ".Strings".
			resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			Localize();
			Init(treeLogic, checkAllNodes);
		}

		#endregion

		/// <summary>
		/// Refreshes the tree.
		/// </summary>
		public void RefreshTree()
		{
			// Takes the same path as the Refresh menu item and F5: the control is disabled while
			// the tree reloads, and TreeRefreshed follows.
			UpdateTree_();
		}

		#region SetFocusOnName

		public void SetFocusOnName()
		{
			// Targets the name-tab box, the one box where Enter starts a search.
			this.ActiveControl = this.txtFilterText;
		}

		#endregion

		#region GetSearchDialog
		public SearchDialog GetSearchDialog()
		{
			return this.domainTree.GetSearchDialog();
		}
		#endregion

		#region GetDomainTreeState
		public DomainTreeState GetDomainTreeState()
		{
			// Returns the inner tree's state only, without the filter and tab settings that
			// GetState adds.
			return this.domainTree.GetState();
		}
		#endregion

		#region CheckAllNodes

		public void CheckAllNodes()
		{
			// Checks every node; CheckAllNodes(false) clears them instead.
			this.CheckAllNodes(true);
		}

		public void CheckAllNodes(bool isChecked)
		{
			this.domainTree.CheckAll(isChecked);
		}

		#endregion

		#region RenameByPath
		/// <summary>
		/// Changing the DN of certain node
		/// </summary>
		public bool RenameByPath(uint dnPk, string newTitle)
		{
			// dnPk identifies the node. The inner tree's result is returned unchanged.
			return this.domainTree.RenameByPath(dnPk, newTitle);
		}
		#endregion

		#region DeleteByPath
		/// <summary>
		/// Deleting certain node by DN
		/// </summary>
		public bool DeleteByPath(uint dnPk)
		{
			return this.domainTree.DeleteByPath(dnPk);
		}
		#endregion

		#region AllNodesChecked

		public bool AllNodesChecked
		{
			get { return this.domainTree.AllChecked; }
		}

		#endregion

		#region RefreshNeeded

		public bool RefreshNeeded
		{
			// Asks the inner tree on each read; this control stores nothing for it.
			get { return this.domainTree.RefreshNeeded(); }
		}

		#endregion

		#region GetState / ApplyState

		public ExtendedDomainTreeState GetState()
		{
			return ExtendedDomainTreeState.FromTree(this);
		}

		public void ApplyState(ExtendedDomainTreeState state)
		{
			// Throws for a null state here, because Apply only checks the control argument.
			if (state == null)
				throw new ArgumentNullException("state");

			state.Apply(this);
		}

		#endregion

		#region OverideFilter

		/// <summary>
		/// Any value other than All makes SelectedFilter return that value whatever the combos
		/// show. Setting All brings the combo selection back into use.
		/// </summary>
		public DirectoryObject.ObjectType OverideFilter
		{
			get
			{
				return this.overideFilter_;
			}

			set
			{
				// Only the field changes; the combos are neither updated nor hidden.
				this.overideFilter_ = value;
			}
		}

		#endregion

		#endregion

		#region Protected methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container. The layouts and toolbars were created with
			// this.components in InitializeComponent.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedDomainTreeControl));
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.tabControl_ = new Qios.DevSuite.Components.QTabControl();
			this.nameTab_ = new Qios.DevSuite.Components.QTabPage();
			this.pnlNameTab = new System.Windows.Forms.Panel();
			this.pnlNameForScroll = new System.Windows.Forms.Panel();
			this.lblSplitNamesHelp = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.splitNamesCB_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.filterCbByName_ = new System.Windows.Forms.ImageCombo();
			this.exactMatchCB_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.titlePanel_ = new System.Windows.Forms.Panel();
			this.titleCenterPanel_ = new System.Windows.Forms.Panel();
			this.titleGraySeparatorPanel_ = new System.Windows.Forms.Panel();
			this.titlePlaceHolderPanel_ = new System.Windows.Forms.Panel();
			this.lblFilterByName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.titleBottomPanel_ = new System.Windows.Forms.Panel();
			this.titleTopPanel_ = new System.Windows.Forms.Panel();
			this.searchByNameToolbar_ = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
			this.separatorTool1 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
			this.applyLbl_ = new Xceed.SmartUI.Controls.ToolBar.LabelTool("_applyLbl");
			this.toolApply = new Xceed.SmartUI.Controls.ToolBar.Tool();
			this.txtFilterText = new Xceed.Editors.WinTextBox();
			this.searchByNameLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.treeTab_ = new Qios.DevSuite.Components.QTabPage();
			this.filterCbByOU_ = new System.Windows.Forms.ImageCombo();
			this.treeGoToolbar_ = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
			this.treeSeparatorTool_ = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
			this.treeApplyLabel_ = new Xceed.SmartUI.Controls.ToolBar.LabelTool("_applyLbl");
			this.treeGoTool_ = new Xceed.SmartUI.Controls.ToolBar.Tool();
			this.treeTitlePanel_ = new System.Windows.Forms.Panel();
			this.treeTitleCenterPanel_ = new System.Windows.Forms.Panel();
			this.toolbarTop = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
			this.topMenuItemMain = new Xceed.SmartUI.Controls.ToolBar.MenuTool();
			this.topMenuItemFind = new Xceed.SmartUI.Controls.MenuBar.MenuItem("topMenuItemFind");
			this.topMenuItemRefresh = new Xceed.SmartUI.Controls.MenuBar.MenuItem("topMenuItemRefresh");
			this.topMenuItemSynchronize = new Xceed.SmartUI.Controls.MenuBar.MenuItem("topMenuItemSynchronize");
			this.treeTitleGraySeparator_ = new System.Windows.Forms.Panel();
			this.treeTitleWhiteSeparator_ = new System.Windows.Forms.Panel();
			this.treeTitlePlaceHolder_ = new System.Windows.Forms.Panel();
			this.lblFilterByOU = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.treeTitleBottomPanel_ = new System.Windows.Forms.Panel();
			this.treeTitleTopPanel_ = new System.Windows.Forms.Panel();
			this.domainTree = new Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree();
			this.userTab_ = new Qios.DevSuite.Components.QTabPage();
			this.pnlUserTab = new System.Windows.Forms.Panel();
			this.pnlUserForScroll = new System.Windows.Forms.Panel();
			this.lblSplitUsersHelp = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.splitUsersCB_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.filterCbByUsers_ = new System.Windows.Forms.ImageCombo();
			this.exactUsersMatchCB_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.userTitlePanel_ = new System.Windows.Forms.Panel();
			this.userTitleCenterPanel_ = new System.Windows.Forms.Panel();
			this.userTitleGraySeparatorPanel_ = new System.Windows.Forms.Panel();
			this.userTitlePlaceHolderPanel_ = new System.Windows.Forms.Panel();
			this.lblFilterByUser = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.userTitleBottomPanel_ = new System.Windows.Forms.Panel();
			this.userTitleTopPanel_ = new System.Windows.Forms.Panel();
			this.searchByUsersToolbar_ = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
			this.userSeparatorTool1 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
			this.userApplyLbl_ = new Xceed.SmartUI.Controls.ToolBar.LabelTool("applyLbl_");
			this.userToolApply = new Xceed.SmartUI.Controls.ToolBar.Tool();
			this.txtUsersFilterText = new Xceed.Editors.WinTextBox();
			this.searchByUsersLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.usersPanel1 = new System.Windows.Forms.Panel();
			this.menuToolApply = new Xceed.SmartUI.Controls.ToolBar.MenuTool("menuToolApply");
			this.separatorMenuItem1 = new Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem();
			this.mixedTool1 = new Xceed.SmartUI.Controls.ToolBar.MixedTool("mixedTool1");
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.userGridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.titlePanelLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.userTitlePanelLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.titleCenterPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.userTitleCenterPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.treeTitlePanelLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.treeTitleCenterPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tabControl_)).BeginInit();
			this.tabControl_.SuspendLayout();
			this.nameTab_.SuspendLayout();
			this.pnlNameTab.SuspendLayout();
			this.pnlNameForScroll.SuspendLayout();
			this.titlePanel_.SuspendLayout();
			this.titleCenterPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.searchByNameToolbar_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtFilterText)).BeginInit();
			this.treeTab_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeGoToolbar_)).BeginInit();
			this.treeTitlePanel_.SuspendLayout();
			this.treeTitleCenterPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.toolbarTop)).BeginInit();
			this.userTab_.SuspendLayout();
			this.pnlUserTab.SuspendLayout();
			this.pnlUserForScroll.SuspendLayout();
			this.userTitlePanel_.SuspendLayout();
			this.userTitleCenterPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.searchByUsersToolbar_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUsersFilterText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.userGridBagLayout2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.titlePanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.userTitlePanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.titleCenterPanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.userTitleCenterPanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTitlePanelLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTitleCenterPanelLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.BottomMargin = 5;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 5;
			this.gridBagLayout.HorzNearMargin = 5;
			// 
			// tabControl_
			// 
			this.tabControl_.ActiveTabPage = this.nameTab_;
			this.tabControl_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.tabControl_.Appearance.BorderWidth = 0;
			this.tabControl_.ColorScheme.TabButtonActiveBackground1.SetColor("Default", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonBackground1.SetColor("Default", System.Drawing.Color.FromArgb(240, 236, 237), false);
			this.tabControl_.ColorScheme.TabButtonBackground2.SetColor("Default", System.Drawing.Color.FromArgb(240, 236, 237), false);
			this.tabControl_.ColorScheme.TabButtonHotBackground1.SetColor("Default", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonHotBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonHotBackground1.SetColor("LunaOlive", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonHotBackground1.SetColor("LunaSilver", System.Drawing.Color.White, false);
			this.tabControl_.ColorScheme.TabButtonHotText.SetColor("Default", System.Drawing.Color.FromArgb(241, 115, 39), false);
			this.tabControl_.ColorScheme.TabStripBackground1.SetColor("Default", System.Drawing.Color.FromArgb(222, 224, 226), false);
			this.tabControl_.ColorScheme.TabStripBackground2.SetColor("Default", System.Drawing.Color.FromArgb(222, 224, 226), false);
			this.gridBagLayout.SetConstraints(this.tabControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.tabControl_.Controls.Add(this.treeTab_);
			this.tabControl_.Controls.Add(this.nameTab_);
			this.tabControl_.Controls.Add(this.userTab_);
			this.tabControl_.FocusTabButtons = false;
			this.tabControl_.FontScope = Qios.DevSuite.Components.QFontScope.ContainerControl;
			this.tabControl_.Location = new System.Drawing.Point(5, 0);
			this.gridBagLayout.SetMinimumSize(this.tabControl_, new System.Drawing.Size(152, 243));
			this.tabControl_.Name = "tabControl_";
			this.tabControl_.PersistGuid = new System.Guid("a0df0801-bbbf-40a9-a112-11b557bc2c44");
			this.gridBagLayout.SetPreferredSize(this.tabControl_, new System.Drawing.Size(152, 243));
			this.tabControl_.Size = new System.Drawing.Size(236, 507);
			this.tabControl_.TabIndex = 11;
			this.tabControl_.TabStripLeftConfiguration.ButtonAreaMargin = new Qios.DevSuite.Components.QMargin(0, 5, 0, 5);
			this.tabControl_.TabStripLeftConfiguration.ButtonConfiguration.Orientation = Qios.DevSuite.Components.QContentOrientation.Rotate90CW;
			this.tabControl_.TabStripLeftConfiguration.ButtonSpacing = -12;
			this.tabControl_.TabStripLeftConfiguration.FontStyleHot = new Qios.DevSuite.Components.QFontStyle(true, false, false, false);
			this.tabControl_.TabStripTopConfiguration.ButtonConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.TransparentCorner);
			this.tabControl_.Text = "qTabControl1";
			this.tabControl_.ActivePageChanged += new Qios.DevSuite.Components.QTabPageChangeEventHandler(this.OnTabControlActivePageChanged_);
			// 
			// nameTab_
			// 
			this.nameTab_.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.nameTab_.ButtonConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RectTransparent);
			this.nameTab_.ButtonConfiguration.AppearanceActive.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.nameTab_.ButtonConfiguration.AppearanceActive.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RectTransparent);
			this.nameTab_.ButtonConfiguration.AppearanceHot.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.nameTab_.ButtonDockStyle = Qios.DevSuite.Components.QTabButtonDockStyle.Auto;
			this.nameTab_.ButtonOrder = 0;
			this.nameTab_.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.Color.White, false);
			this.nameTab_.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.Color.White, false);
			this.nameTab_.Controls.Add(this.pnlNameTab);
			this.nameTab_.FontScope = Qios.DevSuite.Components.QFontScope.ContainerControl;
			this.nameTab_.Icon = ((System.Drawing.Icon)(resources.GetObject("nameTab_.Icon")));
			this.nameTab_.Location = new System.Drawing.Point(28, 0);
			this.nameTab_.Name = "nameTab_";
			this.nameTab_.PersistGuid = new System.Guid("d3c0fc6b-65de-4743-9e95-c5f9be6e5353");
			this.nameTab_.Size = new System.Drawing.Size(206, 507);
			this.nameTab_.Tag = Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl.SearchType.Name;
			this.nameTab_.Text = "_nameTab";
			// 
			// pnlNameTab
			// 
			this.pnlNameTab.AutoScroll = true;
			this.pnlNameTab.BackColor = System.Drawing.Color.White;
			this.pnlNameTab.Controls.Add(this.pnlNameForScroll);
			this.pnlNameTab.Location = new System.Drawing.Point(0, 0);
			this.pnlNameTab.Name = "pnlNameTab";
			this.pnlNameTab.Size = new System.Drawing.Size(208, 507);
			this.pnlNameTab.TabIndex = 15;
			// 
			// pnlNameForScroll
			// 
			this.pnlNameForScroll.BackColor = System.Drawing.Color.White;
			this.pnlNameForScroll.Controls.Add(this.lblSplitNamesHelp);
			this.pnlNameForScroll.Controls.Add(this.splitNamesCB_);
			this.pnlNameForScroll.Controls.Add(this.filterCbByName_);
			this.pnlNameForScroll.Controls.Add(this.exactMatchCB_);
			this.pnlNameForScroll.Controls.Add(this.titlePanel_);
			this.pnlNameForScroll.Controls.Add(this.searchByNameToolbar_);
			this.pnlNameForScroll.Controls.Add(this.txtFilterText);
			this.pnlNameForScroll.Controls.Add(this.searchByNameLbl_);
			this.pnlNameForScroll.Controls.Add(this.panel1);
			this.pnlNameForScroll.Location = new System.Drawing.Point(0, 0);
			this.pnlNameForScroll.MinimumSize = new System.Drawing.Size(200, 1);
			this.pnlNameForScroll.Name = "pnlNameForScroll";
			this.pnlNameForScroll.Size = new System.Drawing.Size(200, 507);
			this.pnlNameForScroll.TabIndex = 15;
			// 
			// lblSplitNamesHelp
			// 
			this.gridBagLayout2.SetConstraints(this.lblSplitNamesHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblSplitNamesHelp.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayout2.SetMinimumSize(this.lblSplitNamesHelp, new System.Drawing.Size(0, 0));
			this.lblSplitNamesHelp.Name = "lblSplitNamesHelp";
			this.gridBagLayout2.SetPreferredSize(this.lblSplitNamesHelp, new System.Drawing.Size(0, 0));
			this.lblSplitNamesHelp.Size = new System.Drawing.Size(0, 0);
			this.lblSplitNamesHelp.TabIndex = 14;
			// 
			// splitNamesCB_
			// 
			this.splitNamesCB_.BackColor = System.Drawing.Color.White;
			this.splitNamesCB_.CalculateSizeUsingBoldFont = true;
			this.splitNamesCB_.Checked = true;
			this.splitNamesCB_.CheckState = System.Windows.Forms.CheckState.Checked;
			this.gridBagLayout2.SetConstraints(this.splitNamesCB_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 4), 0, 0, false));
			this.splitNamesCB_.HGap = 6;
			this.splitNamesCB_.Location = new System.Drawing.Point(4, 95);
			this.gridBagLayout2.SetMinimumSize(this.splitNamesCB_, new System.Drawing.Size(192, 22));
			this.splitNamesCB_.Name = "splitNamesCB_";
			this.splitNamesCB_.PreferredSize = new System.Drawing.Size(192, 22);
			this.gridBagLayout2.SetPreferredSize(this.splitNamesCB_, new System.Drawing.Size(192, 22));
			this.splitNamesCB_.Size = new System.Drawing.Size(192, 22);
			this.splitNamesCB_.TabIndex = 2;
			this.splitNamesCB_.Text = "_splitNamesCB";
			this.splitNamesCB_.UIStyle = Xceed.UI.UIStyle.Lunar;
			// 
			// filterCbByName_
			// 
			this.gridBagLayout2.SetConstraints(this.filterCbByName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.filterCbByName_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.filterCbByName_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterCbByName_.Location = new System.Drawing.Point(4, 126);
			this.filterCbByName_.MinimumSize = new System.Drawing.Size(121, 0);
			this.gridBagLayout2.SetMinimumSize(this.filterCbByName_, new System.Drawing.Size(122, 21));
			this.filterCbByName_.Name = "filterCbByName_";
			this.gridBagLayout2.SetPreferredSize(this.filterCbByName_, new System.Drawing.Size(112, 21));
			this.filterCbByName_.Size = new System.Drawing.Size(121, 21);
			this.filterCbByName_.TabIndex = 3;
			this.filterCbByName_.SelectedIndexChanged += new System.EventHandler(this.filterCbByName_SelectedIndexChanged_);
			this.filterCbByName_.SizeChanged += new System.EventHandler(this.filterCbByName_SizeChanged_);
			// 
			// exactMatchCB_
			// 
			this.exactMatchCB_.BackColor = System.Drawing.Color.White;
			this.exactMatchCB_.CalculateSizeUsingBoldFont = true;
			this.exactMatchCB_.Checked = false;
			this.exactMatchCB_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.gridBagLayout2.SetConstraints(this.exactMatchCB_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.exactMatchCB_.HGap = 6;
			this.exactMatchCB_.Location = new System.Drawing.Point(4, 71);
			this.gridBagLayout2.SetMinimumSize(this.exactMatchCB_, new System.Drawing.Size(192, 19));
			this.exactMatchCB_.Name = "exactMatchCB_";
			this.exactMatchCB_.PreferredSize = new System.Drawing.Size(192, 19);
			this.gridBagLayout2.SetPreferredSize(this.exactMatchCB_, new System.Drawing.Size(192, 19));
			this.exactMatchCB_.Size = new System.Drawing.Size(192, 19);
			this.exactMatchCB_.TabIndex = 1;
			this.exactMatchCB_.Text = "_exactMatchCB";
			this.exactMatchCB_.UIStyle = Xceed.UI.UIStyle.Lunar;
			// 
			// titlePanel_
			// 
			this.titlePanel_.BackColor = System.Drawing.Color.Transparent;
			this.gridBagLayout2.SetConstraints(this.titlePanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.titlePanel_.Controls.Add(this.titleCenterPanel_);
			this.titlePanel_.Controls.Add(this.titleBottomPanel_);
			this.titlePanel_.Controls.Add(this.titleTopPanel_);
			this.titlePanel_.Location = new System.Drawing.Point(4, 4);
			this.gridBagLayout2.SetMinimumSize(this.titlePanel_, new System.Drawing.Size(176, 27));
			this.titlePanel_.Name = "titlePanel_";
			this.gridBagLayout2.SetPreferredSize(this.titlePanel_, new System.Drawing.Size(176, 27));
			this.titlePanel_.Size = new System.Drawing.Size(192, 27);
			this.titlePanel_.TabIndex = 0;
			// 
			// titleCenterPanel_
			// 
			this.titleCenterPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.titleCenterPanel_.Controls.Add(this.titleGraySeparatorPanel_);
			this.titleCenterPanel_.Controls.Add(this.titlePlaceHolderPanel_);
			this.titleCenterPanel_.Controls.Add(this.lblFilterByName);
			this.titleCenterPanel_.Location = new System.Drawing.Point(0, 2);
			this.titleCenterPanel_.Name = "titleCenterPanel_";
			this.titlePanelLayout_.SetPosition(this.titleCenterPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.titlePanelLayout_.SetPreferredSize(this.titleCenterPanel_, new System.Drawing.Size(136, 8));
			this.titleCenterPanel_.Size = new System.Drawing.Size(192, 23);
			this.titleCenterPanel_.TabIndex = 2;
			// 
			// titleGraySeparatorPanel_
			// 
			this.titleGraySeparatorPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(87)))), ((int)(((byte)(90)))));
			this.titleCenterPanelLayout_.SetConstraints(this.titleGraySeparatorPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 2, 0), 0, 0, false));
			this.titleGraySeparatorPanel_.Location = new System.Drawing.Point(187, 5);
			this.titleCenterPanelLayout_.SetMinimumSize(this.titleGraySeparatorPanel_, new System.Drawing.Size(1, 12));
			this.titleGraySeparatorPanel_.Name = "titleGraySeparatorPanel_";
			this.titleCenterPanelLayout_.SetPreferredSize(this.titleGraySeparatorPanel_, new System.Drawing.Size(1, 12));
			this.titleGraySeparatorPanel_.Size = new System.Drawing.Size(1, 12);
			this.titleGraySeparatorPanel_.TabIndex = 12;
			// 
			// titlePlaceHolderPanel_
			// 
			this.titlePlaceHolderPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.titleCenterPanelLayout_.SetConstraints(this.titlePlaceHolderPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.titlePlaceHolderPanel_.Location = new System.Drawing.Point(94, 3);
			this.titleCenterPanelLayout_.SetMinimumSize(this.titlePlaceHolderPanel_, new System.Drawing.Size(8, 16));
			this.titlePlaceHolderPanel_.Name = "titlePlaceHolderPanel_";
			this.titleCenterPanelLayout_.SetPreferredSize(this.titlePlaceHolderPanel_, new System.Drawing.Size(8, 16));
			this.titlePlaceHolderPanel_.Size = new System.Drawing.Size(93, 16);
			this.titlePlaceHolderPanel_.TabIndex = 11;
			// 
			// lblFilterByName
			// 
			this.lblFilterByName.AutoSize = true;
			this.titleCenterPanelLayout_.SetConstraints(this.lblFilterByName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 5, 0), 0, 0, false));
			this.lblFilterByName.ForeColor = System.Drawing.Color.White;
			this.lblFilterByName.Location = new System.Drawing.Point(10, 4);
			this.lblFilterByName.Name = "lblFilterByName";
			this.lblFilterByName.Size = new System.Drawing.Size(79, 13);
			this.lblFilterByName.TabIndex = 9;
			this.lblFilterByName.Text = "lblFilterByName";
			this.lblFilterByName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// titleBottomPanel_
			// 
			this.titleBottomPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.titleBottomPanel_.Location = new System.Drawing.Point(0, 25);
			this.titleBottomPanel_.Name = "titleBottomPanel_";
			this.titlePanelLayout_.SetPosition(this.titleBottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.titlePanelLayout_.SetPreferredSize(this.titleBottomPanel_, new System.Drawing.Size(48, 2));
			this.titleBottomPanel_.Size = new System.Drawing.Size(192, 2);
			this.titleBottomPanel_.TabIndex = 1;
			// 
			// titleTopPanel_
			// 
			this.titleTopPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.titleTopPanel_.Location = new System.Drawing.Point(0, 0);
			this.titleTopPanel_.Name = "titleTopPanel_";
			this.titlePanelLayout_.SetPosition(this.titleTopPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this.titlePanelLayout_.SetPreferredSize(this.titleTopPanel_, new System.Drawing.Size(64, 2));
			this.titleTopPanel_.Size = new System.Drawing.Size(192, 2);
			this.titleTopPanel_.TabIndex = 0;
			// 
			// searchByNameToolbar_
			// 
			this.searchByNameToolbar_.BackColor = System.Drawing.Color.White;
			this.gridBagLayout2.SetConstraints(this.searchByNameToolbar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.searchByNameToolbar_.Dock = System.Windows.Forms.DockStyle.None;
			this.searchByNameToolbar_.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.separatorTool1,
            this.applyLbl_,
            this.toolApply});
			this.searchByNameToolbar_.Location = new System.Drawing.Point(126, 126);
			this.gridBagLayout2.SetMinimumSize(this.searchByNameToolbar_, new System.Drawing.Size(70, 28));
			this.searchByNameToolbar_.Name = "searchByNameToolbar_";
			this.gridBagLayout2.SetPreferredSize(this.searchByNameToolbar_, new System.Drawing.Size(70, 28));
			this.searchByNameToolbar_.Size = new System.Drawing.Size(70, 48);
			this.searchByNameToolbar_.TabIndex = 2;
			// 
			// separatorTool1
			// 
			this.separatorTool1.Name = "separatorTool1";
			// 
			// applyLbl_
			// 
			this.applyLbl_.Name = "_applyLbl";
			this.applyLbl_.Text = "_applyLbl";
			// 
			// toolApply
			// 
			this.toolApply.Name = "toolApply";
			this.toolApply.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolApply_Click);
			// 
			// txtFilterText
			// 
			this.gridBagLayout2.SetConstraints(this.txtFilterText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 5), 0, 0, false));
			this.txtFilterText.DropDownButton = null;
			this.txtFilterText.Location = new System.Drawing.Point(4, 46);
			this.txtFilterText.MinimumSize = new System.Drawing.Size(200, 20);
			this.gridBagLayout2.SetMinimumSize(this.txtFilterText, new System.Drawing.Size(177, 20));
			this.txtFilterText.Name = "txtFilterText";
			this.gridBagLayout2.SetPreferredSize(this.txtFilterText, new System.Drawing.Size(177, 20));
			this.txtFilterText.Size = new System.Drawing.Size(200, 20);
			this.txtFilterText.TabIndex = 0;
			// 
			// txtFilterText.TextBoxArea
			// 
			this.txtFilterText.TextBoxArea.Name = "";
			this.txtFilterText.TextBoxArea.TabIndex = 0;
			this.txtFilterText.UIStyle = Xceed.UI.UIStyle.Lunar;
			// 
			// searchByNameLbl_
			// 
			this.searchByNameLbl_.BackColor = System.Drawing.Color.White;
			this.gridBagLayout2.SetConstraints(this.searchByNameLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 5), 0, 0, false));
			this.searchByNameLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.searchByNameLbl_.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayout2.SetMinimumSize(this.searchByNameLbl_, new System.Drawing.Size(0, 0));
			this.searchByNameLbl_.Name = "searchByNameLbl_";
			this.gridBagLayout2.SetPreferredSize(this.searchByNameLbl_, new System.Drawing.Size(0, 0));
			this.searchByNameLbl_.Size = new System.Drawing.Size(0, 0);
			this.searchByNameLbl_.TabIndex = 11;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.gridBagLayout2.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 2, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(4, 154);
			this.gridBagLayout2.SetMinimumSize(this.panel1, new System.Drawing.Size(128, 56));
			this.panel1.MinimumSize = new System.Drawing.Size(200, 1);
			this.panel1.Name = "panel1";
			this.gridBagLayout2.SetPreferredSize(this.panel1, new System.Drawing.Size(128, 56));
			this.panel1.Size = new System.Drawing.Size(200, 353);
			this.panel1.TabIndex = 10;
			// 
			// treeTab_
			// 
			this.treeTab_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.treeTab_.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.treeTab_.ButtonConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RectTransparent);
			this.treeTab_.ButtonConfiguration.AppearanceActive.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.treeTab_.ButtonConfiguration.AppearanceActive.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RectTransparent);
			this.treeTab_.ButtonConfiguration.AppearanceHot.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.treeTab_.ButtonDockStyle = Qios.DevSuite.Components.QTabButtonDockStyle.Auto;
			this.treeTab_.ButtonOrder = 1;
			this.treeTab_.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.Color.White, false);
			this.treeTab_.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.Color.FromArgb(223, 224, 226), false);
			this.treeTab_.ColorScheme.TextColor.SetColor("Default", System.Drawing.SystemColors.ControlDark, false);
			this.treeTab_.ColorScheme.TextColor.SetColor("HighContrast", System.Drawing.SystemColors.ControlDark, false);
			this.treeTab_.Controls.Add(this.filterCbByOU_);
			this.treeTab_.Controls.Add(this.treeGoToolbar_);
			this.treeTab_.Controls.Add(this.treeTitlePanel_);
			this.treeTab_.Controls.Add(this.domainTree);
			this.treeTab_.FontScope = Qios.DevSuite.Components.QFontScope.ContainerControl;
			this.treeTab_.Icon = ((System.Drawing.Icon)(resources.GetObject("treeTab_.Icon")));
			this.treeTab_.Location = new System.Drawing.Point(28, 0);
			this.treeTab_.Name = "treeTab_";
			this.treeTab_.PersistGuid = new System.Guid("13749cbe-11df-470d-8245-dddfc78a3942");
			this.treeTab_.Size = new System.Drawing.Size(206, 507);
			this.treeTab_.Tag = Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl.SearchType.OU;
			this.treeTab_.Text = "_tereTab";
			// 
			// filterCbByOU_
			// 
			this.gridBagLayout1.SetConstraints(this.filterCbByOU_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.filterCbByOU_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.filterCbByOU_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterCbByOU_.Location = new System.Drawing.Point(4, 472);
			this.gridBagLayout1.SetMinimumSize(this.filterCbByOU_, new System.Drawing.Size(122, 22));
			this.filterCbByOU_.Name = "filterCbByOu_";
			this.gridBagLayout1.SetPreferredSize(this.filterCbByOU_, new System.Drawing.Size(122, 22));
			this.filterCbByOU_.Size = new System.Drawing.Size(124, 21);
			this.filterCbByOU_.TabIndex = 1;
			this.filterCbByOU_.SelectedIndexChanged += new System.EventHandler(this.filterCbByOU_SelectedIndexChanged_);
			this.filterCbByOU_.SizeChanged += new System.EventHandler(this.filterCbByOU_SizeChanged_);
			// 
			// treeGoToolbar_
			// 
			this.treeGoToolbar_.BackColor = System.Drawing.Color.White;
			this.gridBagLayout1.SetConstraints(this.treeGoToolbar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.treeGoToolbar_.Dock = System.Windows.Forms.DockStyle.None;
			this.treeGoToolbar_.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.treeSeparatorTool_,
            this.treeApplyLabel_,
            this.treeGoTool_});
			this.treeGoToolbar_.Location = new System.Drawing.Point(133, 459);
			this.treeGoToolbar_.Name = "treeGoToolbar_";
			this.treeGoToolbar_.Size = new System.Drawing.Size(70, 48);
			this.treeGoToolbar_.TabIndex = 10;
			// 
			// treeSeparatorTool_
			// 
			this.treeSeparatorTool_.Name = "_treeSeparatorTool";
			// 
			// treeApplyLabel_
			// 
			this.treeApplyLabel_.Name = "_treeApplyLabel";
			this.treeApplyLabel_.Text = "_applyLbl";
			// 
			// treeGoTool_
			// 
			this.treeGoTool_.Name = "_treeGoTool";
			this.treeGoTool_.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.treeGoTool_Click_);
			// 
			// treeTitlePanel_
			// 
			this.gridBagLayout1.SetConstraints(this.treeTitlePanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.treeTitlePanel_.Controls.Add(this.treeTitleCenterPanel_);
			this.treeTitlePanel_.Controls.Add(this.treeTitleBottomPanel_);
			this.treeTitlePanel_.Controls.Add(this.treeTitleTopPanel_);
			this.treeTitlePanel_.Location = new System.Drawing.Point(4, 4);
			this.gridBagLayout1.SetMinimumSize(this.treeTitlePanel_, new System.Drawing.Size(144, 27));
			this.treeTitlePanel_.Name = "treeTitlePanel_";
			this.gridBagLayout1.SetPreferredSize(this.treeTitlePanel_, new System.Drawing.Size(144, 27));
			this.treeTitlePanel_.Size = new System.Drawing.Size(199, 27);
			this.treeTitlePanel_.TabIndex = 9;
			// 
			// treeTitleCenterPanel_
			// 
			this.treeTitleCenterPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.treeTitleCenterPanel_.Controls.Add(this.toolbarTop);
			this.treeTitleCenterPanel_.Controls.Add(this.treeTitleGraySeparator_);
			this.treeTitleCenterPanel_.Controls.Add(this.treeTitleWhiteSeparator_);
			this.treeTitleCenterPanel_.Controls.Add(this.treeTitlePlaceHolder_);
			this.treeTitleCenterPanel_.Controls.Add(this.lblFilterByOU);
			this.treeTitleCenterPanel_.Location = new System.Drawing.Point(0, 2);
			this.treeTitleCenterPanel_.Name = "treeTitleCenterPanel_";
			this.treeTitlePanelLayout_.SetPosition(this.treeTitleCenterPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.treeTitlePanelLayout_.SetPreferredSize(this.treeTitleCenterPanel_, new System.Drawing.Size(80, 8));
			this.treeTitleCenterPanel_.Size = new System.Drawing.Size(199, 23);
			this.treeTitleCenterPanel_.TabIndex = 2;
			// 
			// toolbarTop
			// 
			this.toolbarTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.treeTitleCenterPanelLayout_.SetConstraints(this.toolbarTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, -4, 5, 0), 0, 0, false));
			this.toolbarTop.Dock = System.Windows.Forms.DockStyle.None;
			this.toolbarTop.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.topMenuItemMain});
			this.toolbarTop.Location = new System.Drawing.Point(153, 1);
			this.treeTitleCenterPanelLayout_.SetMinimumSize(this.toolbarTop, new System.Drawing.Size(40, 12));
			this.toolbarTop.Name = "toolbarTop";
			this.treeTitleCenterPanelLayout_.SetPreferredSize(this.toolbarTop, new System.Drawing.Size(40, 12));
			this.toolbarTop.Size = new System.Drawing.Size(40, 12);
			this.toolbarTop.TabIndex = 1;
			this.toolbarTop.Text = "toolbarTop";
			// 
			// topMenuItemMain
			// 
			this.topMenuItemMain.FitWidthToLayout = true;
			this.topMenuItemMain.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.topMenuItemFind,
            this.topMenuItemRefresh,
            this.topMenuItemSynchronize});
			this.topMenuItemMain.Name = "topMenuItemMain";
			// 
			// topMenuItemFind
			// 
			this.topMenuItemFind.Name = "topMenuItemFind";
			this.topMenuItemFind.Text = "topMenuItemFind";
			this.topMenuItemFind.Visible = false;
			this.topMenuItemFind.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.topMenuItemFind_Click);
			// 
			// topMenuItemRefresh
			// 
			this.topMenuItemRefresh.Name = "topMenuItemRefresh";
			this.topMenuItemRefresh.Text = "topMenuItemRefresh";
			this.topMenuItemRefresh.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.topMenuItemRefresh_Click);
			// 
			// topMenuItemSynchronize
			// 
			this.topMenuItemSynchronize.Name = "topMenuItemSynchronize";
			this.topMenuItemSynchronize.Text = "topMenuItemSynchronize";
			this.topMenuItemSynchronize.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.topMenuItemSynchronize_Click);
			// 
			// treeTitleGraySeparator_
			// 
			this.treeTitleGraySeparator_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(87)))), ((int)(((byte)(90)))));
			this.treeTitleCenterPanelLayout_.SetConstraints(this.treeTitleGraySeparator_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 2, 0), 0, 0, false));
			this.treeTitleGraySeparator_.Location = new System.Drawing.Point(150, 5);
			this.treeTitleGraySeparator_.Name = "treeTitleGraySeparator_";
			this.treeTitleGraySeparator_.Size = new System.Drawing.Size(1, 12);
			this.treeTitleGraySeparator_.TabIndex = 11;
			// 
			// treeTitleWhiteSeparator_
			// 
			this.treeTitleWhiteSeparator_.BackColor = System.Drawing.Color.White;
			this.treeTitleCenterPanelLayout_.SetConstraints(this.treeTitleWhiteSeparator_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.treeTitleWhiteSeparator_.Location = new System.Drawing.Point(149, 5);
			this.treeTitleWhiteSeparator_.Name = "treeTitleWhiteSeparator_";
			this.treeTitleWhiteSeparator_.Size = new System.Drawing.Size(1, 12);
			this.treeTitleWhiteSeparator_.TabIndex = 10;
			// 
			// treeTitlePlaceHolder_
			// 
			this.treeTitleCenterPanelLayout_.SetConstraints(this.treeTitlePlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.treeTitlePlaceHolder_.Location = new System.Drawing.Point(104, 7);
			this.treeTitleCenterPanelLayout_.SetMinimumSize(this.treeTitlePlaceHolder_, new System.Drawing.Size(16, 8));
			this.treeTitlePlaceHolder_.Name = "treeTitlePlaceHolder_";
			this.treeTitleCenterPanelLayout_.SetPreferredSize(this.treeTitlePlaceHolder_, new System.Drawing.Size(16, 8));
			this.treeTitlePlaceHolder_.Size = new System.Drawing.Size(45, 8);
			this.treeTitlePlaceHolder_.TabIndex = 9;
			// 
			// lblFilterByOU
			// 
			this.lblFilterByOU.AutoSize = true;
			this.treeTitleCenterPanelLayout_.SetConstraints(this.lblFilterByOU, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 0, 0), 0, 0, false));
			this.lblFilterByOU.ForeColor = System.Drawing.Color.White;
			this.lblFilterByOU.Location = new System.Drawing.Point(8, 5);
			this.treeTitleCenterPanelLayout_.SetMinimumSize(this.lblFilterByOU, new System.Drawing.Size(67, 13));
			this.lblFilterByOU.Name = "lblFilterByOU";
			this.treeTitleCenterPanelLayout_.SetPreferredSize(this.lblFilterByOU, new System.Drawing.Size(67, 13));
			this.lblFilterByOU.Size = new System.Drawing.Size(67, 13);
			this.lblFilterByOU.TabIndex = 8;
			this.lblFilterByOU.Text = "lblFilterByOU";
			this.lblFilterByOU.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// treeTitleBottomPanel_
			// 
			this.treeTitleBottomPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.treeTitleBottomPanel_.Location = new System.Drawing.Point(0, 25);
			this.treeTitleBottomPanel_.Name = "treeTitleBottomPanel_";
			this.treeTitlePanelLayout_.SetPosition(this.treeTitleBottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.treeTitlePanelLayout_.SetPreferredSize(this.treeTitleBottomPanel_, new System.Drawing.Size(64, 2));
			this.treeTitleBottomPanel_.Size = new System.Drawing.Size(199, 2);
			this.treeTitleBottomPanel_.TabIndex = 1;
			// 
			// treeTitleTopPanel_
			// 
			this.treeTitleTopPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.treeTitleTopPanel_.Location = new System.Drawing.Point(0, 0);
			this.treeTitleTopPanel_.Name = "treeTitleTopPanel_";
			this.treeTitlePanelLayout_.SetPosition(this.treeTitleTopPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this.treeTitlePanelLayout_.SetPreferredSize(this.treeTitleTopPanel_, new System.Drawing.Size(120, 2));
			this.treeTitleTopPanel_.Size = new System.Drawing.Size(199, 2);
			this.treeTitleTopPanel_.TabIndex = 0;
			// 
			// domainTree
			// 
			this.domainTree.AllowMultiSelection = true;
			this.domainTree.BackColor = System.Drawing.SystemColors.Window;
			this.domainTree.CheckedPaths = new uint[0];
			this.gridBagLayout1.SetConstraints(this.domainTree, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.domainTree.Cursor = System.Windows.Forms.Cursors.Default;
			this.domainTree.Filter = ((Caltavex.Common.Domain.DirectoryObject.ObjectType)((((((((Caltavex.Common.Domain.DirectoryObject.ObjectType.All | Caltavex.Common.Domain.DirectoryObject.ObjectType.OrganizationalUnit)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.User)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.Group)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.MobileDeviceUser)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.Computer)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.Domain))));
			this.domainTree.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.domainTree.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(19)))), ((int)(((byte)(19)))));
			this.domainTree.Location = new System.Drawing.Point(4, 31);
			this.gridBagLayout1.SetMinimumSize(this.domainTree, new System.Drawing.Size(222, 176));
			this.domainTree.Name = "domainTree";
			this.domainTree.OrganizationName = "My Company";
			this.gridBagLayout1.SetPreferredSize(this.domainTree, new System.Drawing.Size(222, 176));
			this.domainTree.ShouldFilter = true;
			this.domainTree.ShowCheckBox = true;
			this.domainTree.ShowOnlyNotInDomain = false;
			this.domainTree.Size = new System.Drawing.Size(199, 426);
			this.domainTree.TabIndex = 0;
			this.domainTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.domainTree_KeyUp);
			this.domainTree.ShowContextMenu += new Caltavex.Protector.Admin.UI.Controls.Domain.ContextMenuHandler(this.domainTree_ShowContextMenu);
			this.domainTree.OperationAborted += new Caltavex.Utils.Exceptions.OperationAbortedEventHandler(this.domainTree_OperationAborted);
			// 
			// userTab_
			// 
			this.userTab_.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.userTab_.ButtonConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RectTransparent);
			this.userTab_.ButtonConfiguration.AppearanceActive.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.userTab_.ButtonConfiguration.AppearanceActive.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.RectTransparent);
			this.userTab_.ButtonConfiguration.AppearanceHot.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Linear;
			this.userTab_.ButtonDockStyle = Qios.DevSuite.Components.QTabButtonDockStyle.Auto;
			this.userTab_.ButtonOrder = 0;
			this.userTab_.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.Color.White, false);
			this.userTab_.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.Color.White, false);
			this.userTab_.Controls.Add(this.pnlUserTab);
			this.userTab_.FontScope = Qios.DevSuite.Components.QFontScope.ContainerControl;
			this.userTab_.Icon = ((System.Drawing.Icon)(resources.GetObject("userTab_.Icon")));
			this.userTab_.Location = new System.Drawing.Point(28, 0);
			this.userTab_.Name = "userTab_";
			this.userTab_.PersistGuid = new System.Guid("94d70994-eaf3-4d4d-8af7-3e1b3a15d559");
			this.userTab_.Size = new System.Drawing.Size(206, 507);
			this.userTab_.Tag = Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl.SearchType.ByUser;
			this.userTab_.Text = "userTab_";
			// 
			// pnlUserTab
			// 
			this.pnlUserTab.AutoScroll = true;
			this.pnlUserTab.BackColor = System.Drawing.Color.White;
			this.pnlUserTab.Controls.Add(this.pnlUserForScroll);
			this.pnlUserTab.Location = new System.Drawing.Point(0, 0);
			this.pnlUserTab.Name = "pnlUserTab";
			this.pnlUserTab.Size = new System.Drawing.Size(208, 507);
			this.pnlUserTab.TabIndex = 15;
			// 
			// pnlUserForScroll
			// 
			this.pnlUserForScroll.BackColor = System.Drawing.Color.White;
			this.pnlUserForScroll.Controls.Add(this.lblSplitUsersHelp);
			this.pnlUserForScroll.Controls.Add(this.splitUsersCB_);
			this.pnlUserForScroll.Controls.Add(this.filterCbByUsers_);
			this.pnlUserForScroll.Controls.Add(this.exactUsersMatchCB_);
			this.pnlUserForScroll.Controls.Add(this.userTitlePanel_);
			this.pnlUserForScroll.Controls.Add(this.searchByUsersToolbar_);
			this.pnlUserForScroll.Controls.Add(this.txtUsersFilterText);
			this.pnlUserForScroll.Controls.Add(this.searchByUsersLbl_);
			this.pnlUserForScroll.Controls.Add(this.usersPanel1);
			this.pnlUserForScroll.Location = new System.Drawing.Point(0, 0);
			this.pnlUserForScroll.MinimumSize = new System.Drawing.Size(200, 1);
			this.pnlUserForScroll.Name = "pnlUserForScroll";
			this.pnlUserForScroll.Size = new System.Drawing.Size(200, 507);
			this.pnlUserForScroll.TabIndex = 15;
			// 
			// lblSplitUsersHelp
			// 
			this.userGridBagLayout2.SetConstraints(this.lblSplitUsersHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblSplitUsersHelp.Location = new System.Drawing.Point(0, 0);
			this.userGridBagLayout2.SetMinimumSize(this.lblSplitUsersHelp, new System.Drawing.Size(0, 0));
			this.lblSplitUsersHelp.Name = "lblSplitUsersHelp";
			this.userGridBagLayout2.SetPreferredSize(this.lblSplitUsersHelp, new System.Drawing.Size(0, 0));
			this.lblSplitUsersHelp.Size = new System.Drawing.Size(0, 0);
			this.lblSplitUsersHelp.TabIndex = 14;
			// 
			// splitUsersCB_
			// 
			this.splitUsersCB_.BackColor = System.Drawing.Color.White;
			this.splitUsersCB_.CalculateSizeUsingBoldFont = true;
			this.splitUsersCB_.Checked = true;
			this.splitUsersCB_.CheckState = System.Windows.Forms.CheckState.Checked;
			this.userGridBagLayout2.SetConstraints(this.splitUsersCB_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 4), 0, 0, false));
			this.splitUsersCB_.HGap = 6;
			this.splitUsersCB_.Location = new System.Drawing.Point(4, 95);
			this.userGridBagLayout2.SetMinimumSize(this.splitUsersCB_, new System.Drawing.Size(192, 22));
			this.splitUsersCB_.Name = "splitUsersCB_";
			this.splitUsersCB_.PreferredSize = new System.Drawing.Size(192, 22);
			this.userGridBagLayout2.SetPreferredSize(this.splitUsersCB_, new System.Drawing.Size(192, 22));
			this.splitUsersCB_.Size = new System.Drawing.Size(192, 22);
			this.splitUsersCB_.TabIndex = 2;
			this.splitUsersCB_.Text = "splitUsersCB_";
			this.splitUsersCB_.UIStyle = Xceed.UI.UIStyle.Lunar;
			// 
			// filterCbByUsers_
			// 
			this.userGridBagLayout2.SetConstraints(this.filterCbByUsers_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.filterCbByUsers_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.filterCbByUsers_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterCbByUsers_.Location = new System.Drawing.Point(4, 126);
			this.filterCbByUsers_.MinimumSize = new System.Drawing.Size(121, 0);
			this.userGridBagLayout2.SetMinimumSize(this.filterCbByUsers_, new System.Drawing.Size(122, 21));
			this.filterCbByUsers_.Name = "filterCbByUsers_";
			this.userGridBagLayout2.SetPreferredSize(this.filterCbByUsers_, new System.Drawing.Size(112, 21));
			this.filterCbByUsers_.Size = new System.Drawing.Size(121, 21);
			this.filterCbByUsers_.TabIndex = 3;
			this.filterCbByUsers_.SelectedIndexChanged += new System.EventHandler(this.filterCbByUsers_SelectedIndexChanged_);
			this.filterCbByUsers_.SizeChanged += new System.EventHandler(this.filterCbByUsers_SizeChanged_);
			// 
			// exactUsersMatchCB_
			// 
			this.exactUsersMatchCB_.BackColor = System.Drawing.Color.White;
			this.exactUsersMatchCB_.CalculateSizeUsingBoldFont = true;
			this.exactUsersMatchCB_.Checked = false;
			this.exactUsersMatchCB_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.userGridBagLayout2.SetConstraints(this.exactUsersMatchCB_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.exactUsersMatchCB_.HGap = 6;
			this.exactUsersMatchCB_.Location = new System.Drawing.Point(4, 71);
			this.userGridBagLayout2.SetMinimumSize(this.exactUsersMatchCB_, new System.Drawing.Size(192, 19));
			this.exactUsersMatchCB_.Name = "exactUsersMatchCB_";
			this.exactUsersMatchCB_.PreferredSize = new System.Drawing.Size(192, 19);
			this.userGridBagLayout2.SetPreferredSize(this.exactUsersMatchCB_, new System.Drawing.Size(192, 19));
			this.exactUsersMatchCB_.Size = new System.Drawing.Size(192, 19);
			this.exactUsersMatchCB_.TabIndex = 1;
			this.exactUsersMatchCB_.Text = "exactUsersMatchCB_";
			this.exactUsersMatchCB_.UIStyle = Xceed.UI.UIStyle.Lunar;
			// 
			// userTitlePanel_
			// 
			this.userTitlePanel_.BackColor = System.Drawing.Color.Transparent;
			this.userGridBagLayout2.SetConstraints(this.userTitlePanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.userTitlePanel_.Controls.Add(this.userTitleCenterPanel_);
			this.userTitlePanel_.Controls.Add(this.userTitleBottomPanel_);
			this.userTitlePanel_.Controls.Add(this.userTitleTopPanel_);
			this.userTitlePanel_.Location = new System.Drawing.Point(4, 4);
			this.userGridBagLayout2.SetMinimumSize(this.userTitlePanel_, new System.Drawing.Size(176, 27));
			this.userTitlePanel_.Name = "userTitlePanel_";
			this.userGridBagLayout2.SetPreferredSize(this.userTitlePanel_, new System.Drawing.Size(176, 27));
			this.userTitlePanel_.Size = new System.Drawing.Size(192, 27);
			this.userTitlePanel_.TabIndex = 0;
			// 
			// userTitleCenterPanel_
			// 
			this.userTitleCenterPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.userTitleCenterPanel_.Controls.Add(this.userTitleGraySeparatorPanel_);
			this.userTitleCenterPanel_.Controls.Add(this.userTitlePlaceHolderPanel_);
			this.userTitleCenterPanel_.Controls.Add(this.lblFilterByUser);
			this.userTitleCenterPanel_.Location = new System.Drawing.Point(0, 2);
			this.userTitleCenterPanel_.Name = "userTitleCenterPanel_";
			this.userTitlePanelLayout_.SetPosition(this.userTitleCenterPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.userTitlePanelLayout_.SetPreferredSize(this.userTitleCenterPanel_, new System.Drawing.Size(136, 8));
			this.userTitleCenterPanel_.Size = new System.Drawing.Size(192, 23);
			this.userTitleCenterPanel_.TabIndex = 2;
			// 
			// userTitleGraySeparatorPanel_
			// 
			this.userTitleGraySeparatorPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(87)))), ((int)(((byte)(90)))));
			this.userTitleCenterPanelLayout_.SetConstraints(this.userTitleGraySeparatorPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 2, 0), 0, 0, false));
			this.userTitleGraySeparatorPanel_.Location = new System.Drawing.Point(187, 5);
			this.userTitleCenterPanelLayout_.SetMinimumSize(this.userTitleGraySeparatorPanel_, new System.Drawing.Size(1, 12));
			this.userTitleGraySeparatorPanel_.Name = "userTitleGraySeparatorPanel_";
			this.userTitleCenterPanelLayout_.SetPreferredSize(this.userTitleGraySeparatorPanel_, new System.Drawing.Size(1, 12));
			this.userTitleGraySeparatorPanel_.Size = new System.Drawing.Size(1, 12);
			this.userTitleGraySeparatorPanel_.TabIndex = 12;
			// 
			// userTitlePlaceHolderPanel_
			// 
			this.userTitlePlaceHolderPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.userTitleCenterPanelLayout_.SetConstraints(this.userTitlePlaceHolderPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.userTitlePlaceHolderPanel_.Location = new System.Drawing.Point(88, 3);
			this.userTitleCenterPanelLayout_.SetMinimumSize(this.userTitlePlaceHolderPanel_, new System.Drawing.Size(8, 16));
			this.userTitlePlaceHolderPanel_.Name = "userTitlePlaceHolderPanel_";
			this.userTitleCenterPanelLayout_.SetPreferredSize(this.userTitlePlaceHolderPanel_, new System.Drawing.Size(8, 16));
			this.userTitlePlaceHolderPanel_.Size = new System.Drawing.Size(99, 16);
			this.userTitlePlaceHolderPanel_.TabIndex = 11;
			// 
			// lblFilterByUser
			// 
			this.lblFilterByUser.AutoSize = true;
			this.userTitleCenterPanelLayout_.SetConstraints(this.lblFilterByUser, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 5, 0), 0, 0, false));
			this.lblFilterByUser.ForeColor = System.Drawing.Color.White;
			this.lblFilterByUser.Location = new System.Drawing.Point(10, 4);
			this.lblFilterByUser.Name = "lblFilterByUser";
			this.lblFilterByUser.Size = new System.Drawing.Size(73, 13);
			this.lblFilterByUser.TabIndex = 9;
			this.lblFilterByUser.Text = "lblFilterByUser";
			this.lblFilterByUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// userTitleBottomPanel_
			// 
			this.userTitleBottomPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.userTitleBottomPanel_.Location = new System.Drawing.Point(0, 25);
			this.userTitleBottomPanel_.Name = "userTitleBottomPanel_";
			this.userTitlePanelLayout_.SetPosition(this.userTitleBottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.userTitlePanelLayout_.SetPreferredSize(this.userTitleBottomPanel_, new System.Drawing.Size(48, 2));
			this.userTitleBottomPanel_.Size = new System.Drawing.Size(192, 2);
			this.userTitleBottomPanel_.TabIndex = 1;
			// 
			// userTitleTopPanel_
			// 
			this.userTitleTopPanel_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.userTitleTopPanel_.Location = new System.Drawing.Point(0, 0);
			this.userTitleTopPanel_.Name = "userTitleTopPanel_";
			this.userTitlePanelLayout_.SetPosition(this.userTitleTopPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this.userTitlePanelLayout_.SetPreferredSize(this.userTitleTopPanel_, new System.Drawing.Size(64, 2));
			this.userTitleTopPanel_.Size = new System.Drawing.Size(192, 2);
			this.userTitleTopPanel_.TabIndex = 0;
			// 
			// searchByUsersToolbar_
			// 
			this.searchByUsersToolbar_.BackColor = System.Drawing.Color.White;
			this.userGridBagLayout2.SetConstraints(this.searchByUsersToolbar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.searchByUsersToolbar_.Dock = System.Windows.Forms.DockStyle.None;
			this.searchByUsersToolbar_.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.userSeparatorTool1,
            this.userApplyLbl_,
            this.userToolApply});
			this.searchByUsersToolbar_.Location = new System.Drawing.Point(126, 126);
			this.userGridBagLayout2.SetMinimumSize(this.searchByUsersToolbar_, new System.Drawing.Size(70, 28));
			this.searchByUsersToolbar_.Name = "searchByUsersToolbar_";
			this.userGridBagLayout2.SetPreferredSize(this.searchByUsersToolbar_, new System.Drawing.Size(70, 28));
			this.searchByUsersToolbar_.Size = new System.Drawing.Size(70, 48);
			this.searchByUsersToolbar_.TabIndex = 2;
			// 
			// userSeparatorTool1
			// 
			this.userSeparatorTool1.Name = "userSeparatorTool1";
			// 
			// userApplyLbl_
			// 
			this.userApplyLbl_.Name = "userApplyLbl_";
			this.userApplyLbl_.Text = "applyLbl_";
			// 
			// userToolApply
			// 
			this.userToolApply.Name = "userToolApply";
			this.userToolApply.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.userToolApply_Click);
			// 
			// txtUsersFilterText
			// 
			this.userGridBagLayout2.SetConstraints(this.txtUsersFilterText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 5), 0, 0, false));
			this.txtUsersFilterText.DropDownButton = null;
			this.txtUsersFilterText.Location = new System.Drawing.Point(4, 46);
			this.txtUsersFilterText.MinimumSize = new System.Drawing.Size(200, 20);
			this.userGridBagLayout2.SetMinimumSize(this.txtUsersFilterText, new System.Drawing.Size(177, 20));
			this.txtUsersFilterText.Name = "txtUsersFilterText";
			this.userGridBagLayout2.SetPreferredSize(this.txtUsersFilterText, new System.Drawing.Size(177, 20));
			this.txtUsersFilterText.Size = new System.Drawing.Size(200, 20);
			this.txtUsersFilterText.TabIndex = 0;
			// 
			// txtUsersFilterText.TextBoxArea
			// 
			this.txtUsersFilterText.TextBoxArea.Name = "";
			this.txtUsersFilterText.TextBoxArea.TabIndex = 0;
			this.txtUsersFilterText.UIStyle = Xceed.UI.UIStyle.Lunar;
			// 
			// searchByUsersLbl_
			// 
			this.searchByUsersLbl_.BackColor = System.Drawing.Color.White;
			this.userGridBagLayout2.SetConstraints(this.searchByUsersLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 5), 0, 0, false));
			this.searchByUsersLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.searchByUsersLbl_.Location = new System.Drawing.Point(0, 0);
			this.userGridBagLayout2.SetMinimumSize(this.searchByUsersLbl_, new System.Drawing.Size(0, 0));
			this.searchByUsersLbl_.Name = "searchByUsersLbl_";
			this.userGridBagLayout2.SetPreferredSize(this.searchByUsersLbl_, new System.Drawing.Size(0, 0));
			this.searchByUsersLbl_.Size = new System.Drawing.Size(0, 0);
			this.searchByUsersLbl_.TabIndex = 11;
			// 
			// usersPanel1
			// 
			this.usersPanel1.BackColor = System.Drawing.Color.Transparent;
			this.userGridBagLayout2.SetConstraints(this.usersPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 2, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.usersPanel1.Location = new System.Drawing.Point(4, 154);
			this.userGridBagLayout2.SetMinimumSize(this.usersPanel1, new System.Drawing.Size(128, 56));
			this.usersPanel1.MinimumSize = new System.Drawing.Size(200, 1);
			this.usersPanel1.Name = "usersPanel1";
			this.userGridBagLayout2.SetPreferredSize(this.usersPanel1, new System.Drawing.Size(128, 56));
			this.usersPanel1.Size = new System.Drawing.Size(200, 353);
			this.usersPanel1.TabIndex = 10;
			// 
			// menuToolApply
			// 
			this.menuToolApply.Name = "menuToolApply";
			this.menuToolApply.Text = "menuToolApply";
			// 
			// separatorMenuItem1
			// 
			this.separatorMenuItem1.Name = "separatorMenuItem1";
			// 
			// mixedTool1
			// 
			this.mixedTool1.Name = "mixedTool1";
			this.mixedTool1.Text = "mixedTool1";
			// 
			// gridBagLayout1
			// 
			this.gridBagLayout1.ContainerControl = this.treeTab_;
			this.gridBagLayout1.HorzFarMargin = 4;
			this.gridBagLayout1.HorzNearMargin = 4;
			this.gridBagLayout1.TopMargin = 4;
			// 
			// gridBagLayout2
			// 
			this.gridBagLayout2.ContainerControl = this.pnlNameForScroll;
			this.gridBagLayout2.HorzFarMargin = 4;
			this.gridBagLayout2.HorzNearMargin = 4;
			this.gridBagLayout2.TopMargin = 4;
			// 
			// userGridBagLayout2
			// 
			this.userGridBagLayout2.ContainerControl = this.pnlUserForScroll;
			this.userGridBagLayout2.HorzFarMargin = 4;
			this.userGridBagLayout2.HorzNearMargin = 4;
			this.userGridBagLayout2.TopMargin = 4;
			// 
			// titlePanelLayout_
			// 
			this.titlePanelLayout_.ContainerControl = this.titlePanel_;
			this.titlePanelLayout_.HGap = 0;
			this.titlePanelLayout_.VGap = 0;
			// 
			// userTitlePanelLayout_
			// 
			this.userTitlePanelLayout_.ContainerControl = this.userTitlePanel_;
			this.userTitlePanelLayout_.HGap = 0;
			this.userTitlePanelLayout_.VGap = 0;
			// 
			// titleCenterPanelLayout_
			// 
			this.titleCenterPanelLayout_.ContainerControl = this.titleCenterPanel_;
			this.titleCenterPanelLayout_.HorzFarMargin = 2;
			this.titleCenterPanelLayout_.HorzNearMargin = 2;
			// 
			// userTitleCenterPanelLayout_
			// 
			this.userTitleCenterPanelLayout_.ContainerControl = this.userTitleCenterPanel_;
			this.userTitleCenterPanelLayout_.HorzFarMargin = 2;
			this.userTitleCenterPanelLayout_.HorzNearMargin = 2;
			// 
			// treeTitlePanelLayout_
			// 
			this.treeTitlePanelLayout_.ContainerControl = this.treeTitlePanel_;
			this.treeTitlePanelLayout_.HGap = 0;
			this.treeTitlePanelLayout_.VGap = 0;
			// 
			// treeTitleCenterPanelLayout_
			// 
			this.treeTitleCenterPanelLayout_.ContainerControl = this.treeTitleCenterPanel_;
			// 
			// ExtendedDomainTreeControl
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.Controls.Add(this.tabControl_);
			this.Name = "ExtendedDomainTreeControl";
			this.Size = new System.Drawing.Size(245, 512);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tabControl_)).EndInit();
			this.tabControl_.ResumeLayout(false);
			this.nameTab_.ResumeLayout(false);
			this.pnlNameTab.ResumeLayout(false);
			this.pnlNameForScroll.ResumeLayout(false);
			this.titlePanel_.ResumeLayout(false);
			this.titleCenterPanel_.ResumeLayout(false);
			this.titleCenterPanel_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.searchByNameToolbar_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtFilterText)).EndInit();
			this.treeTab_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeGoToolbar_)).EndInit();
			this.treeTitlePanel_.ResumeLayout(false);
			this.treeTitleCenterPanel_.ResumeLayout(false);
			this.treeTitleCenterPanel_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.toolbarTop)).EndInit();
			this.userTab_.ResumeLayout(false);
			this.pnlUserTab.ResumeLayout(false);
			this.pnlUserForScroll.ResumeLayout(false);
			this.userTitlePanel_.ResumeLayout(false);
			this.userTitleCenterPanel_.ResumeLayout(false);
			this.userTitleCenterPanel_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.searchByUsersToolbar_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUsersFilterText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.userGridBagLayout2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.titlePanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.userTitlePanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.titleCenterPanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.userTitleCenterPanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTitlePanelLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTitleCenterPanelLayout_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code


		#region InitFilterItems_

		/// <summary>
		/// Fills all three combos with the same item objects, with images added in the order fixed
		/// by the FilterImageDefs indexes.
		/// </summary>
		private void InitFilterItems_()
		{

			// the constructor of the image is (text, index of the image)
			this.computerFilterItem_ = new ImageComboItem("Computers", FilterImageDefs.ComputerImg);
			this.userFilterItem_ = new ImageComboItem("Users", FilterImageDefs.UserImg);
			this.groupFilterItem_ = new ImageComboItem("Groups", FilterImageDefs.GroupImg);
			this.ouFilterItem_ = new ImageComboItem("OUs", FilterImageDefs.OUImg);
			this.domainFilterItem_ = new ImageComboItem("Domains", FilterImageDefs.DomainImg);
			this.mobileDeviceFilterItem_ = new ImageComboItem("Mobile Devices", FilterImageDefs.MobileDeviceImg);

			// microsoft has a flaw that we can't set the image spot to -1
			// so thats the code looks a bit confusing
			this.allFilterItem_ = new ImageComboItem("All", FilterImageDefs.AllImg);

			//Fill Filter by Name combobox with initial filter options.
			this.filterCbByName_.Items.Add(this.computerFilterItem_);
			// Each combo keeps its own image list, so every image is added three times: once per
			// combo.
			this.filterCbByName_.Images.Add(GetResourceImage(FilterImageDefs.COMPUTER_IMG));
			this.filterCbByUsers_.Items.Add(this.computerFilterItem_);
			this.filterCbByUsers_.Images.Add(GetResourceImage(FilterImageDefs.COMPUTER_IMG));
			this.filterCbByOU_.Items.Add(this.computerFilterItem_);
			this.filterCbByOU_.Images.Add(GetResourceImage(FilterImageDefs.COMPUTER_IMG));

			this.filterCbByName_.Items.Add(this.userFilterItem_);
			this.filterCbByName_.Images.Add(GetResourceImage(FilterImageDefs.USER_IMG));
			this.filterCbByUsers_.Items.Add(this.userFilterItem_);
			this.filterCbByUsers_.Images.Add(GetResourceImage(FilterImageDefs.USER_IMG));
			this.filterCbByOU_.Items.Add(this.userFilterItem_);
			this.filterCbByOU_.Images.Add(GetResourceImage(FilterImageDefs.USER_IMG));

			this.filterCbByName_.Items.Add(this.groupFilterItem_);
			this.filterCbByName_.Images.Add(GetResourceImage(FilterImageDefs.GROUP_IMG));
			this.filterCbByUsers_.Items.Add(this.groupFilterItem_);
			this.filterCbByUsers_.Images.Add(GetResourceImage(FilterImageDefs.GROUP_IMG));
			this.filterCbByOU_.Items.Add(this.groupFilterItem_);
			this.filterCbByOU_.Images.Add(GetResourceImage(FilterImageDefs.GROUP_IMG));

			this.filterCbByName_.Items.Add(this.ouFilterItem_);
			this.filterCbByName_.Images.Add(GetResourceImage(FilterImageDefs.OU_IMG));
			this.filterCbByUsers_.Items.Add(this.ouFilterItem_);
			this.filterCbByUsers_.Images.Add(GetResourceImage(FilterImageDefs.OU_IMG));
			this.filterCbByOU_.Items.Add(this.ouFilterItem_);
			this.filterCbByOU_.Images.Add(GetResourceImage(FilterImageDefs.OU_IMG));

			this.filterCbByName_.Items.Add(this.domainFilterItem_);
			this.filterCbByName_.Images.Add(GetResourceImage(FilterImageDefs.DOMAIN_IMG));
			this.filterCbByUsers_.Items.Add(this.domainFilterItem_);
			this.filterCbByUsers_.Images.Add(GetResourceImage(FilterImageDefs.DOMAIN_IMG));
			this.filterCbByOU_.Items.Add(this.domainFilterItem_);
			this.filterCbByOU_.Images.Add(GetResourceImage(FilterImageDefs.DOMAIN_IMG));

			this.filterCbByName_.Items.Add(this.mobileDeviceFilterItem_);
			this.filterCbByName_.Images.Add(GetResourceImage(FilterImageDefs.MOBILE_IMG));
			this.filterCbByUsers_.Items.Add(this.mobileDeviceFilterItem_);
			this.filterCbByUsers_.Images.Add(GetResourceImage(FilterImageDefs.MOBILE_IMG));
			this.filterCbByOU_.Items.Add(this.mobileDeviceFilterItem_);
			this.filterCbByOU_.Images.Add(GetResourceImage(FilterImageDefs.MOBILE_IMG));

			// "All" is added last and no image is added for it; its index of -1 stands for "no
			// image".
			this.filterCbByName_.Items.Add(this.allFilterItem_);
			this.filterCbByUsers_.Items.Add(this.allFilterItem_);
			this.filterCbByOU_.Items.Add(this.allFilterItem_);

			// Also called again on every size change of each combo.
			this.filterCbByName_.EndToAddItems();
			this.filterCbByUsers_.EndToAddItems();
			this.filterCbByOU_.EndToAddItems();
		}
		#endregion

		#region ObjectTypeToFilterItem_

		/// <summary>
		/// Example: with an available set of User | Group, passing User | Group returns the "All"
		/// item and passing Group returns the group item.
		/// </summary>
		private ImageComboItem ObjectTypeToFilterItem_(DirectoryObject.ObjectType type)
		{
			// Checked before the switch, so the exact available set, whatever its flags, maps to
			// "All". This mirrors ImageIndexToObjectType_, which turns "All" back into the
			// available set.
			if (type == availableFilters_)
			{
				return allFilterItem_;
			}

			switch (type)
			{
				case DirectoryObject.ObjectType.Computer:
					return computerFilterItem_;
				case DirectoryObject.ObjectType.User:
					return userFilterItem_;
				case DirectoryObject.ObjectType.Group:
					return groupFilterItem_;
				case DirectoryObject.ObjectType.OrganizationalUnit:
					return ouFilterItem_;
				case DirectoryObject.ObjectType.Domain:
				// Domain and Forest share one item.
				case DirectoryObject.ObjectType.Forest:
					return domainFilterItem_;
				case DirectoryObject.ObjectType.MobileDeviceUser:
					return mobileDeviceFilterItem_;
				// Reached only when All differs from the available set, since an equal value was
				// already handled above.
				case DirectoryObject.ObjectType.All:
					return allFilterItem_;
			}
			// Combined flags that match nothing above give null.
			return null;

		}
		#endregion

		#region ImageIndexToObjectType_

		/// <summary>
		/// Inverse of ObjectTypeToFilterItem_ for single items. Any index outside -1 to 5 gives
		/// Unknown.
		/// </summary>
		private DirectoryObject.ObjectType ImageIndexToObjectType_(int imgIndex)
		{
			switch (imgIndex)
			{
				case FilterImageDefs.ComputerImg:
					return DirectoryObject.ObjectType.Computer;
				case FilterImageDefs.UserImg:
					return DirectoryObject.ObjectType.User;
				case FilterImageDefs.GroupImg:
					return DirectoryObject.ObjectType.Group;
				case FilterImageDefs.OUImg:
					return DirectoryObject.ObjectType.OrganizationalUnit;
				case FilterImageDefs.DomainImg:
					// The domain item yields Forest and Domain together, not Domain alone.
					return DirectoryObject.ObjectType.Forest | DirectoryObject.ObjectType.Domain;
				case FilterImageDefs.MobileDeviceImg:
					return DirectoryObject.ObjectType.MobileDeviceUser;
				case FilterImageDefs.AllImg:
					// "All" means every type currently offered, not the All flag.
					return this.availableFilters_;
			}
			return DirectoryObject.ObjectType.Unknown;
		}
		#endregion

		#region domainTree_ContextMenuHandler

		/// <summary>
		/// Relays the tree's context-menu request with the node, expand and check flags unchanged;
		/// only the point is adjusted.
		/// </summary>
		private void domainTree_ShowContextMenu(object sender, ContextMenuArgs e)
		{
			this.FireShowContextMenu_(e.MousePosition, e.Node, e.Expandable, e.IsExpanded, e.IsChecked);
		}
		#endregion

		#region OnShowContextMenu_

		private void FireShowContextMenu_(Point point, DirectoryObject node, bool expandable, bool isExpanded, bool isChecked)
		{
			if (this.ShowContextMenu != null)
			{
				// The tree reports the point in its own coordinates; adding its Location shifts
				// the point by the tree's offset. Example: (10, 20) with the tree at (4, 31)
				// becomes (14, 51).
				this.ShowContextMenu(this, new ContextMenuArgs(new Point(point.X + this.domainTree.Location.X, point.Y + this.domainTree.Location.Y), node, expandable, isExpanded, isChecked));
			}
		}

		#endregion OnShowContextMenu_

		#region FireOnApplyButtonClicked_

		/// <summary>
		/// The three apply tools and Enter in the name box all end up here.
		/// </summary>
		private void FireOnApplyButtonClicked_()
		{
			if (this.ApplyButtonClicked != null)
				this.ApplyButtonClicked(this, EventArgs.Empty);
		}

		#endregion

		#region Init

		/// <summary>
		/// Overload of the parameterless Init. This one runs from Initialize, after the constructor
		/// has already run the other.
		/// </summary>
		private void Init(DomainTreeLogic treeLogic, bool checkAllNodes)
		{
			this.domainTree.DomainLogic = treeLogic;
			this.domainTree.Init(checkAllNodes);
			// Resets the white separator to 1 px wide while keeping its current height.
			treeTitleWhiteSeparator_.Size = new Size(1, treeTitleWhiteSeparator_.Size.Height);
		}
		#endregion

		#region toolApply_Click / userToolApply_Click

		/// <summary>
		/// Name-tab apply tool.
		/// </summary>
		private void toolApply_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			this.FireOnApplyButtonClicked_();
		}

		/// <summary>
		/// User-tab apply tool. It raises the same event as the others, so handlers can read
		/// ActiveSearchType to tell the tabs apart.
		/// </summary>
		private void userToolApply_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			this.FireOnApplyButtonClicked_();
		}
		#endregion

		#region UpdateTree_

		/// <summary>
		/// Shared by RefreshTree, the Refresh menu item, F5 and a successful synchronization.
		/// </summary>
		private void UpdateTree_()
		{
			// The control is disabled with a wait cursor while the tree reloads, and the finally
			// block restores both even if the refresh throws.
			Enabled = false;
			Cursor = Cursors.WaitCursor;

			try
			{
				this.domainTree.RefreshTree();
				// Handlers receive a null sender, not this control.
				if (this.TreeRefreshed != null)
					TreeRefreshed(null, EventArgs.Empty);
			}
			finally
			{
				Enabled = true;
				Cursor = Cursors.Default;
			}
		}
		#endregion

		#region Synchronize_

		/// <summary>
		/// Hands EndSynchronization_ to the inner tree as the callback that finishes the work and
		/// restores the control.
		/// </summary>
		private void Synchronize_()
		{
			// The control stays disabled until EndSynchronization_ or domainTree_OperationAborted
			// runs; nothing here re-enables it.
			Enabled = false;
			Cursor = Cursors.WaitCursor;

			domainTree.BeginSynchronization(new OperationAbortedEventHandler(this.EndSynchronization_));

		}
		/// <summary>
		/// Completion callback for Synchronize_. A non-null e.Exception marks a failure, and null
		/// marks success.
		/// </summary>
		private void EndSynchronization_(object sender, OperationAbortedEventArgs e)
		{
			// The callback may arrive on another thread, so it is posted back to the UI thread
			// before any control is touched.
			if (InvokeRequired)
			{
				// Re-enters this method on the UI thread with the same arguments. BeginInvoke
				// returns before that call runs.
				BeginInvoke(new OperationAbortedEventHandler(this.EndSynchronization_), new object[] { sender, e });
				return;
			}

			try
			{
				// On failure the error is passed on and the tree is not reloaded.
				if (e.Exception != null)
				{
					if (OperationAborted != null) OperationAborted(sender, e);
				}
				else
				{
					// UpdateTree_ disables and re-enables the control again itself.
					UpdateTree_();
				}
			}
			finally
			{
				// Re-enables the control even if an OperationAborted handler throws.
				Enabled = true;
				Cursor = Cursors.Default;
			}
		}
		#endregion

		#region topMenuItemFind_Click

		private void topMenuItemFind_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			// Runs the find helper on the inner tree with this control's font and parent form. The
			// menu item that leads here is hidden in the designer.
			DomainTreeUtils.FindInTree(this.domainTree, this.Font, this.ParentForm);
		}
		#endregion

		#region topMenuItemSynchronize_Click

		private void topMenuItemSynchronize_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			this.Synchronize_();
		}
		#endregion

		#region topMenuItemRefresh_Click

		private void topMenuItemRefresh_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			this.UpdateTree_();
		}
		#endregion

		#region domainTree_KeyUp (refresh when F5 is pressed)
		/// <summary>
		/// F5 is handled on key release inside the tree, not through ProcessCmdKey.
		/// </summary>
		private void domainTree_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5)
			{
				this.UpdateTree_();
			}
		}
		#endregion

		#region domainTree_OperationAborted

		/// <summary>
		/// Forwards the original sender, not this control.
		/// </summary>
		private void domainTree_OperationAborted(object sender, OperationAbortedEventArgs e)
		{
			try
			{
				if (OperationAborted != null) OperationAborted(sender, e);
			}
			finally
			{
				// Same restore as after a synchronization, so an aborted tree operation never
				// leaves the control disabled.
				Enabled = true;
				Cursor = Cursors.Default;
			}
		}
		#endregion

		#region Localize

		/// <summary>
		/// Needs resourceManager_, so it runs only through Initialize. The mobile-device item is
		/// not given a localized text here.
		/// </summary>
		private void Localize()
		{
			// ------ Labels ------

			this.lblFilterByOU.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_lblFilterByOU);

			// ------ Menus ------

			// icon menu
			this.topMenuItemFind.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_topMenuItemFind);
			this.topMenuItemRefresh.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_topMenuItemRefresh);
			this.topMenuItemSynchronize.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_topMenuItemSynchronize);

			// search by name tab
			lblFilterByName.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_lblFilterByName);

			// search by user tab
			lblFilterByUser.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_lblFilterByUser);

			// ------ ObjectType Filters Combobox-------

			//first combo
			this.computerFilterItem_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_filterCbComputers);
			this.userFilterItem_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_filterCbUsers);
			this.groupFilterItem_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_filterCbGroups);
			this.ouFilterItem_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_filterCbOUs);
			this.domainFilterItem_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_filterCbDomains);
			this.allFilterItem_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_filterCbAll);


			// Both tabs share the exact-match, split and help strings; only the titles differ.
			this.exactMatchCB_.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_exactMatchCB);
			this.exactUsersMatchCB_.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_exactMatchCB);

			this.splitNamesCB_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_splitNamesCB);
			this.splitUsersCB_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_splitNamesCB);

			this.lblSplitNamesHelp.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_splitNamesCBHelp);
			this.lblSplitUsersHelp.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_splitNamesCBHelp);

			// All three apply labels get the same text, and their toolbar widths are measured from
			// it below.
			this.applyLbl_.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_ToolbarApply);
			this.userApplyLbl_.Text = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_ToolbarApply);
			this.treeApplyLabel_.Text  = LocalizationUtils.GetString(resourceManager_ , Strings.ExtendedDomainTreeControl_ToolbarApply);

			// The tab buttons reuse the title-label keys, so each tab's button matches its title.
			this.treeTab_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_lblFilterByOU);
			this.nameTab_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_lblFilterByName);
			this.userTab_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExtendedDomainTreeControl_lblFilterByUser);

			// One font object is shared by the tabs, the title panels and the tab control.
			Font newFont = LocalizationUtils.NormalFont;
			this.nameTab_.LocalFont = newFont;
			this.userTab_.LocalFont = newFont;
			this.titlePanel_.Font = newFont;
			this.userTitlePanel_.Font = newFont;
			this.treeTab_.LocalFont = newFont;
			this.tabControl_.Font = newFont;
			this.tabControl_.LocalFont = newFont;

			// The label fonts are set before the toolbar sizes are computed, because the
			// measurement below uses each label's font.
			applyLbl_.Font = LocalizationUtils.HugeFont;
			userApplyLbl_.Font = LocalizationUtils.HugeFont;
			treeApplyLabel_.Font = LocalizationUtils.HugeFont;


			// --- Domain Tree ---

			this.domainTree.Font = LocalizationUtils.NormalFont;

			this.Font = LocalizationUtils.NormalFont;

			// --- Set Toolbar - apply size ---

			using (Graphics graphics = searchByNameToolbar_.CreateGraphics())
			{
				System.Drawing.RectangleF r = ControlUtils.MeasureDisplayStringWidth(graphics
					, applyLbl_.Text , applyLbl_.Font);

				// Width = text + tool image + 25 and height = the larger of image and font height
				// + 8. Example: 40 px text, 16 px image and a 13 px font give 81 × 24.
				int width = Convert.ToInt32(r.Width) + toolApply.Image.Width + 25;
				int height = Math.Max(toolApply.Image.Height , applyLbl_.Font.Height) + 8;

				Size size = new Size(width, height);

				// Minimum, preferred and actual size are all set so the grid-bag layout keeps the
				// toolbar at the measured size.
				this.gridBagLayout2.SetMinimumSize(this.searchByNameToolbar_, size);
				this.gridBagLayout2.SetPreferredSize(this.searchByNameToolbar_, size);
				this.searchByNameToolbar_.Size = size;
			}

			// Same sizing as for the name-tab toolbar, using the user-tab label and tool.
			using (Graphics graphics = searchByUsersToolbar_.CreateGraphics())
			{
				System.Drawing.RectangleF r = ControlUtils.MeasureDisplayStringWidth(graphics
					, userApplyLbl_.Text , userApplyLbl_.Font);

				int width = Convert.ToInt32(r.Width) + userToolApply.Image.Width + 25;
				int height = Math.Max(userToolApply.Image.Height , userApplyLbl_.Font.Height) + 8;

				Size size = new Size(width, height);

				this.userGridBagLayout2.SetMinimumSize(this.searchByUsersToolbar_, size);
				this.userGridBagLayout2.SetPreferredSize(this.searchByUsersToolbar_, size);
				this.searchByUsersToolbar_.Size = size;
			}

			// Same sizing again for the tree tab's toolbar. The sizes are stored in
			// gridBagLayout1, the layout whose container is the tree tab.
			using (Graphics graphics = treeGoToolbar_.CreateGraphics())
			{
				System.Drawing.RectangleF r = ControlUtils.MeasureDisplayStringWidth(graphics
					, treeApplyLabel_.Text , treeApplyLabel_.Font);

				int width = Convert.ToInt32(r.Width) + treeGoTool_.Image.Width + 25;
				int height = Math.Max(treeGoTool_.Image.Height , treeApplyLabel_.Font.Height) + 8;

				Size size = new Size(width, height);

				this.gridBagLayout1.SetMinimumSize(this.treeGoToolbar_, size);
				this.gridBagLayout1.SetPreferredSize(this.treeGoToolbar_, size);
				this.treeGoToolbar_.Size = size;
			}

			// The tree's own texts are localized last, after its font is set.
			this.domainTree.Localize();
		}
		#endregion

		#region Init
		/// <summary>
		/// Runs once from the constructor. The images loaded here are the ones whose sizes Localize
		/// adds to the toolbar widths.
		/// </summary>
		private void Init()
		{
			// load image direclty from assembly
			System.Drawing.Image applyImg = GetResourceImage("ExtendedDomainTree.Apply.gif");
			// One Image instance serves all three apply tools.
			this.toolApply.Image = applyImg;
			this.userToolApply.Image = applyImg;
			this.treeGoTool_.Image = applyImg;
			this.topMenuItemMain.Image = GetResourceImage("ExtendedDomainTree.Tools.gif");

			// set bold style for the Labels
			Font boldFont = new Font(Font, FontStyle.Bold);
			// The bold font is derived from the control's font at construction time, before
			// Localize replaces it.
			lblFilterByName.Font = boldFont;
			lblFilterByUser.Font = boldFont;
			lblFilterByOU.Font = boldFont;

			// Due to webSite design, the panels to scroll is bigger then it supposed to be (to fit...).
			// I solved it by adding the above panels - scrolling panels, and set their width when the main panel width has changed.
			this.nameTab_.Resize += new System.EventHandler(this.nameTab_Resize_);
			this.userTab_.Resize += new System.EventHandler(userTab__Resize);
		}

		#endregion

		#region Event

		private void userTab__Resize(object sender, System.EventArgs e)
		{
			// The inner panel never gets narrower than 210 px, so the auto-scroll outer panel
			// shows a scroll bar on narrow tabs; the 20 px taken off the height leaves room for
			// it. Example: a 180 × 400 tab gives a 210 × 380 inner panel inside a 180 × 400 outer
			// one.
			if (userTab_.Width > 210)
			{
				this.pnlUserForScroll.Width = this.userTab_.Width;
				this.pnlUserForScroll.Height = this.userTab_.Height;
			}
			else
			{
				this.pnlUserForScroll.Width = 210;
				this.pnlUserForScroll.Height = this.userTab_.Height - 20;
			}
			// The outer panel always matches the tab, so it is the one that scrolls when the inner
			// panel is larger.
			this.pnlUserTab.Width = this.userTab_.Width;
			this.pnlUserTab.Height = this.userTab_.Height;
			this.userTab_.PerformLayout();
		}

		private void nameTab_Resize_(object sender, System.EventArgs e)
		{
			// Same sizing rule as for the user tab.
			if (nameTab_.Width > 210)
			{
				this.pnlNameForScroll.Width = this.nameTab_.Width;
				this.pnlNameForScroll.Height = this.nameTab_.Height;
			}
			else
			{
				this.pnlNameForScroll.Width = 210;
				this.pnlNameForScroll.Height = this.nameTab_.Height - 20;
			}
			this.pnlNameTab.Width = this.nameTab_.Width;
			this.pnlNameTab.Height = this.nameTab_.Height;
			this.nameTab_.PerformLayout();
		}
		#endregion

		#region GetResourceImage

		/// <summary>
		/// Loads a new Image on every call. InitFilterItems_ calls it three times per image, once
		/// for each combo.
		/// </summary>
		private static Image GetResourceImage(string name)
		{
			// The resource name is the namespace + ".Images." + the file name. A missing resource
			// gives a null stream, which Image.FromStream rejects with an exception.
			return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ExtendedDomainTreeControl).Namespace + ".Images." + name));
		}
		#endregion

		#region OnToolbarTop_GoTool_Click_
		/// <summary>
		/// Tree-tab apply tool.
		/// </summary>
		private void treeGoTool_Click_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			this.FireOnApplyButtonClicked_();
		}
		#endregion

		#region OnTabControlActivePageChanged_
		private void OnTabControlActivePageChanged_(object sender, Qios.DevSuite.Components.QTabPageChangeEventArgs e)
		{
			if (this.ActiveTabChanged != null)
				this.ActiveTabChanged(this, EventArgs.Empty);
		}
		#endregion

		#region filterCbByOU__SizeChanged_
		/// <summary>
		/// EndToAddItems runs again whenever the combo is resized, as it did after the initial
		/// fill.
		/// </summary>
		private void filterCbByOU_SizeChanged_(object sender, EventArgs e)
		{
			this.filterCbByOU_.EndToAddItems();
		}
		#endregion

		#region filterCbByName__SizeChanged_
		private void filterCbByName_SizeChanged_(object sender, EventArgs e)
		{
			this.filterCbByName_.EndToAddItems();
		}
		#endregion

		#region filterCbByUsers__SizeChanged_

		private void filterCbByUsers_SizeChanged_(object sender, EventArgs e)
		{
			this.filterCbByUsers_.EndToAddItems();
		}

		#endregion

		#region On_filterCbByOU_SelectedIndexChanged_
		/// <summary>
		/// Set all filter comboboxes to the same selected index.
		/// </summary>
		private void filterCbByOU_SelectedIndexChanged_(object sender, EventArgs e)
		{
			// Depends on all three combos holding the same items in the same order;
			// AvailableFilters and InitFilterItems_ keep it so.
			this.filterCbByName_.SelectedIndex = this.filterCbByOU_.SelectedIndex;
			// Example: picking index 2 in the tree combo sets index 2 in the other two combos,
			// whichever items they hold.
			this.filterCbByUsers_.SelectedIndex = this.filterCbByOU_.SelectedIndex;
		}
		#endregion

		#region On_filterCbByName_SelectedIndexChanged_
		/// <summary>
		/// Set all filter comboboxes to the same selected index.
		/// </summary>
		private void filterCbByName_SelectedIndexChanged_(object sender, EventArgs e)
		{
			// Same index sync as the tree-tab combo.
			this.filterCbByOU_.SelectedIndex = this.filterCbByName_.SelectedIndex;
			this.filterCbByUsers_.SelectedIndex = this.filterCbByName_.SelectedIndex;
		}
		#endregion

		#region On_filterCbByUsers_SelectedIndexChanged_

		private void filterCbByUsers_SelectedIndexChanged_(object sender, EventArgs e)
		{
			// Same index sync as the tree-tab combo.
			this.filterCbByName_.SelectedIndex = this.filterCbByUsers_.SelectedIndex;
			this.filterCbByOU_.SelectedIndex = this.filterCbByUsers_.SelectedIndex;
		}

		#endregion

		#region ProcessCmdKey

		/// <summary>
		/// Enter in the user-tab box is not caught here and goes through normal processing.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Enter)
			{
				Control focusControl = this.ActiveControl;

				// Walks down nested containers to the innermost focused control, since
				// ActiveControl of this control may be a container.
				while (focusControl is ContainerControl)
				{
					// Stops at the first control that is not a ContainerControl, or at null when a
					// container has no active control.
					focusControl = (focusControl as ContainerControl).ActiveControl;
				}

				if (focusControl != null)
				{
					// Only the name-tab text box turns Enter into an apply; returning true stops
					// the key from being processed any further.
					if ((focusControl == this.txtFilterText.TextBoxArea) ||
						(focusControl == this.txtFilterText))
					{
						FireOnApplyButtonClicked_();
						return true;
					}
				}
			}

			// Every other key, and Enter anywhere else, goes through normal processing.
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion

		#endregion
	}
}
