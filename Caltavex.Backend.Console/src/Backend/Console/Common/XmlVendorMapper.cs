/*
 * Maps vendor ids to vendor names from an XML file loaded once, at construction. GetAllVendors
 * builds a dictionary cache keyed by lowercased vid from every Vendor element at any depth. Until
 * that has run, GetVendorName searches the XML document; afterwards it answers from the cache.
 */
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Services;

namespace Caltavex.Backend.Console.Common
{
    [Service("VendorMapper")]
    public class XmlVendorMapper : IVendorMapper
    {
        private XmlDocument _mappingsDoc;
        IDictionary<string, string> _mappings;
        public static class Xml
        {
            public const string TagVendors = "Vendors";
            public const string TagVendor = "Vendor";
            public const string AttrVid = "vid";
            public const string AttrName = "name";
            public const string AllVendorsXPath = "descendant::Vendor";
        }

        public XmlVendorMapper(string xmlFileName)
        {
            _mappingsDoc = XmlUtils.Load(xmlFileName, true);
        }

        public string GetVendorName(string vid)
        {
            // Once the cache exists, the lookup lowercases vid, so "ABC" finds the entry stored as
            // "abc". A null vid throws here.
            if (_mappings != null)
            {
                if (_mappings.ContainsKey(vid.ToLower()))
                    return _mappings[vid.ToLower()];
                else return null;
            }

            XmlElement vendorElem = XmlUtils.GetFirstMatchingChildXmlElement(
                _mappingsDoc.DocumentElement, Xml.TagVendor, Xml.AttrVid, vid, false, false);
            if (vendorElem == null)
                return null;

            return XmlUtils.GetAttributeValue(vendorElem, Xml.AttrName, true);
        }

        public IDictionary<string, string> GetAllVendors()
        {
            // Every call returns the same dictionary instance, so a change a caller makes to it
            // also changes what GetVendorName returns.
            if (_mappings != null)
                return _mappings;

            XmlNodeList vendorNodes = _mappingsDoc.DocumentElement.SelectNodes(Xml.AllVendorsXPath);

            _mappings = new Dictionary<string, string>();
            // If two elements share a lowercased vid, the later one overwrites the earlier one in
            // the dictionary.
            foreach (XmlElement node in vendorNodes)
            {
                string vid = XmlUtils.GetAttributeValue(node, Xml.AttrVid, true).ToLower();
                string vendorName = XmlUtils.GetAttributeValue(node, Xml.AttrName, true);

                _mappings[vid] = vendorName;
            }
            return _mappings;
        }
    }
}
