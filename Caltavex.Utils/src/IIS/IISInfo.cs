using System;
using System.IO;

namespace Caltavex.Utils.IIS
{
    /// <summary>
    /// Gives access to the web server configuration of a machine.
    /// </summary>
    public static class IISInfo
    {
        /// <summary>
        /// The provider of this machine's web server configuration, kept in "iis.xml" in the
        /// folder of the programs.
        /// </summary>
        public static IISProvider GetIISProviderForLocalhost()
        {
            return new IISProvider(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iis.xml"));
        }
    }
}
