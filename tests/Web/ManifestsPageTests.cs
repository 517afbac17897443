using System.IO;
using System.Web;
using System.Xml;
using Xunit;

namespace Caltavex.Tests.Web
{
    /// <summary>
    /// Manifests.aspx (ConsoleUpdaterManifestsGenerator) answers the console updater with the
    /// server's ConsoleUpdater/manifests.xml, its files based at the request's ConsoleUpdater folder.
    /// </summary>
    public class ManifestsPageTests
    {
        [Fact]
        public void AnswersTheManifestWithFilesUnderTheRequestsFolder()
        {
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(
                new HttpRequest("Manifests.aspx", "http://server:8080/CaltavexConsole/Manifests.aspx?lang=en-US", "lang=en-US"),
                new HttpResponse(output));

            new ConsoleUpdaterManifestsGenerator().ProcessRequest(context);

            XmlDocument manifest = new XmlDocument();
            manifest.LoadXml(output.ToString());
            XmlNamespaceManager ns = new XmlNamespaceManager(manifest.NameTable);
            ns.AddNamespace("m", manifest.DocumentElement.NamespaceURI);
            Assert.Equal("http://server:8080/CaltavexConsole/ConsoleUpdater", manifest.SelectSingleNode("/m:manifest/m:files/@base", ns).Value);
            Assert.Equal("console.zip", manifest.SelectSingleNode("/m:manifest/m:files/m:file/@source", ns).Value);
        }
    }
}
