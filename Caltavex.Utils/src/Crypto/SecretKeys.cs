using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// Named secrets (keys, connection data) kept together, turned into bytes to be encrypted as
    /// one block and read back from such bytes.
    /// </summary>
    public class SecretKeys
    {
        private readonly Dictionary<string, string> secrets_ = new Dictionary<string, string>();

        /// <summary>
        /// An empty set.
        /// </summary>
        public SecretKeys()
        {
        }

        /// <summary>
        /// Reads a set written by <see cref="GetBytes"/>.
        /// </summary>
        public SecretKeys(byte[] data)
        {
            XmlDocument document = new XmlDocument();
            using (MemoryStream stream = new MemoryStream(data))
            {
                document.Load(stream);
            }
            foreach (XmlElement secret in document.DocumentElement.SelectNodes("secret"))
            {
                secrets_[secret.GetAttribute("name")] = secret.InnerText;
            }
        }

        /// <summary>
        /// A secret by name; null when missing. Setting null removes it.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string value;
                return secrets_.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                if (value == null) secrets_.Remove(name);
                else secrets_[name] = value;
            }
        }

        /// <summary>
        /// How many secrets the set holds.
        /// </summary>
        public int Count
        {
            get { return secrets_.Count; }
        }

        /// <summary>
        /// The set as UTF-8 XML bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("secrets");
            document.AppendChild(root);
            foreach (KeyValuePair<string, string> secret in secrets_)
            {
                XmlElement element = document.CreateElement("secret");
                element.SetAttribute("name", secret.Key);
                element.InnerText = secret.Value;
                root.AppendChild(element);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    document.Save(writer);
                }
                return stream.ToArray();
            }
        }
    }
}
