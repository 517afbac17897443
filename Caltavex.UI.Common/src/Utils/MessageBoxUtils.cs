using System;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The application's message boxes: errors, warnings, information and questions, each with its
    /// icon. A null owner shows the box over the active window.
    /// </summary>
    public static class MessageBoxUtils
    {
        #region Errors

        /// <summary>
        /// Shows an error message with an OK button.
        /// </summary>
        public static DialogResult ShowError(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an error message with the given buttons.
        /// </summary>
        public static DialogResult ShowError(string text, string caption, MessageBoxButtons buttons)
        {
            return Show_(null, text, caption, buttons, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an error message over the owner window.
        /// </summary>
        public static DialogResult ShowError(IWin32Window owner, string text, string caption)
        {
            return Show_(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the localized message and title of the error code (resources "Error_&lt;code&gt;"
        /// and "Error_&lt;code&gt;_Title"), formatted with the arguments.
        /// </summary>
        public static DialogResult ShowError(ResourceManager resourceManager, Errors error, params object[] args)
        {
            return ShowError(resourceManager, new SOperationAbortedException(error, args), args);
        }

        /// <summary>
        /// Shows the localized message and title of the exception's error code, formatted with the
        /// arguments; an exception that is not an SOperationAbortedException shows as one without a
        /// code.
        /// </summary>
        public static DialogResult ShowError(ResourceManager resourceManager, Exception exception, params object[] args)
        {
            SOperationAbortedException abort = exception as SOperationAbortedException ?? SOperationAbortedException.FromException(exception);
            return ShowError(LocalizationUtils.GetErrorText(resourceManager, abort, args),
                             LocalizationUtils.GetErrorTitle(resourceManager, abort, args));
        }

        #endregion

        #region Warnings

        /// <summary>
        /// Shows a warning with an OK button.
        /// </summary>
        public static DialogResult ShowWarning(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows a warning with the given buttons.
        /// </summary>
        public static DialogResult ShowWarning(string text, string caption, MessageBoxButtons buttons)
        {
            return Show_(null, text, caption, buttons, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows a warning over the owner window with the given buttons.
        /// </summary>
        public static DialogResult ShowWarning(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return Show_(owner, text, caption, buttons, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows a warning with Yes and No buttons.
        /// </summary>
        public static DialogResult ShowYesNoWarning(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows a warning with OK and Cancel buttons.
        /// </summary>
        public static DialogResult ShowOkCancelWarning(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }

        #endregion

        #region Information

        /// <summary>
        /// Shows an information message with an OK button.
        /// </summary>
        public static DialogResult ShowInformation(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows an information message over the owner window.
        /// </summary>
        public static DialogResult ShowInformation(IWin32Window owner, string text, string caption)
        {
            return Show_(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows an information message over the owner window with the given buttons.
        /// </summary>
        public static DialogResult ShowInformation(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return Show_(owner, text, caption, buttons, MessageBoxIcon.Information);
        }

        #endregion

        #region Questions

        /// <summary>
        /// Asks a question with the given buttons.
        /// </summary>
        public static DialogResult ShowQuestion(string text, string caption, MessageBoxButtons buttons)
        {
            return Show_(null, text, caption, buttons, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Asks a question with Yes and No buttons.
        /// </summary>
        public static DialogResult ShowYesNoQuestion(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Asks a question over the owner window with Yes and No buttons.
        /// </summary>
        public static DialogResult ShowYesNoQuestion(IWin32Window owner, string text, string caption)
        {
            return Show_(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Asks a question with Yes, No and Cancel buttons.
        /// </summary>
        public static DialogResult ShowYesNoCancelQuestion(string text, string caption)
        {
            return Show_(null, text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Asks a question over the owner window with OK and Cancel buttons.
        /// </summary>
        public static DialogResult ShowOkCancelQuestion(IWin32Window owner, string text, string caption)
        {
            return Show_(owner, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        #endregion

        private static DialogResult Show_(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return owner == null
                ? MessageBox.Show(text, caption, buttons, icon)
                : MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
