/*
 * Shows a modal prompt for a server URL and accepts it only after a caller-supplied check passes.
 * On OK, the form disables itself and runs the check on an AsyncWorker. The UI thread polls until
 * the worker finishes, then reads a flag the worker wrote. If the check passes, the dialog closes
 * with OK; otherwise it shows a message and lets the user try again.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Utils.Resources;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;

using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Xceed.Editors;
using Caltavex.Utils.Trace;
using System.ComponentModel;
using System.Threading;
using Caltavex.Utils.Async;
using Caltavex.UI.Common.Controls.Basic;


namespace Caltavex.Protector.Admin.App.UI.Administration.Dialogs
{
    public class ChangeSecureDeviceIntegrationServerDialog : Form
    {
        #region Fields

        /// <summary>
        /// Resource keys that _Localize looks up; the button keys are written inline there instead.
        /// </summary>
        private class Strings
        {
            public const String ChangeSecureDeviceIntegrationServerDialog_Title =  "ChangeSecureDeviceIntegrationServerDialog_Title";
            public const String ChangeSecureDeviceIntegrationServerDialog_explanationAutoHeightLbl = "ChangeSecureDeviceIntegrationServerDialog_explanationAutoHeightLbl";
        }

        /// <summary>
        /// Returning true means the entered server is accepted and the dialog may close with OK.
        /// </summary>
        public delegate bool ValidateServer(object sender, EventArgs e);
                
        ResourceManager _resourceManager = null;
        ValidateServer _ValidateServerUrl;
        System.Windows.Forms.Cursor _cursor;
        /// <summary>
        /// Reset to false before each run, written by the worker in _AsyncValidationMethod, and
        /// read by the click handler only after the worker stops being busy.
        /// </summary>
        bool _valideProvider;
        private Tracer _tracer;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        /// <summary>
        /// The delegate is invoked again on every OK click; the tracer receives any exception it
        /// throws.
        /// </summary>
        public ChangeSecureDeviceIntegrationServerDialog(ValidateServer validateServerUrl, Tracer tracer)
        {
            _tracer = tracer;
            _ValidateServerUrl = validateServerUrl; 
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must follow InitializeComponent, because _Localize overwrites designer texts such as
            // "_OK" and reads this field.
            _resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            _Localize();
        }
        #endregion

        /// <summary>
        /// Lets the caller prefill the current server before showing the dialog and read the edited
        /// value after it returns OK.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                return _serverUrlTxtBox.TextBoxArea.Text;
            }
            set
            {
                _serverUrlTxtBox.TextBoxArea.Text = value;
            }
        }
        #region Methods

        private void _Localize()
        {
            Font = LocalizationUtils.NormalFont;
            Icon = ControlUtils.CompanyIcon;
            Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeSecureDeviceIntegrationServerDialog_Title);

            // Cancel takes the shared close label and OK the shared apply label, not
            // dialog-specific keys.
            _cancelLayoutXPButton.Text = LocalizationUtils.GetString(_resourceManager, "AdministrationSettings_closeBtn");
            _okLayoutXPButton.Text = LocalizationUtils.GetString(_resourceManager, "AdministrationSettings_applyBtn");
            _explanationAutoHeightLbl.Text = LocalizationUtils.GetString(_resourceManager, Strings.ChangeSecureDeviceIntegrationServerDialog_explanationAutoHeightLbl);

        }

        private void _OkLayoutXPButton_Click(object sender, System.EventArgs e)
        {
            _cursor = Cursor;

            // DoEvents below keeps handling input, so without this a second click or Enter could
            // start another validation mid-run.
            Enabled = false;

            _valideProvider = false;

            AsyncWorker worker = new AsyncWorker(this);
            worker.DoWork +=new DoWorkEventHandler(_AsyncValidationMethod);
            worker.RunWorkerAsync();
            // Blocks the handler while keeping the window painted; a check that takes 1 s gives
            // about five 200 ms passes before the flag is read.
            while (worker.IsBusy)
            {
                Thread.Sleep(200);
                System.Windows.Forms.Application.DoEvents();
            }

            // Failure leaves the dialog open with the entered text intact, so the user can correct
            // it and retry.
            if (_valideProvider == true)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MessageBox.Show("Server not valid");
                // Puts back the cursor captured at the start of the click.
                Cursor = _cursor;
                Enabled = true;
            }

        }

        /// <summary>
        /// Runs on the worker; a thrown exception is traced and counts as invalid, so the user sees
        /// the same message as for a rejected server.
        /// </summary>
        private void _AsyncValidationMethod(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The dialog is passed as sender, with null EventArgs.
                _valideProvider = _ValidateServerUrl(this, null);
            }
            catch (Exception ex)
            {
                _tracer.Error(ex);
                _valideProvider = false;
            }
        }
        #endregion

        #region Auto-Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            //
            // If the designer crashes, dispose is called. But, the components will
            // be null. Therefore, we need to check for null here to avoid the exception.
            //
            if ( disposing && components != null )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._explanationAutoHeightLbl = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this._serverUrlTxtBox = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this._buttonLayoutPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._phPnl = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._cancelLayoutXPButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._okLayoutXPButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._serverUrlTxtBox)).BeginInit();
            this._buttonLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._buttonGridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.BottomMargin = 15;
            this._mainGridBagLayout.ContainerControl = this;
            this._mainGridBagLayout.HorzFarMargin = 15;
            this._mainGridBagLayout.HorzNearMargin = 15;
            this._mainGridBagLayout.TopMargin = 15;
            this._mainGridBagLayout.SetConstraints(this._explanationAutoHeightLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._explanationAutoHeightLbl.Location = new System.Drawing.Point(15, 15);
            this._mainGridBagLayout.SetMinimumSize(this._explanationAutoHeightLbl, new System.Drawing.Size(368, 14));
            this._explanationAutoHeightLbl.Name = "_explanationAutoHeightLbl";
            this._mainGridBagLayout.SetPreferredSize(this._explanationAutoHeightLbl, new System.Drawing.Size(368, 14));
            this._explanationAutoHeightLbl.Size = new System.Drawing.Size(368, 14);
            this._explanationAutoHeightLbl.TabIndex = 0;
            // 
            // _serverUrlTxtBox
            // 
            this._mainGridBagLayout.SetConstraints(this._serverUrlTxtBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 15), 0, 0, false));
            this._serverUrlTxtBox.DropDownButton = null;
            this._serverUrlTxtBox.Location = new System.Drawing.Point(15, 71);
            this._mainGridBagLayout.SetMinimumSize(this._serverUrlTxtBox, new System.Drawing.Size(368, 20));
            this._serverUrlTxtBox.Name = "_serverUrlTxtBox";
            this._mainGridBagLayout.SetPreferredSize(this._serverUrlTxtBox, new System.Drawing.Size(368, 20));
            this._serverUrlTxtBox.Size = new System.Drawing.Size(368, 20);
            this._serverUrlTxtBox.TabIndex = 1;
            // 
            // _serverUrlTxtBox.TextBoxArea
            // 
            this._serverUrlTxtBox.TextBoxArea.Name = "";
            this._serverUrlTxtBox.TextBoxArea.TabIndex = 0;
            // 
            // _buttonLayoutPanel
            // 
            this._mainGridBagLayout.SetConstraints(this._buttonLayoutPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonLayoutPanel.Controls.Add(this._phPnl);
            this._buttonLayoutPanel.Controls.Add(this._cancelLayoutXPButton);
            this._buttonLayoutPanel.Controls.Add(this._okLayoutXPButton);
            this._buttonLayoutPanel.Location = new System.Drawing.Point(15, 134);
            this._mainGridBagLayout.SetMinimumSize(this._buttonLayoutPanel, new System.Drawing.Size(368, 33));
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            this._buttonLayoutPanel.PreferredSize = new System.Drawing.Size(368, 33);
            this._mainGridBagLayout.SetPreferredSize(this._buttonLayoutPanel, new System.Drawing.Size(368, 33));
            this._buttonLayoutPanel.Size = new System.Drawing.Size(368, 33);
            this._buttonLayoutPanel.TabIndex = 2;
            // 
            // _phPnl
            // 
            this._buttonGridBagLayout.SetConstraints(this._phPnl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._phPnl.Location = new System.Drawing.Point(96, 8);
            this._phPnl.Name = "_phPnl";
            this._phPnl.PreferredSize = new System.Drawing.Size(35, 16);
            this._phPnl.Size = new System.Drawing.Size(35, 16);
            this._phPnl.TabIndex = 1;
            // 
            // _cancelLayoutXPButton
            // 
            this._cancelLayoutXPButton.AutoSize = true;
            this._buttonGridBagLayout.SetConstraints(this._cancelLayoutXPButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._cancelLayoutXPButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelLayoutXPButton.HGap = 15;
            this._cancelLayoutXPButton.Location = new System.Drawing.Point(290, 5);
            this._cancelLayoutXPButton.Name = "_cancelLayoutXPButton";
            this._cancelLayoutXPButton.Size = new System.Drawing.Size(78, 23);
            this._cancelLayoutXPButton.TabIndex = 0;
            this._cancelLayoutXPButton.Text = "_Cancel";
            // 
            // _buttonGridBagLayout
            // 
            this._buttonGridBagLayout.ContainerControl = this._buttonLayoutPanel;
            // 
            // _okLayoutXPButton
            // 
            this._okLayoutXPButton.AutoSize = true;
            this._buttonGridBagLayout.SetConstraints(this._okLayoutXPButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._okLayoutXPButton.HGap = 15;
            this._okLayoutXPButton.Location = new System.Drawing.Point(228, 5);
            this._okLayoutXPButton.Name = "_okLayoutXPButton";
            this._okLayoutXPButton.Size = new System.Drawing.Size(57, 23);
            this._okLayoutXPButton.TabIndex = 0;
            this._okLayoutXPButton.Text = "_OK";
            this._okLayoutXPButton.Click += new System.EventHandler(this._OkLayoutXPButton_Click);
            // 
            // ChangeSecureDeviceIntegrationServerDialog
            // 
            this.AcceptButton = this._okLayoutXPButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelLayoutXPButton;
            this.ClientSize = new System.Drawing.Size(398, 182);
            this.Controls.Add(this._buttonLayoutPanel);
            this.Controls.Add(this._serverUrlTxtBox);
            this.Controls.Add(this._explanationAutoHeightLbl);
            this.Name = "ChangeSecureDeviceIntegrationServerDialog";
            this.Text = "ChangeSecureDeviceIntegrationServerDialog";
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._serverUrlTxtBox)).EndInit();
            this._buttonLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._buttonGridBagLayout)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Auto-Generated Code

        private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel _explanationAutoHeightLbl;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox _serverUrlTxtBox;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _buttonLayoutPanel;
        /// <summary>
        /// Sits in column 0 with horizontal weight 1, so it takes all spare width and pushes OK
        /// (column 1) and Cancel (column 2) to the right edge.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _phPnl;
        /// <summary>
        /// As the form's CancelButton with DialogResult.Cancel, this button or Esc closes the
        /// dialog without running validation.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _cancelLayoutXPButton;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _buttonGridBagLayout;
        /// <summary>
        /// As the AcceptButton, pressing Enter also runs the validation path in the click handler.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _okLayoutXPButton;
    }
}
