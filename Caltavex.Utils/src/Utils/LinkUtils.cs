using System;
using System.IO;
using System.Reflection;

namespace Caltavex.Utils
{
    /// <summary>Shortcuts (.lnk files, made through the Windows Script Host) and links.</summary>
    public static class LinkUtils
    {
        /// <summary>
        /// Replaces the desktop shortcut <paramref name="oldName"/> by <paramref name="newName"/>
        /// pointing at <paramref name="targetPath"/>; <paramref name="iconPath"/> may be null.
        /// </summary>
        public static void RecreateDesktopShortcut(string oldName, string newName, string targetPath, string iconPath)
        {
            RecreateShortcut_(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), oldName, newName, targetPath, iconPath);
        }

        /// <summary>
        /// Replaces the start-menu shortcut <paramref name="oldName"/> in the programs folder
        /// <paramref name="folderName"/> by <paramref name="newName"/> pointing at <paramref name="targetPath"/>.
        /// </summary>
        public static void RecreateProgramFilesShortcut(string oldName, string newName, string folderName, string targetPath, string iconPath)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), folderName);
            Directory.CreateDirectory(folder);
            RecreateShortcut_(folder, oldName, newName, targetPath, iconPath);
        }

        /// <summary>Whether <paramref name="url"/> is an absolute http, https or ftp URL.</summary>
        public static bool ValidateUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
        }

        private static void RecreateShortcut_(string folder, string oldName, string newName, string targetPath, string iconPath)
        {
            FileUtils.Delete(Path.Combine(folder, oldName + ".lnk"));
            string linkPath = Path.Combine(folder, newName + ".lnk");
            FileUtils.Delete(linkPath);
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null)
            {
                // No Windows Script Host (not Windows): no shortcut is made.
                return;
            }
            object shell = Activator.CreateInstance(shellType);
            object link = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { linkPath });
            Type linkType = link.GetType();
            linkType.InvokeMember("TargetPath", BindingFlags.SetProperty, null, link, new object[] { targetPath });
            linkType.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, link, new object[] { Path.GetDirectoryName(targetPath) });
            if (iconPath != null)
            {
                linkType.InvokeMember("IconLocation", BindingFlags.SetProperty, null, link, new object[] { iconPath });
            }
            linkType.InvokeMember("Save", BindingFlags.InvokeMethod, null, link, null);
        }
    }
}
