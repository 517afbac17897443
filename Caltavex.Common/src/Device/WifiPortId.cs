using System.Text.RegularExpressions;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// Ids of wireless networks.
    /// </summary>
    public static class WifiPortId
    {
        private static readonly Regex MAC_ = new Regex("^[0-9A-Fa-f]{2}([:-])[0-9A-Fa-f]{2}(\\1[0-9A-Fa-f]{2}){4}$");

        /// <summary>
        /// Returns true when <paramref name="mac"/> is a MAC address: six pairs of hex digits
        /// separated by ':' or '-'.
        /// </summary>
        public static bool IsMacAddress(string mac)
        {
            return mac != null && MAC_.IsMatch(mac);
        }
    }
}
