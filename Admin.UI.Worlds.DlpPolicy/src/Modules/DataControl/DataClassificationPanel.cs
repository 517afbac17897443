/*
 * Shows the policy's classification rules in two grids, built-in rules read-only and custom rules
 * editable, with view, customize, new, edit, delete and export commands. FillGrid_ reloads every
 * rule from policyManager_ and puts each in one grid by its BuiltIn flag, tagging each row with
 * its rule. Selection-change events store the selected tags in two fields, and the context menus,
 * toolbar header tools, Enter/Delete keys and double-clicks all read those fields. Localize builds
 * the grid columns, header tools and context menu items, so it must run before those are used.
 * Export runs on an AsyncWorker, and a flag guarded by exportLock_ allows only one export at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using Qios.DevSuite.Components;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.UI.Common.Utils;
using System.Collections;
using Caltavex.Utils.Async;
using Caltavex.Common.Policy;
using Caltavex.Utils.Exceptions;
using Caltavex.UI.Common.Controls.Basic;
using Xceed.SmartUI.Controls.ToolBar;
using Xceed.SmartUI;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	public class DataClassificationPanel : BaseDlpPolicyPanel
	{
		#region Consts
		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString for titles, menu labels and message
		/// boxes; the nested enum members are passed to it directly to look up the grid column
		/// headers.
		/// </summary>
		private static class Strings
		{
			public const string TITLE = "DataClassificationPanel_Title";
			public const string CUSTOM_CLASSIFICATION_TITLE = "DataClassificationPanel_customClassificationTitle";
			public const string BUILTIN_CLASSIFICATION_TITLE = "DataClassificationPanel_builtinClassificationTitle";
			public const string INSTRUCTION_TEXT = "DataClassificationPanel_InstructionText";
			public const string MENU_NEW = "DataClassificationPanel_Menu_New";
			public const string MENU_DELETE = "DataClassificationPanel_Menu_Delete";
			public const string MENU_EDIT = "DataClassificationPanel_Menu_Edit";
			public const string MENU_VIEW = "DataClassificationPanel_Menu_View";
			public const string MENU_CUSTOMIZE = "DataClassificationPanel_Menu_Customize";
			public const string MENU_EXPORT = "DataClassificationPanel_Menu_Export";
			public const string UNLICENSED_COMPONENTS_TEXT = "ClassificationForm_UnlicensedComponents";
			public const string UNLICENSED_COMPONENTS_CAPTION = "ClassificationForm_UnlicensedComponentsCaption";
			public const string CANNOT_DELETE_CLASSIFICATION_CAPTION = "Data_DataClassificationPanel_CannotDeleteClassification_Caption";
			public const string CANNOT_DELETE_CLASSIFICATION_TEXT = "Data_DataClassificationPanel_CannotDeleteClassification_Text";
			public const string CLASSIFICATION_EXPORTED_TITLE = "Data_DataClassificationPanel_ClassificationExported_Title";
			public const string CLASSIFICATION_EXPORTED_TEXT = "Data_DataClassificationPanel_ClassificationExported_Text";
			public const string EXPORTED_FAILED_TITLE = "DataClassificationPanel_ExportedFailed_Title";
			public const string EXPORTED_FAILED_TEXT = "DataClassificationPanel_ExportedFailed_Text";
			public const string EXPORT_INVALID_DESTINATION_TITLE = "DataClassificationPanel_ExportInvalidDestination_Title";
			public const string EXPORT_INVALID_DESTINATION_TEXT = "DataClassificationPanel_ExportInvalidDestination_Text";
			public const string CUSTOMIZED = "DataClassificationPanel_Customized";
			public const string DELETE_CLASSIFICATION_TEXT = "DataClassificationPanel_DeleteClassificattion";
			public const string DELETE_CLASSIFICATION_TITLE = "DataClassificationPanel_DeleteClassificattion_Title";
			public const string OK = "OK";
			public const string CANCEL = "Cancel";

			//Columns
			public enum ClassificationGridColumns
			{
				/// <summary>
				/// The order matches the custom grid's five columns in
				/// InitCustomClassificationGrid_ and the five values FillGrid_ adds per custom row;
				/// the built-in grid uses only Name and Description.
				/// </summary>
				Name,
				Description,
				Saved,
				LastSavedBy,
				DataSensitivity
			}
		}

		/// <summary>
		/// Prefix of manifest resource names; the image constants append a file name to it and are
		/// read from the executing assembly's embedded resources.
		/// </summary>
		public const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Controls.";
		public const string NEW_IMAGE_PATH = IMAGES_PATH + "New.gif";
		public const string EDIT_IMAGE_PATH = IMAGES_PATH + "Edit.gif";
		public const string DELETE_IMAGE_PATH = IMAGES_PATH + "Delete.gif";
		private const string PANEL_ID = "DataClassificationPanel";
		/// <summary>
		/// Resolves to the same resource as EDIT_IMAGE_PATH; the view header tool loads
		/// EDIT_IMAGE_PATH directly.
		/// </summary>
		public const string VIEW_IMAGE_PATH = IMAGES_PATH + "Edit.gif";

		#endregion

		#region Data Members

		//members
		private QMenuItem newMenu_, deleteMenu_, editMenu_, viewMenu_, customizeMenu_, exportBuiltInMenu_, exportCustomMenu_;
		/// <summary>
		/// Tags of the rows last reported as selected by each grid, replaced on every selection
		/// change; handlers treat null or empty as "nothing to do" and cast elements to
		/// ClassificationRule, acting on element 0 when only one rule is needed.
		/// </summary>
		private IList<object> selectedBuiltinClassification_, selectedCustomClassification_;
		/// <summary>
		/// The full rule list from the most recent FillGrid_ call, both built-in and custom.
		/// </summary>
		private IList<ClassificationRule> cRules_;
		/// <summary>
		/// Header tools built once during Localize; view, edit and delete start disabled and follow
		/// the selection, while new is always enabled.
		/// </summary>
		private Tool newHeaderButton_, editHeaderButton_, viewHeaderButton_, deleteHeaderButton_;
		/// <summary>
		/// exporting_ is true from the moment an export is accepted until its completion handler
		/// finishes or the path browse is declined; it is read and written only under exportLock_,
		/// so a second request made meanwhile is dropped, not queued.
		/// </summary>
		private object exportLock_;
		private bool exporting_;
		#endregion

		#region Constructors / Initialize

		/// <summary>
		/// Sets the category before Init_; the grids and menus are configured only when Localize is
		/// called.
		/// </summary>
		public DataClassificationPanel()
		{
			category_ = PolicyCategory.CLASSIFICATION;
			Init_();
		}

		public DataClassificationPanel(ResourceManager resourceManager)
			: base(resourceManager)
		{
			category_ = PolicyCategory.CLASSIFICATION;
			Init_();
			// Localize runs after Init_ because it configures the grid controls that
			// InitializeComponent creates.
			Localize(resourceManager);
		}

		private void Init_()
		{
			// Created before any handler can run, since every export path locks on it.
			exportLock_ = new object();
			InitializeComponent();
			
			tracer_.Info("DataClassificationPanel initialized");
		}

		#endregion

		#region Localization

		/// <summary>
		/// Keeps resourceManager_ for the message boxes shown later, then builds the grids' columns
		/// and header tools and the context menu items; the grid init helpers are documented for a
		/// single call at startup.
		/// </summary>
		public override void Localize(ResourceManager resourceManager)
		{
			base.Localize(resourceManager);
			resourceManager_ = resourceManager;
			title_ = LocalizationUtils.GetString(resourceManager, Strings.TITLE);
			InitClassificationGrid_(resourceManager);
			GenerateContextMenuItems_(resourceManager);
		}

		private void GenerateContextMenuItems_(ResourceManager resourceManager)
		{
			newMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_NEW));
			deleteMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_DELETE));
			editMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_EDIT));
			viewMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_VIEW));
			// Two distinct export items with the same label, so each grid's context menu exports
			// from its own selection list.
			exportBuiltInMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_EXPORT));
			exportCustomMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_EXPORT));
			customizeMenu_ = new QMenuItem(LocalizationUtils.GetString(resourceManager, Strings.MENU_CUSTOMIZE));
			newMenu_.MenuItemActivated += new QMenuEventHandler(newMenu_MenuItemActivated_);
			deleteMenu_.MenuItemActivated += new QMenuEventHandler(deleteMenu_MenuItemActivated_);
			editMenu_.MenuItemActivated += new QMenuEventHandler(editMenu_MenuItemActivated_);
			viewMenu_.MenuItemActivated += new QMenuEventHandler(viewMenu_MenuItemActivated_);
			customizeMenu_.MenuItemActivated += new QMenuEventHandler(customizeMenu_MenuItemActivated_);
			exportBuiltInMenu_.MenuItemActivated += new QMenuEventHandler(exportBuiltInMenu_MenuItemActivated_);
			exportCustomMenu_.MenuItemActivated += new QMenuEventHandler(exportCustomMenu_MenuItemActivated_);
		}
		#endregion

		#region Exporting

		private void exportBuiltInMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			ExportClassificationRules_(selectedBuiltinClassification_);
		}

		private void exportCustomMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			ExportClassificationRules_(selectedCustomClassification_);
		}

		/// <summary>
		/// Returns at once for a null or empty selection, or when an export is already in progress.
		/// Otherwise builds one ExportItem per rule from its name and id, and starts a background
		/// worker only if BrowseForZipFilePath_ returns true.
		/// </summary>
		private void ExportClassificationRules_(ICollection<object> classificationRules)
		{
			if (classificationRules == null || classificationRules.Count == 0)
			{
				return;
			}
			// Check and set happen in one lock so two quick requests cannot both pass the
			// exporting_ test.
			lock (exportLock_)
			{
				if (exporting_)
				{
					return;
				}
				exporting_ = true;
			}

			ExportJob job = new ExportJob(ExportImportType.Classification);
			foreach (ClassificationRule cls in classificationRules)
			{
				job.Items.Add(new ExportItem(cls.Name, cls.Id));
			}

			if (BrowseForZipFilePath_(job))
			{
				AsyncWorker worker = new AsyncWorker(this);
				worker.DoWork += new DoWorkEventHandler(exportWorker_DoWork);
				worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(exportWorker_RunWorkerCompleted);
				worker.RunWorkerAsync(job);
			}
			else
			{
				// No worker was started, so nothing else would clear the flag; without this line
				// every later export would return early.
				lock (exportLock_)
				{
					exporting_ = false;
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread. e.Result is set first so the completion handler always gets
		/// the job. Each item is exported separately and a failure is stored on that item instead
		/// of stopping the loop; for SOperationAbortedException the inner exception is stored when
		/// present.
		/// </summary>
		private void exportWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			ExportJob job = (ExportJob)e.Argument;
			e.Result = job;
			foreach (ExportItem item in job.Items)
			{
				try
				{
					policyManager_.ExportDefItem(item.Id, ReservedDefinitions.ClassificationRules, item.Path);
				}
				catch (SOperationAbortedException ex)
				{
					tracer_.Error(ex);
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
		/// Re-invokes itself on the UI thread when needed, then reads the per-item failures. The
		/// first failure that AnalyzeExportException flags stops the scan and its message fills the
		/// invalid-destination box. Any other failures add a newline plus the item name. Example:
		/// items A (ok), B and C (ordinary failures) give itemsList "\nB\nC" in the export-failed
		/// text. With no failures the success message is shown.
		/// </summary>
		private void exportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new RunWorkerCompletedEventHandler(exportWorker_RunWorkerCompleted), sender, e);
				return;
			}
			ExportJob job = (ExportJob)e.Result;
			StringBuilder sb = new StringBuilder();
			bool invalidDestinationError = false;
			foreach (ExportItem item in job.Items)
			{
				if (item.Exception != null)
				{
					if (AnalyzeExportException(item.Exception))
					{
						invalidDestinationError = true;
						// Names already appended for earlier failed items stay in front of this
						// message.
						sb.Append(item.Exception.Message);
						break;
					}
					else
					{
						sb.Append(Environment.NewLine).Append(item.Name);
					}
				}
			}
			string itemsList = sb.ToString();

			if (invalidDestinationError)
			{
				string text = LocalizationUtils.GetString(ResourceMngr, Strings.EXPORT_INVALID_DESTINATION_TEXT);
				string captio = LocalizationUtils.GetString(ResourceMngr, Strings.EXPORT_INVALID_DESTINATION_TITLE);
				MessageBox.Show(this, string.Format(text, itemsList), captio, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else if (itemsList != string.Empty)
			{
				string text = LocalizationUtils.GetString(ResourceMngr, Strings.EXPORTED_FAILED_TEXT);
				string caption = LocalizationUtils.GetString(ResourceMngr, Strings.EXPORTED_FAILED_TITLE);
				MessageBox.Show(this, string.Format(text, itemsList), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.CLASSIFICATION_EXPORTED_TEXT), LocalizationUtils.GetString(resourceManager_, Strings.CLASSIFICATION_EXPORTED_TITLE), MessageBoxButtons.OK);
			}
			// The flag is cleared only after the user dismisses the result box, so a new export
			// cannot begin while that box is shown.
			lock (exportLock_)
			{
				exporting_ = false;
			}
		}
		#endregion
		#region Menu Items Q
		/// <summary>
		/// Customizes the first selected built-in rule. It checks the license, copies the rule,
		/// prefixes the copy's name with the localized customized text, and renames its condition
		/// sub-rules the same way. It then finds an unused name and commits the copy as a new item.
		/// On success the grids are reloaded and the new rule opens in editable mode.
		/// </summary>
		private void customizeMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			if (selectedBuiltinClassification_ == null)
			{
				return;
			}
			if (selectedBuiltinClassification_.Count == 0)
			{
				return;
			}
			ClassificationRule rule = (ClassificationRule)selectedBuiltinClassification_[0];
			if (!DlpPolicyUtils.ValidateClassificationLicense(rule, licensingInfo_))
			{
				MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.UNLICENSED_COMPONENTS_TEXT), LocalizationUtils.GetString(resourceManager_, Strings.UNLICENSED_COMPONENTS_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			ClassificationRule clone = (ClassificationRule)rule.Clone(false);

			string customizedLoc = LocalizationUtils.GetString(resourceManager_, Strings.CUSTOMIZED);

			clone.Name = customizedLoc + rule.Name;
			string fmt = customizedLoc + "({0}) {1}";

			RenameSubRules_(clone.Predicate, customizedLoc);

			int i = 0;

			// With prefix P and rule "R", the tries run "PR", then "P(1) R", "P(2) R", and so on
			// until IsItemNameUsed returns false.
			while (policyManager_.IsItemNameUsed(ReservedDefinitions.ClassificationRules, clone.Name))
			{
				clone.Name = string.Format(fmt, ++i, rule.Name);
			}
			ClassificationRule newClassificationRule = null;
			try
			{
				newClassificationRule = new ClassificationRule(policyManager_.CommitItemTree(clone.ToDefItem(), true, true));
			}
			catch (SOperationAbortedException ex)
			{
				// A name clash found at commit time is reported to the user and ends the command;
				// any other abort error propagates to the caller.
				if (ex.Error == Errors.ItemExists)
				{
					MessageBoxUtils.ShowError(ResourceMngr, ex, clone.Name);
					return;
				}
				else
				{
					throw;
				}
			}
			FillGrid_();
			OpenClassificationForm_(newClassificationRule, false);
		}

		/// <summary>
		/// Walks the predicate tree recursively. File-type and keyword conditions get the prefix
		/// and a name that is unused within their own item type. Nested complex predicates are
		/// recursed into but keep their names, because itemType stays COMPLEX_PREDICATES for them.
		/// Any other predicate type is left unchanged.
		/// </summary>
		private void RenameSubRules_(ComplexPredicate pred, string customizedLocal)
		{
			string fmt = customizedLocal + "({0}) {1}";
			foreach (BasePredicate bp in pred.Children)
			{
				ReservedDefinitions itemType = ReservedDefinitions.COMPLEX_PREDICATES;
				switch (bp.Type)
				{
					case PredicateTypes.FileTypeCondition:
						itemType = ReservedDefinitions.ContextPredicates;
						break;
					case PredicateTypes.KeywordCondition:
						itemType = ReservedDefinitions.PredicatesTokens;
						break;
					case PredicateTypes.ComplexPredicate:
						RenameSubRules_((ComplexPredicate)bp, customizedLocal);
						break;
				}
				if (itemType != ReservedDefinitions.COMPLEX_PREDICATES)
				{
					string name_ = bp.Name;
					bp.Name = customizedLocal + name_;
					int i = 0;
					while (policyManager_.IsItemNameUsed(itemType, bp.Name))
					{
						// Same numbering as for the rule itself: "PN", then "P(1) N", "P(2) N",
						// where N is the sub-rule's original name.
						bp.Name = string.Format(fmt, ++i, name_);
					}
				}
			}
		}

		/// <summary>
		/// Opens the first selected built-in rule with builtIn true; the edit handler passes false
		/// for custom rules.
		/// </summary>
		private void viewMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			if (selectedBuiltinClassification_ == null)
			{
				return;
			}
			if (selectedBuiltinClassification_.Count == 0)
			{
				return;
			}

			OpenClassificationForm_((ClassificationRule)selectedBuiltinClassification_[0], true);
		}

		private void editMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			if (selectedCustomClassification_ == null)
			{
				return;
			}
			if (selectedCustomClassification_.Count == 0)
			{
				return;
			}

			OpenClassificationForm_((ClassificationRule)selectedCustomClassification_[0], false);
		}

		/// <summary>
		/// Deletes every selected custom rule after the user confirms a list of their names. Each
		/// rule is removed from its definition, and then one definition is committed. An abort
		/// error shows the cannot-delete message, and the grids are reloaded whether the user
		/// confirmed, cancelled or hit an error.
		/// </summary>
		private void deleteMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			if (selectedCustomClassification_ == null)
			{
				return;
			}
			if (selectedCustomClassification_.Count == 0)
			{
				return;
			}

			PolicyDefinition definitionToUpdate = null;
			List<string> classifications = new List<string>(selectedCustomClassification_.Count);
			foreach (ClassificationRule cRule in selectedCustomClassification_)
			{
				// Overwritten on each pass, so the definition committed below is the one belonging
				// to the last selected rule.
				definitionToUpdate = cRule.ToDefItem().Definition;
				classifications.Add(cRule.Name);
			}

			string text = LocalizationUtils.GetString(resourceManager_, Strings.DELETE_CLASSIFICATION_TEXT);
			string caption = LocalizationUtils.GetString(resourceManager_, Strings.DELETE_CLASSIFICATION_TITLE);
			string ok = LocalizationUtils.GetString(resourceManager_, Strings.OK);
			string cancel = LocalizationUtils.GetString(resourceManager_, Strings.CANCEL);

			try
			{
				if (DialogResult.OK == ListMessageBox.Show(caption, text, classifications, ok, cancel, this.BackColor))
				{
					foreach (ClassificationRule cRule in selectedCustomClassification_)
					{
						cRule.ToDefItem().RemoveFromDefinition();
					}
					if (definitionToUpdate != null)
					{
						policyManager_.CommitDef(definitionToUpdate, true, true);
					}
				}
			}
			catch (SOperationAbortedException ex)
			{
				tracer_.Error(ex);
				string message = LocalizationUtils.GetString(resourceManager_, Strings.CANNOT_DELETE_CLASSIFICATION_TEXT);
				string captionStr = LocalizationUtils.GetString(resourceManager_, Strings.CANNOT_DELETE_CLASSIFICATION_CAPTION);
				MessageBoxUtils.ShowError(this, message, captionStr);
			}
			FillGrid_();
		}

		private void newMenu_MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			// A null rule opens the form for a new classification.
			OpenClassificationForm_(null, false);
		}
		#endregion
		#region Menu Items Xceed

		/// <summary>
		/// Toolbar header tools route to the same handlers as the context menu, passing null
		/// arguments that those handlers never read.
		/// </summary>
		private void View_Menu_Click_(object sender, SmartItemClickEventArgs e)
		{
			viewMenu_MenuItemActivated_(null, null);
		}

		private void New_Menu_Click_(object sender, SmartItemClickEventArgs e)
		{
			newMenu_MenuItemActivated_(null, null);
		}

		private void Delete_Menu_Click_(object sender, SmartItemClickEventArgs e)
		{
			deleteMenu_MenuItemActivated_(null, null);
		}


		private void Edit_Menu_Click_(object sender, SmartItemClickEventArgs e)
		{
			editMenu_MenuItemActivated_(null, null);
		}
		#endregion
		#region Panel ID

		protected override string PanelID_
		{
			get
			{
				return PANEL_ID;
			}
		}

		#endregion
		#region Grid logic

		#region Init Grid
		/// <summary>
		/// to be called ONLY once on startup
		/// </summary>
		private void InitClassificationGrid_(ResourceManager resourceManager)
		{
			InitBuiltinClassificationGrid_(resourceManager);
			InitCustomClassificationGrid_(resourceManager);
		}

		/// <summary>
		/// to be called ONLY once on startup
		/// </summary>
		private void InitBuiltinClassificationGrid_(ResourceManager resourceManager)
		{
			// The built-in grid gets only the view tool and two columns, Name and Description.
			IList<Tool> items = GetBuiltinClassificationMenuItems_(resourceManager);
			IList<string> columns = new List<string>();
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.Name));
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.Description));
			builtinClassificationGrid_.Init(items, columns, 1, string.Empty);
			builtinClassificationGrid_.Title = LocalizationUtils.GetString(resourceManager, Strings.BUILTIN_CLASSIFICATION_TITLE);
		}

		/// <summary>
		/// to be called ONLY once on startup
		/// </summary>
		private void InitCustomClassificationGrid_(ResourceManager resourceManager)
		{
			// The custom grid gets new, edit and delete tools, five columns in enum order, and the
			// localized instruction text.
			IList<Tool> headerMenuItems = GetCustomClassificationMenuItems_(resourceManager);
			IList<string> columns = new List<string>();
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.Name));
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.Description));
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.Saved));
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.LastSavedBy));
			columns.Add(LocalizationUtils.GetString(resourceManager, Strings.ClassificationGridColumns.DataSensitivity));
			customClassificationGrid_.Init(headerMenuItems, columns, 1, LocalizationUtils.GetString(resourceManager, Strings.INSTRUCTION_TEXT));
			customClassificationGrid_.Title = LocalizationUtils.GetString(resourceManager, Strings.CUSTOM_CLASSIFICATION_TITLE);
		}

		/// <summary>
		/// to be called ONLY once on startup
		/// </summary>
		private IList<Tool> GetBuiltinClassificationMenuItems_(ResourceManager resourceManager)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			IList<Tool> items = new List<Tool>();
			viewHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager, Strings.MENU_VIEW));
			// The view tool shows the edit image.
			viewHeaderButton_.Image = Image.FromStream(assembly.GetManifestResourceStream(EDIT_IMAGE_PATH));
			viewHeaderButton_.Click += new SmartItemClickEventHandler(View_Menu_Click_);
			// Stays disabled until the built-in grid reports a non-empty selection.
			viewHeaderButton_.Enabled = false;
			items.Add(viewHeaderButton_);
			return items;
		}

		/// <summary>
		/// to be called ONLY once on startup
		/// </summary>
		private IList<Tool> GetCustomClassificationMenuItems_(ResourceManager resourceManager)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			IList<Tool> items = new List<Tool>();
			newHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager, Strings.MENU_NEW));
			newHeaderButton_.Image = Image.FromStream(assembly.GetManifestResourceStream(NEW_IMAGE_PATH));
			newHeaderButton_.Click += new SmartItemClickEventHandler(New_Menu_Click_);
			items.Add(newHeaderButton_);
			editHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager, Strings.MENU_EDIT));
			editHeaderButton_.Image = Image.FromStream(assembly.GetManifestResourceStream(EDIT_IMAGE_PATH));
			editHeaderButton_.Click += new SmartItemClickEventHandler(Edit_Menu_Click_);
			editHeaderButton_.Enabled = false;
			items.Add(editHeaderButton_);
			deleteHeaderButton_ = new Tool(LocalizationUtils.GetString(resourceManager, Strings.MENU_DELETE));
			deleteHeaderButton_.Image = Image.FromStream(assembly.GetManifestResourceStream(DELETE_IMAGE_PATH));
			deleteHeaderButton_.Click += new SmartItemClickEventHandler(Delete_Menu_Click_);
			deleteHeaderButton_.Enabled = false;
			items.Add(deleteHeaderButton_);
			return items;
		}
		#endregion
		#region Fill Grid


		/// <summary>
		/// Clears both grids and reloads all rules. Built-in rows show name and description; custom
		/// rows also show the save time converted to local time, the saver, and the sensitivity
		/// level. Each row's tag is its rule, which is what selection events hand back.
		/// </summary>
		private void FillGrid_()
		{
			builtinClassificationGrid_.ClearAll();
			customClassificationGrid_.ClearAll();
			cRules_ = DlpPolicyUtils.GetAllClassificationRules(policyManager_);

			string savedBy_;
			foreach (ClassificationRule cRule in cRules_)
			{
				if (cRule.BuiltIn)
				{
					builtinClassificationGrid_.AddNew(new String[] { cRule.Name, cRule.Description }, false, cRule);
				}
				else
				{
					// A saver recorded as "Anonymous" is displayed as an empty cell.
					savedBy_ = (cRule.LastSavedBy == "Anonymous") ? string.Empty : cRule.LastSavedBy;
					customClassificationGrid_.AddNew(new String[] { cRule.Name, cRule.Description, cRule.LastSaved.ToLocalTime().ToString(), savedBy_, cRule.SensitivityLevel }, false, cRule);
				}
			}
		}

		#endregion
		#region Events

		#region Custom grid
		/// <summary>
		/// Opens the first selected custom rule for editing, the same as the edit command.
		/// </summary>
		private void customClassificationGrid_MouseDoubleClick_(object sender, MouseEventArgs e)
		{
			if (selectedCustomClassification_ == null)
			{
				return;
			}
			if (selectedCustomClassification_.Count == 0)
			{
				return;
			}
			OpenClassificationForm_((ClassificationRule)selectedCustomClassification_[0], false);
		}

		private void builtinClassificationGrid_DoubleClick_(object sender, EventArgs e)
		{
			if (selectedBuiltinClassification_ == null)
			{
				return;
			}
			if (selectedBuiltinClassification_.Count == 0)
			{
				return;
			}
			OpenClassificationForm_((ClassificationRule)selectedBuiltinClassification_[0], true);
		}

		/// <summary>
		/// Rebuilt each time the menu opens. Delete and export appear for one or more selected
		/// rows, edit only for exactly one, and new always. Example: three rows selected give
		/// delete, export and new.
		/// </summary>
		private void customClassificationGrid_BeforeContextMenuShow_(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
		{
			customClassificationGrid_.GridContextMenu.MenuItems.Clear();
			if (e.Tags.Count > 0)
			{
				customClassificationGrid_.GridContextMenu.MenuItems.Add(deleteMenu_);
				customClassificationGrid_.GridContextMenu.MenuItems.Add(exportCustomMenu_);
			}
			if (e.Tags.Count == 1)
			{
				customClassificationGrid_.GridContextMenu.MenuItems.Add(editMenu_);
			}
			customClassificationGrid_.GridContextMenu.MenuItems.Add(newMenu_);
		}

		private void customClassificationGrid_DefinitionDoubleClick_(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
		{
			editMenu_MenuItemActivated_(this, null);
		}

		/// <summary>
		/// Delete removes the selection after confirmation, and Enter edits the first selected
		/// rule; other keys are ignored.
		/// </summary>
		private void customClassificationGrid_DefinitionKeyDown_(object sender, PolicyDefinitionGrid.PolicyDefKeysEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Delete:
					deleteMenu_MenuItemActivated_(null, null);
					break;
				case Keys.Return:
					editMenu_MenuItemActivated_(this, null);
					break;
			}

		}
		#endregion

		#region Built-in grid
		private void builtinClassificationGrid_DefinitionDoubleClick_(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
		{
			viewMenu_MenuItemActivated_(this, null);
		}

		/// <summary>
		/// Export appears for one or more selected rows, while view and customize appear only for
		/// exactly one; with no selection the menu is left empty.
		/// </summary>
		private void builtinClassificationGrid_BeforeContextMenuShow_(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
		{
			builtinClassificationGrid_.GridContextMenu.MenuItems.Clear();
			if (e.Tags.Count > 0)
			{
				builtinClassificationGrid_.GridContextMenu.MenuItems.Add(exportBuiltInMenu_);
			}
			if (e.Tags.Count == 1)
			{
				builtinClassificationGrid_.GridContextMenu.MenuItems.Add(viewMenu_);
				builtinClassificationGrid_.GridContextMenu.MenuItems.Add(customizeMenu_);
			}
		}

		private void builtinClassificationGrid_DefinitionKeyDown_(object sender, PolicyDefinitionGrid.PolicyDefKeysEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Return:
					viewMenu_MenuItemActivated_(this, null);
					break;
			}

		}
		#endregion
		/// <summary>
		/// Edit and delete are enabled for any non-empty selection, although edit acts only on the
		/// first selected rule.
		/// </summary>
		private void customClassificationGrid_DefinitionSelectionChange_(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
		{
			selectedCustomClassification_ = e.Tags;
			bool enabled = selectedCustomClassification_ != null && selectedCustomClassification_.Count > 0;
			editHeaderButton_.Enabled = enabled;
			deleteHeaderButton_.Enabled = enabled;
		}

		private void builtinClassificationGrid_DefinitionSelectionChange_(object sender, PolicyDefinitionGrid.PolicyDefEventArgs e)
		{
			selectedBuiltinClassification_ = e.Tags;
			bool enabled = selectedBuiltinClassification_ != null && selectedBuiltinClassification_.Count > 0;
			viewHeaderButton_.Enabled = enabled;
		}
		#endregion

		#endregion

		#region Classification Form

		/// <summary>
		/// Checks the license first, including for a null rule when creating a new one, and shows a
		/// notice and stops if it fails. Otherwise shows the form modally and reloads the grids
		/// only when it closes with OK; the using block disposes the form either way.
		/// </summary>
		private void OpenClassificationForm_(ClassificationRule classificationRule, bool builtIn)
		{
			if (!DlpPolicyUtils.ValidateClassificationLicense(classificationRule, licensingInfo_))
			{
				MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.UNLICENSED_COMPONENTS_TEXT), LocalizationUtils.GetString(resourceManager_, Strings.UNLICENSED_COMPONENTS_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			using (ClassificationForm classificationForm = new ClassificationForm())
			{
				classificationForm.InitForm(classificationRule, resourceManager_, builtIn);
				if (classificationForm.ShowDialog() == DialogResult.OK)
				{
					FillGrid_();
				}
			}
		}

		#endregion

		#region Hook Implementation

		/// <summary>
		/// Populate and Refresh both just reload the two grids.
		/// </summary>
		public override void Populate()
		{
			FillGrid_();
		}

		public override void Open(object item)
		{
			// An item that is not a ClassificationRule becomes null, the same argument the new
			// command passes.
			OpenClassificationPolicy(item as ClassificationRule);
		}

		public override void Refresh()
		{
			FillGrid_();
		}

		public void OpenClassificationPolicy(ClassificationRule classificationRule)
		{
			// Opens in editable mode regardless of the rule's BuiltIn flag.
			OpenClassificationForm_(classificationRule, false);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The custom grid fills the splitter's top panel and the built-in grid fills the bottom
		/// panel.
		/// </summary>
		private PolicyDefinitionGrid customClassificationGrid_;
		private PolicyDefinitionGrid builtinClassificationGrid_;
		private CustomizeSplitterContainer customizeSplitterContainer1;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataClassificationPanel));
			this.customClassificationGrid_ = new PolicyDefinitionGrid();
			this.builtinClassificationGrid_ = new PolicyDefinitionGrid();
			this.customizeSplitterContainer1 = new CustomizeSplitterContainer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.toolBar_)).BeginInit();
			this.panelContainer_.SuspendLayout();
			this.customizeSplitterContainer1.Panel1.SuspendLayout();
			this.customizeSplitterContainer1.Panel2.SuspendLayout();
			this.customizeSplitterContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar_
			// 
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
			// customClassificationGrid_
			// 
			this.customClassificationGrid_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.customClassificationGrid_.Location = new System.Drawing.Point(0, 0);
			this.customClassificationGrid_.Name = "_customClassificationGrid";
			this.customClassificationGrid_.Size = new System.Drawing.Size(582, 332);
			this.customClassificationGrid_.TabIndex = 8;
			this.customClassificationGrid_.Title = "_titleLbl";
			this.customClassificationGrid_.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.customClassificationGrid_MouseDoubleClick_);
			this.customClassificationGrid_.DefinitionSelectionChange += new System.EventHandler<PolicyDefinitionGrid.PolicyDefEventArgs>(this.customClassificationGrid_DefinitionSelectionChange_);
			this.customClassificationGrid_.DefinitionDoubleClick += new System.EventHandler<PolicyDefinitionGrid.PolicyDefEventArgs>(this.customClassificationGrid_DefinitionDoubleClick_);
			this.customClassificationGrid_.DefinitionKeyDown += new System.EventHandler<PolicyDefinitionGrid.PolicyDefKeysEventArgs>(this.customClassificationGrid_DefinitionKeyDown_);
			this.customClassificationGrid_.BeforeContextMenuShow += new System.EventHandler<PolicyDefinitionGrid.PolicyDefEventArgs>(this.customClassificationGrid_BeforeContextMenuShow_);
			// 
			// builtinClassificationGrid_
			// 
			this.builtinClassificationGrid_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.builtinClassificationGrid_.Location = new System.Drawing.Point(0, 0);
			this.builtinClassificationGrid_.Name = "_builtinClassificationGrid";
			this.builtinClassificationGrid_.Size = new System.Drawing.Size(582, 174);
			this.builtinClassificationGrid_.TabIndex = 0;
			this.builtinClassificationGrid_.Title = "_builtinClassificationGrid";
			this.builtinClassificationGrid_.DoubleClick += new System.EventHandler(this.builtinClassificationGrid_DoubleClick_);
			this.builtinClassificationGrid_.DefinitionSelectionChange += new System.EventHandler<PolicyDefinitionGrid.PolicyDefEventArgs>(this.builtinClassificationGrid_DefinitionSelectionChange_);
			this.builtinClassificationGrid_.DefinitionDoubleClick += new System.EventHandler<PolicyDefinitionGrid.PolicyDefEventArgs>(this.builtinClassificationGrid_DefinitionDoubleClick_);
			this.builtinClassificationGrid_.DefinitionKeyDown += new System.EventHandler<PolicyDefinitionGrid.PolicyDefKeysEventArgs>(this.builtinClassificationGrid_DefinitionKeyDown_);
			this.builtinClassificationGrid_.BeforeContextMenuShow += new System.EventHandler<PolicyDefinitionGrid.PolicyDefEventArgs>(this.builtinClassificationGrid_BeforeContextMenuShow_);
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
			this.customizeSplitterContainer1.Panel1.Controls.Add(this.customClassificationGrid_);
			// 
			// customizeSplitterContainer1.Panel2
			// 
			this.customizeSplitterContainer1.Panel2.AutoScroll = true;
			this.customizeSplitterContainer1.Panel2.Controls.Add(this.builtinClassificationGrid_);
			this.customizeSplitterContainer1.Size = new System.Drawing.Size(582, 512);
			this.customizeSplitterContainer1.SplitterDistance = 332;
			this.customizeSplitterContainer1.SplitterWidth = 6;
			this.customizeSplitterContainer1.TabIndex = 9;
			this.customizeSplitterContainer1.TabStop = false;
			this.customizeSplitterContainer1.VerticalImage = ((System.Drawing.Image)(resources.GetObject("customizeSplitterContainer1.VerticalImage")));
			// 
			// DataClassificationPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = DataClassificationPanel.PANEL_ID;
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
