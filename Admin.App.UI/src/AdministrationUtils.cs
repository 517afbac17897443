/*
 * Static helpers for the administration UI that check server paths and report each failure in a
 * localized message box. A static constructor opens the "Admin.App.UI.Strings" resource once, and
 * every method shares that manager for its texts. ValidateServerWriteAccess first asks the
 * settings manager to test write access and, only if that passes, calls IsLocalPathAllow.
 * IsLocalPathAllow rejects local paths when there are several cluster nodes and otherwise may ask
 * the user to confirm. Each check returns false after it has shown its own dialog, so callers need
 * not report the failure again.
 */
namespace Caltavex.Protector.Admin.App.UI
{
    using System;
    using System.Collections;
    using System.Resources;
    using System.Text;
    using System.Windows.Forms;

    using Caltavex.UI.Common;
    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.WinOS;

    public class AdministrationUtils
    {
        public const string RESOURCE_NAME = "Admin.App.UI.Strings";
        static ResourceManager resourceManager_;

        static AdministrationUtils()
        {
            resourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME);
        }

        /// <summary>
        /// Builds one error dialog from a description followed by one line per entry. Each value is
        /// cast to SOperationAbortedException, so any other value type throws here. For example,
        /// the description "Save failed" with the key "Port" yields "Save failed", a newline, then
        /// "Property- Port." and a tab before "Error-" and the exception's inner message.
        /// </summary>
        public static void ShowDictionaryErrorsMassege(IDictionary errors, string caption, string description)
        {
            StringBuilder detail = new StringBuilder(description);
            IDictionaryEnumerator e = errors.GetEnumerator();
            while (e.MoveNext())
            {
                detail.AppendFormat("{0}Property- {1}.\tError-{2}", Environment.NewLine, e.Key,
                    ((SOperationAbortedException)e.Value).InnerMessage);
            }
            UIUtils.ShowErrorDialog(caption, detail.ToString());
        }
        
        /// <summary>
        /// Returns true with the UNC form of a mapped-drive path. On any exception it shows an
        /// access-denied dialog and returns false.
        /// </summary>
        public static bool TranslateUNCOfMappedDrivePath( String path, out string uncPath )
        {
            //Default onerror.
            uncPath = path;
            // uncPath was set to the input first, so on failure the out value is still the
            // original path.
            try
            {
                uncPath = WinEnvUtils.GetUncOfMappedDrivePath(path);
            }
            catch (Exception e)
            {
                string msg = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_AccessDenied, path, e.Message);
                string caption = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_AccessDenied_caption);
                MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes showErrorOnly false, so a local path on a single-node setup brings up a yes/no
        /// confirmation.
        /// </summary>
        public static bool ValidateServerWriteAccess(ISettingsManager settingsManager, string path)
        {
            return ValidateServerWriteAccess(settingsManager, path, false);
        }

        public static bool ValidateServerWriteAccess(ISettingsManager settingsManager, string path, bool showErrorOnly)
        {
            string errorMessage = "";
            bool res = false;
            // An exception leaves res false, and its message fills the access-denied text. A plain
            // false result leaves that message part empty.
            try
            {
                res = settingsManager.TestDirectoryAccess(path, DirectoryAccessType.FILE_GENERIC_WRITE);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            // The local-path check runs only after write access is confirmed, so a path that fails
            // both shows only the access-denied dialog.
            if (res)
            {
                res = IsLocalPathAllow(settingsManager, path, showErrorOnly);
            }
            else
            {
                MessageBoxUtils.ShowError(
                    LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_AccessDenied, path, errorMessage),
                    LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_AccessDenied_caption));
            }

            return res;
        }

        public static bool IsLocalPathAllow(ISettingsManager settingsManager, string path)
        {
            return IsLocalPathAllow(settingsManager, path, false);
        }

        /// <summary>
        /// A path that is not local returns true with no dialog. A local path gives false with an
        /// error when the cluster has more than one node. With one node or none, it returns true
        /// silently if showErrorOnly is set, otherwise true only when the user answers Yes to the
        /// warning.
        /// </summary>
        public static bool IsLocalPathAllow(ISettingsManager settingsManager, string path, bool showErrorOnly)
        {
            bool retVal = true;
            try
            {
                if (WinEnvUtils.IsLocalPath(path))
                {
                    if (settingsManager.GetAllClusterNodes().Length > 1)
                    {
                        MessageBoxUtils.ShowError(
                            LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_LocalPathNotAllowed, path),
                            LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_LocalPath_caption));
                        retVal = false;
                    }
                    else if (!showErrorOnly)
                    {
                        retVal = (DialogResult.Yes == MessageBoxUtils.ShowYesNoWarning(
                        LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_LocalPathWarning, path),
                        LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_LocalPath_caption)));
                    }
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.ShowError(
                    LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_AccessDenied, path, e.Message),
                    LocalizationUtils.GetString(resourceManager_, Strings.AdministrationUtils_AccessDenied_caption));
                retVal = false;
            }

            return retVal;
        }
        
        #region Nested type: Strings

        private abstract class Strings
        {
            public const string AdministrationUtils_AccessDenied = "AdministrationUtils_AccessDenied";
            public const string AdministrationUtils_AccessDenied_caption = "AdministrationUtils_AccessDenied_caption";
            public const string AdministrationUtils_LocalPath_caption = "AdministrationUtils_LocalPath_caption";
            public const string AdministrationUtils_LocalPathNotAllowed = "AdministrationUtils_LocalPathNotAllowed";
            public const string AdministrationUtils_LocalPathWarning = "AdministrationUtils_LocalPathWarning";
        }

        #endregion
    }
}
