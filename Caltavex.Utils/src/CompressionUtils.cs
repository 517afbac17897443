using System;
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace Caltavex.Utils
{
    /// <summary>
    /// GZip compression of buffers, files and streams, and zip archives of folders.
    /// </summary>
    public static class CompressionUtils
    {
        /// <summary>
        /// How data is compressed.
        /// </summary>
        public enum CompressionType
        {
            None = 0,
            GZip = 1,
            Plain = None,
            NONE = None
        }

        /// <summary>Compresses a buffer with gzip.</summary>
        public static byte[] CreateGZip(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>Compresses a file with gzip into another file.</summary>
        public static void CreateGZip(string sourcePath, string targetPath)
        {
            using (FileStream source = File.OpenRead(sourcePath))
            using (Stream target = CreateGZipStream(File.Create(targetPath)))
            {
                source.CopyTo(target);
            }
        }

        /// <summary>
        /// Wraps a stream so what is written to it arrives gzip-compressed; closing it closes the stream.
        /// </summary>
        public static Stream CreateGZipStream(Stream output)
        {
            return new GZipStream(output, CompressionMode.Compress, false);
        }

        /// <summary>Decompresses a gzip buffer.</summary>
        public static byte[] DecompressBytes(byte[] data)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>Decompresses the gzip data of a part of a buffer into a file.</summary>
        public static void ExtractGZip(byte[] data, string targetPath, int offset, int count)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data, offset, count), CompressionMode.Decompress))
            using (FileStream target = File.Create(targetPath))
            {
                gzip.CopyTo(target);
            }
        }

        /// <summary>Zips the files of a folder (and its subfolders), without zip64 extensions.</summary>
        public static void CreateZip32(string zipPath, string sourceFolder, bool recurse = true)
        {
            CreateZip_(zipPath, sourceFolder, recurse, null, null, UseZip64.Off);
        }

        /// <summary>
        /// Zips the files of a folder matching the filter (a FastZip file filter, e.g. "*.*"),
        /// protected by the password when one is given; zip64 as needed for large archives.
        /// </summary>
        public static void CreateZip64(string zipPath, string sourceFolder, bool recurse = true, string fileFilter = null, string password = null)
        {
            CreateZip_(zipPath, sourceFolder, recurse, fileFilter, password, UseZip64.Dynamic);
        }

        /// <summary>Extracts a zip into a folder.</summary>
        public static void ExtractZip32(string zipPath, string targetFolder)
        {
            ExtractZip64(zipPath, targetFolder);
        }

        /// <summary>
        /// Extracts the files of a zip matching the filter into a folder, with the password when
        /// the zip has one.
        /// </summary>
        public static void ExtractZip64(string zipPath, string targetFolder, string fileFilter = null, string password = null)
        {
            FastZip zip = new FastZip();
            if (!string.IsNullOrEmpty(password)) zip.Password = password;
            zip.ExtractZip(zipPath, targetFolder, ToRegex_(fileFilter));
        }

        private static void CreateZip_(string zipPath, string sourceFolder, bool recurse, string fileFilter, string password, UseZip64 zip64)
        {
            FastZip zip = new FastZip();
            zip.UseZip64 = zip64;
            if (!string.IsNullOrEmpty(password)) zip.Password = password;
            zip.CreateZip(zipPath, sourceFolder, recurse, ToRegex_(fileFilter));
        }

        private static string ToRegex_(string wildcard)
        {
            // FastZip filters are regular expressions; "*.*" and the like are wildcards.
            if (string.IsNullOrEmpty(wildcard) || wildcard == "*.*" || wildcard == "*") return null;
            return "^" + System.Text.RegularExpressions.Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        }
    }

    /// <summary>
    /// A stream whose written data, compressed as stated, is stored decompressed in a file.
    /// </summary>
    public class GZipDecompressedFileStream : Stream
    {
        private readonly string path_;
        private readonly FileMode mode_;
        private readonly CompressionUtils.CompressionType type_;
        private readonly Stream buffer_;
        private bool closed_;

        /// <summary>
        /// Opens the target file the decompressed data goes to.
        /// </summary>
        public GZipDecompressedFileStream(string path, FileMode mode, CompressionUtils.CompressionType type)
        {
            path_ = path;
            mode_ = mode;
            type_ = type;
            // The compressed data is gathered in a temporary file and decompressed when closed.
            buffer_ = type == CompressionUtils.CompressionType.None
                ? new FileStream(path, mode, FileAccess.Write)
                : new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        }

        /// <summary>Writes compressed data.</summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            buffer_.Write(buffer, offset, count);
        }

        /// <summary>Decompresses the data into the file and closes.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !closed_)
            {
                closed_ = true;
                if (type_ != CompressionUtils.CompressionType.None)
                {
                    buffer_.Position = 0;
                    using (GZipStream gzip = new GZipStream(buffer_, CompressionMode.Decompress, true))
                    using (FileStream target = new FileStream(path_, mode_, FileAccess.Write))
                    {
                        gzip.CopyTo(target);
                    }
                }
                buffer_.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Flushes the written data.</summary>
        public override void Flush() { buffer_.Flush(); }

        /// <summary>False.</summary>
        public override bool CanRead { get { return false; } }

        /// <summary>False.</summary>
        public override bool CanSeek { get { return false; } }

        /// <summary>True until closed.</summary>
        public override bool CanWrite { get { return !closed_; } }

        /// <summary>The bytes written so far.</summary>
        public override long Length { get { return buffer_.Length; } }

        /// <summary>The bytes written so far; can't be set.</summary>
        public override long Position { get { return buffer_.Length; } set { throw new NotSupportedException(); } }

        /// <summary>Not supported.</summary>
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

        /// <summary>Not supported.</summary>
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }

        /// <summary>Not supported.</summary>
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
