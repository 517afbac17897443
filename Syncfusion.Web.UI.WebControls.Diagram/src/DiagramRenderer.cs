/*
 * Produces the diagram control's page output in two phases. PreRender wires postback script blocks
 * to the control's client callback, registers script and image resources, builds client
 * construction code from the model's nodes and selection, and emits it as a startup script. Render
 * picks a root control, pushes it as current, sets its attributes and pops it again. The renderer
 * owns its script manager, resource manager and both rendering contexts, all created in the
 * constructor from the host's page.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using Syncfusion.Web.UI.CSSManager;
using Syncfusion.Web.UI.HTML;


namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Summary description for DiagramRenderer.
	/// </summary>
	internal class DiagramRenderer : CommonRendererBase
	{

		public new DiagramWebControl HostControl
		{
			get
			{
				return base.HostControl as DiagramWebControl;
			}
		}
		#region  members and construction

		private const string c_sImageBlank							= "blank.gif";
		private const string c_sFilterImage                         ="FilterImage";
		private DiagramClientScriptManager	m_csmScriptManager;
		private DiagramWebResourceManager	m_wrmResourceManager;
		private PreRenderingContext			m_prcRenderingContext;
		private RenderingContext			m_rcRenderingContext;

		private static readonly string[] c_arrBuildingImage = new string[]{c_sImageBlank};

		/// <summary>
		/// The host must already belong to a page, since the resource manager and both contexts are
		/// built from its Page.
		/// </summary>
		public DiagramRenderer(DiagramWebControl dwcHostControl) : base(dwcHostControl)
		{			
			m_csmScriptManager = new DiagramClientScriptManager(dwcHostControl, dwcHostControl.ClientObjectId);
			m_wrmResourceManager = new DiagramWebResourceManager(dwcHostControl.Page);

			m_rcRenderingContext = new RenderingContext(base.HostControl.Page, ResourceManager);
			m_prcRenderingContext = new PreRenderingContext(base.HostControl.Page, ResourceManager);			
		}

		public DiagramClientScriptManager ScriptManager
		{
			get
			{
				return m_csmScriptManager;
			}
		}

		public DiagramWebResourceManager ResourceManager
		{
			get
			{
				return m_wrmResourceManager;
			}
		}

		public PreRenderingContext PreRenderingContext
		{
			get
			{
				return m_prcRenderingContext;
			}
		}

		public RenderingContext RenderingContext
		{
			get
			{
				return m_rcRenderingContext;
			}
		}

		#endregion
			
		#region  build scripts runtime declaration

		public override void PreRender(PreRenderingContext prcContext)
		{
			WebResourceManager rmResources = prcContext.WebResources;

			RenderIPostbackScripts(prcContext);

			RegisterResources(prcContext);

			BuildScriptManagerConstructionCode();

			// Runs after BuildScriptManagerConstructionCode, so the script manager has been given
			// the view-state mode, rendering data, nodes and images before ControlConstructionCode
			// is read; the key is generated from the client ID, giving one startup script per
			// control instance.
			rmResources.RegisterStartupScript(HostControl, WebResourceManager.GenerateKeyUniqueID(HostControl.ClientID), ScriptManager.ControlConstructionCode);
		}

		#endregion

		#region  render internals
		public override void Render(RenderingContext rcContext)
		{
			Control ctlRootControl = SetRootControl(rcContext);

			// Paired with the pop below, so SetupRootElementAttribute reads the root chosen here
			// as CurrentControl.
			rcContext.PushCurrentControl(ctlRootControl);

			SetupRootElementAttribute(rcContext);
			RenderDiagram(rcContext);

			rcContext.PopCurrentControl();
		}
	
		#endregion

		#region  new render internals

		private Control SetRootControl(RenderingContext rcContext)
		{
			Control ctlRootControl;

			// At design time a new block element is added under the host on each call, and
			// rendering targets it instead of the host.
			if (Utilities.IsDesignTime())
			{
				System.Web.UI.HtmlControls.HtmlControl diagramRootControl = new HTML.HtmlBlockElement();
				HostControl.Controls.Add(diagramRootControl);
				ctlRootControl = diagramRootControl;
			}
			else
			{
				ctlRootControl = HostControl;
			}

			return ctlRootControl;
		}

		internal bool GetIsClientOnly()
		{
			// A control with view state disabled is treated as client-only: EnableViewState false
			// yields true.
			bool bIsClientOnlyDiagram = ! HostControl.EnableViewState;

			return bIsClientOnlyDiagram;
		}


		private void SetupRootElementAttribute(RenderingContext rcContext)
		{
			Control ctlCurrent = rcContext.CurrentControl;
			if (!Utilities.IsDesignTime())
			{
					// Exposes the URL of the common blank image as the FilterImage attribute,
					// resolved through the renderer's own resource manager.
					HtmlGenericControlEx.SetCustomAttribute(ctlCurrent, c_sFilterImage,
						ResourceManager.GetWebResourceUrl
						(EResourceFileType.ImageResource, EResourceScope.CommonResource, 
						c_sImageBlank));
			
					// The cast holds because, outside design time, SetRootControl made the host
					// itself current; overflow is auto when EnableScrollBars is true, hidden
					// otherwise.
					if (((DiagramWebControl) ctlCurrent).EnableScrollBars)
					{
						HtmlGenericControlEx.SetStyle(ctlCurrent, CSSStyle.OverFlow, "auto");
					}
					else
					{
						HtmlGenericControlEx.SetStyle(ctlCurrent, CSSStyle.OverFlow, "hidden");
					}
			}
		}


		private void RenderDiagram(RenderingContext rcContext)
		{
		}


		private void RenderIPostbackScripts(PreRenderingContext prcContext)
		{
			// Nothing happens without descriptors. Each descriptor's script block has every
			// CallServer(arg) rewritten to this control's client object, so for client ID Diagram1
			// it becomes _sfDiagram1.callback(arg); keys already reported as registered are
			// skipped.
			if (HostControl.PostbackEventDescriptors.Count > 0)
			{
				System.Web.UI.ClientScriptManager csmDispatcher= HostControl.Page.ClientScript;
				Type tpPageType = HostControl.Page.GetType();

				string sCallJSCallbackFunction="_sf" + HostControl.ClientID + ".callback(arg)";
				foreach (string sDyn in HostControl.PostbackEventDescriptors.Keys)
				{
					if (!csmDispatcher.IsClientScriptBlockRegistered(sDyn))
					{
						IPostbackEventDescriptor evObj = (IPostbackEventDescriptor)HostControl.PostbackEventDescriptors[sDyn];
						
						string sFinalJScriptBlock=evObj.Scriptblock.Replace("CallServer(arg)",sCallJSCallbackFunction);

						csmDispatcher.RegisterClientScriptBlock(tpPageType,sDyn,sFinalJScriptBlock);	
					}
				}					
			}
		}
		#endregion
		#region  new build script

		private const string	c_sDefaultScriptDiagramLink		= "Diagram.js";
		private const string	c_sDiagramClientSideEventsLink	= "DiagramClientSideEvents.js";	
		private const string	c_sScriptUtilsLink				= "Utils.js";

		/// <summary>
		/// Overridable hook that registers the script flag set, then Diagram.js, Utils.js and
		/// DiagramClientSideEvents.js in that order, all in common scope.
		/// </summary>
		protected internal virtual void BuildScriptElements(DiagramWebResourceManager shwrmResourceManager)
		{	
			shwrmResourceManager.RegisterScriptSet();
			
			shwrmResourceManager.RegisterClientScriptResource(c_sDefaultScriptDiagramLink, EResourceScope.CommonResource);
			shwrmResourceManager.RegisterClientScriptResource(c_sScriptUtilsLink, EResourceScope.CommonResource);
			shwrmResourceManager.RegisterClientScriptResource(c_sDiagramClientSideEventsLink, EResourceScope.CommonResource);
		}


		#endregion

		#region	ScriptManager functions

		internal void BuildScriptManagerConstructionCode()
		{
			DiagramWebControl dwcDiagram = HostControl;
			// Fills the script manager in a fixed order: view-state mode, rendering data, the
			// model's nodes with the view's current selection, then image URLs.
			ScriptManager.IsClientOnly = GetIsClientOnly();
			ScriptManager.SetupRenderingData(dwcDiagram);
			ScriptManager.SetupNodesRegistration(dwcDiagram.Model.Nodes, dwcDiagram.View.SelectionList);
			RegisterClientImages();
		}

		private void RegisterClientImages()
		{
			WebResourceManager wrMgr = ResourceManager;
			Hashtable hsImageURLs = wrMgr.ResolvedImageURLs;
			// Only non-empty URLs from the resolved image table reach the script manager; the
			// table's keys are not used.
			foreach (DictionaryEntry de in hsImageURLs)
			{
				string sURL = de.Value.ToString();	
				if (!Utilities.IsStringEmpty(sURL))
				{
					ScriptManager.SetupImageRegistration(sURL);
				}
			}
		}

		internal void RegisterResources(PreRenderingContext prcContext)
		{
			// Works on the context's resource manager, not the renderer's own; if that is not a
			// DiagramWebResourceManager nothing is registered. Otherwise script elements, then the
			// blank image name, are set up before the registration data is flushed.
			DiagramWebResourceManager drmManager = prcContext.WebResources as DiagramWebResourceManager;
			if (drmManager != null)
			{
				BuildScriptElements(drmManager);

				drmManager.SetResourceImageData(c_arrBuildingImage);

				drmManager.FlushRegistrationData();
				
			}
		}
			#endregion
	}
}
