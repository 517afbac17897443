/*
 * A blank user control that joins Syncfusion layouts by reporting the standard inherited preferred
 * size.
 */
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	public class PolicySelectorControl : System.Windows.Forms.UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		#region Constructor, Destructor and Overrides

		public PolicySelectorControl()
		{
		}

		#endregion

		#region IProvideLayoutInformation Members

		/// <summary>
		/// Implemented explicitly, so the interface returns the inherited size unchanged.
		/// </summary>
		Size IProvideLayoutInformation.PreferredSize
		{
			get {return base.PreferredSize;}
		}

		#endregion
	}
}
