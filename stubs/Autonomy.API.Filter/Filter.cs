// Stand-in for Autonomy KeyView's .NET filter API (Autonomy.API.Filter): a filter that recognizes
// plain-text files and writes their text in the requested character set. Other formats are
// reported as not filterable, and no container format has a reader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Autonomy.API.Filter
{
    /// <summary>A KeyView failure; the message carries the KVERR_ name.</summary>
    [Serializable]
    public class FilterException : Exception
    {
        /// <summary>Creates an exception without a message.</summary>
        public FilterException()
        {
        }

        /// <summary>Creates an exception with a message.</summary>
        public FilterException(string message)
            : base(message)
        {
        }
    }

    /// <summary>The detected format of a document.</summary>
    public class DocFormatInfo
    {
        /// <summary>The format name ("ASCII" for plain text); empty when not recognized.</summary>
        public string DocumentFormat { get; internal set; }

        /// <summary>Whether the document is encrypted.</summary>
        public bool Encrypted { get; internal set; }
    }

    /// <summary>A summary (metadata) element of a document.</summary>
    public class SummaryInfoElement
    {
        /// <summary>Element name.</summary>
        public string ElementName { get; internal set; }

        /// <summary>Element value.</summary>
        public string Data { get; internal set; }
    }

    /// <summary>Options of opening a container document.</summary>
    public class ExtractOpenDocConfig
    {
        /// <summary>User name of a protected container.</summary>
        public string UserName { get; set; }

        /// <summary>Password of a protected container.</summary>
        public string Password { get; set; }

        /// <summary>User id file of a protected container.</summary>
        public string UserIDFile { get; set; }

        /// <summary>Whether a root node is created for the container.</summary>
        public bool CreateRootNode { get; set; }

        /// <summary>Folder subfiles are extracted to.</summary>
        public string ExtractDirectory { get; set; }
    }

    /// <summary>The main file of an opened container.</summary>
    public class ExtractMainFileInfo
    {
        /// <summary>Number of subfiles.</summary>
        public uint NumSubFiles { get; internal set; }

        /// <summary>The container's format.</summary>
        public DocFormatInfo DocFormatInfo { get; internal set; }
    }

    /// <summary>A subfile of an opened container.</summary>
    public class ExtractSubFileInfo
    {
        /// <summary>Name within the container.</summary>
        public string SubFileName { get; internal set; }

        /// <summary>Whether it is a folder.</summary>
        public bool Folder { get; internal set; }

        /// <summary>Whether it lives outside the container.</summary>
        public bool External { get; internal set; }

        /// <summary>Size in bytes.</summary>
        public long SubFileSize { get; internal set; }

        /// <summary>Modification time text.</summary>
        public char[] FileTime { get; internal set; }

        /// <summary>Indexes of its children.</summary>
        public int[] ChildArray { get; internal set; }
    }

    /// <summary>Options of extracting a subfile.</summary>
    public class ExtractSubFileExtractConfig
    {
        /// <summary>Target path.</summary>
        public string FilePath { get; set; }

        /// <summary>Target folder.</summary>
        public string ExtractDirectory { get; set; }

        /// <summary>Whether missing folders are created.</summary>
        public bool CreateDirectory { get; set; }

        /// <summary>Whether an existing file is overwritten.</summary>
        public bool OverWrite { get; set; }

        /// <summary>Whether mail headers are left out.</summary>
        public bool ExcludeMailHeader { get; set; }

        /// <summary>Whether a formatted mail body is extracted.</summary>
        public bool GetFormattedBody { get; set; }

        /// <summary>Source character set.</summary>
        public string SourceCharset { get; set; }

        /// <summary>Target character set.</summary>
        public string TargetCharset { get; set; }

        /// <summary>Whether UTF-16 output is little-endian.</summary>
        public bool LittleEndian { get; set; }
    }

    /// <summary>An extracted subfile.</summary>
    public class ExtractSubFileExtractInfo
    {
        /// <summary>Path written.</summary>
        public string FilePath { get; internal set; }

        /// <summary>File name written.</summary>
        public string FileName { get; internal set; }

        /// <summary>Format of the subfile.</summary>
        public DocFormatInfo DocFormatInfo { get; internal set; }

        /// <summary>Whether the written subfile is itself a container to extract.</summary>
        public bool NeedsExtraction { get; internal set; }
    }

    /// <summary>
    /// A text filter session: set an input, ask its format, filter its text into a file in the
    /// character set the filter was created with.
    /// </summary>
    public class Filter
    {
        private const string TEXT_FORMAT_ = "ASCII";
        private readonly string charset_;
        private byte[] input_;

        /// <summary>Creates a filter writing the source's own character set.</summary>
        public Filter()
            : this("KVCS_UNKNOWN", 0)
        {
        }

        /// <summary>Creates a filter writing the given character set ("KVCS_UTF8", "KVCS_UNICODE", "KVCS_&lt;code page&gt;").</summary>
        public Filter(string charset, uint flags)
        {
            charset_ = charset;
        }

        /// <summary>Folder of the KeyView libraries.</summary>
        public string FilterDirectory { get; set; }

        /// <summary>Logical order of PDF text (2: right to left).</summary>
        public int PDFLogicalOrder { get; set; }

        /// <summary>Sets the input file.</summary>
        public void SetInputSource(string path)
        {
            input_ = File.ReadAllBytes(path);
        }

        /// <summary>Sets the input stream (read from its position to the end).</summary>
        public void SetInputSource(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            input_ = copy.ToArray();
        }

        /// <summary>Whether the input can be filtered, i.e. is plain text.</summary>
        public bool CanFilter()
        {
            Encoding encoding;
            return input_ != null && IsText_(input_, out encoding);
        }

        /// <summary>The input's format.</summary>
        public DocFormatInfo GetDocFormatInfo()
        {
            return new DocFormatInfo { DocumentFormat = CanFilter() ? TEXT_FORMAT_ : string.Empty };
        }

        /// <summary>Writes the text of the input file (or of the input source when null) to the output file.</summary>
        public void DoFilter(string inputPath, string outputPath)
        {
            byte[] input = inputPath != null ? File.ReadAllBytes(inputPath) : input_;
            Encoding source;
            if (input == null || !IsText_(input, out source))
            {
                throw new FilterException("KVERR_FormatNotSupported");
            }
            string text = source.GetString(input);
            File.WriteAllText(outputPath, text.TrimStart('\uFEFF'), Target_(source));
        }

        /// <summary>The summary elements of the input (plain text has none).</summary>
        public List<SummaryInfoElement> GetSummaryInfo()
        {
            return new List<SummaryInfoElement>();
        }

        /// <summary>The summary elements of a stream (plain text has none).</summary>
        public List<SummaryInfoElement> GetSummaryInfo(Stream stream)
        {
            return new List<SummaryInfoElement>();
        }

        /// <summary>Opens a container; no container format has a reader here.</summary>
        public uint ExtractOpenDocument(string path, ExtractOpenDocConfig config)
        {
            throw new FilterException("KVERR_NoReader: no container reader for " + path);
        }

        /// <summary>The main file of an open container.</summary>
        public ExtractMainFileInfo ExtractGetMainFileInfo(int documentId)
        {
            throw NotOpen_(documentId);
        }

        /// <summary>A subfile of an open container.</summary>
        public ExtractSubFileInfo ExtractGetSubFileInfo(int documentId, int index)
        {
            throw NotOpen_(documentId);
        }

        /// <summary>Extracts a subfile of an open container.</summary>
        public ExtractSubFileExtractInfo ExtractSubFile(int documentId, int index, ExtractSubFileExtractConfig config)
        {
            throw NotOpen_(documentId);
        }

        /// <summary>Closes an open container.</summary>
        public void ExtractCloseDocument(uint documentId)
        {
        }

        /// <summary>Ends the filter session.</summary>
        public void ShutdownFilter()
        {
            input_ = null;
        }

        private static FilterException NotOpen_(int documentId)
        {
            return new FilterException("KVERR_BadInputStream: document " + documentId + " is not open");
        }

        /// <summary>The output character set; KVCS_UNKNOWN keeps the source's.</summary>
        private Encoding Target_(Encoding source)
        {
            string name = (charset_ ?? string.Empty).Replace("KVCS_", string.Empty);
            int codePage;
            switch (name)
            {
                case "UNICODE":
                    return new UnicodeEncoding(false, false);
                case "UTF8":
                    return new UTF8Encoding(false);
                case "UNKNOWN":
                case "":
                    return source;
                default:
                    return int.TryParse(name, out codePage) ? Encoding.GetEncoding(codePage) : Encoding.GetEncoding(name);
            }
        }

        /// <summary>
        /// Plain text: a Unicode byte order mark, or no NUL bytes and few control characters;
        /// read as UTF-8 when valid, else in the system code page.
        /// </summary>
        private static bool IsText_(byte[] data, out Encoding encoding)
        {
            encoding = Encoding.Default;
            if (data.Length >= 2 && ((data[0] == 0xFF && data[1] == 0xFE) || (data[0] == 0xFE && data[1] == 0xFF)))
            {
                encoding = data[0] == 0xFF ? Encoding.Unicode : Encoding.BigEndianUnicode;
                return true;
            }
            int control = data.Count(b => b < 32 && b != 9 && b != 10 && b != 12 && b != 13 && b != 27);
            if (data.Contains((byte)0) || control * 20 > data.Length)
            {
                return false;
            }
            try
            {
                new UTF8Encoding(false, true).GetString(data);
                encoding = Encoding.UTF8;
            }
            catch (DecoderFallbackException)
            {
            }
            return true;
        }
    }
}
