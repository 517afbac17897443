using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using Caltavex.Utils.Files;

namespace Caltavex.Utils
{
    /// <summary>File and directory helpers.</summary>
    public static class FileUtils
    {
        /// <summary>Thrown when a file name is not valid.</summary>
        [Serializable]
        public class BadFileNameException : IOException
        {
            /// <summary>Creates the exception for <paramref name="fileName"/>.</summary>
            public BadFileNameException(string fileName, Exception inner)
                : base(string.Format("Bad file name: '{0}'", fileName), inner)
            {
            }
        }

        private static readonly char[] separators_ = { '\\', '/' };

        /// <summary>The directory of a file given as a URI, e.g. an assembly's CodeBase.</summary>
        public static string ExtractDirectoryPathFromFileUri(string fileUri)
        {
            return Path.GetDirectoryName(new Uri(fileUri).LocalPath);
        }

        /// <summary>The full paths of the files in <paramref name="directory"/> matching <paramref name="pattern"/>.</summary>
        public static IList GetFileNames(string directory, string pattern)
        {
            return new ArrayList(Directory.GetFiles(directory, pattern));
        }

        /// <summary>The file name part of a path written with either kind of separator.</summary>
        public static string GetFileName(string path)
        {
            return path.Substring(path.LastIndexOfAny(separators_) + 1);
        }

        /// <summary>The file name part of a path without its extension.</summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            string name = GetFileName(path);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>The extension of a file name, with its dot; "" if none.</summary>
        public static string GetFileExtension(string path)
        {
            string name = GetFileName(path);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? string.Empty : name.Substring(dot);
        }

        /// <summary>The name with every character not allowed in file names replaced by '_'.</summary>
        public static string GetSafeFilename(string name)
        {
            StringBuilder safe = new StringBuilder(name);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                safe.Replace(c, '_');
            }
            return safe.Replace('\\', '_').Replace('/', '_').ToString();
        }

        /// <summary>The <see cref="FileInfo"/> of a file.</summary>
        /// <exception cref="BadFileNameException">The name is not a valid file name.</exception>
        public static FileInfo GetFileInfo(string fileName)
        {
            try
            {
                return new FileInfo(fileName);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                throw new BadFileNameException(fileName, ex);
            }
        }

