/*
 * Shows a status bar of count panels for search results, each a localized label with an icon and a
 * value, plus optional warnings that a row limit was exceeded. Callers queue panels with AddPanel
 * or AddWarningPanel into a private list, then call RefreshPanels to copy them into the bar's
 * items; ClearPanels empties only the queue, so the bar keeps its old panels until the next
 * refresh. Label texts, icons and the resource manager live in static tables shared by every
 * instance and filled on first use. ClearPanels and RefreshPanels move to the UI thread when
 * needed, while the Add methods only append to the list.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

using Xceed.SmartUI;
using Xceed.SmartUI.UIStyle;
using Xceed.SmartUI.Controls.StatusBar;

using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;

using Panel = Xceed.SmartUI.Controls.StatusBar.Panel;

#endregion

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	public class OUSearchStatusBar : SmartStatusBar
	{
		/// <summary>
		/// Starts hidden with an empty queue; the bar becomes visible only when RefreshPanels finds
		/// queued panels.
		/// </summary>
		public OUSearchStatusBar()
			: base()
		{
			try
			{
				InitializeComponent();
				UIStyle = UIStyle.Office2k7SilverTeal;
				BackColor = ControlUtils.CommonBackgroundColor;
				this.Visible = false;
				panels_ = new ArrayList();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Used as keys into the static text and image tables; in the code here the numeric values
		/// serve only as distinct keys.
		/// </summary>
		public enum StatusBarParameters
		{
			ServedHosts = 0,
			UnservedHosts = 2,
			BlockedHosts = 4,
			Users = 8,
			Domains = 16,
			OUs = 32,
			Groups = 64,
			Computers = 65,
			AuthorizedDevices = 66,
			UnauthorizedDevices = 67,
			Hosts = 68,
			Devices = 69,
			HDEnc_ImagedHD = 70,
			HDEnc_NonImagedHD = 71
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// The tables are initialized first because that step also opens resourceManager_, which
		/// the string lookups below need. The max value is passed as a string argument to the
		/// "MaxRowNumExceeded" text, and when oneType is false a second localized sentence is
		/// appended after a space.
		/// </summary>
		public void AddWarningPanel(int max, bool oneType)
		{
			if (parameterImages_ == null || parameterTexts_ == null)
			{
				OUSearchStatusBar.InitilizeHashTables();
			}

			Panel panel = new Panel();
			panel.Text = (Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, "MaxRowNumExceeded",
			                                                                 max.ToString()));

			if (!oneType)
				panel.Text += " " + Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_,
				                                                                       "MaxRowNumExceeded_SeveralItems");
			panel.BorderColor = StatusbarBorderColor;
			panels_.Add(panel);
		}

		public void AddPanel(OUSearchStatusBar.StatusBarParameters parameter, string val)
		{
			Panel panel = new Panel();
			string text = string.Empty;
			Image image = null;

			OUSearchStatusBar.GetParameterData_(parameter, out text, out image);

			// For a parameter labelled "Users" and a val of "12" the panel reads "Users : 12 ",
			// including the trailing space.
			panel.Text = text
			             + " : "
			             + val
			             + " ";

			panel.Image = image;
			panel.BorderColor = StatusbarBorderColor;
			panels_.Add(panel);
		}

		public void ClearPanels()
		{
			// Invoke reruns this method on the thread that owns the control, and the return stops
			// the original call from clearing the list a second time.
			if (InvokeRequired)
			{
				this.Invoke(new Caltavex.Protector.Admin.UI.Controls.Domain.Internals.GuiEmptyDelegate(ClearPanels));
				return;
			}
			panels_.Clear();
		}

		public void RefreshPanels()
		{
			if (InvokeRequired)
			{
				this.Invoke(new Caltavex.Protector.Admin.UI.Controls.Domain.Internals.GuiEmptyDelegate(RefreshPanels));
				return;
			}

			// Items is rebuilt from scratch on each call, so repeated refreshes do not stack
			// copies of the same panels.
			Items.Clear();
			if (panels_.Count == 0)
			{
				this.Visible = false;
				return;
			}
			foreach (Panel panel in panels_)
			{
				Items.Add(panel);
			}
			// A blank bordered panel is appended after the queued ones; it is added only when at
			// least one panel is queued.
			Panel panelLine = new Panel();
			panelLine.Text = " ";
			panelLine.BorderColor = StatusbarBorderColor;
			Items.Add(panelLine);
			this.Visible = true;
		}

		private static void GetParameterData_(OUSearchStatusBar.StatusBarParameters parameter, out string text, out Image image)
		{
			if (parameterImages_ == null || parameterTexts_ == null)
			{
				InitilizeHashTables();
			}

			// Hashtable returns null for a missing key; Convert.ToString turns that into an empty
			// string and the cast leaves image null, so HDEnc_ImagedHD and HDEnc_NonImagedHD,
			// which have text but no image entry, give a panel with no icon.
			text = Convert.ToString(parameterTexts_[parameter]);
			image = (Image)parameterImages_[parameter];
		}

		private static void InitilizeHashTables()
		{
			// Hashtable.Add throws on a duplicate key, so this method may run only while the
			// tables are null; both callers check that before calling it.
			resourceManager_ = Caltavex.Utils.Resources.LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			parameterTexts_ = new Hashtable();
			parameterImages_ = new Hashtable();

			parameterTexts_.Add(StatusBarParameters.ServedHosts, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.ServedHosts));
			parameterTexts_.Add(StatusBarParameters.UnservedHosts, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.UnservedHosts));
			parameterTexts_.Add(StatusBarParameters.BlockedHosts, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.BlockedHosts));
			parameterTexts_.Add(StatusBarParameters.Users, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.Users));
			parameterTexts_.Add(StatusBarParameters.Domains, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.Domains));
			parameterTexts_.Add(StatusBarParameters.OUs, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.OUs));
			parameterTexts_.Add(StatusBarParameters.Groups, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, OUSearchStatusBar.StatusBarParameters.Groups));
			parameterTexts_.Add(OUSearchStatusBar.StatusBarParameters.Computers, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(OUSearchStatusBar.resourceManager_, OUSearchStatusBar.StatusBarParameters.Computers));
			parameterTexts_.Add(OUSearchStatusBar.StatusBarParameters.AuthorizedDevices, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(OUSearchStatusBar.resourceManager_, OUSearchStatusBar.StatusBarParameters.AuthorizedDevices));
			parameterTexts_.Add(OUSearchStatusBar.StatusBarParameters.UnauthorizedDevices, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(OUSearchStatusBar.resourceManager_, OUSearchStatusBar.StatusBarParameters.UnauthorizedDevices));
			// The panels the clients world adds (Hosts, Devices, the hard-disk encryption counts).
			foreach (StatusBarParameters added in new[] { StatusBarParameters.Hosts, StatusBarParameters.Devices, StatusBarParameters.HDEnc_ImagedHD, StatusBarParameters.HDEnc_NonImagedHD })
				parameterTexts_.Add(added, Caltavex.Utils.Resources.LocalizationUtils.GetString<OUSearchStatusBar.StatusBarParameters>(resourceManager_, added));

			// Icons are loaded from this assembly using the type's namespace, PATH_ and a file
			// name; a single image object is shared by every parameter mapped to it, such as
			// computer for the four host-related keys.
			Assembly assembly = Assembly.GetExecutingAssembly();
			string nameSpace = typeof(OUSearchStatusBar).Namespace;
			Image computer = ControlUtils.GetImageFromResource(assembly, nameSpace, PATH_, COMPUTER_);
			Image user = ControlUtils.GetImageFromResource(assembly, nameSpace, PATH_, USER_);
			Image group = ControlUtils.GetImageFromResource(assembly, nameSpace, PATH_, GROUP_);
			Image domain = ControlUtils.GetImageFromResource(assembly, nameSpace, PATH_, DOMAIN_);
			Image ou = ControlUtils.GetImageFromResource(assembly, nameSpace, PATH_, OU_);
			Image mobile = ControlUtils.GetImageFromResource(assembly, nameSpace, PATH_, MOBILE_);

			parameterImages_.Add(StatusBarParameters.ServedHosts, computer);
            parameterImages_.Add(StatusBarParameters.UnservedHosts, computer);
			parameterImages_.Add(StatusBarParameters.BlockedHosts, computer);
			parameterImages_.Add(StatusBarParameters.Users, user);
			parameterImages_.Add(StatusBarParameters.Domains, domain);
			parameterImages_.Add(StatusBarParameters.Groups, group);
			parameterImages_.Add(StatusBarParameters.OUs, ou);
			parameterImages_.Add(OUSearchStatusBar.StatusBarParameters.Computers, computer);
			parameterImages_.Add(OUSearchStatusBar.StatusBarParameters.AuthorizedDevices, mobile);
			parameterImages_.Add(OUSearchStatusBar.StatusBarParameters.UnauthorizedDevices, mobile);
			parameterImages_.Add(StatusBarParameters.Hosts, computer);
			parameterImages_.Add(StatusBarParameters.Devices, mobile);
		}

		private readonly Color StatusbarBorderColor = Color.FromArgb(192, 192, 192);

		private const string PATH_ = ".Images.";

		/// <summary>
		/// Static, so the resource manager and both tables are shared by all instances and built
		/// once rather than per status bar.
		/// </summary>
		private static ResourceManager resourceManager_ = null;
		private static Hashtable parameterImages_ = null;
		private static Hashtable parameterTexts_ = null;
		/// <summary>
		/// Per-instance queue of panels that RefreshPanels copies into Items; created in the
		/// constructor.
		/// </summary>
		private ArrayList panels_;
		private const string COMPUTER_ = "ObjectType-Computer.gif";
		private const string USER_ = "ObjectType-User.gif";
		private const string GROUP_ = "ObjectType-Group.gif";
		private const string DOMAIN_ = "ObjectType-Domain.gif";
		private const string OU_ = "ObjectType-OU.gif";
		private const string MOBILE_ = "ObjectType-MobileDevice.gif";
		private System.ComponentModel.Container components = null;
	}
}
