/*
 * Defines the base event-argument types for the diagram web control: each records the control that
 * raised the event and its horizontal and vertical scroll offsets at that moment.
 * DocumentEventArgs adds a file name, KeybEventArgs adds the Alt, Ctrl and Shift states, and
 * further argument classes derive from these. The public members are read-only getters over values
 * fixed in the constructors.
 */
using System;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Summary description for DiagramEventArgs.
	/// </summary>
	public class DiagramEventArgs : EventArgs
	{
		/// <summary>
		/// Protected so derived constructors can assign it; later lookups such as
		/// NodeEventArgs.Node read the model through this control.
		/// </summary>
		protected  DiagramWebControl m_oDiagramWeb;
		private int m_nScrollLeft;
		private int m_nScrollTop;


		public DiagramEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop)
		{			
			m_oDiagramWeb = oDiagramWeb;
			m_nScrollLeft = nScrollLeft;
			m_nScrollTop = nScrollTop;
		}

		
		public DiagramWebControl DiagramWebControl
		{
			get
			{
				return m_oDiagramWeb;
			}
		}


		public int ScrollLeft
		{
			get
			{
				return m_nScrollLeft;
			}
		}


		public int ScrollTop	
		{
			get
			{
				return m_nScrollTop;
			}
		}

	}


	/// <summary>
	/// Summary description for DocumentEventArgs.
	/// </summary>
	public class DocumentEventArgs : DiagramEventArgs
	{
		/// <summary>
		/// Starts empty, but the constructor replaces it with whatever is passed, null included.
		/// </summary>
		private string m_sFileName = string.Empty;


		public DocumentEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, string sFileName) : base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_sFileName = sFileName;
		}


		public string FileName
		{
			get
			{
				return m_sFileName;
			}
		}

	}

	/// <summary>
	/// Summary description for KeybEventArgs.
	/// </summary>
	public class KeybEventArgs : DiagramEventArgs
	{		
		protected bool m_bAltKey;		
		protected bool m_bCtrlKey;		
		protected bool m_bShiftKey;		


		public KeybEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, bool bAltKey, bool bCtrlKey, bool bShiftKey) : base(oDiagramWeb, nScrollLeft, nScrollTop)
		{
			m_oDiagramWeb = oDiagramWeb;
			m_bAltKey = bAltKey;
			m_bCtrlKey = bCtrlKey;
			m_bShiftKey = bShiftKey;
		}				


		public bool AltKey
		{
			get
			{
				return m_bAltKey;
			}
		}
		
		
		public bool CtrlKey
		{
			get
			{
				return m_bCtrlKey;
			}
		}
		

		public bool ShiftKey
		{
			get
			{
				return m_bShiftKey;
			}
		}		
	

	}
}
