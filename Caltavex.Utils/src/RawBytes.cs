using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Caltavex.Utils
{
    /// <summary>
    /// A block of data held in memory or in a file. Serialized it carries its contents and
    /// arrives as data in memory; remoted (not persisted, e.g. between the agent and its text
    /// extraction process, whose text files the agent's keyword search scans) it also carries
    /// its file's path and arrives as that file when the file is there.
    /// </summary>
    [Serializable]
    public class RawBytes : ISerializable, IDisposable
    {
        /// <summary>
        /// Where the data is.
        /// </summary>
        public enum RawState
        {
            /// <summary>In memory.</summary>
            Memory,
            /// <summary>In a file.</summary>
            File,
            /// <summary>In a file of a shadow (file copy) repository.</summary>
            Shadow,
            /// <summary>In memory (same as Memory).</summary>
            InMemory = Memory,
            /// <summary>In a file, in clear (same as File).</summary>
            Clear = File
        }

        private byte[] data_;
        private string filePath_;
        private Stream stream_;

        /// <summary>Data in memory.</summary>
        public RawBytes(byte[] data) : this(data, null) { }

        /// <summary>Data in memory, with a repository for when it is saved to a file.</summary>
        public RawBytes(byte[] data, IRawBytesRepository repository) : this(data, repository, false, true) { }

        /// <summary>
        /// Data kept in memory or, with 'saveToFile', written to a new file of the repository,
        /// deleted on disposal when 'deleteFileOnDisposal'.
        /// </summary>
        public RawBytes(byte[] data, IRawBytesRepository repository, bool saveToFile, bool deleteFileOnDisposal)
            : this(data, repository, saveToFile, null, null, deleteFileOnDisposal) { }

        /// <summary>
        /// Data of the given text encoding (null when not text), kept in memory or written to a new
        /// file of the repository whose name ends with the suggested one.
        /// </summary>
        public RawBytes(byte[] data, IRawBytesRepository repository, bool saveToFile, Encoding encoding, string suggestedFileName, bool deleteFileOnDisposal = true)
        {
            if (data == null) throw new ArgumentNullException("data");
            Encoding = encoding;
            DeleteFileOnDisposal = deleteFileOnDisposal;
            if (saveToFile)
            {
                if (repository == null) throw new ArgumentNullException("repository");
                filePath_ = repository.CreateFilePath(suggestedFileName);
                System.IO.File.WriteAllBytes(filePath_, data);
            }
            else
            {
                data_ = data;
            }
        }

        /// <summary>The data of an existing file (or folder path), which is left in place on disposal.</summary>
        public RawBytes(string filePath) : this(filePath, null, false, false) { }

        /// <summary>The data of an existing file, which is left in place on disposal.</summary>
        public RawBytes(string filePath, IRawBytesRepository repository) : this(filePath, repository, false, false) { }

        /// <summary>
        /// The data of an existing file; with 'copyToRepository' a copy in the repository is used.
        /// The file used is deleted on disposal when 'deleteFileOnDisposal'.
        /// </summary>
        public RawBytes(string filePath, IRawBytesRepository repository, bool copyToRepository, bool deleteFileOnDisposal)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");
            filePath_ = filePath;
            if (copyToRepository)
            {
                if (repository == null) throw new ArgumentNullException("repository");
                filePath_ = repository.CreateFilePath(Path.GetFileName(filePath));
                System.IO.File.Copy(filePath, filePath_);
            }
            DeleteFileOnDisposal = deleteFileOnDisposal;
        }

        /// <summary>
        /// Restores serialized data: its file, left in place on disposal, when it is here; else
        /// the data in memory.
        /// </summary>
        protected RawBytes(SerializationInfo info, StreamingContext context)
        {
            string file = info.GetString("file");
            if (file != null && System.IO.File.Exists(file))
            {
                filePath_ = file;
            }
            else
            {
                data_ = (byte[])info.GetValue("data", typeof(byte[]));
                DeleteFileOnDisposal = true;
            }
            string encoding = info.GetString("encoding");
            Encoding = encoding == null ? null : Encoding.GetEncoding(encoding);
            Id = info.GetString("id");
        }

        /// <summary>Serializes the contents.</summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("data", GetBytes());
            info.AddValue("file", (context.State & StreamingContextStates.Persistence) == 0 ? filePath_ : null);
            info.AddValue("encoding", Encoding == null ? null : Encoding.WebName);
            info.AddValue("id", Id);
        }

        /// <summary>Where the data is.</summary>
        public RawState State
        {
            get { return filePath_ != null ? RawState.File : RawState.Memory; }
        }

        /// <summary>The file holding the data, or null for data in memory.</summary>
        public string FilePath
        {
            get { return filePath_; }
        }

        /// <summary>The id its sender gave the data (e.g. a shadow's id), or null.</summary>
        public string Id { get; set; }

        /// <summary>The text encoding of the data, or null.</summary>
        public Encoding Encoding { get; set; }

        /// <summary>Whether disposal deletes the data's file.</summary>
        public bool DeleteFileOnDisposal { get; set; }

        /// <summary>Whether disposal also deletes the folder of the data's file, when empty.</summary>
        public bool DeleteFileDirectoryOnDisposal { get; set; }

        /// <summary>The number of bytes.</summary>
        public long Length
        {
            get { return filePath_ != null ? new FileInfo(filePath_).Length : data_.Length; }
        }

        /// <summary>The number of bytes, as an int.</summary>
        public int Size
        {
            get { return (int)Length; }
        }

        /// <summary>The whole data.</summary>
        public byte[] GetBytes()
        {
            return filePath_ != null ? System.IO.File.ReadAllBytes(filePath_) : data_;
        }

        /// <summary>
        /// A stream reading the data; the RawBytes closes it on CloseStream or disposal.
        /// </summary>
        public Stream ToStream()
        {
            CloseStream();
            stream_ = filePath_ != null
                ? (Stream)new FileStream(filePath_, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)
                : new MemoryStream(data_, false);
            return stream_;
        }

        /// <summary>Closes the stream ToStream gave.</summary>
        public void CloseStream()
        {
            if (stream_ != null) stream_.Dispose();
            stream_ = null;
        }

        /// <summary>Writes the data to the given file, replacing it.</summary>
        public void CopyTo(string targetPath)
        {
            if (filePath_ != null) System.IO.File.Copy(filePath_, targetPath, true);
            else System.IO.File.WriteAllBytes(targetPath, data_);
        }

        /// <summary>Closes the stream and deletes the file when asked to.</summary>
        public void Dispose()
        {
            CloseStream();
            if (filePath_ != null && DeleteFileOnDisposal && System.IO.File.Exists(filePath_))
            {
                System.IO.File.Delete(filePath_);
                string directory = Path.GetDirectoryName(filePath_);
                if (DeleteFileDirectoryOnDisposal && Directory.Exists(directory) && Directory.GetFileSystemEntries(directory).Length == 0)
                {
                    Directory.Delete(directory);
                }
            }
        }
    }
}
