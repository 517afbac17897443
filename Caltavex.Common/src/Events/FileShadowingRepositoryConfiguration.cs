using System;
using System.Collections;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// The settings of one shadow repository, one element of <see cref="FileShadowingConfiguration"/>;
    /// <see cref="Type"/> names the <see cref="IFileShadowingRepository"/> that serves it.
    /// </summary>
    [Serializable]
    public class FileShadowingRepositoryConfiguration
    {
        /// <summary>The repository class of a new repository: a folder or share.</summary>
        public const string DefaultType = "Caltavex.Backend.Server.Events.FileSystemFileShadowingRepository, Caltavex.Backend.Server";

        /// <summary>Creates a new, enabled repository.</summary>
        public FileShadowingRepositoryConfiguration()
        {
            Id = Guid.NewGuid();
            Type = DefaultType;
            Enabled = true;
        }

        /// <summary>Reads the settings from their element.</summary>
        public FileShadowingRepositoryConfiguration(XmlElement element)
        {
            Id = new Guid(element.GetAttribute("id"));
            Type = XmlUtils.GetAttributeValue(element, "type", DefaultType);
            Location = element.GetAttribute("location");
            Username = element.GetAttribute("username");
            Password = element.GetAttribute("password");
            Enabled = element.GetAttribute("enabled") != bool.FalseString;
            Compression = element.GetAttribute("compression") == bool.TrueString;
            Encryption = element.GetAttribute("encryption") == bool.TrueString;
            UseEndpointSettings = element.GetAttribute("useEndpointSettings") == bool.TrueString;
        }

        /// <summary>The repository's id.</summary>
        public Guid Id { get; set; }

        /// <summary>The assembly-qualified name of the repository class.</summary>
        public string Type { get; set; }

        /// <summary>The folder or share.</summary>
        public string Location { get; set; }

        /// <summary>The account (user@domain) the repository is reached with; empty for the server's domain account.</summary>
        public string Username { get; set; }

        /// <summary>The account's password.</summary>
        public string Password { get; set; }

        /// <summary>Whether new files may be written.</summary>
        public bool Enabled { get; set; }

        /// <summary>Whether files are compressed.</summary>
        public bool Compression { get; set; }

        /// <summary>Whether files are encrypted.</summary>
        public bool Encryption { get; set; }

        /// <summary>Whether files are stored as the agent sent them, ignoring compression and encryption.</summary>
        public bool UseEndpointSettings { get; set; }

        /// <summary>A copy of the settings.</summary>
        public FileShadowingRepositoryConfiguration Clone()
        {
            return (FileShadowingRepositoryConfiguration)MemberwiseClone();
        }

        /// <summary>Creates and sets up the repository these settings describe.</summary>
        public IFileShadowingRepository GetRepository(IDictionary additionalConfig)
        {
            IFileShadowingRepository repository = (IFileShadowingRepository)Activator.CreateInstance(System.Type.GetType(Type, true));
            repository.Init(this, additionalConfig);
            return repository;
        }

        /// <summary>The settings as an element of a new document.</summary>
        public XmlElement ToXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement("repository");
            element.SetAttribute("id", Id.ToString());
            element.SetAttribute("type", Type);
            element.SetAttribute("location", Location ?? string.Empty);
            element.SetAttribute("username", Username ?? string.Empty);
            element.SetAttribute("password", Password ?? string.Empty);
            element.SetAttribute("enabled", Enabled.ToString());
            element.SetAttribute("compression", Compression.ToString());
            element.SetAttribute("encryption", Encryption.ToString());
            element.SetAttribute("useEndpointSettings", UseEndpointSettings.ToString());
            return element;
        }
    }
}
