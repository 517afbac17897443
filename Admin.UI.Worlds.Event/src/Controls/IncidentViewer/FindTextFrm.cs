/*
 * Provides a small tool window for searching text. Find Next passes the phrase, whether it differs
 * from the previous click, and the Match case state to the FindTextCallback given at construction;
 * the caller then searches its own viewer. Showing the form clears the box and the remembered
 * phrase, so the first click after each showing counts as a new search. Cancel hides the form, so
 * the same instance can be shown again. Localize replaces the designer's English texts with
 * resource strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
	/// <summary>
	/// Form that enables text find inside a given RichEdit viewer
	/// </summary>
	public class FindTextFrm : Form
	{
		private IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFindText;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnFindNext;
		private Caltavex.UI.Common.Controls.XP.XpTextBox txtFindText;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
		/// <summary>
		/// Called on each Find Next click that has a non-empty phrase.
		/// </summary>
		private FindTextCallback _findTextCallback;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox chkMatchCase;
		/// <summary>
		/// Phrase from the last Find Next click since the form was shown; null right after Show.
		/// </summary>
		private string _lastText;

        public abstract class Strings
        {
            public const string BtnFindText = "IncidentViewer_FindForm_btnFind";
            public const string BtnCancelText = "IncidentViewer_FindForm_btnCancel";
            public const string FormTitle = "IncidentViewer_FindForm_FormTitle";
            public const string LblFindText = "IncidentViewer_FindForm_lblText";
            public const string ChkMatchCaseText = "IncidentViewer_FindForm_chkMatchCase";
        }

		public FindTextFrm(FindTextCallback findCallback)
		{
			InitializeComponent();
			_findTextCallback = findCallback;
		}

        public void Localize(System.Resources.ResourceManager mgr)
        {
            btnFindNext.Text = LocalizationUtils.GetString(
                mgr, Strings.BtnFindText);
            btnCancel.Text = LocalizationUtils.GetString(
                mgr, Strings.BtnCancelText);
            lblFindText.Text = LocalizationUtils.GetString(
                mgr, Strings.LblFindText);
            chkMatchCase.Text = LocalizationUtils.GetString(
                mgr, Strings.ChkMatchCaseText);
            Text = LocalizationUtils.GetString(
                mgr, Strings.FormTitle);
        }

		//very important not to change methods' signatures
		new public void Show(IWin32Window owner)
		{
			// The new modifier hides Form.Show, so this reset runs only when Show is called
			// through a FindTextFrm reference; a call through Form or Control skips it.
			txtFindText.Text = string.Empty;
			txtFindText.Focus();
			_lastText = null;

			// Resharper disable RedundantBaseQualifier
			base.Show(owner);
			// Resharper restore RedundantBaseQualifier
		}
		
		new public void Show()
		{
			txtFindText.Text = string.Empty;
			txtFindText.Focus();
			_lastText = null;

			// Resharper disable RedundantBaseQualifier
			base.Show();
			// Resharper restore RedundantBaseQualifier
		}

		private void btnFindNext_Click(object sender, EventArgs e)
		{
			// An empty box does nothing and leaves _lastText unchanged.
			if (txtFindText.Text.Equals(string.Empty)) { return; }
			
			bool isNewTextToFind = true;
			if (_lastText != null && _lastText.Equals(txtFindText.Text))
			{
				//indicates hit highlight issue with richedit's internal mechanism.
				//cuases the application to search from the begining of the file
				isNewTextToFind = false; 
			}

			_lastText = txtFindText.Text;
			_findTextCallback(txtFindText.Text, isNewTextToFind, chkMatchCase.Checked);
			// Focus returns to the text box, so the user can edit the phrase or press Enter, which
			// triggers the AcceptButton, btnFindNext, again.
			txtFindText.Focus();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Hide rather than Close keeps the instance and its controls for the next Show.
			DialogResult = DialogResult.Cancel;
            Hide();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components owns gridBagLayout, so it is disposed only on managed disposal.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblFindText = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.txtFindText = new Caltavex.UI.Common.Controls.XP.XpTextBox();
            this.btnFindNext = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.chkMatchCase = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this;
            // 
            // lblFindText
            // 
            this.lblFindText.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblFindText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 6, 0, 0), 0, 0, false));
            this.lblFindText.Location = new System.Drawing.Point(0, 6);
            this.lblFindText.Name = "lblFindText";
            this.lblFindText.Size = new System.Drawing.Size(63, 13);
            this.lblFindText.TabIndex = 0;
            this.lblFindText.Text = "Text to find:";
            // 
            // txtFindText
            // 
            this.gridBagLayout.SetConstraints(this.txtFindText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 5, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(3, 4, 3, 0), 0, 0, false));
            this.txtFindText.Location = new System.Drawing.Point(113, 4);
            this.gridBagLayout.SetMinimumSize(this.txtFindText, new System.Drawing.Size(319, 20));
            this.txtFindText.Name = "txtFindText";
            this.gridBagLayout.SetPreferredSize(this.txtFindText, new System.Drawing.Size(319, 20));
            this.txtFindText.Size = new System.Drawing.Size(272, 20);
            this.txtFindText.TabIndex = 1;
            // 
            // btnFindNext
            // 
            this.btnFindNext.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnFindNext, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 1, 3), 0, 0, false));
            this.btnFindNext.HGap = 15;
            this.btnFindNext.Location = new System.Drawing.Point(226, 63);
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.Size = new System.Drawing.Size(85, 23);
            this.btnFindNext.TabIndex = 2;
            this.btnFindNext.Text = "Find Next";
            this.btnFindNext.Click += new System.EventHandler(this.btnFindNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(1, 0, 3, 3), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(313, 63);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkMatchCase
            // 
            this.chkMatchCase.Checked = false;
            this.chkMatchCase.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayout.SetConstraints(this.chkMatchCase, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(6, 0, 0, 3), 0, 0, false));
            this.chkMatchCase.HGap = 6;
            this.chkMatchCase.Location = new System.Drawing.Point(6, 30);
            this.chkMatchCase.Name = "chkMatchCase";
            this.chkMatchCase.PreferredSize = new System.Drawing.Size(104, 24);
            this.chkMatchCase.Size = new System.Drawing.Size(104, 24);
            this.chkMatchCase.TabIndex = 4;
            this.chkMatchCase.Text = "Match case";
            // 
            // FindTextFrm
            // 
            this.AcceptButton = this.btnFindNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(388, 90);
            this.Controls.Add(this.chkMatchCase);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFindNext);
            this.Controls.Add(this.txtFindText);
            this.Controls.Add(this.lblFindText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindTextFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Find Text";
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
