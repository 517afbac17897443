/*
 * A home-page nugget that shows a single task link for recently viewed queries. Clicking the link
 * asks the base page to navigate to page RECENT_PAGE. Localize replaces the designer's icon and
 * caption with the embedded image and the localized text. RefreshData does nothing, because the
 * link shows no data of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Protector.Admin.UI.Controls.Home;

using Caltavex.Utils.Resources;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using System.Drawing.Drawing2D;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	/// <summary>
	/// Summary description for NuggetPageLogsIndex.
	/// </summary>
	public class NuggetPageLogsIndex : BaseNuggetPage
	{
		#region Types, Constants and Variables
		private abstract class Strings
		{ // Localized Strings
			public static string NuggetPageLogsIndex_LastDay = "NuggetPageLogsIndex_LastDay";
			public static string NuggetPageLogsIndex_Recent = "NuggetPageLogsIndex_Recent";
		}

		/// <summary>
		/// Page number passed to _Navigate when the recent-queries link is clicked.
		/// </summary>
		private const int	RECENT_PAGE				= 2;

		/// <summary>
		/// Manifest resource names are the default namespace plus the folder path joined by dots. A
		/// mismatch makes GetManifestResourceStream return null, and Image.FromStream then throws.
		/// </summary>
		private const string HOME_FOLDER		= @"Caltavex.Protector.Admin.UI.Worlds.Home.";
		private const string IMAGES_FOLDER		= HOME_FOLDER + @"Images.";
		
		private const string IMAGE_LAST_DAY		= IMAGES_FOLDER + @"flie_logs.gif";
		private const string IMAGE_RECENTLY		= IMAGES_FOLDER + @"server_logs.gif";

		private EventWorldFeaturesInvoker _invoker				= null;
		#endregion

		#region Controls
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout NuggetPagePoliciesIndexLayout;
		private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _itemRecently;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _placeHolder;
		#endregion

		#region Public Implementation
		/// <summary>
		/// Initialize this user control.
		/// 1. Register controls with base class.
		/// </summary>
		public NuggetPageLogsIndex()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_invoker			= new EventWorldFeaturesInvoker();
		}

		public override void Localize()
		{
			// This overrides the icon the designer loaded from the resx with the embedded gif. The
			// caption is looked up through the base class's _resourceManager, so the designer text
			// "Recently Viewed Queries" only shows until Localize runs.
			_itemRecently.TaskIcon	= Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_RECENTLY)); // 'reset' recent logs icon
			_itemRecently.Description	= LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageLogsIndex_Recent);
		}

		public override void RefreshData()
		{
		}
		#endregion

		#region Events
		private void _itemRecently_OnTaskClick(object sender, System.EventArgs e)
		{
			// RECENT_PAGE is 2, so a click always requests page 2.
			_Navigate(RECENT_PAGE);
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is released only on an explicit Dispose. It owns the GridBagLayout,
			// which was constructed with this.components.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NuggetPageLogsIndex));
			this._itemRecently = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._placeHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.NuggetPagePoliciesIndexLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _itemRecently
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemRecently, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 3), 0, 0, false));
			this._itemRecently.Description = "Recently Viewed Queries";
			this._itemRecently.Empty = false;
			this._itemRecently.HideIconWhenEmpty = false;
			this._itemRecently.Location = new System.Drawing.Point(2, 13);
			this._itemRecently.Name = "_itemRecently";
			this._itemRecently.PreferredSize = new System.Drawing.Size(176, 21);
			this._itemRecently.ShowIcon = true;
			this._itemRecently.Size = new System.Drawing.Size(176, 21);
			this._itemRecently.TabIndex = 10;
			this._itemRecently.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._itemRecently.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemRecently.TaskIcon")));
			this._itemRecently.OnTaskClick += new System.EventHandler(this._itemRecently_OnTaskClick);
			// 
			// _placeHolder
			// 
			this.NuggetPagePoliciesIndexLayout.SetConstraints(this._placeHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._placeHolder.Location = new System.Drawing.Point(184, 109);
			this._placeHolder.Name = "_placeHolder";
			this._placeHolder.PreferredSize = new System.Drawing.Size(6, 18);
			this._placeHolder.Size = new System.Drawing.Size(6, 18);
			this._placeHolder.TabIndex = 12;
			// 
			// NuggetPagePoliciesIndexLayout
			// 
			this.NuggetPagePoliciesIndexLayout.ContainerControl = this;
			this.NuggetPagePoliciesIndexLayout.HorzNearMargin = 2;
			this.NuggetPagePoliciesIndexLayout.TopMargin = 10;
			// 
			// NuggetPageLogsIndex
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._itemRecently);
			this.Controls.Add(this._placeHolder);
			this.Name = "NuggetPageLogsIndex";
			((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
