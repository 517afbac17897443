using System;
using System.Web;
using System.Security;
using Syncfusion.Documentation;
using Syncfusion.Windows.Forms.Diagram;
using System.Web.UI;
using System.Runtime.Serialization;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// This class must not be used in your code
	/// </summary>
	/// <remarks>This is a private class, which is public only because of the restriction of C# language</remarks>
	[DocumentationExcludeAttribute()]
	public static class DiagramStateManager
	{
		public static void SaveDiagramState( DiagramWebControl dwcDiagram )
		{
			DiagramState state = new DiagramState();

			state.DiagramView = dwcDiagram.View;
			state.Clipboard = dwcDiagram.Clipboard;

			//to persist the same state across different visitors
			try
			{	
				// Keyed only by DocumentID, so every visitor sees and edits the same diagram. Any
				// failure is swallowed, and the previous state stays in place.
				dwcDiagram.Page.Application[dwcDiagram.DocumentID] = state;
			}
			catch{}
		}
		 
		public static void LoadDiagramState( DiagramWebControl dwcDiagram )
		{
			// The cast throws InvalidCastException if something other than a DiagramState is
			// stored under this key.
			DiagramState state = (DiagramState)dwcDiagram.Page.Application[dwcDiagram.DocumentID];

			if( state != null)
			{
				dwcDiagram.View = state.DiagramView;
				dwcDiagram.Model = dwcDiagram.View.Model;
				dwcDiagram.Clipboard = state.Clipboard;
			}
		}

		public static Syncfusion.Windows.Forms.Diagram.View LoadDiagramViewFromState(HttpContext context, string documentID)
		{
			Syncfusion.Windows.Forms.Diagram.View view = null;

			// A missing key gives null, and the method then returns null.
			DiagramState state = (DiagramState)context.Application[documentID];

			if( state != null)
			{
				view = state.DiagramView;
			}

			return view;
		}
		

	}

	/// <summary>
	/// State containing the diagram view and its clipboard
	/// </summary>
	/// <remarks>
	/// This is a private class, which is public only because of the restriction of C# language</remarks>
	[Serializable]
	[DocumentationExcludeAttribute()]
	public class DiagramState : ISerializable, IDisposable
	{
		protected DiagramState(SerializationInfo info, StreamingContext context) 
		{
			// Only the clipboard is serialised. A deserialised state has a null DiagramView.
			Clipboard = info.GetValue("diagramclipboard", typeof(DiagramClipboard)) as DiagramClipboard;
		}
		public DiagramState()
		{
			Clipboard = new DiagramClipboard();
		}
		

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("diagramclipboard", Clipboard);
		}

		#endregion

		#region Properties

		public View DiagramView;
		public DiagramClipboard Clipboard;

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Call at most once: Clipboard is null afterwards, so a second call throws
		/// NullReferenceException.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if(disposing)
			{
				Clipboard.Clear();
				Clipboard = null;
			}
		}

		#endregion
	}
}