        /// <summary>Deletes a file; false if it could not be deleted. A missing file counts as deleted.</summary>
        public static bool Delete(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                    File.Delete(fileName);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Deletes the files of <paramref name="directory"/> matching <paramref name="pattern"/>.</summary>
        public static void DeleteFileByPattern(string directory, string pattern)
        {
            foreach (string file in Directory.GetFiles(directory, pattern))
            {
                Delete(file);
            }
        }

        /// <summary>Deletes a directory with everything in it, if it exists.</summary>
        public static void DeleteDirectory(string directory)
        {
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>Creates the directory unless it exists.</summary>
        public static void CreateDirectoryIfNotExists(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>Copies a file, overwriting the target; false if the copy failed.</summary>
        public static bool CopyFile(string source, string target)
        {
            try
            {
                File.Copy(source, target, true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Copies a file, overwriting the target.</summary>
        public static void Copy(string source, string target)
        {
            File.Copy(source, target, true);
        }

        /// <summary>Writes <paramref name="data"/> to the file <paramref name="target"/>.</summary>
        public static void Copy(byte[] data, string target)
        {
            File.WriteAllBytes(target, data);
        }

        /// <summary>Copies a file to the repository file, replacing its contents.</summary>
        public static void Copy(string source, IFileRepositoryFile target)
        {
            using (FileStream input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (FileStream output = target.GetStream(FileMode.Create, FileAccess.Write, FileShare.None))
            {
                input.CopyTo(output);
            }
        }

        /// <summary>Writes the data to the repository file, replacing its contents.</summary>
        public static void Copy(byte[] data, IFileRepositoryFile target)
        {
            using (FileStream output = target.GetStream(FileMode.Create, FileAccess.Write, FileShare.None))
            {
                output.Write(data, 0, data.Length);
            }
        }

        /// <summary>Copies the rest of the source stream to the target stream.</summary>
        public static void Copy(Stream source, Stream target)
        {
            source.CopyTo(target);
        }

        /// <summary>Copies the files of a directory that match <paramref name="pattern"/> to another directory.</summary>
        public static void CopyFiles(string sourceDirectory, string targetDirectory, string pattern, bool overwrite)
        {
            CreateDirectoryIfNotExists(targetDirectory);
            foreach (string file in Directory.GetFiles(sourceDirectory, pattern))
            {
                File.Copy(file, Path.Combine(targetDirectory, Path.GetFileName(file)), overwrite);
            }
        }

        /// <summary>Copies a directory with its subdirectories.</summary>
        public static void CopyFolder(string sourceDirectory, string targetDirectory, bool overwrite)
        {
            CopyFiles(sourceDirectory, targetDirectory, "*", overwrite);
            foreach (string directory in Directory.GetDirectories(sourceDirectory))
            {
                CopyFolder(directory, Path.Combine(targetDirectory, Path.GetFileName(directory)), overwrite);
            }
        }

        /// <summary>Renames a file, replacing the target if it exists.</summary>
        public static void RenameFile(string source, string target)
        {
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            File.Move(source, target);
        }

        /// <summary>The total size in bytes of the files of a directory and its subdirectories.</summary>
        public static ulong GetDirectorySize(string directory)
        {
            ulong size = 0;
            foreach (FileInfo file in new DirectoryInfo(directory).GetFiles("*", SearchOption.AllDirectories))
            {
                size += (ulong)file.Length;
            }
            return size;
        }

        /// <summary>The free bytes available to the user on the drive holding <paramref name="path"/>.</summary>
        public static ulong GetDiskFreeSpace(string path)
        {
            return (ulong)new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
        }

        /// <summary>
        /// The oldest file of a directory with the given extension ("bak" or ".bak");
        /// <paramref name="filesCount"/> gets the number of such files. Null if there are none.
        /// </summary>
        public static string GetOldestFileInDirectory(string directory, string extension, out int filesCount)
        {
            FileInfo[] files = new DirectoryInfo(directory).GetFiles("*." + extension.TrimStart('.'));
            filesCount = files.Length;
            FileInfo oldest = null;
            foreach (FileInfo file in files)
            {
                if (oldest == null || file.CreationTimeUtc < oldest.CreationTimeUtc)
                {
                    oldest = file;
                }
            }
            return oldest == null ? null : oldest.FullName;
        }

        /// <summary>A path in <paramref name="directory"/> for a new file starting with <paramref name="prefix"/>, not used yet.</summary>
        public static string CreateUniqueFileName(string directory, string prefix)
        {
            string path;
            do
            {
                path = Path.Combine(directory, prefix + Guid.NewGuid().ToString("N"));
            }
            while (File.Exists(path));
            return path;
        }

        /// <summary>Creates a new file of a unique name in <paramref name="directory"/>; <paramref name="fileName"/> gets its path.</summary>
        public static FileStream CreateFileOfUniqueName(string directory, string prefix, FileAccess access, FileShare share, out string fileName)
        {
            while (true)
            {
                fileName = CreateUniqueFileName(directory, prefix);
                try
                {
                    return new FileStream(fileName, FileMode.CreateNew, access, share);
                }
                catch (IOException) when (File.Exists(fileName))
                {
                }
            }
        }

        /// <summary>
        /// Reads up to <paramref name="count"/> bytes of a file from <paramref name="offset"/>;
        /// <paramref name="bytesRead"/> gets the number of bytes read.
        /// </summary>
        public static byte[] ReadBinaryFile(string fileName, long offset, int count, out int bytesRead)
        {
            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                file.Position = offset;
                byte[] buffer = new byte[count];
                bytesRead = 0;
                int read;
                while (bytesRead < count && (read = file.Read(buffer, bytesRead, count - bytesRead)) > 0)
                {
                    bytesRead += read;
                }
                if (bytesRead < count)
                {
                    Array.Resize(ref buffer, bytesRead);
                }
                return buffer;
            }
        }

        /// <summary>Copies <paramref name="count"/> bytes (or up to the end) of <paramref name="source"/> to <paramref name="target"/>.</summary>
        public static void WriteToStream(Stream source, Stream target, long count)
        {
            byte[] buffer = new byte[81920];
            int read;
            while (count > 0 && (read = source.Read(buffer, 0, (int)Math.Min(buffer.Length, count))) > 0)
            {
                target.Write(buffer, 0, read);
                count -= read;
            }
        }

        /// <summary>Copies UTF-16 text from one stream to another, leaving out any end-of-file character (U+001A).</summary>
        public static void WriteUnicodeStreamWithOutEOF(Stream input, Stream output)
        {
            StreamReader reader = new StreamReader(input, Encoding.Unicode);
            StreamWriter writer = new StreamWriter(output, Encoding.Unicode);
            writer.Write(reader.ReadToEnd().Replace("\u001a", string.Empty));
            writer.Flush();
        }

        /// <summary>Whether the path is a file that is not a reparse point (link).</summary>
        public static bool IsRegularFile(string path)
        {
            return File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) == 0;
        }

        /// <summary>Whether the path is a directory that is not a reparse point (link).</summary>
        public static bool IsRegularDirectory(string path)
        {
            return Directory.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) == 0;
        }

        /// <summary>The HRESULT of an exception.</summary>
        public static int GetHResult(Exception ex)
        {
            return Marshal.GetHRForException(ex);
        }

        /// <summary>The short (8.3) form of a path on Windows; the path itself elsewhere.</summary>
        public static string GetShortPathName(string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return path;
            }
            StringBuilder shortPath = new StringBuilder(1024);
            return GetShortPathNameW_(path, shortPath, shortPath.Capacity) == 0 ? path : shortPath.ToString();
        }

        /// <summary>
        /// Whether a directory's ACL has a rule for <paramref name="identity"/> with at least
        /// <paramref name="rights"/> of <paramref name="controlType"/>, optionally requiring it to
        /// be inherited by subdirectories and files.
        /// </summary>
        public static bool HasDirectorySecurity(string directory, IdentityReference identity, FileSystemRights rights,
            AccessControlType controlType, bool containerInherit, bool objectInherit)
        {
            InheritanceFlags needed = (containerInherit ? InheritanceFlags.ContainerInherit : InheritanceFlags.None)
                | (objectInherit ? InheritanceFlags.ObjectInherit : InheritanceFlags.None);
            SecurityIdentifier sid = (SecurityIdentifier)identity.Translate(typeof(SecurityIdentifier));
            foreach (FileSystemAccessRule rule in Directory.GetAccessControl(directory).GetAccessRules(true, true, typeof(SecurityIdentifier)))
            {
                if (rule.IdentityReference.Equals(sid) && rule.AccessControlType == controlType
                    && (rule.FileSystemRights & rights) == rights && (rule.InheritanceFlags & needed) == needed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Adds a rule for <paramref name="identity"/> to a directory's ACL, inherited by its subdirectories and files.</summary>
        public static void AddDirectorySecurity(string directory, IdentityReference identity, FileSystemRights rights, AccessControlType controlType)
        {
            DirectorySecurity security = Directory.GetAccessControl(directory);
            security.AddAccessRule(new FileSystemAccessRule(identity, rights,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, controlType));
            Directory.SetAccessControl(directory, security);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetShortPathNameW")]
        private static extern int GetShortPathNameW_(string longPath, StringBuilder shortPath, int bufferSize);
    }
}
