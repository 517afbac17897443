using System.IO;
using Autonomy.API.Filter;
using Autonomy.API.Options;

namespace Caltavex.Utils
{
    /// <summary>
    /// Hands data held in memory or in a file to a KeyView filter.
    /// </summary>
    public static class KeyViewFilterUtils
    {
        /// <summary>Makes the data the filter's input.</summary>
        public static void SetFilterInputSource(Filter filter, RawBytes data)
        {
            if (data.FilePath != null)
            {
                filter.SetInputSource(data.FilePath);
            }
            else
            {
                filter.SetInputSource(data.ToStream());
                data.CloseStream();
            }
        }

        /// <summary>Writes the text of the data to the output file.</summary>
        public static void DoFilter(Filter filter, RawBytes data, string outputPath)
        {
            if (data.FilePath == null)
            {
                SetFilterInputSource(filter, data);
            }
            filter.DoFilter(data.FilePath, outputPath);
        }

        /// <summary>
        /// Opens the data as a container and returns its document id; data in memory is first
        /// written to a file of the extraction folder (of the temp folder when none is set).
        /// </summary>
        public static int ExtractOpenDocument(Filter filter, RawBytes data, ExtractOpenDocConfig config)
        {
            string path = data.FilePath;
            if (path == null)
            {
                path = Path.Combine(config.ExtractDirectory ?? Path.GetTempPath(), Path.GetRandomFileName());
                data.CopyTo(path);
            }
            return (int)filter.ExtractOpenDocument(path, config);
        }

        /// <summary>The KeyView character set of a code page (the source's own for those without one).</summary>
        public static KeyViewEncodings GetEncodingByCodePage(int codePage)
        {
            switch (codePage)
            {
                case 65001:
                    return KeyViewEncodings.KVCS_UTF8;
                case 1200:
                    return KeyViewEncodings.KVCS_UNICODE;
                default:
                    return KeyViewEncodings.KVCS_UNKNOWN;
            }
        }
    }
}
