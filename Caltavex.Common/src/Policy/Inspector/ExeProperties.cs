using System;
using System.IO;

using Caltavex.Utils.Exceptions;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// What is known of an executable file: its path, size, hash and version information.
    /// </summary>
    [Serializable]
    public class ExeProperties
    {
        /// <summary>Creates the properties of the executable at the path, all other fields empty.</summary>
        public ExeProperties(string fullName)
        {
            FullName = fullName;
            ExecutableHash = string.Empty;
            CompanyName = string.Empty;
            ProductVersion = string.Empty;
            FileDescription = string.Empty;
            InternalFileName = string.Empty;
            OriginalFileName = string.Empty;
        }

        /// <summary>The full path of the file.</summary>
        public string FullName { get; set; }
        /// <summary>The size in bytes.</summary>
        public long Size { get; set; }
        /// <summary>The hash of the file's contents.</summary>
        public string ExecutableHash { get; set; }
        /// <summary>The company named in the version information.</summary>
        public string CompanyName { get; set; }
        /// <summary>The product version of the version information.</summary>
        public string ProductVersion { get; set; }
        /// <summary>The file description of the version information.</summary>
        public string FileDescription { get; set; }
        /// <summary>The internal name of the version information.</summary>
        public string InternalFileName { get; set; }
        /// <summary>The original file name of the version information.</summary>
        public string OriginalFileName { get; set; }

        /// <summary>
        /// Checks that the file exists and is an executable (starts with the "MZ" header).
        /// </summary>
        /// <exception cref="SOperationAbortedException">ERR_FILE_NOT_EXIST, or ERR_APPLICATION_RESOLVER for another file.</exception>
        public void VerifyExe()
        {
            if (!File.Exists(FullName))
            {
                throw new SOperationAbortedException(Errors.ERR_FILE_NOT_EXIST, "File doesn't exist: " + FullName);
            }
            using (FileStream stream = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                if (stream.ReadByte() != 'M' || stream.ReadByte() != 'Z')
                {
                    throw new SOperationAbortedException(Errors.ERR_APPLICATION_RESOLVER, "Not an executable: " + FullName);
                }
            }
        }
    }
}
