/*
 * Shows a fixed home panel of three client task links, laid out in one column by a grid-bag layout
 * built in InitializeComponent. Each link's click handler makes one call on a shared features
 * invoker that the constructor creates. The constructor also wires the invoker's access-denied
 * callback to a handler that shows one localized error. Localize then replaces the designer's
 * icons and English texts with embedded images and resource strings, looked up by the keys held in
 * Strings.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	using System;
	using System.Data;
	using System.Windows.Forms;
	using System.Reflection;

	using Caltavex.Utils.Resources;

	/// <summary>
	/// Home panel of client tasks. Each task link hands off to the clients features invoker, which
	/// reports refused access through _HandleAccessDenied.
	/// </summary>
	public class NuggetPageClientsIndex : BaseNuggetPage
	{
		#region Members

		private const string HOME_FOLDER					= "Caltavex.Protector.Admin.UI.Worlds.Home.";
		/// <summary>
		/// Embedded image names are this prefix plus the file name. For example, IMAGE_COLLECT
		/// resolves to the Images prefix followed by "clients_collect.gif", and it has to match the
		/// embedded resource name exactly.
		/// </summary>
		private const string IMAGES_FOLDER					= "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";

		private const string IMAGE_GRANT_SUS				= IMAGES_FOLDER + @"clients_grant.gif";
		private const string IMAGE_COLLECT					= IMAGES_FOLDER + @"clients_collect.gif";
		private const string IMAGE_UPDATE					= IMAGES_FOLDER + @"clients_update.gif";
		private const string IMAGE_RESET					= IMAGES_FOLDER + @"reset_pass.gif";
	
		/// <summary>
		/// All three click handlers share this one invoker. It is created right after
		/// InitializeComponent, so it is in place before the page can raise any click.
		/// </summary>
		private Caltavex.UI.Common.Features.ClientsWorldFeaturesInvoker	_invoker = null;

		/// <summary>
		/// Owns the grid-bag layout passed to its constructor, so disposing it in Dispose releases
		/// the layout too.
		/// </summary>
		private System.ComponentModel.IContainer						components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout			NuggetPagePoliciesIndexLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel			_placeHolder;
		private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem		_itemUpdateClientPolicy;
		private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem		_itemCollectLogs;
		private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem		_itemGrantSus;

		#endregion

		#region Constructors

		public NuggetPageClientsIndex()
		{
			InitializeComponent();

			_invoker = new Caltavex.UI.Common.Features.ClientsWorldFeaturesInvoker();
			// Set in the constructor so the handler is in place before any task can be clicked.
			_invoker.AccessDeniedFunction		= new Caltavex.UI.Common.Features.AccessDeniedHandler(this._HandleAccessDenied);
		}

		protected override void Dispose( bool disposing )
		{
			// The null check covers a page whose InitializeComponent never assigned components.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			// Base disposal runs whether or not disposing is true.
			base.Dispose( disposing );
		}

		#endregion

		#region Controls Events Handlers

		/// <summary>
		/// The handlers check no rights themselves. Any refusal comes back through the
		/// AccessDeniedFunction set in the constructor.
		/// </summary>
		private void _itemGrantSus_OnTaskClick(object sender, System.EventArgs e)
		{
			_invoker.GetSuspendPassword();
		}

		private void _itemCollectLogs_OnTaskClick(object sender, System.EventArgs e)
		{
			_invoker.CollectLogs();
		}

		private void _itemUpdateClientPolicy_OnTaskClick(object sender, System.EventArgs e)
		{
			_invoker.UpdatePolicy();
		}

		#endregion

		/// <summary>
		/// The feature, permission and rights arguments are ignored. Every denial shows the same
		/// localized text and title.
		/// </summary>
		private void _HandleAccessDenied(string feature, string permission, Caltavex.Common.Login.AccessRights.Rights rights)
		{
			// The text and the title are looked up by key on each denial rather than cached.
			Caltavex.UI.Common.Utils.MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageClientsIndex_AccessViolation_Text), LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageClientsIndex_AccessViolation_Title));
		}
	
		#region Localization

		/// <summary>
		/// Writes to the task items created in InitializeComponent, so it has to run after
		/// construction. Calling it again loads fresh images and reapplies the same texts.
		/// </summary>
		public override void Localize()
		{
			// Replaces the icons set from the designer resources with manifest resources, creating
			// new Image objects on each call. A wrong resource name gives a null stream, and
			// Image.FromStream throws.
			_itemGrantSus.TaskIcon	= System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(NuggetPageClientsIndex.IMAGE_GRANT_SUS));
			_itemCollectLogs.TaskIcon	= System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(NuggetPageClientsIndex.IMAGE_COLLECT));
			_itemUpdateClientPolicy.TaskIcon	= System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(NuggetPageClientsIndex.IMAGE_UPDATE));
	
			// Overwrites the designer's English descriptions with localized text.
			_itemGrantSus.Description	= LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageClientsIndex_GrantSus);
			// Each description key pairs with the task item of the same row.
			_itemCollectLogs.Description	= LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageClientsIndex_Collect);
			_itemUpdateClientPolicy.Description	= LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageClientsIndex_Update);
		}
	
		#endregion

		#region Overloaded methods

		/// <summary>
		/// Nothing to reload, since the task list is fixed.
		/// </summary>
		public override void RefreshData()
		{
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Task items stack in column 0, rows 0 to 2. _placeHolder sits at column 1, row 4 with
		/// weights of 1, so it takes the spare space and keeps the tasks at the top left.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NuggetPageClientsIndex));
			this.NuggetPagePoliciesIndexLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._placeHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._itemUpdateClientPolicy = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemCollectLogs = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemGrantSus = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// NuggetPagePoliciesIndexLayout
			// 
			this.NuggetPagePoliciesIndexLayout.ContainerControl = this;
			this.NuggetPagePoliciesIndexLayout.HorzNearMargin = 2;
			this.NuggetPagePoliciesIndexLayout.TopMargin = 10;
			// 
			// _placeHolder
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._placeHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._placeHolder.Location = new System.Drawing.Point(167, 131);
			this._placeHolder.Name = "_placeHolder";
			this._placeHolder.PreferredSize = new System.Drawing.Size(23, 18);
			this._placeHolder.Size = new System.Drawing.Size(23, 18);
			this._placeHolder.TabIndex = 7;
			// 
			// _itemUpdateClientPolicy
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemUpdateClientPolicy, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
			this._itemUpdateClientPolicy.Description = "Update Client Policy";
			this._itemUpdateClientPolicy.Empty = false;
			this._itemUpdateClientPolicy.HideIconWhenEmpty = false;
			this._itemUpdateClientPolicy.Location = new System.Drawing.Point(2, 58);
			this._itemUpdateClientPolicy.Name = "_itemUpdateClientPolicy";
			this._itemUpdateClientPolicy.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemUpdateClientPolicy.ShowIcon = true;
			this._itemUpdateClientPolicy.Size = new System.Drawing.Size(159, 21);
			this._itemUpdateClientPolicy.TabIndex = 6;
			this._itemUpdateClientPolicy.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemUpdateClientPolicy.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemUpdateClientPolicy.TaskIcon")));
			this._itemUpdateClientPolicy.OnTaskClick += new System.EventHandler(this._itemUpdateClientPolicy_OnTaskClick);
			// 
			// _itemCollectLogs
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemCollectLogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 3), 0, 0, false));
			this._itemCollectLogs.Description = "Collect Client Logs";
			this._itemCollectLogs.Empty = false;
			this._itemCollectLogs.HideIconWhenEmpty = false;
			this._itemCollectLogs.Location = new System.Drawing.Point(2, 34);
			this._itemCollectLogs.Name = "_itemCollectLogs";
			this._itemCollectLogs.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemCollectLogs.ShowIcon = true;
			this._itemCollectLogs.Size = new System.Drawing.Size(159, 21);
			this._itemCollectLogs.TabIndex = 5;
			this._itemCollectLogs.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemCollectLogs.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemCollectLogs.TaskIcon")));
			this._itemCollectLogs.OnTaskClick += new System.EventHandler(this._itemCollectLogs_OnTaskClick);
			// 
			// _itemGrantSus
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemGrantSus, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._itemGrantSus.Description = "Grant Suspension Password";
			this._itemGrantSus.Empty = false;
			this._itemGrantSus.HideIconWhenEmpty = false;
			this._itemGrantSus.Location = new System.Drawing.Point(2, 10);
			this._itemGrantSus.Name = "_itemGrantSus";
			this._itemGrantSus.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemGrantSus.ShowIcon = true;
			this._itemGrantSus.Size = new System.Drawing.Size(159, 21);
			this._itemGrantSus.TabIndex = 4;
			this._itemGrantSus.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemGrantSus.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemGrantSus.TaskIcon")));
			this._itemGrantSus.OnTaskClick += new System.EventHandler(this._itemGrantSus_OnTaskClick);
			// 
			// NuggetPageClientsIndex
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._placeHolder);
			this.Controls.Add(this._itemUpdateClientPolicy);
			this.Controls.Add(this._itemCollectLogs);
			this.Controls.Add(this._itemGrantSus);
			this.Name = "NuggetPageClientsIndex";
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Abstract with only static fields, so it is never instantiated. Each value is a key
		/// passed to LocalizationUtils.GetString. The value, not the field name, has to match the
		/// resource entry.
		/// </summary>
		private abstract class Strings
		{
			public static string NuggetPageClientsIndex_GrantSus						= "NuggetPageClientsIndex_GrantSus";
			public static string NuggetPageClientsIndex_Collect							= "NuggetPageClientsIndex_Collect";
			public static string NuggetPageClientsIndex_Update							= "NuggetPageClientsIndex_Update";
			public static string NuggetPageClientsIndex_Reset							= "NuggetPageClientsIndex_Reset";

			/// <summary>
			/// _HandleAccessDenied uses the title and text keys together, with the text as the
			/// first argument of ShowError.
			/// </summary>
			public static string NuggetPageClientsIndex_AccessViolation_Title			= "NuggetPageClientsIndex_AccessViolation_Title";
			public static string NuggetPageClientsIndex_AccessViolation_Text			= "NuggetPageClientsIndex_AccessViolation_Text";
		}
	}
}
