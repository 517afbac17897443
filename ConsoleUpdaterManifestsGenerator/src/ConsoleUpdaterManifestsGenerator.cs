/*
 * Serves the console updater manifest as the body of an ASP.NET page. On each render it reloads
 * the manifest XML from a fixed path on disk. It points the manifest's files element at a download
 * location built from the request URL, then writes the whole document out as text. Load or edit
 * failures are traced and rethrown, so the request fails rather than returning a partial manifest.
 */
using System;
using System.Linq;
using System.Web.UI;
using Caltavex.Utils.Trace;
using System.Xml;
using Caltavex.Utils.Xml;
using System.IO;


using Caltavex.Utils;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    public class ConsoleUpdaterManifestsGenerator: Page
    {
        /// <summary>
        /// Combined once when the type is initialized. The file itself is read again on every
        /// request.
        /// </summary>
        private static readonly string MANIFESTS_PATH =
            Path.Combine(ManagementServerConstants.ConsoleUpdaterDirectory, ManagementServerConstants.ConsoleUpdaterManifestsFileName);

        private readonly Tracer tracer_;

        
        public ConsoleUpdaterManifestsGenerator() : base()
        {
            tracer_ = TracerFactory.GetTracer(typeof(ConsoleUpdaterManifestsGenerator));
        }
        
        protected override void Render(HtmlTextWriter writer)
        {
            // The manifest text replaces the page's normal rendered output.
            writer.Write(GetManifestsContents_());
        }

        /// <summary>
        /// Creates, from the manifests file, the contents required by the console updater.
        /// May throw Exception in case of failure
        /// </summary>
        /// <returns>The contents of the manifests to return to the agent</returns>
        private string GetManifestsContents_()
        {
            Uri requestUri = new Uri(Request.Url.ToString());
            string dest = requestUri.ToString();

            tracer_.Info("Recieved manifests request from '{0}' with URL '{1}'", Request.UserHostAddress, dest);
            int lastSlashIndex = dest.LastIndexOf("/");

            if (-1 != lastSlashIndex)
            {
                dest = dest.Substring(0, lastSlashIndex);
            }

            dest = dest + "/" + ManagementServerConstants.ConsoleUpdaterDirectoryName;

            XmlDocument manifestXml = new XmlDocument();
            try
            {
                manifestXml.Load(MANIFESTS_PATH);
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "Failed to load console updater manifest file '{0}'", MANIFESTS_PATH);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }

            tracer_.Info("After manifestXml.Load");


            string manifestsCotents;
            try
            {
                // The root's default namespace is bound to the mns prefix. Without a prefix, the
                // XPath lookup of files would not match elements in that namespace.
                string manifestNamespace = XmlUtils.GetAttributeValue(manifestXml.DocumentElement, "xmlns", true);
                tracer_.Info("manifestNamespace '{0}'", manifestNamespace);
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(manifestXml.NameTable);
                namespaceManager.AddNamespace("mns", manifestNamespace);
                XmlElement element = (XmlElement)XmlUtils.GetNode(manifestXml.DocumentElement, "mns:files", namespaceManager, true);
                XmlUtils.SetAttributeValue(element, "base", dest, true);
                string s = XmlUtils.ToString(manifestXml.DocumentElement, true);
                tracer_.Info("manifest -> '{0}'", s);
                manifestsCotents = s;
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "Failed to obtain manifest contents");
                throw;
            }
            
            return manifestsCotents;
        }

        
    }
}
