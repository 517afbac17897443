using System;
using Syncfusion.Windows.Forms.Diagram;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// This enumeration defines diagram layouts
	/// </summary>
	public enum LayoutType
	{
		/// <summary>
		/// Represents tree table layout
		/// </summary>
		Table,

		/// <summary>
		/// Represents tree with directed graph
		/// </summary>
		DirectedTree,

		/// <summary>
		/// Represents hierarchic tree
		/// </summary>
		Hierarchic,

		/// <summary>
		/// Represents radial tree
		/// </summary>
		RadialTree,

		/// <summary>
		/// Represents symmetric tree
		/// </summary>
		Symmetric,

		/// <summary>
		/// Represents user diagram
		/// </summary>
		Custom
	}

	/// <summary>
	/// Defines dragging mode type
	/// </summary>
	public enum DiagramDraggingModeType
	{
	
		/// <summary>
		/// Dragging mode type set to freestyle
		/// </summary>
		FreeStyle,

		/// <summary>
		/// Dragging mode type set to horizontal
		/// </summary>
		Horizontal,

		/// <summary>
		/// Dragging mode type set to vertical
		/// </summary>
		Vertical,

		None

	}



	public enum NodesLayoutType
	{
		/// <summary>
		/// specifies that nodes are organized vertically
		/// </summary>
		Vertical,

		/// <summary>
		/// specifies that nodes are organized horizontally
		/// </summary>
		Flow
	}


	/// <summary>
	/// Members take implicit values from 0 in declaration order. Inserting or reordering them
	/// changes those values.
	/// </summary>
	public enum ItemsSelectType
	{
		Rectangle,
		SelectAll,
		InvertSelection,
		Deselect
	}

	public enum ItemsSelectMode
	{
		Containing,
		Intersecting
	}



	public enum ItemsFlipDirection
	{
		FlipHoriontal,
		FlipVerical,     
		FlipBoth
	}


	public enum ItemsGroupType
	{
		Group,
		UnGroup
	}

	public enum ItemsZPositionType
	{
		ToFront,
		ToBack,
		Forward,
		Bakward
	}


	public enum ItemsAlginType
	{
		AlignLeft,
		AlignCenter,
		AlignRight,
		AlignTop,
		AlignMiddle,
		AlignBottom,
		AlignDocumentCenter
	}


	public enum ItemsSpaceType
	{
		SpaceHorizontal,
		SpaceVertical
	}


	public enum ItemsSizeType
	{
		SameWidth,
		SameHeight,
		SameSize
	}



	public enum LinkType
	{
		Simple,
		Orthogonal,
		Directed
	}


	public enum ClipboardOperations
	{
		Cut,
		Copy,
		Paste
	}

	public delegate void CanvaClickEventHandler(object sender, CanvaClickEventArgs e);

	public delegate void DiagramZoomEventHandler(object sender, DiagramZoomEventArgs e);

	public delegate void ExpandProperyChangedEventHandler(object sender, PaletteItemEventArgs e);


	public delegate void NodeSelectEventHandler(object sender, PaletteNodeEventArgs e);

	public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);

	public delegate void NodeDoubleClickEventHandler(object sender, NodeDoubleClickEventArgs e);

	public delegate void NodeDropEventHandler(object sender, NodeDropEventArgs e);

	[Obsolete("Backward compatibility! Will be removed in next release!")]
	public delegate void PostbackDescriptorsEventHandler(object sender, EventArgs evtargs);


	public enum PostbackEventType
	{
		IMGElementEvent,

		AREAElementEvent,

		DIVElementEvent,

		ControlEvent
	}

	[Obsolete("Interface for backward compatibility with old DiagramWebControl! Will be removed in next release!")]
	public interface IPostbackEventDescriptor
	{
		PostbackEventType EventType
		{
			get;
		}

		string EventMarker
		{
			get;
		}
		

		string EventAttribute
		{
			get;
		}

		string EventHandler
		{
			get;
		}

		/// <summary>
		/// The renderer replaces "CallServer(arg)" in this block with a call to the diagram's
		/// client callback. The block should therefore route its server call through that text.
		/// </summary>
		string Scriptblock
		{
			get;
		}
	}


	/// <summary>
	/// KeyEventArgs here is this namespace's class with an integer key code, not the Windows Forms
	/// one.
	/// </summary>
	public delegate void KeyEventHandler(object sender, KeyEventArgs evtargs);
}
