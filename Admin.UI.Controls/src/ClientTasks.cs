/*
 * Shows one grid row per computer and task description for the tasks of an IProgressSampler, and
 * polls the sampler on a timer to update each row's status and a progress bar that counts finished
 * rows. UpdateTasks resets the timer, rebuilds the row map when it is null, adds a Pending row for
 * each task in the sampler's table, sets the bar maximum to the row count and starts polling. Each
 * tick passes the failed, succeeded and handled samples to _SetTaskInfo, which finds or adds the
 * row by its key, writes the status index and details, and counts a row once when it first
 * finishes. _hostRowByHostID, _finishedRowIndexes and _gridDataTable are the shared state. The
 * Close button, the closing event and a socket error all reach _Close, which hides the form and
 * nulls the map so the next UpdateTasks starts over, while Localize switches texts from enum names
 * to resource strings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Data;

using System.Windows.Forms;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Resources;
using Caltavex.Common.Domain;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Controls.Layout;
using Xceed.Grid;

namespace Caltavex.Protector.Admin.UI.Controls.Domain 
{
	/// <summary>
	/// Window that follows client tasks from an IProgressSampler. Closing only hides it, and the
	/// next UpdateTasks call fills it again.
	/// </summary>
	public class ClientTasks : System.Windows.Forms.Form
	{
		#region localization

		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString with _resourceMgr; each constant's
		/// value is its own name.
		/// </summary>
		private abstract class Strings
		{
			public const string ClientTasks							= "ClientTasks";
	  
			public const string ClientTasks_stopBtn					= "ClientTasks_stopBtn";
			public const string ClientTasks_closeBtn				= "ClientTasks_closeBtn";

			public const string ClientTasks_grid_Columns_ComputerName		= "ClientTasks_grid_Columns_ComputerName";
			public const string ClientTasks_grid_Columns_TaskDescription	= "ClientTasks_grid_Columns_TaskDescription";
			public const string ClientTasks_grid_Columns_Status				= "ClientTasks_grid_Columns_Status";
			public const string ClientTasks_grid_Columns_Details			= "ClientTasks_grid_Columns_Details";

			public const string ClientTasks_TaskDetailedStatus_Pending			= "ClientTasks_TaskDetailedStatus_Pending";
			public const string ClientTasks_TaskDetailedStatus_CollectingLog	= "ClientTasks_TaskDetailedStatus_CollectingLog";
			public const string ClientTasks_TaskDetailedStatus_Pushing			= "ClientTasks_TaskDetailedStatus_Pushing";
			public const string ClientTasks_TaskDetailedStatus_Completed		= "ClientTasks_TaskDetailedStatus_Completed";
			public const string ClientTasks_TaskDetailedStatus_FailedToCollect	= "ClientTasks_TaskDetailedStatus_FailedToCollect";
			public const string ClientTasks_TaskDetailedStatus_FailedToPush		= "ClientTasks_TaskDetailedStatus_FailedToPush";

			public const string ClientTasks_TaskDescription_SubmitLogs = "ClientTasks_TaskDescription_SubmitLogs";
			public const string ClientTasks_TaskDescription_UpdatePolicy = "ClientTasks_TaskDescription_UpdatePolicy";
			public const string ClientTasks_TaskDescription_InitOTP = "ClientTasks_TaskDescription_InitOTP";
			public const string ClientTasks_TaskDescription_HelpOnError = "ClientTasks_TaskDescription_HelpOnError";

			public const string ClientTasks_Error_Communication 					= "ClientTasks_Error_Communication";
		}
		#endregion
	
		#region members

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Sampler polled on each tick. UpdateTasks sets it and may set it to null, and in that
		/// case the timer is not enabled.
		/// </summary>
		private Caltavex.Utils.Tasks.IProgressSampler _progress;

		/// <summary>
		/// The order must match the columns added in _CreateGridDataSource, because cells are
		/// addressed by casting these values to int. HostID is hidden and never filled.
		/// </summary>
		private enum GridColumns
		{
			ComputerName, 
			TaskDescription,
			Status,
			Details,
			HostID
		};
		
		/// <summary>
		/// These values are stored in the int Status column and used as indexes into
		/// _GetStatusString's list and _statusImageList; _GetStatusIndex picks one from a task's
		/// status and notification.
		/// </summary>
		private enum TaskDetailedStatus
		{
			Pending,
			CollectingLog, 
			Pushing, 
			Completed,
			FailedToCollect,
			FailedToPush
		};

		/// <summary>
		/// Bound to _grid as its data source. A row's index here is also used as its index into
		/// _grid.DataRows.
		/// </summary>
		private System.Data.DataTable _gridDataTable = null;
		/// <summary>
		/// Maps computer name plus localized description to a row index in _gridDataTable. It is
		/// null before the first UpdateTasks and after _Close, and UpdateTasks takes null as the
		/// signal to clear the table.
		/// </summary>
		private Hashtable _hostRowByHostID;
		/// <summary>
		/// Row indexes already counted on the progress bar, so a row reported as Succeeded or
		/// Failed again on later ticks adds no second step. Cleared only when UpdateTasks rebuilds
		/// the map.
		/// </summary>
		private Hashtable _finishedRowIndexes = new Hashtable();
		private object _gridLock = new object();
		/// <summary>
		/// Null until Localize runs; while null, descriptions and status texts use enum names.
		/// </summary>
		private System.Resources.ResourceManager _resourceMgr = null;
		#endregion
	
		#region Designer generated code

		System.Windows.Forms.Panel _bottomPanel;
		System.Windows.Forms.Panel _mainPanel;
		Caltavex.UI.Common.Controls.Layout.LayoutXPButton _stopBtn;
		Caltavex.UI.Common.Controls.Layout.LayoutXPButton _closeBtn;
		Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		Syncfusion.Windows.Forms.Tools.GridBagLayout _bottomGridBagLayout;
		Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
		Xceed.Grid.GridControl _grid;
		Xceed.Grid.ColumnManagerRow columnManagerRow1;
		Xceed.Grid.DataRow dataRowTemplate1;
		System.Windows.Forms.Timer _progressTimer;
		Syncfusion.Windows.Forms.Tools.ProgressBarAdv _progressBar;
		System.Windows.Forms.ImageList _statusImageList;

		Caltavex.UI.Common.Controls.Basic.HelpButton _helpImageBtn;
		Caltavex.UI.Common.Controls.Basic.HelpLink lnkHelp;

		/// <summary>
		/// Builds the controls and wires Closing, the timer Tick, grid Resize and progress bar
		/// ValueChanged. The stop button starts hidden and disabled, and the close button is also
		/// the form's CancelButton, so pressing Escape clicks it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientTasks));
			this._bottomPanel = new System.Windows.Forms.Panel();
			this._stopBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._helpImageBtn = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this._closeBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._mainPanel = new System.Windows.Forms.Panel();
			this._progressBar = new Syncfusion.Windows.Forms.Tools.ProgressBarAdv();
			this._grid = new Xceed.Grid.GridControl();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this._bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._progressTimer = new System.Windows.Forms.Timer(this.components);
			this._statusImageList = new System.Windows.Forms.ImageList(this.components);
			this.lnkHelp = new Caltavex.UI.Common.Controls.Basic.HelpLink();
			this._bottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
			this._mainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._progressBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _bottomPanel
			// 
			this._bottomPanel.Controls.Add(this.lnkHelp);
			this._bottomPanel.Controls.Add(this._stopBtn);
			this._bottomPanel.Controls.Add(this._helpImageBtn);
			this._bottomPanel.Controls.Add(this._closeBtn);
			this._bottomPanel.Location = new System.Drawing.Point(5, 292);
			this._bottomPanel.Name = "_bottomPanel";
			this._mainBorderLayout.SetPosition(this._bottomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
			this._mainBorderLayout.SetPreferredSize(this._bottomPanel, new System.Drawing.Size(200, 35));
			this._bottomPanel.Size = new System.Drawing.Size(673, 35);
			this._bottomPanel.TabIndex = 0;
			// 
			// _stopBtn
			// 
			this._bottomGridBagLayout.SetConstraints(this._stopBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 3, 0), 0, 0, false));
			this._stopBtn.Enabled = false;
			this._stopBtn.HGap = 15;
			this._stopBtn.Location = new System.Drawing.Point(539, 5);
			this._stopBtn.Name = "_stopBtn";
			this._stopBtn.Size = new System.Drawing.Size(61, 25);
			this._stopBtn.TabIndex = 4;
			this._stopBtn.Text = "Stop";
			this._stopBtn.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this._stopBtn.Visible = false;
			// 
			// _helpImageBtn
			// 
			this._bottomGridBagLayout.SetConstraints(this._helpImageBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._helpImageBtn.Disable = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.Disable")));
			this._helpImageBtn.Location = new System.Drawing.Point(0, 5);
			this._bottomGridBagLayout.SetMinimumSize(this._helpImageBtn, new System.Drawing.Size(24, 24));
			this._helpImageBtn.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.MouseOver")));
			this._helpImageBtn.Name = "_helpImageBtn";
			this._helpImageBtn.Normal = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.Normal")));
			this._bottomGridBagLayout.SetPreferredSize(this._helpImageBtn, new System.Drawing.Size(24, 24));
			this._helpImageBtn.Pressed = false;
			this._helpImageBtn.Selected = ((System.Drawing.Image)(resources.GetObject("_helpImageBtn.Selected")));
			this._helpImageBtn.Size = new System.Drawing.Size(24, 24);
			this._helpImageBtn.TabIndex = 3;
			// 
			// _closeBtn
			// 
			this._bottomGridBagLayout.SetConstraints(this._closeBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 0, 0), 0, 0, false));
			this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._closeBtn.HGap = 15;
			this._closeBtn.Location = new System.Drawing.Point(606, 5);
			this._closeBtn.Name = "_closeBtn";
			this._closeBtn.Size = new System.Drawing.Size(67, 25);
			this._closeBtn.TabIndex = 4;
			this._closeBtn.Text = "Close";
			this._closeBtn.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this._closeBtn.Click += new System.EventHandler(this._closeBtn_Click);
			// 
			// _mainBorderLayout
			// 
			this._mainBorderLayout.BottomMargin = 5;
			this._mainBorderLayout.ContainerControl = this;
			this._mainBorderLayout.HGap = 0;
			this._mainBorderLayout.HorzFarMargin = 5;
			this._mainBorderLayout.HorzNearMargin = 5;
			this._mainBorderLayout.TopMargin = 5;
			this._mainBorderLayout.VGap = 0;
			// 
			// _mainPanel
			// 
			this._mainPanel.Controls.Add(this._progressBar);
			this._mainPanel.Controls.Add(this._grid);
			this._mainPanel.Location = new System.Drawing.Point(5, 5);
			this._mainPanel.Name = "_mainPanel";
			this._mainBorderLayout.SetPosition(this._mainPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._mainBorderLayout.SetPreferredSize(this._mainPanel, new System.Drawing.Size(200, 100));
			this._mainPanel.Size = new System.Drawing.Size(673, 287);
			this._mainPanel.TabIndex = 1;
			// 
			// _progressBar
			// 
			this._progressBar.BackGradientEndColor = System.Drawing.Color.White;
			this._progressBar.BackGradientStartColor = System.Drawing.Color.LightGray;
			this._progressBar.BackMultipleColors = new System.Drawing.Color[0];
			this._progressBar.BackSegments = false;
			this._progressBar.BackTubeEndColor = System.Drawing.Color.White;
			this._progressBar.BackTubeStartColor = System.Drawing.Color.LightGray;
			this._progressBar.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
			this._progressBar.BorderColor = System.Drawing.Color.Black;
			this._mainGridBagLayout.SetConstraints(this._progressBar, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 5), 0, 0, false));
			this._progressBar.CustomWaitingRender = false;
			this._progressBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this._progressBar.FontColor = System.Drawing.Color.White;
			this._progressBar.ForegroundImage = null;
			this._progressBar.GradientEndColor = System.Drawing.Color.FromArgb(247, 148, 29);
			this._progressBar.GradientStartColor = System.Drawing.Color.FromArgb(254, 239, 210);
			this._progressBar.Location = new System.Drawing.Point(5, 259);
			this._mainGridBagLayout.SetMinimumSize(this._progressBar, new System.Drawing.Size(356, 23));
			this._progressBar.MultipleColors = new System.Drawing.Color[0];
			this._progressBar.Name = "_progressBar";
			this._mainGridBagLayout.SetPreferredSize(this._progressBar, new System.Drawing.Size(356, 23));
			this._progressBar.ProgressFallbackStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Gradient;
			this._progressBar.ProgressStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Gradient;
			this._progressBar.SegmentWidth = 12;
			this._progressBar.Size = new System.Drawing.Size(663, 23);
			this._progressBar.TabIndex = 2;
			this._progressBar.Text = "progressBarAdv1";
			this._progressBar.TextStyle = Syncfusion.Windows.Forms.Tools.ProgressBarTextStyles.Custom;
			this._progressBar.ThemesEnabled = false;
			this._progressBar.TubeEndColor = System.Drawing.Color.Black;
			this._progressBar.TubeStartColor = System.Drawing.Color.Red;
			this._progressBar.Value = 0;
			this._progressBar.WaitingGradientWidth = 400;
			this._progressBar.ValueChanged += new Syncfusion.Windows.Forms.Tools.ProgressBarValueChangedEventHandler(this._progressBar_ValueChanged);
			// 
			// _grid
			// 
			this._grid.AllowCellNavigation = false;
			this._mainGridBagLayout.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 5), 0, 0, false));
			this._grid.DataRowTemplate = this.dataRowTemplate1;
			this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
			this._grid.HideSelection = true;
			this._grid.Location = new System.Drawing.Point(5, 5);
			this._mainGridBagLayout.SetMinimumSize(this._grid, new System.Drawing.Size(0, 0));
			this._grid.Name = "_grid";
			this._mainGridBagLayout.SetPreferredSize(this._grid, new System.Drawing.Size(0, 0));
			this._grid.RowSelectorPane.Visible = false;
			this._grid.ScrollBars = Xceed.Grid.GridScrollBars.None;
			this._grid.Size = new System.Drawing.Size(663, 244);
			this._grid.TabIndex = 1;
			this._grid.Resize += new System.EventHandler(this._grid_Resize);
			// 
			// columnManagerRow1
			// 
			this.columnManagerRow1.AllowColumnReorder = false;
			// 
			// _bottomGridBagLayout
			// 
			this._bottomGridBagLayout.ContainerControl = this._bottomPanel;
			// 
			// _mainGridBagLayout
			// 
			this._mainGridBagLayout.ContainerControl = this._mainPanel;
			// 
			// _progressTimer
			// 
			this._progressTimer.Tick += new System.EventHandler(this._progressTimer_Tick);
			// 
			// _statusImageList
			// 
			this._statusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_statusImageList.ImageStream")));
			this._statusImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._statusImageList.Images.SetKeyName(0, "");
			this._statusImageList.Images.SetKeyName(1, "");
			this._statusImageList.Images.SetKeyName(2, "");
			this._statusImageList.Images.SetKeyName(3, "");
			this._statusImageList.Images.SetKeyName(4, "");
			this._statusImageList.Images.SetKeyName(5, "");
			// 
			// lnkHelp
			// 
			this.lnkHelp.AutoSize = true;
			this._bottomGridBagLayout.SetConstraints(this.lnkHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lnkHelp.Location = new System.Drawing.Point(249, 11);
			this.lnkHelp.Name = "lnkHelp";
			this.lnkHelp.Size = new System.Drawing.Size(64, 13);
			this.lnkHelp.TabIndex = 5;
			this.lnkHelp.TabStop = true;
			this.lnkHelp.Text = "linkLabel1";
			// 
			// ClientTasks
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this._closeBtn;
			this.ClientSize = new System.Drawing.Size(683, 332);
			this.Controls.Add(this._mainPanel);
			this.Controls.Add(this._bottomPanel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ClientTasks";
			this.Text = "Client Tasks";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ClientTasks_Closing);
			this._bottomPanel.ResumeLayout(false);
			this._bottomPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
			this._mainPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._progressBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region c'tor

		public ClientTasks()
		{
			// Must run first, because _CreateGridDataSource uses _grid and _statusImageList. The
			// map stays null here, so the first UpdateTasks creates it.
			InitializeComponent();
			Icon = ControlUtils.CompanyIcon;
			_CreateGridDataSource();
			_SetGridVisibility();
			
			lnkHelp.HelpTopic = HelpTopics.ClientsWorld.WhatIfTaskFails;
			_helpImageBtn.HelpTopic = HelpTopics.ClientsWorld.ClientTaskProgress;
		}

	
		#endregion

		#region dispose
		
		/// <summary>
		/// components holds the layouts, the image list and every timer, including those
		/// _ResetTimer creates, so all are disposed here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}							
			}

			base.Dispose( disposing );
		}

		#endregion Dispose

		#region event handlers
		
		private void ClientTasks_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The form is kept for reuse. The close is cancelled and _Close hides it and clears
			// its state, so the next UpdateTasks starts a fresh grid.
			e.Cancel = true;
			_Close();
		}
		private void _grid_Resize(object sender, System.EventArgs e)
		{
			_Resize();
		}
		private void _progressTimer_Tick(object sender, System.EventArgs e)
		{
			try
			{
				// Samples are applied in this order, failed, succeeded, then handled. When a task
				// comes back in more than one list, the last list decides its row's status and
				// details.
				_SetTasksInfo(_progress.SampleFailed());
				_SetTasksInfo(_progress.SampleSucceeded());
				_SetTasksInfo(_progress.SampleHandled());
				
				_SetDetailsWidth();

			}
			catch (System.Net.Sockets.SocketException)
			{
				// Only a socket error is handled: polling stops, an error message is shown and the
				// form closes through _Close. Any other exception passes out of this handler.
				_progressTimer.Stop();
				MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_Error_Communication), LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks));
				_closeBtn_Click(sender, e);
			}
		}



		private void _closeBtn_Click(object sender, System.EventArgs e)
		{
			_Close();
		}
		private void _progressBar_ValueChanged(object sender, Syncfusion.Windows.Forms.Tools.ProgressBarValueChangedEventArgs e)
		{
			// Label shows value over maximum, for example "3/10".
			e.Text = string.Format("{0}/{1}",_progressBar.Value.ToString(), _progressBar.Maximum);
			e.Handled = true;
		}

		#endregion

		#region private helper methods

		/// <summary>
		/// Runs at the start of each UpdateTasks, before the sampler is replaced. The stopped timer
		/// is not disposed here; it stays in components until the form is disposed.
		/// </summary>
		private void _ResetTimer()
		{
			_progressTimer.Stop();
			// Interval is never set, so it is the default 100 ms and this blocks the UI thread for
			// 200 ms.
			System.Threading.Thread.Sleep(_progressTimer.Interval * 2);
			// A new timer replaces the stopped one. It stays off until UpdateTasks enables it, and
			// it belongs to components, so it is disposed with the form.
			_progressTimer = null;
			_progressTimer = new System.Windows.Forms.Timer(components);
			_progressTimer.Tick += new System.EventHandler(_progressTimer_Tick);
		}
		private void _ResetProgress(int size)
		{
			// Keeps the current value. _Close sets it back to 0, so a reopened window starts from
			// zero.
			int progressBarValue = _progressBar.Value;
			
			// For example, 4 rows with value 0 give "0/4", and a later call with 5 rows and value
			// 2 gives "2/5".
			_progressBar.Minimum = 0;
			_progressBar.Maximum = size;
			// Stepping the value away and back makes it change even when it is unchanged, so
			// ValueChanged rewrites the label with the new maximum.
			_progressBar.Value = -1;
			_progressBar.Value = progressBarValue;
			_progressBar.Text = string.Format("{0}/{1}",_progressBar.Value.ToString(), size);
		}
		/// <summary>
		/// Combines the sampler status and the notification into a TaskDetailedStatus index. For
		/// example, Started with GET_LOG gives 1 (CollectingLog), Failed with UPDATE_POLICY gives 5
		/// (FailedToPush), and Succeeded gives 3 for any notification.
		/// </summary>
		private int _GetStatusIndex(Caltavex.Utils.Tasks.TaskStatus status, Caltavex.Common.Domain.ClientNotifications ClientNotifications)
		{
			// Anything not matched below shows as Pending. This includes a Started or Failed task
			// for other notifications, such as INITIATE_OTP_CONN.
			int statusIndex = 0;

			switch (status)
			{
				// "Pending" status
				case  Caltavex.Utils.Tasks.TaskStatus.Pending:
					statusIndex = (int)TaskDetailedStatus.Pending;
					break;

				case Caltavex.Utils.Tasks.TaskStatus.Started:
					switch ((ClientNotifications))
					{
							// "Collecting Log" status
						case ClientNotifications.GET_LOG:
							statusIndex = (int)TaskDetailedStatus.CollectingLog;
							break;

							// "Pushing" status
						case	ClientNotifications.RETRIEVE_ALL_POLICIES:
						case	ClientNotifications.UPDATE_CONFIG:
						case	ClientNotifications.UPDATE_POLICY:
						case	ClientNotifications.CLIENT_SYNC_REQUEST:
							statusIndex = (int)TaskDetailedStatus.Pushing;
							break;

						}
					break;
				case  Caltavex.Utils.Tasks.TaskStatus.Succeeded:

					// "Completed" status
					statusIndex = (int)TaskDetailedStatus.Completed;
					break;

				case  Caltavex.Utils.Tasks.TaskStatus.Failed:
					switch ((ClientNotifications))
					{
							// "Failed to Collect Log" status
						case ClientNotifications.GET_LOG:
							statusIndex = (int)TaskDetailedStatus.FailedToCollect;

							break;

							// "Failed to Push" status
						case ClientNotifications.RETRIEVE_ALL_POLICIES:
						case ClientNotifications.UPDATE_CONFIG:
						case ClientNotifications.UPDATE_POLICY:
						case ClientNotifications.CLIENT_SYNC_REQUEST:
							statusIndex = (int)TaskDetailedStatus.FailedToPush;
							break;

						}
					break;
			}

			return statusIndex;
		}
		
		/// <summary>
		/// Applies one sampled task to its row. A task whose key is not yet in the map gets a new
		/// row with its own details, while rows from UpdateTasks start with empty details. Status
		/// and details are rewritten on every sample, so the last sample seen sets them.
		/// </summary>
		private void _SetTaskInfo(Caltavex.Utils.Tasks.ITask task)
		{
			if(!_hostRowByHostID.ContainsKey(task.Name + _ClientNotifications2LocalizedString(task.Description)))
			{
				_AddTaskToGrid(task.Name, task.Description, task.Details);
			}
			
			// The row is looked up by computer name plus localized description. Notifications that
			// share a description, such as UPDATE_CONFIG and UPDATE_POLICY, update the same row.
			int hostRowIndex = (int)_hostRowByHostID[task.Name + _ClientNotifications2LocalizedString(task.Description)];

			if(_hostRowByHostID.ContainsKey(task.Name + _ClientNotifications2LocalizedString(task.Description)))
			{
				// Enum.Parse throws if the description is not a ClientNotifications name.
				_grid.DataRows[hostRowIndex].Cells[(int)GridColumns.Status].Value = (this._GetStatusIndex(task.Status, (Caltavex.Common.Domain.ClientNotifications)Enum.Parse(typeof(ClientNotifications), task.Description)));
				_grid.DataRows[hostRowIndex].Cells[(int)GridColumns.Details].Value = task.Details; ;
			}

			switch (task.Status)
			{
				case Caltavex.Utils.Tasks.TaskStatus.Succeeded:
				case Caltavex.Utils.Tasks.TaskStatus.Failed:
					// One step for each row the first time it finishes. The maximum is the
					// number of distinct rows, for example 4 rows that all finish give
					// "4/4".
					if (!_finishedRowIndexes.ContainsKey(hostRowIndex))
					{
						_finishedRowIndexes[hostRowIndex] = true;
						// Raising Value fires ValueChanged, which rewrites the label with the new
						// count.
						_progressBar.Value++;
					}
					break;
			}
		}
		/// <summary>
		/// Tasks are applied in list order, so a later task with the same key overwrites an earlier
		/// one's status and details.
		/// </summary>
		private void _SetTasksInfo(IList tasks)
		{
			foreach (ITask task in tasks)
			{
				_SetTaskInfo(task);
			}
		}

		private string _ClientNotifications2LocalizedString(string message)
		{
			// Enum.Parse throws ArgumentException for a string that is not a ClientNotifications
			// name, and the exception reaches the caller because the tick catches only
			// SocketException.
			ClientNotifications notification = (ClientNotifications)Enum.Parse(typeof(ClientNotifications), message);
			return _ClientNotifications2LocalizedString(notification);
		}
		private string _ClientNotifications2LocalizedString(ClientNotifications message)
		{
			// Before Localize the enum name is used. Row keys built before and after localization
			// therefore differ.
			if(_resourceMgr == null)
			{
				return message.ToString();
			}

			// The older notifications listed last, and any value not listed, leave this empty.
			// Their row key is then the computer name alone, so they all share one row per
			// computer.
			string returnedValue = "";
			switch(message)
			{
				case ClientNotifications.GET_LOG:
					returnedValue = LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDescription_SubmitLogs);
					break;

				case ClientNotifications.RETRIEVE_ALL_POLICIES:
				case ClientNotifications.UPDATE_CONFIG:
				case ClientNotifications.UPDATE_POLICY:
				case ClientNotifications.CLIENT_SYNC_REQUEST:
					returnedValue = LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDescription_UpdatePolicy);
					break;

				case ClientNotifications.INITIATE_OTP_CONN:
					returnedValue = LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDescription_InitOTP);
					break;

				//take care for old notifications 
				case ClientNotifications.SERVICE_STOP_MSG:
				case ClientNotifications.NOTIFY_CACHE_CLEAR:
      	case ClientNotifications.OTP_KEY_STOLEN:
				case ClientNotifications.RELOAD_OTP_KEYS:
					break;
			}
			return returnedValue;
		}

		private ArrayList _GetStatusString()
		{
			// The order must match TaskDetailedStatus and the images in _statusImageList, because
			// the Status cell holds the index into both.
			ArrayList strings = new ArrayList(Enum.GetValues(typeof(TaskDetailedStatus)).Length);
			
			if (_resourceMgr != null)
			{
				strings.Add(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDetailedStatus_Pending));
				strings.Add(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDetailedStatus_CollectingLog));
				strings.Add(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDetailedStatus_Pushing));
				strings.Add(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDetailedStatus_Completed));
				strings.Add(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDetailedStatus_FailedToCollect));
				strings.Add(LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDetailedStatus_FailedToPush));
			}
			else
			{
				strings.Add(TaskDetailedStatus.Pending.ToString());
				strings.Add(TaskDetailedStatus.CollectingLog.ToString());
				strings.Add(TaskDetailedStatus.Pushing.ToString());
				strings.Add(TaskDetailedStatus.Completed.ToString());
				strings.Add(TaskDetailedStatus.FailedToCollect.ToString());
				strings.Add(TaskDetailedStatus.FailedToPush.ToString());
			}
			return strings;
		}
		private void _CreateGridDataSource()
		{
			// Columns are added in GridColumns order under those names, so index and name lookups
			// find the same column. Status is typed int so it can hold a TaskDetailedStatus index.
			_gridDataTable = new System.Data.DataTable();
			_gridDataTable.Columns.Add(GridColumns.ComputerName.ToString(), typeof(string));
			_gridDataTable.Columns.Add(GridColumns.TaskDescription.ToString(), typeof(string));
			_gridDataTable.Columns.Add(GridColumns.Status.ToString(), typeof(int));
			_gridDataTable.Columns.Add(GridColumns.Details.ToString(), typeof(string));
			_gridDataTable.Columns.Add(GridColumns.HostID.ToString(), typeof(string));

			GridableImageList imageList = new GridableImageList(true);
			imageList.Images = _statusImageList;
			imageList.Strings = this._GetStatusString();
			imageList.TextFont = _grid.Font;
			// Binding the table creates the grid columns, so Localize and _Resize can index them
			// afterwards.
			_grid.DataSource = _gridDataTable;
			// Status cells show the image and the text at the stored index.
			_grid.Columns[(int)GridColumns.Status].CellViewer = imageList;
			_grid.Columns[GridColumns.HostID.ToString()].Visible = false;
			// The Status column is as wide as the image list's preferred width plus 45 pixels of
			// padding. _Resize applies the same rule.
			_grid.Columns[GridColumns.Status.ToString()].Width = imageList.PreferredSize.Width + 45;

			foreach (Column column in this._grid.Columns)
			{
				column.CanBeGrouped = false;
			
			}
		}
		/// <summary>
		/// Applies the shared grid style and replaces the designer's progress bar gradient colors.
		/// </summary>
		private void _SetGridVisibility()
		{
			ControlUtils.SetGridStyle(_grid);
			_progressBar.GradientStartColor = Caltavex.UI.Common.Utils.ControlUtils.GridSelectionBackColor;
			_progressBar.GradientEndColor = System.Drawing.Color.FromArgb( 144, 170, 27 );
		}
		/// <summary>
		/// Runs on grid resize and after each UpdateTasks, and does nothing before the table is
		/// bound. The cast assumes that any column with a CellViewer holds a GridableImageList, as
		/// Status does. HostID is hidden and not counted.
		/// </summary>
		private void _Resize()
		{
			if ( _grid.Columns.Count > 0 )
			{
				int sum = 0;
				foreach ( Column column in _grid.Columns )
				{
					if ( column.Visible )
					{
						if ( column.CellViewer != null )
						{
							column.Width = ((GridableImageList)column.CellViewer).PreferredSize.Width + 45;
							sum += ((GridableImageList)column.CellViewer).PreferredSize.Width + 45;
						}
						else
						{
							// Each plain visible column counts its width plus 4.
							sum += column.Width + 4;
						}
					}
				}
				// Details takes up the difference. For example, Width 683 gives 653, and a sum of
				// 600 widens Details by 53. It shrinks only when the result stays at or above its
				// MinWidth, otherwise it is left as is.
				int gridWidth = Width - 30;

				// Width is the form's own width, so the columns follow the window rather than the
				// grid control.
				if (sum > gridWidth && _grid.Columns[(int)GridColumns.Details].MinWidth <= _grid.Columns[(int)GridColumns.Details].Width - (sum - gridWidth))
				{
					_grid.Columns[(int)GridColumns.Details].Width -= (sum - gridWidth);
				}

				if (sum < gridWidth)
				{
					_grid.Columns[(int)GridColumns.Details].Width += gridWidth - sum;
				}
			}
		}
		/// <summary>
		/// UpdateTasks passes empty details. _SetTaskInfo passes the task's details and then writes
		/// them again itself.
		/// </summary>
		private void _AddTaskToGrid(string taskName, string taskDescription, string details)
		{
			System.Data.DataRow  row = null; 
			
			// The check for an existing key and the add happen together, so a row is added only
			// once per key.
			lock (_gridLock)
			{
				if(!_hostRowByHostID.ContainsKey(taskName + _ClientNotifications2LocalizedString(taskDescription)))
				{
					row = _gridDataTable.NewRow();
					row[(int)GridColumns.ComputerName] = taskName;
					row[(int)GridColumns.TaskDescription] = _ClientNotifications2LocalizedString(taskDescription);	
					row[(int)GridColumns.Status] = (int)TaskDetailedStatus.Pending;
					row[(int)GridColumns.Details] = details;
					// Rows.Count before Add is the new row's index. This holds because rows are
					// only appended, and the table and map are cleared together.
					_hostRowByHostID[taskName + _ClientNotifications2LocalizedString(taskDescription)] = _gridDataTable.Rows.Count;
					_gridDataTable.Rows.Add(row);
					_SetDetailsWidth();
				}
			}
		}

		/// <summary>
		/// Stops polling, asks the sampler to drop its old tasks, and resets the map and the bar
		/// before hiding. _finishedRowIndexes and the table rows stay until the next UpdateTasks
		/// clears them.
		/// </summary>
		private void _Close()
		{
			_progressTimer.Stop();
			System.Threading.Thread.Sleep(_progressTimer.Interval * 2);
			try
			{
				// Failures here are ignored so the window still hides.
				if (_progress != null)
					_progress.ClearOldTasks();
			}
			catch
			{}
			if (_hostRowByHostID != null)
				_hostRowByHostID.Clear();
			// A null map tells the next UpdateTasks to clear the table and rebuild it.
			_hostRowByHostID = null;
			_progressBar.Value = 0;
			Hide();
		}

		private void _SetDetailsWidth()
		{
		}

		#endregion

		#region localization

		public void Localize()
		{
			// Loads the "<assembly name>.Strings" resources.
			Localize(LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
		}

		/// <summary>
		/// Column titles are set by index, so the columns created in _CreateGridDataSource must
		/// already exist, as they do once the constructor has run.
		/// </summary>
		public void Localize(System.Resources.ResourceManager resourceMgr)
		{
			Font = LocalizationUtils.NormalFont;
			_resourceMgr = resourceMgr;
			Text = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks);
			_stopBtn.Text = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks_stopBtn);
			_closeBtn.Text = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks_closeBtn);

			_grid.Columns[(int)GridColumns.ComputerName].Title = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks_grid_Columns_ComputerName);
			_grid.Columns[(int)GridColumns.TaskDescription].Title = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks_grid_Columns_TaskDescription);
			_grid.Columns[(int)GridColumns.Status].Title = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks_grid_Columns_Status);
			_grid.Columns[(int)GridColumns.Details].Title = LocalizationUtils.GetString(resourceMgr, Strings.ClientTasks_grid_Columns_Details);

			// Status texts are fetched again in the new language. This must follow setting
			// _resourceMgr.
			if (_grid.Columns.Count > 0)
				((GridableImageList)_grid.Columns[(int)GridColumns.Status].CellViewer).Strings= this._GetStatusString();

			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[]{_stopBtn, _closeBtn});
			lnkHelp.Text = LocalizationUtils.GetString(_resourceMgr, Strings.ClientTasks_TaskDescription_HelpOnError);
		}

		#endregion

		/// <summary>
		/// Can be called while the form is open. The map is then kept, so existing rows and
		/// finished counts stay and only new keys are appended; for example, 3 rows with 1 finished
		/// plus 2 new keys give "1/5".
		/// </summary>
		public void UpdateTasks(IProgressSampler progress)
		{
			_ResetTimer();
			_progress = progress;

			// The map is null on the first call and after _Close. On the first call the table is
			// empty.
			if (_hostRowByHostID == null)
			{
				_hostRowByHostID = new Hashtable(_gridDataTable.Rows.Count);
				// Cleared together with the table, because both hold row indexes that start again
				// from 0.
				_finishedRowIndexes.Clear();
				_gridDataTable.Clear();
			}

			if (_progress != null)
			{
				// Each row of the sampler's table becomes a Pending row keyed by Name plus
				// localized Description, and rows that share a key become one grid row.
				DataTable dt = progress.GetAllTaskAsTable();

				foreach(System.Data.DataRow row in dt.Rows)
				{
					_AddTaskToGrid((string)row[TasksColumnsName.Name.ToString()], (string)row[TasksColumnsName.Description.ToString()], string.Empty);
				}

				// The maximum is the number of distinct rows, not the number of tasks the sampler
				// returned.
				_ResetProgress(_hostRowByHostID.Count);
				_Resize();
				// Polling starts only when a sampler is given. A null sampler leaves the bar at
				// 0/0.
				_progressTimer.Enabled = true;
				_SetDetailsWidth();
			}
			else
			{
				_ResetProgress(0);
			}
		}

	}
}
