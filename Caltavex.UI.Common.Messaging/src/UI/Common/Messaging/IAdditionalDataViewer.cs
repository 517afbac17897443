using System.Windows.Forms;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Shows the additional data of a message ("more information").
    /// </summary>
    public interface IAdditionalDataViewer
    {
        /// <summary>Shows the data over the given window.</summary>
        void Show(IWin32Window owner, object additionalData);

        /// <summary>True when the data can be shown.</summary>
        bool CanShow(object additionalData);
    }
}
