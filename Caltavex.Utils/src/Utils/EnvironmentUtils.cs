using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Caltavex.Utils
{
    /// <summary>Operating system families.</summary>
    public enum OSFamilies
    {
        /// <summary>Not known.</summary>
        OSFamily_Unknown,
        /// <summary>Windows.</summary>
        OSFamily_Windows,
        /// <summary>Linux.</summary>
        OSFamily_Linux,
        /// <summary>Mac OS.</summary>
        OSFamily_Mac,
    }

    /// <summary>Operating systems.</summary>
    public enum OSNames
    {
        /// <summary>Not known.</summary>
        Unknown,
        /// <summary>None.</summary>
        None,
        /// <summary>Not defined.</summary>
        Undefined,
        /// <summary>Windows 2000.</summary>
        Windows2000,
        /// <summary>Windows XP.</summary>
        WindowsXP,
        /// <summary>Windows Server 2003.</summary>
        Windows2003,
        /// <summary>Windows Vista.</summary>
        WindowsVista,
        /// <summary>Windows Server 2008.</summary>
        Windows2008,
        /// <summary>Windows 7.</summary>
        Windows7,
        /// <summary>Windows Server 2008 R2.</summary>
        Windows2008R2,
        /// <summary>Windows 8 or later.</summary>
        Windows8,
        /// <summary>Windows Server 2012 or later.</summary>
        Windows2012,
        /// <summary>Linux.</summary>
        Linux,
        /// <summary>Mac OS X Tiger.</summary>
        MacTiger,
        /// <summary>Mac OS X.</summary>
        MacOSX,
        /// <summary>Android.</summary>
        Android,
        /// <summary>BlackBerry.</summary>
        BlackBerry,
        /// <summary>Palm OS.</summary>
        PalmOS,
        /// <summary>Symbian.</summary>
        Symbian,
        /// <summary>Windows Mobile.</summary>
        WindowsMobile,
        /// <summary>Windows Phone.</summary>
        WindowsPhone,
        /// <summary>iOS.</summary>
        iOS,
        /// <summary>webOS.</summary>
        WebOS,
    }

    /// <summary>Facts about the machine and the runtime.</summary>
    public static class EnvironmentUtils
    {
        /// <summary>Adjusts the value of an environment variable before it is put into a string.</summary>
        public delegate string EnvVariableAdjuster(string value);

        /// <summary>The machine's fully qualified DNS name.</summary>
        public static string GetFullComputerName()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).HostName;
        }

        /// <summary>
        /// The machine's fully qualified name; with <paramref name="netBiosName"/> set, the plain
        /// machine name.
        /// </summary>
        public static string GetFullComputerName(bool netBiosName)
        {
            return netBiosName ? GetComputerName() : GetFullComputerName();
        }

        /// <summary>The machine name.</summary>
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>Whether the OS is Windows.</summary>
        public static bool IsWindows()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        /// <summary>Whether the OS is a Unix.</summary>
        public static bool IsUnix()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;
        }

        /// <summary>Whether the code runs on Mono.</summary>
        public static bool IsMonoRuntime()
        {
            return Type.GetType("Mono.Runtime") != null;
        }

        /// <summary>The OS family.</summary>
        public static OSFamilies GetOSFamily()
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT: return OSFamilies.OSFamily_Windows;
                case PlatformID.Unix: return OSFamilies.OSFamily_Linux;
                case PlatformID.MacOSX: return OSFamilies.OSFamily_Mac;
                default: return OSFamilies.OSFamily_Unknown;
            }
        }

        /// <summary>The OS family, the OS and its service pack number.</summary>
        public static void GetOSInfo(out OSFamilies family, out OSNames name, out int servicePack)
        {
            family = GetOSFamily();
            Version version = Environment.OSVersion.Version;
            Match sp = Regex.Match(Environment.OSVersion.ServicePack, @"\d+");
            servicePack = sp.Success ? int.Parse(sp.Value) : 0;
            name = family == OSFamilies.OSFamily_Linux ? OSNames.Linux
                : family == OSFamilies.OSFamily_Mac ? OSNames.MacOSX
                : family != OSFamilies.OSFamily_Windows ? OSNames.Unknown
                : WindowsName_(version.Major * 10 + version.Minor, IsServer_());
        }

        /// <summary>
        /// Replaces each %NAME% in <paramref name="text"/> by the value of that environment
        /// variable, passed through <paramref name="adjuster"/> when given; unknown names stay.
        /// </summary>
        public static string ExpandEnvironmentStrings(string text, EnvVariableAdjuster adjuster)
        {
            return Regex.Replace(text, "%([^%]+)%", m =>
            {
                string value = Environment.GetEnvironmentVariable(m.Groups[1].Value);
                return value == null ? m.Value : adjuster == null ? value : adjuster(value);
            });
        }

        private static OSNames WindowsName_(int version, bool server)
        {
            switch (version)
            {
                case 50: return OSNames.Windows2000;
                case 51: return OSNames.WindowsXP;
                case 52: return OSNames.Windows2003;
                case 60: return server ? OSNames.Windows2008 : OSNames.WindowsVista;
                case 61: return server ? OSNames.Windows2008R2 : OSNames.Windows7;
                default: return version > 61 ? (server ? OSNames.Windows2012 : OSNames.Windows8) : OSNames.Unknown;
            }
        }

        private static bool IsServer_()
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\ProductOptions"))
            {
                return key != null && !"WinNT".Equals(key.GetValue("ProductType"));
            }
        }
    }
}
