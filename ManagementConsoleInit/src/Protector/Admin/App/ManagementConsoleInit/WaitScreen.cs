using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.ManagementConsoleInit
{
	/// <summary>
	/// The small window a console program shows while it starts (looks for updates, reaches the
	/// management server). Its text is the string "WAIT_SCREEN_TEXT" of the program's resources.
	/// </summary>
	public class WaitScreen : Form
	{
		/// <summary>The resource key of the text shown.</summary>
		public const string TEXT_KEY = "WAIT_SCREEN_TEXT";

		/// <summary>
		/// Creates the screen with the text of <paramref name="resourceManager"/> in
		/// <paramref name="font"/>; it shows on <see cref="Form.Show()"/>.
		/// </summary>
		public WaitScreen(ResourceManager resourceManager, Font font)
		{
			Label textLabel = new Label();
			textLabel.Dock = DockStyle.Fill;
			textLabel.TextAlign = ContentAlignment.MiddleCenter;
			textLabel.Text = LocalizationUtils.GetString(resourceManager, TEXT_KEY);
			Controls.Add(textLabel);

			Font = font;
			Text = BrandingUtils.GetText("PRODUCT_NAME");
			Icon = ControlUtils.CompanyIcon;
			ClientSize = new Size(320, 80);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = true;
			StartPosition = FormStartPosition.CenterScreen;
		}
	}
}
