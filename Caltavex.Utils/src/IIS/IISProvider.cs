using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils.IIS
{
    /// <summary>
    /// Administers the web server's sites, virtual directories, application pools and SSL
    /// certificates. IIS administration does not exist on this machine: the configuration is kept
    /// in an XML file that the setup, the server and the tools share, and the web server that
    /// serves the applications reads its settings from its own configuration.
    /// </summary>
    public class IISProvider
    {
        private readonly string fileName_;
        private readonly XmlDocument document_ = new XmlDocument();

        /// <summary>
        /// A provider of the configuration kept in <paramref name="fileName"/> (created on first change).
        /// </summary>
        public IISProvider(string fileName)
        {
            fileName_ = fileName;
            if (File.Exists(fileName)) document_.Load(fileName);
            else document_.AppendChild(document_.CreateElement("iis"));
        }

        #region Server

        /// <summary>
        /// The version of the web server administration.
        /// </summary>
        public IISVersion GetIISVersion()
        {
            return IISVersion.Version6;
        }

        /// <summary>
        /// Restarts the web server: every site stopped or starting is marked running again.
        /// </summary>
        public void ResetIIS()
        {
            foreach (XmlElement site in document_.DocumentElement.SelectNodes("site"))
            {
                site.SetAttribute("state", IISWebSiteState.started.ToString());
            }
            Save_();
        }

        #endregion

        #region Sites

        /// <summary>
        /// The web sites: id to name.
        /// </summary>
        public IDictionary GetWebSites()
        {
            IDictionary sites = new SortedList();
            foreach (XmlElement site in document_.DocumentElement.SelectNodes("site"))
            {
                sites[site.GetAttribute("id")] = site.GetAttribute("name");
            }
            return sites;
        }

        /// <summary>
        /// The id of the named web site.
        /// </summary>
        /// <exception cref="SOperationAbortedException">No site has that name (E_NOT_FOUND).</exception>
        public string GetWebSiteId(string webSiteName)
        {
            foreach (XmlElement site in document_.DocumentElement.SelectNodes("site"))
            {
                if (string.Equals(site.GetAttribute("name"), webSiteName, StringComparison.OrdinalIgnoreCase)) return site.GetAttribute("id");
            }
            throw SOperationAbortedException.WithFormat(Errors.E_NOT_FOUND, "Web site '{0}' does not exist", webSiteName);
        }

        /// <summary>
        /// Creates a running web site on the port, serving the folder, and returns its id.
        /// </summary>
        public string CreateWebSite(string webSiteName, uint port, string path)
        {
            int id = 1;
            while (FindSite_(id.ToString(CultureInfo.InvariantCulture)) != null) id++;
            XmlElement site = document_.CreateElement("site");
            site.SetAttribute("id", id.ToString(CultureInfo.InvariantCulture));
            site.SetAttribute("name", webSiteName);
            site.SetAttribute("port", port.ToString(CultureInfo.InvariantCulture));
            site.SetAttribute("path", path);
            site.SetAttribute("state", IISWebSiteState.started.ToString());
            document_.DocumentElement.AppendChild(site);
            Save_();
            return site.GetAttribute("id");
        }

        /// <summary>The site's HTTP port.</summary>
        public int GetWebSitePort(string webSiteId)
        {
            return GetInt_(Site_(webSiteId), "port");
        }

        /// <summary>The site's HTTPS port; 0 when none is set.</summary>
        public int GetWebSiteSSLPort(string webSiteId)
        {
            return GetInt_(Site_(webSiteId), "sslPort");
        }

        /// <summary>True when the site has an HTTPS port.</summary>
        public bool IsSSLPortConfigured(string webSiteId)
        {
            return GetWebSiteSSLPort(webSiteId) != 0;
        }

        /// <summary>Sets the site's HTTPS port.</summary>
        public void SetWebSiteSSLPort(string webSiteId, int port)
        {
            Set_(Site_(webSiteId), "sslPort", port.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>The site's state.</summary>
        public IISWebSiteState GetWebSiteState(string webSiteId)
        {
            return (IISWebSiteState)Enum.Parse(typeof(IISWebSiteState), Site_(webSiteId).GetAttribute("state"));
        }

        /// <summary>Starts the site.</summary>
        public void StartWebSite(string webSiteId)
        {
            Set_(Site_(webSiteId), "state", IISWebSiteState.started.ToString());
        }

        /// <summary>Stops the site.</summary>
        public void StopWebSite(string webSiteId)
        {
            Set_(Site_(webSiteId), "state", IISWebSiteState.stopped.ToString());
        }

        #endregion

        #region Certificates

        /// <summary>True when the site has a server certificate.</summary>
        public bool IsCertificateInstalled(string webSiteId)
        {
            return Site_(webSiteId).HasAttribute("certificate");
        }

        /// <summary>
        /// Binds a server certificate to the site: a certificate of the local machine's personal
        /// store given by thumbprint, or a certificate given as Base64.
        /// </summary>
        public void InstallCertificate(string webSiteId, string certificate)
        {
            XmlElement site = Site_(webSiteId);
            X509Certificate2 found = FindStoreCertificate_(certificate) ?? new X509Certificate2(Convert.FromBase64String(certificate));
            site.SetAttribute("certificate", Convert.ToBase64String(found.RawData));
            Save_();
        }

        /// <summary>The site certificate's thumbprint.</summary>
        public string GetInstalledCertificateThumbprint(string webSiteId)
        {
            return Certificate_(webSiteId).Thumbprint;
        }

        /// <summary>The site certificate (public part), as Base64.</summary>
        public string GetInstalledCertificatePublicKey(string webSiteId)
        {
            return Convert.ToBase64String(Certificate_(webSiteId).RawData);
        }

        #endregion

        #region Virtual directories

        /// <summary>Creates (or re-points) a virtual directory of the site.</summary>
        public void CreateVirtualDirectory(string webSiteId, string virtualDirName, string path)
        {
            XmlElement vd = FindVD_(webSiteId, virtualDirName);
            if (vd == null)
            {
                vd = document_.CreateElement("vdir");
                vd.SetAttribute("name", virtualDirName);
                Site_(webSiteId).AppendChild(vd);
            }
            Set_(vd, "path", path);
        }

        /// <summary>Deletes a virtual directory of the site, if present.</summary>
        public void DeleteVirtualDirectory(string webSiteId, string virtualDirName)
        {
            XmlElement vd = FindVD_(webSiteId, virtualDirName);
            if (vd == null) return;
            vd.ParentNode.RemoveChild(vd);
            Save_();
        }

        /// <summary>
        /// Sets which authentication schemes the virtual directory accepts, and the anonymous
        /// account, default domain and realm.
        /// </summary>
        public void SetAuthenticationForVD(string webSiteId, string virtualDirName, bool windows, bool basic, bool digest,
            bool passport, bool anonymous, string anonymousUser, string anonymousPassword, string defaultDomain, string realm)
        {
            XmlElement vd = VD_(webSiteId, virtualDirName);
            vd.SetAttribute("windowsAuthentication", windows.ToString());
            vd.SetAttribute("basicAuthentication", basic.ToString());
            vd.SetAttribute("digestAuthentication", digest.ToString());
            vd.SetAttribute("passportAuthentication", passport.ToString());
            vd.SetAttribute("anonymousAuthentication", anonymous.ToString());
            vd.SetAttribute("anonymousUser", anonymousUser ?? string.Empty);
            vd.SetAttribute("defaultDomain", defaultDomain ?? string.Empty);
            vd.SetAttribute("realm", realm ?? string.Empty);
            Save_();
        }

        /// <summary>Sets whether the virtual directory requires SSL (and 128-bit SSL) and client certificates.</summary>
        public void SetSecureCommunicationsForVD(string webSiteId, string virtualDirName, bool requireSsl, bool require128BitSsl,
            ClientCertificatesOptions clientCertificates)
        {
            XmlElement vd = VD_(webSiteId, virtualDirName);
            vd.SetAttribute("requireSsl", requireSsl.ToString());
            vd.SetAttribute("require128BitSsl", require128BitSsl.ToString());
            vd.SetAttribute("clientCertificates", clientCertificates.ToString());
            Save_();
        }

        /// <summary>
        /// Enables or disables BITS uploads on the virtual directory (on the whole site when its
        /// name is null), with the settings of the configuration (none when null); true when set.
        /// </summary>
        public bool SetBITSUploadConfiguration(string webSiteId, string virtualDirName, bool enabled, IConfiguration config)
        {
            XmlElement target = virtualDirName == null ? Site_(webSiteId) : VD_(webSiteId, virtualDirName);
            XmlElement bits = target["bits"];
            if (bits != null) target.RemoveChild(bits);
            bits = (XmlElement)target.AppendChild(document_.CreateElement("bits"));
            bits.SetAttribute("uploadEnabled", enabled.ToString());
            if (config != null)
            {
                foreach (XmlElement item in ConfigurationUtils.ToXml(config).DocumentElement.ChildNodes)
                {
                    bits.AppendChild(document_.ImportNode(item, true));
                }
            }
            Save_();
            return true;
        }

        /// <summary>Allows or denies reading a path inside the virtual directory.</summary>
        public void SetReadAccess(string webSiteId, string virtualDirName, string relativePath, bool readAccess)
        {
            XmlElement vd = VD_(webSiteId, virtualDirName);
            XmlElement access = (XmlElement)vd.SelectSingleNode(string.Format("access[@path='{0}']", relativePath.Replace("'", "")));
            if (access == null)
            {
                access = document_.CreateElement("access");
                access.SetAttribute("path", relativePath);
                vd.AppendChild(access);
            }
            Set_(access, "read", readAccess.ToString());
        }

        #endregion

        #region Application pools

        /// <summary>Creates an application pool.</summary>
        public void AddAppPool(string appPoolName, AppPoolParams parameters)
        {
            XmlElement pool = FindPool_(appPoolName);
            if (pool != null) throw new InvalidOperationException(string.Format("Application pool '{0}' already exists", appPoolName));
            pool = document_.CreateElement("appPool");
            pool.SetAttribute("name", appPoolName);
            document_.DocumentElement.AppendChild(pool);
            SetExistingAppPoolParams(appPoolName, parameters);
        }

        /// <summary>Deletes an application pool, if present.</summary>
        public void DeleteAppPool(string appPoolName)
        {
            XmlElement pool = FindPool_(appPoolName);
            if (pool == null) return;
            pool.ParentNode.RemoveChild(pool);
            Save_();
        }

        /// <summary>Sets properties of an existing application pool.</summary>
        public void SetExistingAppPoolParams(string appPoolName, AppPoolParams parameters)
        {
            XmlElement pool = FindPool_(appPoolName);
            if (pool == null) throw SOperationAbortedException.WithFormat(Errors.E_NOT_FOUND, "Application pool '{0}' does not exist", appPoolName);
            foreach (KeyValuePair<string, object> property in parameters.Properties)
            {
                pool.SetAttribute(property.Key, Convert.ToString(property.Value, CultureInfo.InvariantCulture));
            }
            Save_();
        }

        /// <summary>Runs the virtual directory in the application pool.</summary>
        public void SetAppPoolForVD(string webSiteId, string virtualDirName, string appPoolName)
        {
            Set_(VD_(webSiteId, virtualDirName), "appPool", appPoolName);
        }

        /// <summary>Runs the site in the application pool.</summary>
        public void SetAppPoolForSite(string webSiteId, string appPoolName)
        {
            Set_(Site_(webSiteId), "appPool", appPoolName);
        }

        /// <summary>The application pool of the named web site; null when it has none.</summary>
        public string GetAppPoolName(string webSiteName)
        {
            XmlElement site = Site_(GetWebSiteId(webSiteName));
            return site.HasAttribute("appPool") ? site.GetAttribute("appPool") : null;
        }

        #endregion

        private XmlElement FindSite_(string webSiteId)
        {
            return (XmlElement)document_.DocumentElement.SelectSingleNode(string.Format("site[@id='{0}']", (webSiteId ?? string.Empty).Replace("'", "")));
        }

        private XmlElement Site_(string webSiteId)
        {
            XmlElement site = FindSite_(webSiteId);
            if (site == null) throw SOperationAbortedException.WithFormat(Errors.E_NOT_FOUND, "Web site {0} does not exist", webSiteId);
            return site;
        }

        private XmlElement FindVD_(string webSiteId, string virtualDirName)
        {
            foreach (XmlElement vd in Site_(webSiteId).SelectNodes("vdir"))
            {
                if (string.Equals(vd.GetAttribute("name"), virtualDirName, StringComparison.OrdinalIgnoreCase)) return vd;
            }
            return null;
        }

        private XmlElement VD_(string webSiteId, string virtualDirName)
        {
            XmlElement vd = FindVD_(webSiteId, virtualDirName);
            if (vd == null) throw SOperationAbortedException.WithFormat(Errors.E_NOT_FOUND, "Virtual directory '{0}' does not exist", virtualDirName);
            return vd;
        }

        private XmlElement FindPool_(string appPoolName)
        {
            foreach (XmlElement pool in document_.DocumentElement.SelectNodes("appPool"))
            {
                if (string.Equals(pool.GetAttribute("name"), appPoolName, StringComparison.OrdinalIgnoreCase)) return pool;
            }
            return null;
        }

        private X509Certificate2 Certificate_(string webSiteId)
        {
            XmlElement site = Site_(webSiteId);
            if (!site.HasAttribute("certificate")) throw new InvalidOperationException(string.Format("Web site {0} has no certificate", webSiteId));
            return new X509Certificate2(Convert.FromBase64String(site.GetAttribute("certificate")));
        }

        private static X509Certificate2 FindStoreCertificate_(string thumbprint)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                return found.Count > 0 ? found[0] : null;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return null;
            }
            finally
            {
                store.Close();
            }
        }

        private static int GetInt_(XmlElement element, string attribute)
        {
            string value = element.GetAttribute(attribute);
            return value.Length == 0 ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        private void Set_(XmlElement element, string attribute, string value)
        {
            element.SetAttribute(attribute, value);
            Save_();
        }

        private void Save_()
        {
            document_.Save(fileName_);
        }
    }
}
