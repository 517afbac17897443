/*
 * Maps a user-agent string to an OSNames value using regular expressions read from an XML
 * document. The constructor turns each element child of the root into a case-insensitive pattern
 * tied to the enum member named by its Name attribute, and ParseUserAgent tests the patterns until
 * one matches.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using Caltavex.Utils;

namespace Caltavex
{
    public class MobileOSNamesTranslator
    {
        public const string NAME_ATTR = "Name";

        private readonly Dictionary<Regex, OSNames> patterns_;

        public MobileOSNamesTranslator(string xmlConfig)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlConfig);
            patterns_ = new Dictionary<Regex, OSNames>();
            string osName;
            foreach (XmlNode child in doc.DocumentElement.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element) continue;
                // An element without a Name attribute makes the lookup return null, so reading
                // Value throws; names that are not OSNames members are skipped without error.
                osName = child.Attributes[NAME_ATTR].Value;
                if (Enum.IsDefined(typeof(OSNames), osName))
                {
                    patterns_.Add(
                        new Regex(child.InnerText, RegexOptions.IgnoreCase),
                        (OSNames)Enum.Parse(typeof(OSNames), osName)
                    );
                }
            }
        }

        public OSNames ParseUserAgent(string userAgent)
        {
            // If several patterns match, the result depends on the dictionary's enumeration order;
            // Undefined means none matched.
            foreach (KeyValuePair<Regex, OSNames> pair in patterns_)
            {
                if (pair.Key.IsMatch(userAgent)) return pair.Value;
            }
            return OSNames.Undefined;
        }
    }
}
