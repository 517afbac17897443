/*
 * Declares two nested enums naming the columns of a device grid and a Wi-Fi grid.
 */
using System.Resources;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Utils
{
    public class Enums
    {
        public enum GridColumns
        {
            /// <summary>
            /// Values count from zero in declaration order, so PORT is 0 and Notes is 6.
            /// </summary>
            PORT,
            DESCRIPTION,
            DEVICE_INFORMATION,
            VENDOR,
            MODEL,
            DISTINCT_ID,
			Notes
        }

        public enum GridColumnsWiFi
        {
            NETWORK_NAME,
            MAC_ADDRESS,
            AUTH,
            DATA_ENCRYPTION,
            LINK_TYPE,
			Notes
        }
    }
}
