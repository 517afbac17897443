using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// The connection details of a database, as kept in dbinfo.xml: one DBInfo element whose
    /// attributes hold the values. With encrypted="true" the password is kept protected for
    /// this machine (DPAPI, machine scope). An SQLite database is a file: DBName holds its path.
    /// </summary>
    public class DBInfo
    {
        private const string ElementName_ = "DBInfo";

        /// <summary>
        /// Connection details of a database server.
        /// </summary>
        public DBInfo(string user, string password, string domain, string dbHost, string dbName, uint port,
                      int maxQueryLength, DBProviders dbProvider, bool external, string serviceName)
        {
            User = user;
            Password = password;
            Domain = domain;
            DBHost = dbHost;
            DBName = dbName;
            Port = port;
            MaxQueryLength = maxQueryLength;
            DBProvider = dbProvider;
            External = external;
            ServiceName = serviceName;
        }

        /// <summary>
        /// Connection details of a database file (SQLite).
        /// </summary>
        public DBInfo(string password, string path, DBProviders dbProvider)
            : this(string.Empty, password, string.Empty, string.Empty, path, 0, 0, dbProvider, false, string.Empty)
        {
        }

        /// <summary>
        /// Connection details read from a DBInfo element (as written by ToXml).
        /// </summary>
        public DBInfo(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            User = element.GetAttribute("user");
            Domain = element.GetAttribute("domain");
            DBHost = element.GetAttribute("host");
            DBName = element.GetAttribute("name");
            Port = Number_(element, "port");
            MaxQueryLength = (int)Number_(element, "maxQueryLength");
            DBProvider = (DBProviders)Enum.Parse(typeof(DBProviders), element.GetAttribute("provider"), true);
            External = element.GetAttribute("external") == "true";
            ServiceName = element.GetAttribute("serviceName");
            Encrypted = element.GetAttribute("encrypted") == "true";
            string password = element.GetAttribute("password");
            Password = Encrypted && password.Length > 0
                ? Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(password), null, DataProtectionScope.LocalMachine))
                : password;
        }

        /// <summary>The login name.</summary>
        public string User { get; set; }

        /// <summary>The password.</summary>
        public string Password { get; set; }

        /// <summary>The Windows domain of the login; when set, SQL Server is reached with Windows authentication.</summary>
        public string Domain { get; set; }

        /// <summary>The database server.</summary>
        public string DBHost { get; set; }

        /// <summary>The database (an SQLite file's path); empty reaches the server itself.</summary>
        public string DBName { get; set; }

        /// <summary>The server's port; 0 for the provider's default.</summary>
        public uint Port { get; set; }

        /// <summary>The longest SQL text the server takes.</summary>
        public int MaxQueryLength { get; set; }

        /// <summary>The database product.</summary>
        public DBProviders DBProvider { get; set; }

        /// <summary>Whether the database is an external one rather than the bundled server.</summary>
        public bool External { get; set; }

        /// <summary>The Windows service of the bundled database server.</summary>
        public string ServiceName { get; set; }

        /// <summary>Whether the details were read with the password protected.</summary>
        public bool Encrypted { get; private set; }

        /// <summary>
        /// The details as a dbinfo.xml document, the password protected when encrypt is true.
        /// </summary>
        public XmlDocument ToXml(bool encrypt)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(ElementName_);
            doc.AppendChild(element);
            element.SetAttribute("user", User ?? string.Empty);
            element.SetAttribute("password", encrypt && !string.IsNullOrEmpty(Password)
                ? Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.LocalMachine))
                : Password ?? string.Empty);
            element.SetAttribute("domain", Domain ?? string.Empty);
            element.SetAttribute("host", DBHost ?? string.Empty);
            element.SetAttribute("name", DBName ?? string.Empty);
            element.SetAttribute("port", Port.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("maxQueryLength", MaxQueryLength.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("provider", DBProvider.ToString());
            element.SetAttribute("external", External ? "true" : "false");
            element.SetAttribute("serviceName", ServiceName ?? string.Empty);
            element.SetAttribute("encrypted", encrypt ? "true" : "false");
            return doc;
        }

        /// <summary>
        /// The details in the form kept in older backups, which is the same document.
        /// </summary>
        public XmlDocument LegacyToXml(bool encrypt)
        {
            return ToXml(encrypt);
        }

        private static uint Number_(XmlElement element, string name)
        {
            string text = element.GetAttribute(name);
            return text.Length == 0 ? 0 : uint.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
