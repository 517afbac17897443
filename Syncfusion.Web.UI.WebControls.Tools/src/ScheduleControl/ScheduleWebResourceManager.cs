/*
 * Sets up the shared web resource manager for the schedule control. Scripts, images and CSS are
 * looked up under fixed roots, in the assembly of this manager's type, all in the OneControl
 * scope. The control supplies the image names it needs through SetResourceImageData.
 * RegisterScriptSet registers the default scripts and adds the dynapi script outside design time.
 */
using System;
using System.Resources;

using System.ComponentModel.Design;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
    public class ScheduleWebResourceManager : WebResourceManager
    {
        #region const
        /// <summary>
        /// Root prefixes for each resource file type; the constructor passes them to
        /// SetResourceRoot.
        /// </summary>
        const string c_sDefaultScriptResourceRoot = "Syncfusion.Web.UI.WebControls.Tools.Scripts";
        const string c_sDefaultImageResourceRoot = "Syncfusion.Web.UI.WebControls.Tools.Images";
        const string c_sDefaultCSSResourceRoot = "Syncfusion.Web.UI.WebControls.Tools.CSS";
        #endregion

        #region internal definitions
        internal enum ScheduleResourceFiles
        {
            MIN = 4, MAX = 5,
        }
        #endregion

        #region constructor/destructor
        public ScheduleWebResourceManager(WebControl ctrlHost) :
            base(ctrlHost)
        {

            //
            // set the resource scope assemblies
            //
            this.SetResourceAssemblyType(EResourceScope.OneControl, this.GetType());

            //
            // set the resource roots
            //
            SetResourceRoot(EResourceFileType.JavaScript, EResourceScope.OneControl, c_sDefaultScriptResourceRoot);
            SetResourceRoot(EResourceFileType.Image, EResourceScope.OneControl, c_sDefaultImageResourceRoot);
            SetResourceRoot(EResourceFileType.CSS, EResourceScope.OneControl, c_sDefaultCSSResourceRoot);
        }
        #endregion

        #region overrides  specific to the manager
        /// <summary>
        /// Each image name is stored with a null value in the OneControl scope. The resulting
        /// storage is then set as the image storage.
        /// </summary>
        internal void SetResourceImageData(string[] asCommonImages)
        {
            HTMLKeyValuePairsStorage images = new HTMLKeyValuePairsStorage();
            foreach (string sImg in asCommonImages)
            {
                images.Add(sImg, null,EResourceScope.OneControl);
            }

            SetStorageByType(EResourceFileType.Image, images);
        }
        #endregion

        #region schedule manager specific
        protected internal void RegisterScriptSet()
        {
            EResourceScript Flags = DefaultScriptResources;

            // The dynapi script is added only at run time, never in the designer.
            if (!(Utilities.IsDesignTime()))
            {
                Flags |= EResourceScript.dynapi;
            }

            RegisterCommonScriptSet(Flags);
        }
        #endregion
    }
}
