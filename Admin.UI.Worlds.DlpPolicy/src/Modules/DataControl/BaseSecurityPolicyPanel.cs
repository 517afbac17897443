/*
 * Lists the DLP policies of one feature in two grids, custom policies above and built-in policies
 * below, and drives every action on them: create, view, edit, customize, duplicate, delete, export
 * and reorder. Actions come from header buttons, context menus, double-clicks and keys. Subclasses
 * supply the feature, panel id, policy factories, dialog and license check through the virtual
 * members, whose base versions here throw. FillGrid_ reloads both grids from the policy manager's
 * metadata. When a user or computer has been picked through the query combo, it keeps only the
 * policies associated with that object. Selection handlers store the chosen rows, and each action
 * re-reads them through GetUpdatedPolicies_, which reloads the grids and cancels the action if the
 * server copy has changed. Export runs through an AsyncWorker, and a lock-guarded flag makes a
 * second export request return while one is still in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

    /// <summary>
    /// Usable only through a subclass: every member in the Abstract Methods region throws
    /// NotImplementedException. The resource-manager constructor calls Localize, which reads
    /// PanelID_, so that constructor fails unless PanelID_ is overridden.
    /// </summary>
    public class BaseSecurityPolicyPanel : BaseDlpPolicyPanel
    {
        public const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Controls.";
        public const string NEW_IMAGE_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Controls.New.gif";
        public const string EDIT_IMAGE_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Controls.Edit.gif";
        public const string DELETE_IMAGE_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Controls.Delete.gif";
        /// <summary>
        /// Points at the same embedded image as EDIT_IMAGE_PATH, so the View and Edit header
        /// buttons carry the same icon.
        /// </summary>
        public const string VIEW_IMAGE_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Controls.Edit.gif";
        /// <summary>
        /// Fixed pixel allowance added to the widest item text and the label width when
        /// InitializeQueryComboItems_ sizes the query combo.
        /// </summary>
        private const int COMBO_BUTTON_WIDTH = 75;
        /// <summary>
        /// Resource keys passed to LocalizationUtils; most constants hold their own name as the
        /// key, while the last six map to differently named keys.
        /// </summary>
        private static class Strings
        {
            public const string Title = "Title";
            public const string Data_SecurityPolicyPanel_customClassificationTitle = "Data_SecurityPolicyPanel_customClassificationTitle";
            public const string Data_SecurityPolicyPanel_builtinClassificationTitle = "Data_SecurityPolicyPanel_builtinClassificationTitle";
            public const string Data_SecurityPolicyPanel_InstructionText = "Data_SecurityPolicyPanel_InstructionText";
            public const string Data_SecurityPolicyPanel_Menu_New = "Data_SecurityPolicyPanel_Menu_New";
            public const string Data_SecurityPolicyPanel_Menu_Delete = "Data_SecurityPolicyPanel_Menu_Delete";
            public const string Data_SecurityPolicyPanel_Menu_Edit = "Data_SecurityPolicyPanel_Menu_Edit";
            public const string Data_SecurityPolicyPanel_Menu_View = "Data_SecurityPolicyPanel_Menu_View";
            public const string Data_SecurityPolicyPanel_Menu_Customize = "Data_SecurityPolicyPanel_Menu_Customize";
            public const string Data_SecurityPolicyPanel_Menu_Duplicate = "Data_SecurityPolicyPanel_Menu_Duplicate";
            public const string Data_SecurityPolicyPanel_Menu_Export = "Data_SecurityPolicyPanel_Menu_Export";
            public const string MessageBox_DeletePolicy_Title = "MessageBox_DeletePolicy_Title";
            public const string MessageBox_DeletePolicy_Text = "MessageBox_DeletePolicy_Text";
            public const string MessageBox_DeletePolicy_Error_Text = "MessageBox_DeletePolicy_Error_Text";
            public const string MessageBox_DeletePolicy_DefaltPolicy_Error_Text = "MessageBox_DeletePolicy_DefaltPolicy_Error_Text";
            public const string OK = "OK";
            public const string CANCEL = "Cancel";
            public const string Data_SecurityPolicyPanel_PolicyExported_Title = "Data_SecurityPolicyPanel_PolicyExported_Title";
            public const string Data_SecurityPolicyPanel_PolicyExported_Text = "Data_SecurityPolicyPanel_PolicyExported_Text";
            public const string Data_SecurityPolicyPanel_ExportFailed_Title = "Data_SecurityPolicyPanel_ExportFailed_Title";
            public const string Data_SecurityPolicyPanel_ExportFailed_Text = "Data_SecurityPolicyPanel_ExportFailed_Text";
            public const string Data_SecurityPolicyPanel_ExportInvalidDestination_Title = "Data_SecurityPolicyPanel_ExportInvalidDestination_Title";
            public const string Data_SecurityPolicyPanel_ExportInvalidDestination_Text = "Data_SecurityPolicyPanel_ExportInvalidDestination_Text";
            public const string Data_SecurityPolicyPanel_Customized = "Data_SecurityPolicyPanel_Customized";
            public const string Data_SecurityPolicyPanel_Duplicated = "Data_SecurityPolicyPanel_Duplicated";
            public const string SecurityPolicyPanel_UnlicensedComponentsCaption = "SecurityPolicyPanel_UnlicensedComponentsCaption";
            public const string SecurityPolicyPanel_UnlicensedComponents = "SecurityPolicyPanel_UnlicensedComponents";
            public const string SmartItem_Query_AllPolicies = "SmartItem_Query_AllPolicies";
            public const string SmartItem_Query_ByAssociatedObj = "SmartItem_Query_ByAssociatedObj";

            public const string BuiltInFilterByUserText = "Data_SecurityPolicyPanel_FilterByUserText_BuiltinPolicies";
            public const string CustomInFilterByComputerText = "Data_SecurityPolicyPanel_FilterByComputerText_CustomPolicies";
            public const string PoliciesGridQueryInstructionText = "Data_SecurityPolicyPanel_PoliciesGridQueryInstruction_Text";
            public const string PoliciesToolbarQueryText = "Data_SecurityPolicyPanelPoliciesToolbarQuery_Text";
            public const string PoliciesToolbarOrderPoliciesText = "Data_SecurityPolicyPanelPoliciesToolbarOrderPolicies_Text";
            public const string NewPolicyName = "Data_SecurityPolicyPanelNewPolicyName";
            /// <summary>
            /// Enum values are looked up as column header text; declaration order is not display
            /// order, since the grids add Name, Revision, Description and then, for custom policies
            /// only, Saved and LastSavedBy.
            /// </summary>
            public enum GridColumns
            {
                Name,
                Description,
                Saved,
                Revision,
                LastSavedBy,
            }
        }

        /// <summary>
        /// Row tags of the current built-in selection, replaced on each selection change; they can
        /// be stale, which is why GetUpdatedPolicies_ re-reads them against the server before any
        /// action.
        /// </summary>
        private IList<object> selectedBuiltinPolicy_;
        /// <summary>
        /// Row tags of the current custom selection, kept the same way as the built-in one and read
        /// by edit, delete, duplicate and custom export.
        /// </summary>
        private IList<object> selectedCustomPolicy_;
        private QMenuItem newMenu_;
        private QMenuItem deleteMenu_;
        private QMenuItem editMenu_;
        private QMenuItem viewMenu_;
        private QMenuItem customizeMenu_;
        private QMenuItem duplicateMenu_;
        private QMenuItem exportBuiltInMenu_;
        private QMenuItem exportCustomMenu_;
        /// <summary>
        /// Options value a policy must carry, besides Both, to pass the association filter;
        /// SelectObjectFormClosed_ sets it to User or Computer and AllPoliciesSelected_ resets it
        /// to Both.
        /// </summary>
        private PolicyOptions lastPolicyOptions_ = PolicyOptions.Both;
        /// <summary>
        /// Policies loaded by the latest FillGrid_ run, covering both grids.
        /// </summary>
        private DlpPolicy[] policies_;
        private Tool newHeaderButton_;
        private Tool editHeaderButton_;
        private Tool viewHeaderButton_;
        private Tool deleteHeaderButton_;

        /// <summary>
        /// Created in Init_ before any control exists; guards exporting_, which is set in
        /// ExportPolicies_ and cleared either there on cancel or in the worker's completion
        /// handler.
        /// </summary>
        private object exportLock_;
        private bool exporting_;
        /// <summary>
        /// Object types offered by the user/computer picker; it starts with both types and is read
        /// each time the picker opens.
        /// </summary>
        private DirectoryObject.ObjectType selectObjectFormFilter_ = DirectoryObject.ObjectType.User | DirectoryObject.ObjectType.Computer;
        private ComboBoxItem allPoliciesCboItem_;
        private ComboBoxItem byAssociatedObjCboItem_;
        /// <summary>
        /// Static, so every panel instance in the process shares one counter. It feeds the
        /// new-policy name format and advances only when a new-policy dialog returns OK.
        /// </summary>
        private static int newPolicyCounter_ = 1;
        private string builtInUserFilterString_;
        private string builtInComputerFilterString_;
        private string customUserFilterString_;
        private string customComputerFilterString_;
        /// <summary>
        /// User or computer whose associations filter the grids; null means no filter, and
        /// GetPolicies_ re-fetches its associations on every reload.
        /// </summary>
        private DirectoryObject lastDirObj_;
        /// <summary>
        /// Three states drive the grids. Null shows all policies. An empty list means the picked
        /// object has no associations, so nothing is listed. Otherwise it holds the ids of the
        /// associated policies.
        /// </summary>
        protected IList<object> lastAssociationsPoliciesIds_;

        /// <summary>
        /// Resolved lazily from the service registry the first time the picker is requested.
        /// </summary>
        private ISelectObjectForm selectObjectForm_;
        private string customPolicyGridTitle_;
        private string builtInPolicyGridTitle_;
        /// <summary>
        /// Instruction row text shown in both grids when an association filter matches nothing.
        /// </summary>
        private string noResultsInstructionText_;
        /// <summary>
        /// Instruction row text for the custom grid when no filter is active and no custom policy
        /// exists.
        /// </summary>
        private string noPoliciesInstructionText_;
        private IContainer components;
        private PolicyDefinitionGrid builtinPolicyGrid_;
        private PolicyDefinitionGrid customPolicyGrid_;
        /// <summary>
        /// Panel1 holds the custom grid and Panel2 the built-in grid, so collapsing Panel2 hides
        /// the built-in policies.
        /// </summary>
        private CustomizeSplitterContainer customizeSplitterContainer1;
        private ComboBoxTool toolQuery_;
        private Tool toolEditLastQuery_;
        private SeparatorTool separatorTool2;
        private Tool policiesOrder_;
        private SeparatorTool toolSepratorOrder_;

        /// <summary>
        /// Builds controls only; without a Localize call the menus, header buttons, grid columns
        /// and query items are never created.
        /// </summary>
        public BaseSecurityPolicyPanel()
        {
            Init_();
        }
        /// <summary>
        /// Localize must follow Init_, because it writes to toolbar tools and grids that
        /// InitializeComponent creates.
        /// </summary>
        public BaseSecurityPolicyPanel(ResourceManager resourceManager) : base(resourceManager)
        {
            Init_();
            Localize(resourceManager);
        }
        /// <summary>
        /// Order matters here. The instruction texts are read before InitializeGrids_, because the
        /// custom grid receives noPoliciesInstructionText_ in its Init call. The context menu items
        /// are built last and are only used later, when a grid menu opens.
        /// </summary>
        public override void Localize(ResourceManager resourceManager)
        {
            base.Localize(resourceManager);

            // The title key is the subclass's PanelID_ followed by "Title", so each derived panel
            // gets its own caption.
            title_ = LocalizationUtils.GetString(resourceManager, PanelID_ + "Title");
            // These four strings are format templates; SetGridTitles_ inserts the picked object's
            // name as {0}.
            builtInUserFilterString_ = LocalizationUtils.GetString(ResourceMngr, Strings.BuiltInFilterByUserText);
            builtInComputerFilterString_ = LocalizationUtils.GetString(ResourceMngr, Strings.BuiltInFilterByUserText);
            customUserFilterString_ = LocalizationUtils.GetString(ResourceMngr, Strings.CustomInFilterByComputerText);
            customComputerFilterString_ = LocalizationUtils.GetString(ResourceMngr, Strings.CustomInFilterByComputerText);

            noPoliciesInstructionText_ = LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_InstructionText);
            noResultsInstructionText_ = LocalizationUtils.GetString(resourceManager, Strings.PoliciesGridQueryInstructionText);
            policiesOrder_.Text = LocalizationUtils.GetString(ResourceMngr, Strings.PoliciesToolbarOrderPoliciesText);
            toolQuery_.Text = LocalizationUtils.GetString(resourceManager, Strings.PoliciesToolbarQueryText);

            // InitializeQueryComboItems_ reads Handle to measure text, so the control's window
            // handle is created at this point.
            InitializeQueryComboItems_();
            InitializeGrids_(resourceManager);
            GenerateContextMenuItems_(resourceManager);
        }
        /// <summary>
        /// Populate and Refresh both rebuild the grids from the server; Refresh replaces the
        /// repaint-only behaviour of Control.Refresh with a full reload.
        /// </summary>
        public override void Populate()
        {
            FillGrid_();
        }
        /// <summary>
        /// The "as" cast turns anything that is not a DlpPolicy into null, and OpenPolicy treats
        /// null as a request to create a new policy.
        /// </summary>
        public override void Open(object item)
        {
            OpenPolicy(item as DlpPolicy);
        }
        public override void Refresh()
        {
            FillGrid_();
        }
        /// <summary>
        /// Only hides the lower splitter panel; FillGrid_ still loads built-in policies into the
        /// hidden grid.
        /// </summary>
        public void HideBuiltinPolicies()
        {
            customizeSplitterContainer1.Panel2Collapsed = true;
        }
        /// <summary>
        /// Hiding the query tools also switches the combo back to all policies, so a filter the
        /// user can no longer see or change does not stay active.
        /// </summary>
        public bool ShowAssociations
        {
            set
            {
                toolQuery_.Visible = value;
                toolEditLastQuery_.Visible = value;
                separatorTool2.Visible = value;

                if (!value)
                {
                    toolQuery_.SelectedItem = allPoliciesCboItem_;
                }
            }
        }
        /// <summary>
        /// Takes effect the next time the picker is opened, since SelectObjectFormRequested_ reads
        /// it when building its arguments.
        /// </summary>
        public DirectoryObject.ObjectType SelectObjectFormFilter
        {
            get { return selectObjectFormFilter_; }
            set { selectObjectFormFilter_ = value; }
        }
        /// <summary>
        /// Shows or hides the policy-order tool together with its separator.
        /// </summary>
        public bool VisiblePolicyOrder
        {
            set
            {
                policiesOrder_.Visible = value;
                toolSepratorOrder_.Visible = value;
            }
        }
        #region Abstract Methods

        /// <summary>
        /// Overrides return an uncommitted copy of the template under the given name;
        /// DuplicatePolicy_ commits it. An SOperationAbortedException with Errors.PolicyNameExist
        /// is reported to the user, and any other error propagates.
        /// </summary>
        [ThrowsAttribute(Errors.NameAlreadyInUse, "Name is already in use")]
        protected virtual DlpPolicy GetCustomizedPolicy_(string customizedPolicyName,
                                                             DlpPolicy templatePolicy)
        {
            throw new NotImplementedException("GetCustomizedPolicy_");
        }
        /// <summary>
        /// Receives a name already localized with the current counter; the result goes straight
        /// into ShowPolicyDialog_ and is not committed here.
        /// </summary>
        protected virtual DlpPolicy GenerateNewPolicy_(string name)
        {
            throw new NotImplementedException("GenerateNewPolicy_");
        }
        /// <summary>
        /// Prefix of the resource key for the panel title, read in Localize.
        /// </summary>
        protected override string PanelID_
        {
            get
            {
                throw new NotImplementedException("PanelID_");
            }
        }
        /// <summary>
        /// Passed to every policy manager query here (metadata, associations, policy order), so it
        /// decides which policies this panel lists.
        /// </summary>
        protected virtual string Feature_
        {
            get
            {
                throw new NotImplementedException("Feature_");
            }
        }
        /// <summary>
        /// An OK result makes the caller reload the grids; any other result leaves them as they
        /// are.
        /// </summary>
        protected virtual DialogResult ShowPolicyDialog_(DlpPolicy dlpPolicy)
        {
            throw new NotImplementedException("ShowPolicyDialog_");
        }
        /// <summary>
        /// Returning false blocks the policy dialog and shows the unlicensed-components message
        /// instead.
        /// </summary>
        protected virtual bool ValidatePolicyLicense_(DlpPolicy dlpPolicy)
        {
            throw new NotImplementedException("ValidatePolicyLicense_");
        }

        #endregion
        /// <summary>
        /// Null means the grids have just been reloaded because the selection was out of date, and
        /// callers then do nothing.
        /// </summary>
        protected IList<object> GetSelectedCustomPolicies_()
        {
            return GetUpdatedPolicies_(selectedCustomPolicy_);
        }
        protected IList<object> GetSelectedBuiltInPolicies_()
        {
            return GetUpdatedPolicies_(selectedBuiltinPolicy_);
        }

        /// <summary>
        /// Opens the policy-order dialog for this feature and reloads the grids only when it closes
        /// with OK, since the order may then have changed.
        /// </summary>
        private void PolicyOrderClick_(object sender, SmartItemClickEventArgs e)
        {
            PoliciesOrder p = new PoliciesOrder();
            p.Init(ResourceMngr, policyManager_, Feature_);
            if (p.ShowDialog() == DialogResult.OK)
            {
                Populate();
            }
        }
        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it looks up each selected policy in
        /// fresh metadata and returns the server copies. If any copy is gone or has a higher
        /// revision, it reloads the grids and returns null. For example, with two rows selected and
        /// one deleted elsewhere, the result has 1 entry against 2, FillGrid_ runs and null comes
        /// back.
        /// </summary>
        private IList<object> GetUpdatedPolicies_(IList<object> selectedPolicies)
        {
            if (selectedPolicies == null || selectedPolicies.Count == 0)
            {
                return selectedPolicies;
            }
            bool revChanged = false;
            IList<object> result = new List<object>(selectedPolicies.Count);
            DlpPolicy[] policiesMetadata = policyManager_.GetPoliciesMetadata(Feature_);
            foreach (DlpPolicy policy in selectedPolicies)
            {
                // Ids are matched through DlpPolicyUtils.CompareIds rather than by reference,
                // because the metadata array holds new objects.
                DlpPolicy foundPolicy = Array.Find(policiesMetadata, delegate(DlpPolicy p)
                                                    { return DlpPolicyUtils.CompareIds(p.Id, policy.Id); }
                                                    );
                if (foundPolicy != null)
                {
                    result.Add(foundPolicy);
                    // Only a higher server revision counts as a change; an equal revision keeps
                    // the selection valid.
                    revChanged |= (foundPolicy.Revision > policy.Revision);
                }
            }
            if (revChanged || result.Count != selectedPolicies.Count)
            {
                FillGrid_();
                return null;
            }
            return result;
        }

        #region Context menu
        /// <summary>
        /// Each menu item is created once and reused; the grid context-menu handlers clear and
        /// re-add them every time a menu opens. The two export items share one caption but stay
        /// separate, so each handler knows which grid's selection to export.
        /// </summary>
        private void GenerateContextMenuItems_(ResourceManager resourceManager)
        {
            newMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_New));
            deleteMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_Delete));
            editMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_Edit));
            viewMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_View));
            customizeMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_Customize));
            duplicateMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_Duplicate));
            exportBuiltInMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_Export));
            exportCustomMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.Data_SecurityPolicyPanel_Menu_Export));
            newMenu_.MenuItemActivated += new QMenuEventHandler(newMenu_MenuItemActivated_);
            deleteMenu_.MenuItemActivated += new QMenuEventHandler(deleteMenu_MenuItemActivated_);
            editMenu_.MenuItemActivated += new QMenuEventHandler(editMenu_MenuItemActivated_);
            viewMenu_.MenuItemActivated += new QMenuEventHandler(viewMenu_MenuItemActivated_);
            customizeMenu_.MenuItemActivated += new QMenuEventHandler(customizeMenu_MenuItemActivated_);
            duplicateMenu_.MenuItemActivated += new QMenuEventHandler(duplicateMenu_MenuItemActivated_);
            exportCustomMenu_.MenuItemActivated += new QMenuEventHandler(exportCustomMenu_MenuItemActivated_);
            exportBuiltInMenu_.MenuItemActivated += new QMenuEventHandler(exportBuiltInMenu_MenuItemActivated_);
        }

        private void exportBuiltInMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            ExportPolicies_(GetSelectedBuiltInPolicies_());
        }
        private void exportCustomMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            ExportPolicies_(GetSelectedCustomPolicies_());
        }
        /// <summary>
        /// Returns without doing anything on an empty or null selection, or when an export is
        /// already running. Otherwise it builds a zip export job from the selected names and ids,
        /// asks for the destination and hands the job to a worker.
        /// </summary>
        private void ExportPolicies_(IList<object> policies)
        {
            if (policies == null || policies.Count == 0) return;
            // The flag is tested and set inside one lock, so two quick requests cannot both pass
            // the check.
            lock (exportLock_)
            {
                if (exporting_) return;
                exporting_ = true;
            }

            ExportJob job = new ExportJob(ExportImportType.Zip);
            foreach (DlpPolicy policy in policies)
            {
                job.Items.Add(new ExportItem(policy.Name, policy.Id));
            }

            // On a false return nothing is exported and the flag is cleared, otherwise no later
            // export could start. The worker reads each item's Path, so the job must carry paths
            // before it is queued.
            if (!BrowseForZipFilePath_(job))
            {
                lock (exportLock_)
                {
                    exporting_ = false;
                }
                return;
            }
            // The worker gets the panel as its owner; the completion handler below still marshals
            // itself to the UI thread if needed.
            AsyncWorker worker = new AsyncWorker(this);
            worker.DoWork += exportWorker_DoWork;
            worker.RunWorkerCompleted += exportWorker_RunWorkerCompleted;
            worker.RunWorkerAsync(job);
        }
        /// <summary>
        /// Exports items one at a time and records each failure on its own item, so one failing
        /// policy does not stop the rest. The job is set as the result first so the completion
        /// handler can report on every item.
        /// </summary>
        private void exportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ExportJob job = (ExportJob)e.Argument;
            e.Result = job;
            foreach (ExportItem item in job.Items)
            {
                try
                {
                    ((IDefinitionManager)policyManager_).ExportPolicy(item.Id, item.Path);
                }
                catch (SOperationAbortedException ex)
                {
                    tracer_.Error(ex);
                    // The inner exception, when present, is stored in place of the wrapper, so the
                    // completion handler judges the underlying cause.
                    item.Exception = ex.InnerException ?? ex;
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex);
                    item.Exception = ex;
                }
            }
        }
        /// <summary>
        /// Builds one report for the whole job. If AnalyzeExportException accepts any item's
        /// exception, the loop stops there, that exception's message is appended and the
        /// invalid-destination text is shown. Otherwise each failed item's name goes on a new line
        /// in the export-failed text. For example, B and C failing with ordinary errors gives a
        /// NewLine, B, a NewLine and C as {0}; with no failures the success message appears.
        /// </summary>
        private void exportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                // Re-enters this handler on the UI thread, because it shows message boxes owned by
                // the panel.
                Invoke(new RunWorkerCompletedEventHandler(exportWorker_RunWorkerCompleted),
                       new Object[] { sender, e });
                return;
            }
            ExportJob job = e.Result as ExportJob;

            StringBuilder exceptionsNames = new StringBuilder();
            bool isNetworkPathException = false;
            foreach (ExportItem item in job.Items)
            {
                if (item.Exception != null)
                {
                    if (AnalyzeExportException(item.Exception))
                    {
                        isNetworkPathException = true;
                        exceptionsNames.Append(item.Exception.Message);
                        break;
                    }
                    exceptionsNames.Append(Environment.NewLine).Append(item.Name);
                }
            }
            string error = exceptionsNames.ToString();
            if (isNetworkPathException)
            {
                string text = LocalizationUtils.GetString(ResourceMngr, Strings.Data_SecurityPolicyPanel_ExportInvalidDestination_Text);
                string title = LocalizationUtils.GetString(ResourceMngr, Strings.Data_SecurityPolicyPanel_ExportInvalidDestination_Title);
                MessageBox.Show(this, string.Format(text, error), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (error != string.Empty)
            {
                string text = LocalizationUtils.GetString(ResourceMngr, Strings.Data_SecurityPolicyPanel_ExportFailed_Text);
                string title = LocalizationUtils.GetString(ResourceMngr, Strings.Data_SecurityPolicyPanel_ExportFailed_Title);
                MessageBox.Show(this, string.Format(text, error), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(this,
                                LocalizationUtils.GetString(ResourceMngr, Strings.Data_SecurityPolicyPanel_PolicyExported_Text),
                                LocalizationUtils.GetString(ResourceMngr, Strings.Data_SecurityPolicyPanel_PolicyExported_Title),
                                MessageBoxButtons.OK);
            }
            // The flag is cleared only after the modal result box has closed, so no new export can
            // begin while the previous result is still on screen.
            lock (exportLock_)
            {
                exporting_ = false;
            }
        }
        /// <summary>
        /// Copies only the first selected policy. With prefix text P and policy name N it tries the
        /// name PN. If that is used it tries P(1) N, then P(2) N, and so on until the policy
        /// manager reports a free name. The copy is committed, the grids reload, and the copy opens
        /// in the policy dialog.
        /// </summary>
        private void DuplicatePolicy_(IList<object> selectedPolicies, string prefixKey)
        {
            if (selectedPolicies == null)
            {
                return;
            }
            if (selectedPolicies.Count == 0)
            {
                return;
            }
            DlpPolicy selectedPolicy = (DlpPolicy)selectedPolicies[0];

            DlpPolicy cp;
            string customizedPolicyName = LocalizationUtils.GetString(ResourceMngr, prefixKey);
            string newName = customizedPolicyName + selectedPolicy.Name;
            string policyNameTitle = customizedPolicyName + "({0}) {1}";

            int appNum = 0;
            // The name check and the later commit are separate calls, so GetCustomizedPolicy_ can
            // still report the name as taken, which the catch below handles.
            while (policyManager_.IsPolicyNameUsed(newName))
            {
                newName = string.Format(policyNameTitle, ++appNum, selectedPolicy.Name);
            }

            try
            {
                cp = GetCustomizedPolicy_(newName, selectedPolicy);
            }
            catch (SOperationAbortedException exception)
            {
                if (exception.Error == Errors.PolicyNameExist)
                {
                    MessageBoxUtils.ShowError(ResourceMngr, exception, selectedPolicy.Name);
                    return;
                }
                // Any error other than a taken name propagates to the caller unchanged.
                throw;
            }

            // The committed copy returned by the policy manager, rather than the local one, is
            // opened in the dialog after the grids reload to show it.
            DlpPolicy ncp = policyManager_.CommitPolicy(cp, false, true);
            Populate();
            HandlePolicyDialog_(ncp);
        }
        /// <summary>
        /// Works on the built-in grid; a null selection means the grids were just reloaded because
        /// the policy changed on the server.
        /// </summary>
        private void ViewSelectedPolicy_()
        {
            IList<object> selectedPolicies = GetSelectedBuiltInPolicies_();
            if (selectedPolicies == null)
            {
                return;
            }
            if (selectedPolicies.Count == 0)
            {
                return;
            }
            HandlePolicyDialog_(selectedPolicies[0] as DlpPolicy);
        }
        /// <summary>
        /// Works on the custom grid and opens only the first selected policy.
        /// </summary>
        private void EditSelectedPolicy_()
        {
            IList<object> selectedPolicies = GetSelectedCustomPolicies_();
            if (selectedPolicies == null)
            {
                return;
            }
            if (selectedPolicies.Count == 0)
            {
                return;
            }
            HandlePolicyDialog_(selectedPolicies[0] as DlpPolicy);
        }

        /// <summary>
        /// The license check runs before the dialog; the grids reload only when the dialog returns
        /// OK.
        /// </summary>
        private void HandlePolicyDialog_(DlpPolicy dlpPolicy)
        {
            if (!ValidatePolicyLicense_(dlpPolicy))
            {
                MessageBox.Show(this, LocalizationUtils.GetString(ResourceMngr, Strings.SecurityPolicyPanel_UnlicensedComponents),
                                LocalizationUtils.GetString(ResourceMngr, Strings.SecurityPolicyPanel_UnlicensedComponentsCaption),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (DialogResult.OK == ShowPolicyDialog_(dlpPolicy))
            {
                Populate();
            }
        }
        /// <summary>
        /// Lists every selected policy name in a confirmation box, then deletes the policies one by
        /// one. A failure is shown per policy and does not stop the remaining deletions. The grids
        /// reload at the end whether or not anything failed.
        /// </summary>
        private void DeleteSelectedPolicy_()
        {
            IList<object> selectedPolicies = GetSelectedCustomPolicies_();
            if (selectedPolicies == null)
            {
                return;
            }
            if (selectedPolicies.Count == 0)
            {
                return;
            }

            List<string> resultNames = new List<string>(selectedPolicies.Count);
            foreach (DlpPolicy policy in selectedPolicies)
            {
                resultNames.Add(policy.Name);
            }

            string text = LocalizationUtils.GetString(ResourceMngr, "MessageBox_DeletePolicy_Text");
            string title = LocalizationUtils.GetString(ResourceMngr, "MessageBox_DeletePolicy_Title");
            string okButton = LocalizationUtils.GetString(ResourceMngr, "OK");
            string cancelButton = LocalizationUtils.GetString(ResourceMngr, "Cancel");

            DialogResult dresult = ListMessageBox.Show(title,
                                                        text,
                                                        resultNames,
                                                        okButton,
                                                        cancelButton, BackColor);
            if (dresult != DialogResult.OK) return;

            // Both values are cleared after each message, so a later successful deletion does not
            // repeat the previous policy's error.
            string textResource = null;
            string serverError = null;
            foreach (DlpPolicy selectedPolicy in selectedPolicies)
            {
                try
                {
                    policyManager_.DeletePolicy(selectedPolicy);
                }
                catch (SOperationAbortedException ex)
                {
                    // The server's inner message is preferred and the exception's own message is
                    // the fallback when it is null or empty.
                    serverError = ex.InnerMessage;
                    if (string.IsNullOrEmpty(serverError)) serverError = ex.Message;
                    // Deleting a default policy gets its own explanatory text; every other failure
                    // uses the generic delete-error text.
                    if (ex.Error == Errors.DefaultPolicyDelete)
                    {
                        textResource = "MessageBox_DeletePolicy_DefaltPolicy_Error_Text";
                    }
                    else
                    {
                        textResource = "MessageBox_DeletePolicy_Error_Text";
                    }
                }
                catch (Exception ex)
                {
                    serverError = ex.Message;
                    textResource = "MessageBox_DeletePolicy_Error_Text";
                }
                if (serverError != null)
                {
                    text = LocalizationUtils.GetString(ResourceMngr, textResource);
                    // The error template takes the policy name as {0} and the server's message as
                    // {1}.
                    text = string.Format(text, selectedPolicy.Name, serverError);
                    MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    textResource = null;
                    serverError = null;
                }
            }
            Populate();
        }

        /// <summary>
        /// The counter is a format argument of the new-policy name. Because it advances only after
        /// an OK dialog, a cancelled dialog leaves the same number for the next attempt.
        /// </summary>
        private void CreateNewPolicy_()
        {
            DlpPolicy newPolicy = GenerateNewPolicy_(LocalizationUtils.GetString(ResourceMngr, Strings.NewPolicyName, newPolicyCounter_));
            if (DialogResult.OK == ShowPolicyDialog_(newPolicy))
            {
                FillGrid_();
                newPolicyCounter_++;
            }
        }

        /// <summary>
        /// Customizing copies a built-in policy into a new custom one, with the customized prefix
        /// on its name.
        /// </summary>
        private void customizeMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            DuplicatePolicy_(GetSelectedBuiltInPolicies_(), Strings.Data_SecurityPolicyPanel_Customized);
        }
        /// <summary>
        /// Duplicating copies a custom policy, with the duplicated prefix on its name.
        /// </summary>
        private void duplicateMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            DuplicatePolicy_(GetSelectedCustomPolicies_(), Strings.Data_SecurityPolicyPanel_Duplicated);
        }
        private void viewMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            ViewSelectedPolicy_();
        }

        private void editMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            EditSelectedPolicy_();
        }
        private void deleteMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            DeleteSelectedPolicy_();
        }
        private void newMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            CreateNewPolicy_();
        }
        #endregion

        #region Context menu of grid header buttons
        /// <summary>
        /// Header button handlers route to the same actions as the context menu items, so both
        /// paths share the selection checks.
        /// </summary>
        private void View_Menu_Click_(object sender, SmartItemClickEventArgs e)
        {
            ViewSelectedPolicy_();
        }
        private void New_Menu_Click_(object sender, SmartItemClickEventArgs e)
        {
            CreateNewPolicy_();
        }
        private void Delete_Menu_Click_(object sender, SmartItemClickEventArgs e)
        {
            DeleteSelectedPolicy_();
        }
        private void Edit_Menu_Click_(object sender, SmartItemClickEventArgs e)
        {
            EditSelectedPolicy_();
        }
        #endregion

        /// <summary>
        /// The export lock is created before InitializeComponent. Edit-last-query starts disabled
        /// because no object has been picked yet.
        /// </summary>
        private void Init_()
        {
            exportLock_ = new object();
            InitializeComponent();
            toolEditLastQuery_.Enabled = false;

            tracer_.Info("SecurityPolicyPanel initialized");
        }
        /// <summary>
        /// The grids need the localized column names and header buttons, so this runs from Localize
        /// rather than from the constructor.
        /// </summary>
        private void InitializeGrids_(ResourceManager resourceManager)
        {
            InitBuiltinPoliciesGrid_(resourceManager);
            InitCustomPoliciesGrid_(resourceManager);
        }

        /// <summary>
        /// Three columns whose order must match the three values FillGrid_ passes for each built-in
        /// row.
        /// </summary>
        private void InitBuiltinPoliciesGrid_(ResourceManager resourceManager)
        {
            IList<Tool> builtinPoliciesMenuItems = GetBuiltinPoliciesMenuItems_(resourceManager);
            IList<string> columnNames = new List<string>();
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Name));
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Revision));
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Description));
            builtinPolicyGrid_.Init(builtinPoliciesMenuItems, columnNames, 2, "");
            builtInPolicyGridTitle_ = LocalizationUtils.GetString(resourceManager, "Data_SecurityPolicyPanel_builtinClassificationTitle");
            builtinPolicyGrid_.Title = builtInPolicyGridTitle_;
        }

        /// <summary>
        /// Five columns in the order FillGrid_ fills them for custom rows; the grid gets the
        /// no-policies instruction text up front.
        /// </summary>
        private void InitCustomPoliciesGrid_(ResourceManager resourceManager)
        {
            IList<Tool> customPoliciesMenuItems = GetCustomPoliciesMenuItems_(resourceManager);
            IList<string> columnNames = new List<string>();
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Name));
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Revision));
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Description));
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.Saved));
            columnNames.Add(LocalizationUtils.GetString<Strings.GridColumns>(resourceManager, Strings.GridColumns.LastSavedBy));
            customPolicyGrid_.Init(customPoliciesMenuItems, columnNames, 2, noPoliciesInstructionText_);

            customPolicyGridTitle_ = LocalizationUtils.GetString(resourceManager, "Data_SecurityPolicyPanel_customClassificationTitle");
            customPolicyGrid_.Title = customPolicyGridTitle_;
        }
        /// <summary>
        /// A single View button, disabled until a built-in row is selected; its image is read from
        /// an embedded resource of this assembly.
        /// </summary>
        private IList<Tool> GetBuiltinPoliciesMenuItems_(ResourceManager resourceManager)
        {
            System.Reflection.Assembly spAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            IList<Tool> menuItems = new List<Tool>();

            viewHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager,
                                                                      Strings.Data_SecurityPolicyPanel_Menu_View));
            viewHeaderButton_.Image = Image.FromStream(spAssembly.GetManifestResourceStream(VIEW_IMAGE_PATH));
            viewHeaderButton_.Click += new SmartItemClickEventHandler(View_Menu_Click_);
            viewHeaderButton_.Enabled = false;

            menuItems.Add(viewHeaderButton_);

            return menuItems;
        }
        /// <summary>
        /// New stays enabled at all times, while Edit and Delete start disabled and follow the
        /// custom grid's selection.
        /// </summary>
        private IList<Tool> GetCustomPoliciesMenuItems_(ResourceManager resourceManager)
        {
            System.Reflection.Assembly spAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            IList<Tool> menuItems = new List<Tool>();

            newHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager,
                                                                      Strings.Data_SecurityPolicyPanel_Menu_New));
            newHeaderButton_.Image = Image.FromStream(spAssembly.GetManifestResourceStream(NEW_IMAGE_PATH));
            newHeaderButton_.Click += new SmartItemClickEventHandler(New_Menu_Click_);

            menuItems.Add(newHeaderButton_);

            editHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager,
                                                                      Strings.Data_SecurityPolicyPanel_Menu_Edit));
            editHeaderButton_.Image = Image.FromStream(spAssembly.GetManifestResourceStream(EDIT_IMAGE_PATH));
            editHeaderButton_.Click += new SmartItemClickEventHandler(Edit_Menu_Click_);
            editHeaderButton_.Enabled = false;

            menuItems.Add(editHeaderButton_);

            deleteHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager,
                                                                      Strings.Data_SecurityPolicyPanel_Menu_Delete));
            deleteHeaderButton_.Image = Image.FromStream(spAssembly.GetManifestResourceStream(DELETE_IMAGE_PATH));
            deleteHeaderButton_.Click += new SmartItemClickEventHandler(Delete_Menu_Click_);
            deleteHeaderButton_.Enabled = false;

            menuItems.Add(deleteHeaderButton_);

            return menuItems;
        }

        /// <summary>
        /// Clears both grids, loads the policies (filtered when an object is picked) and routes
        /// each one by its BuiltIn flag. Each row's tag is the policy itself, which is what
        /// selection and context-menu events later hand back.
        /// </summary>
        private void FillGrid_()
        {
            builtinPolicyGrid_.ClearAll();
            customPolicyGrid_.ClearAll();

            policies_ = GetPolicies_();

            bool hasCustomPolicies = false;
            foreach (DlpPolicy policy in policies_)
            {
                if (policy.BuiltIn)
                {
                    builtinPolicyGrid_.AddNew(new string[]
				                          	{
                                                policy.Name,
                                                policy.Revision.ToString(),
                                                policy.Description
				                          	}, false, policy);
                }
                else
                {
                    // A last-saved-by value of "Anonymous" is shown as an empty cell.
                    string lastSavedBy = policy.LastSavedBy == "Anonymous"
                                             ? string.Empty
                                             : policy.LastSavedBy;
                    // The saved time is converted to local time before it is formatted for the
                    // grid.
                    customPolicyGrid_.AddNew(new string[]
				                         	 {
                                                 policy.Name,
                                                 policy.Revision.ToString(),
                                                 policy.Description,
                                                 policy.LastSaved.ToLocalTime().ToString(),
                                                 lastSavedBy
				                         	 }, false, policy);
                    hasCustomPolicies = true;
                }
            }
            // Instruction text is set only when the custom grid ended up empty; when custom rows
            // exist, the grids keep the text they already had.
            if ((policies_.Length == 0) || (!hasCustomPolicies))
            {
                SetInstructionRowsText_();
            }
        }

        /// <summary>
        /// With no filter, the custom grid shows the no-policies help and the built-in grid shows
        /// none. With a filter that matched nothing, both grids show the no-results text. With a
        /// filter that matched something, nothing is changed.
        /// </summary>
        private void SetInstructionRowsText_()
        {
            if (lastAssociationsPoliciesIds_ == null)
            {
                builtinPolicyGrid_.InstructionRowText = string.Empty;
                customPolicyGrid_.InstructionRowText = noPoliciesInstructionText_;
                return;
            }
            if (lastAssociationsPoliciesIds_.Count == 0)
            {
                builtinPolicyGrid_.InstructionRowText = noResultsInstructionText_;
                customPolicyGrid_.InstructionRowText = noResultsInstructionText_;
            }
        }

        /// <summary>
        /// Only the dictionary keys are kept; these are the associated policy ids, and the values
        /// are ignored.
        /// </summary>
        private static IList<object> GetPoliciesIdsList_(System.Collections.IDictionary associations)
        {
            List<object> ids = new List<object>();
            foreach (object id in associations.Keys)
            {
                ids.Add(id);
            }
            return ids;
        }

        /// <summary>
        /// With an object picked, its associations are fetched again on every call. If it has none,
        /// the metadata query is skipped. Otherwise a policy is kept when its id is associated and
        /// its Options equals lastPolicyOptions_ or Both. For example, with a computer picked, an
        /// associated User policy is dropped, while Computer and Both policies stay.
        /// </summary>
        private DlpPolicy[] GetPolicies_()
        {
            if (lastDirObj_ != null)
            {
                lastAssociationsPoliciesIds_ = GetPoliciesIdsList_(lastDirObj_.Type == DirectoryObject.ObjectType.Computer
                                                                            ? policyManager_.ProvideComputerAssociations(lastDirObj_.Name, Feature_)
                                                                            : policyManager_.ProvideUserAssociations(lastDirObj_.Name, Feature_));
            }
            if (lastAssociationsPoliciesIds_ != null && lastAssociationsPoliciesIds_.Count == 0)
            {
                return new DlpPolicy[0];
            }
            DlpPolicy[] allPolicies = policyManager_.GetPoliciesMetadata(Feature_);
            if (lastAssociationsPoliciesIds_ == null)
            {
                return allPolicies;
            }

            List<DlpPolicy> filteredPolicies = new List<DlpPolicy>();
            foreach (DlpPolicy policy in allPolicies)
            {
                if (lastAssociationsPoliciesIds_.Contains(policy.Id))
                {
                    if (lastPolicyOptions_ == policy.Options || PolicyOptions.Both == policy.Options)
                    {
                        filteredPolicies.Add(policy);
                    }
                }
            }
            return filteredPolicies.ToArray();
        }


        #region Grids events
        /// <summary>
        /// Rebuilt on every open. With no selection the menu offers New only. Several rows add
        /// Delete and Export. Exactly one row adds Edit and Duplicate as well.
        /// </summary>
        private void customPolicyGrid__BeforeContextMenuShow(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            customPolicyGrid_.GridContextMenu.MenuItems.Clear();
            if (e.Tags.Count > 0)
            {
                customPolicyGrid_.GridContextMenu.MenuItems.Add(deleteMenu_);
                customPolicyGrid_.GridContextMenu.MenuItems.Add(exportCustomMenu_);
            }
            if (e.Tags.Count == 1)
            {
                customPolicyGrid_.GridContextMenu.MenuItems.Add(editMenu_);
                customPolicyGrid_.GridContextMenu.MenuItems.Add(duplicateMenu_);
            }
            customPolicyGrid_.GridContextMenu.MenuItems.Add(newMenu_);
        }

        private void customPolicyGrid__DefinitionDoubleClick(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            EditSelectedPolicy_();
        }

        /// <summary>
        /// Delete removes and Enter edits the selected custom policies; other keys are ignored.
        /// </summary>
        private void customPolicyGrid__DefinitionKeyDown(object sender, PolicyDefinitionGrid.PolicyDefKeysEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Delete:
                    DeleteSelectedPolicy_();
                    break;
                case Keys.Enter:
                    EditSelectedPolicy_();
                    break;
            }
        }
        private void builtinPolicyGrid__DefinitionDoubleClick(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            ViewSelectedPolicy_();
        }
        /// <summary>
        /// Rebuilt on every open. With no selection the menu stays empty. Any selection adds
        /// Export, and a single row adds View and Customize.
        /// </summary>
        private void builtinPolicyGrid__ContextMenuShow(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            builtinPolicyGrid_.GridContextMenu.MenuItems.Clear();
            if (e.Tags.Count > 0)
            {
                builtinPolicyGrid_.GridContextMenu.MenuItems.Add(exportBuiltInMenu_);
            }
            if (e.Tags.Count == 1)
            {
                builtinPolicyGrid_.GridContextMenu.MenuItems.Add(viewMenu_);
                builtinPolicyGrid_.GridContextMenu.MenuItems.Add(customizeMenu_);
            }
        }

        private void builtinPolicyGrid__DefinitionKeyDown(object sender, PolicyDefinitionGrid.PolicyDefKeysEventArgs e)
        {
            Keys keyData = e.KeyData;
            switch (keyData)
            {
                case Keys.Enter:
                    ViewSelectedPolicy_();
                    break;
            }
        }

        /// <summary>
        /// Stores the new selection and enables View only while at least one row is selected.
        /// </summary>
        private void builtinPolicyGrid__DefinitionSelectionChange(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            selectedBuiltinPolicy_ = e.Tags;
            bool gridStateEnable = selectedBuiltinPolicy_ != null && selectedBuiltinPolicy_.Count != 0;

            viewHeaderButton_.Enabled = gridStateEnable;
        }

        /// <summary>
        /// Stores the new selection and enables Edit and Delete together only while at least one
        /// row is selected.
        /// </summary>
        private void customPolicyGrid__PolicyDefSelectionChange(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
        {
            selectedCustomPolicy_ = e.Tags;
            bool gridStateEnable = selectedCustomPolicy_ != null && selectedCustomPolicy_.Count != 0;
            editHeaderButton_.Enabled = gridStateEnable;
            deleteHeaderButton_.Enabled = gridStateEnable;
        }
        #endregion

        /// <summary>
        /// Adds the two query choices, both routing clicks to HandleTiQueryEvent_. The combo is
        /// sized to its widest item text plus the label width plus COMBO_BUTTON_WIDTH. For example,
        /// item texts of 120 and 180 pixels with a TextWidth of 40 give 180 + 40 + 75 = 295. The
        /// change handler is attached after the initial selection, so that assignment triggers no
        /// reload.
        /// </summary>
        private void InitializeQueryComboItems_()
        {
            allPoliciesCboItem_ = new ComboBoxItem();
            allPoliciesCboItem_.Text = LocalizationUtils.GetString(ResourceMngr, Strings.SmartItem_Query_AllPolicies);
            allPoliciesCboItem_.Click += tiQuery_ItemClicked_;
            toolQuery_.Items.Add(allPoliciesCboItem_);

            byAssociatedObjCboItem_ = new ComboBoxItem();
            byAssociatedObjCboItem_.Text = LocalizationUtils.GetString(ResourceMngr, Strings.SmartItem_Query_ByAssociatedObj);
            byAssociatedObjCboItem_.Click += tiQuery_ItemClicked_;
            toolQuery_.Items.Add(byAssociatedObjCboItem_);

            using (Graphics g = Graphics.FromHwnd(Handle))
            {
                int header1Width = Convert.ToInt32(ControlUtils.MeasureDisplayStringWidth(
                                                       g, allPoliciesCboItem_.Text, toolQuery_.Font).Width);
                int header2Width = Convert.ToInt32(ControlUtils.MeasureDisplayStringWidth(
                                                       g, byAssociatedObjCboItem_.Text, toolQuery_.Font).Width);

                toolQuery_.Width = Math.Max(header1Width, header2Width) + toolQuery_.TextWidth + COMBO_BUTTON_WIDTH;
            }

            toolQuery_.SelectedItem = allPoliciesCboItem_;
            toolQuery_.ToolTipText = allPoliciesCboItem_.Text;

            toolQuery_.SelectedItemChanged += ToolQuerySelectedItemChanged_;
        }

        /// <summary>
        /// The picker form is resolved through the common service registry by name.
        /// </summary>
        private void InitSelectObjectForm_()
        {
            IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            selectObjectForm_ = serviceRegistry.GetService<ISelectObjectForm>("SelectObjectForm");
        }

        /// <summary>
        /// Only a change to all policies acts here; choosing the by-object item opens the picker
        /// through its click handler instead.
        /// </summary>
        private void ToolQuerySelectedItemChanged_(object sender, EventArgs e)
        {
            toolQuery_.ToolTipText = toolQuery_.SelectedItem.Text;
            if (allPoliciesCboItem_ == toolQuery_.SelectedItem)
            {
                AllPoliciesSelected_();
            }
        }

        private void tiQuery_ItemClicked_(object sender, SmartItemClickEventArgs args)
        {
            HandleTiQueryEvent_();
        }
        /// <summary>
        /// The all-policies choice drops the filter; any other choice opens the user/computer
        /// picker.
        /// </summary>
        private void HandleTiQueryEvent_()
        {
            if (allPoliciesCboItem_ == toolQuery_.SelectedItem)
            {
                AllPoliciesSelected_();
            }
            else
            {
                SelectObjectFormRequested_();
            }
        }
        /// <summary>
        /// Clears every part of the filter state, restores the default grid titles and reloads all
        /// policies.
        /// </summary>
        private void AllPoliciesSelected_()
        {
            lastAssociationsPoliciesIds_ = null;
            lastDirObj_ = null;
            SetGridTitles_(null);
            toolEditLastQuery_.Enabled = false;
            lastPolicyOptions_ = PolicyOptions.Both;
            Refresh();
        }
        /// <summary>
        /// The picker arguments are rebuilt on each request from the current
        /// SelectObjectFormFilter, with SelectObjectFormClosed_ as the callback that receives the
        /// picked objects.
        /// </summary>
        private void SelectObjectFormRequested_()
        {
            SelectObjectFormClosedDelegate selectObjectFormClosed = SelectObjectFormClosed_;
            OpenSelectObjectFormArgs args = new OpenSelectObjectFormArgs(false, false, selectObjectFormFilter_, selectObjectFormClosed, null);
            args.AvailableFilters = selectObjectFormFilter_;

            if (null == selectObjectForm_)
            {
                InitSelectObjectForm_();
            }
            selectObjectForm_.OpenSelectObjectForm(args);
        }

        /// <summary>
        /// Anything but exactly one picked object leaves the filter cleared. The combo goes back to
        /// "all policies", whose selection resets the titles and the edit-last-query button and
        /// lists every policy again.
        /// </summary>
        private void SelectObjectFormClosed_(DirectoryObject[] objs)
        {
            // The old filter is dropped before the result is examined, so no path out of this
            // method keeps association ids from a previous object.
            lastDirObj_ = null;
            lastAssociationsPoliciesIds_ = null;
            if ((objs == null) || (objs.Length != 1))
            {
                toolEditLastQuery_.Enabled = false;
                toolQuery_.SelectedItem = allPoliciesCboItem_;
                return;
            }
            DirectoryObject obj = objs[0];
            try
            {
                // The object's type decides which policy Options, besides Both, survive the filter
                // in GetPolicies_.
                if (obj.Type == DirectoryObject.ObjectType.Computer)
                {
                    lastPolicyOptions_ = PolicyOptions.Computer;
                }
                else if (obj.Type == DirectoryObject.ObjectType.User)
                {
                    lastPolicyOptions_ = PolicyOptions.User;
                }
                else
                {
                    throw new ArgumentException("Unexpected DirectoryObject type {0} has been given", obj.Type.ToString());
                }
            }
            catch (SOperationAbortedException ex)
            {
                if (Errors.OperationAborted == ex.Error)
                {
                    throw;
                }
                if (ex.Error == Errors.DirectoryProviderConnection)
                {
                    string text = LocalizationUtils.GetString(ResourceMngr, "DirectoryProviderErrorText", obj.Name);
                    string title = LocalizationUtils.GetString(ResourceMngr, "DirectoryProviderErrorTitle");
                    MessageBoxUtils.ShowError(text, title);
                    return;
                }
            }
            // The object must be stored before Refresh, because Refresh reaches GetPolicies_,
            // which fetches associations for lastDirObj_.
            SetGridTitles_(obj);
            lastDirObj_ = obj;
            toolEditLastQuery_.Enabled = true;
            Refresh();
        }

        /// <summary>
        /// Null restores the default titles. A user or computer inserts the object's name into the
        /// matching templates, and any other type leaves the titles as they are.
        /// </summary>
        private void SetGridTitles_(DirectoryObject obj)
        {
            if (obj == null)
            {
                customPolicyGrid_.Title = customPolicyGridTitle_;
                builtinPolicyGrid_.Title = builtInPolicyGridTitle_;
            }
            else if (obj.Type == DirectoryObject.ObjectType.User)
            {
                customPolicyGrid_.Title = string.Format(customUserFilterString_, obj.Name);
                builtinPolicyGrid_.Title = string.Format(builtInUserFilterString_, obj.Name);
            }
            else if (obj.Type == DirectoryObject.ObjectType.Computer)
            {
                customPolicyGrid_.Title = string.Format(customComputerFilterString_, obj.Name);
                builtinPolicyGrid_.Title = string.Format(builtInComputerFilterString_, obj.Name);
            }
        }

        /// <summary>
        /// Reopens the picker so the user can pick a different object for the current query.
        /// </summary>
        private void ti_EditLastQuery_Click_(object sender, SmartItemClickEventArgs e)
        {
            SelectObjectFormRequested_();
        }

        /// <summary>
        /// Null starts the new-policy flow; any other policy goes through the license check and the
        /// policy dialog.
        /// </summary>
        public void OpenPolicy(DlpPolicy dlpPolicy)
        {
            if (dlpPolicy == null)
            {
                CreateNewPolicy_();
            }
            else
            {
                HandlePolicyDialog_(dlpPolicy);
            }
        }

        /// <summary>
        /// Recomputes the association ids for the picked object without reloading the grids; it
        /// does nothing when no object is picked.
        /// </summary>
        public void RefreshPolicies()
        {
            if (lastDirObj_ == null)
                return;
            if (lastDirObj_.Type == DirectoryObject.ObjectType.Computer)
            {
                lastAssociationsPoliciesIds_ =
                    GetPoliciesIdsList_(policyManager_.ProvideComputerAssociations(lastDirObj_.Name, Feature_));
            }
            else
            {
                lastAssociationsPoliciesIds_ =
                    GetPoliciesIdsList_(policyManager_.ProvideUserAssociations(lastDirObj_.Name, Feature_));
            }
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// Disposes the component container and then defers to the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Replaces the inherited toolbar's item list, placing the order, query and edit-last-query
        /// tools between the base panel's items. It stacks the custom grid above the built-in grid
        /// in a horizontal splitter. It wires the grid and tool events to the handlers in this
        /// class; without these subscriptions the selection, key, double-click and context-menu
        /// handlers never run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseSecurityPolicyPanel));
            this.policiesOrder_ = new Xceed.SmartUI.Controls.ToolBar.Tool("Policies Order");
            this.toolSepratorOrder_ = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this.builtinPolicyGrid_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid();
            this.customPolicyGrid_ = new PolicyDefinitionGrid();
            this.customizeSplitterContainer1 = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitterContainer(this.components);
            this.toolQuery_ = new ComboBoxTool("Query:");
            this.toolEditLastQuery_ = new Tool();
            this.separatorTool2 = new SeparatorTool();
            ((System.ComponentModel.ISupportInitialize)(toolBar_)).BeginInit();
            this.panelContainer_.SuspendLayout();
            this.customizeSplitterContainer1.Panel1.SuspendLayout();
            this.customizeSplitterContainer1.Panel2.SuspendLayout();
            this.customizeSplitterContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBar_
            // 
            this.toolBar_.Items.Clear();
            this.toolBar_.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.toolbar_new_,
            this.separatorTool1,
            this.policiesOrder_,
            this.toolSepratorOrder_,
            this.toolQuery_,
            this.toolEditLastQuery_,
            this.separatorTool2,
            this.toolbar_refresh_,
            this.tool3});
            this.toolBar_.Size = new System.Drawing.Size(581, 26);
            // 
            // panelContainer_
            // 
            this.panelContainer_.Controls.Add(this.customizeSplitterContainer1);
            this.panelContainer_.Size = new System.Drawing.Size(582, 512);
            // 
            // panelHeader_
            // 
            this.panelHeader_.Size = new System.Drawing.Size(582, 50);
            // 
            // policiesOrder_
            // 
            this.policiesOrder_.Name = "policiesOrder_";
            this.policiesOrder_.Text = "Policies Order";
            this.policiesOrder_.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.PolicyOrderClick_);
            // 
            // toolSepratorOrder_
            // 
            this.toolSepratorOrder_.Name = "_toolSepratorOrder";
            // 
            // builtinPolicyGrid_
            // 
            this.builtinPolicyGrid_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.builtinPolicyGrid_.Location = new System.Drawing.Point(0, 0);
            this.builtinPolicyGrid_.Name = "_builtinPolicyGrid";
            this.builtinPolicyGrid_.Size = new System.Drawing.Size(582, 174);
            this.builtinPolicyGrid_.TabIndex = 0;
            this.builtinPolicyGrid_.Title = "_builtinPolicyGrid";
            this.builtinPolicyGrid_.DefinitionSelectionChange += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this.builtinPolicyGrid__DefinitionSelectionChange);
            this.builtinPolicyGrid_.DefinitionDoubleClick += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this.builtinPolicyGrid__DefinitionDoubleClick);
            this.builtinPolicyGrid_.DefinitionKeyDown += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefKeysEventArgs>(this.builtinPolicyGrid__DefinitionKeyDown);
            this.builtinPolicyGrid_.BeforeContextMenuShow += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this.builtinPolicyGrid__ContextMenuShow);
            // 
            // customPolicyGrid_
            // 
            this.customPolicyGrid_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customPolicyGrid_.Location = new System.Drawing.Point(0, 0);
            this.customPolicyGrid_.Name = "_customPolicyGrid";
            this.customPolicyGrid_.Size = new System.Drawing.Size(582, 332);
            this.customPolicyGrid_.TabIndex = 8;
            this.customPolicyGrid_.Title = "_titleLbl";
            this.customPolicyGrid_.DefinitionSelectionChange += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this.customPolicyGrid__PolicyDefSelectionChange);
            this.customPolicyGrid_.DefinitionDoubleClick += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this.customPolicyGrid__DefinitionDoubleClick);
            this.customPolicyGrid_.DefinitionKeyDown += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefKeysEventArgs>(this.customPolicyGrid__DefinitionKeyDown);
            this.customPolicyGrid_.BeforeContextMenuShow += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this.customPolicyGrid__BeforeContextMenuShow);
            // 
            // customizeSplitterContainer1
            // 
            this.customizeSplitterContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customizeSplitterContainer1.HorizontalImage = ((System.Drawing.Image)(resources.GetObject("customizeSplitterContainer1.HorizontalImage")));
            this.customizeSplitterContainer1.Location = new System.Drawing.Point(0, 0);
            this.customizeSplitterContainer1.Name = "customizeSplitterContainer1";
            this.customizeSplitterContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // customizeSplitterContainer1.Panel1
            // 
            this.customizeSplitterContainer1.Panel1.AutoScroll = true;
            this.customizeSplitterContainer1.Panel1.Controls.Add(customPolicyGrid_);
            // 
            // customizeSplitterContainer1.Panel2
            // 
            this.customizeSplitterContainer1.Panel2.AutoScroll = true;
            this.customizeSplitterContainer1.Panel2.Controls.Add(builtinPolicyGrid_);
            this.customizeSplitterContainer1.Size = new System.Drawing.Size(582, 512);
            this.customizeSplitterContainer1.SplitterDistance = 332;
            this.customizeSplitterContainer1.SplitterWidth = 6;
            this.customizeSplitterContainer1.TabIndex = 9;
            this.customizeSplitterContainer1.TabStop = false;
            this.customizeSplitterContainer1.VerticalImage = ((System.Drawing.Image)(resources.GetObject("customizeSplitterContainer1.VerticalImage")));
            // 
            // toolQuery_
            // 
            this.toolQuery_.Name = "_ti_Query";
            this.toolQuery_.Text = "Query:";
            // 
            // toolEditLastQuery_
            // 
            this.toolEditLastQuery_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_EditLastQuery.Image")));
            this.toolEditLastQuery_.Name = "_ti_EditLastQuery";
            this.toolEditLastQuery_.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.ti_EditLastQuery_Click_);
            // 
            // separatorTool2
            // 
            this.separatorTool2.Name = "separatorTool2";
            // 
            // BaseSecurityPolicyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BaseSecurityPolicyPanel";
            this.Size = new System.Drawing.Size(582, 592);
            ((System.ComponentModel.ISupportInitialize)(this.toolBar_)).EndInit();
            this.panelContainer_.ResumeLayout(false);
            this.customizeSplitterContainer1.Panel1.ResumeLayout(false);
            this.customizeSplitterContainer1.Panel2.ResumeLayout(false);
            this.customizeSplitterContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }

}
