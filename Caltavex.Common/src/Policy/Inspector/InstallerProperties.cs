using System;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The installation an executable belongs to: the installer and the product it installed.
    /// </summary>
    [Serializable]
    public class InstallerProperties
    {
        /// <summary>Creates empty installer properties.</summary>
        public InstallerProperties()
        {
            InstallerName = string.Empty;
            ProductName = string.Empty;
            ProductCode = string.Empty;
            ProductVersion = string.Empty;
            Manufacturer = string.Empty;
            ContactInformation = string.Empty;
            PublisherWebsite = string.Empty;
        }

        /// <summary>Creates the properties of a product known by name and publisher only.</summary>
        public InstallerProperties(string productName, string manufacturer, InstallerType instType)
            : this()
        {
            ProductName = productName;
            Manufacturer = manufacturer;
            InstType = instType;
        }

        /// <summary>Creates the properties of an installed product.</summary>
        public InstallerProperties(string installerName, string productName, string productCode, string productVersion,
            string manufacturer, string contactInformation, string publisherWebsite, InstallerType instType)
        {
            InstallerName = installerName;
            ProductName = productName;
            ProductCode = productCode;
            ProductVersion = productVersion;
            Manufacturer = manufacturer;
            ContactInformation = contactInformation;
            PublisherWebsite = publisherWebsite;
            InstType = instType;
        }

        /// <summary>The installer (e.g. the cached MSI package's path).</summary>
        public string InstallerName { get; set; }
        /// <summary>The product name.</summary>
        public string ProductName { get; set; }
        /// <summary>The product code.</summary>
        public string ProductCode { get; set; }
        /// <summary>The product version.</summary>
        public string ProductVersion { get; set; }
        /// <summary>The publisher.</summary>
        public string Manufacturer { get; set; }
        /// <summary>The publisher's contact (help link).</summary>
        public string ContactInformation { get; set; }
        /// <summary>The publisher's web site.</summary>
        public string PublisherWebsite { get; set; }
        /// <summary>How the product was installed.</summary>
        public InstallerType InstType { get; set; }
    }
}
