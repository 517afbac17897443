/*
 * Shows a one-line localized summary of a schedule beside a settings button, and reports button
 * presses through the Clicked event with the tag given at construction. The resource manager and
 * keys must be stored before Info is set, because the Info setter formats the label from them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Xceed.Grid.Collections;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports.Controls
{
	public class LabeledButton : UserControl
	{
		#region Construction

		public LabeledButton(ScheduleGridInfo schedInfo, ResourceManager resourceManager, string scheduleSummaryKey, string buttonTextKey, object tag)
		{
		    InitializeComponent();
			// InitializeComponent turns AutoSize on, and switching it off here lets the label's
			// size come from the layout rather than from its text.
			lblSchedule.AutoSize = false;

			this._resourceManager = resourceManager;
			this._scheduleSummaryKey = scheduleSummaryKey;
			this._buttonTextKey = buttonTextKey;
			this._tag = tag;
			this.btnSettings.Text = LocalizationUtils.GetString(this._resourceManager, this._buttonTextKey);

			this.Info = schedInfo;
		}

		#endregion
		#region Properties
		public ScheduleGridInfo Info
		{
			get
			{
				return this._schedInfo;
			}
			set
			{
				this._schedInfo = value;
				// A negative interval blanks the label and skips both resource lookups.
				if(this._schedInfo.TimeInterval < 0)
				{
					this.lblSchedule.Text = string.Empty;
					return;
				}
				// The unit value's name is itself a resource key. Its localized text and the
				// interval then fill the summary format, so interval 3 with a unit named Hours
				// formats the summary string with 3 and the localized text for Hours.
				string sTimeUnit = LocalizationUtils.GetString(this._resourceManager, this._schedInfo.TimeUnit.ToString());
				this.lblSchedule.Text = LocalizationUtils.GetString(this._resourceManager, this._scheduleSummaryKey, this._schedInfo.TimeInterval, sTimeUnit);
			}
		}

		public bool ShowButton
		{
			get
			{
				return this.btnSettings.Visible;
			}
			set
			{
				this.btnSettings.Visible = value;
			}
		}
		#endregion
		#region Events
		public delegate void ButtonClicked(object tag);
		public event ButtonClicked Clicked; 
		#endregion
		#region Private fields
		private ScheduleGridInfo _schedInfo;
		private ResourceManager _resourceManager;
		private string _scheduleSummaryKey;
		private string _buttonTextKey;
		private object _tag;
		#endregion
		#region Windows generated code
		private System.ComponentModel.IContainer components;

		private GridBagLayout layoutManager;
		private LayoutLabel lblSchedule;
		private LayoutXPButton btnSettings;
		#endregion
		#region Event handlers
		private void btnSettings_Click(object sender, System.EventArgs e)
		{
			// Hands back the tag object given to the constructor, so one handler can serve several
			// of these controls and tell them apart.
			this.Clicked(this._tag);
		} 
		#endregion
		#region InitializeComponent
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			layoutManager = new Syncfusion.Windows.Forms.Tools.GridBagLayout(components);
			lblSchedule = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			btnSettings = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			((System.ComponentModel.ISupportInitialize)layoutManager).BeginInit();
			this.SuspendLayout();
			// 
			// layoutManager
			// 
			((Syncfusion.Windows.Forms.Tools.LayoutManager)layoutManager).ContainerControl = this;
			// 
			// lblSchedule
			// 
			((Control)lblSchedule).AutoSize = true;
			layoutManager.SetConstraints(lblSchedule, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			((Control)lblSchedule).Location = new System.Drawing.Point(5, 4);
			((Syncfusion.Windows.Forms.Tools.LayoutManager)layoutManager).SetMinimumSize(lblSchedule, new System.Drawing.Size(0, 13));
			((Control)lblSchedule).Name = "lblSchedule";
			((Syncfusion.Windows.Forms.Tools.LayoutManager)layoutManager).SetPreferredSize(lblSchedule, new System.Drawing.Size(0, 13));
			((Control)lblSchedule).Size = new System.Drawing.Size(0, 13);
			((Control)lblSchedule).TabIndex = 57;
			((Label)lblSchedule).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnSettings
			// 
			layoutManager.SetConstraints(btnSettings, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			btnSettings.HGap = 15;
			((Control)btnSettings).Location = new System.Drawing.Point(101, 2);
			((Syncfusion.Windows.Forms.Tools.LayoutManager)layoutManager).SetMinimumSize(btnSettings, new System.Drawing.Size(44, 18));
			((Control)btnSettings).Name = "btnSettings";
			((Control)btnSettings).Size = new System.Drawing.Size(44, 18);
			((Control)btnSettings).TabIndex = 58;
			((Control)btnSettings).Text = "...";
			((Xceed.UI.ThemedControl)btnSettings).UIStyle = Xceed.UI.UIStyle.Whidbey;
			((Control)btnSettings).Click += new System.EventHandler(btnSettings_Click);
			// 
			// LabeledButton
			// 
			this.Controls.Add(btnSettings);
			this.Controls.Add(lblSchedule);
			this.Name = "LabeledButton";
			this.Size = new System.Drawing.Size(150, 22);
			((System.ComponentModel.ISupportInitialize)layoutManager).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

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
	}
}
