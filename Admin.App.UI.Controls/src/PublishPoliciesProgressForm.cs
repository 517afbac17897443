/*
 * Runs a policy publish through the settings manager and shows its progress, keeping the form open
 * until the publish ends. On load it publishes every policy, or, when SettingsOnly is set, only
 * the list built in the constructor. When the publish call returns both a progress sampler and a
 * keep-alive sponsor, a 500 ms timer polls the sampler, moving the bar until the handler reports
 * Done. Failed tasks are then listed in a dialog, where Retry republishes just their names and any
 * other answer closes the form. The canClose_ flag, set before each Close call, decides whether
 * the Closing handler lets the form go.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Tasks;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
	/// <summary>
	/// Shows the progress of publishing policies.
	/// </summary>
	public class PublishPoliciesProgressForm : Form
	{
		#region Control members

        private ISettingsManager	settingsMgr_;
		private ResourceManager		resourceMgr_;
    	private KeepAliveTrigger	publishKeepAlive_;
		private IProgressSampler	publishProgress_;
		private Timer				timer_;
		private IConfiguration		publishConfig_;
		/// <summary>
		/// Starts with one entry, the global reserved policy's name, and is only published when
		/// SettingsOnly is true.
		/// </summary>
		private IList				policiesToPublish_ = new ArrayList();
		private bool settingsOnly_  =false;
		/// <summary>
		/// Stays false while a publish is running, so closing the window by hand is cancelled in
		/// PublishPoliciesProgressForm_Closing.
		/// </summary>
		private bool canClose_      = false;

		#endregion
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel upperLbl_;
        private ProgressBar progressBar_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private System.ComponentModel.IContainer components;


		#region Constructors and destructors
        public PublishPoliciesProgressForm(IConfiguration publishConfig, ISettingsManager settingsMgr,Caltavex.Common.Policy.IPolicyManager policyManager)
		{
			this.publishConfig_ = publishConfig;
			this.settingsMgr_ = settingsMgr;
            // Looked up before InitializeComponent, so the policy manager must be non-null for the
            // form to be built at all.
            policiesToPublish_.Add(policyManager.GetReservedPolicy(Caltavex.Common.Policy.ReservedPolicyIds.ReservedIds.GlobalPolicy).Name);
			InitializeComponent();

			Localize_();
		}

		#endregion
        #region Properties
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // The label is recolored along with the form; InitializeComponent sets the form's
                // BackColor only after creating upperLbl_, so the label exists by then.
                base.BackColor = value;
                upperLbl_.BackColor = value;
            }
        }
		public bool SettingsOnly
		{
			get
			{
				return settingsOnly_;
			}
			set
			{
				settingsOnly_ = value;
			}
		}

		#endregion

		#region Methods

		#region Container overrides

		/// <summary>
		/// Release the managed and unmanaged resources used by this object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				
                if (publishKeepAlive_ != null)
                {
                    publishKeepAlive_.Dispose();
                }
				if (timer_ != null)
				{
					timer_.Dispose();
				}
			}

			base.Dispose(disposing);
        }

		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.progressBar_ = new System.Windows.Forms.ProgressBar();
            this.upperLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.BottomMargin = 30;
            this.gridBagLayout1.ContainerControl = this;
            this.gridBagLayout1.HorzFarMargin = 15;
            this.gridBagLayout1.HorzNearMargin = 15;
            this.gridBagLayout1.TopMargin = 15;
            // 
            // progressBar_
            // 
            this.gridBagLayout1.SetConstraints(this.progressBar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.progressBar_.Location = new System.Drawing.Point(15, 65);
            this.gridBagLayout1.SetMinimumSize(this.progressBar_, new System.Drawing.Size(320, 16));
            this.progressBar_.Name = "_progressBar";
            this.gridBagLayout1.SetPreferredSize(this.progressBar_, new System.Drawing.Size(320, 16));
            this.progressBar_.Size = new System.Drawing.Size(348, 16);
            this.progressBar_.TabIndex = 0;
            // 
            // upperLbl_
            // 
            this.upperLbl_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.upperLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridBagLayout1.SetConstraints(this.upperLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.upperLbl_.Cursor = System.Windows.Forms.Cursors.Default;
            this.upperLbl_.Location = new System.Drawing.Point(15, 15);
            this.gridBagLayout1.SetMinimumSize(this.upperLbl_, new System.Drawing.Size(348, 18));
            this.upperLbl_.Name = "_upperLbl";
            this.gridBagLayout1.SetPreferredSize(this.upperLbl_, new System.Drawing.Size(348, 18));
            this.upperLbl_.Size = new System.Drawing.Size(348, 18);
            this.upperLbl_.TabIndex = 3;
            this.upperLbl_.TabStop = false;
            this.upperLbl_.Text = "_upperLbl";
            // 
            // PublishPoliciesProgressForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.ClientSize = new System.Drawing.Size(378, 111);
            this.Controls.Add(this.upperLbl_);
            this.Controls.Add(this.progressBar_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PublishPoliciesProgressForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "PublishPoliciesProgressForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PublishPoliciesProgressForm_Closing);
            this.Load += new System.EventHandler(this.PublishPoliciesProgressForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		private void Localize_()
		{
			Icon = ControlUtils.CompanyIcon;

			resourceMgr_ =
				LocalizationUtils.OpenResource(
				Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			Text = LocalizationUtils.GetString(resourceMgr_, Strings.PublishPoliciesProgressForm_Title);
			upperLbl_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.PublishPoliciesProgressForm_UpperLbl);
            Font  = LocalizationUtils.NormalFont;

		}

		#region Event handlers

        void PublishPoliciesProgressForm_Load(object sender, System.EventArgs e)
        {
            // Reset on every load, so a form closed earlier through a code path starts locked
            // again.
            canClose_ = false;
			if (SettingsOnly)
			{
				BeginProgress_(policiesToPublish_);
			}
			else
			{
				BeginProgress_(null);
			}
		}

		void timer_Tick_(object sender, EventArgs e)
		{
            // Done ends the polling and checks for failures; any other state only refreshes the
            // bar.
            if (publishProgress_.HandlerState == TasksHandlerStatus.Done)
			{
				EndProgress_();
			}
			else
			{
				UpdateProgress_();
			}
		}

		#endregion

		/// <param name="names">null to publish all policies</param>
		void BeginProgress_(IList names)
		{
			try
			{
				KeepAliveSponsor keepAliveSponsor = null;
				publishProgress_ = null;
				// A null list picks PublishAllPolicies; a list publishes only the named policies.
				if (names == null)
				{
					settingsMgr_.PublishAllPolicies(publishConfig_, out publishProgress_, out keepAliveSponsor);
				}
				else
				{
					settingsMgr_.PublishPolicies(names, publishConfig_, out publishProgress_, out keepAliveSponsor);
				}

				// Without both objects there is nothing to poll, so the form unlocks and closes at
				// once.
				if (publishProgress_ != null && keepAliveSponsor != null)
				{
					RemotingUtils.AssignNetworkCredentialToChannel(publishProgress_, null);
					RemotingUtils.AssignNetworkCredentialToChannel(keepAliveSponsor, null);

					publishKeepAlive_ = new KeepAliveTrigger(
						keepAliveSponsor,
						typeof(IProgressSampler).Name,
						2
						);

					// The timer is created only after a publish has started, so timer_Tick_ can
					// rely on publishProgress_ being set.
					timer_ = new Timer();
					timer_.Interval = 500;
					timer_.Tick += new EventHandler(timer_Tick_);
					timer_.Start();
				}
				else
				{
					canClose_ = true;

					Close();
				}
			}
			catch (Exception e)
			{
				// Any exception from publishing unlocks the form, reports the error under the
				// form's title and closes.
				canClose_ = true;

				UIUtils.ShowErrorDialog(Text, LocalizationUtils.GetString(resourceMgr_, Strings.PublishPoliciesProgressForm_Error, e));

				Close();
			}
		}

		void EndProgress_()
		{
			// Stopped first so no tick reaches publishProgress_ again while the failure dialog is
			// open.
			timer_.Stop();

			IList taskList = publishProgress_.GetFailed();

			if (taskList.Count == 0)
			{
				canClose_ = true;

				Close();
			}
			else
			{
				using (FailedPoliciesForm failedForm = new FailedPoliciesForm(taskList))
				{
					failedForm.BackColor = BackColor;
					// Only Retry keeps the form open; every other result unlocks and closes it.
					if (failedForm.ShowDialog(this) != DialogResult.Retry)
					{
						canClose_ = true;

						Close();
					}
					else
					{
						// Retry republishes just the failed tasks, taking each task's Name as the
						// policy name, and BeginProgress_ starts a fresh timer.
						ArrayList nameList = new ArrayList(taskList.Count);

						foreach (ITask task in taskList)
						{
							nameList.Add(task.Name);
						}

					 	BeginProgress_(nameList);
					}
				}
			}
		}

		void UpdateProgress_()
		{
			TimeSpan elapsedTime;
            int totalTasks, waitingTasks, currentTasks, succeededTasks, failedTasks, failedActivationTasks;

			publishProgress_.GetStatistics(out elapsedTime, out totalTasks, out waitingTasks, out currentTasks, out succeededTasks, out failedTasks, out failedActivationTasks);
            // The bar counts succeeded tasks only; with 10 tasks, 4 succeeded and 2 failed it
            // shows 4 of 10, so failures never fill it.
            progressBar_.Maximum = totalTasks;
            progressBar_.Value = succeededTasks;
		}
		#endregion

        private void PublishPoliciesProgressForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels the close whenever canClose_ is false.
            e.Cancel = !canClose_;
        }
		#region Local Strings class

		/// <summary>
		/// Keys looked up in the executing assembly's ".Strings" resource opened by Localize_.
		/// </summary>
		abstract class Strings
		{
			public const string	PublishPoliciesProgressForm_Title = "PublishPoliciesProgressForm_Title";
			public const string	PublishPoliciesProgressForm_UpperLbl = "PublishPoliciesProgressForm_UpperLbl";
			public const string	PublishPoliciesProgressForm_Error = "PublishPoliciesProgressForm_Error";
		}

		#endregion
	}
}
