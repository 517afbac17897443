/*
 * Shows a small dialog with a read-only original name, which can be hidden, and an editable new
 * name, and reports the user's choice through DialogResult. The constructor builds the controls,
 * swaps in localized captions, then applies the caller's title, visibility flag and help topic.
 * OriginalName and NewName read and write the two text boxes directly, so values set before
 * showing appear in the boxes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	public partial class NameInputForm : Form
	{
		private System.Resources.ResourceManager _resourceMgr;

		public NameInputForm(string title, bool showBothTexts, string helpTopic)
		{
			InitializeComponent();

			// Runs after InitializeComponent so the localized captions replace the designer's
			// fixed texts; the title is set afterwards so the designer's placeholder caption is
			// replaced as well.
			this._Localize();

			this.Text = title;
			_lblOriginalName.Visible = showBothTexts;
			_txtOriginalName.Visible = showBothTexts;
			_hlpPictureBox.HelpTopic = helpTopic;
		}

		public string OriginalName
		{
			get
			{
				return _txtOriginalName.Text;
			}
			set
			{
				_txtOriginalName.Text = value;
			}
		}

		public string NewName
		{
			get
			{
				return _txtNewName.Text;
			}
			set
			{
				_txtNewName.Text = value;
			}
		}

		private void _Localize()
		{
			_resourceMgr = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			_btnCancel.Text = LocalizationUtils.GetString(_resourceMgr, Strings.Cancel);
			_btnOk.Text = LocalizationUtils.GetString(_resourceMgr, Strings.OK);
			_lblOriginalName.Text = LocalizationUtils.GetString(_resourceMgr, Strings.OriginalName);
			_lblNewName.Text = LocalizationUtils.GetString(_resourceMgr, Strings.NewName);
		}

		private void _NameInputForm_Load(object sender, EventArgs e)
		{
			this.BackColor = ControlUtils.CommonBackgroundColor;
			this.Icon = ControlUtils.CompanyIcon;

			// Selecting the preset text before focusing lets the first keystroke replace the whole
			// suggested name.
			_txtNewName.SelectAll();
			_txtNewName.Focus();
		}

		private void _btnOk_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void _flowLayoutPanel1_Resize(object sender, EventArgs e)
		{
			// Keeps both text boxes 3 pixels narrower than the panel; at the designer width of 272
			// they come out 269 wide, matching their initial size.
			_txtNewName.Size = new System.Drawing.Size(this._flowLayoutPanel1.Width - 3, this._txtNewName.Height);
			_txtOriginalName.Size = _txtNewName.Size;
		}
	}
}
