using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The mail settings control; here only the rights check its owners hand to it.
    /// </summary>
    public class MailPropertiesControl : UserControl
    {
        /// <summary>
        /// Tells whether the logged-in user has rights on a resource; throwException asks for an
        /// exception instead of false.
        /// </summary>
        public delegate bool CheckPermissionsHandler(string resource, bool throwException);
    }
}
