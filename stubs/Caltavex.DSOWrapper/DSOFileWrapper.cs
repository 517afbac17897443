// Stand-in for Caltavex.DSOWrapper (the wrapper of the DSOFile COM server): without the COM
// server a document's summary properties can't be read, so only the file system's dates are given.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Caltavex.DSOWrapper
{
    /// <summary>Reads the properties of a document file.</summary>
    public static class DSOFileWrapper
    {
        /// <summary>
        /// The document's properties by name (DateCreated, DateLastSaved).
        /// </summary>
        public static IDictionary<string, string> GetFileMetadata(string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties["DateCreated"] = file.CreationTime.ToString(CultureInfo.InvariantCulture);
            properties["DateLastSaved"] = file.LastWriteTime.ToString(CultureInfo.InvariantCulture);
            return properties;
        }
    }
}
