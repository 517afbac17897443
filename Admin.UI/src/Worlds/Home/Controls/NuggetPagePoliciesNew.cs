/*
 * Shows a home-page panel with a header and five "new policy" shortcuts, each a TaskItem that
 * starts hidden. Localize sets the header's text and style, gets the licensing service from the
 * "commonServiceRegistry" component, and passes it to _RefreshLicense. For each shortcut,
 * _RefreshLicense either loads the embedded icon and the localized text and shows the shortcut, or
 * hides it. A click on a visible shortcut goes to its handler, which calls one creation method on
 * the shared PolicyWorldFeaturesInvoker. Until Localize runs, every shortcut stays hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Caltavex.Common;
using Caltavex.Protector.Admin.UI.Controls.Home;
using Caltavex.Protector.ProtectorContract;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Features;
using Caltavex.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	/// <summary>
	/// Home-page panel of "new policy" shortcuts. Every shortcut starts hidden and is shown only by
	/// the licence check in Localize.
	/// </summary>
	public class NuggetPagePoliciesNew : BaseNuggetPage
	{
        #region Localized string keys

        /// <summary>
        /// Resource keys looked up through _resourceManager. Each value must exist as an entry in
        /// the resource file.
        /// </summary>
        private abstract class Strings
        {
            /// <summary>
            /// Each key's value is the same as its field name, so the resource file must hold
            /// entries with exactly these names.
            /// </summary>
            public static string NuggetPagePoliciesNew_Inspector = "NuggetPagePoliciesNew_Inspector";
            public static string NuggetPagePoliciesNew_Discoverer = "NuggetPagePoliciesNew_Discoverer";
            public static string NuggetPagePoliciesNew_Protector = "NuggetPagePoliciesNew_Protector";
            public static string NuggetPagePoliciesNew_Mobile = "NuggetPagePoliciesNew_Mobile";
            public static string NuggetPagePoliciesNew_Encryptor = "NuggetPagePoliciesNew_Encryptor";
            public static string NuggetPagePoliciesNew_Header = "NuggetPagePoliciesNew_Header";
        }

        #endregion

        const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home."; 
        /// <summary>
        /// Each constant is the default namespace plus the folder path plus the file name. Moving
        /// or renaming an image means updating it here.
        /// </summary>
        const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";

        /// <summary>
        /// These names are resolved only at run time by GetManifestResourceStream in
        /// _RefreshLicense. A mistyped name therefore goes unnoticed until its shortcut's feature
        /// is licensed and the lookup runs.
        /// </summary>
        const string IMAGE_INSPECTOR = IMAGES_FOLDER + "Components_Inspector_16.gif";
        const string IMAGE_DATA_DISCOVERER = IMAGES_FOLDER + "Components_Inspector_16.gif";
        const string IMAGE_PROTECTOR = IMAGES_FOLDER + "Components_Protectror_16.gif";
        const string IMAGE_ENCRYPTOR = IMAGES_FOLDER + "Components_Encryptor_16.gif";
        const string IMAGE_MOBILE = IMAGES_FOLDER + "mobile_phone_16.gif";

        /// <summary>
        /// Created after InitializeComponent. The click handlers use it only once the control is on
        /// screen.
        /// </summary>
        private PolicyWorldFeaturesInvoker _invoker = null;

		/// <summary>
		/// InitializeComponent must run first. It creates the TaskItems, sets each one hidden and
		/// wires their OnTaskClick events to the handlers below.
		/// </summary>
		public NuggetPagePoliciesNew()
		{
			InitializeComponent();
            
            // Every shortcut click is routed through this one invoker.
            _invoker = new PolicyWorldFeaturesInvoker();
		}

        #region Event Hnadlers

        private void _itemInspector_OnTaskClick(object sender, EventArgs e)
        {
            // No licence check is made here. The handler relies on _RefreshLicense making the
            // shortcut visible only when its feature is licensed, since a hidden control receives
            // no clicks.
            _invoker.NewInspectorPolicy();

        }

        private void _itemDataClass_OnTaskClick(object sender, EventArgs e)
        {
            _invoker.NewClassification();
        }

        private void _itemProtector_OnTaskClick(object sender, EventArgs e)
        {
            _invoker.NewProtectorPolicy();
        }

        private void _itemMobile_OnTaskClick(object sender, EventArgs e)
        {
            _invoker.NewMobilePolicy();
        }

        private void _itemEncryptor_OnTaskClick(object sender, EventArgs e)
        {
            _invoker.NewEncryptorPolicy();
        }

        /// <summary>
        /// InitializeComponent wires this handler to _itemDiscoverer.OnTaskClick by this exact
        /// name, so renaming it means updating that wiring too.
        /// </summary>
        private void _itemDiscoverer_OnTastClick(object sender, EventArgs e)
        {
            _invoker.NewDiscoveryPolicy();
        }

        /// <summary>
        /// Shows or hides each shortcut according to its licence feature. licensingInfo must not be
        /// null. Features are checked by the enum name of ApplicationFeatures, so the cast from
        /// each Def constant must land on a defined member.
        /// </summary>
        private void _RefreshLicense(ILicensingInfo licensingInfo)
        {
            // Inspector
            if (licensingInfo.IsFeatureEnabled(((ApplicationFeatures)InspectorDef.InspectorFeature).ToString()))
            {
                // A manifest resource name must match the constant exactly, including case. When
                // it does not, GetManifestResourceStream returns null and Image.FromStream fails.
                // The stream stays open because GDI+ needs it for the image's lifetime.
                _itemInspector.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_INSPECTOR));
                // This replaces the designer's English text with the localized string. The same
                // holds for every other shortcut below.
                _itemInspector.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesNew_Inspector);
                // Each block below repeats this shape: the feature check, then the icon, then the
                // text, then Visible. Adding a shortcut means adding a block here along with a
                // matching TaskItem, handler, image constant and string key.
                _itemInspector.Visible = true;
            }
            else
            {
                // Hiding is explicit, so a later refresh with fewer licensed features removes a
                // shortcut that was shown before.
                _itemInspector.Visible = false;
            }

            // Protector
            if (licensingInfo.IsFeatureEnabled(((ApplicationFeatures)ProtectorDef.PolicyFeature).ToString()))
            {
                // The port and device shortcut is controlled by ProtectorDef.PolicyFeature alone.
                // If that feature is off, this shortcut is hidden while the others can still show.
                _itemProtector.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_PROTECTOR));
                _itemProtector.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesNew_Protector);
                _itemProtector.Visible = true;
            }
            else
            {
                _itemProtector.Visible = false;
            }


            // Encryptor
            if (licensingInfo.IsFeatureEnabled(((ApplicationFeatures)EncryptionDef.EncryptionFeature).ToString()))
            {
                _itemEncryptor.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_ENCRYPTOR));
                _itemEncryptor.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesNew_Encryptor);
                _itemEncryptor.Visible = true;
            }
            else
            {
                _itemEncryptor.Visible = false;
            }


            // Discoverer
            if (licensingInfo.IsFeatureEnabled(((ApplicationFeatures)DataDiscoveryDef.DataDiscoveryReportFeature).ToString()))
            {
                // The discoverer shortcut is controlled by DataDiscoveryReportFeature. It loads
                // IMAGE_DATA_DISCOVERER, which names the same file as IMAGE_INSPECTOR, so both
                // shortcuts show the same icon.
                _itemDiscoverer.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_DATA_DISCOVERER));
                _itemDiscoverer.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesNew_Discoverer);
                _itemDiscoverer.Visible = true;
            }
            else
            {
                _itemDiscoverer.Visible = false;
            }

            // Mobile
            if (licensingInfo.IsFeatureEnabled(((ApplicationFeatures)MobileProtectionDef.MobileProtectionPolicyFeature).ToString()))
            {
                // Each call to Localize runs this again. For every licensed shortcut it loads a
                // fresh Image from a new resource stream, replacing the icon set before.
                _itemMobile.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_MOBILE));
                _itemMobile.Description = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesNew_Mobile);
                _itemMobile.Visible = true;
            }
            else
            {
                _itemMobile.Visible = false;
            }
        }

        #endregion

        #region BaseNuggetPage overridden methods

        /// <summary>
        /// Each call re-reads the licence, so visibility follows the current licensing state rather
        /// than the state at construction.
        /// </summary>
        public override void Localize()
		{
			// This replaces the designer's "New Policy:" text with the localized header. The large
			// font and dark gray are applied here rather than in the designer. Because _lblHeader
			// has AutoSize set, its size follows the new text and font.
			_lblHeader.Text = LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePoliciesNew_Header);
            _lblHeader.Font = LocalizationUtils.LargeFont;
            _lblHeader.ForeColor = Color.DarkGray;

            // The registry is looked up by its registered component name, so renaming that
            // registration breaks this lookup.
            IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            // The licensing service is passed on without a null check. If GetService returns null,
            // _RefreshLicense throws at its first IsFeatureEnabled call, before any shortcut
            // changes state.
            _RefreshLicense(serviceRegistry.GetService<ILicensingInfo>());
        }

        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true when this is reached through Dispose() and false when it comes
            // from a finalizer. Only in the first case is the components container, which the
            // GridBagLayout was created with, disposed.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // The base call runs in both cases, so the base class's own cleanup, including that of
            // the child controls, still happens when components is null.
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// This is created first in InitializeComponent and passed to the GridBagLayout
        /// constructor. It is null only if InitializeComponent never ran, which Dispose checks for.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Rows in column 0: header 0, data control 1, port and device 2, encryption 3, discovery
        /// 4, mobile 5. _placeHolder sits at column 1, row 5 with weight 1,1 and takes the spare
        /// space.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout NuggetPagePoliciesIndexLayout;
        /// <summary>
        /// This is an empty zero-size panel with no handlers or content. Its only job is to hold
        /// the layout's spare space through its weights.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _placeHolder;
        /// <summary>
        /// Its designer Description, "Port and Device Control", is replaced by the localized string
        /// whenever the shortcut is shown. Editing that text in the designer therefore changes
        /// nothing at run time for a licensed shortcut.
        /// </summary>
        private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _itemProtector;
        private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _itemDiscoverer;
        private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _itemMobile;
        private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _itemInspector;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel _lblHeader;
        private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _itemEncryptor;
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NuggetPagePoliciesNew));
            this.NuggetPagePoliciesIndexLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._placeHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._itemProtector = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
            this._itemDiscoverer = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
            this._itemMobile = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
            this._itemInspector = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
            this._itemEncryptor = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
            this._lblHeader = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // NuggetPagePoliciesIndexLayout
            // 
            this.NuggetPagePoliciesIndexLayout.ContainerControl = this;
            this.NuggetPagePoliciesIndexLayout.HorzNearMargin = 15;
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._placeHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 1, 1, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.NuggetPagePoliciesIndexLayout.TopMargin = 16;
            // 
            // _placeHolder
            // 
            this._placeHolder.Location = new System.Drawing.Point(0, 0);
            this._placeHolder.Name = "_placeHolder";
            this._placeHolder.PreferredSize = new System.Drawing.Size(0, 0);
            this._placeHolder.Size = new System.Drawing.Size(0, 0);
            this._placeHolder.TabIndex = 7;
            // 
            // _itemProtector
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemProtector, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
            this._itemProtector.Description = "Port and Device Control";
            this._itemProtector.Empty = false;
            this._itemProtector.HideIconWhenEmpty = false;
            this._itemProtector.Location = new System.Drawing.Point(13, 63);
            this._itemProtector.Name = "_itemProtector";
            this._itemProtector.PreferredSize = new System.Drawing.Size(186, 21);
            this._itemProtector.ShowIcon = true;
            this._itemProtector.Size = new System.Drawing.Size(186, 21);
            this._itemProtector.TabIndex = 6;
            this._itemProtector.TaskFont = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this._itemProtector.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemProtector.TaskIcon")));
            this._itemProtector.Visible = false;
            this._itemProtector.OnTaskClick += new System.EventHandler(this._itemProtector_OnTaskClick);
            // 
            // _itemDiscoverer
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemDiscoverer, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
            this._itemDiscoverer.Description = "Data Discovery";
            this._itemDiscoverer.Empty = false;
            this._itemDiscoverer.HideIconWhenEmpty = false;
            this._itemDiscoverer.Location = new System.Drawing.Point(13, 111);
            this._itemDiscoverer.Name = "_itemDiscoverer";
            this._itemDiscoverer.PreferredSize = new System.Drawing.Size(159, 21);
            this._itemDiscoverer.ShowIcon = true;
            this._itemDiscoverer.Size = new System.Drawing.Size(159, 21);
            this._itemDiscoverer.TabIndex = 5;
            this._itemDiscoverer.TaskFont = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this._itemDiscoverer.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemDiscoverer.TaskIcon")));
            this._itemDiscoverer.Visible = false;
            this._itemDiscoverer.OnTaskClick += new System.EventHandler(this._itemDiscoverer_OnTastClick);
            // 
            // _itemMobile
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemMobile, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
            this._itemMobile.Description = "Data Mobile";
            this._itemMobile.Empty = false;
            this._itemMobile.HideIconWhenEmpty = false;
            this._itemMobile.Location = new System.Drawing.Point(13, 143);
            this._itemMobile.Name = "_itemMobile";
            this._itemMobile.PreferredSize = new System.Drawing.Size(186, 21);
            this._itemMobile.ShowIcon = true;
            this._itemMobile.Size = new System.Drawing.Size(186, 21);
            this._itemMobile.TabIndex = 6;
            this._itemMobile.TaskFont = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this._itemMobile.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemMobile.TaskIcon")));
            this._itemMobile.Visible = false;
            this._itemMobile.OnTaskClick += new System.EventHandler(this._itemMobile_OnTaskClick);
            // 
            // _itemInspector
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemInspector, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
            this._itemInspector.Description = "Data Control";
            this._itemInspector.Empty = false;
            this._itemInspector.HideIconWhenEmpty = false;
            this._itemInspector.Location = new System.Drawing.Point(13, 39);
            this._itemInspector.Name = "_itemInspector";
            this._itemInspector.PreferredSize = new System.Drawing.Size(159, 21);
            this._itemInspector.ShowIcon = true;
            this._itemInspector.Size = new System.Drawing.Size(159, 21);
            this._itemInspector.TabIndex = 4;
            this._itemInspector.TaskFont = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this._itemInspector.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemInspector.TaskIcon")));
            this._itemInspector.Visible = false;
            this._itemInspector.OnTaskClick += new System.EventHandler(this._itemInspector_OnTaskClick);
            // 
            // _itemEncryptor
            // 
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._itemEncryptor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 3), 0, 0, false));
            this._itemEncryptor.Description = "Hard-Drive Encryption";
            this._itemEncryptor.Empty = false;
            this._itemEncryptor.HideIconWhenEmpty = false;
            this._itemEncryptor.Location = new System.Drawing.Point(13, 87);
            this._itemEncryptor.Name = "_itemEncryptor";
            this._itemEncryptor.PreferredSize = new System.Drawing.Size(178, 21);
            this._itemEncryptor.ShowIcon = true;
            this._itemEncryptor.Size = new System.Drawing.Size(178, 21);
            this._itemEncryptor.TabIndex = 8;
            this._itemEncryptor.TaskFont = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this._itemEncryptor.TaskIcon = ((System.Drawing.Image)(resources.GetObject("_itemEncryptor.TaskIcon")));
            this._itemEncryptor.Visible = false;
            this._itemEncryptor.OnTaskClick += new System.EventHandler(this._itemEncryptor_OnTaskClick);
            // 
            // _lblHeader
            // 
            this._lblHeader.AutoSize = true;
            this.NuggetPagePoliciesIndexLayout.SetConstraints(this._lblHeader, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._lblHeader.Location = new System.Drawing.Point(13, 16);
            this._lblHeader.Name = "_lblHeader";
            this._lblHeader.Size = new System.Drawing.Size(63, 13);
            this._lblHeader.TabIndex = 9;
            this._lblHeader.Text = "New Policy:";
            // 
            // NuggetPagePoliciesNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this._lblHeader);
            this.Controls.Add(this._itemEncryptor);
            this.Controls.Add(this._placeHolder);
            this.Controls.Add(this._itemDiscoverer);
            this.Controls.Add(this._itemMobile);
            this.Controls.Add(this._itemInspector);
            this.Controls.Add(this._itemProtector);
            this.Name = "NuggetPagePoliciesNew";
            ((System.ComponentModel.ISupportInitialize)(this.NuggetPagePoliciesIndexLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    
	}
}
