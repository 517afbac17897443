/*
 * Hosts the management console control in a maximized, double-buffered window and relays its
 * events. Exit closes the form, restart raises this form's Restart event and then closes, and a
 * role change rewrites the title as 'title - role'. A close request is cancelled unless the
 * console manages to close all its worlds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.Protector.Admin.App.ManagementConsole;
using Caltavex.Protector.Admin.App.UI.Controls;

namespace Caltavex.Protector.Admin.App.WinForm
{
	public class MainForm : Form
	{
		#region fields
		private string _title;
		private DLPManagementConsole _managementConsole;
		#endregion fields
		#region events
		public event EventHandler Restart;
		#endregion events

        public DLPManagementConsole ManagementConsole
        {
            get { return _managementConsole; }
        }
		#region C'toirs
		public MainForm(Font applicationFont, string title, string roleName)
		{
			InitializeComponent();

			this.AutoScaleMode = AutoScaleMode.None;

			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			UpdateStyles();

			Font = applicationFont;
			_title = title;
			Text = title;
			// A null or empty role name leaves the bare title.
			if (roleName != null && roleName != string.Empty)
			{
				Text = Text + " - " + roleName;
			}
			Icon = ControlUtils.CompanyIcon;

			// The console is created inside InitializeComponent, so these subscriptions must come
			// after that call or they would hit a null field.
			_managementConsole.Exit				+= _ManagementConsoleExitHandler;
			_managementConsole.Restart			+= _ManagementConsoleRestartHandler;
			_managementConsole.RoleChanged		+= _managementConsoleRoleChangedHandler;

		}
		#endregion C'toirs

		#region methods
		private void _managementConsoleRoleChangedHandler(object sender, EventArgs e)
		{
			Text = _title;
			if (_managementConsole.RoleName != string.Empty)
			{
				Text = Text + " - " + _managementConsole.RoleName;
			}
		}
		private void _ManagementConsoleExitHandler(object sender, EventArgs e)
		{
			Close();
		}
		private void _ManagementConsoleRestartHandler(object sender, EventArgs e)
		{
			// Listeners are notified first, while the form is still open, and only then is the
			// form closed.
			if (Restart != null)
			{
				Restart(sender, e);
			}
			Close();
		}
		#endregion methods
		#region events handlers
        private void InitializeComponent()
        {
            this._managementConsole = new Caltavex.Protector.Admin.App.ManagementConsole.DLPManagementConsole();
            this.SuspendLayout();
            // 
            // _managementConsole
            // 
            this._managementConsole.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._managementConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this._managementConsole.Location = new System.Drawing.Point(0, 0);
            this._managementConsole.Name = "_managementConsole";
            this._managementConsole.Size = new System.Drawing.Size(672, 573);
            this._managementConsole.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(672, 573);
            this.Controls.Add(this._managementConsole);
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
		{
			//We close the Startup wait form here since showing it 
			//all throughout the shell's startup creates many problems
            StartupWaitForm.CloseWaitForm(); 
            base.OnLoad(e);
		}
		#endregion events handlers

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A true result lets the close go ahead; any other result sets Cancel, so the window
            // stays open.
            if (_managementConsole.CloseAllWorlds() == true)
                return;
            e.Cancel = true;
        }
    }
}
