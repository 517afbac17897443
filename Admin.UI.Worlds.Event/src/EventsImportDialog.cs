/*
 * Lets the user pick either several event files (*.slg) or one folder, then submits them
 * asynchronously to an event sink URL through EventSinkProxy. An Import click builds a new proxy,
 * hooks its Progress and Finished callbacks, resets the counters, disables the controls and starts
 * the submission. Progress callbacks tally submitted and skipped files into shared fields.
 * Finished runs on the UI thread, re-enables the controls and shows an error, a no-files message
 * or a summary built from those tallies. While the controls are disabled, the form refuses to
 * close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Caltavex.Backend.Console.Events;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    public class EventsImportDialog : Form
    {
        /// <summary>
        /// Resource keys looked up through the resource manager for captions, the dialog size and
        /// message texts.
        /// </summary>
        private abstract class Strings
        {
            public const string EventsImportDialog_Title = "EventsImportDialog_Title";
            public const string EventsImportDialog_Width = "EventsImportDialog_Width";
            public const string EventsImportDialog_Height = "EventsImportDialog_Height";
            public const string EventsImportDialog_btnImport = "EventsImportDialog_btnImport";
            public const string EventsImportDialog_btnCancel = "EventsImportDialog_btnCancel";
            public const string EventsImportDialog_radioImportFolder = "EventsImportDialog_radioImportFolder";
            public const string EventsImportDialog_radioImportFiles = "EventsImportDialog_radioImportFiles";
            public const string EventsImportDialog_Import_Error_Title = "EventsImportDialog_Import_Error_Title";
            public const string EventsImportDialog_NoFiles_Text = "EventsImportDialog_NoFiles_Text";
            public const string EventsImportDialog_Imported_Title = "EventsImportDialog_Imported_Title";
            public const string EventsImportDialog_Imported_Text = "EventsImportDialog_Imported_Text";
            public const string EventsImportDialog_Skipped_Text = "EventsImportDialog_Skipped_Text";
        }

        private System.Resources.ResourceManager _resourceManager;
        private Tracer _tracer;
        /// <summary>
        /// Address handed to each EventSinkProxy; the constructor rejects null.
        /// </summary>
        private string _eventSinkURL;
        /// <summary>
        /// Submitted and skipped tallies, reset on every Import click and read by
        /// eventSinkProxy_Finished for its summary.
        /// </summary>
        private int _submittedFiles;
        private int _skippedFiles;
        /// <summary>
        /// Set only in the folder branch, and used only in the no-files message.
        /// </summary>
        private string _selectedFolder;
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioImportFolder;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioImportFiles;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnImport;

        public EventsImportDialog(Tracer tracer, System.Resources.ResourceManager resourceManager, string eventSinkURL)
        {
            if (tracer == null)
                throw new ArgumentNullException("tracer");

            if (resourceManager == null)
                throw new ArgumentNullException("resourceManager");

            if (eventSinkURL == null)
                throw new ArgumentNullException("eventSinkURL");

            // The fields must be assigned before _Init runs, because _Init reads _resourceManager.
            this._resourceManager = resourceManager;
            this._tracer = tracer;
            this._eventSinkURL = eventSinkURL;
            InitializeComponent();
            this._Init();
        }
        private void _Init()
        {
            this.Text = LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_Title);

            this.radioImportFolder.Text = LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_radioImportFolder);
            this.radioImportFiles.Text = LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_radioImportFiles);

			this.btnImport.Text = LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_btnImport);
			this.btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_btnCancel);

            // Gives both buttons the width of the wider one after their localized text is set; for
            // example, widths of 85 and 88 both become 88.
            int maxWidth = Math.Max(this.btnCancel.Width, this.btnImport.Width);

            // AutoSize is turned off first, because otherwise the auto-sized buttons would keep
            // their own widths and ignore the assigned width.
            this.btnImport.AutoSize = false;
            this.btnCancel.AutoSize = false;            
            this.btnImport.Width = maxWidth;
            this.btnCancel.Width = maxWidth;

            this.Icon = ControlUtils.CompanyIcon;
        }

        /// <summary>
        /// Toggled as a group, so btnImport.Enabled also serves as the "import in progress" flag
        /// checked in FormClosing.
        /// </summary>
        private void _EnableControls(bool enable)
        {
            this.btnCancel.Enabled = enable;
            this.btnImport.Enabled = enable;

            this.radioImportFiles.Enabled = enable;
            this.radioImportFolder.Enabled = enable;
        }
        private void EventsImportDialog_Load(object sender, EventArgs e)
        {
            // Width and height are resource strings that must parse as integers; int.Parse throws
            // on any other text.
            int width = int.Parse(LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_Width));
            int height = int.Parse(LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_Height));
            this.Size = new System.Drawing.Size(width, height);
        }
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                // A new proxy is built on every click, and this dialog's handlers are attached
                // before any submission starts so that no callback is missed.
                EventSinkProxy eventSinkProxy = new EventSinkProxy(_tracer, _eventSinkURL, false, false);
                eventSinkProxy.Progress += new EventSinkProxy.ProgressHandler(eventSinkProxy_Progress);
                eventSinkProxy.Finished += new EventSinkProxy.FinishedHandler(eventSinkProxy_Finished);

                // Reset before either branch, so counts from a previous import never leak into
                // this one's summary.
                _submittedFiles = 0;
                _skippedFiles = 0;

                if (this.radioImportFiles.Checked)
                {
                    using (OpenFileDialog fileDialog = new OpenFileDialog())
                    {
                        fileDialog.Filter = "event files (*.slg)|*.slg";
                        fileDialog.FilterIndex = 1;
                        fileDialog.Multiselect = true;

                        // Cancelling the picker returns with the controls still enabled and
                        // nothing submitted.
                        if (fileDialog.ShowDialog() != DialogResult.OK)
                            return;

                        // Controls are disabled before the async submit, so a second click or a
                        // close can't start while the first import runs.
                        this._EnableControls(false);
                        eventSinkProxy.SubmitEventsAsync(fileDialog.FileNames);
                    }
                }
                else
                {
                    using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
                    {
                        if (folderDialog.ShowDialog() != DialogResult.OK)
                            return;

                        this._EnableControls(false);

                        // Stored for the no-files message, which names the folder that produced
                        // nothing.
                        this._selectedFolder = folderDialog.SelectedPath;

                        eventSinkProxy.SubmitEventsAsync(folderDialog.SelectedPath, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a synchronous failure (creating the proxy, showing a picker or starting the
                // submit) lands here, so the controls are re-enabled and the error is shown.
                this._EnableControls(true);
                MessageBoxUtils.ShowError(ExceptionUtils.GetMessage(ex), LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_Import_Error_Title));
            }
        }

        private void eventSinkProxy_Finished(bool submitResult, Exception error)
        {
            // The proxy may call back on another thread; BeginInvoke re-posts this same handler
            // with its arguments onto the UI thread and returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventSinkProxy.FinishedHandler(this.eventSinkProxy_Finished), new object[] { submitResult, error });
                return;
            }
            // Re-enabled before any message box, which also lets FormClosing allow the form to
            // close again.
            this._EnableControls(true);
            if (error != null)
            {
                MessageBoxUtils.ShowError(ExceptionUtils.GetMessage(error), LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_Import_Error_Title));
            }
            else
            {
                // No progress callbacks at all means nothing was found to submit; the message
                // takes the folder and the product name as format arguments.
                if (_submittedFiles == 0 && _skippedFiles == 0)
                {
                    MessageBoxUtils.ShowError(
                        LocalizationUtils.GetString(
                            this._resourceManager,
                            Strings.EventsImportDialog_NoFiles_Text,
                            this._selectedFolder,
                            BrandingUtils.GetText("PRODUCT_NAME")), 
                        LocalizationUtils.GetString(_resourceManager, Strings.EventsImportDialog_Import_Error_Title));
                    return;
                }
                // For example, 3 submitted and 2 skipped files give the Imported text with 3, then
                // a newline and the Skipped text with 2; with 0 skipped, only the first line is
                // shown.
                string messageText = LocalizationUtils.GetString(this._resourceManager, Strings.EventsImportDialog_Imported_Text, _submittedFiles);
                if (_skippedFiles > 0) 
                {
                    messageText = string.Format(
                        "{0}\n{1}",
                        messageText,
                        LocalizationUtils.GetString(this._resourceManager, Strings.EventsImportDialog_Skipped_Text, this._skippedFiles));
                }

                string caption = LocalizationUtils.GetString(this._resourceManager, Strings.EventsImportDialog_Imported_Title);
                MessageBoxUtils.ShowInformation(messageText, caption);
            }
        }

        /// <summary>
        /// Each callback counts exactly one file as either skipped or submitted; totalFiles,
        /// currentFile and currentFileName go unused here.
        /// </summary>
        private void eventSinkProxy_Progress(int totalFiles, int currentFile, string currentFileName, bool skipped)
        {
            if (skipped)
                this._skippedFiles++;
            else
                this._submittedFiles++;
        }

        private void EventsImportDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A disabled Import button means a submission is still running, so every close
            // request, including the title-bar button, is cancelled until Finished re-enables the
            // controls.
            if (!this.btnImport.Enabled)
                e.Cancel = true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; it owns the grid bag layout.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.radioImportFiles = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.radioImportFolder = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.btnImport = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();

            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();

            // 
            // gridBagLayout
            // 
            this.gridBagLayout.BottomMargin = 10;
            this.gridBagLayout.ContainerControl = this;
            this.gridBagLayout.HorzFarMargin = 10;
            this.gridBagLayout.HorzNearMargin = 10;
            this.gridBagLayout.TopMargin = 10;
            // 
            // radioImportFiles
            // 
            this.radioImportFiles.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.radioImportFiles, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.radioImportFiles.Location = new System.Drawing.Point(10, 41);
            this.radioImportFiles.Name = "radioImportFiles";
            this.radioImportFiles.Size = new System.Drawing.Size(118, 17);
            this.radioImportFiles.TabIndex = 0;
            this.radioImportFiles.TabStop = true;
            this.radioImportFiles.Text = "radioImportFiles";
            this.radioImportFiles.UseVisualStyleBackColor = true;
            // 
            // radioImportFolder
            // 
            this.radioImportFolder.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.radioImportFolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
            this.radioImportFolder.Location = new System.Drawing.Point(10, 63);
            this.radioImportFolder.Name = "radioImportFolder";
            this.radioImportFolder.Size = new System.Drawing.Size(126, 17);
            this.radioImportFolder.TabIndex = 1;
            this.radioImportFolder.TabStop = true;
            this.radioImportFolder.Text = "radioImportFolder";
            this.radioImportFolder.UseVisualStyleBackColor = true;
            // 
            // btnImport
            // 
            this.btnImport.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnImport, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnImport.HGap = 15;
            this.btnImport.Location = new System.Drawing.Point(164, 95);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(85, 23);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "btnImport";
            this.btnImport.UIStyle = Xceed.UI.UIStyle.Optimistic;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(254, 95);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Optimistic;
            // 
            // EventsImportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(352, 159);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.radioImportFolder);
            this.Controls.Add(this.radioImportFiles);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventsImportDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EventsImportDialog";
            this.Load += new System.EventHandler(this.EventsImportDialog_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EventsImportDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
