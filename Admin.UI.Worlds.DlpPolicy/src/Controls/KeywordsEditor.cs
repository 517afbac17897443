/*
 * A WinForms user control that edits a list of keywords, each with an integer weight, in a
 * two-column grid and writes that list back into a policy definition. Init must run first: it
 * stores the policy and resource managers, builds the weight spin editor and creates the tracer.
 * AttachDictionary then loads existing items, keeping each row's DefItem in its Tag. Rows added by
 * hand or by import have a null Tag until CommitDefinitionChanges creates items for them. Imports
 * run through an ImportKeywordsRunner whose progress and finish callbacks are marshalled to the UI
 * thread, with the shared importing_ flag and read-only mode marking the import. GridChanged is
 * raised after most changes.
 */
#region ***   Using   ***
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Xceed.Grid;
using Xceed.Editors;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
#endregion

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
	public class KeywordsEditor : UserControl
	{
		#region ***   Constants   ***
		/// <summary>
		/// Column positions used everywhere in this class; they match the order in which
		/// InitializeComponent adds columnKeyword and weightColumn to the grid.
		/// </summary>
		private const int KEYWORD_COLUM_INDEX = 0;
		/// <summary>
		/// Weight cells hold boxed int values, which TotalWeight unboxes directly.
		/// </summary>
		private const int WEIGHT_COLUM_INDEX = 1;

		// Arbitrary limit for "large" files
		private const int LARGE_IMPORT_FILE_SIZE_BYTES = (500*1024);
		#endregion ***   Constants   ***

		#region ***   Private Members   ***
		/// <summary>
		/// Serialises the test-and-set of importing_ in btnImport_Click_ with the writes in
		/// ToggleImportState_, so two import clicks cannot both pass the check.
		/// </summary>
		private readonly object importLock_ = new object(); 

		/// <summary>
		/// Matches any run of characters that are not digits, word characters, whitespace or
		/// hyphen, so "foo-bar 2" passes while "abc!" or "a.b" is rejected by validateWord_.
		/// </summary>
		private readonly Regex SpecialCharsRegex =
			// The prefix '^' inside the square barckets means the range begins with type of chars 
			// which are not the following group of chars
			// which means ALL chars except the following group

			// The group of chars : 
			// \d means any number character from 0 to 9
			// \w means any  letter character
			// \s means any  blank space or tab character
			new Regex(@"[^\d\w\s-]+?");

		/// <summary>
		/// Set only by Init; AttachDictionary calls GetAllDefItemsFirstChunk on it, so Init must
		/// come before attaching.
		/// </summary>
		private IPolicyManager policyMgr_;
		/// <summary>
		/// Null in new-definition mode until CommitDefinitionChanges creates one or the PolicyDef
		/// setter assigns one.
		/// </summary>
		private PolicyDefinition keywordPolicyDef_;
		/// <summary>
		/// True until a dictionary is attached or a commit runs; it decides whether a commit
		/// creates a fresh offline definition and whether Delete also removes DefItems.
		/// </summary>
		private bool newDefintionMode_;
		/// <summary>
		/// Cached localized text for the duplicate-word message, filled by Localize.
		/// </summary>
		private string wordAlreadyExistsText_;
		private bool readOnlyMode_;
		private ResourceManager resMgr_;
		/// <summary>
		/// True while an import runs; the lock guards writes but IsImporting reads it directly.
		/// </summary>
		private bool importing_;
		private Tracer tracer_;

		/// <summary>
		/// Counts grid refreshes during one import so only the first 50 added rows force a repaint.
		/// </summary>
		private int refreshCount_;
		#endregion

		#region ***   Constructor   ***
		/// <summary>
		/// Starts in new-definition mode; Init must still be called, because policyMgr_, resMgr_
		/// and tracer_ stay null until then.
		/// </summary>
		public KeywordsEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Create new dictionary
            newDefintionMode_ = true;
		}

		#endregion

		#region ***   Public Methods   ***

		/// <summary>
		/// Order matters here: the weight column's editor and viewer must exist before rows are
		/// shown, and Localize needs resMgr_ to be stored first.
		/// </summary>
		public void Init(IPolicyManager pm, ResourceManager resMgr)
		{
			// Attach to the policy manager
			policyMgr_ = pm;
			// Resource manager
			resMgr_ = resMgr;

			// Add stays disabled until the text box holds text; the TextChanged handler enables
			// it.
			buttonAdd_.Enabled = false;
			btnImport_.Enabled = true;

            // Setting the grid style
            Caltavex.UI.Common.Utils.ControlUtils.SetGridStyle(grid_);

			// Get rid of useless splitter
			grid_.FixedColumnSplitter.Visible = false;
			
			// Set alignment of the columns
			grid_.Columns[KEYWORD_COLUM_INDEX].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
			grid_.Columns[WEIGHT_COLUM_INDEX].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;

            // Set the up down spin button for weight column
			#region WinNumericTextBox setup

			WinNumericTextBox winNumericUpDown = new WinNumericTextBox(false);
			winNumericUpDown.BorderStyle = EnhancedBorderStyle.None;
			winNumericUpDown.UIStyle = Xceed.UI.UIStyle.Office2007;
			// Together with NumericDown_Click, which stops at 1, this keeps weights at 1 or more
			// through the spin controls.
			winNumericUpDown.MinValue = 1;

			// The up button is added to the panel first and the down button second, so the
			// handlers below find them as Controls[0] and Controls[1].
			WinButton winButtonUp = new WinButton(new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.SpinnerUp, Xceed.Editors.ButtonImageType.SpinnerUp));
	
			winButtonUp.Size = new Size(16, 9);
			winButtonUp.Dock = DockStyle.Top;

			WinButton winButtonDown = new WinButton(new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.SpinnerDown, Xceed.Editors.ButtonImageType.SpinnerDown));

			winButtonDown.Size = new Size(16, 9);
			winButtonDown.Dock = DockStyle.Bottom;

			WinPanel winPanelSpins = new WinPanel();

			winPanelSpins.Controls.Add(winButtonUp);
			winPanelSpins.Controls.Add(winButtonDown);
			
			winPanelSpins.Width = 16;
			winPanelSpins.Dock = DockStyle.Right;

			// The handlers below reach this panel as Controls[2] of the numeric box and cast it to
			// WinPanel, so changing the children added here breaks those casts.
			winNumericUpDown.Controls.Add(winPanelSpins);
			#endregion

            // Setting the up down spin button to be the editor of weight column

			NumericEditor numericUpDownEditor = new NumericEditor(winNumericUpDown);
			// Editor and viewer share the one WinNumericTextBox template.
			NumericViewer numericUpDownViewer = new NumericViewer(winNumericUpDown); 

			// Click handlers are attached on activation and removed on deactivation, so the spin
			// buttons act only while a cell is being edited and subscriptions do not pile up.
			numericUpDownEditor.ActivatingControl += new CellEditorEventHandler(this.NumericUpDownEditorManager_ActivatingControl);
			numericUpDownEditor.DeactivatingControl += new CellEditorEventHandler(this.NumericUpDownEditorManager_DeactivatingControl);
			numericUpDownEditor.QueryFittedHeight += new QueryEditorFittedHeightEventHandler(this.NumericUpDownEditorManager_QueryFittedHeight);
			numericUpDownEditor.QueryEditorBounds += new QueryEditorBoundsEventHandler(this.NumericUpDownEditorManager_QueryEditorBounds);

			numericUpDownViewer.QueryControlBounds += new QueryViewerControlBoundsEventHandler(this.NumericUpDownViewerManager_QueryControlBounds);

			grid_.Columns[WEIGHT_COLUM_INDEX].CellEditorManager = numericUpDownEditor;
			grid_.Columns[WEIGHT_COLUM_INDEX].CellViewerManager = numericUpDownViewer;

			// Localize the strings
			Localize(resMgr_);

			// Resize the grid when the form is resized
			ResizeGridColumns_(grid_, null);

			this.grid_.AllowCellNavigation = true;
			this.buttonEdit_.Enabled = false;
			this.buttonDelete_.Enabled = false;

			// Created last; the import path and CheckKeywordsFileSize_ log through it, so they
			// need Init to have finished.
			tracer_ = TracerFactory.GetTracer(typeof(KeywordsEditor));
		}

		/// <summary>
		///   Localize all of the controls in the editor
		/// </summary>
		public void Localize(ResourceManager resMgr)
		{
			// Buttons
			buttonAdd_.Text    = LocalizationUtils.GetString(resMgr, Strings.Add);
			// All five texts are looked up again on each call, so Localize can be re-run to change
			// language after Init.
			buttonEdit_.Text   = LocalizationUtils.GetString(resMgr, Strings.Edit);
			buttonDelete_.Text = LocalizationUtils.GetString(resMgr, Strings.Delete);
			btnImport_.Text    = LocalizationUtils.GetString(resMgr, Strings.Import);
			
			// Grid
			grid_.Columns[KEYWORD_COLUM_INDEX].Title = LocalizationUtils.GetString(resMgr, Strings.Keyword);
			grid_.Columns[WEIGHT_COLUM_INDEX].Title = LocalizationUtils.GetString(resMgr, Strings.Weight);

			// Message boxes string
            wordAlreadyExistsText_ = LocalizationUtils.GetString(resMgr, Strings.WordAlreadyExists);
		}

		/// <summary>
		///  Attach to already exsiting dictionary
		/// </summary>
		public void AttachDictionary(PolicyDefinition defintion)
		{
			// A null definition is ignored and the control stays in its current mode with its
			// current rows.
			if (null == defintion)
			{
				return;
			}
			keywordPolicyDef_ = defintion;
			newDefintionMode_ = false;
			// Retrieve the components of the dictionary 

			// Read the items from the definition
			bool isLastChunk;
			uint definitionVersion;
			// Asks for the first chunk with a size limit of UInt16.MaxValue (65,535) items.
			IList<DefItem> defItems = policyMgr_.GetAllDefItemsFirstChunk(keywordPolicyDef_, UInt16.MaxValue, null, out isLastChunk,out definitionVersion);
			DataRow newRow;
			foreach (DefItem defItem in defItems)
			{
				// Add a row
				newRow = grid_.DataRows.AddNew();
                newRow.BeginEdit();
				// The ValueChanging handler is attached after the value is set, so loading runs no
				// duplicate or character checks and shows no message boxes.
				newRow.Cells[KEYWORD_COLUM_INDEX].Value = defItem.Value; 
				newRow.Cells[KEYWORD_COLUM_INDEX].ValueChanging += this.KeywordsEditor_ValueChanging;
				
				// The keyword stays read-only until the Edit button unlocks it.
				newRow.Cells[KEYWORD_COLUM_INDEX].ReadOnly = true;
				// Convert.ToInt32 throws FormatException if PublicInfo is not numeric text.
				newRow.Cells[WEIGHT_COLUM_INDEX].Value = Convert.ToInt32(defItem.PublicInfo); // NOTE: Weight is stored in PublicInfo Field 
			    
                newRow.Cells[WEIGHT_COLUM_INDEX].ValueChanging += KeywordEditor_WeightChanging;
				// The Tag links the row to its DefItem: commit then updates the item instead of
				// creating one, and Delete removes it from the definition.
				newRow.Tag = defItem;
				newRow.EndEdit();
			}
            if (GridChanged != null)
            {
                GridChanged(null, null);
            }
		}
       
		/// <summary>
		/// Reads keywordPolicyDef_.Name, so a definition must already be attached or assigned
		/// through PolicyDef before this overload is used.
		/// </summary>
		public void CommitDefinitionChanges()
		{
			CommitDefinitionChanges(keywordPolicyDef_.Name);
		}

		/// <summary>
		/// Writes every grid row into the definition, creating it first in new-definition mode.
		/// </summary>
		public void CommitDefinitionChanges(string ruleName)
		{
			if (this.newDefintionMode_)
			{
				// Create a definition
				keywordPolicyDef_ = PolicyDefinition.CreateOfflineDefinition(false);

		        // The web DLP rule and keywords/patters dictionaries share the same name
		        // in order to be logicaly linked	
                keywordPolicyDef_.Name = ruleName + "_keyword_dictionary";

			}

		    foreach (DataRow row in grid_.DataRows)
			{
				// A null Tag means the row came from Add or an import and has no DefItem yet.
				if (null == row.Tag)
				{
					// Keyword added due to user action - need to create it and add to defintion
					DefItem item =  keywordPolicyDef_.GenerateDefItem((string)row.Cells[KEYWORD_COLUM_INDEX].Value, row.Cells[WEIGHT_COLUM_INDEX].Value.ToString(), string.Empty); // NOTE: Weight is stored in PublicInfo Field
					// Storing the new item means a second commit updates it instead of generating
					// a duplicate.
					row.Tag = item;
				}
				else
				{
					// Keyword already in definition - Check if need to update
					DefItem item = (DefItem)row.Tag;
				    // Only fields whose text differs are written back to the item.
				    if (item.Value != row.Cells[KEYWORD_COLUM_INDEX].Value.ToString())
					{
						item.Value = row.Cells[KEYWORD_COLUM_INDEX].Value.ToString();
					}
				    if (item.PublicInfo != row.Cells[WEIGHT_COLUM_INDEX].Value.ToString()) // NOTE: Weight is stored in PublicInfo Field 
					{
						item.PublicInfo = row.Cells[WEIGHT_COLUM_INDEX].Value.ToString();
					}
				}
			}
			// Later commits take the update path for every row, because each row now carries a
			// DefItem.
			newDefintionMode_ = false;
		}

		#endregion

		#region ***   Public Properties   ***
		public bool IsImporting 
		{
			get
			{
                return importing_;
			}
		}

		/// <summary>
		/// The setter only swaps the reference; it neither reloads the grid nor changes
		/// newDefintionMode_.
		/// </summary>
		public PolicyDefinition PolicyDef 
		{
			get 
			{
				return keywordPolicyDef_;
			}
			set 
			{
				keywordPolicyDef_ = value;
			}
		}

		public bool ReadOnlyMode 
		{
			get 
			{
				return readOnlyMode_; 
			}
			set 
			{
				// ToggleReadOnly_ runs only on a real change, so setting the same value again
				// leaves the buttons alone.
				if (value != readOnlyMode_)
				{
					readOnlyMode_ = value;
					ToggleReadOnly_();
				}
			}
		}

		public int WordCount
		{
			get { return this.grid_.DataRows.Count; }
		}

		/// <summary>
		/// Sums the weight cells, e.g. rows weighted 1, 2 and 5 give 8; each cell must hold a boxed
		/// int or the cast throws.
		/// </summary>
		public int TotalWeight
		{
			get
			{
				int result = 0;
				foreach (DataRow row in grid_.DataRows)
				{
					result += (int) row.Cells[WEIGHT_COLUM_INDEX].Value;
				}
				return result;
			}
		}

		#endregion

		#region ***   Public Events   ***
		public event EventHandler GridChanged;

		public event EventHandler Import_Started;

		public event EventHandler Import_Finished; 

		#endregion 

		#region *** Overridden PreferredSize and MinimumSize to work w/in LayoutManager ***
		/// <summary>
		/// Both sizes report the control's current Size, so the layout manager keeps it at whatever
		/// size it already has.
		/// </summary>
		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public new Size MinimumSize
		{
			get { return this.Size; }
		}

		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public new Size PreferredSize
		{
			get { return this.Size; }
		}

		#endregion

        /// <summary>
        /// When raised off the UI thread, BeginInvoke queues a call to itself on the UI thread and
        /// returns at once; rows are added in the order calls are queued.
        /// </summary>
        private void OnImportProgress(object sender, string newWordText, int newWordWeight)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ImportKeywordsRunner.ImportProgressHandler(OnImportProgress), new object[] { sender, newWordText, newWordWeight});
                return;
            }

            UpdateAfterProgressChange_(newWordText, newWordWeight);
            return;
        }

		#region ***   Private Methods   ***

		/// <summary>
		/// Keyword cells are always set read-only here (the Edit button unlocks them one at a
		/// time), while weight cells follow the mode.
		/// </summary>
		private void ToggleReadOnly_()
		{
			buttonDelete_.Enabled = !readOnlyMode_;
			buttonEdit_.Enabled = !readOnlyMode_;
			btnImport_.Enabled = !readOnlyMode_;
			texboxWord_.Enabled = !readOnlyMode_;

			// Add is re-enabled only when leaving read-only mode with text already typed.
			if (!readOnlyMode_ && texboxWord_.TextBoxArea.Text != string.Empty)
			{
				buttonAdd_.Enabled = true;
			}
			else
			{
				buttonAdd_.Enabled = false;
			}
			foreach(DataRow row in grid_.DataRows)
			{
				row.Cells[KEYWORD_COLUM_INDEX].ReadOnly = true;
				row.Cells[WEIGHT_COLUM_INDEX].ReadOnly = readOnlyMode_;
			}
		}

		/// <summary>
		/// Checks duplicates first, then characters; each failure shows its own message box and
		/// returns false, so callers need not report it.
		/// </summary>
		private bool validateWord_(string word)
		{
			// Check if the word already exists
			if (this.checkWordAlreadyExists_(word))
			{
				MessageBox.Show(wordAlreadyExistsText_);
				return false;
			}
            if (SpecialCharsRegex.IsMatch(word))
            {
                MessageBoxUtils.ShowError(LocalizationUtils.GetString(resMgr_, Strings.IllegalCharsCaption), LocalizationUtils.GetString(resMgr_, Strings.IllegalCharsTitle));
                return false;
            }
		    return true;
		}

		/// <summary>
		/// Exact, case-sensitive comparison, so "Key" and "key" count as different words; it scans
		/// every row on each call.
		/// </summary>
		private bool checkWordAlreadyExists_(string word)
		{
			foreach (DataRow row in grid_.DataRows)
			{
                if (row.Cells[KEYWORD_COLUM_INDEX].Value.ToString() == word)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the flag under the lock, then the read-only mode, then raises Import_Started or
		/// Import_Finished after the UI has been locked or unlocked.
		/// </summary>
		private void ToggleImportState_(bool on)
		{
            lock(importLock_)
            {
                importing_ = on;
            }

			ReadOnlyMode = on;

			if(on)
			{
				if(Import_Started != null)
				{
					Import_Started(this, EventArgs.Empty);
				}
			}
			else
			{
				if(Import_Finished != null)
				{
					Import_Finished(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Add runs validation, appends a row and then clears the text box; Enter in the text box
		/// takes the same path.
		/// </summary>
		private void buttonAdd_Click_(object sender, EventArgs e)
		{
			// Check if the word contains any invalid characters and already exists in list
			if(!validateWord_(texboxWord_.TextBoxArea.Text))
			{
				texboxWord_.Focus();
				return;
			}

			// Resize needed only if the grid will become shorter
			int oldWidth = grid_.DisplayRectangle.Width;
			
			// Add a row
			DataRow newRow = grid_.DataRows.AddNew();
            newRow.BeginEdit();
			newRow.Cells[KEYWORD_COLUM_INDEX].Value = texboxWord_.TextBoxArea.Text; 
			newRow.Cells[KEYWORD_COLUM_INDEX].ValueChanging += this.KeywordsEditor_ValueChanging;
			newRow.Cells[KEYWORD_COLUM_INDEX].ReadOnly = true;

			// New words start at weight 1, the minimum the spin editor allows.
			newRow.Cells[WEIGHT_COLUM_INDEX].Value = 1;
			newRow.Cells[WEIGHT_COLUM_INDEX].ValueChanging += this.KeywordEditor_WeightChanging;

	   		newRow.EndEdit();

			// Clear the text 
			texboxWord_.TextBoxArea.Text = string.Empty;
			if (oldWidth != grid_.DisplayRectangle.Width)
			{
				ResizeGridColumns_(grid_, null);				
			}
            if (GridChanged != null)
            {
                GridChanged(null, null);
            }
		}

		private void btnImport_Click_(object sender, EventArgs e)
		{
            // The check and the set share one lock, so a second click while an import is running
            // only shows an information box.
            lock (importLock_)
            {
                if(importing_)
                {
                    MessageBoxUtils.ShowInformation(this, LocalizationUtils.GetString(resMgr_, Strings.ImportInProgressText), LocalizationUtils.GetString(resMgr_, Strings.ImportInProgressCaption));
                    return;
                }
                importing_ = true;
            }

            // Sets the flag again, switches to read-only and raises Import_Started before the file
            // dialog opens.
            ToggleImportState_(true);
		    refreshCount_ = 0;

			// Get the words from file
            string path = null;
		    // Each early exit must reset the import state, or the control would stay read-only
		    // with importing_ still true.
		    if(!GetKeywordsFilePath_(out path))
		    {
                ToggleImportState_(false);
                return;
		    }
            // Check file size
            if(!CheckKeywordsFileSize_(path))
            {
                ToggleImportState_(false);
                return;
            }
			
			try
			{
				tracer_.Info("Importing Keywords from file {0}", path);

				// The runner gets the current words as dictionary keys; Dictionary.Add throws
				// ArgumentException on a duplicate key, which would end up in the catch below.
				Dictionary<string, bool> existingWords = new Dictionary<string,bool>();
				foreach(DataRow row in grid_.DataRows)
				{
					existingWords.Add(row.Cells[KEYWORD_COLUM_INDEX].Value.ToString(), true);
				}

				ImportKeywordsRunner runner = new ImportKeywordsRunner(this, existingWords, path, tracer_);
                runner.OnImportFinished += OnImportFinished;
                runner.OnImportProgress += OnImportProgress;

                // The import state is not reset here; PostProcessImport_ does that when the finish
                // callback arrives.
                runner.RunJob(); // OnImportFinished event will be fired after job is complete
			}
			catch(Exception ex)
			{
                // Only failures while setting up or starting the runner reach this handler, which
                // logs, reports and unlocks the control.
                tracer_.Error(ex, "Failed to import file");
				MessageBoxUtils.ShowError(this.Parent, LocalizationUtils.GetString(resMgr_, Strings.ImportFailedText), LocalizationUtils.GetString(resMgr_, Strings.ImportFailedCaption));
                ToggleImportState_(false);
			}
		}

        /// <summary>
        /// Returns false with path null when the user cancels the dialog.
        /// </summary>
        private bool GetKeywordsFilePath_(out string path)
        {
            path = null;
            bool result = false;
            using (OpenFileDialog openFileDlg = new OpenFileDialog())
            {
                // Allow only csv files,  check that it is valid.
                openFileDlg.CheckFileExists = true;
                openFileDlg.CheckPathExists = true;
                openFileDlg.DefaultExt = "csv";
                // Builds a filter of the form "<localized description> (*.csv) | *.csv", so only
                // .csv files are offered.
                openFileDlg.Filter = LocalizationUtils.GetString(resMgr_, Strings.CSVFileDescription) + " (*.csv) | *.csv";
                openFileDlg.FilterIndex = 0;
                openFileDlg.Multiselect = false;
                openFileDlg.Title = LocalizationUtils.GetString(resMgr_, Strings.FileSelectionDescription);
                if (openFileDlg.ShowDialog(this.Parent) == DialogResult.OK)
                {
                    path = openFileDlg.FileName;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Files under 512,000 bytes pass straight through; a 600,000-byte file prompts, and only
        /// Yes continues. If the size cannot be read, the error is logged and false is returned.
        /// </summary>
        private bool CheckKeywordsFileSize_(string path)
        {
            long size;
            try
            {
                FileInfo info = new FileInfo(path);
                size = info.Length;
            }
            catch (Exception e)
            {
                tracer_.Error(e,"Exception in method KeywordsEditor::CheckKeywordsFileSize_");
                return false;
            }
            if (size < LARGE_IMPORT_FILE_SIZE_BYTES)
            {
                return true;
            }

            DialogResult result = MessageBoxUtils.ShowYesNoQuestion(this, LocalizationUtils.GetString(resMgr_, Strings.WarningLargeKeywordsFileText ), LocalizationUtils.GetString(resMgr_, Strings.WarningLargeKeywordsFileCaption));
            if (result == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

	    /// <summary>
	    /// Same marshalling as OnImportProgress; BeginInvoke queues this call behind any progress
	    /// calls already posted, so their rows come first.
	    /// </summary>
	    private void OnImportFinished(object sender, int newWordsCount, int rejectedWordsCount, int badLinesCount)
    	{
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ImportKeywordsRunner.ImportFinishedHandler(OnImportFinished), new object[] { sender, newWordsCount, rejectedWordsCount, badLinesCount });
                return;
            }

            PostProcessImport_(newWordsCount, rejectedWordsCount, badLinesCount);
       	}

        /// <summary>
        /// Imported rows skip validateWord_; the same change handlers are attached afterwards so
        /// later edits are validated.
        /// </summary>
        private void UpdateAfterProgressChange_(string newKewordText, int newKewordWeight)
        {
            // Add a row
            DataRow newRow = grid_.DataRows.AddNew();

            newRow.BeginEdit();

            newRow.Cells[KEYWORD_COLUM_INDEX].Value = newKewordText;
            newRow.Cells[KEYWORD_COLUM_INDEX].ReadOnly = true;

            newRow.Cells[WEIGHT_COLUM_INDEX].Value = newKewordWeight;

            newRow.Cells[KEYWORD_COLUM_INDEX].ValueChanging += this.KeywordsEditor_ValueChanging;
            newRow.Cells[WEIGHT_COLUM_INDEX].ValueChanging += this.KeywordEditor_WeightChanging;

            newRow.EndEdit();

            // A 10,000-word import repaints only for the first 50 rows; the rest appear with the
            // final refresh in PostProcessImport_.
            if (refreshCount_ < 50)
            {
                grid_.Refresh();
                ++refreshCount_;
            }
            return;
        }

        private void PostProcessImport_(int newWordsCount, int rejectedWordsCount, int badLinesCount)
        {

            string msgBoxTitle = LocalizationUtils.GetString(resMgr_, Strings.ImportCompletedCaption);
		    string msgBoxCaptionFormat = LocalizationUtils.GetString(resMgr_, Strings.ImportCompletedTextFormat);
            // The counts are passed to the localized format as arguments 0, 1 and 2 in the order
            // new, rejected, bad lines.
            string msgBoxCaption = String.Format(msgBoxCaptionFormat,newWordsCount,rejectedWordsCount,badLinesCount);

		    // Refresh, resize and GridChanged run only when the import added at least one word.
		    if(newWordsCount > 0)
		    {	
				grid_.Refresh();
                ResizeGridColumns_(grid_, EventArgs.Empty);

                if(GridChanged != null)
                {
                    GridChanged(null, null);
                }
		    }

		    MessageBoxUtils.ShowInformation(this.Parent, msgBoxCaption, msgBoxTitle);

		    // The import state is cleared only after the summary box is closed, so the control
		    // stays read-only until then.
		    ToggleImportState_(false);
            refreshCount_ = 0;
        }

		/// <summary>
		/// Unlocks only the current row's keyword cell and starts editing it;
		/// KeywordsEditor_ValueChanging locks it again.
		/// </summary>
		private void buttonEdit_Click_(object sender, EventArgs e)
		{
			if (grid_.CurrentRow == null)
			{
				return;
			}
			// Enable the edit
			DataRow row = (DataRow)grid_.CurrentRow;
			row.Cells[KEYWORD_COLUM_INDEX].ReadOnly = false;
			row.Cells[KEYWORD_COLUM_INDEX].EnterEdit();
		}

		private void buttonDelete_Click_(object sender, EventArgs e)
		{
			if (grid_.SelectedRows.Count > 0)
			{
				Cursor.Current = Cursors.WaitCursor;
				// Make a copy to new arry - beacuse the removed record is changing 
				// the selected rows collection
                System.Collections.IList selected = new System.Collections.ArrayList(grid_.SelectedRows);

				// Resize grid needed only if the grid will become shorter - need to save the current size
				int oldWidth = grid_.DisplayRectangle.Width;

				// In new-definition mode no row carries a DefItem, so removing the rows is enough.
				if (newDefintionMode_)
				{
					foreach (DataRow row in selected)
					{
						grid_.DataRows.Remove(row);
					}
				}
				else
				{
					// In attached mode, tagged rows are removed from the definition at once, not
					// at the next commit.
					foreach (DataRow row in selected)
					{
						// Remove definition if need to
						if (null != row.Tag)
						{
							((DefItem)row.Tag).RemoveFromDefinition();
						}
						grid_.DataRows.Remove(row);
					}
				}
				if(grid_.DataRows.Count > 0)
				{
					// Selects the first remaining row so Edit and Delete keep a target.
					grid_.DataRows[0].IsSelected = true;
				}
				Cursor.Current = Cursors.Default;
				if (oldWidth != grid_.DisplayRectangle.Width)
				{
					ResizeGridColumns_(grid_, null);				
				}
            }
            // Raised even when nothing was selected and nothing was removed.
            if (GridChanged != null)
            {
                GridChanged(null, null);
            }
		}
		/// <summary>
		/// Rejects only a null weight; any other value the editor produces is accepted.
		/// </summary>
		private void KeywordEditor_WeightChanging(object sender, Xceed.Grid.ValueChangingEventArgs e)
		{
			// Validation (no empty weight allowed)
			if (null == e.NewValue)
			{
				e.Cancel = true;
			}
		}
		/// <summary>
		/// Rejects a duplicate or illegal keyword, and also one that trims to nothing, by
		/// cancelling the change.
		/// </summary>
		private void KeywordsEditor_ValueChanging(object sender, Xceed.Grid.ValueChangingEventArgs e)
		{
			// Validation
			if (!validateWord_(e.NewValue.ToString()))
			{
				e.Cancel = true;
			}
			else
			{
				// Make sure the string won't have spaces at the begining and ending
				string str = e.NewValue.ToString();
				// The trimmed copy is only tested for emptiness, so "  " is rejected.
				str = str.Trim(new char[]{' ', '\t','\r','\n'});
				if (str.Length == 0)
				{
					e.Cancel = true;
				}
			}

            if (GridChanged != null)
            {
                GridChanged(this, EventArgs.Empty);
            }
			// The cell is locked again after every attempt, accepted or cancelled.
			grid_.CurrentCell.ReadOnly = true;
		}

		/// <summary>
		/// Edit and Delete follow whether there is a current row, but stay disabled in read-only
		/// mode.
		/// </summary>
		private void grid_CurrentRowChanged_(object sender, EventArgs e)
		{
			if (grid_.CurrentRow != null)
			{
				this.buttonEdit_.Enabled = !readOnlyMode_;
				this.buttonDelete_.Enabled = !readOnlyMode_;
				return;
			}
			this.buttonEdit_.Enabled = false;
			this.buttonDelete_.Enabled = false;
		}

		private void grid_CurrentCellChanged_(object sender, EventArgs e)
		{
			if(GridChanged != null)
			{
				GridChanged(this, EventArgs.Empty);
			}
		}
		#region ***   Numeric up down in grid   ***
        // Note: Used spin buttons insted of up down control because Xceed didn't work, they supported only up and down buttons to the right side of text box
        // and Qios numeric up down didn't have drop down buttons.
		// add functionality
		private void NumericUpDownEditorManager_ActivatingControl(object sender, CellEditorEventArgs e)
		{
			// Relies on the child order built in Init: panel at Controls[2], up button at [0] and
			// down button at [1].
			WinNumericTextBox winNumericUpDown = (WinNumericTextBox)e.Control;
			WinPanel winPanelSpins = (WinPanel)winNumericUpDown.Controls[2];
            winPanelSpins.Controls[0].Click += this.NumericUp_Click;
            winPanelSpins.Controls[1].Click += this.NumericDown_Click;
		}
        // Remove functionality
        private void NumericUpDownEditorManager_DeactivatingControl(object sender, CellEditorEventArgs e)
		{
			WinNumericTextBox winNumericUpDown = (WinNumericTextBox)e.Control;
			WinPanel winPanelSpins = (WinPanel)winNumericUpDown.Controls[2];
            winPanelSpins.Controls[0].Click -= this.NumericUp_Click;
            winPanelSpins.Controls[1].Click -= this.NumericDown_Click;
		}


		// Set the max height for the cell
		private void NumericUpDownEditorManager_QueryFittedHeight(object sender, QueryEditorFittedHeightEventArgs e)
		{
			// Matches the 20-pixel MinHeight of the row template in InitializeComponent.
			e.FittedHeight = 20;
		}

        // Handle the size of the spin buttons
		private void NumericUpDownViewerManager_QueryControlBounds(object sender, QueryViewerControlBoundsEventArgs e)
		{
			WinPanel winPanelSpins = (WinPanel)e.Control.Controls[2];
			WinButton winButtonUp = (WinButton)winPanelSpins.Controls[0];
			WinButton winButtonDown = (WinButton)winPanelSpins.Controls[1];

			Row parent = e.Cell.ParentRow;

			// For a row 20 pixels high with 1-pixel top and bottom borders, height is 18 and each
			// viewer button becomes 18 / 2 - 1 = 8.
			int height = parent.Height - e.Cell.Borders.Top - e.Cell.Borders.Bottom;

			height = height / 2 - 1;

			winButtonUp.Height = height;
			winButtonDown.Height = height;
		}

		// this is the same as the above handler
		private void NumericUpDownEditorManager_QueryEditorBounds(object sender, QueryEditorBoundsEventArgs e)
		{
			WinPanel winPanelSpins = (WinPanel)e.Control.Controls[2];
			WinButton winButtonUp = (WinButton)winPanelSpins.Controls[0];
			WinButton winButtonDown = (WinButton)winPanelSpins.Controls[1];

			Row parent = e.Cell.ParentRow;

			int height = parent.Height - e.Cell.Borders.Top - e.Cell.Borders.Bottom;

			// Same sizing without the subtraction, so the 18-pixel example gives 9 per button
			// while editing.
			height /= 2;

			winButtonUp.Height = height;
			winButtonDown.Height = height;
		}

		// when user pressed spinner down
		private void NumericDown_Click(object sender, EventArgs e)
		{
			// Walks up from the clicked button to the panel, then to the numeric box that owns it.
			WinButton winButtonDown = (WinButton)sender;
			WinPanel winPanelSpins = (WinPanel)winButtonDown.Parent;
			WinNumericTextBox winNumericUpDown = (WinNumericTextBox)winPanelSpins.Parent;

			int value = (int)winNumericUpDown.Value;

			// Stops at 1, the editor's MinValue, so weights never drop below 1 through the
			// spinner.
			if (value > 1)
			{
				winNumericUpDown.Value = value - 1;	
			}
		}
		// same as above for up
		private void NumericUp_Click(object sender, EventArgs e)
		{
			WinButton winButtonUp = (WinButton)sender;
			WinPanel winPanelSpins = (WinPanel)winButtonUp.Parent;
			WinNumericTextBox winNumericUpDown = (WinNumericTextBox)winPanelSpins.Parent;

			// Increment the value in the numeric control.
			int value = (int)winNumericUpDown.Value;
			
			// No upper bound is applied on the way up.
			winNumericUpDown.Value = value + 1;
		}
		#endregion
        

		/// <summary>
		/// Splits the width 80/20; the weight column takes the remainder, so integer truncation
		/// never leaves a gap. For a width of 556, the columns get 444 and 112.
		/// </summary>
		private void ResizeGridColumns_(object sender, EventArgs e)
		{
			GridControl gridToResize = (GridControl)sender;

			int totalWidth = gridToResize.DisplayRectangle.Width;

			// Checks grid_ but resizes the sender; every shown caller passes grid_.
			if(grid_.Columns.Count > 0)
			{
				gridToResize.Columns[KEYWORD_COLUM_INDEX].Width = totalWidth * 4 / 5;
				gridToResize.Columns[WEIGHT_COLUM_INDEX].Width =  totalWidth - gridToResize.Columns[KEYWORD_COLUM_INDEX].Width;
			}
		}

		private void texboxWord_TextBoxArea_TextChanged_(object sender, EventArgs e)
		{
			// Add is enabled only when there is text and the control is not read-only.
			if (texboxWord_.TextBoxArea.Text != string.Empty)
			{
				buttonAdd_.Enabled = !readOnlyMode_;
			}
			else
			{
				buttonAdd_.Enabled = false;
			}

		}

		private void texboxWord_TextBoxArea_KeyPress_(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter acts like clicking Add, but only while Add is enabled.
			if(e.KeyChar == (char)Keys.Enter && buttonAdd_.Enabled)
			{
				buttonAdd_Click_(this, EventArgs.Empty);
			}
		}

		#endregion

		#region ***   Component Designer generated code   ***

		/// <summary>
		/// Disposes the designer's component container, which owns the three GridBagLayout
		/// managers, before base disposal.
		/// </summary>
		override protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region ***   Designer generated code   ***
		/// <summary>
		/// Each member names a localized string that is looked up through
		/// LocalizationUtils.GetString with the resource manager.
		/// </summary>
		private enum Strings
		{
			Add,
			Delete,
			Import,
			Edit,
			Keyword,
			Weight,
			WordAlreadyExists,
			CSVFileDescription,
			FileSelectionDescription,
			ImportCompletedCaption,
			ImportCompletedTextFormat,
			ImportFailedCaption,
			ImportFailedText,
			IllegalCharsTitle,
			IllegalCharsCaption,
			ImportInProgressText,
			ImportInProgressCaption,
            WarningLargeKeywordsFileText,
            WarningLargeKeywordsFileCaption
        }
		/// <summary>
		/// Required by Windows.Forms Class Builder.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required for Windows.Forms ClassDesigner support
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Control;
        private LayoutPanel layoutTop_;
        private LayoutPanel layoutGrid_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Grid;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Top;
		private Xceed.Grid.GridControl grid_;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private LayoutPanel panelBottom_;
        private Xceed.Editors.WinTextBox texboxWord_;
        private LayoutLabel labelDummy;
        private LayoutXPButton buttonDelete_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Bottom;
        private LayoutXPButton buttonEdit_;
        private LayoutXPButton buttonAdd_;
        private LayoutLabel labelDummyBottom_;

		private Xceed.Grid.Column columnKeyword;
		private Xceed.Grid.Column weightColumn;
		private Xceed.Grid.DataCell celldataRowTemplate1column1;
		private Xceed.Grid.DataCell columnWeight;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column1;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column2;
        private LayoutXPButton btnImport_;

		#endregion ***   Designer generated code   ***

	
		/// <summary>
		/// Stacks the top input row, the grid and the bottom button row in rows 0, 1 and 2 of
		/// GB_Control. The grid sorts ascending on the keyword column, so rows appear
		/// alphabetically whatever order they were added in.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.GB_Control = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.layoutGrid_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.grid_ = new Xceed.Grid.GridControl();
            this.columnKeyword = new Xceed.Grid.Column();
            this.weightColumn = new Xceed.Grid.Column();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
            this.columnWeight = new Xceed.Grid.DataCell();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
            this.cellcolumnManagerRow1column2 = new Xceed.Grid.ColumnManagerCell();
            this.layoutTop_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.buttonAdd_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.labelDummy = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.texboxWord_ = new Xceed.Editors.WinTextBox();
            this.panelBottom_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.labelDummyBottom_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.buttonDelete_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.buttonEdit_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.GB_Grid = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_Top = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_Bottom = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.btnImport_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Control)).BeginInit();
            this.layoutGrid_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.layoutTop_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.texboxWord_)).BeginInit();
            this.panelBottom_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Bottom)).BeginInit();
            this.SuspendLayout();
            // 
            // GB_Control
            // 
            this.GB_Control.ContainerControl = this;
            this.GB_Control.SetConstraints(this.layoutGrid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutGrid_.Controls.Add(this.grid_);
            this.layoutGrid_.Location = new System.Drawing.Point(0, 43);
            this.GB_Control.SetMinimumSize(this.layoutGrid_, new System.Drawing.Size(556, 254));
            this.layoutGrid_.Name = "_layoutGrid";
            this.layoutGrid_.PreferredSize = new System.Drawing.Size(556, 254);
            this.GB_Control.SetPreferredSize(this.layoutGrid_, new System.Drawing.Size(556, 254));
            this.layoutGrid_.Size = new System.Drawing.Size(556, 254);
            this.layoutGrid_.TabIndex = 0;
            // 
            // grid_
            // 
            this.grid_.AllowCellNavigation = true;
            this.grid_.CellEditorDisplayConditions = Xceed.Grid.CellEditorDisplayConditions.SelectedCell;
            this.grid_.Columns.Add(this.columnKeyword);
            this.grid_.Columns.Add(this.weightColumn);
            this.GB_Grid.SetConstraints(this.grid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.grid_.DataRowTemplate = this.dataRowTemplate1;
            this.grid_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.grid_.Location = new System.Drawing.Point(0, 0);
            this.GB_Grid.SetMinimumSize(this.grid_, new System.Drawing.Size(497, 231));
            this.grid_.Name = "_grid";
            this.GB_Grid.SetPreferredSize(this.grid_, new System.Drawing.Size(497, 231));
            this.grid_.RowSelectorPane.Visible = false;
            this.grid_.ScrollBars = Xceed.Grid.GridScrollBars.Vertical;
            this.grid_.Size = new System.Drawing.Size(556, 254);
            this.grid_.SortedColumns.AddRange(new Xceed.Grid.Column[] {
            this.columnKeyword});
            this.grid_.TabIndex = 0;
            this.grid_.Resize += new System.EventHandler(this.ResizeGridColumns_);
            this.grid_.CurrentCellChanged += new System.EventHandler(this.grid_CurrentCellChanged_);
            this.grid_.CurrentRowChanged += new System.EventHandler(this.grid_CurrentRowChanged_);
            // 
            // columnKeyword
            // 
            this.columnKeyword.SortDirection = Xceed.Grid.SortDirection.Ascending;
            this.columnKeyword.VisibleIndex = 0;
            this.columnKeyword.Width = 389;
            this.columnKeyword.Initialize("keyword", typeof(string));
            // 
            // weightColumn
            // 
            this.weightColumn.SortDirection = Xceed.Grid.SortDirection.None;
            this.weightColumn.VisibleIndex = 1;
            this.weightColumn.Width = 429;
            this.weightColumn.Initialize("Weight", typeof(int));
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
            this.dataRowTemplate1.Cells.Add(this.columnWeight);
            this.dataRowTemplate1.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            this.dataRowTemplate1.MinHeight = 20;
            this.celldataRowTemplate1column1.Initialize("keyword");
            this.columnWeight.AccessibleName = "";
            this.columnWeight.Initialize("Weight");
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.AllowColumnReorder = false;
            this.columnManagerRow1.AllowColumnResize = false;
            this.columnManagerRow1.AllowSort = true;
            this.columnManagerRow1.BackColor = System.Drawing.SystemColors.Window;
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column2);
            this.columnManagerRow1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.columnManagerRow1.RowSelector.Visible = false;
            this.columnManagerRow1.Visible = true;
            this.cellcolumnManagerRow1column1.Initialize("keyword");
            this.cellcolumnManagerRow1column2.Initialize("Weight");
            // 
            // layoutTop_
            // 
            this.GB_Control.SetConstraints(this.layoutTop_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutTop_.Controls.Add(this.buttonAdd_);
            this.layoutTop_.Controls.Add(this.labelDummy);
            this.layoutTop_.Controls.Add(this.texboxWord_);
            this.layoutTop_.Location = new System.Drawing.Point(0, 0);
            this.GB_Control.SetMinimumSize(this.layoutTop_, new System.Drawing.Size(556, 43));
            this.layoutTop_.Name = "_layoutTop";
            this.layoutTop_.PreferredSize = new System.Drawing.Size(556, 43);
            this.GB_Control.SetPreferredSize(this.layoutTop_, new System.Drawing.Size(556, 43));
            this.layoutTop_.Size = new System.Drawing.Size(556, 43);
            this.layoutTop_.TabIndex = 1;
            // 
            // buttonAdd_
            // 
            this.buttonAdd_.AutoSize = true;
            this.GB_Top.SetConstraints(this.buttonAdd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonAdd_.HGap = 15;
            this.buttonAdd_.Location = new System.Drawing.Point(501, 10);
            this.buttonAdd_.Name = "_buttonAdd";
            this.buttonAdd_.Size = new System.Drawing.Size(55, 23);
            this.buttonAdd_.TabIndex = 3;
            this.buttonAdd_.Text = "Add";
            this.buttonAdd_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.buttonAdd_.Click += new System.EventHandler(this.buttonAdd_Click_);
            // 
            // labelDummy
            // 
            this.labelDummy.AutoSize = true;
            this.GB_Top.SetConstraints(this.labelDummy, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelDummy.Location = new System.Drawing.Point(0, 0);
            this.labelDummy.Name = "labelDummy";
            this.labelDummy.Size = new System.Drawing.Size(0, 13);
            this.labelDummy.TabIndex = 2;
            // 
            // texboxWord_
            // 
            this.GB_Top.SetConstraints(this.texboxWord_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.texboxWord_.DropDownButton = null;
            this.texboxWord_.Location = new System.Drawing.Point(0, 10);
            this.GB_Top.SetMinimumSize(this.texboxWord_, new System.Drawing.Size(466, 23));
            this.texboxWord_.Name = "_texboxWord";
            this.GB_Top.SetPreferredSize(this.texboxWord_, new System.Drawing.Size(466, 23));
            this.texboxWord_.Size = new System.Drawing.Size(501, 23);
            this.texboxWord_.TabIndex = 0;
            // 
            // texboxWord_.TextBoxArea
            // 
            this.texboxWord_.TextBoxArea.Name = "";
            this.texboxWord_.TextBoxArea.TabIndex = 0;
            this.texboxWord_.TextBoxArea.TextChanged += new System.EventHandler(this.texboxWord_TextBoxArea_TextChanged_);
            this.texboxWord_.TextBoxArea.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.texboxWord_TextBoxArea_KeyPress_);
            // 
            // panelBottom_
            // 
            this.GB_Control.SetConstraints(this.panelBottom_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelBottom_.Controls.Add(this.btnImport_);
            this.panelBottom_.Controls.Add(this.labelDummyBottom_);
            this.panelBottom_.Controls.Add(this.buttonDelete_);
            this.panelBottom_.Controls.Add(this.buttonEdit_);
            this.panelBottom_.Location = new System.Drawing.Point(0, 297);
            this.GB_Control.SetMinimumSize(this.panelBottom_, new System.Drawing.Size(556, 29));
            this.panelBottom_.Name = "_panelBottom";
            this.panelBottom_.PreferredSize = new System.Drawing.Size(556, 29);
            this.GB_Control.SetPreferredSize(this.panelBottom_, new System.Drawing.Size(556, 29));
            this.panelBottom_.Size = new System.Drawing.Size(556, 29);
            this.panelBottom_.TabIndex = 2;
            // 
            // labelDummyBottom_
            // 
            this.labelDummyBottom_.AutoSize = true;
            this.GB_Bottom.SetConstraints(this.labelDummyBottom_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelDummyBottom_.Location = new System.Drawing.Point(124, 8);
            this.GB_Bottom.SetMinimumSize(this.labelDummyBottom_, new System.Drawing.Size(0, 13));
            this.labelDummyBottom_.Name = "_labelDummyBottom";
            this.GB_Bottom.SetPreferredSize(this.labelDummyBottom_, new System.Drawing.Size(0, 13));
            this.labelDummyBottom_.Size = new System.Drawing.Size(0, 13);
            this.labelDummyBottom_.TabIndex = 16;
            // 
            // buttonDelete_
            // 
            this.buttonDelete_.AutoSize = true;
            this.GB_Bottom.SetConstraints(this.buttonDelete_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonDelete_.HGap = 15;
            this.buttonDelete_.Location = new System.Drawing.Point(55, 3);
            this.buttonDelete_.Name = "_buttonDelete";
            this.buttonDelete_.Size = new System.Drawing.Size(69, 23);
            this.buttonDelete_.TabIndex = 15;
            this.buttonDelete_.Text = "Delete";
            this.buttonDelete_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.buttonDelete_.Click += new System.EventHandler(this.buttonDelete_Click_);
            // 
            // buttonEdit_
            // 
            this.buttonEdit_.AutoSize = true;
            this.GB_Bottom.SetConstraints(this.buttonEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonEdit_.HGap = 15;
            this.buttonEdit_.Location = new System.Drawing.Point(0, 3);
            this.buttonEdit_.Name = "_buttonEdit";
            this.buttonEdit_.Size = new System.Drawing.Size(55, 23);
            this.buttonEdit_.TabIndex = 14;
            this.buttonEdit_.Text = "Edit";
            this.buttonEdit_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.buttonEdit_.Click += new System.EventHandler(this.buttonEdit_Click_);
            // 
            // GB_Grid
            // 
            this.GB_Grid.ContainerControl = this.layoutGrid_;
            // 
            // GB_Top
            // 
            this.GB_Top.ContainerControl = this.layoutTop_;
            // 
            // GB_Bottom
            // 
            this.GB_Bottom.ContainerControl = this.panelBottom_;
            // 
            // btnImport_
            // 
            this.btnImport_.AutoSize = true;
            this.GB_Bottom.SetConstraints(this.btnImport_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnImport_.HGap = 15;
            this.btnImport_.Location = new System.Drawing.Point(488, 3);
            this.btnImport_.Name = "_btnImport";
            this.btnImport_.Size = new System.Drawing.Size(68, 23);
            this.btnImport_.TabIndex = 17;
            this.btnImport_.Text = "Import";
            this.btnImport_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.btnImport_.Click += new System.EventHandler(this.btnImport_Click_);
            // 
            // KeywordsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBottom_);
            this.Controls.Add(this.layoutTop_);
            this.Controls.Add(this.layoutGrid_);
            this.Name = "KeywordsEditor";
            this.Size = new System.Drawing.Size(556, 326);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Control)).EndInit();
            this.layoutGrid_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.layoutTop_.ResumeLayout(false);
            this.layoutTop_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.texboxWord_)).EndInit();
            this.panelBottom_.ResumeLayout(false);
            this.panelBottom_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Bottom)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		
	}
}
