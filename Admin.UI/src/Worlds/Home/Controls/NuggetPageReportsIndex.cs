/*
 * Shows two task links. "New Report" opens a new report through the reports invoker, and "Recently
 * Viewed Reports" goes to page 2 through the base class's _Navigate. The constructor creates the
 * invoker and then runs the designer code, which places both items in a GridBagLayout and hooks
 * their click events. Localize later replaces the designer's icons and English text with embedded
 * images and localized strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Protector.Admin.UI.Controls.Home;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using System.Reflection;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
    /// <summary>
    /// Nugget page that has tasks regarding reports
    /// </summary>
    public class NuggetPageReportsIndex : BaseNuggetPage
    {
        /// <summary>
        /// Resource keys whose values equal their field names.
        /// </summary>
        private abstract class Strings
        {
            public static string NuggetPageReportsIndex_NewReport = "NuggetPageReportsIndex_NewReport";
            public static string NuggetPageReportsIndex_Recent = "NuggetPageReportsIndex_Recent";
        }

        private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";

        /// <summary>
        /// Page index passed to _Navigate to open the recently viewed reports page.
        /// </summary>
        private const int RECENT_PAGE = 2;
        
        private const string IMAGES_FOLDER = HOME_FOLDER + "Images.";
        
        /// <summary>
        /// Both icons are .ico resources and are loaded through Image.FromStream in Localize. For
        /// example, the full name of the first is
        /// "Caltavex.Protector.Admin.UI.Worlds.Home.Images.new_report.ico".
        /// </summary>
        private const string IMAGE_NEW = IMAGES_FOLDER + "new_report.ico";
        private const string IMAGE_RECENTLY = IMAGES_FOLDER + "recent_reports.ico";

        #region fields

        private ReportsWorldFeaturesInvoker _invoker;
        #endregion

        #region designer fields

        private System.ComponentModel.IContainer components;
        private GridBagLayout NuggetPagePoliciesIndexLayout;
        private TaskItem _itemRecently;
        private TaskItem _itemNew;
        private LayoutPanel _placeHolder;
        #endregion

        /// <summary>
        /// The invoker is created before InitializeComponent wires the click handlers, so it
        /// already exists when they run.
        /// </summary>
        public NuggetPageReportsIndex()
        {
            _invoker = new ReportsWorldFeaturesInvoker();
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region Public Methods
        /// <summary>
        /// Replaces the designer's icons with embedded manifest resources and its fixed English
        /// text with localized strings. The resource names must match the embedded paths exactly,
        /// including the namespace prefix.
        /// </summary>
        public override void Localize()
        {
            // If a name has no matching embedded resource, the stream is null and Image.FromStream
            // fails, so Localize stops before setting the descriptions.
            _itemRecently.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_RECENTLY));
            _itemNew.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_NEW));
            
            // Looks up the keys in the base class's _resourceManager. Each key is the same as its
            // field name.
            _itemRecently.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageReportsIndex_Recent);
            _itemNew.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPageReportsIndex_NewReport);
        }

        /// <summary>
        /// Left empty because the two tasks are fixed and there is nothing to reload.
        /// </summary>
        public override void RefreshData()
        {
           
        }
        #endregion
        #region event handlers

        private void _itemNew_OnTaskClick(object sender, EventArgs e)
        {
            // The new report is opened by the invoker. This page only forwards the click.
            _invoker.OpenNewReport();
        }

        private void _itemRecently_OnTaskClick(object sender, EventArgs e)
        {
            // _Navigate comes from BaseNuggetPage. The value 2 picks the recently viewed reports
            // page.
            _Navigate(RECENT_PAGE);
        }
        #endregion

        #region overridden methods

        /// <summary>
        /// components holds the GridBagLayout. The TaskItems and the placeholder are child
        /// controls, so they are disposed by the base Control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// _itemNew is placed at grid row 0 and _itemRecently at row 1, both anchored West.
        /// _placeHolder sits at column 1, row 4, with both weights set to 1, so the layout can give
        /// extra space to that cell rather than to the task items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NuggetPageReportsIndex));
            this.NuggetPagePoliciesIndexLayout = new GridBagLayout(this.components);
            this._itemRecently = new TaskItem();
            this._itemNew = new TaskItem();
            this._placeHolder = new LayoutPanel();
            ((ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // NuggetPagePoliciesIndexLayout
            // 
            this.NuggetPagePoliciesIndexLayout.ContainerControl = this;
            this.NuggetPagePoliciesIndexLayout.HorzNearMargin = 2;
            this.NuggetPagePoliciesIndexLayout.TopMargin = 10;
            // 
            // _itemRecently
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemRecently, new GridBagConstraints(0, 1, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 3, 0, 3), 0, 0, false));
            this._itemRecently.Description = "Recently Viewed Reports";
            this._itemRecently.Empty = false;
            this._itemRecently.HideIconWhenEmpty = false;
            this._itemRecently.Location = new Point(2, 34);
            this._itemRecently.Name = "_itemRecently";
            this._itemRecently.PreferredSize = new Size(176, 21);
            this._itemRecently.ShowIcon = true;
            this._itemRecently.Size = new Size(176, 21);
            this._itemRecently.TabIndex = 14;
            this._itemRecently.TaskFont = new Font("Verdana", 8.25F);
            this._itemRecently.TaskIcon = ((Image)(resources.GetObject("_itemRecently.TaskIcon")));
            this._itemRecently.OnTaskClick += new EventHandler(this._itemRecently_OnTaskClick);
            // 
            // _itemNew
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemNew, new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._itemNew.Description = "New Report";
            this._itemNew.Empty = false;
            this._itemNew.HideIconWhenEmpty = false;
            this._itemNew.Location = new Point(2, 10);
            this._itemNew.Name = "_itemNew";
            this._itemNew.PreferredSize = new Size(159, 21);
            this._itemNew.ShowIcon = true;
            this._itemNew.Size = new Size(159, 21);
            this._itemNew.TabIndex = 13;
            this._itemNew.TaskFont = new Font("Verdana", 8.25F);
            this._itemNew.TaskIcon = ((Image)(resources.GetObject("_itemNew.TaskIcon")));
            this._itemNew.OnTaskClick += new EventHandler(this._itemNew_OnTaskClick);
            // 
            // _placeHolder
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._placeHolder, new GridBagConstraints(1, 4, 1, 1, 1, 1, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolder.Location = new Point(184, 119);
            this._placeHolder.Name = "_placeHolder";
            this._placeHolder.PreferredSize = new Size(6, 18);
            this._placeHolder.Size = new Size(6, 18);
            this._placeHolder.TabIndex = 15;
            // 
            // NuggetPageReportsIndex
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this._itemRecently);
            this.Controls.Add(this._itemNew);
            this.Controls.Add(this._placeHolder);
            this.Name = "NuggetPageReportsIndex";
            ((ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
