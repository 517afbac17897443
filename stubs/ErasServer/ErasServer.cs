// Stand-in for the ERAS server (a host these machines lack): the
// web services the ERAS integration calls, over plain HTTP. The SOAP service
// /ERAS/Service.asmx answers IsERAS and GetPlatform; the WCF services /ERASWCFService/*.svc answer
// GetProfile, GetBios and GetDrives (SOAP 1.2 with WS-Addressing, as the integration's proxies
// send them under Mono). Each answer is made from the host name the request names, looked up in
// the server's inventory: the hosts an ERAS server has enrolled, with their TPM, BIOS, BitLocker
// and trusted drive state, read from an XML file (see README). A host not enrolled gets no
// platform (SOAP) or a fault (WCF); a call of any other operation gets a fault.
// The integration calls port 80 of the ERAS address; the stand-in serves as the HTTP proxy of
// the calling process instead (http_proxy, or WebRequest.DefaultWebProxy), so the address is a
// name of this machine that is not a loopback address (those bypass the proxy), e.g. its host name.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace ErasServer
{
    /// <summary>
    /// Serves the ERAS calls on an HTTP port, for any host name the request line or the proxy
    /// request names.
    /// </summary>
    public class ErasServer : IDisposable
    {
        private const string ERAS_NS_ = "http://www.galnotix.com/2006/XMLSchema/ErasService";
        private const string HOST_NS_ = "http://www.vendor.example/2006/XMLSchema/ErasService";
        private const string DATA_NS_ = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data";
        private const string SOAP11_ = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string SOAP12_ = "http://www.w3.org/2003/05/soap-envelope";
        private const string ADDRESSING_ = "http://www.w3.org/2005/08/addressing";
        private const string XSI_ = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly HttpListener listener_ = new HttpListener();
        private readonly string inventoryFile_;

        /// <summary>A server on the port, with the inventory of the XML file.</summary>
        public ErasServer(int port, string inventoryFile)
        {
            inventoryFile_ = inventoryFile;
            listener_.Prefixes.Add(string.Format("http://*:{0}/", port));
        }

        /// <summary>Starts serving.</summary>
        public void Start()
        {
            listener_.Start();
            listener_.BeginGetContext(OnRequest_, null);
        }

        /// <summary>Stops serving.</summary>
        public void Dispose()
        {
            listener_.Close();
        }

        /// <summary>ErasServer.exe port inventory.xml: serves until Enter (or for ever without a console).</summary>
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ErasServer.exe <port> <inventory.xml>");
                Environment.Exit(2);
            }
            using (ErasServer server = new ErasServer(int.Parse(args[0]), args[1]))
            {
                server.Start();
                Console.WriteLine("ERAS stand-in serving on port {0}", args[0]);
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }

        private void OnRequest_(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener_.EndGetContext(result);
                listener_.BeginGetContext(OnRequest_, null);
            }
            catch (Exception)
            {
                return; // closed
            }
            XmlDocument request = new XmlDocument();
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("s", SOAP11_);
            ns.AddNamespace("s12", SOAP12_);
            ns.AddNamespace("a", ADDRESSING_);
            string reply;
            bool fault = false;
            try
            {
                request.Load(context.Request.InputStream);
                bool soap12 = request.DocumentElement.NamespaceURI == SOAP12_;
                XmlNode body = request.SelectSingleNode(soap12 ? "/s12:Envelope/s12:Body/*" : "/s:Envelope/s:Body/*", ns);
                string action = soap12 ? Text_(request.SelectSingleNode("//a:Action", ns))
                    : (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                string operation = action.Substring(action.LastIndexOf('/') + 1);
                Console.WriteLine("{0} {1}({2})", context.Request.Url.AbsolutePath, operation, body == null ? "" : Text_(body.FirstChild));
                try
                {
                    reply = soap12 ? Soap12_(action, Text_(request.SelectSingleNode("//a:MessageID", ns)), Wcf_(operation, body))
                        : Soap11_(Asmx_(operation, body));
                }
                catch (ArgumentException e)
                {
                    fault = true;
                    reply = soap12 ? Soap12Fault_(e.Message) : Soap11Fault_(e.Message);
                }
            }
            catch (Exception e)
            {
                fault = true;
                reply = Soap11Fault_(e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = fault ? 500 : 200;
            context.Response.ContentType = request.DocumentElement != null && request.DocumentElement.NamespaceURI == SOAP12_
                ? "application/soap+xml; charset=utf-8" : "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        #region SOAP service (/ERAS/Service.asmx)

        private string Asmx_(string operation, XmlNode body)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter w = Writer_(xml))
            {
                switch (operation)
                {
                    case "IsERAS":
                        // Unwrapped, as the proxy's message contract has it; Mono reads the body
                        // member in no namespace.
                        w.WriteElementString("IsERASResult", "", "true");
                        break;
                    case "GetPlatform":
                        w.WriteStartElement("GetPlatformResponse", ERAS_NS_);
                        XmlElement host = FindHost_(Text_(body.FirstChild));
                        if (host != null)
                        {
                            WritePlatform_(w, host);
                        }
                        w.WriteEndElement();
                        break;
                    default:
                        throw new ArgumentException("The ERAS stand-in does not serve " + operation);
                }
            }
            return xml.ToString();
        }

        /// <summary>The host's platform: its TPM state and profile, and its trusted (FDE) drives.</summary>
        private static void WritePlatform_(XmlWriter w, XmlElement host)
        {
            XmlElement tpm = (XmlElement)host.SelectSingleNode("tpm");
            w.WriteStartElement("Host", ERAS_NS_);
            w.WriteElementString("TpmNotDetected", HOST_NS_, tpm == null ? "true" : "false");
            w.WriteElementString("FullName", HOST_NS_, host.GetAttribute("name"));
            if (host.HasAttribute("lastConnect"))
            {
                w.WriteElementString("LastConnectTime", HOST_NS_, host.GetAttribute("lastConnect"));
            }
            w.WriteElementString("IsUnknown", HOST_NS_, "false");
            foreach (string state in new[] { "enabled", "activated", "owned" })
            {
                w.WriteElementString("Is" + char.ToUpper(state[0]) + state.Substring(1), HOST_NS_,
                    tpm != null && tpm.GetAttribute(state) == "true" ? "true" : "false");
            }
            w.WriteStartElement("ErasProfile", HOST_NS_);
            if (tpm != null)
            {
                WriteBaseProfile_(w, "TpmProfile", tpm.GetAttribute("version"), tpm.GetAttribute("vendor"));
                WriteBaseProfile_(w, "TssProfile", tpm.GetAttribute("tssVersion"), tpm.GetAttribute("tssVendor"));
                if (tpm.HasAttribute("owner"))
                {
                    w.WriteStartElement("Owner", HOST_NS_);
                    w.WriteAttributeString("LogonName", tpm.GetAttribute("owner"));
                    w.WriteEndElement();
                }
                w.WriteStartElement("Users", HOST_NS_);
                foreach (string user in tpm.GetAttribute("users").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    w.WriteStartElement("User", HOST_NS_);
                    w.WriteAttributeString("LogonName", user);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteStartElement("FdeDrives", HOST_NS_);
            foreach (XmlElement drive in host.SelectNodes("fdeDrive"))
            {
                w.WriteStartElement("FdeDrive", HOST_NS_);
                w.WriteElementString("DeviceId", HOST_NS_, drive.GetAttribute("id"));
                w.WriteElementString("SerialNumber", HOST_NS_, drive.GetAttribute("serial"));
                w.WriteElementString("Model", HOST_NS_, drive.GetAttribute("model"));
                w.WriteElementString("FirmwareRevision", HOST_NS_, drive.GetAttribute("firmware"));
                w.WriteElementString("Initialized", HOST_NS_, drive.GetAttribute("initialized") == "true" ? "true" : "false");
                w.WriteElementString("SecurityEnabled", HOST_NS_, drive.GetAttribute("locking") == "true" ? "true" : "false");
                w.WriteElementString("AuthenticationFactors", HOST_NS_, drive.GetAttribute("auth"));
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndElement();
        }

        private static void WriteBaseProfile_(XmlWriter w, string name, string version, string vendor)
        {
            w.WriteStartElement(name, HOST_NS_);
            w.WriteElementString("ManufacturerVersion", HOST_NS_, version);
            w.WriteElementString("ManufacturerVersionInfo", HOST_NS_, vendor);
            w.WriteEndElement();
        }

        #endregion

        #region WCF services (/ERASWCFService/*.svc)

        private string Wcf_(string operation, XmlNode body)
        {
            string hostName = Text_(body.FirstChild);
            XmlElement host = FindHost_(hostName);
            if (host == null)
            {
                throw new ArgumentException(string.Format("The host '{0}' is not enrolled in ERAS", hostName));
            }
            StringBuilder xml = new StringBuilder();
            using (XmlWriter w = Writer_(xml))
            {
                w.WriteStartElement(operation + "Response", body.NamespaceURI);
                w.WriteStartElement(operation + "Result", body.NamespaceURI);
                w.WriteAttributeString("xmlns", "d", null, DATA_NS_);
                w.WriteAttributeString("xmlns", "i", null, XSI_);
                switch (operation)
                {
                    case "GetProfile":
                        if (host.HasAttribute("netBootGuid"))
                        {
                            w.WriteElementString("NetBootGuid", DATA_NS_, host.GetAttribute("netBootGuid"));
                        }
                        break;
                    case "GetBios":
                        XmlElement bios = (XmlElement)host.SelectSingleNode("bios");
                        if (bios == null)
                        {
                            w.WriteAttributeString("nil", XSI_, "true");
                            break;
                        }
                        w.WriteStartElement("Data", DATA_NS_);
                        w.WriteStartElement("eras", "Bios", ERAS_NS_);
                        w.WriteElementString("Manufacturer", ERAS_NS_, bios.GetAttribute("manufacturer"));
                        w.WriteElementString("Name", ERAS_NS_, bios.GetAttribute("name"));
                        w.WriteElementString("Version", ERAS_NS_, bios.GetAttribute("version"));
                        w.WriteElementString("SMVersion", ERAS_NS_, bios.GetAttribute("smVersion"));
                        w.WriteEndElement();
                        w.WriteEndElement();
                        break;
                    case "GetDrives":
                        foreach (XmlElement disk in host.SelectNodes("disk"))
                        {
                            WriteDisk_(w, disk);
                        }
                        break;
                    default:
                        throw new ArgumentException("The ERAS stand-in does not serve " + operation);
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return xml.ToString();
        }

        /// <summary>A disk drive with its BitLocker volumes.</summary>
        private static void WriteDisk_(XmlWriter w, XmlElement disk)
        {
            w.WriteStartElement("DiskDrive", DATA_NS_);
            w.WriteElementString("WinDeviceId", DATA_NS_, disk.GetAttribute("id"));
            w.WriteStartElement("Data", DATA_NS_);
            w.WriteStartElement("eras", "DiskDrive", ERAS_NS_);
            w.WriteElementString("Model", ERAS_NS_, disk.GetAttribute("model"));
            w.WriteElementString("SerialNumber", ERAS_NS_, disk.GetAttribute("serial"));
            w.WriteStartElement("Volumes", ERAS_NS_);
            foreach (XmlElement volume in disk.SelectNodes("volume"))
            {
                w.WriteStartElement("BitLockerVolume", ERAS_NS_);
                w.WriteAttributeString("VolumeLetter", volume.GetAttribute("letter"));
                w.WriteAttributeString("IsOSVolume", volume.GetAttribute("os"));
                w.WriteAttributeString("ConversionStatus", volume.GetAttribute("status"));
                w.WriteAttributeString("EncryptionMethod", volume.GetAttribute("method"));
                w.WriteAttributeString("AutoUnlock", volume.GetAttribute("autoUnlock"));
                w.WriteAttributeString("Capacity", volume.GetAttribute("capacity"));
                w.WriteAttributeString("FreeSpace", volume.GetAttribute("free"));
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
        }

        #endregion

        #region Envelopes

        private static string Soap11_(string body)
        {
            return "<s:Envelope xmlns:s=\"" + SOAP11_ + "\"><s:Body>" + body + "</s:Body></s:Envelope>";
        }

        private static string Soap11Fault_(string reason)
        {
            return Soap11_("<s:Fault><faultcode>s:Client</faultcode><faultstring>" + Escape_(reason) + "</faultstring></s:Fault>");
        }

        private static string Soap12_(string action, string relatesTo, string body)
        {
            return "<s:Envelope xmlns:s=\"" + SOAP12_ + "\" xmlns:a=\"" + ADDRESSING_ + "\"><s:Header><a:Action s:mustUnderstand=\"1\">" +
                action + "</a:Action><a:RelatesTo>" + relatesTo + "</a:RelatesTo></s:Header><s:Body>" + body + "</s:Body></s:Envelope>";
        }

        private static string Soap12Fault_(string reason)
        {
            return "<s:Envelope xmlns:s=\"" + SOAP12_ + "\" xmlns:a=\"" + ADDRESSING_ + "\"><s:Header><a:Action s:mustUnderstand=\"1\">" +
                ADDRESSING_ + "/soap/fault</a:Action></s:Header><s:Body><s:Fault><s:Code><s:Value>s:Sender</s:Value></s:Code>" +
                "<s:Reason><s:Text xml:lang=\"en\">" + Escape_(reason) + "</s:Text></s:Reason></s:Fault></s:Body></s:Envelope>";
        }

        #endregion

        /// <summary>The enrolled host of that name, from the inventory as it is now.</summary>
        private XmlElement FindHost_(string name)
        {
            XmlDocument inventory = new XmlDocument();
            inventory.Load(inventoryFile_);
            foreach (XmlElement host in inventory.DocumentElement.SelectNodes("host"))
            {
                if (string.Equals(host.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                {
                    return host;
                }
            }
            return null;
        }

        private static XmlWriter Writer_(StringBuilder xml)
        {
            return XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment });
        }

        private static string Text_(XmlNode node)
        {
            return node == null ? "" : node.InnerText;
        }

        private static string Escape_(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
