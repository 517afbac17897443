using System;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using System.Resources;
using System.Web;
using System.Web.UI;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Web resource manager for the related palettegroupbar
    /// </summary>
    internal class PaletteWebResourceManager : WebResourceManager
    {
        /// <summary>
        /// Scripts, images and stylesheets in Specific scope, such as Palette.js or blank.gif, are
        /// looked up under these roots.
        /// </summary>
        private const string c_sDefaultScriptResourceRoot = "Syncfusion.Web.UI.WebControls.Diagram.Scripts";
        private const string c_sDefaultImageResourceRoot = "Syncfusion.Web.UI.WebControls.Diagram.Images";
        private const string c_sDefaultCSSResourceRoot = "Syncfusion.Web.UI.WebControls.Diagram.CSS";
		
        /// <summary>
        /// initialize an instance of <see cref="PaletteWebResourceManager"/> class
        /// </summary>
        /// <param name="page">page that will contain this web resource manager</param>
        public PaletteWebResourceManager(Page page) : base(page)
        {
            // setup strong assembly references
            SetResourceAssemblyType(EResourceScope.Specific, this.GetType());

            // setup resource roots
            SetResourceRoot(EResourceFileType.Scripts, EResourceScope.Specific, c_sDefaultScriptResourceRoot);
            SetResourceRoot(EResourceFileType.Images, EResourceScope.Specific, c_sDefaultImageResourceRoot);
            SetResourceRoot(EResourceFileType.CSS, EResourceScope.Specific, c_sDefaultCSSResourceRoot);
        }

        /// <summary>
        /// establishes image data for resource manager
        /// </summary>
        /// <param name="asCommonImages">String containing the names of the common images</param>
        public void SetResourceImageData(string[] asCommonImages)
        {
            // image collections are stored in hashes of key, filename pairs
            HTMLKeyValuePairsStorage sttImages = new HTMLKeyValuePairsStorage();
            // A new storage is built on every call, and it replaces the previous image set. Each
            // name is stored with a null value.
            foreach(string sImage in asCommonImages)
            {
				sttImages.Add(sImage, null, EResourceScope.Specific);
            }
            SetStorageByType(EResourceFileType.Images, sttImages);
        }

        /// <summary>
        /// Register script set provided.
        /// </summary>
        public void RegisterScriptSet()
        {
            // This adds the UI type editor scripts to the default script set.
            EResourceScript eScriptSetResources = this.DefaultScriptResources 
                |EResourceScript.UITypeEditors;
            RegisterCommonScriptSet(eScriptSetResources);
        }
    }
}
