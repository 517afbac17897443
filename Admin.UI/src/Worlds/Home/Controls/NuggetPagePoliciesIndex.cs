using System.Windows.Forms;
using System.Resources;

using Caltavex.Protector.Admin.UI.Controls.Home;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	//================================================================================
	/// <summary>
	/// Summary description for NuggetPagePoliciesIndex.
	/// </summary>
	public partial class NuggetPagePoliciesIndex : BaseNuggetPage
	{
	}
}
