using System.Collections.Generic;

namespace Caltavex.Backend.Console.Common
{
    /// <summary>Maps device vendor IDs (VIDs) to vendor names.</summary>
    public interface IVendorMapper
    {
        /// <summary>The name of the vendor with the given VID, or null when it is not known.</summary>
        string GetVendorName(string vid);

        /// <summary>Every known vendor's name, keyed by its VID in lower case.</summary>
        IDictionary<string, string> GetAllVendors();
    }
}
