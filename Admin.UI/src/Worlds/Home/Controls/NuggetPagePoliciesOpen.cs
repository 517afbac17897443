/*
 * Shows a header and up to five task items, each of which opens the policy editor for one
 * component category and then leaves the page. The designer builds every item hidden and places
 * them in a grid layout. Localize sets the header text, fetches the licensing service and passes
 * it to _RefreshLicense. That method shows each item whose feature is enabled, with a localized
 * description and an icon from the assembly resources. Clicking a shown item calls the shared
 * invoker with the item's category, then calls _Navigate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Caltavex.Protector.Admin.UI.Controls.Home;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;

using DrawingImage = System.Drawing.Image;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	public class NuggetPagePoliciesOpen : BaseNuggetPage
	{
		private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";
		private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";
		/// <summary>
		/// Full manifest resource name, made from the namespace, the Images folder and the file
		/// name. It is read with GetManifestResourceStream, not from the form's .resx file.
		/// </summary>
		private const string IMAGE_INSPECTOR = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.Components_Inspector_16.gif";
		/// <summary>
		/// Points at the same embedded resource as IMAGE_INSPECTOR, so the inspector and discovery
		/// items show the same icon. Changing one path does not change the other.
		/// </summary>
		private const string IMAGE_DATA_DISCOVERER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.Components_Inspector_16.gif";
		/// <summary>
		/// This must match the embedded resource name exactly. GetManifestResourceStream returns
		/// null when no resource has that name, and then the icon cannot be loaded.
		/// </summary>
		private const string IMAGE_PROTECTOR = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.Components_Protectror_16.gif";
		/// <summary>
		/// Read only when the Encryptor feature is enabled.
		/// </summary>
		private const string IMAGE_ENCRYPTOR = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.Components_Encryptor_16.gif";
		/// <summary>
		/// Read only when the Mobile feature is enabled.
		/// </summary>
		private const string IMAGE_MOBILE = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.mobile_phone_16.gif";

		/// <summary>
		/// Created in the constructor after InitializeComponent. Each of the five click handlers
		/// shares this instance.
		/// </summary>
		private Caltavex.UI.Common.Features.PolicyWorldFeaturesInvoker _invoker;
		/// <summary>
		/// The container passed to the GridBagLayout constructor in InitializeComponent.
		/// </summary>
		private IContainer components;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel _lblHeader;
		/// <summary>
		/// Places the controls by grid cell. The header is in column 0, row 0. Below it are
		/// Inspector in row 1, Protector in row 2, Encryptor in row 3, Discoverer in row 4 and
		/// Mobile in row 5.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout NuggetPagePoliciesIndexLayout;
		private TaskItem _itemEncryptor;
		private TaskItem _itemInspector;
		private TaskItem _itemDiscoverer;
		private TaskItem _itemMobile;
		/// <summary>
		/// This empty cell sits in column 1 with weight 1 in both directions. It takes up the spare
		/// space, which keeps the items packed at the top left.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _placeHolder;
		/// <summary>
		/// Its grid row is 2, between Inspector and Encryptor, although it is added to Controls
		/// last.
		/// </summary>
		private TaskItem _itemProtector;

		/// <summary>
		/// InitializeComponent builds the controls and wires the click handlers. The invoker is
		/// created before the constructor returns, so no click can reach a handler while _invoker
		/// is still null.
		/// </summary>
		public NuggetPagePoliciesOpen()
		{
			InitializeComponent();
			_invoker = new Caltavex.UI.Common.Features.PolicyWorldFeaturesInvoker();
		}

		#region Event handlers
		/// <summary>
		/// Opens the Inspector category.
		/// </summary>
		private void _itemInspector_OnTaskClick(object sender, EventArgs e)
		{
			_invoker.OpenDlpPanel(Common.Policy.Inspector.PolicyCategory.Inspector);
			// The editor is opened first, then the page is left. The meaning of the -1 argument is
			// defined by _Navigate.
			_Navigate(-1);
		}

		/// <summary>
		/// Same pattern as the Inspector handler, with the DataDiscoverer category.
		/// </summary>
		private void _itemDiscoverer_OnTaskClick(object sender, EventArgs e)
		{
			_invoker.OpenDlpPanel(Common.Policy.Inspector.PolicyCategory.DataDiscoverer);
			_Navigate(-1);
		}

		/// <summary>
		/// Opens the Mobile category, then leaves the page.
		/// </summary>
		private void _itemMobile_OnTaskClick(object sender, EventArgs e)
		{
			_invoker.OpenDlpPanel(Common.Policy.Inspector.PolicyCategory.Mobile);
			_Navigate(-1);
		}

		/// <summary>
		/// Opens the Protector category, then leaves the page.
		/// </summary>
		private void _itemProtector_OnTaskClick(object sender, EventArgs e)
		{
			_invoker.OpenDlpPanel(Common.Policy.Inspector.PolicyCategory.Protector);
			_Navigate(-1);
		}

		/// <summary>
		/// Opens the Encryptor category, then leaves the page.
		/// </summary>
		private void _itemEncryptor_OnTaskClick(object sender, EventArgs e)
		{
			_invoker.OpenDlpPanel(Common.Policy.Inspector.PolicyCategory.Encryptor);
			_Navigate(-1);
		}
		#endregion

		/// <summary>
		/// Every item is set in both branches, so calling this again after a license change hides
		/// items as well as shows them. The designer starts all items hidden. An unlicensed
		/// component therefore never appears, even before this runs.
		/// </summary>
		private void _RefreshLicense(ILicensingInfo licensingInfo)
		{
			// Check Inspector license
			if (licensingInfo.IsFeatureEnabled(Common.ApplicationFeatures.Inspector.ToString()))
			{
				// This replaces the designer icon with one read from the assembly resources. A new
				// image is loaded on every refresh.
				_itemInspector.TaskIcon = DrawingImage.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_INSPECTOR));
				// Replaces the designer text with the localized resource string.
				_itemInspector.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesOpen_Inspector);
				_itemInspector.Visible = true;
			}
			else
			{
				// Only Visible changes here. Any icon and description set by an earlier refresh
				// stay on the hidden item.
				_itemInspector.Visible = false;
			}

			// Check Protector license
			if (licensingInfo.IsFeatureEnabled(Common.ApplicationFeatures.Protector.ToString()))
			{
				// Uses IMAGE_PROTECTOR, so that resource name must resolve for the icon to load.
				_itemProtector.TaskIcon = DrawingImage.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_PROTECTOR));
				_itemProtector.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesOpen_Protector);
				_itemProtector.Visible = true;
			}
			else
			{
				_itemProtector.Visible = false;
			}

			// Check Encryptor license
			if (licensingInfo.IsFeatureEnabled(Common.ApplicationFeatures.Encryptor.ToString()))
			{
				_itemEncryptor.TaskIcon = DrawingImage.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_ENCRYPTOR));
				_itemEncryptor.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesOpen_Encryptor);
				_itemEncryptor.Visible = true;
			}
			else
			{
				_itemEncryptor.Visible = false;
			}

			// Check Discoverer license
			if (licensingInfo.IsFeatureEnabled(Common.ApplicationFeatures.Discovery.ToString()))
			{
				// Uses IMAGE_DATA_DISCOVERER, which names the same file as the Inspector icon.
				_itemDiscoverer.TaskIcon = DrawingImage.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_DATA_DISCOVERER));
				_itemDiscoverer.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesOpen_Discoverer);
				_itemDiscoverer.Visible = true;
			}
			else
			{
				_itemDiscoverer.Visible = false;
			}

            // Check Mobile license
            if (licensingInfo.IsFeatureEnabled(Common.ApplicationFeatures.Mobile.ToString()))
            {
                // Mobile is checked last. The items are independent, so the order of these checks
                // does not change the result.
                _itemMobile.TaskIcon = DrawingImage.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_MOBILE));
                _itemMobile.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesOpen_Mobile);
                _itemMobile.Visible = true;
            }
            else
            {
                _itemMobile.Visible = false;
            }
		}

		/// <summary>
		/// The license check runs only from here, so the items stay hidden until Localize is
		/// called.
		/// </summary>
		public override void Localize()
		{
			// The header text and each item description are read through the same
			// _resourceManager, using keys from Strings.
			_lblHeader.Text = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesOpen_Header);
			// The font is set again here, after the designer's AutoSize setup, so the label
			// resizes for the large font.
			_lblHeader.Font = LocalizationUtils.LargeFont;
			_lblHeader.ForeColor = System.Drawing.Color.DarkGray;
			// The registry is looked up by this name each time. The licensing service comes from
			// that registry.
			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			// The service comes from the registry on each Localize call, so calling Localize again
			// re-applies the current license state.
			_RefreshLicense(serviceRegistry.GetService<ILicensingInfo>());
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the GridBagLayout, so disposing it here releases the layout.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Runs after the components container, so the base class cleans up last.
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(NuggetPagePoliciesOpen));
			this._lblHeader = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this._itemEncryptor = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemInspector = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemDiscoverer = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemMobile = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._placeHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.NuggetPagePoliciesIndexLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._itemProtector = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblHeader
			// 
			this._lblHeader.AutoSize = true;
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._lblHeader, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._lblHeader.Location = new System.Drawing.Point(13, 16);
			this._lblHeader.Name = "_lblHeader";
			this._lblHeader.Size = new System.Drawing.Size(67, 13);
			this._lblHeader.TabIndex = 15;
			this._lblHeader.Text = "Open Policy:";
			// 
			// _itemEncryptor
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemEncryptor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
			this._itemEncryptor.Description = "Hard-Drive Encryption";
			this._itemEncryptor.Empty = false;
			this._itemEncryptor.HideIconWhenEmpty = false;
			this._itemEncryptor.Location = new System.Drawing.Point(13, 87);
			this._itemEncryptor.Name = "_itemEncryptor";
			this._itemEncryptor.PreferredSize = new System.Drawing.Size(178, 21);
			this._itemEncryptor.ShowIcon = true;
			this._itemEncryptor.Size = new System.Drawing.Size(178, 21);
			this._itemEncryptor.TabIndex = 14;
			this._itemEncryptor.TaskFont = LocalizationUtils.NormalFont;
            this._itemEncryptor.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemEncryptor.TaskIcon")));
			this._itemEncryptor.Visible = false;
			this._itemEncryptor.OnTaskClick += new System.EventHandler(this._itemEncryptor_OnTaskClick);
			// 
			// _itemInspector
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemInspector, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
			this._itemInspector.Description = "Data Control";
			this._itemInspector.Empty = false;
			this._itemInspector.HideIconWhenEmpty = false;
			this._itemInspector.Location = new System.Drawing.Point(13, 39);
			this._itemInspector.Name = "_itemInspector";
			this._itemInspector.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemInspector.ShowIcon = true;
			this._itemInspector.Size = new System.Drawing.Size(159, 21);
			this._itemInspector.TabIndex = 10;
			this._itemInspector.TaskFont = LocalizationUtils.NormalFont;
            this._itemInspector.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemInspector.TaskIcon")));
			this._itemInspector.Visible = false;
			this._itemInspector.OnTaskClick += new System.EventHandler(this._itemInspector_OnTaskClick);
			// 
			// _itemDiscoverer
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemDiscoverer, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
			this._itemDiscoverer.Description = "Data Discovery";
			this._itemDiscoverer.Empty = false;
			this._itemDiscoverer.HideIconWhenEmpty = false;
			this._itemDiscoverer.Location = new System.Drawing.Point(13, 111);
			this._itemDiscoverer.Name = "_itemDiscoverer";
			this._itemDiscoverer.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemDiscoverer.ShowIcon = true;
			this._itemDiscoverer.Size = new System.Drawing.Size(159, 21);
			this._itemDiscoverer.TabIndex = 11;
			this._itemDiscoverer.TaskFont = LocalizationUtils.NormalFont;
            this._itemDiscoverer.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemDiscoverer.TaskIcon")));
			this._itemDiscoverer.Visible = false;
			this._itemDiscoverer.OnTaskClick += new System.EventHandler(this._itemDiscoverer_OnTaskClick);
			// 
			// _itemMobile
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemMobile, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
			this._itemMobile.Description = "Data Mobile";
			this._itemMobile.Empty = false;
			this._itemMobile.HideIconWhenEmpty = false;
			this._itemMobile.Location = new System.Drawing.Point(13, 143);
			this._itemMobile.Name = "_itemMobile";
			this._itemMobile.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemMobile.ShowIcon = true;
			this._itemMobile.Size = new System.Drawing.Size(159, 21);
			this._itemMobile.TabIndex = 11;
			this._itemMobile.TaskFont = LocalizationUtils.NormalFont;
            this._itemMobile.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemMobile.TaskIcon")));
			this._itemMobile.Visible = false;
			this._itemMobile.OnTaskClick += new System.EventHandler(this._itemMobile_OnTaskClick);
			// 
			// _placeHolder
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._placeHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._placeHolder.Location = new System.Drawing.Point(0, 0);
			this._placeHolder.Name = "_placeHolder";
			this._placeHolder.PreferredSize = new System.Drawing.Size(0, 0);
			this._placeHolder.Size = new System.Drawing.Size(0, 0);
			this._placeHolder.TabIndex = 13;
			// 
			// NuggetPagePoliciesIndexLayout
			// 
			this.NuggetPagePoliciesIndexLayout.ContainerControl = this;
			this.NuggetPagePoliciesIndexLayout.HorzNearMargin = 15;
			this.NuggetPagePoliciesIndexLayout.TopMargin = 16;
			// 
			// _itemProtector
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemProtector, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
			this._itemProtector.Description = "Port and Device Control";
			this._itemProtector.Empty = false;
			this._itemProtector.HideIconWhenEmpty = false;
			this._itemProtector.Location = new System.Drawing.Point(13, 63);
			this._itemProtector.Name = "_itemProtector";
			this._itemProtector.PreferredSize = new System.Drawing.Size(186, 21);
			this._itemProtector.ShowIcon = true;
			this._itemProtector.Size = new System.Drawing.Size(186, 21);
			this._itemProtector.TabIndex = 12;
			this._itemProtector.TaskFont = LocalizationUtils.NormalFont;
            this._itemProtector.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemProtector.TaskIcon")));
			this._itemProtector.Visible = false;
			this._itemProtector.OnTaskClick += new System.EventHandler(this._itemProtector_OnTaskClick);
			// 
			// NuggetPagePoliciesOpen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._lblHeader);
			this.Controls.Add(this._itemEncryptor);
			this.Controls.Add(this._itemInspector);
			this.Controls.Add(this._itemDiscoverer);
			this.Controls.Add(this._itemMobile);
			this.Controls.Add(this._placeHolder);
			this.Controls.Add(this._itemProtector);
			this.Name = "NuggetPagePoliciesOpen";
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString. Each value must match an entry in
		/// _resourceManager.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// Protected constructor on an abstract class. No instance is made; only the static
			/// fields are used.
			/// </summary>
			protected Strings()
			{
			}

			/// <summary>
			/// Each field's value equals its own name. Renaming a field leaves the looked-up key
			/// unchanged unless the string is edited too.
			/// </summary>
			public static string NuggetPagePoliciesOpen_Inspector = "NuggetPagePoliciesOpen_Inspector";
			public static string NuggetPagePoliciesOpen_Discoverer = "NuggetPagePoliciesOpen_Discoverer";
			public static string NuggetPagePoliciesOpen_Mobile = "NuggetPagePoliciesOpen_Mobile";
			public static string NuggetPagePoliciesOpen_Protector = "NuggetPagePoliciesOpen_Protector";
			public static string NuggetPagePoliciesOpen_Encryptor = "NuggetPagePoliciesOpen_Encryptor";
			/// <summary>
			/// Used by Localize for the header label, not by _RefreshLicense.
			/// </summary>
			public static string NuggetPagePoliciesOpen_Header = "NuggetPagePoliciesOpen_Header";
		}
	}
}
