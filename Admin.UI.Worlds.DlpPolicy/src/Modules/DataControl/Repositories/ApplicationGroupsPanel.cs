/*
 * Shows the application groups in a grid and lets the user create, edit and delete them through
 * toolbar tools and a context menu. Construction reads an app setting into _handleNewApplications,
 * builds the designer controls and an empty tool map. Localize then builds the grid columns, the
 * toolbar tools and the context menu items, and the tool-state code depends on the tool map that
 * Localize fills. Populate and Refresh reload the grid from policyManager_, and the grid is
 * reloaded again after an editor closes with OK or a delete prompt is answered. Grid selection
 * changes are kept in _selectedGroups, which the edit and delete handlers read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.Repositories
{
    public partial class ApplicationGroupsPanel : BaseDlpPolicyPanel
    {
        /// <summary>
        /// Key of the app setting read in _Init. When it is absent, _handleNewApplications stays
        /// false: the New and Edit tools stay disabled and the group with the fixed id 1073741848
        /// is left out of the grid.
        /// </summary>
        private const string EnableNewApplicationHandling = "EnableNewApplicationHandling";
        private string _panelID = "ApplicationGroupsPanel";

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString; for the column headers, the enum
        /// member names themselves are the keys, through ToString.
        /// </summary>
        private abstract class Strings
        {
            public const string ApplicationGroupsPanel_Title = "ApplicationGroupsPanel_Title";
            public const string ApplicationGroupsPanel_GridTitle = "ApplicationGroupsPanel_GridTitle";
            public const string ApplicationGroupsPanel_InstructionText = "ApplicationGroupsPanel_InstructionText";
            public const string ApplicationGroupsPanel_Menu_New = "ApplicationGroupsPanel_Menu_New";
            public const string ApplicationGroupsPanel_Menu_Delete = "ApplicationGroupsPanel_Menu_Delete";
            public const string ApplicationGroupsPanel_Menu_Edit = "ApplicationGroupsPanel_Menu_Edit";
            public const string ApplicationGroupsPanel_Delete_Confirmation = "ApplicationGroupsPanel_Delete_Confirmation";
            public const string ApplicationGroupsPanel_Delete_Confirmation_Title = "ApplicationGroupsPanel_Delete_Confirmation_Title";

            /// <summary>
            /// Declared in the same order as the headers built in _InitGroupsGrid, which is also
            /// the order of the text values that _FillGrid passes after the leading image value.
            /// </summary>
            public enum GroupsGridColumns
            {
                GroupsGridHeader_Name,
                GroupsGridHeader_Description,
                GroupsGridHeader_Saved,
                GroupsGridHeader_ApplicationsInGroup
            }
        }

        /// <summary>
        /// Keys for _toolsDictionary; _GetGridMenuItems creates the tools in this same order on the
        /// toolbar.
        /// </summary>
        public enum GridButtons
        {
            New=0,
            Edit=1,
            Delete=2

        }
        /// <summary>
        /// This constructor does not call Localize, so the grid, the tools and the context menu
        /// stay unbuilt until Localize is called.
        /// </summary>
        public ApplicationGroupsPanel()
        {
            category_ = PolicyCategory.eCategoryApplicationGroups;
            _Init();
        }

        public ApplicationGroupsPanel(ResourceManager resourceManager) : base(resourceManager)
        {
            category_ = PolicyCategory.eCategoryApplicationGroups;
            _Init();
            Localize(resourceManager);
        }

        private void _Init()
        {
            // If the key is missing, the flag keeps its default of false. A present value other
            // than true or false (case is ignored) makes Convert.ToBoolean throw, and construction
            // fails.
            string newApplicationHandling = System.Configuration.ConfigurationManager.AppSettings[EnableNewApplicationHandling];
            if (newApplicationHandling != null)
            {
                _handleNewApplications = System.Convert.ToBoolean(newApplicationHandling);
            }

            InitializeComponent();
            // This map stays empty until _GetGridMenuItems fills it during Localize; indexing it
            // by key before then throws KeyNotFoundException.
            _toolsDictionary = new Dictionary<GridButtons, Tool>();
            tracer_.Info("ApplicationGroupsPanel initialized");
        }

        public override void Localize(ResourceManager resourceManager)
        {
            base.Localize(resourceManager);
            // Stored for later use by the editor dialogs and the delete prompt, which receive no
            // resource manager of their own.
            resourceManager_ = resourceManager;
            title_ = LocalizationUtils.GetString(resourceManager, Strings.ApplicationGroupsPanel_Title.ToString());

            _InitGroupsGrid(resourceManager);
            _GenerateContextMenuItems(resourceManager);
        }

        protected override string PanelID_
        {
            get { return _panelID; }
        }

        /// <summary>
        /// Populate and Refresh both rebuild every grid row from the policy manager. Refresh does
        /// not call the base Control.Refresh.
        /// </summary>
        public override void Populate()
        {
            _FillGrid();
        }

        /// <summary>
        /// Any item that is not an ApplicationGroup, including null, becomes null after the cast
        /// and opens the new-group editor.
        /// </summary>
        public override void Open(object item)
        {
            OpenGroup(item as ApplicationGroup);
        }

        public void OpenGroup(ApplicationGroup group)
        {
            if(group == null)
            {
                _OpenNewApplicationGroup();
            }
            else
            {
                // Edit mode is the default. Only a built-in group whose id matches 1073741848
                // switches the editor to EditUncategorizeApps; a user group with that id stays in
                // EditGroup.
                var workMode = ApplicationGroupEditor_New.AppGroupEditorWorkMode.EditGroup;

                // Ids are compared as decimal text, so group.Id.ToString() must print the same
                // digits as the ulong literal.
                string groupName = group.Id.ToString();
                if (group.BuiltIn)
                {
                    if (groupName == 1073741848ul.ToString())
                    {
                        workMode = ApplicationGroupEditor_New.AppGroupEditorWorkMode.EditUncategorizeApps;
                    }
                }

                _EditGroup(workMode, group);
            }
        }


        public override void Refresh()
        {
            _FillGrid();
        }

        /// <summary>
        /// Clears the grid, then fetches the first chunk of definition items, up to 1000, for a
        /// fixed category id, and adds one row per group.
        /// </summary>
        private void _FillGrid()
        {
            bool moreData = false;
            uint totalChunks;
            _groupsGrid.ClearAll();
            PolicyDefinition policy;
            IList<DefItem> groups = policyManager_.GetAllDefItemsFirstChunk(1073741825L, 1000, null, out moreData, out totalChunks, out policy);
            
            if (groups.Count > 0)
            {

                // The dictionary maps group id text to an application count. It is fetched only
                // when there is at least one group.
                IDictionary appCountByGroup = policyManager_.GetApplicationsCountByGroupId();
                string groupName;
                foreach (DefItem item in groups)
                {
                    ApplicationGroup tmp = new ApplicationGroup(item);

                    // The group with the fixed id is listed only when _handleNewApplications is
                    // set; every other group is always listed.
                    if(tmp.Id.ToString() != 1073741848ul.ToString() || _handleNewApplications)
                    {
                        // groupName is reused to hold the count text. For example, id 7 with a map
                        // entry 7→12 shows "12", and an id missing from the map shows "0".
                        groupName= tmp.Id.ToString();
                        if (appCountByGroup.Contains(groupName))
                        {
                            groupName = appCountByGroup[groupName].ToString();
                        }
                        else
                        {
                            groupName = "0";
                        }
                        
                        // Built-in rows lead with "0", leave the saved column empty and get an
                        // orange colour; user rows lead with "1" and show LastSaved.
                        if (tmp.BuiltIn)
                        {
                            _groupsGrid.AddNew(new string[] { "0", tmp.Name, tmp.Description, string.Empty, groupName }, false, tmp, Color.FromArgb(239, 114, 3));
                        }
                        else
                        {
                            _groupsGrid.AddNew(new string[] { "1", tmp.Name, tmp.Description, tmp.LastSaved.ToString(), groupName}, false, tmp);
                        }

                    }
                }
            }

            // Tool states are reset to the no-selection state after every reload.
            SetButtonStatusSelectionNone();
        }

        private void _InitGroupsGrid(ResourceManager resourceManager)
        {
            // Building the tools first fills _toolsDictionary, which SetButtonStatusSelectionNone
            // at the end of this method indexes.
            IList<Tool> gridMenu = _GetGridMenuItems(resourceManager);

            IList<string> headers = new List<string>();
            headers.Add(LocalizationUtils.GetString(resourceManager, Strings.GroupsGridColumns.
                                                                      GroupsGridHeader_Name.ToString()));
            headers.Add(LocalizationUtils.GetString(resourceManager, Strings.GroupsGridColumns.
                                                                      GroupsGridHeader_Description.ToString()));
            headers.Add(LocalizationUtils.GetString(resourceManager, Strings.GroupsGridColumns.
                                                                      GroupsGridHeader_Saved.ToString()));
            headers.Add(LocalizationUtils.GetString(resourceManager, Strings.GroupsGridColumns.
                                                                      GroupsGridHeader_ApplicationsInGroup.ToString()));

            // Image order matters: index 0 is the built-in icon and index 1 is the user-defined
            // icon, which lines up with the leading "0" and "1" that _FillGrid passes.
            Assembly assembly = Assembly.GetExecutingAssembly();
            GridableImageList imgList = new GridableImageList(false);
            imgList.Images = new ImageList();
            imgList.Images.Images.Add(Image.FromStream(assembly.GetManifestResourceStream(BUILTIN_ICON_PATH)));
            imgList.Images.Images.Add(Image.FromStream(assembly.GetManifestResourceStream(USER_DEFINES_ICON_PATH)));
                                                   

            _groupsGrid.Init(gridMenu, headers, 1, "", imgList);
            _groupsGrid.Title = LocalizationUtils.GetString(resourceManager, Strings.ApplicationGroupsPanel_GridTitle.ToString());

            SetButtonStatusSelectionNone();
        }

        /// <summary>
        /// Disables every tool, including toolbar_new_, and then re-enables only New when
        /// _handleNewApplications is set. With the flag off, no tool stays enabled.
        /// </summary>
        private void SetButtonStatusSelectionNone()
        {
            _toggleAllTools(false);

            if (_handleNewApplications)
            {
                _toolsDictionary[GridButtons.New].Enabled = true;
            }

        }

        /// <summary>
        /// Creates the New, Edit and Delete tools, registers each one in _toolsDictionary, and
        /// wires each click to a handler that forwards to the matching context-menu handler. New
        /// starts enabled. Edit and Delete start enabled only when the flag is set, but
        /// _InitGroupsGrid resets these states right afterwards.
        /// </summary>
        private IList<Tool> _GetGridMenuItems(ResourceManager resourceManager)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            IList<Tool> toolbarItems = new List<Tool>();
            Tool newTool = new Tool(LocalizationUtils.GetString(resourceManager,Strings.ApplicationGroupsPanel_Menu_New.ToString()));
            newTool.Image = Image.FromStream(assembly.GetManifestResourceStream(NEW_IMAGE_PATH));
            newTool.Click += new SmartItemClickEventHandler(_New_Menu_Click);
            _toolsDictionary[GridButtons.New] = newTool;
            newTool.Enabled = true;
            toolbarItems.Add(newTool);

            // edit menu 
            newTool = new Tool(LocalizationUtils.GetString(resourceManager, Strings.ApplicationGroupsPanel_Menu_Edit.ToString()));
            newTool.Image = Image.FromStream(assembly.GetManifestResourceStream(EDIT_IMAGE_PATH));
            newTool.Click += new SmartItemClickEventHandler(_Edit_Menu_Click);
            _toolsDictionary[GridButtons.Edit] = newTool;
            newTool.Enabled = _handleNewApplications;
            toolbarItems.Add(newTool);

            // delete menu
            newTool = new Tool(LocalizationUtils.GetString(resourceManager, Strings.ApplicationGroupsPanel_Menu_Delete.ToString()));
            newTool.Image = Image.FromStream(assembly.GetManifestResourceStream(DELETE_IMAGE_PATH));
            newTool.Click += new SmartItemClickEventHandler(_Delete_Menu_Click);
            newTool.Enabled = _handleNewApplications;
            toolbarItems.Add(newTool);
            _toolsDictionary[GridButtons.Delete] = newTool;
  
            return toolbarItems;
        }

        /// <summary>
        /// Creates the three context menu items once per Localize call.
        /// _groupsGrid_BeforeContextMenuShow decides which of them appear each time the menu opens.
        /// </summary>
        private void _GenerateContextMenuItems(ResourceManager resourceManager)
        {
            _newMenu = new QMenuItem(LocalizationUtils.GetString(resourceManager,
                                                                 Strings.ApplicationGroupsPanel_Menu_New.ToString()));

            _deleteMenu = new QMenuItem(LocalizationUtils.GetString(resourceManager,
                                                                    Strings.ApplicationGroupsPanel_Menu_Delete.ToString()));

            _editMenu = new QMenuItem(LocalizationUtils.GetString(resourceManager,
                                                                  Strings.ApplicationGroupsPanel_Menu_Edit.ToString()));
            _newMenu.MenuItemActivated += _newMenu_MenuItemActivated;
            _deleteMenu.MenuItemActivated += _deleteMenu_MenuItemActivated;
            _editMenu.MenuItemActivated += _editMenu_MenuItemActivated;
           
        }

        /// <summary>
        /// Opens only the first selected group; the other selected groups are ignored. With no
        /// selection, nothing happens.
        /// </summary>
        void _editMenu_MenuItemActivated(object sender, QMenuEventArgs e)
        {
            if (_selectedGroups != null && _selectedGroups.Count > 0)
            {
                OpenGroup((ApplicationGroup)_selectedGroups[0]);
            }
        }

        /// <summary>
        /// The editor is modal. The grid is reloaded only when the editor closes with OK, so a
        /// cancel leaves the rows as they were.
        /// </summary>
        private void _EditGroup(ApplicationGroupEditor_New.AppGroupEditorWorkMode workMode, ApplicationGroup group)
        {
            var editor = new ApplicationGroupEditor_New();
            editor.Init(policyManager_, resourceManager_, workMode, group, string.Empty);
            if (editor.ShowDialog() == DialogResult.OK)
            {
                _FillGrid();
            }
        }

        /// <summary>
        /// Acts on the first selected group only. Built-in groups and the fixed id are skipped
        /// without a prompt or a reload. For any other group, the grid is reloaded after the prompt
        /// whether or not the user confirmed.
        /// </summary>
        void _deleteMenu_MenuItemActivated(object sender, QMenuEventArgs e)
        {
            string message = LocalizationUtils.GetString(resourceManager_,
                                                         Strings.ApplicationGroupsPanel_Delete_Confirmation.ToString());
            string title = LocalizationUtils.GetString(resourceManager_, Strings.
                                                                          ApplicationGroupsPanel_Delete_Confirmation_Title.ToString());
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result;
            // Expects a selection to exist; the Delete menu entry and the Delete tool are enabled
            // only when _HideDelete reports a non-empty selection that holds no built-in group.
            ApplicationGroup group = _selectedGroups[0] as ApplicationGroup;
            if(group.Id.ToString() != 1073741848ul.ToString() &&
               !group.BuiltIn)
            {
                result = MessageBox.Show(message, title, buttons);

                if(result == DialogResult.Yes)
                {
                    policyManager_.DeleteApplicationGroup(group.Id);
                }

                _FillGrid();
            }       
        }

        void _newMenu_MenuItemActivated(object sender, QMenuEventArgs e)
        {
            if(_OpenNewApplicationGroup() == DialogResult.OK)
            {
                _FillGrid();
            }
        }

        /// <summary>
        /// Returns the dialog result so that each caller decides whether to reload. NewGroup mode
        /// is given no group.
        /// </summary>
        private DialogResult _OpenNewApplicationGroup()
        {
            ApplicationGroupEditor_New applicationGroupEditor = new ApplicationGroupEditor_New();
            applicationGroupEditor.Init(policyManager_, resourceManager_, ApplicationGroupEditor_New.AppGroupEditorWorkMode.NewGroup, null, string.Empty);
             return applicationGroupEditor.ShowDialog();
        }

        /// <summary>
        /// The toolbar handlers forward to the context-menu handlers with null arguments. Those
        /// handlers read neither sender nor e, so both paths behave the same.
        /// </summary>
        void _New_Menu_Click(object sender, SmartItemClickEventArgs e)
        {
            _newMenu_MenuItemActivated(null,null);
        }

        void _Delete_Menu_Click(object sender, SmartItemClickEventArgs e)
        {
            _deleteMenu_MenuItemActivated(null, null);
        }

        void _Edit_Menu_Click(object sender, SmartItemClickEventArgs e)
        {
            _editMenu_MenuItemActivated(null,null);
        }

        /// <summary>
        /// Returns true when nothing is selected or when any selected group is built-in. For
        /// example, two user groups and one built-in group give true, so Delete is hidden for the
        /// whole selection. It requires _selectedGroups to be non-null, and the fixed id is not
        /// checked here.
        /// </summary>
        bool _HideDelete()
        {

            if(_selectedGroups.Count == 0)
            {
                return true;
            }

            bool groupExist = false;
            ApplicationGroup group;
            foreach(var item in _selectedGroups)
            {
                group = item as ApplicationGroup;
                if(group.BuiltIn)
                {
                    groupExist = true;
                    break;    
                }
            }
            return groupExist;
        }

        /// <summary>
        /// Stores the grid tags as the current selection. When the selection is non-empty and the
        /// flag is set, every tool is enabled, and then the Delete tool's state is set from
        /// _HideDelete, which overrides the earlier enable.
        /// </summary>
        void _groupsGrid_DefinitionSelectionChange(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            _selectedGroups = e.Tags;
            if (_selectedGroups != null && (_selectedGroups.Count > 0) )
            {
                if(_handleNewApplications)
                {
                    _toggleAllTools(true);
                }
            }
           
            if ( _HideDelete())
            {
                _toolsDictionary[GridButtons.Delete].Enabled = false;
            }
            else
            {
                _toolsDictionary[GridButtons.Delete].Enabled = true;
            }
        }

        /// <summary>
        /// Besides the mapped tools, also switches toolbar_new_, which comes from the base panel.
        /// </summary>
        private void _toggleAllTools(bool onOff)
        {
            foreach(var tl in _toolsDictionary.Values)
            {
                tl.Enabled = onOff;
            }
            toolbar_new_.Enabled = onOff;
        }

        /// <summary>
        /// A double-click opens the first group in _selectedGroups through the edit handler, not
        /// from e.Tags.
        /// </summary>
        void _groupsGrid_DefinitionDoubleClick(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            _editMenu_MenuItemActivated(sender, null);
        }

        /// <summary>
        /// The menu is rebuilt each time it opens. Delete appears for a non-empty selection without
        /// built-in groups. Edit appears only when exactly one group is selected and the flag is
        /// set. New appears whenever the flag is set. With the flag off and a built-in group
        /// selected, the menu ends up empty.
        /// </summary>
        void _groupsGrid_BeforeContextMenuShow(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            _groupsGrid.GridContextMenu.MenuItems.Clear();
            if (e.Tags.Count > 0 && !_HideDelete())
            {
                _groupsGrid.GridContextMenu.MenuItems.Add(_deleteMenu);
            }

            if (_handleNewApplications)
            {
                if (e.Tags.Count == 1)
                {
                    _groupsGrid.GridContextMenu.MenuItems.Add(_editMenu);
                }

                _groupsGrid.GridContextMenu.MenuItems.Add(_newMenu);
            }
        }

        /// <summary>
        /// These are manifest resource names. If a name does not match an embedded resource,
        /// GetManifestResourceStream returns null and Image.FromStream fails.
        /// </summary>
        public const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.";
        public const string NEW_IMAGE_PATH = IMAGES_PATH + "Controls.New.gif";
        public const string EDIT_IMAGE_PATH = IMAGES_PATH + "Controls.Edit.gif";
        public const string DELETE_IMAGE_PATH = IMAGES_PATH + "Controls.Delete.gif";

        public const string BUILTIN_ICON_PATH = IMAGES_PATH + "Data_Control.ic_appGroup_16.ico";
        public const string USER_DEFINES_ICON_PATH = IMAGES_PATH + "Data_Control.UserDefinesApplication.ico";
        
        private QMenuItem _newMenu;
        private QMenuItem _deleteMenu;
        private QMenuItem _editMenu;
        /// <summary>
        /// Tags of the last grid selection, set only by _groupsGrid_DefinitionSelectionChange; null
        /// until the first selection event.
        /// </summary>
        private IList<object> _selectedGroups;
        private IDictionary<GridButtons, Tool> _toolsDictionary;
        /// <summary>
        /// Set from configuration in _Init. It gates New and Edit and decides whether the fixed
        /// group id is listed.
        /// </summary>
        private bool _handleNewApplications;
    }
}
