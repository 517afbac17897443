using System.Drawing;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A control that tells layouts its sizes and whose preferred size its owner can set.
    /// </summary>
    public interface ILayoutInformation : IProvideLayoutInformation
    {
        /// <summary>
        /// The size the control would like to have.
        /// </summary>
        new Size PreferredSize { get; set; }
    }
}
