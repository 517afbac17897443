/*
 * Shows a home-page panel of four clickable task links, and each click forwards to a feature
 * invoker. The constructor must call InitializeComponent first, because it builds the task items
 * that the rest of the constructor changes. Both invokers share one access-denied callback, which
 * shows a localized error box. Localize replaces the English designer text with strings from the
 * resource manager. The role link starts hidden and disabled, and branding text decides whether
 * the auditor link shows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Common.Login;

using Caltavex.Protector.Admin.UI.Controls;
using Caltavex.Protector.Admin.UI.Controls.Home;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	/// <summary>
	/// Summary description for NuggetPageMoreIndex.
	/// </summary>
	public class NuggetPageMoreIndex : BaseNuggetPage
	{
		#region Constants

		private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";
		private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";

		#endregion

		#region Private Members

		/// <summary>
		/// Handles the administration, global policy and role tasks.
		/// </summary>
		private GeneralFeaturesInvoker _generalInvoker;
		/// <summary>
		/// Handles only the device audit task.
		/// </summary>
		private ClientsWorldFeaturesInvoker _clientsInvoker;
		#endregion

		#region Windows Forms Designer Members

		/// <summary>
		/// Owns the layout manager, which gets this container in InitializeComponent, so Dispose
		/// releases both.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout NuggetPagePoliciesIndexLayout;
		private TaskItem _itemChangeRole;
		private LayoutPanel _placeHolder;
		private TaskItem _itemLaunchAuditor;
		private TaskItem _itemChangeAdmin;
		private TaskItem _itemChangeGlobal;

		#endregion


		#region Ctor, Finalize & Dispose

		/// <summary>
		/// Default constructor.
		/// </summary>
		public NuggetPageMoreIndex()
		{
			// Initializes UI.
			InitializeComponent();			

			_generalInvoker = new GeneralFeaturesInvoker();
			// Set right after construction so a denied call reports through this page and does not
			// fail silently.
			_generalInvoker.AccessDeniedFunction = new AccessDeniedHandler(_HandleAccessDenied);

			_clientsInvoker = new ClientsWorldFeaturesInvoker();
			_clientsInvoker.AccessDeniedFunction = new AccessDeniedHandler(_HandleAccessDenied);

			// Convert.ToBoolean accepts "true" or "false" in any case; any other text throws
			// FormatException and stops construction.
			bool showAuditor = Convert.ToBoolean(BrandingUtils.GetText("ShowAuditor"));
			// Overrides the designer default, which leaves the auditor link visible.
			_itemLaunchAuditor.Visible = showAuditor;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Stays null only if InitializeComponent never ran.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Called whether or not disposing, so the base class always cleans up its own state.
			base.Dispose( disposing );
		}

		#endregion


		#region Event Handlers

		private void _itemChangeRole_OnTaskClick(object sender, EventArgs e)
		{
			// The role item is created hidden and disabled, so this handler runs only after it is
			// shown and enabled again.
			_generalInvoker.ChangeRole();
		}

		private void _itemLaunchAuditor_OnTaskClick(object sender, EventArgs e)
		{
			_clientsInvoker.AuditDevices();
		}

		private void _itemChangeAdmin_OnTaskClick(object sender, EventArgs e)
		{
			_generalInvoker.ShowAdministration();
		}

		private void _itemChangeGlobal_OnTaskClick(object sender, EventArgs e)
		{
			_generalInvoker.OpenGlobalPolicy();
		}

		/// <summary>
		/// Called when Admin tries to execute a feature to which he does not have access.
		/// <param name="feature">Feature that Admin tried to access.</param>
		/// <param name="permission">Permission that Admin tried to access.</param>
		/// <param name="rights">The type of permission that Admin tried to access.</param>
		/// </summary>
		private void _HandleAccessDenied(string feature, string permission, AccessRights.Rights rights)
		{
			// The feature, permission and rights arguments are ignored, so every denied task shows
			// the same title and text.
			MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager,
				Strings.NuggetPageMoreIndex_AccessViolation_Text),
				LocalizationUtils.GetString(_resourceManager,
				Strings.NuggetPageMoreIndex_AccessViolation_Title));
		}
		#endregion


		#region Public Methods


		/// <summary>
		/// Localize the strings in the UI.
		/// This function called each time the locale of the Admin changes.
		/// </summary>
		public override void Localize()
		{
			// Overwrites the designer's English description with the text for the current locale.
			_itemChangeAdmin.Description = LocalizationUtils.GetString(_resourceManager,
				Strings.NuggetPageMoreIndex_ChangeAdmin);

			_itemChangeGlobal.Description = LocalizationUtils.GetString(_resourceManager,
				Strings.NuggetPageMoreIndex_ChangeGlobal);

			_itemChangeRole.Description = LocalizationUtils.GetString(_resourceManager,
				Strings.NuggetPageMoreIndex_UserRole);

			_itemLaunchAuditor.Description = LocalizationUtils.GetString(_resourceManager,
				Strings.NuggetPageMoreIndex_Launch);
		}

		/// <summary>
		/// Refresh model data from data source.
		/// </summary>
		public override void RefreshData()
		{
		}

		#endregion


		#region Windows Forms Code

		/// <summary>
		/// Constructs user interface components.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.NuggetPagePoliciesIndexLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(components);

			this._placeHolder = new LayoutPanel();
			this._itemLaunchAuditor = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemChangeAdmin = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemChangeGlobal = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._itemChangeRole = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();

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
			this._placeHolder.Name = "_placeHolder";
			this._placeHolder.PreferredSize = new System.Drawing.Size(23, 18);
			this._placeHolder.Location = new System.Drawing.Point(167, 142);
			this._placeHolder.Size = new System.Drawing.Size(23, 18);
			this._placeHolder.TabIndex = 7;

			// 
			// _itemLaunchAuditor
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemLaunchAuditor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._itemLaunchAuditor.Description = "Launch Wave Auditor";
			this._itemLaunchAuditor.Empty = false;
			this._itemLaunchAuditor.HideIconWhenEmpty = true;
			this._itemLaunchAuditor.Name = "_itemLaunchAuditor";
			this._itemLaunchAuditor.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemLaunchAuditor.ShowIcon = false;
			this._itemLaunchAuditor.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemLaunchAuditor.TaskIcon = null;
			this._itemLaunchAuditor.Location = new System.Drawing.Point(2, 58);
			this._itemLaunchAuditor.Size = new System.Drawing.Size(159, 21);
			this._itemLaunchAuditor.TabIndex = 6;
			this._itemLaunchAuditor.OnTaskClick += new System.EventHandler(this._itemLaunchAuditor_OnTaskClick);

			// 
			// _itemChangeAdmin
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemChangeAdmin, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 3), 0, 0, false));
			this._itemChangeAdmin.Description = "Change Administraton";
			this._itemChangeAdmin.AutoSize = true;
			this._itemChangeAdmin.Empty = false;
			this._itemChangeAdmin.HideIconWhenEmpty = true;
			this._itemChangeAdmin.Name = "_itemChangeAdmin";
			this._itemChangeAdmin.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemChangeAdmin.ShowIcon = false;
			this._itemChangeAdmin.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemChangeAdmin.TaskIcon = null;
			this._itemChangeAdmin.Location = new System.Drawing.Point(2, 34);
			this._itemChangeAdmin.Size = new System.Drawing.Size(159, 21);
			this._itemChangeAdmin.TabIndex = 5;
			this._itemChangeAdmin.OnTaskClick += new System.EventHandler(this._itemChangeAdmin_OnTaskClick);

			// 
			// _itemChangeGlobal
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemChangeGlobal, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._itemChangeGlobal.Description = "Change Global";
			this._itemChangeGlobal.Empty = false;
			this._itemChangeGlobal.HideIconWhenEmpty = true;
			this._itemChangeGlobal.Name = "_itemChangeGlobal";
			this._itemChangeGlobal.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemChangeGlobal.ShowIcon = false;
			this._itemChangeGlobal.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemChangeGlobal.TaskIcon = null;
			this._itemChangeGlobal.Location = new System.Drawing.Point(2, 10);
			this._itemChangeGlobal.Size = new System.Drawing.Size(159, 21);
			this._itemChangeGlobal.TabIndex = 4;
			this._itemChangeGlobal.OnTaskClick += new System.EventHandler(this._itemChangeGlobal_OnTaskClick);

			// 
			// _itemChangeRole
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemChangeRole, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 0), 0, 0, false));
			this._itemChangeRole.Description = "Change User Role";
			this._itemChangeRole.Empty = false;
			this._itemChangeRole.Enabled = false;
			this._itemChangeRole.HideIconWhenEmpty = true;
			this._itemChangeRole.Name = "_itemChangeRole";
			this._itemChangeRole.PreferredSize = new System.Drawing.Size(159, 21);
			this._itemChangeRole.ShowIcon = false;
			this._itemChangeRole.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemChangeRole.TaskIcon = null;
			this._itemChangeRole.Location = new System.Drawing.Point(2, 82);
			this._itemChangeRole.Size = new System.Drawing.Size(159, 21);
			this._itemChangeRole.TabIndex = 8;
			this._itemChangeRole.Visible = false;
			this._itemChangeRole.OnTaskClick += new System.EventHandler(this._itemChangeRole_OnTaskClick);

			// 
			// NuggetPageMoreIndex
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);

			this.Controls.Add(this._itemChangeRole);
			this.Controls.Add(this._placeHolder);
			this.Controls.Add(this._itemLaunchAuditor);
			this.Controls.Add(this._itemChangeAdmin);
			this.Controls.Add(this._itemChangeGlobal);
			this.Name = "NuggetPageMoreIndex";
			this.Size = new System.Drawing.Size(300, 199);
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion



		#region Strings class

		/// <summary>
		/// This class encapsulates strings used in this UI. 
		/// Contained within NuggetPageMoreIndex, so that a string
		/// can be retrieved by calling NuggetPageMoreIndex.Strings.StringName.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// The following constants correspond names of string resources.
			/// </summary>
            public static string NuggetPageMoreIndex_ChangeGlobal = "NuggetPageMoreIndex_ChangeGlobal";
            /// <summary>
            /// Each value equals its own name and is the key looked up in _resourceManager.
            /// </summary>
            public static string NuggetPageMoreIndex_ChangeAdmin = "NuggetPageMoreIndex_ChangeAdmin";
            public static string NuggetPageMoreIndex_Launch = "NuggetPageMoreIndex_Launch";
            public static string NuggetPageMoreIndex_UserRole = "NuggetPageMoreIndex_UserRole";
			public static string NuggetPageMoreIndex_AccessViolation_Title = "NuggetPageMoreIndex_AccessViolation_Title";
			/// <summary>
			/// Used as the error box body by _HandleAccessDenied, paired with the title key above.
			/// </summary>
			public static string NuggetPageMoreIndex_AccessViolation_Text = "NuggetPageMoreIndex_AccessViolation_Text";
		}

		#endregion
	}
}
