using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// The server's shadow repositories, kept as XML in its configuration ("fileShadowingConfigXml"):
    /// <c>&lt;fileShadowing version="4" depth=".." compression=".." encryption=".." useEndpointSettings=".."
    /// distributionMethod="type"&gt;&lt;repository .../&gt;...&lt;/fileShadowing&gt;</c>. Enumerates its repositories.
    /// </summary>
    [Serializable]
    public class FileShadowingConfiguration : IEnumerable<FileShadowingRepositoryConfiguration>
    {
        /// <summary>The format version written.</summary>
        public const int Version = 4;

        /// <summary>The chooser used when the XML names none.</summary>
        public const string DefaultDistributionMethod = "Caltavex.Backend.Server.Events.RandomFileShadowingRepositoryChooser, Caltavex.Backend.Server";

        private readonly List<FileShadowingRepositoryConfiguration> repositories_ = new List<FileShadowingRepositoryConfiguration>();

        /// <summary>Reads the configuration from its XML.</summary>
        public FileShadowingConfiguration(string xml)
        {
            XmlElement root = XmlUtils.LoadXml(xml).DocumentElement;
            Depth = int.Parse(XmlUtils.GetAttributeValue(root, "depth", "0"), CultureInfo.InvariantCulture);
            Compression = root.GetAttribute("compression") == bool.TrueString;
            Encryption = root.GetAttribute("encryption") == bool.TrueString;
            UseEndpointSettings = root.GetAttribute("useEndpointSettings") == bool.TrueString;
            DistributionMethod = XmlUtils.GetAttributeValue(root, "distributionMethod", DefaultDistributionMethod);
            foreach (XmlElement element in root.GetElementsByTagName("repository"))
            {
                repositories_.Add(new FileShadowingRepositoryConfiguration(element));
            }
        }

        /// <summary>How many depth units of files are kept.</summary>
        public int Depth { get; set; }

        /// <summary>Whether files are compressed by default.</summary>
        public bool Compression { get; set; }

        /// <summary>Whether files are encrypted by default.</summary>
        public bool Encryption { get; set; }

        /// <summary>Whether files are stored as the agents sent them by default.</summary>
        public bool UseEndpointSettings { get; set; }

        /// <summary>The assembly-qualified name of the repository chooser.</summary>
        public string DistributionMethod { get; set; }

        /// <summary>Creates the repository chooser.</summary>
        public IFileShadowingRepositoryChooser GetDistributionMethod()
        {
            return (IFileShadowingRepositoryChooser)Activator.CreateInstance(Type.GetType(DistributionMethod, true));
        }

        /// <summary>A new repository with the default settings, not yet added.</summary>
        public FileShadowingRepositoryConfiguration CreateRepositoryConfiguration()
        {
            return new FileShadowingRepositoryConfiguration
            {
                Compression = Compression,
                Encryption = Encryption,
                UseEndpointSettings = UseEndpointSettings
            };
        }

        /// <summary>Adds a repository.</summary>
        /// <exception cref="ArgumentException">A repository of that id or location is already there.</exception>
        public void AddRepositoryConfiguration(FileShadowingRepositoryConfiguration repository)
        {
            if (repositories_.Exists(r => r.Id == repository.Id
                || string.Equals(r.Location, repository.Location, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("The repository is already configured: " + repository.Location);
            }
            repositories_.Add(repository);
        }

        /// <summary>Removes every repository.</summary>
        public void ClearAllRepositories()
        {
            repositories_.Clear();
        }

        /// <summary>The number of repositories.</summary>
        public int GetRepositoryCount()
        {
            return repositories_.Count;
        }

        /// <inheritdoc/>
        public IEnumerator<FileShadowingRepositoryConfiguration> GetEnumerator()
        {
            return repositories_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The configuration as its XML, in the current format version.</summary>
        public override string ToString()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("fileShadowing");
            document.AppendChild(root);
            root.SetAttribute("version", Version.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("depth", Depth.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("compression", Compression.ToString());
            root.SetAttribute("encryption", Encryption.ToString());
            root.SetAttribute("useEndpointSettings", UseEndpointSettings.ToString());
            root.SetAttribute("distributionMethod", DistributionMethod);
            foreach (FileShadowingRepositoryConfiguration repository in repositories_)
            {
                root.AppendChild(document.ImportNode(repository.ToXml(), true));
            }
            return document.OuterXml;
        }
    }
}
