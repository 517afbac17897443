using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

namespace Caltavex.Utils.Plugins.Implementations
{
    /// <summary>
    /// Requests in XML: &lt;execute plugin="..." method="..."&gt;&lt;arg&gt;text&lt;/arg&gt;...&lt;/execute&gt;
    /// (UTF-8); the answer is &lt;result&gt;text&lt;/result&gt; or &lt;error&gt;message&lt;/error&gt;.
    /// </summary>
    public class XMLInFormatter : IInFormatter
    {
        /// <summary>Reads an XML request.</summary>
        public bool TryRead(byte[] request, out string pluginName, out string methodName, out object[] args)
        {
            pluginName = methodName = null;
            args = null;
            if (request == null || request.Length == 0 || Encoding.UTF8.GetString(request).TrimStart('\uFEFF', ' ', '\r', '\n', '\t').StartsWith("<") == false)
            {
                return false;
            }
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(Encoding.UTF8.GetString(request).TrimStart('\uFEFF'));
            if (doc.DocumentElement.Name != "execute") return false;
            pluginName = doc.DocumentElement.GetAttribute("plugin");
            methodName = doc.DocumentElement.GetAttribute("method");
            List<object> values = new List<object>();
            foreach (XmlElement arg in doc.DocumentElement.SelectNodes("arg")) values.Add(arg.InnerText);
            args = values.ToArray();
            return true;
        }

        /// <summary>Writes the result as XML.</summary>
        public byte[] Write(object result, Exception error)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(error == null ? "result" : "error");
            element.InnerText = error == null ? Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture) : error.Message;
            return Encoding.UTF8.GetBytes(element.OuterXml);
        }
    }

    /// <summary>
    /// Requests as a binary-serialized object array { plugin name, method name, object[] args };
    /// the answer is the binary-serialized result or exception.
    /// </summary>
    public class BinaryInFormatter : IInFormatter
    {
        /// <summary>Reads a binary request.</summary>
        public bool TryRead(byte[] request, out string pluginName, out string methodName, out object[] args)
        {
            pluginName = methodName = null;
            args = null;
            object[] call;
            try
            {
                call = new BinaryFormatter().Deserialize(new MemoryStream(request)) as object[];
            }
            catch (Exception)
            {
                return false;
            }
            if (call == null || call.Length != 3) return false;
            pluginName = call[0] as string;
            methodName = call[1] as string;
            args = call[2] as object[];
            return pluginName != null && methodName != null;
        }

        /// <summary>Writes the result or the error, binary-serialized.</summary>
        public byte[] Write(object result, Exception error)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, error ?? result ?? string.Empty);
            return stream.ToArray();
        }
    }
}
