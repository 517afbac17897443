using System.Collections.Generic;
using System.IO;

namespace Caltavex.Utils.Files
{
    /// <summary>
    /// A file kept by a file repository, with string tags by index.
    /// </summary>
    public interface IFileRepositoryFile
    {
        /// <summary>The file's id in its repository.</summary>
        string Id { get; }

        /// <summary>The file's path.</summary>
        string Path { get; }

        /// <summary>The file's size in bytes.</summary>
        long Size { get; }

        /// <summary>The tag of the given index (null when not set); setting it stores it.</summary>
        string this[uint tagIndex] { get; set; }

        /// <summary>Opens the file.</summary>
        FileStream GetStream(FileMode mode, FileAccess access, FileShare share);

        /// <summary>Opens the file with the given buffer size and options.</summary>
        FileStream GetStream(FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options);

        /// <summary>Removes the file from the repository and the disk.</summary>
        void Delete();
    }

    /// <summary>
    /// A store of files with ids and tags.
    /// </summary>
    public interface IFileRepository
    {
        /// <summary>Adds a new file of the given name (or path) to the repository.</summary>
        IFileRepositoryFile CreateFile(string path);

        /// <summary>Adds a new file whose name is made of the prefix, the name and the extension.</summary>
        IFileRepositoryFile CreateFile(string prefix, string name, string extension);

        /// <summary>The file of that id, or null.</summary>
        IFileRepositoryFile GetFileById(string id);

        /// <summary>The file of that path, or null.</summary>
        IFileRepositoryFile GetFileByPath(string path);

        /// <summary>Whether the path is a file of the repository.</summary>
        bool IsRepositoryFile(string path);

        /// <summary>The ids of all files.</summary>
        ICollection<string> GetFileIds();

        /// <summary>The ids of the files whose tag of that index has that value.</summary>
        ICollection<string> GetFileIdsByTagValue(uint tagIndex, string value);
    }
}
