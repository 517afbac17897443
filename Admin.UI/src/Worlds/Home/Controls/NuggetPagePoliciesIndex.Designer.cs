namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	using Syncfusion.Windows.Forms.Tools;

	using Caltavex.UI.Common.Controls.Layout;
	using Caltavex.Utils.Resources;
	using Caltavex.Protector.Admin.UI.Controls.Home;

	/// <summary>
	/// Summary description for NuggetPagePoliciesIndex.
	/// </summary>
	public partial class NuggetPagePoliciesIndex : BaseNuggetPage
	{
		private abstract class Strings
		{
			public static string NuggetPagePoliciesIndex_NewPolicy		= "NuggetPagePoliciesIndex_NewPolicy";
			public static string NuggetPagePoliciesIndex_OpenPolicy		= "NuggetPagePoliciesIndex_OpenPolicy";
			public static string NuggetPagePoliciesIndex_ViewPolicy		= "NuggetPagePoliciesIndex_ViewPolicy";
			public static string NuggetPagePoliciesIndex_RecentPolicies	= "NuggetPagePoliciesIndex_RecentPolicies";
		}

		private const string             HOME_FOLDER            = "Caltavex.Protector.Admin.UI.Worlds.Home.";
		private const string             IMAGES_FOLDER          = HOME_FOLDER + "Images.";
		private const string             IMAGE_NEWPOLICY        = IMAGES_FOLDER + "Launch_new.gif";
		private const string             IMAGE_OPENPOLICY       = IMAGES_FOLDER + "Launch_policies.gif";
		private const string             IMAGE_VIEWPOLICY       = IMAGES_FOLDER + "Update-policy-icon.gif";
		private const string             IMAGE_RECENT           = IMAGES_FOLDER + "policy_recent.gif";

		private const int                NEW_POLICY_PAGE        = 2;
		private const int                OPEN_POLICY_PAGE       = 3;
		private const int                VIEW_POLICY_PAGE       = 4;

		private IContainer               components;
		private TaskItem                 _itemNewPolicy;
		private GridBagLayout            NuggetPagePoliciesIndexLayout;
		private LayoutPanel              _placeHolder;
		private TaskItem                 _itemOpenPolicy;
		private TaskItem                 _itemRecentlyEdited;

		public NuggetPagePoliciesIndex()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		public override void Localize()
		{
			_itemNewPolicy.TaskIcon		= Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_NEWPOLICY));
			_itemOpenPolicy.TaskIcon	= Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_OPENPOLICY));
			_itemRecentlyEdited.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_RECENT));

			_itemNewPolicy.Description	= LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesIndex_NewPolicy);
			_itemOpenPolicy.Description	= LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesIndex_OpenPolicy);
			_itemRecentlyEdited.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesIndex_RecentPolicies);
		}

		public override void RefreshData()
		{
		}

		private void _itemNewPolicy_OnTaskClick(object sender, EventArgs e)
		{
			_Navigate(NEW_POLICY_PAGE);
		}

		private void _itemOpenPolicy_OnTaskClick(object sender, EventArgs e)
		{
			_Navigate(OPEN_POLICY_PAGE);
		}

		private void _itemRecentlyEdited_OnTaskClick(object sender, EventArgs e)
		{
			_Navigate(VIEW_POLICY_PAGE);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(NuggetPagePoliciesIndex));
			this._itemNewPolicy = new TaskItem();
			this._itemOpenPolicy = new TaskItem();
			this.NuggetPagePoliciesIndexLayout = new GridBagLayout(this.components);
			this._placeHolder = new LayoutPanel();
			this._itemRecentlyEdited = new TaskItem();
			((ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).BeginInit();
			this.SuspendLayout();
			//
			// _itemNewPolicy
			//
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemNewPolicy, new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 3), 0, 0, false));
			this._itemNewPolicy.Description = "New Policy";
			this._itemNewPolicy.Empty = false;
			this._itemNewPolicy.HideIconWhenEmpty = false;
			this._itemNewPolicy.Location = new Point(2, 10);
			this._itemNewPolicy.Name = "_itemNewPolicy";
			this._itemNewPolicy.PreferredSize = new Size(103, 21);
			this._itemNewPolicy.ShowIcon = true;
			this._itemNewPolicy.Size = new Size(103, 21);
			this._itemNewPolicy.TabIndex = 0;
			this._itemNewPolicy.TaskFont = new Font("Verdana", 8.25F);
			this._itemNewPolicy.TaskIcon = ((Image)(resources.GetObject("_itemNewPolicy.TaskIcon")));
			this._itemNewPolicy.OnTaskClick += new EventHandler(this._itemNewPolicy_OnTaskClick);
			//
			// _itemOpenPolicy
			//
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemOpenPolicy, new GridBagConstraints(0, 1, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 3), 0, 0, false));
			this._itemOpenPolicy.Description = "Open Policy";
			this._itemOpenPolicy.Empty = false;
			this._itemOpenPolicy.HideIconWhenEmpty = false;
			this._itemOpenPolicy.Location = new Point(2, 34);
			this._itemOpenPolicy.Name = "_itemOpenPolicy";
			this._itemOpenPolicy.PreferredSize = new Size(103, 21);
			this._itemOpenPolicy.ShowIcon = true;
			this._itemOpenPolicy.Size = new Size(103, 21);
			this._itemOpenPolicy.TabIndex = 1;
			this._itemOpenPolicy.TaskFont = new Font("Verdana", 8.25F);
			this._itemOpenPolicy.TaskIcon = ((Image)(resources.GetObject("_itemOpenPolicy.TaskIcon")));
			this._itemOpenPolicy.OnTaskClick += new EventHandler(this._itemOpenPolicy_OnTaskClick);
			//
			// NuggetPagePoliciesIndexLayout
			//
			this.NuggetPagePoliciesIndexLayout.ContainerControl = this;
			this.NuggetPagePoliciesIndexLayout.HorzNearMargin = 2;
			this.NuggetPagePoliciesIndexLayout.TopMargin = 10;
			//
			// _placeHolder
			//
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._placeHolder, new GridBagConstraints(1, 4, 1, 1, 1, 1, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			((Control)this._placeHolder).Location = new Point(0, 0);
			((Control)this._placeHolder).Name = "_placeHolder";
			this._placeHolder.PreferredSize = new Size(0, 0);
			((Control)this._placeHolder).Size = new Size(0, 0);
			((Control)this._placeHolder).TabIndex = 3;
			//
			// _itemRecentlyEdited
			//
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemRecentlyEdited, new GridBagConstraints(0, 2, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 3), 0, 0, false));
			this._itemRecentlyEdited.Description = "Recently Edited Policies";
			this._itemRecentlyEdited.Empty = false;
			this._itemRecentlyEdited.HideIconWhenEmpty = false;
			this._itemRecentlyEdited.Location = new Point(2, 58);
			this._itemRecentlyEdited.Name = "_itemRecentlyEdited";
			this._itemRecentlyEdited.PreferredSize = new Size(170, 21);
			this._itemRecentlyEdited.ShowIcon = true;
			this._itemRecentlyEdited.Size = new Size(170, 21);
			this._itemRecentlyEdited.TabIndex = 4;
			this._itemRecentlyEdited.TaskFont = new Font("Verdana", 8.25F);
			this._itemRecentlyEdited.TaskIcon = ((Image)(resources.GetObject("_itemRecentlyEdited.TaskIcon")));
			this._itemRecentlyEdited.OnTaskClick += new EventHandler(this._itemRecentlyEdited_OnTaskClick);
			//
			// NuggetPagePoliciesIndex
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.BackColor = Color.Transparent;
			this.Controls.Add(this._itemRecentlyEdited);
			this.Controls.Add(this._placeHolder);
			this.Controls.Add(this._itemOpenPolicy);
			this.Controls.Add(this._itemNewPolicy);
			this.Name = "NuggetPagePoliciesIndex";
			((ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
