/*
 * Contract for filling a QContextMenu for a sender, with an associated tag object.
 */
using Qios.DevSuite.Components;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{	
	public interface IContextMenuBuilder
	{
		object Tag		{ get; set; }
		void UpdateMenu (object sender, QContextMenu contextMenu, object tag);
	}
}
