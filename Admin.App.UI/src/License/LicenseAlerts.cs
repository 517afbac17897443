/*
 * Displays a warning icon beside an auto-sizing label that lists license alerts, one per line, and
 * reports its size to a grid-bag layout so the host can grow the bar as lines are added. Init
 * clears the label. For each violation category set in both the caller's filter and the viewer's
 * summed flags, it asks the LicenseViewer for the fingerprint text or each feature's expiry or
 * seat alert text. AddAlert appends each non-empty text and relayouts, so MinimumSize and
 * PreferredSize follow the current number of lines.
 */
namespace Caltavex.Protector.Admin.App.UI.License
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using Syncfusion.Windows.Forms.Tools;
    using Caltavex.Common;
    using Caltavex.UI.Common.Controls.Layout;

    /// <summary>
    /// Status bar containing license state description. Adjusts size according to the number of alerts added.
    /// </summary>
    public class LicenseAlerts : UserControl, IProvideLayoutInformation
    {
        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public LicenseAlerts()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="viewer">License viewer initializing the status bar.</param>
        public void Init(LicenseViewer viewer)
        {
            // Passing All means every category the viewer reports produces alerts.
            Init(viewer, LicenseViolationType.All);
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="viewer">License viewer initializing the status bar.</param>
        /// <param name="filter">Alert filter</param>
        public void Init(LicenseViewer viewer, LicenseViolationType filter)
        {
            // Clearing first means calling Init again on the same control replaces the alerts
            // instead of appending duplicates.
            Reset(); // may be reiniting it

            // A category is shown only when its bit is set in both the filter and the viewer's
            // summed flags; for example, filter SeatViolation|SeatWarning with summed Expired
            // shows nothing.
            if ((filter & LicenseViolationType.Fingerprint) != 0 && (viewer.SummedViolationType & LicenseViolationType.Fingerprint) != 0)
            {
                AddAlert(viewer.InvalidFingerprintText);
            }

            // Every application feature is asked for its alert text. LicenseViewer returns an
            // empty string for features it holds no alert for, and AddAlert drops empty strings,
            // so only features with real alerts add lines.
            Array values = new System.Collections.Generic.List<ApplicationFeatures>(ApplicationFeaturesFactory.GetAllFeatures()).ToArray();

            // Expired and ExpiryWarning share one pass because each feature stores a single expiry
            // alert text, whichever of the two flags it carries.
            if (((filter & LicenseViolationType.Expired) != 0 && (viewer.SummedViolationType & LicenseViolationType.Expired) != 0) ||
                ((filter & LicenseViolationType.ExpiryWarning) != 0 && (viewer.SummedViolationType & LicenseViolationType.ExpiryWarning) != 0))
            {
                foreach (ApplicationFeatures feature in values)
                    AddAlert(viewer.GetExpiryAlertText(feature));
            }

            if (((filter & LicenseViolationType.SeatViolation) != 0 && (viewer.SummedViolationType & LicenseViolationType.SeatViolation) != 0) ||
                ((filter & LicenseViolationType.SeatWarning) != 0 && (viewer.SummedViolationType & LicenseViolationType.SeatWarning) != 0))
            {
                foreach (ApplicationFeatures feature in values)
                    AddAlert(viewer.GetSeatsAlertText(feature));
            }
        }

        /// <summary>
        /// Handle alert
        /// </summary>
        /// <param name="alert"></param>
        public void AddAlert(string alert)
        {
            // Empty alerts are ignored, leaving the text and layout unchanged.
            if (alert.Length > 0)
            {
                StringBuilder alerts = new StringBuilder(_alerts.Text);

                // The separator goes only between alerts: with text "- A", adding "B" gives "- A",
                // a newline, then "- B".
                if (!_alerts.Text.Equals(string.Empty))
                {
                    alerts.Append(System.Environment.NewLine);
                }

                if (_prefix)
                {
                    alerts.Append("- ");
                }

                alerts.Append(alert);
                
                _alerts.Text = alerts.ToString();
                // Relayout after each change so the label's new height shows in the sizes reported
                // to the parent layout.
                _mainGridBagLayout.LayoutContainer();
            }
        }

        /// <summary>
        /// Clear all alerts.
        /// </summary>
        public void Reset()
        {
            _alerts.Text = string.Empty;
            _mainGridBagLayout.LayoutContainer();
        }
        #endregion

        #region properties
        /// <summary>
        /// Get or Set the usage of prefix
        /// </summary>
        public bool UsePrefix
        {
            get { return _prefix; }
            // Affects only alerts added afterwards; lines already shown keep their current prefix.
            set { _prefix = value; }
        }

        /// <summary>
        /// Informs about the minimum control size required
        /// for layouting.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Size MinimumSize
        {
            get
            {
                // Computed from the grid-bag layout of the icon and the label, so it grows with
                // the number of alert lines.
                return _mainGridBagLayout.MinimumLayoutSize();
            }
        }

        /// <summary>
        /// Informs about the preferred control size required
        /// for layouting.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Size PreferredSize
        {
            get
            {
                return _mainGridBagLayout.PreferredLayoutSize();
            }
        }
        #endregion

        #region events

        /// <summary>
        /// Handle UserControl BackColorChanged event.
        /// </summary>
        /// <param name="sender">The Source of the event.</param>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        private void _LicenseAlerts_BackColorChanged(object sender, System.EventArgs e)
        {
            // Keeps the label matching the control's background, since the label is given its own
            // BackColor at construction.
            this._alerts.BackColor = this.BackColor;
        }

        #endregion

        #region attributes

        private GridBagLayout       _mainGridBagLayout;
        private PictureBox _pictureBoxWarning;
        private AutoSizeLabel _alerts;
        private System.ComponentModel.IContainer components;
	    /// <summary>
	    /// Defaults to true, so alerts get a dash prefix unless UsePrefix is turned off.
	    /// </summary>
	    private bool _prefix = true;
        #endregion

        #region destructors

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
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
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseAlerts));
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this._alerts = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.ContainerControl = this;
            this._mainGridBagLayout.SetConstraints(this._pictureBoxWarning, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            // 
            // pictureBoxWarning
            // 
            this._pictureBoxWarning.Image = ((System.Drawing.Image)(resources.GetObject("_pictureBoxWarning.Image")));
            this._pictureBoxWarning.Location = new System.Drawing.Point(0, 14);
            this._pictureBoxWarning.Name = "_pictureBoxWarning";
            this._pictureBoxWarning.Size = new System.Drawing.Size(37, 32);
            this._pictureBoxWarning.TabIndex = 4;
            this._pictureBoxWarning.TabStop = false;
            // 
            // _alerts
            // 
            this._alerts.BackColor = System.Drawing.SystemColors.Control;
            this._mainGridBagLayout.SetConstraints(this._alerts, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._alerts.Cursor = System.Windows.Forms.Cursors.Default;
            this._alerts.Location = new System.Drawing.Point(0, 0);
            this._mainGridBagLayout.SetMinimumSize(this._alerts, new System.Drawing.Size(0, 0));
            this._alerts.Name = "_alerts";
            this._mainGridBagLayout.SetPreferredSize(this._alerts, new System.Drawing.Size(0, 0));
            this._alerts.Size = new System.Drawing.Size(0, 0);
            this._alerts.TabIndex = 8;
            // 
            // LicenseAlerts
            // 
            this.Controls.Add(this._alerts);
            this.Controls.Add(this._pictureBoxWarning);
            this.Name = "LicenseAlerts";
            this.Size = new System.Drawing.Size(384, 60);
            this.BackColorChanged += new System.EventHandler(this._LicenseAlerts_BackColorChanged);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
