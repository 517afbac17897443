/*
 * Configures a page resource manager for the diagram: the constructor points common-scope scripts
 * and images at this assembly's embedded resource roots, SetResourceImageData replaces the image
 * storage with a given list of names, and RegisterScriptSet registers the default common scripts
 * plus the diagram, list and collection libraries.
 */
using System.Web.UI;

using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Summary description for DiagramWebResourceManager.
	/// </summary>
	internal class DiagramWebResourceManager : WebResourceManager
	{
		private const string	c_sDefaultScriptResourceRoot = "Syncfusion.Web.UI.WebControls.Diagram.Scripts";
		private const string	c_sDefaultImageResourceRoot	 = "Syncfusion.Web.UI.WebControls.Diagram.Images";
		

		public DiagramWebResourceManager(System.Web.UI.Page page) : base(page)
		{	
			SetResourceAssemblyType(EResourceScope.CommonResource, GetType());

			SetResourceRoot(EResourceFileType.ScriptResource, EResourceScope.CommonResource, c_sDefaultScriptResourceRoot);
			SetResourceRoot(EResourceFileType.ImageResource, EResourceScope.CommonResource, c_sDefaultImageResourceRoot);
		}


		public void SetResourceImageData(string[] asCommonImages)
		{
			HTMLKeyValuePairsStorage	keyPairsStorage= new HTMLKeyValuePairsStorage();
			
			foreach(string sImgName in asCommonImages)
			{
				// Each name is stored with a null value in common scope; the finished storage then
				// replaces whatever image storage was set before.
				keyPairsStorage.Add(sImgName, null, EResourceScope.CommonResource); 
			}

			SetStorageByType(EResourceFileType.ImageResource, keyPairsStorage);
		}


		public void RegisterScriptSet()
		{
			EResourceScript	erDiagramResModifier = DefaultScriptResources 
				| EResourceScript.Diagram 
				| EResourceScript.CommonLibExtList
				| EResourceScript.CommonLibCollections;
			RegisterCommonScriptSet(erDiagramResModifier);
	
		}


	}

}
