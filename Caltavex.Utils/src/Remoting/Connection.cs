using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Where the console reaches the management server: protocol, host, port and web application
    /// name, plus free custom attributes (culture, user name...). Saved as "name=value" lines.
    /// </summary>
    [Serializable]
    public class Connection
    {
        private const string HOST_ = "host";
        private const string PORT_ = "port";
        private const string PROTOCOL_ = "protocol";
        private const string APP_NAME_ = "appName";

        private readonly Dictionary<string, string> customAttributes_ = new Dictionary<string, string>();

        /// <summary>The server's host name.</summary>
        public string Host { get; set; }

        /// <summary>The server's port.</summary>
        public int Port { get; set; }

        /// <summary>"http" or "https".</summary>
        public string Protocol { get; set; }

        /// <summary>The server's web application name.</summary>
        public string AppName { get; set; }

        /// <summary>
        /// Sets a custom attribute; null removes it.
        /// </summary>
        public void SetCustomAttribute(string name, string value)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (value == null) customAttributes_.Remove(name);
            else customAttributes_[name] = value;
        }

        /// <summary>
        /// Returns a custom attribute, or null when it is not set.
        /// </summary>
        public string GetCustomAttribute(string name)
        {
            string value;
            return customAttributes_.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Takes over the other connection's settings and custom attributes; attributes only this
        /// connection has are kept.
        /// </summary>
        public void CopyFrom(Connection other)
        {
            if (other == null) throw new ArgumentNullException("other");
            Host = other.Host;
            Port = other.Port;
            Protocol = other.Protocol;
            AppName = other.AppName;
            foreach (KeyValuePair<string, string> attribute in other.customAttributes_)
            {
                customAttributes_[attribute.Key] = attribute.Value;
            }
        }

        /// <summary>
        /// Reads the connection from a file written by <see cref="Save"/>.
        /// </summary>
        public void Load(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                int separator = line.IndexOf('=');
                if (separator <= 0) continue;
                string name = line.Substring(0, separator).Trim();
                string value = line.Substring(separator + 1).Trim();
                switch (name)
                {
                    case HOST_: Host = value; break;
                    case PORT_: Port = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case PROTOCOL_: Protocol = value; break;
                    case APP_NAME_: AppName = value; break;
                    default: customAttributes_[name] = value; break;
                }
            }
        }

        /// <summary>
        /// Writes the connection to a file, one "name=value" line per setting.
        /// </summary>
        public void Save(string fileName)
        {
            List<string> lines = new List<string>();
            lines.Add(HOST_ + "=" + Host);
            lines.Add(PORT_ + "=" + Port.ToString(CultureInfo.InvariantCulture));
            lines.Add(PROTOCOL_ + "=" + Protocol);
            lines.Add(APP_NAME_ + "=" + AppName);
            foreach (KeyValuePair<string, string> attribute in customAttributes_)
            {
                lines.Add(attribute.Key + "=" + attribute.Value);
            }
            File.WriteAllLines(fileName, lines.ToArray());
        }
    }
}
