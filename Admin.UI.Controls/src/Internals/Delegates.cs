/*
 * Declares delegate signatures for GUI callbacks that take nothing, a boolean, a Syncfusion tree
 * node, or host search options.
 */
using Caltavex.Common.Domain;

namespace Caltavex.Protector.Admin.UI.Controls.Domain.Internals
{
	#region Delegates

	public delegate void GuiEmptyDelegate();

	public delegate void GuiBooleanDelegate(bool b);

	public delegate void GuiNodeDelegate(Syncfusion.Windows.Forms.Tools.TreeNodeAdv node);

	public delegate void GuiRetrieveHostInfo(DnPkHostInfoSearchOptions searchOptions);

	#endregion
}
