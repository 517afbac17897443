/*
 * A modal dialog that hosts a password confirmation control and turns the control's OK and Cancel
 * events into the form's DialogResult. Callers set the header, top label and help topic through
 * write-only properties that pass them to the hosted control, then read PasswordHash after the
 * dialog returns OK. Both constructors call InitializeComponent before anything else, because
 * every other member uses the hosted control it creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Qios.DevSuite.Components;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// A form used to ask he user for a password.
	/// </summary>
	public class PasswordForm : System.Windows.Forms.Form
	{
		private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
		private Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl _passwordConfirmationControl;
		private System.ComponentModel.IContainer components;
		private ResourceManager _resourceManager;

		/// <summary>
		/// Background color.
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// Copies the form's resulting color onto the hosted control. This also runs during
				// InitializeComponent, which works only because the control is created before the
				// form's BackColor is assigned.
				_passwordConfirmationControl.BackColor = this.BackColor;
			}
		}

		/// <summary>
		/// Sets the form's header.
		/// </summary>
		/// <value>The form's header.</value>
		public string FormHeader
		{
			set
			{
				this.Text = value;
			}
		}

		/// <summary>
		/// Sets the form's top label.
		/// </summary>
		/// <value>The form's top.</value>
		public string TopLabel
		{
			set
			{
				_passwordConfirmationControl.TopLabel = value;
			}
		}

		/// <summary>
		/// Gets the password hash.
		/// </summary>
		/// <value>The password hash.</value>
		public string PasswordHash
		{
			get
			{
				return _passwordConfirmationControl.PasswordHash;
			}
		}
		
		/// <summary>
		/// Creates a new password form.
		/// </summary>
		public PasswordForm()
		{
			InitializeComponent();			
            ControlUtils.ReduceFlickering(this);
			this.Icon = ControlUtils.CompanyIcon;
			// Pressing Escape clicks the hosted control's cancel button.
			this.CancelButton = _passwordConfirmationControl.CancelButton;
			_SetPasswordConfirmationEvents();
			// The resource name is the executing assembly's name followed by ".Strings".
			_resourceManager = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PasswordForm"/> class.
		/// </summary>
		/// <param name="checker">The password checker to use.</param>
		public PasswordForm(PasswordChecker checker)
		{
			InitializeComponent();
			ControlUtils.ReduceFlickering(this);
			this.Icon = ControlUtils.CompanyIcon;
			this.CancelButton = _passwordConfirmationControl.CancelButton;
			_SetPasswordConfirmationEvents();
			_resourceManager = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			// The checker is assigned after setup, so the hosted control has already been created
			// and wired to this form.
			_passwordConfirmationControl.PasswordCheckerObject = checker;
		}

		/// <summary>
		/// Sets the form's help topic.
		/// </summary>
		/// <value>The form's help topic.</value>
		public string HelpTopic
		{
			set
			{
				_passwordConfirmationControl.HelpTopic = value;
			}
		}

		private void _SetPasswordConfirmationEvents()
		{
			_passwordConfirmationControl.OK_Clicked += new System.EventHandler(_OK_Clicked);
			_passwordConfirmationControl.Cancel_Clicked += new System.EventHandler(_Cancel_Clicked);
			_passwordConfirmationControl.TextBoxesChanged += new System.EventHandler(_ConfirmationControlTextBoxesChanged);
		}
		
		private void _ConfirmationControlTextBoxesChanged(object sender, System.EventArgs e)
		{
		}

		private void _OK_Clicked(object sender, System.EventArgs e)
		{
			// When the form is shown with ShowDialog, setting DialogResult closes it, and the
			// caller can then read PasswordHash.
			this.DialogResult = DialogResult.OK;
		}

		private void _Cancel_Clicked(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The border layout was created with this container, so it is disposed here too.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The border layout centers the hosted control with 5-pixel horizontal margins, so its
		/// width of 494 is the client width of 504 minus 5 on each side.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._passwordConfirmationControl = new Caltavex.UI.Common.Controls.Basic.PasswordConfirmationControl();
			this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
			this.SuspendLayout();
			// 
			// _passwordConfirmationControl
			// 
			this._passwordConfirmationControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
			this._passwordConfirmationControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this._passwordConfirmationControl.Location = new System.Drawing.Point(5, 0);
			this._passwordConfirmationControl.Name = "_passwordConfirmationControl";
			this.borderLayout1.SetPosition(this._passwordConfirmationControl, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.borderLayout1.SetPreferredSize(this._passwordConfirmationControl, new System.Drawing.Size(416, 189));
			this._passwordConfirmationControl.ShowButtons = true;
			this._passwordConfirmationControl.ShowPolicyDescription = false;
			this._passwordConfirmationControl.Size = new System.Drawing.Size(494, 132);
			this._passwordConfirmationControl.TabIndex = 0;
			// 
			// borderLayout1
			// 
			this.borderLayout1.ContainerControl = this;
			this.borderLayout1.HGap = 0;
			this.borderLayout1.HorzFarMargin = 5;
			this.borderLayout1.HorzNearMargin = 5;
			this.borderLayout1.VGap = 0;
			// 
			// PasswordForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
			this.ClientSize = new System.Drawing.Size(504, 132);
			this.Controls.Add(this._passwordConfirmationControl);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(424, 160);
			this.Name = "PasswordForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Password Form";
			((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
			this.ResumeLayout(false);	
		}

		#endregion
		
	}
}
