/*
 * Shows a small dialog while a log backup to a given file runs on a thread-pool thread, then
 * reports success or failure and enables its OK button. OnLoad marks the operation as running and
 * queues _Backup. _Backup waits on the settings manager's asynchronous backup, picks a result
 * string key and hands it to _Finished, which moves back to the UI thread through BeginInvoke. The
 * _running flag is shared between these threads: it is set on load, cleared on the UI thread when
 * the result arrives, and read by OnClosed to warn when the window closes during the backup.
 */
namespace Caltavex.Protector.Admin.App.UI.Controls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Threading;
    using System.Net;
	using System.Resources;
    using System.Reflection;
	using Caltavex.UI.Common.Controls.Layout;
	using Caltavex.Utils.Resources;

	/// <summary>
	/// form launched when performing log backup waiting for completion and displaying a message
	/// </summary>
	public class LogBackupProgressForm : Form
	{
		/// <summary>
		/// Resource keys, not display text; each is looked up in the assembly's Strings resource
		/// through LocalizationUtils.GetString.
		/// </summary>
		private abstract class Strings
		{
			public const string LogBackupProgressForm_Title = "LogBackupProgressForm_Title";
			public const string LogBackupProgressForm_Lbl = "LogBackupProgressForm_Lbl";
			public const string LogBackupProgressForm_LblFinished = "LogBackupProgressForm_LblFinished";
			public const string LogBackupProgressForm_Ok = "LogBackupProgressForm_Ok";
			public const string LogBackupProgressForm_OnClose = "LogBackupProgressForm_OnClose";
			public const string LogBackupProgressForm_LblFailed = "LogBackupProgressForm_LblFailed";
			public const string LogBackupProgressForm_LblFailed_WithDescription = "LogBackupProgressForm_LblFailed_WithDescription";

			protected Strings()
			{
			}
		}

		/// <summary>
		/// Matches the signature of _Finished so that a call made on the worker thread can be
		/// posted again on the UI thread.
		/// </summary>
		private delegate void _FinishedDelegate(string lblKey, string description);

		#region Designer

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private AutoSizeLabel _lbl;
		private LayoutXPButton _okButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        #endregion

		/// <summary>
		/// operation is running or finished?
		/// </summary>
		private bool _running;

		/// <summary>
		/// settings manager to work with
		/// </summary>
		private ISettingsManager _settingsMgr;
		
		/// <summary>
		/// localized strings of this assembly
		/// </summary>
		private ResourceManager _resourceMgr;

		/// <summary>
		/// file to backup to
		/// </summary>
		private string _fileName;
		
		/// <summary>
		/// Only stores the inputs and localizes the controls; the backup itself does not start
		/// until the form loads.
		/// </summary>
		public LogBackupProgressForm(ISettingsManager settingsMgr, string fileName)
		{
			this._settingsMgr = settingsMgr;
            _fileName = fileName;

            InitializeComponent();

            _Localize();
		}

		private void _Localize()
		{
            // _resourceMgr is opened here and reused later by OnClosed and _Finished, so this has
            // to run before the form is shown.
            _resourceMgr = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + @".Strings");
            Font = LocalizationUtils.NormalFont;
            Text = LocalizationUtils.GetString(_resourceMgr, Strings.LogBackupProgressForm_Title);
			_lbl.Text = LocalizationUtils.GetString(_resourceMgr, Strings.LogBackupProgressForm_Lbl);
			_okButton.Text = LocalizationUtils.GetString(_resourceMgr, Strings.LogBackupProgressForm_Ok);		
		}

		/// <summary>
		/// Because the work is queued here and not in the constructor, the window handle already
		/// exists by the time _Finished may need BeginInvoke.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// operation is running and form is shown
			_running = true;

			// only now start the backup operation (must ensure form has loaded).
			ThreadPool.QueueUserWorkItem(new WaitCallback(_Backup));

			base.OnLoad (e);
		}

		/// <summary>
		/// Closing is not blocked; the message is only shown, and the backup goes on running on its
		/// thread.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{			
			// the operation is still running - warn
			if (_running)
			{
				MessageBox.Show(this, LocalizationUtils.GetString(_resourceMgr, Strings.LogBackupProgressForm_OnClose),
					Text, MessageBoxButtons.OK);
			}

			base.OnClosed (e);
		}

		/// <summary>
		/// Keeps the label the same colour as the form, since the designer gives the label
		/// SystemColors.Control.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			_lbl.BackColor = BackColor;
		}

		/// <summary>
		/// The work below happens only on the UI thread. description is passed as the single format
		/// argument and stays null except in the described abort case.
		/// </summary>
		private void _Finished(string lblKey, string description)
		{
			// force callback
			if (InvokeRequired)
			{
				_FinishedDelegate del = new _FinishedDelegate(_Finished);
				// BeginInvoke posts the call without waiting, so the worker thread returns at
				// once.
				BeginInvoke(del, new object[] { lblKey, description });
				return;
			}
			
			// operation finished
			_running = false;
			
			// must ascertain form was not unexpectedly closed
			if (!IsDisposed)
			{				
				// show backup success or failure
				_lbl.Text = LocalizationUtils.GetString(_resourceMgr, lblKey, new object[] {description});

				// allow closing
				_okButton.Enabled = true;
			}
		}

		/// <summary>
		/// Worker-thread body. Every path, including any exception, sets a result key and ends in
		/// one call to _Finished.
		/// </summary>
		private void _Backup(object o)
		{
            string resultKey = null;
            string description = null;
			try
			{
				// begin async backup operation
				Caltavex.Utils.Async.IAsyncOperation op = this._settingsMgr.BeginBackupLogs(this._fileName);
				
                Caltavex.Utils.Remoting.RemotingUtils.AssignNetworkCredentialToChannel(op, (NetworkCredential)null);
                
                // block until done
				Caltavex.Utils.Async.SingletonAsyncManager.Manager.BlockUntilDone(op);
				
                // accessing the result so that an exception of the operation is raised here
				_ = op.Result;
				resultKey = Strings.LogBackupProgressForm_LblFinished;
			}
			catch (Caltavex.Utils.Exceptions.SOperationAbortedException abortEx)
			{
                // Only this one error code carries its message into the label, through the
                // WithDescription key; any other abort gets the plain failure text.
                if (abortEx.Error==Caltavex.Utils.Exceptions.Errors.CentralLogBackupFileSpecifiedForDirectoryTransfer)
                {
                    description = Caltavex.Utils.Exceptions.ExceptionUtils.GetMessage(abortEx);
                    resultKey = Strings.LogBackupProgressForm_LblFailed_WithDescription;
                }
                else
                {
                    resultKey = Strings.LogBackupProgressForm_LblFailed; // failure message
                }
			}
			catch (System.Exception)
			{
                resultKey = Strings.LogBackupProgressForm_LblFailed; // failure message
			}

			// operation finished
			_Finished(resultKey, description); // tell user it is done
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._lbl = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._okButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).ContainerControl = this;
            // 
            // _lbl
            // 
            this._lbl.BackColor = System.Drawing.SystemColors.Control;
            this._lbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            gridBagLayout1.SetConstraints(this._lbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Default, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this._lbl.Cursor = System.Windows.Forms.Cursors.Default;
            this._lbl.Location = new System.Drawing.Point(10, 10);
            gridBagLayout1.SetMinimumSize(this._lbl, new System.Drawing.Size(350, 18));
            this._lbl.Name = "_lbl";
            gridBagLayout1.SetPreferredSize(this._lbl, new System.Drawing.Size(350, 18));
            this._lbl.Size = new System.Drawing.Size(350, 18);
            this._lbl.TabIndex = 0;
            this._lbl.TabStop = false;
            this._lbl.Text = "_lbl";
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            gridBagLayout1.SetConstraints(this._okButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Default, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Enabled = false;
            this._okButton.HGap = 15;
            this._okButton.Location = new System.Drawing.Point(141, 59);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(88, 23);
            this._okButton.TabIndex = 1;
            this._okButton.Text = "_okButton";
            this._okButton.UIStyle = Xceed.UI.UIStyle.Flat;
            // 
            // LogBackupProgressForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(370, 87);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._lbl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogBackupProgressForm";
            this.ShowInTaskbar = false;
            this.Text = "LogBackupProgressForm";
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
    }
}
