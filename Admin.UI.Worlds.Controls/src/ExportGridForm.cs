/*
 * Collects an output path and writes a grid's rows to an XML file on a background thread while a
 * modal progress dialog is shown. The OK handler checks the path and opens an XmlTextWriter. It
 * then builds a GridXMLExporter that shares that writer and calls _Execute. The worker loop writes
 * rows until the exporter runs out or _shouldContinue turns false, and sets _isFinished at the
 * end. It then calls _FinishExport, which marshals to the UI thread to close the writer and the
 * progress dialog. After the progress dialog returns, _isFinished decides whether this dialog ends
 * with OK or Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Xceed.Grid;

using System.Threading;
using System.Xml;
using System.Text;


using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common;
using HelpTopics = Caltavex.UI.Common.HelpTopics;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	/// <summary>
	/// Dialog that exports the rows of a grid to an XML file.
	/// </summary>
	public class ExportGridForm : Form 
	{
		private const string XML_EXTENSION = "*.xml";
		/// <summary>
		/// The progress value is set only when the processed count is a multiple of this; with 25
		/// rows it is set at 0, 10 and 20.
		/// </summary>
		private const int NUM_ITERATIONS = 10;

		/// <summary>
		/// Read by the worker on every loop pass; _Execute sets it to false when the progress
		/// dialog closes before the export ends.
		/// </summary>
		private bool _shouldContinue = true; 
		/// <summary>
		/// Set by the worker only after the last row is written; read on the UI thread once the
		/// progress dialog has closed.
		/// </summary>
		private bool _isFinished;
		private GridXMLExporter _gridExporter;
		private System.Resources.ResourceManager _resourceManager;

		private GridControl	_grid;
		private ProgressBarGridSerializer _progressBar;

		private int _numRows;
		private XmlTextWriter _xmlWriter;
		private string _startElement;
		private string _rowElement;
		private Thread _thread;
		private GridXMLExporter.CellsFormatter _cellsFormatter;

		private string	_defaultFileName;

		#region Constructor + Properties

		public ExportGridForm(GridControl grid, string startElement, string rowElement, GridXMLExporter.CellsFormatter cellsFormatter)
		{
			InitializeComponent();
			ControlUtils.ReduceFlickering(this);
			Icon = ControlUtils.CompanyIcon;            

			_resourceManager = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			_cellsFormatter = cellsFormatter;
			_SetLocalizedText();

			_grid = grid;
			// The count is taken once, here, and later passed to the progress dialog, so rows
			// added after construction do not change it.
			_numRows = _grid.DataRows.Count;

			_startElement = startElement;
			_rowElement = rowElement;

			_buttonHelp.HelpTopic = HelpTopics.CommonControls.ExportClients;
		}

		public string DefaultFileName
		{
			get
			{
				return _defaultFileName;
			}
			set
			{
				_defaultFileName = value;
			}
		}

		#endregion


		#region Generated designer code

		private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
		private LayoutPanel layoutPanel1;
		private LayoutPanel layoutPanel2;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout2;
		private LayoutXPButton _buttonBrowse;
		private LayoutLabel _labelDestination;
		private Xceed.Editors.WinTextBox _textBoxPath;
		private HelpButton _buttonHelp;
		private LayoutPanel layoutPanel3;
		private LayoutXPButton _buttonOK;
		private LayoutXPButton _buttonCancel;

		private System.ComponentModel.IContainer components;

		#endregion
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportGridForm));
			this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.layoutPanel3 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.layoutPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonBrowse = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._labelDestination = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this._textBoxPath = new Xceed.Editors.WinTextBox();
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
			this.layoutPanel1.SuspendLayout();
			this.layoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._textBoxPath)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).BeginInit();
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
			this.layoutPanel1.Controls.Add(this._buttonHelp);
			this.layoutPanel1.Controls.Add(this.layoutPanel3);
			this.layoutPanel1.Controls.Add(this._buttonOK);
			this.layoutPanel1.Controls.Add(this._buttonCancel);
			this.layoutPanel1.Location = new System.Drawing.Point(0, 79);
			this.layoutPanel1.MinimumSize = new System.Drawing.Size(466, 32);
			this.layoutPanel1.Name = "layoutPanel1";
			this.borderLayout1.SetPosition(this.layoutPanel1, Syncfusion.Windows.Forms.Tools.BorderPosition.North);
			this.layoutPanel1.PreferredSize = new System.Drawing.Size(466, 32);
			this.layoutPanel1.Size = new System.Drawing.Size(466, 32);
			this.layoutPanel1.TabIndex = 0;
			// 
			// _buttonHelp
			// 
			this.gridBagLayout2.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom) 
				| Syncfusion.Windows.Forms.Tools.AnchorTypes.Left))), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
			this._buttonHelp.Location = new System.Drawing.Point(0, 4);
			this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
			this._buttonHelp.Name = "_buttonHelp";
			this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
			this._buttonHelp.Pressed = false;
			this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
			this._buttonHelp.Size = new System.Drawing.Size(22, 22);
			this._buttonHelp.TabIndex = 27;
			// 
			// layoutPanel3
			// 
			this.gridBagLayout2.SetConstraints(this.layoutPanel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel3.Location = new System.Drawing.Point(109, 7);
			this.layoutPanel3.MinimumSize = new System.Drawing.Size(146, 16);
			this.layoutPanel3.Name = "layoutPanel3";
			this.layoutPanel3.PreferredSize = new System.Drawing.Size(146, 16);
			this.layoutPanel3.Size = new System.Drawing.Size(146, 16);
			this.layoutPanel3.TabIndex = 26;
			// 
			// _buttonOK
			// 
			this._buttonOK.AutoSize = true;
			this.gridBagLayout2.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom))), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonOK.HGap = 15;
			this._buttonOK.Location = new System.Drawing.Point(342, 4);
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Size = new System.Drawing.Size(48, 23);
			this._buttonOK.TabIndex = 25;
			this._buttonOK.Text = "OK";
			this._buttonOK.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
			this._buttonOK.Click += new System.EventHandler(this._OK_Click);
			// 
			// _buttonCancel
			// 
			this._buttonCancel.AutoSize = true;
			this.gridBagLayout2.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom))), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.HGap = 15;
			this._buttonCancel.Location = new System.Drawing.Point(395, 4);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(66, 23);
			this._buttonCancel.TabIndex = 24;
			this._buttonCancel.Text = "Cancel";
			this._buttonCancel.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
			this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
			// 
			// layoutPanel2
			// 
			this.layoutPanel2.Controls.Add(this._buttonBrowse);
			this.layoutPanel2.Controls.Add(this._labelDestination);
			this.layoutPanel2.Controls.Add(this._textBoxPath);
			this.layoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.layoutPanel2.MinimumSize = new System.Drawing.Size(466, 79);
			this.layoutPanel2.Name = "layoutPanel2";
			this.borderLayout1.SetPosition(this.layoutPanel2, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.layoutPanel2.PreferredSize = new System.Drawing.Size(466, 79);
			this.layoutPanel2.Size = new System.Drawing.Size(466, 79);
			this.layoutPanel2.TabIndex = 1;
			// 
			// _buttonBrowse
			// 
			this._buttonBrowse.AutoSize = true;
			this.gridBagLayout1.SetConstraints(this._buttonBrowse, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom) 
				| Syncfusion.Windows.Forms.Tools.AnchorTypes.Left))), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this._buttonBrowse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonBrowse.HGap = 15;
			this._buttonBrowse.Location = new System.Drawing.Point(384, 36);
			this._buttonBrowse.Name = "_buttonBrowse";
			this._buttonBrowse.Size = new System.Drawing.Size(77, 23);
			this._buttonBrowse.TabIndex = 22;
			this._buttonBrowse.Text = "Browse...";
			this._buttonBrowse.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
			this._buttonBrowse.Click += new System.EventHandler(this._BrowseClick);
			// 
			// _labelDestination
			// 
			this._labelDestination.AutoSize = true;
			this.gridBagLayout1.SetConstraints(this._labelDestination, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom) 
				| Syncfusion.Windows.Forms.Tools.AnchorTypes.Left))), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this._labelDestination.Location = new System.Drawing.Point(5, 20);
			this._labelDestination.Name = "_labelDestination";
			this._labelDestination.Size = new System.Drawing.Size(64, 16);
			this._labelDestination.TabIndex = 21;
			this._labelDestination.Text = "Destination:";
			// 
			// _textBoxPath
			// 
			this.gridBagLayout1.SetConstraints(this._textBoxPath, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom) 
				| Syncfusion.Windows.Forms.Tools.AnchorTypes.Left))), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this._textBoxPath.Controls.Add(this._textBoxPath.TextBoxArea);
			this._textBoxPath.DropDownButton = null;
			this._textBoxPath.Location = new System.Drawing.Point(5, 36);
			this.gridBagLayout1.SetMinimumSize(this._textBoxPath, new System.Drawing.Size(297, 23));
			this._textBoxPath.Name = "_textBoxPath";
			this.gridBagLayout1.SetPreferredSize(this._textBoxPath, new System.Drawing.Size(297, 23));
			this._textBoxPath.Size = new System.Drawing.Size(374, 23);
			this._textBoxPath.TabIndex = 20;
			this._textBoxPath.TextBoxArea.MaxLength = 260;
			this._textBoxPath.TextBoxArea.Name = "_returnCode";
			this._textBoxPath.TextBoxArea.TabIndex = 0;
			this._textBoxPath.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
			// 
			// gridBagLayout1
			// 
			this.gridBagLayout1.ContainerControl = this.layoutPanel2;
			// 
			// gridBagLayout2
			// 
			this.gridBagLayout2.ContainerControl = this.layoutPanel1;
			// 
			// ExportGridForm
			// 
			this.AcceptButton = this._buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(466, 111);
			this.Controls.Add(this.layoutPanel2);
			this.Controls.Add(this.layoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportGridForm";
			((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
			this.layoutPanel1.ResumeLayout(false);
			this.layoutPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._textBoxPath)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).EndInit();
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Lets the user select the file to export the Grid to.
		/// </summary>
		private void _BrowseClick(object sender, System.EventArgs e)
		{
			// prompt a export file selection dlg
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			// Add Filter
			saveFileDialog.Filter = LocalizationUtils.GetString(_resourceManager, "XMLFiles") + " (" + XML_EXTENSION +")|" + XML_EXTENSION;
			saveFileDialog.FilterIndex = 0;
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.ValidateNames = true;
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.FileName = _defaultFileName != null ? _defaultFileName : string.Empty;
			
			if(saveFileDialog.ShowDialog() == DialogResult.OK)
                _textBoxPath.TextBoxArea.Text = saveFileDialog.FileName;

			// The designer gives this button DialogResult Cancel, which would close the form;
			// resetting to None keeps it open after browsing.
			this.DialogResult = DialogResult.None; // workaround for bug#11685
		}

		/// <summary>
		/// Exports the Grid to the selected file
		/// </summary>
		private void _OK_Click(object sender, System.EventArgs e)
		{
			//check path is not empty 
			if (_textBoxPath.TextBoxArea.Text.Equals(string.Empty))
			{
				string message = (LocalizationUtils.GetString(_resourceManager, "FillExportPath_Text"));
				string label = (LocalizationUtils.GetString(_resourceManager, "FillExportPath_Title"));
				MessageBox.Show(message, label);
				// The OK button also carries DialogResult Cancel, so None is needed to keep the
				// form open for the user to enter a path.
				this.DialogResult = DialogResult.None;
				return;
			}			

			string progressLable = LocalizationUtils.GetString(_resourceManager, "ClientsExportGridForm_LabelTitle");
			string progressTitle = LocalizationUtils.GetString(_resourceManager, "ClientsExportGridForm_Title"); 
			_progressBar = new ProgressBarGridSerializer(_numRows , progressLable, progressTitle);
			_progressBar.BackColor = BackColor;

			try 
			{
				// Creating the writer opens the file with UTF-16 encoding; if that fails, the
				// message is shown and no export starts.
				_xmlWriter = new XmlTextWriter(_textBoxPath.TextBoxArea.Text, Encoding.Unicode);
				_xmlWriter.Formatting = Formatting.Indented;
				
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.Message, LocalizationUtils.GetString(_resourceManager, "ClientsExportGridForm_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error); 
				this.DialogResult = DialogResult.Cancel;
				return; 
			}

			// The exporter writes through this same writer, and _FinishExport closes it here.
			_gridExporter = new GridXMLExporter(_grid, _startElement, _rowElement, ref _xmlWriter, _cellsFormatter);
			_Execute();
			// OK only if the worker reached the end before the progress dialog closed.
			this.DialogResult = _isFinished ? DialogResult.OK : DialogResult.Cancel;
		}

		/// <summary>
		/// Closes the dlg
		/// </summary>
		private void _Cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		#region FinishExportHandler : delegate definition
		private delegate void FinishExportHandler();
		#endregion


		private void _FinishExport()
		{
			// The worker thread calls this method; Invoke runs it again synchronously on the
			// thread that owns the forms.
			if (this.InvokeRequired)
			{
				this.Invoke(new FinishExportHandler(_FinishExport));
				return;
			}
			
			try
			{
				// Failures while closing are ignored so that the worker can still end.
				_xmlWriter.Close();
				_progressBar.Close();
			}
			catch
			{}
		}

		private void _ProcessGridRows()
		{
			try
			{
				int numRowsProcesed = 0;
				while (_gridExporter.HasNextRow() && _shouldContinue == true)
				{
					if (numRowsProcesed % NUM_ITERATIONS == 0)
					{
						_progressBar.Value = numRowsProcesed;	
					}           
					_gridExporter.WriteNextRow(); 
					++numRowsProcesed;
				}		

				//If no Rows has been export - we should export the 'null' row, so the file will not be empty  
				if (numRowsProcesed == 0)
				{
					_gridExporter.WriteNextRow(); 
				}

				_isFinished = true;
				_FinishExport();
			}
				//We don't know when the the GridRow will be disposed, since it's a worker thread.
				//If so - then we must exit gracefuly.
			catch (ObjectDisposedException)
			{
			}
			catch (Exception)
			{
				// Any other failure still closes the writer and the progress dialog, but
				// _isFinished stays false, so the result is Cancel.
				try
				{
					_FinishExport();
				}
				catch
				{}
			}
		}

		private void _Execute()
		{
			_shouldContinue = true;
			_isFinished = false;
			_thread = new Thread(new ThreadStart(this._ProcessGridRows));
			// As a background thread it does not keep the process alive on exit.
			_thread.IsBackground = true;
			_thread.Start();
			// Blocks until the progress dialog closes, either through _FinishExport or because the
			// user closed it.
			_progressBar.ShowDialog();

			if (!_isFinished)
			{
				// Tells the worker loop to stop before its next row.
				_shouldContinue = false;
			}

		}

		private void _SetLocalizedText()
		{
			this._buttonBrowse.Text = LocalizationUtils.GetString(this._resourceManager,"Browse"); 
			this._buttonCancel.Text = LocalizationUtils.GetString(this._resourceManager,"Cancel");
			this._buttonOK.Text = LocalizationUtils.GetString(this._resourceManager,"OK");
			this._labelDestination.Text = LocalizationUtils.GetString(this._resourceManager,"Destination"); 

			LayoutXPButton [] btnArr = new LayoutXPButton [] {_buttonOK , _buttonCancel};
			// Sets OK and Cancel to the same width after their localized text is set.
			LayoutXPButton.SetButtonsWidthToMax(btnArr); 
		}
	}
}
