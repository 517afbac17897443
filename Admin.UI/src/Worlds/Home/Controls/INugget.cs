using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	/// <summary>
	/// Defines the interface every nugget must support:
	/// Init
	/// Navigate
	/// </summary>
	public interface INugget
	{
		//methods
		void Init(string sXML);
		void Navigate(int nPageID);
	}

	public interface INuggetPage
	{
		//methods
		void Init(INugget nParent, System.Resources.ResourceManager _rm);

		//Properties
		NavigateDel _Navigate{get;}
	}

	/// <summary>
	/// Callback a page uses to ask its hosting panel to switch to page nID.
	/// </summary>
	public delegate void NavigateDel(int nID);
}
