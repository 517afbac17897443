using System;
using System.IO;

namespace Caltavex.Utils
{
    /// <summary>
    /// Where RawBytes keep the data they hold in files.
    /// </summary>
    public interface IRawBytesRepository
    {
        /// <summary>
        /// Returns the path of a new, not yet existing file of the repository; the suggested name
        /// (may be null) is kept as the end of the file name.
        /// </summary>
        string CreateFilePath(string suggestedFileName);
    }

    /// <summary>
    /// A RawBytes repository in a folder of the file system.
    /// </summary>
    [Serializable]
    public class RawBytesFSRepository : IRawBytesRepository
    {
        private readonly string directory_;

        /// <summary>
        /// A repository in a folder of the user's temporary folder.
        /// </summary>
        public RawBytesFSRepository() : this(Path.Combine(Path.GetTempPath(), "RawBytes")) { }

        /// <summary>
        /// A repository in the given folder, created when needed.
        /// </summary>
        public RawBytesFSRepository(string directory)
        {
            if (string.IsNullOrEmpty(directory)) throw new ArgumentNullException("directory");
            directory_ = directory;
        }

        /// <summary>
        /// Returns a new unique file path in the folder.
        /// </summary>
        public string CreateFilePath(string suggestedFileName)
        {
            Directory.CreateDirectory(directory_);
            string name = Guid.NewGuid().ToString("N");
            if (!string.IsNullOrEmpty(suggestedFileName)) name += "_" + Path.GetFileName(suggestedFileName);
            return Path.Combine(directory_, name);
        }
    }
}
