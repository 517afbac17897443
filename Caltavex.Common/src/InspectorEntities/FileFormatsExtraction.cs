using System;
using System.Collections.Generic;

namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// Which formats have the files they contain extracted for inspection.
    /// </summary>
    public static class FileFormatsExtraction
    {
        /// <summary>
        /// Returns, for every format, whether its inner files are extracted: all of them are.
        /// </summary>
        public static IDictionary<FileFormats, bool> GetExtractionConfiguration()
        {
            Dictionary<FileFormats, bool> config = new Dictionary<FileFormats, bool>();
            foreach (FileFormats format in Enum.GetValues(typeof(FileFormats)))
            {
                config[format] = true;
            }
            return config;
        }
    }
}
