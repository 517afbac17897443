/*
 * Produces the server-side output and client startup script for a palette group bar. The
 * constructor builds a script manager named after the host's ClientObjectId and a resource manager
 * bound to the host's page. Both rendering contexts share that resource manager. PreRender must
 * run before Render: it registers scripts and images, fills the script manager's construction
 * parameters from the host, and registers the resulting construction code as a startup script.
 * Render then picks a root control, pushes it on the context and adds the group bar, the
 * stylesheets and a generated style block for item colors. Finally it pops the root.
 */
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.HTML;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using System.Drawing;
using Syncfusion.Web.UI;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Palette renderer for the palette control.
    /// </summary>
    internal class PaletteRenderer : CommonRendererBase
    {
        /// <summary>
        /// Passed to SetResourceImageData, so the image storage gets exactly one entry for the
        /// blank image.
        /// </summary>
        private static readonly string[] c_arrBuildingImage = {"blank.gif"};

        private const string c_sImageBlank = "blank.gif";
        /// <summary>
        /// Name of the custom attribute set on the root element. Its value is the URL of the blank
        /// image.
        /// </summary>
        private const string c_sFilterImage = "FilterImage";

        /// <summary>
        /// These three script files are registered, in this order, after the common script set in
        /// BuildScriptElements.
        /// </summary>
        private const string c_sDefaultScriptPaletteLink = "Palette.js";
        private const string c_sScriptUtilsLink = "Utils.js";
        private const string c_sScriptPaletteClientSideEventsLink = "PaletteClientSideEvents.js";

        /// <summary>
        /// Placeholder {0} takes the background color and {1} the text color. Placeholders {2} and
        /// {3} receive "{" and "}", so the CSS braces never appear as literal braces in the format
        /// string. For example, ("", "black", "{", "}") yields a rule whose body is
        /// "background-color: ;" and "color: black;".
        /// </summary>
        private const string c_sSelectionItemDefaultCSSClass =
            "\n.SelectionItemDefaultCSSClass\n{2}\n\tbackground-color: {0};\n\tcolor: {1};\n{3}";
        private const string c_sSelectionItemHoverCSSClass =
            "\n.SelectionItemHoverCSSClass\n{2}\n\tbackground-color: {0};\n\tcolor: {1};\n{3}";
        private const string c_sSelectedItemCSSClass =
            "\n.SelectedItemCSSClass\n{2}\n\tbackground-color: {0};\n\tcolor: {1};\n{3}";

        private PaletteClientScriptManager m_csmScriptManager;
        private PaletteWebResourceManager m_wrmResourceManager;
        private PreRenderingContext m_prcRenderingContext;
        private RenderingContext m_rcRenderingContext;

        /// <summary>
        /// Initialize an instance of <see cref="PaletteRenderer"/> class
        /// </summary>
        /// <param name="dwcHostControl">host turrnover control</param>
        public PaletteRenderer(PaletteGroupBar dwcHostControl) : base(dwcHostControl)
        {
            // The host's ClientObjectId becomes the script object name that every generated call,
            // such as RefreshPalettes, is made on.
            this.m_csmScriptManager = new PaletteClientScriptManager(dwcHostControl, dwcHostControl.ClientObjectId);
            this.m_wrmResourceManager = new PaletteWebResourceManager(dwcHostControl.Page);

            // Both contexts are created with this renderer's own resource manager.
            // RegisterResources only acts when the context's WebResources is a
            // PaletteWebResourceManager.
            m_rcRenderingContext = new RenderingContext(HostControl.Page, ResourceManager);
            m_prcRenderingContext = new PreRenderingContext(HostControl.Page, ResourceManager);
        }

        /// <summary>
        /// <see cref="PaletteClientScriptManager"/> instance
        /// </summary>
        public PaletteClientScriptManager ScriptManager
        {
            get { return m_csmScriptManager; }
        }

        /// <summary>
        /// <see cref="PaletteWebResourceManager"/> instance
        /// </summary>
        public PaletteWebResourceManager ResourceManager
        {
            get { return m_wrmResourceManager; }
        }

        /// <summary>
        /// Host control
        /// </summary>
        public PaletteGroupBar HostControl { get { return base.HostControl as PaletteGroupBar; } }

        /// <summary>
        /// pre render context
        /// </summary>
        public PreRenderingContext PreRenderingContext { get { return m_prcRenderingContext; } }

        /// <summary>
        /// render context
        /// </summary>
        public RenderingContext RenderingContext { get { return m_rcRenderingContext; } }

        /// <summary>
        /// Prerenders the host control
        /// </summary>
        /// <param name="prcContext">prerender context</param>
        public override void PreRender(PreRenderingContext prcContext)
        {
            // Resources are registered first so the script files and image data are flushed before
            // the construction code that relies on them is emitted.
            RegisterResources(prcContext);

            // build construction script with sending data
            BuildScriptManagerConstructionCode();

            // The key comes from the host's ClientID, so each control instance on a page registers
            // its own startup script.
            prcContext.WebResources.RegisterStartupScript(HostControl,
                WebResourceManager.GenerateKeyUniqueID(HostControl.ClientID), ScriptManager.ControlConstructionCode);
        }

        /// <summary>
        /// renders the host control
        /// </summary>
        /// <param name="rcContext">render context</param>
        public override void Render(RenderingContext rcContext)
        {
            // In design time we need to populate our child controls immediately here rather than in OnRender.
            // This is because we're handling output "tunneling" on the basis of controls already in a direct hierarchy,
            // so once this has been discovered we don't (and cannot) walk the tree for changes.
            if( Utilities.IsDesignTime())
            {
                // Design-time child controls are removed and rebuilt here on every render, so the
                // tree already holds the current children before output is produced.
                this.HostControl.Controls.Clear();
                this.HostControl.SetupChildControlsServerData();
            }
			
            // At run time the host itself is the root. At design time a new block element is added
            // under the host. The push must be matched by the pop at the end of Render, or later
            // output would go under the wrong parent.
            Control ctrlRoot = SetRootControl(rcContext);
            rcContext.PushCurrentControl(ctrlRoot);
            SetupRootElementAttribute(rcContext);

            this.RenderPaletteGroupBar(rcContext);

            // Register the CSS
            RenderStylesIntoControl(rcContext, HostControl.CustomCSS, PaletteDefaults.DefaultCSSLink);

            // Style block carrying the selection and selected item colors built from the host's
            // color properties.
            HtmlStyleElement htmlStyleElem = new HtmlStyleElement();
            htmlStyleElem.InnerHtml = GetItemsColorCSS();
            rcContext.CurrentControl.Controls.Add(htmlStyleElem);

            
            rcContext.PopCurrentControl();
        }

        private Control SetRootControl(RenderingContext rcContext)
        {
            Control ctrlRoot;
            if( Utilities.IsDesignTime())
            {
                HtmlControl htmlRoot = new HtmlBlockElement();
                this.HostControl.Controls.Add(htmlRoot);
                ctrlRoot = htmlRoot;
            }
            else
            {
                ctrlRoot = this.HostControl;
            }
            return ctrlRoot;
        }

        /// <summary>
        /// Client-only mode is reported exactly when view state is disabled on the host.
        /// BuildScriptManagerConstructionCode passes this on to the script manager.
        /// </summary>
        internal bool GetIsClientOnly()
        {
            return !this.HostControl.EnableViewState;
        }

        private void SetupRootElementAttribute(RenderingContext rcContext)
        {
            // Reads CurrentControl, so this must be called after the root control has been pushed.
            Control ctrlRoot = rcContext.CurrentControl;
            // don't set features in design time, only set features in actual run
            if(!Utilities.IsDesignTime())
            {
                // Establish special attribute that causes MSIE to tunnel into occluded controls.
                HtmlGenericControlEx.SetCustomAttribute(ctrlRoot, c_sFilterImage, ResourceManager.GetWebResourceUrl(EResourceFileType.Images, EResourceScope.Specific, c_sImageBlank));
            }
        }

        /// <summary>
        /// The host's GroupBar control becomes a child of whatever control is current, which is the
        /// root pushed in Render.
        /// </summary>
        private void RenderPaletteGroupBar(RenderingContext rcContext)
        {
            //render the groupbar instance.
            rcContext.CurrentControl.Controls.Add(HostControl.GroupBar);
        }

        /// <summary>
        /// Each empty host color becomes an empty CSS value. The default item rule always has an
        /// empty background, and its text color comes from ForeColor, or "black" when ForeColor is
        /// empty. For example, a red ForeColor gives "color: rgb(255, 0, 0);" in the default rule.
        /// The hover and selected rules use the selection and selected color pairs.
        /// </summary>
        private string GetItemsColorCSS()
        {
            string selectionItemColor = (HostControl.SelectionItemColor.IsEmpty) ? "" : this.BuildRGBCSSFromColor(this.HostControl.SelectionItemColor);
            string selectionItemTextColor = (HostControl.SelectionItemTextColor.IsEmpty) ? "" : this.BuildRGBCSSFromColor(this.HostControl.SelectionItemTextColor);
            string selectedItemColor = (HostControl.SelectedItemColor.IsEmpty) ? "" : this.BuildRGBCSSFromColor(this.HostControl.SelectedItemColor);
            string selectedItemTextColor = (HostControl.SelectedItemTextColor.IsEmpty) ? "" : this.BuildRGBCSSFromColor(this.HostControl.SelectedItemTextColor);
            string css = c_sSelectionItemDefaultCSSClass;
            css = string.Format(css, "", (HostControl.ForeColor.IsEmpty) ? "black" : this.BuildRGBCSSFromColor(this.HostControl.ForeColor), "{", "}");
            css += string.Format(c_sSelectionItemHoverCSSClass, selectionItemColor, selectionItemTextColor, "{", "}");
            css += string.Format(c_sSelectedItemCSSClass, selectedItemColor, selectedItemTextColor, "{", "}");
            return css;
        }

        /// <summary>
        /// Only the red, green and blue parts are written, so alpha is dropped: a color with ARGB
        /// (128, 10, 20, 30) becomes "rgb(10, 20, 30)".
        /// </summary>
        private string BuildRGBCSSFromColor(Color color)
        {
            string css = "rgb({0}, {1}, {2})";
            return string.Format(css, color.R, color.G, color.B);
        }
		
        #region virtual methods

        /// <summary>
        /// Builds client script element
        /// </summary>
        /// <param name="shwrmResourceManager">web resource manager of the palette</param>
        protected internal virtual void BuildScriptElements(PaletteWebResourceManager shwrmResourceManager)
        {
            // can register client-side script elements here
            shwrmResourceManager.RegisterScriptSet();
            // Registered with Specific scope, so they resolve under the script resource root set
            // by PaletteWebResourceManager.
            shwrmResourceManager.RegisterClientScriptResource(c_sDefaultScriptPaletteLink, EResourceScope.Specific);
            shwrmResourceManager.RegisterClientScriptResource(c_sScriptUtilsLink, EResourceScope.Specific);
            shwrmResourceManager.RegisterClientScriptResource(c_sScriptPaletteClientSideEventsLink, EResourceScope.Specific);
        }

        /// <summary>
        /// Order matters: the client-only flag is set before the host's values are copied into
        /// construction parameters, and image URLs are registered last.
        /// </summary>
        internal void BuildScriptManagerConstructionCode()
        {
            PaletteGroupBar HostControl = this.HostControl;
            ScriptManager.IsClientOnly = GetIsClientOnly();
            ScriptManager.SetupRenderingData(HostControl);
            RegisterClientImages();
        }

        /// <summary>
        /// Every non-empty resolved image URL is handed to the script manager for registration on
        /// the client. Empty URLs are skipped.
        /// </summary>
        private void RegisterClientImages()
        {
            WebResourceManager wrmImages = this.ResourceManager;
            Hashtable htblImages = wrmImages.ResolvedImageURLs;
            foreach( DictionaryEntry deachURL in htblImages)
            {
                string sURL = deachURL.Value.ToString();
                if(!Utilities.IsStringEmpty(sURL))
                    ScriptManager.SetupImageRegistration(sURL);			
            }
        }

        /// <summary>
        /// Registers script resources of the host control
        /// </summary>
        /// <param name="prcContext">pre rendering context</param>
        internal void RegisterResources(PreRenderingContext prcContext)
        {
            // If the context's resource manager is not a PaletteWebResourceManager, nothing is
            // registered and PreRender still goes on to emit the construction script.
            PaletteWebResourceManager sttWebResources = prcContext.WebResources as PaletteWebResourceManager;
            if(sttWebResources != null)
            {
			
                // Scripts are registered and the image list is set before FlushRegistrationData,
                // so both are included in the flushed registration.
                BuildScriptElements(sttWebResources);
                sttWebResources.SetResourceImageData(c_arrBuildingImage);
                sttWebResources.FlushRegistrationData();
            }
        }
        #endregion	
    }
}
