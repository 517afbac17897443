/*
 * Builds and shows the tree search dialog, and defines a small fixed-size, topmost dialog with a
 * message and one OK button. FindInTree creates a FindInTree form, binds it to the given tree,
 * attaches it to an owner form or makes it topmost, localizes it and shows it without waiting.
 * EndOfFindDialog lays out its label and button in InitializeComponent, and Localize can then swap
 * in localized text. Its OK button only closes the form.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;


namespace Caltavex.Protector.Admin.UI.Controls.Domain.Internals
{
	/// <summary>
	/// Summary description for DomainTreeUtils.
	/// </summary>
	public class DomainTreeUtils
	{
		public DomainTreeUtils()
		{
		}

		/// <summary>
		/// Shows the search dialog without blocking. With an owner form the dialog stays with that
		/// owner; otherwise it is made topmost.
		/// </summary>
		public static void FindInTree(DomainTree tree,
									  System.Drawing.Font font,
									  System.Windows.Forms.Form ownerForm)
		{
			#region Validations
			// A null tree is rejected before any form is created.
			if (tree == null)
			{
				throw new System.ArgumentNullException("tree");
			}
			#endregion

			FindInTree findDlg = new FindInTree();
			findDlg.BackColor = ControlUtils.CommonBackgroundColor;
			findDlg.Tree = tree;

			if (ownerForm != null)
				ownerForm.AddOwnedForm(findDlg);
			else
				findDlg.TopMost = true;
			// Resources are read from "<executing assembly name>.Strings". For an assembly named
			// Foo this is "Foo.Strings".
			findDlg.Localize(LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
			findDlg.Font = font;
			// Show returns at once, so FindInTree returns while the dialog is still open, and the
			// caller gets no reference to it.
			findDlg.Show();
		}
	}

	/// <summary>
	/// Summary description for EndOfFindDialog.
	/// </summary>
	public class EndOfFindDialog : System.Windows.Forms.Form
	{
		#region localization_keys
		/// <summary>
		/// Holds only resource key constants and is never instantiated.
		/// </summary>
		private abstract class Strings
		{
			public const string EndOfFindDialog = "EndOfFindDialog";
			/// <summary>
			/// The button text uses the shared OK key rather than a key specific to this dialog.
			/// </summary>
			public const string EndOfFindDialog_okBtn = "Common_OK";
			public const string EndOfFindDialog_message = "EndOfFindDialog_message";
		}
		#endregion

		private Syncfusion.Windows.Forms.Tools.GridBagLayout _bottomGridBagLayout;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
		private System.Windows.Forms.Panel _bottomPanel;

		private System.Windows.Forms.Label _message;
		private LayoutXPButton _okBtn;

		private System.ComponentModel.IContainer components;

		public EndOfFindDialog()
		{
			InitializeComponent();
			// Set after InitializeComponent, so it replaces any icon the designer would assign.
			Icon = ControlUtils.CompanyIcon;
		}

		#region Component Designer generated code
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

		/// <summary>
		/// The border layout puts the message at the top and the button panel at the bottom, with
		/// 20-pixel margins at the top and sides.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._okBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._bottomPanel = new System.Windows.Forms.Panel();
			this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._message = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).BeginInit();
			this._bottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _bottomGridBagLayout
			// 
			this._bottomGridBagLayout.ContainerControl = this._bottomPanel;
			// 
			// _bottomPanel
			// 
			this._bottomPanel.Controls.Add(this._okBtn);
			this._bottomPanel.Location = new System.Drawing.Point(20, 47);
			this._bottomPanel.Name = "_bottomPanel";
			this._mainBorderLayout.SetPosition(this._bottomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this._mainBorderLayout.SetPreferredSize(this._bottomPanel, new System.Drawing.Size(200, 32));
			this._bottomPanel.Size = new System.Drawing.Size(226, 32);
			this._bottomPanel.TabIndex = 0;
			// 
			// _okBtn
			// 
			this._okBtn.AutoSize = true;
			this._bottomGridBagLayout.SetConstraints(this._okBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BaseLineCenter, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 3, 0), 0, 0, false));
			this._okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okBtn.HGap = 15;
			this._okBtn.Location = new System.Drawing.Point(87, 4);
			this._okBtn.Name = "_okBtn";
			this._okBtn.Size = new System.Drawing.Size(48, 23);
			this._okBtn.TabIndex = 0;
			this._okBtn.Text = "OK";
			this._okBtn.UIStyle = Xceed.UI.UIStyle.ExplorerBar;
			this._okBtn.Click += new System.EventHandler(this._yesBtn_Click);
			// 
			// _mainBorderLayout
			// 
			this._mainBorderLayout.ContainerControl = this;
			this._mainBorderLayout.HGap = 0;
			this._mainBorderLayout.HorzFarMargin = 20;
			this._mainBorderLayout.HorzNearMargin = 20;
			this._mainBorderLayout.TopMargin = 20;
			this._mainBorderLayout.VGap = 0;
			// 
			// _message
			// 
			this._message.Location = new System.Drawing.Point(20, 20);
			this._message.Name = "_message";
			this._mainBorderLayout.SetPosition(this._message, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this._mainBorderLayout.SetPreferredSize(this._message, new System.Drawing.Size(100, 20));
			this._message.Size = new System.Drawing.Size(226, 20);
			this._message.TabIndex = 1;
			this._message.Text = "Search has reached the end of the tree. ";
			// 
			// EndOfFindDialog
			// 
			this.AcceptButton = this._okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._okBtn;
			this.ClientSize = new System.Drawing.Size(266, 79);
			this.Controls.Add(this._message);
			this.Controls.Add(this._bottomPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EndOfFindDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EndOfFindDialog";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).EndInit();
			this._bottomPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers
		/// <summary>
		/// OK is both the accept and the cancel button, so Enter and Esc land here. Close is called
		/// explicitly because a button's DialogResult only closes a form shown with ShowDialog.
		/// </summary>
		private void _yesBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		/// <summary>
		/// This replaces the designer text, including the title, with localized strings.
		/// </summary>
		public void Localize(System.Resources.ResourceManager resourceMgr)
		{
			// Each text is looked up by key in the given resource manager.
			_okBtn.Text = LocalizationUtils.GetString(resourceMgr, Strings.EndOfFindDialog_okBtn);
			_message.Text = LocalizationUtils.GetString(resourceMgr, Strings.EndOfFindDialog_message);
			this.Text = LocalizationUtils.GetString(resourceMgr, Strings.EndOfFindDialog);
		}

	}
}
