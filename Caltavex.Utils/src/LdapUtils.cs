using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Text;

namespace Caltavex.Utils
{
    /// <summary>
    /// LDAP names: distinguished names, domains, eDirectory typeless names and the escaping of
    /// names for search filters and display.
    /// </summary>
    public static class LdapUtils
    {
        private const string INVALID_NAME_CHARS_ = ",+\"\\<>;=/";

        /// <summary>
        /// The distinguished name of an LDAP path ("LDAP://server/CN=a,DC=b" gives "CN=a,DC=b").
        /// </summary>
        public static string ExtractDn(string ldapPath)
        {
            string dn = ldapPath;
            int scheme = dn.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) dn = dn.Substring(scheme + 3);
            int slash = dn.IndexOf('/');
            if (slash >= 0 && dn.IndexOf('=') > slash) dn = dn.Substring(slash + 1);
            return dn;
        }

        /// <summary>
        /// The value of the first component of a distinguished name ("CN=pc1,OU=a" gives "pc1").
        /// </summary>
        public static string ExtractName(string dn)
        {
            List<string> parts = Split_(dn);
            return parts.Count == 0 ? string.Empty : Value_(parts[0]);
        }

        /// <summary>
        /// The DNS domain of a distinguished name, from its DC components ("CN=a,DC=corp,DC=com"
        /// gives "corp.com").
        /// </summary>
        public static string ExtractDomainName(string dn)
        {
            List<string> domain = new List<string>();
            foreach (string part in Split_(dn))
            {
                if (part.TrimStart().StartsWith("DC=", StringComparison.OrdinalIgnoreCase)) domain.Add(Value_(part));
            }
            return string.Join(".", domain.ToArray());
        }

        /// <summary>
        /// The eDirectory typeless name of a distinguished name: the values joined by dots
        /// ("CN=joe,OU=sales,O=acme" gives "joe.sales.acme").
        /// </summary>
        public static string ExtractTypeLessName(string dn)
        {
            List<string> values = new List<string>();
            foreach (string part in Split_(dn)) values.Add(Value_(part));
            return string.Join(".", values.ToArray());
        }

        /// <summary>
        /// The typeless form of a dotted eDirectory name ("CN=pc1.OU=sales.O=acme" gives
        /// "pc1.sales.acme"); a name without types comes back unchanged.
        /// </summary>
        public static string ExtractEDirectoryTypeLessName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOf('=') < 0) return name;
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++) parts[i] = Value_(parts[i]);
            return string.Join(".", parts);
        }

        /// <summary>
        /// How many components a distinguished name has.
        /// </summary>
        public static int CountElements(string dn)
        {
            return Split_(dn).Count;
        }

        /// <summary>
        /// The distinguished name of the domain a computer's DNS name belongs to, as its directory
        /// reports it.
        /// </summary>
        public static string ExtractDomainLdap(string computerDnsName)
        {
            int dot = computerDnsName.IndexOf('.');
            if (dot < 0) throw new ArgumentException(string.Format("'{0}' names no domain", computerDnsName), "computerDnsName");
            using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://" + computerDnsName.Substring(dot + 1) + "/RootDSE"))
            {
                return (string)rootDse.Properties["defaultNamingContext"].Value;
            }
        }

        /// <summary>
        /// The distinguished name made from the domain part of a computer's DNS name
        /// ("pc1.corp.com" gives "DC=corp,DC=com").
        /// </summary>
        public static string CreateLdapPathFromDomain(string computerDnsName)
        {
            int dot = computerDnsName.IndexOf('.');
            string domain = dot < 0 ? computerDnsName : computerDnsName.Substring(dot + 1);
            return "DC=" + string.Join(",DC=", domain.Split('.'));
        }

        /// <summary>
        /// Escapes a value for an LDAP search filter.
        /// </summary>
        public static string FormatForSearch(string value)
        {
            StringBuilder result = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': result.Append(@"\5c"); break;
                    case '*': result.Append(@"\2a"); break;
                    case '(': result.Append(@"\28"); break;
                    case ')': result.Append(@"\29"); break;
                    case '\0': result.Append(@"\00"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Removes the escaping backslashes of a name, for display ("a\,b" gives "a,b").
        /// </summary>
        public static string FormatForDisplay(string value)
        {
            StringBuilder result = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length) i++;
                result.Append(value[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// True when the name can be an organizational unit's name: not empty, not starting or
        /// ending with a space or starting with '#', and without , + " \ &lt; &gt; ; = /.
        /// </summary>
        public static bool IsValidNameFormat(string name)
        {
            if (string.IsNullOrEmpty(name) || name[0] == '#' || name[0] == ' ' || name[name.Length - 1] == ' ') return false;
            return name.IndexOfAny(INVALID_NAME_CHARS_.ToCharArray()) < 0;
        }

        private static List<string> Split_(string dn)
        {
            List<string> parts = new List<string>();
            if (string.IsNullOrEmpty(dn)) return parts;
            StringBuilder part = new StringBuilder();
            for (int i = 0; i < dn.Length; i++)
            {
                if (dn[i] == '\\' && i + 1 < dn.Length)
                {
                    part.Append(dn[i]).Append(dn[++i]);
                }
                else if (dn[i] == ',')
                {
                    parts.Add(part.ToString());
                    part.Length = 0;
                }
                else
                {
                    part.Append(dn[i]);
                }
            }
            parts.Add(part.ToString());
            return parts;
        }

        private static string Value_(string component)
        {
            int equals = component.IndexOf('=');
            return (equals < 0 ? component : component.Substring(equals + 1)).Trim();
        }
    }
}
