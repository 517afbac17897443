/*
 * Maps file paths to indices in a WinForms ImageList, loading each icon once and caching its index
 * per uppercase extension. GetIconIndex tries the cache first, then the shell icon of an existing
 * rooted file, then the icon named by the registry DefaultIcon entry for the extension. When those
 * fail it falls back to stock icons pulled from Shell32.dll by fixed index. The stock icons for
 * default file, application and open or closed folder are cached under $-delimited keys in the
 * same dictionary. Every icon is appended to the ImageList, so its index is the count minus one,
 * and all additions to the list and map happen under one lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;
using Caltavex.Protector.Admin.UI.Worlds;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    /// <summary>
    /// The caller supplies the ImageList and binds it to its controls; the indices returned here
    /// are positions in that list.
    /// </summary>
    public class FileIconsManager
    {
        #region Unmanaged Methods
        [DllImport("Kernel32.dll")]
        private static extern int GetModuleHandle(string lpModuleName);

        [DllImport("Shell32.dll")]
        private static extern int DestroyIcon(IntPtr hIcon);

        [DllImport("shell32.dll")]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        #endregion

        #region Members

        // Map of <TypeExtension, IconIndex>
        private Dictionary<string, int> typesExtensionsIndicesMap_;
        /// <summary>
        /// Shared with the caller; icons are only ever appended, so indices already handed out stay
        /// valid.
        /// </summary>
        private ImageList imageList_;
        /// <summary>
        /// Guards each append to imageList_ together with its entry in the map, so the returned
        /// index matches the stored one.
        /// </summary>
        private object lock_;

        #endregion
        #region Ctor
        public FileIconsManager(ImageList iconsList)
        {
            imageList_ = iconsList;
            lock_ = new object();
            typesExtensionsIndicesMap_ = new Dictionary<string, int>();

        }
        #endregion

        #region Icons Management
        /// <summary>
        /// Returns an ImageList index for the file, or -1 if every fallback, including the stock
        /// default icon, fails.
        /// </summary>
        public int GetIconIndex(string file)
        {
            // Uppercasing makes "a.txt" and "B.TXT" share the key ".TXT"; a name with no extension
            // gives the empty string, which later selects the default icon, and a null file makes
            // ToUpper throw.
            string extension = Path.GetExtension(file).ToUpper();

            // Check if the extension exists in the list
            if (typesExtensionsIndicesMap_.ContainsKey(extension) == true)
            {
                // A cache hit adds nothing to the ImageList, so repeated calls for the same
                // extension return the same index.
                return typesExtensionsIndicesMap_[extension];
            }
            else
            {
                // Only a rooted path can be handed to the shell for a per-file icon; relative
                // names go straight to the registry lookup.
                if (Path.IsPathRooted(file) == true)
                {
                    if (File.Exists(file) == true)
                    {
                        int iconIndex = GetIconFromExistingFile_(file, extension);
                        // -1 means the shell extraction threw or gave no icon, so the registry
                        // path is tried instead.
                        if (iconIndex == -1)
                        {
                            return GetIconFromOS_(extension);
                        }
                        else
                        {
                            return iconIndex;
                        }
                    }
                    else
                    {
                        return GetIconFromOS_(extension);
                    }
                }
                else
                {
                    return GetIconFromOS_(extension);
                }
            }

        }

        /// <summary>
        /// Loads the icon from Shell32.dll on first use and returns the cached index afterwards.
        /// </summary>
        public int GetOpenedFolderIconIndex()
        {
            return GetOpenedFolderIcon_();
        }

        public int GetClosedFolderIconIndex()
        {
            return GetClosedFolderIcon_();
        }

        /// <summary>
        /// Returns the generic file icon index, the same one used as the last fallback for unknown
        /// extensions.
        /// </summary>
        public int GetDefaultIcon()
        {
            return GetDefaultIcon_();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Extract the icon index from an existing file.
        /// </summary>   

        private int GetIconFromExistingFile_(string filePath, string extensionKey)
        {
            Icon icon = null;
            try
            {
                // Only small icons are requested here, matching the icons taken from Shell32.dll
                // and the registry, which are also small.
                icon = ExtractIconFromFile_(filePath,IconSize.Small);
            }
            catch (System.OutOfMemoryException)
            {
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }

            // On success, the icon read from this one file is cached under its extension, so later
            // files with that extension reuse it.
            if (icon != null)
            {
                lock (lock_)
                {
                    imageList_.Images.Add(icon);
                    // Images.Add appends, so with three images already present the new one sits at
                    // index 3, which is Count - 1.
                    int indexToReturn = imageList_.Images.Count - 1;

                    typesExtensionsIndicesMap_.Add(extensionKey, imageList_.Images.Count - 1);
                    return indexToReturn;
                }
            }
            else
            {
                return -1;
            }

        }
        /// <summary>
        /// Get's the icon index from the OS
        /// </summary>

        private int GetIconFromOS_(string extension)
        {
            // Path.GetExtension yields the empty string for names with no extension, so these get
            // the generic icon.
            if (extension.Equals(String.Empty) == true)
            {
                return GetDefaultIcon_();
            }
            else if (String.Compare(extension, EXE_EXTENSION, true) == 0)
            {
                // The comparison ignores case, so ".EXE" matches; executables get the stock
                // application icon, since each one's icon lives in the file itself.
                return GetDefaultAppIcon_();
            }
            else
            {
                try
                {
                    // Registry keys are case-insensitive, so the uppercased extension still finds
                    // its HKEY_CLASSES_ROOT entry.
                    RegistryKey extensionKey = Registry.ClassesRoot.OpenSubKey(extension);
                    if (extensionKey == null)
                    {
                        return GetDefaultIcon_();
                    }

                    // The extension key's default value names the file class key whose subkey
                    // DefaultIcon holds the icon location.
                    string fileTypeName = extensionKey.GetValue("").ToString();
                    RegistryKey fileClassRegKey = Registry.ClassesRoot.OpenSubKey(fileTypeName);
                    if (fileClassRegKey == null)
                    {
                        return GetDefaultIcon_();
                    }

                    RegistryKey iconRegKey = fileClassRegKey.OpenSubKey(DEFULT_ICON_REG_VALUE);
                    if (iconRegKey == null)
                    {
                        return GetDefaultIcon_();
                    }

                    // The DefaultIcon value has the form "path,index"; for "x.dll,3" the split
                    // gives the path "x.dll" and the index 3.
                    string fileIconDescString = iconRegKey.GetValue("").ToString();
                    string[] splittedIconDesc = fileIconDescString.Split(',');
                    // A value with no comma leaves only one element, so reading
                    // splittedIconDesc[1] throws and the catch below returns the default icon.
                    IntPtr hIcon = ExtractIcon_(GetModuleHandle(String.Empty), splittedIconDesc[0], Convert.ToInt32(splittedIconDesc[1]));
                    Icon icon = Icon.FromHandle(hIcon);

                    // Only this registry path and the per-file path add extension keys; the stock
                    // keys begin with "$" and cannot clash with an extension.
                    lock (lock_)
                    {
                        imageList_.Images.Add(icon);
                        int indexToReturn = imageList_.Images.Count - 1;

                        typesExtensionsIndicesMap_.Add(extension, imageList_.Images.Count - 1);
                        return indexToReturn;
                    }
                }
                catch (Exception)
                {
                    return GetDefaultIcon_();
                }
            }
        }

        /// <summary>
        /// Asks the shell for the icon it would show for this exact file; the Size argument picks
        /// between the large and small flag sets.
        /// </summary>
        private Icon ExtractIconFromFile_(string filePath, IconSize Size)
        {
            SHFILEINFO fileInfo = new SHFILEINFO();
            if (Size == IconSize.Large)
            {
                SHGetFileInfo(filePath, 0, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), SHGFI_ICON);
            }
            else
            {
                // SHGFI_ICON asks for an icon handle and SHGFI_SMALLICON narrows it to the small
                // size.
                SHGetFileInfo(filePath, 0, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), SHGFI_ICON | SHGFI_SMALLICON);

            }

            // The returned Icon wraps the handle written into fileInfo.hIcon by SHGetFileInfo.
            return Icon.FromHandle(fileInfo.hIcon);
                               
        }


        /// <summary>
        /// Extracts the icon from the Shell32.dll by the icon's index this index
        /// is described in the Shell32IconsIndices, which are static in the class
        /// </summary>
        private int GetShell32IconIndex_(string key)
        {
            // The check and the insert happen under one lock, so each stock key is loaded and
            // appended at most once.
            lock (lock_)
            {
                if (typesExtensionsIndicesMap_.ContainsKey(key))
                {
                    return (typesExtensionsIndicesMap_[key]);
                }

                Icon icon=null;
                try
                {
                    // Only the four $-keys map to Shell32.dll indices; any other key returns -1
                    // without touching the list.
                    switch (key)
                    {
                        case DEFAULT_KEY_STRING:
                            icon = GetIconFromShell32_(Shell32IconsIndices.DEFAULT_ICON);
                            break;

                        case DEFAULT_APP_KEY_STRING:
                            icon = GetIconFromShell32_(Shell32IconsIndices.APPLICATION_ICON);
                            break;

                        case OPENED_FOLDER_KEY_STRING:
                            icon = GetIconFromShell32_(Shell32IconsIndices.FOLDER_OPEN_ICON);
                            break;

                        case CLOSED_FOLDER_KEY_STRING:
                            icon = GetIconFromShell32_(Shell32IconsIndices.FOLDER_CLOSED_ICON);
                            break;
                        default:
                            return -1;

                    }

                    // Appending works like the other paths, so the stored index is Count - 1 after
                    // the add.
                    imageList_.Images.Add(icon);
                    int indexToReturn = imageList_.Images.Count - 1;

                    typesExtensionsIndicesMap_.Add(key, imageList_.Images.Count - 1);

                    return (indexToReturn);
                }
                catch (Exception )
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Extracts Icon from appoint exe/dll file
        /// </summary>

        private IntPtr ExtractIcon_(int hInst, string FileName, int nIconIndex)
        {
            // A one-element array receives the single small icon handle; the large-icon array is
            // passed as null, so no large icon is requested.
            IntPtr[] phiconSmall = new IntPtr[1];
            int read = 0;
            try
            {
                // ExtractIconEx returns how many icons it extracted, so 0 means nothing was
                // written to phiconSmall.
                read = ExtractIconEx(FileName, nIconIndex, null, phiconSmall, 1);
            }
            catch
            {
                return IntPtr.Zero;
            }

            if (read == 0)
            {
                return IntPtr.Zero;
            }

            return phiconSmall[0];
        }


        /// <summary>
        /// Gets the Default Icon from the Shell32 dll 
        /// </summary>
        private int GetDefaultIcon_()
        {
            // Routing through GetShell32IconIndex_ gives the stock icons the same caching as
            // extensions.
            return GetShell32IconIndex_(DEFAULT_KEY_STRING);
        }

        /// <summary>
        /// Gets the Default App Icon from the Shell32 dll 
        /// </summary>

        private int GetDefaultAppIcon_()
        {
            return GetShell32IconIndex_(DEFAULT_APP_KEY_STRING);
        }

        /// <summary>
        /// Gets the Closed Folder Icon
        /// </summary>

        private int GetClosedFolderIcon_()
        {
            return GetShell32IconIndex_(CLOSED_FOLDER_KEY_STRING);
        }
        /// <summary>
        /// Gets the Opened Folder Icon
        /// </summary>

        private int GetOpenedFolderIcon_()
        {
            return GetShell32IconIndex_(OPENED_FOLDER_KEY_STRING);
        }
        

        private Icon GetIconFromShell32_(int iconIndex)
        {
            // iconIndex is a position among the icons inside Shell32.dll, taken from
            // Shell32IconsIndices.
            IntPtr hIcon = ExtractIcon_(GetModuleHandle(String.Empty), SHELL_32_DLL_NAME, iconIndex);

            return Icon.FromHandle(hIcon);
        }


        #endregion

        #region Constants
        private const string EXE_EXTENSION = ".exe";

        private const string SHELL_32_DLL_NAME = "Shell32.dll";
        private const string DEFULT_ICON_REG_VALUE = "DefaultIcon";

        /// <summary>
        /// These keys share the dictionary with extensions; the "$" delimiters keep them apart from
        /// Path.GetExtension results, which start with "." or are empty.
        /// </summary>
        private const string OPENED_FOLDER_KEY_STRING = "$OPENED_FOLDER$";
        private const string CLOSED_FOLDER_KEY_STRING = "$CLOSED_FOLDER$";
        private const string DEFAULT_KEY_STRING = "$DEFAULT$";
        private const string DEFAULT_APP_KEY_STRING = "$DEFAULT_APP$";

        private const uint SHGFI_LARGEICON = 0x000000000; // get large icon
        /// <summary>
        /// The shell flags are bit values; SHGFI_ICON | SHGFI_SMALLICON gives 0x101 and requests a
        /// small icon handle.
        /// </summary>
        private const uint SHGFI_SMALLICON = 0x000000001; // get small icon
        private const uint SHGFI_ICON = 0x000000100; // get icon

        #endregion

        #region Enums

        private enum IconSize
        {
            Small = 0,
            Large = 1
        }

        /// <summary>
        /// Holds the resource positions inside Shell32.dll used by GetIconFromShell32_.
        /// </summary>
        private abstract class Shell32IconsIndices
        {
            public const int DEFAULT_ICON = 0;
            public const int APPLICATION_ICON = 2;
            public const int FOLDER_CLOSED_ICON = 3;
            public const int FOLDER_OPEN_ICON = 4;
        }

        #endregion

        #region Structs
        /// <summary>
        /// Filled in by SHGetFileInfo; Marshal.SizeOf of this struct is passed as cbSizeFileInfo so
        /// the call knows the buffer size.
        /// </summary>
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            /// <summary>
            /// Fixed-length inline character buffers, 260 and 80 characters, so the struct has the
            /// fixed size SHGetFileInfo writes into.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };
        #endregion

        #region DumbMethodsForDevenv
        /// <summary>
        /// CharSet.Auto together with LPTStr lets the runtime pick the string encoding for the
        /// platform's ExtractIconEx entry point.
        /// </summary>
        [DllImport("Shell32", CharSet = CharSet.Auto)]
        internal static extern int ExtractIconEx([MarshalAs(UnmanagedType.LPTStr)] string lpszFile, int nIconIndex, IntPtr[] phIconLarge, IntPtr[] phIconSmall, int nIcons);
        #endregion
    }
}
