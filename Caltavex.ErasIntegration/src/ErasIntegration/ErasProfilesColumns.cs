/*
 * Constant column names for ERAS profile rows; FullHostName is the key column, and several names
 * equal ErasProfile property names.
 */
namespace Caltavex.ErasIntegration
{
    public static class ErasProfilesColumns
    {
        /// <summary>
        /// key column
        /// </summary>
        public const string FULL_HOST_NAME = "FullHostName";
        public const string NET_BOOT_GUID = "NetBootGuid";
        public const string ACTIVE = "Active";
        public const string LAST_ACCESS_TIME = "LastAccessTime";
        public const string TPM = "TPM";
        public const string TRUSTED_DRIVES_DATA = "TrustedDrivesData";
        public const string BIT_LOCKER = "BitLocker";
        public const string BIOS = "BIOS";
        /// <summary>
        /// No ErasProfile property carries this name.
        /// </summary>
        public const string SYNCHED = "Synched";
    }
}
