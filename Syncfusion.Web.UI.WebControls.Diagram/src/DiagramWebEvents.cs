/*
 * Defines the event-argument classes for node, canvas, zoom, selection, palette, group bar, link,
 * clipboard and item-editing events of the diagram web control. Nearly all derive from
 * DiagramEventArgs and so carry the raising control and its scroll offsets; node and selection
 * arguments go through KeybEventArgs to add modifier-key states, while KeyEventArgs stands alone
 * with only a key code. Each class stores its constructor values unchanged and exposes them
 * through read-only properties, with no range checks or conversions.
 */
using System;


namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Summary description for NodeDropEventArgs.
	/// </summary>
	public class NodeDropEventArgs : NodeEventArgs
	{
		/// <summary>
		/// Passes its drop offsets through to NodeEventArgs unchanged, so OffsetX and OffsetY
		/// report exactly the values given here.
		/// </summary>
		public NodeDropEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, bool bAltKey, bool bCtrlKey, bool bShiftKey, string sNodeId, int nOffsetX, int nOffsetY) : 									 base(oDiagramWeb, nScrollLeft, nScrollTop, bAltKey, bCtrlKey, bShiftKey, sNodeId, nOffsetX, nOffsetY)
		{			
		}
	}



	/// <summary>
	/// Summary description for NodeClickEventArgs.
	/// </summary>
	public class NodeClickEventArgs : NodeEventArgs
	{
		/// <summary>
		/// Click arguments carry no offsets: OffsetX and OffsetY are always 0.
		/// </summary>
		public NodeClickEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, bool bAltKey, bool bCtrlKey, bool bShiftKey, string sNodeId) : 									 base(oDiagramWeb, nScrollLeft, nScrollTop, bAltKey, bCtrlKey, bShiftKey, sNodeId, 0, 0)
		{			
		}
	}


	/// <summary>
	/// Summary description for NodeDoubleClickEventArgs.
	/// </summary>
	public class NodeDoubleClickEventArgs : NodeEventArgs
	{
		/// <summary>
		/// As with a single click, both offsets are fixed at 0.
		/// </summary>
		public NodeDoubleClickEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, bool bAltKey, bool bCtrlKey, bool bShiftKey, string sNodeId) : 									 base(oDiagramWeb, nScrollLeft, nScrollTop, bAltKey, bCtrlKey, bShiftKey, sNodeId, 0, 0)
		{			
		}	
	}


	/// <summary>
	/// Summary description for CanvaClickEventArgs.
	/// </summary>
	public class CanvaClickEventArgs : DiagramEventArgs
	{
		/// <summary>
		/// Click position, stored as given with no adjustment for scroll or zoom.
		/// </summary>
		private int m_nPosX;
		private int m_nPosY;
		/// <summary>
		/// This class derives from DiagramEventArgs rather than KeybEventArgs, so it keeps its own
		/// modifier-key fields with the same meaning.
		/// </summary>
		protected bool m_bAltKey;		
		protected bool m_bCtrlKey;		
		protected bool m_bShiftKey;		


		public CanvaClickEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, bool bAltKey, bool bCtrlKey, bool bShiftKey, int nPosX, int nPosY) : base(oDiagramWeb, nScrollLeft, nScrollTop)
		{
			m_oDiagramWeb = oDiagramWeb;
			m_nPosX = nPosX;
			m_nPosY = nPosY;
			m_bAltKey = bAltKey;
			m_bCtrlKey = bCtrlKey;
			m_bShiftKey = bShiftKey;
		}				


		public int PosX
		{
			get
			{
				return m_nPosX;
			}
		}


		public int PosY
		{
			get
			{
				return m_nPosY;
			}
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



	/// <summary>
	/// Summary description for DiagramZoomEventArgs.
	/// </summary>
	public class DiagramZoomEventArgs : DiagramEventArgs
	{
		private float m_fZoom;


		/// <summary>
		/// The zoom factor is kept exactly as passed; no range or sign check is made.
		/// </summary>
		public DiagramZoomEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, float fZoom) : base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_fZoom = fZoom;
		}


		public float Zoom
		{
			get
			{
				return m_fZoom;
			}
		}

	}


	/// <summary>
	/// Summary description for ItemsRotateEventArgs.
	/// </summary>
	public class ItemsRotateEventArgs : DiagramEventArgs
	{		
		private float m_fDegrees;
	

		/// <summary>
		/// Degrees are not normalized, so 450 stays 450 rather than becoming 90.
		/// </summary>
		public ItemsRotateEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, float fDegrees) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_fDegrees = fDegrees;
		}

		public float Degrees
		{
			get
			{
				return m_fDegrees;
			}
		}
	}


	/// <summary>
	/// Summary description for ItemsFlipEventArgs.
	/// </summary>
	public class ItemsFlipEventArgs : DiagramEventArgs
	{		
		private ItemsFlipDirection m_nFlip;
	

		/// <summary>
		/// Records FlipHoriontal, FlipVerical or FlipBoth; any integer cast to the enum is stored
		/// as well, since none is checked.
		/// </summary>
		public ItemsFlipEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsFlipDirection nFlip) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_nFlip = nFlip;
		}


		public ItemsFlipDirection Flip
		{
			get
			{
				return m_nFlip;
			}
		}
	}


	/// <summary>
	/// Summary description for ItemsGroupEventArgs.
	/// </summary>
	public class ItemsGroupEventArgs : DiagramEventArgs
	{		
		private ItemsGroupType m_nGroupType;
	

		/// <summary>
		/// Carries only the group direction, Group or UnGroup, beside the base data.
		/// </summary>
		public ItemsGroupEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsGroupType nGroupType) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_nGroupType = nGroupType;
		}


		public ItemsGroupType GroupType
		{
			get
			{
				return m_nGroupType;
			}
		}
	}




	/// <summary>
	/// Summary description for ItemsChangeZPositionEventArgs.
	/// </summary>
	public class ItemsChangeZPositionEventArgs : DiagramEventArgs 
	{		
		
		private ItemsZPositionType m_nZPositionType;
	

		/// <summary>
		/// ZPositionType is one of ToFront, ToBack, Forward or Bakward, stored as given.
		/// </summary>
		public ItemsChangeZPositionEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsZPositionType nZPositionType) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_nZPositionType = nZPositionType;
		}


		public ItemsZPositionType ZPositionType
		{
			get
			{
				return m_nZPositionType;
			}
		}
	}




	/// <summary>
	/// Summary description for ItemsAlignEventArgs.
	/// </summary>
	public class ItemsAlignEventArgs : DiagramEventArgs 
	{		
		private ItemsAlginType m_nAlginType;
	
		/// <summary>
		/// The alignment kind, including AlignDocumentCenter, is exposed through the AlginType
		/// property under that spelling.
		/// </summary>
		public ItemsAlignEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsAlginType nAlginType) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_nAlginType = nAlginType;
		}


		public ItemsAlginType AlginType
		{
			get
			{
				return m_nAlginType;
			}
		}
	}




	/// <summary>
	/// Summary description for ItemsSpaceEventArgs.
	/// </summary>
	public class ItemsSpaceEventArgs : DiagramEventArgs 
	{		
		private ItemsSpaceType m_nSpaceType;
	


		/// <summary>
		/// SpaceType selects horizontal or vertical spacing; nothing else is carried.
		/// </summary>
		public ItemsSpaceEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsSpaceType nSpaceType) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_nSpaceType = nSpaceType;
		}


		public ItemsSpaceType SpaceType
		{
			get
			{
				return m_nSpaceType;
			}
		}
	}




	/// <summary>
	/// Summary description for ItemsSizeEventArgs.
	/// </summary>
	public class ItemsSizeEventArgs : DiagramEventArgs 
	{		
		private ItemsSizeType m_nSizeType;
	


		/// <summary>
		/// SizeType is SameWidth, SameHeight or SameSize, stored unchanged.
		/// </summary>
		public ItemsSizeEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsSizeType nSizeType) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_nSizeType = nSizeType;
		}


		public ItemsSizeType SizeType
		{
			get
			{
				return m_nSizeType;
			}
		}
	}



	/// <summary>
	/// Summary description for ItemsDeleteEventArgs.
	/// </summary>
	public class ItemsDeleteEventArgs : DiagramEventArgs
	{
		/// <summary>
		/// Adds nothing to the base arguments: the control and scroll offsets are the whole
		/// payload.
		/// </summary>
		public ItemsDeleteEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop) : base(oDiagramWeb, nScrollLeft, nScrollTop)
		{
		}
	
	}



	/// <summary>
	/// Summary description for ItemsSelectEventArgs.
	/// </summary>
	public class ItemsSelectEventArgs : KeybEventArgs
	{		
		private ItemsSelectType m_nItemsSelectType;
		private int m_nSelectionLeft;
		private int m_nSelectionTop;
		private int m_nSelectionWidth;
		private int m_nSelectionHeight;

		/// <summary>
		/// The selection rectangle is stored as left, top, width and height rather than two
		/// corners, so one from (10, 20) to (110, 70) arrives as 10, 20, 100, 50. None of the four
		/// values is checked for sign.
		/// </summary>
		public ItemsSelectEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ItemsSelectType nItemsSelectType, bool bAltKey, bool bCtrlKey, bool bShiftKey, int nSelectionLeft, int nSelectionTop, int nSelectionWidth, int nSelectionHeight) : base(oDiagramWeb, nScrollLeft, nScrollTop, bAltKey, bCtrlKey, bShiftKey)
		{			
			m_nItemsSelectType = nItemsSelectType;
			m_nSelectionLeft = nSelectionLeft;
			m_nSelectionTop = nSelectionTop;
			m_nSelectionWidth = nSelectionWidth;
			m_nSelectionHeight = nSelectionHeight;
		}


		public ItemsSelectType ItemsSelectType
		{
			get
			{
				return m_nItemsSelectType;
			}
		}


		public int SelectionLeft
		{
			get
			{
				return m_nSelectionLeft;
			}
		}


		public int SelectionTop
		{
			get
			{
				return m_nSelectionTop;
			}
		}


		public int SelectionWidth
		{
			get
			{
				return m_nSelectionWidth;
			}
		}


		public int SelectionHeight
		{
			get
			{
				return m_nSelectionHeight;
			}
		}
	
	}



	/// <summary>
	/// Summary description for PaletteEventArgs.
	/// </summary>
	public class PaletteEventArgs : DiagramEventArgs
	{
		/// <summary>
		/// Starts empty, but the constructor overwrites it with the given path, so null is
		/// possible.
		/// </summary>
		private	string	m_sPalettePath = string.Empty;
		/// <summary>
		/// Item number and position, stored as passed with no bounds check.
		/// </summary>
		private int	m_nItemNumber;
		private int m_nPosX;
		private int m_nPosY;

		public PaletteEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, string sPalettePath, int nItemNumber, int nPosX, int nPosY)
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{
			m_sPalettePath = sPalettePath;
			m_nItemNumber  = nItemNumber;
			m_nPosX		   = nPosX;
			m_nPosY		   = nPosY;
		}	

	
		public string PalettePath
		{
			get
			{
				return m_sPalettePath;
			}
		}


		public int ItemNumber
		{
			get
			{
				return m_nItemNumber;
			}
		}

		public int PosX
		{
			get
			{
				return m_nPosX;
			}
		}


		public int PosY
		{
			get
			{
				return m_nPosY;
			}
		}
		
	}



	/// <summary>
	/// Summary description for LoadFromGroupBarEventArgs.
	/// </summary>
	public class LoadFromGroupBarEventArgs : DiagramEventArgs
	{
		/// <summary>
		/// The empty default is replaced by whatever group bar ID the constructor receives, null
		/// included.
		/// </summary>
		private string m_sGroupBarID = string.Empty;
		/// <summary>
		/// Palette and node identifiers are plain integers here, unlike the string node ID used by
		/// NodeEventArgs.
		/// </summary>
		private int m_nPaletteID;
		private int m_nNodeID;
		
		private int m_nPosX;
		private int m_nPosY;

		public LoadFromGroupBarEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, string sGroupBarID, int nPaletteID, int nNodeID, int nPosX, int nPosY)
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{
			m_sGroupBarID  = sGroupBarID;
			m_nPaletteID   = nPaletteID;
			m_nNodeID      = nNodeID;
			m_nPosX		   = nPosX;
			m_nPosY		   = nPosY;
		}
		
		public string GroupBarID
		{
			get
			{
				return m_sGroupBarID;
			}
		}


		public int PaletteID
		{
			get
			{
				return m_nPaletteID;
			}
		}


		public int NodeID
		{
			get
			{
				return m_nNodeID;
			}
		}


		public int PosX
		{
			get
			{
				return m_nPosX;
			}
		}


		public int PosY
		{
			get
			{
				return m_nPosY;
			}
		}
		
	}





	/// <summary>
	/// Summary description for CreateLinkEventArgs.
	/// </summary>
	public class CreateLinkEventArgs : DiagramEventArgs
	{		
		private LinkType m_ltLinkType;
	
		/// <summary>
		/// LinkType is Simple, Orthogonal or Directed, stored as given.
		/// </summary>
		public CreateLinkEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, LinkType ltLinkType) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_ltLinkType = ltLinkType;
		}


		public LinkType LinkType
		{
			get
			{
				return m_ltLinkType;
			}
		}
	}


	/// <summary>
	/// Summary description for ClipboardEventArgs.
	/// </summary>
	public class ClipboardEventArgs : DiagramEventArgs 
	{		
		private ClipboardOperations m_coClipboardOperation;
	


		/// <summary>
		/// Records which of Cut, Copy or Paste was requested.
		/// </summary>
		public ClipboardEventArgs(DiagramWebControl oDiagramWeb, int nScrollLeft, int nScrollTop, ClipboardOperations coClipboardOperation) 
			: base(oDiagramWeb, nScrollLeft, nScrollTop)
		{			
			m_coClipboardOperation = coClipboardOperation;
		}


		public ClipboardOperations ClipboardOperation
		{
			get
			{
				return m_coClipboardOperation;
			}
		}
	}



	/// <summary>
	/// Summary description for KeyEventArgs : used to host both keyDown or KeyUp event arguments.
	/// </summary>
	public class KeyEventArgs : EventArgs
	{
		/// <summary>
		/// This class does not derive from DiagramEventArgs, so handlers get no control reference
		/// or scroll offsets, only this integer key code, stored unchanged.
		/// </summary>
		protected int nKeycode;

		public KeyEventArgs(int keycode)
		{
			nKeycode = keycode;
		}

		public int KeyCode
		{
			get
			{
				return nKeycode;
			}
		}
	}

}
