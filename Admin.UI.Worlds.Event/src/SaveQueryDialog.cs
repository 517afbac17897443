/*
 * Asks the user for a query name. The constructor stores the resource manager before running
 * InitializeComponent and Init, because Init reads every localized text through it. Init localizes
 * the captions, makes the two buttons the same width and resizes the name field. On Load, the
 * client area is fitted to the layout's minimum size plus its margins. When the dialog closes with
 * OK, the Closing handler rejects a blank name or one containing '&': it shows an error and
 * cancels the close, so the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	/// <summary>
	/// Query name entry dialog
	/// </summary>
	public class SaveQueryDialog : Form
	{
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private LayoutLabel lblName;
		private Xceed.Editors.WinTextBox txtName;
		private LayoutXPButton btnOk;
		private LayoutXPButton btnCancel;
		private Panel pnlPlaceholder;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ResourceManager _resourceManager;
		/// <summary>
		/// Init applies this size as both the minimum and the preferred size of the name field,
		/// replacing the designer's 216x20.
		/// </summary>
		private readonly Size NameFieldSize = new Size(250, 20);

		/// <summary>
		/// Creates a new dialog instance
		/// </summary>
		/// <param name="resourceManager">Resources to use</param>
		public SaveQueryDialog(ResourceManager resourceManager)
		{
			// Must be assigned before Init runs, since Init passes it to every
			// LocalizationUtils.GetString call.
			_resourceManager = resourceManager;
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// Keys passed to LocalizationUtils.GetString. Each value equals its constant's name.
		/// </summary>
		private abstract class Strings
		{
            public const String SaveQueryDialog_Title = "SaveQueryDialog_Title";
            public const String SaveQueryDialog_lblName = "SaveQueryDialog_lblName";
            public const String SaveQueryDialog_btnOk = "SaveQueryDialog_btnOk";
            public const String SaveQueryDialog_btnCancel = "SaveQueryDialog_btnCancel";
            public const String SaveQueryDialog_EmptyQueryName = "SaveQueryDialog_EmptyQueryName";
            public const String SaveQueryDialog_EmptyQueryName_Caption = "SaveQueryDialog_EmptyQueryName_Caption";
            public const String SaveQueryDialog_IllegalCharInQueryName = "SaveQueryDialog_IllegalCharInQueryName";
            public const String SaveQueryDialog_IllegalCharInQueryName_Caption = "SaveQueryDialog_IllegalCharInQueryName_Caption";
		}

		/// <summary>
		/// Query name
		/// </summary>
		public String QueryName
		{
		    // Reads and writes the inner text box area, which is the text the Closing handler
		    // validates.
		    get { return txtName.TextBoxArea.Text; }
            set { txtName.TextBoxArea.Text = value; }
		}


		#region IDisposable Implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Methods

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtName = new Xceed.Editors.WinTextBox();
			this.btnOk = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.pnlPlaceholder = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtName)).BeginInit();
			this.SuspendLayout();
			this.gridBagLayout.BottomMargin = 5;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 10;
			this.gridBagLayout.HorzNearMargin = 10;
			this.gridBagLayout.TopMargin = 10;
			this.lblName.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.lblName.Location = new System.Drawing.Point(10, 31);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(45, 13);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "lblName";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.gridBagLayout.SetConstraints(this.txtName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.txtName.DropDownButton = null;
			this.txtName.Location = new System.Drawing.Point(55, 31);
			this.gridBagLayout.SetMinimumSize(this.txtName, new System.Drawing.Size(216, 20));
			this.txtName.Name = "txtName";
			this.gridBagLayout.SetPreferredSize(this.txtName, new System.Drawing.Size(216, 20));
			this.txtName.Size = new System.Drawing.Size(266, 20);
			this.txtName.TabIndex = 1;
			this.txtName.TextBoxArea.MaxLength = 255;
			this.txtName.TextBoxArea.Name = "";
			this.txtName.TextBoxArea.TabIndex = 0;
			this.txtName.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			this.btnOk.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.btnOk, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.HGap = 15;
			this.btnOk.Location = new System.Drawing.Point(162, 66);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(66, 23);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "btnOk";
			this.btnOk.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			this.btnCancel.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.HGap = 15;
			this.btnCancel.Location = new System.Drawing.Point(233, 66);
			this.gridBagLayout.SetMinimumSize(this.btnCancel, new System.Drawing.Size(88, 23));
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			this.gridBagLayout.SetConstraints(this.pnlPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceholder.Location = new System.Drawing.Point(10, 66);
			this.gridBagLayout.SetMinimumSize(this.pnlPlaceholder, new System.Drawing.Size(72, 22));
			this.pnlPlaceholder.Name = "pnlPlaceholder";
			this.gridBagLayout.SetPreferredSize(this.pnlPlaceholder, new System.Drawing.Size(72, 22));
			this.pnlPlaceholder.Size = new System.Drawing.Size(152, 22);
			this.pnlPlaceholder.TabIndex = 3;
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(331, 116);
			this.Controls.Add(this.pnlPlaceholder);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtName);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveQueryDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SaveQueryDialog";
			this.Load += new System.EventHandler(SaveQueryDialog_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SaveQueryDialog_Closing);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtName)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void SaveQueryDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Any dialog result other than OK closes the dialog without validating the name.
			if (DialogResult != DialogResult.OK) return;

			// Trim makes whitespace-only input such as "   " count as empty. Setting e.Cancel
			// keeps the dialog open so the user can correct the name.
			if (txtName.TextBoxArea.Text.Trim() == "")
			{
				MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_EmptyQueryName),
                    LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_EmptyQueryName_Caption));
                e.Cancel = true;
                return;
			}
			
			// Any '&' anywhere in the name, as in "A&B", is rejected the same way. The empty check
			// runs first and returns, so at most one error is shown per close.
			if (txtName.TextBoxArea.Text.IndexOf('&') != -1) 
			{
				MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_IllegalCharInQueryName),
                    LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_IllegalCharInQueryName_Caption));
                e.Cancel = true;
			}
		}

		private void Init() 
		{
            // Turns on double-buffered user painting, and UpdateStyles applies the new styles at
            // once.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                true);
            UpdateStyles();
			
			Text = LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_Title);
			lblName.Text = LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_lblName);
			btnOk.Text = LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_btnOk);
			btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.SaveQueryDialog_btnCancel);

			// The widths are read while AutoSize is still on, so they reflect the localized
			// captions. For example, OK at 66 and Cancel at 88 both become 88. AutoSize is
			// switched off first so the assigned width is kept.
			int buttonsWidth = Math.Max(btnOk.Width, btnCancel.Width);
			btnOk.AutoSize     = false;
			btnCancel.AutoSize = false;
			btnOk.Width        = buttonsWidth;
			btnCancel.Width    = buttonsWidth;

			gridBagLayout.SetMinimumSize(txtName, NameFieldSize);
			gridBagLayout.SetPreferredSize(txtName, NameFieldSize);
			Icon = ControlUtils.CompanyIcon;
		}

		private void SaveQueryDialog_Load(object sender, System.EventArgs e)
		{
			// For example, a minimum layout size of 250x60 with horizontal margins of 10 and 10
			// and top and bottom margins of 10 and 5 gives a client size of 270x75.
			Size size = gridBagLayout.MinimumLayoutSize();
			ClientSize = new Size(size.Width+gridBagLayout.HorzFarMargin+gridBagLayout.HorzNearMargin,
				size.Height+gridBagLayout.TopMargin+gridBagLayout.BottomMargin);
		}

		#endregion
	}
}
