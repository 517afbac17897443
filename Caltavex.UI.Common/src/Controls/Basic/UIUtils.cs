using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Dialogs the console's forms show.
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// Shows an error message with an OK button; with arguments, the text is a format filled
        /// with them.
        /// </summary>
        public static void ShowErrorDialog(string caption, string text, params object[] args)
        {
            string message = args == null || args.Length == 0 ? text : string.Format(text, args);
            MessageBox.Show(Form.ActiveForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
