using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Tasks;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
	/// <summary>
	/// Lists the publishing tasks that failed, one row per policy with the failure's details. The
	/// dialog closes with Retry when the user asks to publish them again, else with Cancel.
	/// </summary>
	public class FailedPoliciesForm : Form
	{
		private readonly ListView list_ = new ListView();

		public FailedPoliciesForm(IList failedTasks)
		{
			ResourceManager resourceMgr = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			Text = LocalizationUtils.GetString(resourceMgr, "FailedPoliciesForm_Title");
			Icon = ControlUtils.CompanyIcon;
			Font = LocalizationUtils.NormalFont;
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(460, 280);

			Label message = new Label();
			message.Text = LocalizationUtils.GetString(resourceMgr, "FailedPoliciesForm_Message");
			message.SetBounds(10, 10, 440, 32);

			list_.View = View.Details;
			list_.FullRowSelect = true;
			list_.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			list_.SetBounds(10, 45, 440, 185);
			list_.Columns.Add(LocalizationUtils.GetString(resourceMgr, "FailedPoliciesForm_ColumnPolicy"), 150);
			list_.Columns.Add(LocalizationUtils.GetString(resourceMgr, "FailedPoliciesForm_ColumnDetails"), 280);
			foreach (ITask task in failedTasks)
			{
				list_.Items.Add(new ListViewItem(new string[] { task.Name, task.Details ?? task.Description }));
			}

			Button retry = new Button();
			retry.Text = LocalizationUtils.GetString(resourceMgr, "FailedPoliciesForm_Retry");
			retry.DialogResult = DialogResult.Retry;
			retry.SetBounds(280, 242, 80, 26);

			Button close = new Button();
			close.Text = LocalizationUtils.GetString(resourceMgr, "FailedPoliciesForm_Close");
			close.DialogResult = DialogResult.Cancel;
			close.SetBounds(370, 242, 80, 26);

			Controls.AddRange(new Control[] { message, list_, retry, close });
			AcceptButton = retry;
			CancelButton = close;
		}
	}
}
