/*
 * Read-only snapshot of a context-menu request: the mouse position, the directory node under it,
 * and whether that node can expand, is expanded and is checked, all fixed at construction.
 */
using System.Drawing;

using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// Summary description for ContextMenuArgs.
	/// </summary>
	public class ContextMenuArgs
	{
		private DirectoryObject _node;
		private Point _point;
		private bool _expandable;
		private bool _isExpanded;
		private bool _isChecked;

		#region Properties
		public DirectoryObject Node
		{
			get { return _node; }
		}
		public System.Drawing.Point MousePosition
		{
			get { return _point; }
		}
		public bool Expandable
		{
			get { return _expandable; }
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
		}
		public bool IsChecked
		{
			get { return _isChecked; }
		}
		#endregion

		public ContextMenuArgs(Point point, DirectoryObject node, bool expandable, bool isExpanded, bool isChecked)
		{
			_node = node;
			_point = point;
			_expandable = expandable;
			_isExpanded = isExpanded;
			_isChecked = isChecked;
		}

		/// <summary>
		/// The default form gives an empty point, no node and every flag false, so handlers must
		/// allow for a null Node.
		/// </summary>
		public ContextMenuArgs() : this (Point.Empty, null, false, false, false)
		{ 
		}
	}
}
