/*
 * Extends the keyboard-aware arguments with a node's client ID and an x/y offset, and resolves the
 * node from the raising control's model when asked.
 */
using Syncfusion.Windows.Forms.Diagram;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Summary description for NodeEventArgs.
	/// </summary>
	public class NodeEventArgs : KeybEventArgs
	{		
		protected Node m_oNode;
		protected int m_nOffsetX; 
		protected int m_nOffsetY;		
		protected string m_sNodeId = "";


		public NodeEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, bool bAltKey, bool bCtrlKey, bool bShiftKey, string sNodeId, int nOffsetX, int nOffsetY) 
					 : base(oDiagramWeb, nScrollLeft, nScrollTop, bAltKey, bCtrlKey, bShiftKey)
		{			
			m_sNodeId = sNodeId;
			m_nOffsetX = nOffsetX;
			m_nOffsetY = nOffsetY;
		}

	
		public Node Node
		{
			get
			{
				// Looks the node up by its client ID in the model on every read, so it reflects
				// the model at that time rather than at construction.
				m_oNode = m_oDiagramWeb.Model.Nodes[m_sNodeId];				
				return m_oNode;
			}		
		}


		public string NodeClientID
		{
			get
			{	
				return m_sNodeId;
			}
		}

		public int OffsetX
		{
			get
			{	
				return m_nOffsetX;
			}
		}
		
		public int OffsetY
		{
			get
			{	
				return m_nOffsetY;
			}
		}
	}
}
