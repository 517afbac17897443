/*
 * A modal dialog that lists reports in a grid and hands back the one the user picks. The caller
 * fills the grid through the write-only Reports property and shows the form. Changing the grid
 * selection stores the report and enables OK only while a report is selected. Launching a report
 * from the grid stores it and closes the dialog with DialogResult.OK. The caller then reads
 * Report.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Worlds.Reports.Controls;
using Caltavex.Common.Reporting;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
	/// <summary>
	/// Summary description for OpenNewReport.
	/// </summary>
	public class OpenNewReportForm : Form
	{
        private const string OLH_INDEX = "538";
		ProtectorReport _report;
		ResourceManager _resourceManager;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout _gblForm;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _subButtonsPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _centerPanel;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _gridPanel;
		private Caltavex.Protector.Admin.UI.Worlds.Reports.Controls.ReportsGridControl _reportsGridControl;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _gblButtons;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonCancel;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonOK;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _buttonHelp;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OpenNewReportForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Icon = ControlUtils.CompanyIcon;

			// The resource manager must be opened before _SetLocalizedText and InitControl,
			// because both read strings from it.
			_resourceManager = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			_SetLocalizedText();

			_reportsGridControl.InitControl(_resourceManager);
			_reportsGridControl.OnReportLaunched += new ReportsGridControl.ReportSelectionMadeDelegate(_reportsGridControl_OnReportLaunched);
			_reportsGridControl.OnSelectionChanged += new ReportsGridControl.ReportSelectionMadeDelegate(_reportsGridControl_OnSelectionChanged);

			_reportsGridControl.HideSavedColumns();

			// Associate help button with custom help urls.
			//
			this._buttonHelp.HelpTopic = HelpTopics.ReportsWorld.OpenReport;
		}

		/// <summary>
		/// Holds the latest report from a selection change or a launch. It is null until one
		/// happens, and may be null again if the selection clears.
		/// </summary>
		public ProtectorReport Report
		{ get { return _report; } }

		/// <summary>
		/// Write-only, and callable from any thread; see _SetReports.
		/// </summary>
		public ProtectorReport[] Reports
		{ set { _SetReports(value); } }


		#region methods
		private delegate void SetReportsDelegate(ProtectorReport[] reports);
		private void _SetReports(ProtectorReport[] reports)
		{
			// When called from a background thread, this re-invokes itself on the form's UI
			// thread. Invoke blocks until the grid has been assigned.
			if (InvokeRequired)
				Invoke(new SetReportsDelegate(_SetReports), new object[]{reports});
			else
				_reportsGridControl.Reports = reports;
		}

		private void _SetLocalizedText()
		{
			// Widths are computed from the localized strings before the texts are set, so both
			// buttons fit the longer translation.
			_SetButtonsWidth();
			_buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.OpenNewReportForm_CancelButtonText);
			_buttonOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.OpenNewReportForm_OkButtonText);

			this.Text = LocalizationUtils.GetString(_resourceManager, Strings.OpenNewReportForm_DialogTitle);
		}

		private void _SetButtonsWidth()
		{
			// Measures both strings in the form's font against the window handle and returns the
			// widest width.
			int maxWidth = LayoutXPButton.SetStringsWidthToMax(Handle, new string[]{
				                LocalizationUtils.GetString(_resourceManager, Strings.OpenNewReportForm_CancelButtonText),
								LocalizationUtils.GetString(_resourceManager, Strings.OpenNewReportForm_OkButtonText)}, this.Font);

			LayoutXPButton[] buttons = new LayoutXPButton[] {_buttonCancel, _buttonOK};
			foreach (LayoutXPButton button in buttons)
			{
				// AutoSize is turned off so the shared width is kept rather than recalculated per
				// button.
				button.AutoSize = false;
				button.Width = maxWidth;
			}
		}
		#endregion // methods


		#region event handlers
		private void _OK_Click(object sender, EventArgs e)
		{
			// On a modal form, setting DialogResult closes it. The designer disables OK, and only
			// a non-null selection enables it.
			this.DialogResult = DialogResult.OK;
		}

		private void _Cancel_Click(object sender, EventArgs e)
		{
			// The Cancel button also carries DialogResult.Cancel and is the form's CancelButton,
			// so Escape closes the dialog too.
			this.Close();
		}
		#endregion // event handlers

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenNewReportForm));
			this._gblForm = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._subButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._centerPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._gridPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._reportsGridControl = new Caltavex.Protector.Admin.UI.Worlds.Reports.Controls.ReportsGridControl();
			this._gblButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this._gblForm)).BeginInit();
			this._subButtonsPanel.SuspendLayout();
			this._gridPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._gblButtons)).BeginInit();
			this.SuspendLayout();
			// 
			// _gblForm
			// 
			this._gblForm.ContainerControl = this;
			this._gblForm.SetConstraints(this._subButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.LowerLeft | Syncfusion.Windows.Forms.Tools.AnchorTypes.LowerRight, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this._subButtonsPanel.Controls.Add(this._buttonHelp);
			this._subButtonsPanel.Controls.Add(this._buttonOK);
			this._subButtonsPanel.Controls.Add(this._buttonCancel);
			this._subButtonsPanel.Location = new System.Drawing.Point(5, 311);
			this._gblForm.SetMinimumSize(this._subButtonsPanel, new System.Drawing.Size(614, 32));
			this._subButtonsPanel.Name = "_subButtonsPanel";
			this._gblForm.SetPreferredSize(this._subButtonsPanel, new System.Drawing.Size(614, 32));
			this._subButtonsPanel.PreferredSize = new System.Drawing.Size(614, 32);
			this._subButtonsPanel.Size = new System.Drawing.Size(614, 32);
			this._subButtonsPanel.TabIndex = 23;
			this._subButtonsPanel.UIStyle = Xceed.UI.UIStyle.MSN_Messenger_2003;
			// 
			// _buttonHelp
			// 
			this._gblButtons.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.LowerLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
			this._buttonHelp.Location = new System.Drawing.Point(5, 5);
			this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
			this._buttonHelp.Name = "_buttonHelp";
			this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
			this._buttonHelp.Pressed = false;
			this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
			this._buttonHelp.Size = new System.Drawing.Size(22, 22);
			this._buttonHelp.TabIndex = 3;
			// 
			// _buttonOK
			// 
			this._gblButtons.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.LowerRight, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._buttonOK.Enabled = false;
			this._buttonOK.HGap = 15;
			this._buttonOK.Location = new System.Drawing.Point(479, 4);
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Size = new System.Drawing.Size(50, 24);
			this._buttonOK.TabIndex = 1;
			this._buttonOK.Text = "OK";
			this._buttonOK.UIStyle = Xceed.UI.UIStyle.MSN_Messenger_2003;
			this._buttonOK.Click += new System.EventHandler(this._OK_Click);
			// 
			// _buttonCancel
			// 
			this._gblButtons.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.LowerRight, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.HGap = 15;
			this._buttonCancel.Location = new System.Drawing.Point(534, 4);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(75, 24);
			this._buttonCancel.TabIndex = 2;
			this._buttonCancel.Text = "Cancel";
			this._buttonCancel.UIStyle = Xceed.UI.UIStyle.MSN_Messenger_2003;
			this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
			// 
			// _centerPanel
			// 
			this._gblForm.SetConstraints(this._centerPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this._centerPanel.Location = new System.Drawing.Point(5, 230);
			this._gblForm.SetMinimumSize(this._centerPanel, new System.Drawing.Size(614, 81));
			this._centerPanel.Name = "_centerPanel";
			this._gblForm.SetPreferredSize(this._centerPanel, new System.Drawing.Size(614, 81));
			this._centerPanel.PreferredSize = new System.Drawing.Size(614, 81);
			this._centerPanel.Size = new System.Drawing.Size(614, 81);
			this._centerPanel.TabIndex = 24;
			this._centerPanel.UIStyle = Xceed.UI.UIStyle.MSN_Messenger_2003;
			// 
			// _gridPanel
			// 
			this._gblForm.SetConstraints(this._gridPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 5, 0), 0, 0, false));
			this._gridPanel.Controls.Add(this._reportsGridControl);
			this._gridPanel.Location = new System.Drawing.Point(5, 10);
			this._gblForm.SetMinimumSize(this._gridPanel, new System.Drawing.Size(614, 220));
			this._gridPanel.Name = "_gridPanel";
			this._gblForm.SetPreferredSize(this._gridPanel, new System.Drawing.Size(614, 220));
			this._gridPanel.PreferredSize = new System.Drawing.Size(614, 220);
			this._gridPanel.Size = new System.Drawing.Size(614, 220);
			this._gridPanel.TabIndex = 25;
			this._gridPanel.UIStyle = Xceed.UI.UIStyle.MSN_Messenger_2003;
			// 
			// _reportsGridControl
			// 
			this._reportsGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._reportsGridControl.Location = new System.Drawing.Point(0, 0);
			this._reportsGridControl.Name = "_reportsGridControl";
			this._reportsGridControl.Reports = null;
			this._reportsGridControl.Size = new System.Drawing.Size(614, 220);
			this._reportsGridControl.TabIndex = 0;
			// 
			// _gblButtons
			// 
			this._gblButtons.ContainerControl = this._subButtonsPanel;
			// 
			// OpenNewReportForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(624, 343);
			this.Controls.Add(this._gridPanel);
			this.Controls.Add(this._centerPanel);
			this.Controls.Add(this._subButtonsPanel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(500, 350);
			this.Name = "OpenNewReportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Open New Report";
			((System.ComponentModel.ISupportInitialize)(this._gblForm)).EndInit();
			this._subButtonsPanel.ResumeLayout(false);
			this._gridPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._gblButtons)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's component container is released here, and only on an explicit
			// Dispose.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion // Dispose

		#region class Strings
		/// <summary>
		/// Resource keys looked up in the assembly's Strings resource.
		/// </summary>
		private abstract class Strings
		{
			public const string OpenNewReportForm_OkButtonText	= "OpenNewReportForm_OkButtonText";
			public const string OpenNewReportForm_CancelButtonText	= "OpenNewReportForm_CancelButtonText";
			public const string OpenNewReportForm_DialogTitle	= "OpenNewReportForm_DialogTitle";
		}
		#endregion // class Strings

		private void _reportsGridControl_OnReportLaunched(ProtectorReport report)
		{
			_report = report;
			// Reuses the OK handler to close with DialogResult.OK, whether or not the OK button is
			// enabled.
			_OK_Click(null, null);
		}

		private void _reportsGridControl_OnSelectionChanged(ProtectorReport report)
		{
			_report = report;
			// A null selection disables OK, so the dialog cannot be accepted without a report.
			_buttonOK.Enabled = report != null;
		}
	}
}
