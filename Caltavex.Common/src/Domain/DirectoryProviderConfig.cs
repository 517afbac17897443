using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// The settings of the directory the server synchronises with, kept as XML in the server's
    /// configuration ("directoryProviderConfig"):
    /// <c>&lt;DirectoryProvider Type="ActiveDirectory" NamingContext="..." Server="..." BaseDn="..."
    /// EDirUser="..." EDirPassword="..." IsSecured="false"&gt;&lt;AlternateDirectory RootPath="..."
    /// Username="..." Password="..."/&gt;...&lt;/DirectoryProvider&gt;</c>. No XML means no directory.
    /// The Windows account the server reads the directory with, the tracer and the search tuning
    /// come from elsewhere.
    /// </summary>
    public class DirectoryProviderConfig
    {
        private const string RootTag_ = "DirectoryProvider";
        private const string AlternateTag_ = "AlternateDirectory";

        /// <summary>A further directory users may authenticate against.</summary>
        [Serializable]
        public class AlternateDirectoryConfig
        {
            /// <summary>The LDAP path of the directory.</summary>
            public string RootPath { get; set; }

            /// <summary>The account it is read with.</summary>
            public string Username { get; set; }

            /// <summary>The account's password.</summary>
            public string Password { get; set; }
        }

        private DirectoryProviderConfig()
        {
            AlternateDirectories = new List<AlternateDirectoryConfig>();
        }

        /// <summary>Reads the settings from their XML (null or empty: no directory).</summary>
        public DirectoryProviderConfig(string xml, Tracer tracer) : this()
        {
            Tracer = tracer;
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            XmlElement root = XmlUtils.LoadXml(xml).DocumentElement;
            ProviderType = (DirectoryProviderType)Enum.Parse(typeof(DirectoryProviderType), root.GetAttribute("Type"));
            NamingContext = root.GetAttribute("NamingContext");
            Server = root.GetAttribute("Server");
            BaseDn = root.GetAttribute("BaseDn");
            EDirUser = root.GetAttribute("EDirUser");
            EDirPassword = root.GetAttribute("EDirPassword");
            IsSecured = root.GetAttribute("IsSecured") == bool.TrueString;
            foreach (XmlElement alternate in root.GetElementsByTagName(AlternateTag_))
            {
                AlternateDirectories.Add(new AlternateDirectoryConfig
                {
                    RootPath = alternate.GetAttribute("RootPath"),
                    Username = alternate.GetAttribute("Username"),
                    Password = alternate.GetAttribute("Password")
                });
            }
        }

        /// <summary>Reads the settings, with the Windows account the server reads the directory with.</summary>
        public DirectoryProviderConfig(string xml, string winUser, string winDomain, string winPassword, Tracer tracer)
            : this(xml, tracer)
        {
            WinUser = winUser;
            WinDomain = winDomain;
            WinPassword = winPassword;
        }

        /// <summary>Settings of no directory, to be filled in.</summary>
        public static DirectoryProviderConfig CreateEmpty()
        {
            return new DirectoryProviderConfig();
        }

        /// <summary>The kind of directory the settings XML names.</summary>
        public static DirectoryProviderType GetDirectoryProviderType(string xml)
        {
            return new DirectoryProviderConfig(xml, null).ProviderType;
        }

        /// <summary>The kind of directory.</summary>
        public DirectoryProviderType ProviderType { get; set; }

        /// <summary>The Active Directory naming context synchronised; empty for the whole forest.</summary>
        public string NamingContext { get; set; }

        /// <summary>The eDirectory server.</summary>
        public string Server { get; set; }

        /// <summary>The eDirectory base DN; empty for the whole tree.</summary>
        public string BaseDn { get; set; }

        /// <summary>The eDirectory account.</summary>
        public string EDirUser { get; set; }

        /// <summary>The eDirectory account's password.</summary>
        public string EDirPassword { get; set; }

        /// <summary>Whether eDirectory is reached over SSL.</summary>
        public bool IsSecured { get; set; }

        /// <summary>Further directories users may authenticate against.</summary>
        public ICollection<AlternateDirectoryConfig> AlternateDirectories { get; private set; }

        /// <summary>The Windows account the server reads the directory with.</summary>
        public string WinUser { get; set; }

        /// <summary>The domain of that account.</summary>
        public string WinDomain { get; set; }

        /// <summary>The password of that account.</summary>
        public string WinPassword { get; set; }

        /// <summary>The tracer of the provider.</summary>
        public Tracer Tracer { get; set; }

        /// <summary>Whether computers are named by their short host names.</summary>
        public bool UseShortHostNames { get; set; }

        /// <summary>How long one directory query may take; zero for no limit.</summary>
        public TimeSpan QueryTimeLimit { get; set; }

        /// <summary>The domain controller to ask; null for any.</summary>
        public string DomainControllerHostName { get; set; }

        /// <summary>The LDAP filter of domains (null: the provider's own).</summary>
        public string DomainsSearchFilter { get; set; }

        /// <summary>The LDAP filter of containers (null: the provider's own).</summary>
        public string ContainersSearchFilter { get; set; }

        /// <summary>The LDAP filter of groups (null: the provider's own).</summary>
        public string GroupsSearchFilter { get; set; }

        /// <summary>The LDAP filter of computers (null: the provider's own).</summary>
        public string ComputersSearchFilter { get; set; }

        /// <summary>The LDAP filter of users (null: the provider's own).</summary>
        public string UsersSearchFilter { get; set; }

        /// <summary>The settings as their XML.</summary>
        public override string ToString()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(RootTag_);
            document.AppendChild(root);
            root.SetAttribute("Type", ProviderType.ToString());
            root.SetAttribute("NamingContext", NamingContext ?? string.Empty);
            root.SetAttribute("Server", Server ?? string.Empty);
            root.SetAttribute("BaseDn", BaseDn ?? string.Empty);
            root.SetAttribute("EDirUser", EDirUser ?? string.Empty);
            root.SetAttribute("EDirPassword", EDirPassword ?? string.Empty);
            root.SetAttribute("IsSecured", IsSecured.ToString());
            foreach (AlternateDirectoryConfig alternate in AlternateDirectories)
            {
                XmlElement element = document.CreateElement(AlternateTag_);
                element.SetAttribute("RootPath", alternate.RootPath);
                element.SetAttribute("Username", alternate.Username);
                element.SetAttribute("Password", alternate.Password);
                root.AppendChild(element);
            }
            return document.OuterXml;
        }
    }
}
