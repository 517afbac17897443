using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Backend.Console.Policy
{
    /// <summary>
    /// Reads a device list file (XML): each element under the root is one entry of the list. The
    /// file is loaded when the reader is made, so a file that can't be read fails at once;
    /// entries are given in file order, repeated entries once when distinct.
    /// </summary>
    public class Reader : IEnumerable
    {
        private readonly XmlDocument document_ = new XmlDocument { XmlResolver = null };
        private readonly bool distinct_;

        /// <summary>Loads the device list file.</summary>
        public Reader(string deviceListFile, bool distinct)
        {
            document_.Load(deviceListFile);
            distinct_ = distinct;
        }

        /// <summary>Enumerates the list's entries (XmlElement).</summary>
        public IEnumerator GetEnumerator()
        {
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (XmlNode node in document_.DocumentElement.ChildNodes)
            {
                if (node is XmlElement && (!distinct_ || seen.Add(node.OuterXml)))
                {
                    yield return node;
                }
            }
        }
    }
}
