namespace Caltavex.Utils
{
    /// <summary>Units of storage sizes; each value is the number of bytes of the unit.</summary>
    public enum StorageSizeUnits
    {
        B = 1,
        KB = 1024,
        MB = 1024 * KB,
        GB = 1024 * MB,
        /// <summary>The names the reports' side-bar XML gives the units (baseUnit).</summary>
        KiloByte = KB,
        MegaByte = MB,
        GigaByte = GB
    }
}
