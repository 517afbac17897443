/*
 * Shows a localized dialog where the user enters a server port, and checks that port before the
 * dialog may close with OK. The constructor loads the string resources and the designer layout,
 * then Init replaces the placeholder captions with localized text and gives both buttons the same
 * width. The caller can set and read the port through ServerPort. When the dialog closes, the
 * Closing handler checks the entered text only if the result is OK, and keeps the dialog open
 * while the value is outside 1–65535.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Xceed.UI;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	public class ChangePortDialog : Form
	{
		/// <summary>
		/// These are the valid port bounds checked on an OK close, since the text box mask "99999"
		/// accepts values up to 99999.
		/// </summary>
		private const int MinimumPort = 1;
		private const int MaximumPort = 65535;

		#region Form Controls
		private GridBagLayout gridBagLayout;
		private LayoutLabel lblSpecifyPort;
		private LayoutLabel lblServerPort;
		private Label lblNote;
		private LayoutXPButton btnOk;
		private LayoutXPButton btnCancel;
        private WinTextBox txtServerPort;
		private IContainer components;
		private Panel panelBottomPlaceholder;
		#endregion Form Controls

		#region Form Event Handlers

		public ChangePortDialog()
		{
			// This is opened before Init runs, because Init and the Closing handler read every
			// caption and error text through it.
			this._resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
			InitializeComponent();
			this.Font = LocalizationUtils.NormalFont;

			Init();
		}

		#endregion Form Event Handlers

		#region Form Localization

		private ResourceManager _resourceManager;

		private class Strings
		{
			public const string ChangePortDialog_Title = "ChangePortDialog_Title";

			public const string ChangePortDialog_lblSpecifyPort = "ChangePortDialog_lblSpecifyPort";

			public const string ChangePortDialog_lblServerPort = "ChangePortDialog_lblServerPort";

			public const string ChangePortDialog_lblNote = "ChangePortDialog_lblNote";

			public const string ChangePortDialog_btnOk = "ChangePortDialog_btnOk";

			public const string ChangePortDialog_btnCancel = "ChangePortDialog_btnCancel";

			public const string ChangePortDialog_InvalidPortRange = "ChangePortDialog_InvalidPortRange";

			public const string ChangePortDialog_InvalidPortRange_Caption = "ChangePortDialog_InvalidPortRange_Caption";
		}

		#endregion Form Localization

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if( components != null )
					components.Dispose();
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
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components );
			this.lblSpecifyPort = new LayoutLabel();
			this.lblServerPort = new LayoutLabel();
			this.lblNote = new System.Windows.Forms.Label();
			this.btnOk = new LayoutXPButton();
			this.btnCancel = new LayoutXPButton();
			this.panelBottomPlaceholder = new System.Windows.Forms.Panel();
			this.txtServerPort = new WinTextBox();
			( (System.ComponentModel.ISupportInitialize)( this.gridBagLayout ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.txtServerPort ) ).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.BottomMargin = 15;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 15;
			this.gridBagLayout.HorzNearMargin = 15;
			this.gridBagLayout.TopMargin = 15;
			// 
			// lblSpecifyPort
			// 
			this.lblSpecifyPort.AutoSize = true;
			this.gridBagLayout.SetConstraints( this.lblSpecifyPort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 0, 0, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets( 0, 0, 0, 20 ), 0, 0, false ) );
			this.lblSpecifyPort.Location = new System.Drawing.Point( 15, 15 );
			this.lblSpecifyPort.Name = "lblSpecifyPort";
			this.lblSpecifyPort.Size = new System.Drawing.Size( 74, 16 );
			this.lblSpecifyPort.TabIndex = 0;
			this.lblSpecifyPort.Text = "lblSpecifyPort";
			// 
			// lblServerPort
			// 
			this.lblServerPort.AutoSize = true;
			this.gridBagLayout.SetConstraints( this.lblServerPort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets( 20, 0, 20, 20 ), 0, 0, false ) );
			this.lblServerPort.Location = new System.Drawing.Point( 35, 53 );
			this.lblServerPort.Name = "lblServerPort";
			this.lblServerPort.Size = new System.Drawing.Size( 70, 16 );
			this.lblServerPort.TabIndex = 0;
			this.lblServerPort.Text = "lblServerPort";
			// 
			// lblNote
			// 
			this.gridBagLayout.SetConstraints( this.lblNote, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 0, 2, 4, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets( 0, 0, 0, 10 ), 0, 0, false ) );
			this.lblNote.Location = new System.Drawing.Point( 15, 91 );
			this.gridBagLayout.SetMinimumSize( this.lblNote, new System.Drawing.Size( 209, 16 ) );
			this.lblNote.Name = "lblNote";
			this.gridBagLayout.SetPreferredSize( this.lblNote, new System.Drawing.Size( 209, 16 ) );
			this.lblNote.Size = new System.Drawing.Size( 362, 122 );
			this.lblNote.TabIndex = 0;
			this.lblNote.Text = "lblNote";
			// 
			// btnOk
			// 
			this.btnOk.AutoSize = true;
			this.gridBagLayout.SetConstraints( this.btnOk, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 2, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets( 0, 0, 5, 0 ), 0, 0, false ) );
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.HGap = 15;
			this.btnOk.Location = new System.Drawing.Point( 229, 223 );
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size( 62, 23 );
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "btnOk";
			this.btnOk.UIStyle = UIStyle.Office2003;
			// 
			// btnCancel
			// 
			this.btnCancel.AutoSize = true;
			this.gridBagLayout.SetConstraints( this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 3, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets( 0, 0, 0, 0 ), 0, 0, false ) );
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.HGap = 15;
			this.btnCancel.Location = new System.Drawing.Point( 296, 223 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 81, 23 );
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UIStyle = UIStyle.Office2003;
			// 
			// panelBottomPlaceholder
			// 
			this.gridBagLayout.SetConstraints( this.panelBottomPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 0, 4, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets( 0, 0, 0, 0 ), 0, 0, false ) );
			this.panelBottomPlaceholder.Location = new System.Drawing.Point( 15, 226 );
			this.gridBagLayout.SetMinimumSize( this.panelBottomPlaceholder, new System.Drawing.Size( 56, 16 ) );
			this.panelBottomPlaceholder.Name = "panelBottomPlaceholder";
			this.gridBagLayout.SetPreferredSize( this.panelBottomPlaceholder, new System.Drawing.Size( 56, 16 ) );
			this.panelBottomPlaceholder.Size = new System.Drawing.Size( 214, 16 );
			this.panelBottomPlaceholder.TabIndex = 2;
			// 
			// txtServerPort
			// 
			this.gridBagLayout.SetConstraints( this.txtServerPort, new Syncfusion.Windows.Forms.Tools.GridBagConstraints( 1, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets( 0, 0, 0, 20 ), 0, 0, false ) );
			this.txtServerPort.Controls.Add( this.txtServerPort.TextBoxArea );
            this.txtServerPort.DropDownButton = null;
			this.txtServerPort.Location = new System.Drawing.Point( 125, 51 );
			this.txtServerPort.Name = "txtServerPort";
			this.gridBagLayout.SetPreferredSize( this.txtServerPort, new System.Drawing.Size( 100, 20 ) );
			this.txtServerPort.Size = new System.Drawing.Size( 100, 20 );
			this.txtServerPort.TabIndex = 0;
			this.txtServerPort.TextBoxArea.Mask = "99999";
			this.txtServerPort.TextBoxArea.MaskPromptChar = '\0';
			this.txtServerPort.TextBoxArea.Name = "";
			this.txtServerPort.TextBoxArea.TabIndex = 0;
			this.txtServerPort.TextBoxArea.Text = "";
			this.txtServerPort.UIStyle = UIStyle.Office2003;
			// 
			// ChangePortDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 392, 261 );
			this.Controls.Add( this.txtServerPort );
			this.Controls.Add( this.btnOk );
			this.Controls.Add( this.lblSpecifyPort );
			this.Controls.Add( this.lblServerPort );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.lblNote );
			this.Controls.Add( this.panelBottomPlaceholder );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangePortDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ChangePortDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler( this.ChangePortDialog_Closing );
			( (System.ComponentModel.ISupportInitialize)( this.gridBagLayout ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.txtServerPort ) ).EndInit();
			this.ResumeLayout( false );
		}
		#endregion

		/// <summary> Gets/sets ServerPort property.
		/// </summary>
		public int ServerPort
		{
			get
			{
				// After an OK close, the Closing handler has ensured this text parses to a value
				// from 1 to 65535.
				return Convert.ToInt32( this.txtServerPort.TextBoxArea.Text );
			}
			set
			{
				this.txtServerPort.TextBoxArea.Text = value.ToString();
			}
		}

		#region -- Helper Functions ---------------------------------------

		private void Init()
		{
			// Localize Form
			this.Text = LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_Title" );
			this.lblSpecifyPort.Text = LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_lblSpecifyPort" );
			this.lblServerPort.Text = LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_lblServerPort" );
			this.lblNote.Text = LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_lblNote" );
			this.btnOk.Text = LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_btnOk" );
			this.btnCancel.Text = LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_btnCancel" );

			// Make the buttons same width
			int maxWidth = Math.Max( this.btnOk.Width, this.btnCancel.Width );
			// The widths were read while AutoSize was still on and the localized texts were in
			// place; turning AutoSize off keeps the shared width, for example Ok 62 and Cancel 81
			// both become 81.
			this.btnOk.AutoSize = false;
			this.btnCancel.AutoSize = false;
			this.btnOk.Width = maxWidth;
			this.btnCancel.Width = maxWidth;

			this.Icon = ControlUtils.CompanyIcon;
		}

		#endregion -- Helper Functions -------------------------------------

		private void ChangePortDialog_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			int port;
			// On empty or unparseable text, TryParse leaves port at 0, which is below MinimumPort
			// and so raises the error.
			int.TryParse( this.txtServerPort.TextBoxArea.Text, out port );

			// Only an OK close is validated; any other dialog result closes without a check.
			if (this.DialogResult == DialogResult.OK)
			{
				if (port < MinimumPort || port > MaximumPort)
				{
					MessageBoxUtils.ShowError( LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_InvalidPortRange" ), LocalizationUtils.GetString( this._resourceManager, "ChangePortDialog_InvalidPortRange_Caption" ) );
					// Cancelling the close keeps the dialog open so the user can correct the
					// value; for example, 70000 is rejected for exceeding 65535.
					e.Cancel = true;
				}
			}
		}
	}
}
