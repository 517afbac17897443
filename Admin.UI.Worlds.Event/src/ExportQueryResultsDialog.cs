/*
 * Collects a destination XML file path and a page count from the user, checks the path and runs
 * the export through ProgressBarExportQuery. The constructor builds the controls, selects the
 * some-pages option, loads the string resources and reads the query name from the client's filter
 * before setting the localized text, in that order. Browse fills the path box, the radio buttons
 * and the up-down box keep _numPagesToExport current, and OK reads both when it starts the export.
 * The dialog closes with the export's DialogResult.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Caltavex.Common.Events;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Xceed.UI;
using IOPath = System.IO.Path;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	/// <summary>
	/// Query's export results dialog.
	/// </summary>
	public class ExportQueryResultsDialog : Form
	{
		/// <summary>
		/// Used only for the date part of the file name suggested by the browse dialog: two-digit
		/// day, abbreviated month name and two-digit year.
		/// </summary>
		private const string DateFormat = "dd-MMM-yy";

		private BorderLayout borderLayout1;
		/// <summary>
		/// Its TextBoxArea.Text is the only place _OK_Click reads the export path from, whether the
		/// user typed it or picked it through Browse.
		/// </summary>
		private WinTextBox _textBoxPath;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
		private GridBagLayout gridBagLayout1;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelDestination;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonBrowse;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel2;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonCancel;
		private GridBagLayout gridBagLayout3;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonOK;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel3;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _buttonHelp;
		/// <summary>
		/// The designer limits this box to 1..1000 and starts it at 1. Its value reaches
		/// _numPagesToExport only while the some-pages button is checked.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox _dropDownNumPages;
		/// <summary>
		/// This button and _rb_AllPages share one CheckedChanged handler, which tells them apart by
		/// sender.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _rb_SomePages;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _rb_AllPages;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelPages;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelNumRecords;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelAllPages;

		/// <summary>Resource manager used for localized resources</summary>
		private System.Resources.ResourceManager _resourceManager;

		/// <summary>The header of the folder browsing dialog.</summary>
		private string _folderHeader;
		/// <summary>The files extension</summary>
		private string _fileExtension;
		/// <summary>Name of the query.</summary>
		private string _queryName;
		/// <summary>Reference to the calling class's queryClient.</summary>
		private IEventReaderClient _eventReaderClient;
		/// <summary>Number of Pages to export, if 0 then export all retrieved records.</summary>
		private int _numPagesToExport;
		/// <summary>Trace manager used for trace logging.</summary>
		private Tracer _tracer;

		/// <summary>
		/// Overwritten constructor.
		/// Sets the folder Path.
		/// </summary>
		/// <param name="eventReaderClient">The QueryClient.</param>
		/// <param name="tracer">The <see cref="Tracer"/> instance.</param>
		public ExportQueryResultsDialog(IEventReaderClient eventReaderClient, Tracer tracer)
		{
			// The tracer is checked first, so no control is built when it is missing.
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}
			
			// Must run before any control is touched. It also wires the event handlers, so
			// checking the some-pages button below raises CheckedChanged and sets the page count
			// to the box's initial value of 1.
			InitializeComponent();

			// Kept only to be passed to the progress dialog that runs the export.
			_tracer = tracer;

			// Set initial choice;
			_rb_SomePages.Checked = true;

			// Must be set before the localized text and button widths, which both read from it.
			_resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			// Kept for the browse dialog's suggested name and handed to the export in _OK_Click.
			_eventReaderClient = eventReaderClient;
			// Must be set before the localized text, because the window title is formatted with
			// it.
			_queryName = _eventReaderClient.Filter.Name;

			Icon = ControlUtils.CompanyIcon;

			_SetLocalizedText();

			ControlUtils.ReduceFlickering(this);

			_fileExtension = BrandingUtils.GetText("PRODUCT_NAME") + " Logs - " + _queryName + ".XML";

			_buttonHelp.HelpTopic = Caltavex.Protector.Admin.UI.Worlds.Events.HelpTopics.EventsWorld.ExportQueryResults;
		}

		/// <summary>
		/// Opens a browse dialog to choose a directory.
		/// The chosen directory is displayed in the textBox.
		/// </summary>
		private void _BrowseClick(object sender, EventArgs e)
		{
			// A save-file dialog returns a full file path, which is what the OK checks expect, and
			// not just a folder.
			SaveFileDialog folderBrowserDialog = new SaveFileDialog();

            string xmlFiles = LocalizationUtils.GetString(_resourceManager, "XMLFiles");
			folderBrowserDialog.Filter = xmlFiles + " (*.xml)|*.xml";

			folderBrowserDialog.FilterIndex = 0;
			// Overwrite confirmation is handled when OK is pressed, so the user is not asked
			// twice.
			folderBrowserDialog.OverwritePrompt = false;
			folderBrowserDialog.ValidateNames = true;
			// The dialog itself refuses a file name whose folder does not exist, so a browsed path
			// normally passes the directory check in _OK_Click.
			folderBrowserDialog.CheckPathExists = true;
			// Puts the process's current directory back after the dialog closes, so browsing does
			// not change how relative paths resolve elsewhere.
			folderBrowserDialog.RestoreDirectory = true;

			folderBrowserDialog.Title = _folderHeader;

			// The suggested name is the query name, an underscore and today's date in dd-MMM-yy.
			// The month abbreviation follows the current culture.
			folderBrowserDialog.FileName = string.Format("{0}_{1}", _eventReaderClient.Filter.Name, DateTime.Now.ToString(DateFormat));
			// If the user cancels, the box keeps whatever path it held before.
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				_textBoxPath.TextBoxArea.Text = folderBrowserDialog.FileName;
			}

			// Do not close the dialog after the user pressed the browse button.
			DialogResult = DialogResult.None;
		}

		/// <summary>
		/// Set the current Local text for control labels.
		/// </summary>
		private void _SetLocalizedText()
		{
			_buttonOK.Text = LocalizationUtils.GetString(_resourceManager, "OK");
			_buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, "Cancel");
			// Runs after both button texts are set, so the measured width matches what the buttons
			// show.
			_SetButtonsWidth();

			// The query name is passed as a format argument, so the window title names the query
			// being exported.
			Text = LocalizationUtils.GetString(_resourceManager, "ExportQueryResults", _queryName);
			
			_labelDestination.Text = LocalizationUtils.GetString(_resourceManager, "Destination");
			_buttonBrowse.Text = LocalizationUtils.GetString(_resourceManager, "Browse");
            _labelNumRecords.Text = LocalizationUtils.GetString(_resourceManager, "NumberOfPages");
            _labelPages.Text = LocalizationUtils.GetString(_resourceManager, "Pages");
			// The browse dialog title uses the same key as the window title, but without the query
			// name.
			_folderHeader = LocalizationUtils.GetString(_resourceManager, "ExportQueryResults");
			_labelAllPages.Text = LocalizationUtils.GetString(_resourceManager, "AllPages");
			
		}

		/// <summary>Set width of the button according to the longest content of the buttons</summary>
		private void _SetButtonsWidth()
		{
			// Reading Handle creates the window handle if needed. This method runs from the
			// constructor, so the handle exists before the form is shown.
			int buttonWidth = Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetStringsWidthToMax(
				this.Handle, new string[] { LocalizationUtils.GetString(_resourceManager, "Cancel"), LocalizationUtils.GetString(_resourceManager, "OK") }, this.Font);
			// Both buttons get the same width, taken from the longer of the two localized strings.
			// A long translation of Cancel widens OK as well.
			foreach (Caltavex.UI.Common.Controls.Layout.LayoutXPButton button in new Caltavex.UI.Common.Controls.Layout.LayoutXPButton[]
																				{
																					_buttonCancel, _buttonOK
																				})
			{
				// The designer sets AutoSize on these buttons, so it is turned off for the shared
				// width to take effect.
				button.AutoSize = false;
				button.Width = buttonWidth;
			}
		}
		
		/// <summary>
		/// Start Export of Query Results.
		/// </summary>
		private void _OK_Click(object sender, EventArgs e)
		{
			string msg;
			string title;

			// The OK button is designed with DialogResult Cancel. Each early exit therefore resets
			// it to None to keep the dialog open, and OK is set only after an export has run.
			if (_textBoxPath.TextBoxArea.Text.Equals(string.Empty))
			{
				// Shown when the path box is empty.
				msg = LocalizationUtils.GetString(_resourceManager, "FillQueryExportPath_Text");
				title = LocalizationUtils.GetString(_resourceManager, "FillQueryExportPath_Title");
				MessageBox.Show(msg, title);
				DialogResult = DialogResult.None;
				return;
			}
			// Relative paths and paths ending in a backslash name no file and are rejected. A bare
			// drive such as "C:" passes here, but its directory name is null, which
			// Directory.Exists reports as missing.
			if (!IOPath.IsPathRooted(_textBoxPath.TextBoxArea.Text) || _textBoxPath.TextBoxArea.Text.EndsWith("\\"))
			{
                msg = LocalizationUtils.GetString(_resourceManager, "FillQueryExportNotFullPath_Text");
                title = LocalizationUtils.GetString(_resourceManager, "FillQueryExportNotFullPath_Title");
                MessageBox.Show(msg, title);
				DialogResult = DialogResult.None;
				return;
			}
			// For example, "C:\exports\log.xml" gives "C:\exports", and the export goes ahead only
			// if that folder already exists. The dialog does not create folders.
			if (!System.IO.Directory.Exists(IOPath.GetDirectoryName(_textBoxPath.TextBoxArea.Text)))
			{
                msg = LocalizationUtils.GetString(_resourceManager, "FillQueryExportDirectoryDontExist_Text");
                title = LocalizationUtils.GetString(_resourceManager, "FillQueryExportDirectoryDontExistPath_Title");
                MessageBox.Show(msg, title);
				DialogResult = DialogResult.None;
				return;
			}
			// This is the only overwrite check, since the save dialog's own prompt is turned off.
			// Answering No keeps the dialog open for another path.
			if (System.IO.File.Exists(_textBoxPath.TextBoxArea.Text))
			{
                // The existing path is passed as a format argument, so the warning names the file
                // that would be replaced.
                msg = LocalizationUtils.GetString(_resourceManager, "ExportQueryResultsDialog_FileExists_Text", _textBoxPath.TextBoxArea.Text);
                // The title reuses the key from the empty-path message.
                title = LocalizationUtils.GetString(_resourceManager, "FillQueryExportPath_Title");
				if (MessageBoxUtils.ShowYesNoWarning(msg, title) == DialogResult.No)
				{
					DialogResult = DialogResult.None;
					return;
				}
			}

			// The dialog closes with the export's result (OK, or Abort on a failed export) only after
			// Execute returns.
			ProgressBarExportQuery progressBarDialog = new ProgressBarExportQuery(_eventReaderClient, _textBoxPath.TextBoxArea.Text, _numPagesToExport, _tracer);
			// Gives the progress dialog this form's background colour.
			progressBarDialog.BackColor = this.BackColor;
			progressBarDialog.Execute();

			DialogResult = progressBarDialog.DialogResult;
		}

		/// <summary>
		/// Cancel Export.
		/// </summary>
		private void _Cancel_Click(object sender, EventArgs e)
		{
			// The designer already gives this button DialogResult.Cancel. Setting it here as well
			// makes the result explicit, and no export is started.
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Set the num of pages to export to the choosen number.
		/// </summary> 
		private void _dropDownNumPages_OnValueChange(object sender, EventArgs e)
		{
			// The box is limited to 1..1000, so the long value always fits in an int.
			if (_rb_SomePages.Checked)
				_numPagesToExport = (int)_dropDownNumPages.Value;
		}

		/// <summary>
		/// RadioButton Check Changed Event, set the number of pages to export.
		/// </summary>
		private void _RadioButtons_CheckedCahnged(object sender, EventArgs e)
		{
			// Zero means all retrieved records; any other value is a page count taken from the
			// box.
			_numPagesToExport = (sender == _rb_AllPages ? 0 : (int)_dropDownNumPages.Value);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the border and grid-bag layouts created in InitializeComponent, so
			// disposing it releases them with the form.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Designer-generated code
        /// <summary>
        /// Container passed to the layout managers so they are disposed together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds two panels: a center panel on a grid-bag layout holding the destination row and
		/// the page-count rows, and a bottom panel holding Help, a spacer, OK and Cancel. It also
		/// attaches every click and value-change handler. OK is the AcceptButton, so Enter runs
		/// _OK_Click, and Cancel is the CancelButton, so Escape closes the dialog with Cancel.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportQueryResultsDialog));
            this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._labelAllPages = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._labelNumRecords = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._labelPages = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._dropDownNumPages = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this._rb_SomePages = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._rb_AllPages = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._buttonBrowse = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._labelDestination = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._textBoxPath = new Xceed.Editors.WinTextBox();
            this.layoutPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.layoutPanel3 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayout3 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
            this.layoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxPath)).BeginInit();
            this.layoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout3)).BeginInit();
            this.SuspendLayout();
            // 
            // borderLayout1
            // 
            this.borderLayout1.ContainerControl = this;
            this.borderLayout1.HGap = 0;
            this.borderLayout1.VGap = 0;
            // 
            // layoutPanel1
            // 
            this.layoutPanel1.Controls.Add(this._labelAllPages);
            this.layoutPanel1.Controls.Add(this._labelNumRecords);
            this.layoutPanel1.Controls.Add(this._labelPages);
            this.layoutPanel1.Controls.Add(this._dropDownNumPages);
            this.layoutPanel1.Controls.Add(this._rb_SomePages);
            this.layoutPanel1.Controls.Add(this._rb_AllPages);
            this.layoutPanel1.Controls.Add(this._buttonBrowse);
            this.layoutPanel1.Controls.Add(this._labelDestination);
            this.layoutPanel1.Controls.Add(this._textBoxPath);
            this.layoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel1.MinimumSize = new System.Drawing.Size(466, 143);
            this.layoutPanel1.Name = "layoutPanel1";
            this.borderLayout1.SetPosition(this.layoutPanel1, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(466, 143);
            this.layoutPanel1.Size = new System.Drawing.Size(466, 143);
            this.layoutPanel1.TabIndex = 2;
            // 
            // _labelAllPages
            // 
            this._labelAllPages.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._labelAllPages, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 0), 0, 0, false));
            this._labelAllPages.Location = new System.Drawing.Point(41, 113);
            this._labelAllPages.Name = "_labelAllPages";
            this._labelAllPages.Size = new System.Drawing.Size(52, 16);
            this._labelAllPages.TabIndex = 42;
            this._labelAllPages.Text = "All Pages";
            // 
            // _labelNumRecords
            // 
            this._labelNumRecords.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._labelNumRecords, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 15, 0, 5), 0, 0, false));
            this._labelNumRecords.Location = new System.Drawing.Point(5, 67);
            this._labelNumRecords.Name = "_labelNumRecords";
            this._labelNumRecords.Size = new System.Drawing.Size(101, 16);
            this._labelNumRecords.TabIndex = 41;
            this._labelNumRecords.Text = "Number of records:";
            // 
            // _labelPages
            // 
            this._labelPages.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._labelPages, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._labelPages.Location = new System.Drawing.Point(98, 90);
            this._labelPages.Name = "_labelPages";
            this._labelPages.Size = new System.Drawing.Size(36, 16);
            this._labelPages.TabIndex = 40;
            this._labelPages.Text = "Pages";
            // 
            // _dropDownNumPages
            // 
            this._dropDownNumPages.AutoSize = false;
            this.gridBagLayout1.SetConstraints(this._dropDownNumPages, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._dropDownNumPages.EnableUnlimited = false;
            this._dropDownNumPages.Location = new System.Drawing.Point(41, 88);
            this._dropDownNumPages.Max = ((long)(1000));
            this._dropDownNumPages.Min = ((long)(1));
            this._dropDownNumPages.Name = "_dropDownNumPages";
            this._dropDownNumPages.Size = new System.Drawing.Size(48, 20);
            this._dropDownNumPages.TabIndex = 39;
            this._dropDownNumPages.UnlimitedText = "unlimited";
            this._dropDownNumPages.Value = ((long)(1));
            this._dropDownNumPages.OnValueChange += new System.EventHandler(this._dropDownNumPages_OnValueChange);
            // 
            // _rb_SomePages
            // 
            this._rb_SomePages.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._rb_SomePages, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this._rb_SomePages.Location = new System.Drawing.Point(20, 90);
            this._rb_SomePages.Name = "_rb_SomePages";
            this._rb_SomePages.Size = new System.Drawing.Size(16, 16);
            this._rb_SomePages.TabIndex = 38;
            this._rb_SomePages.CheckedChanged += new System.EventHandler(this._RadioButtons_CheckedCahnged);
            // 
            // _rb_AllPages
            // 
            this._rb_AllPages.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._rb_AllPages, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 0, 0), 0, 0, false));
            this._rb_AllPages.Location = new System.Drawing.Point(20, 113);
            this._rb_AllPages.Name = "_rb_AllPages";
            this._rb_AllPages.Size = new System.Drawing.Size(16, 16);
            this._rb_AllPages.TabIndex = 37;
            this._rb_AllPages.CheckedChanged += new System.EventHandler(this._RadioButtons_CheckedCahnged);
            // 
            // _buttonBrowse
            // 
            this._buttonBrowse.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._buttonBrowse, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this._buttonBrowse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonBrowse.HGap = 15;
            this._buttonBrowse.Location = new System.Drawing.Point(384, 29);
            this._buttonBrowse.Name = "_buttonBrowse";
            this._buttonBrowse.Size = new System.Drawing.Size(77, 23);
            this._buttonBrowse.TabIndex = 19;
            this._buttonBrowse.Text = "Browse...";
            this._buttonBrowse.UIStyle = Xceed.UI.UIStyle.Blue;
            this._buttonBrowse.Click += new System.EventHandler(this._BrowseClick);
            // 
            // _labelDestination
            // 
            this._labelDestination.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._labelDestination, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._labelDestination.Location = new System.Drawing.Point(5, 13);
            this._labelDestination.Name = "_labelDestination";
            this._labelDestination.Size = new System.Drawing.Size(64, 16);
            this._labelDestination.TabIndex = 18;
            this._labelDestination.Text = "Destination:";
            // 
            // _textBoxPath
            // 
            this.gridBagLayout1.SetConstraints(this._textBoxPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._textBoxPath.Controls.Add(this._textBoxPath.TextBoxArea);
            this._textBoxPath.DropDownButton = null;
            this._textBoxPath.Location = new System.Drawing.Point(5, 29);
            this.gridBagLayout1.SetMinimumSize(this._textBoxPath, new System.Drawing.Size(297, 23));
            this._textBoxPath.Name = "_textBoxPath";
            this.gridBagLayout1.SetPreferredSize(this._textBoxPath, new System.Drawing.Size(297, 23));
            this._textBoxPath.Size = new System.Drawing.Size(374, 23);
            this._textBoxPath.TabIndex = 17;
            // 
            // _textBoxPath.TextBoxArea
            // 
            this._textBoxPath.TextBoxArea.Name = "";
            this._textBoxPath.TextBoxArea.TabIndex = 0;
            this._textBoxPath.UIStyle = Xceed.UI.UIStyle.Blue;
            // 
            // layoutPanel2
            // 
            this.layoutPanel2.Controls.Add(this._buttonHelp);
            this.layoutPanel2.Controls.Add(this.layoutPanel3);
            this.layoutPanel2.Controls.Add(this._buttonOK);
            this.layoutPanel2.Controls.Add(this._buttonCancel);
            this.layoutPanel2.Location = new System.Drawing.Point(0, 143);
            this.layoutPanel2.MinimumSize = new System.Drawing.Size(466, 32);
            this.layoutPanel2.Name = "layoutPanel2";
            this.borderLayout1.SetPosition(this.layoutPanel2, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.layoutPanel2.PreferredSize = new System.Drawing.Size(466, 32);
            this.layoutPanel2.Size = new System.Drawing.Size(466, 32);
            this.layoutPanel2.TabIndex = 3;
            // 
            // _buttonHelp
            // 
            this.gridBagLayout3.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new System.Drawing.Point(5, 4);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(22, 22);
            this._buttonHelp.TabIndex = 23;
            // 
            // layoutPanel3
            // 
            this.gridBagLayout3.SetConstraints(this.layoutPanel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel3.Location = new System.Drawing.Point(114, 7);
            this.layoutPanel3.MinimumSize = new System.Drawing.Size(141, 16);
            this.layoutPanel3.Name = "layoutPanel3";
            this.layoutPanel3.PreferredSize = new System.Drawing.Size(141, 16);
            this.layoutPanel3.Size = new System.Drawing.Size(141, 16);
            this.layoutPanel3.TabIndex = 22;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.gridBagLayout3.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(342, 4);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(48, 23);
            this._buttonOK.TabIndex = 21;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.Blue;
            this._buttonOK.Click += new System.EventHandler(this._OK_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this.gridBagLayout3.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.HGap = 15;
            this._buttonCancel.Location = new System.Drawing.Point(395, 4);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(66, 23);
            this._buttonCancel.TabIndex = 20;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UIStyle = Xceed.UI.UIStyle.Blue;
            this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this.layoutPanel1;
            // 
            // gridBagLayout3
            // 
            this.gridBagLayout3.ContainerControl = this.layoutPanel2;
            // 
            // ExportQueryResultsDialog
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(466, 175);
            this.Controls.Add(this.layoutPanel2);
            this.Controls.Add(this.layoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(472, 200);
            this.Name = "ExportQueryResultsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Query Results - query name";
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
            this.layoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._textBoxPath)).EndInit();
            this.layoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout3)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
