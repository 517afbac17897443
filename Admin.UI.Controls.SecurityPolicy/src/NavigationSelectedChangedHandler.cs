using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// A delegate to handle clicks on the navigation items
	/// </summary>
	public delegate void NavigationSelectedChangedHandler (object sender, NavigationItemSelectedEventArgs e);
}
