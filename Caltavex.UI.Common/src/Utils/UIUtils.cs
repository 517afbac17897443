namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Dialog helpers of the console.
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// Shows an error dialog with the caption and the text formatted with the arguments.
        /// </summary>
        public static void ShowErrorDialog(string caption, string text, params object[] args)
        {
            MessageBoxUtils.ShowError(args.Length == 0 ? text : string.Format(text, args), caption);
        }
    }
}
