/*
 * Keeps a cache of long weights keyed by a pair of revisions (start, end), stored as a dictionary
 * of start revisions whose values map end revisions to weights. SetDeltaWeight and
 * DeleteDeltaWeight accept only pairs whose start is smaller than their end, and both lookups
 * return -1 when nothing is stored. ToXml and FromXml move the whole cache to and from a
 * DeltaWeights element holding one DeltaWeight child per pair, and ToString prints that XML. Both
 * directions use the tag and attribute names in the nested Xml class, so a cache written by ToXml
 * can be read back by FromXml.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy
{
    public class DefinitionDeltaWeightCache
    {
        /// <summary>
        /// Outer key is the start revision and inner key the end revision. An inner dictionary can
        /// be left empty after its last pair is deleted.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, long>> deltaWeights_ = new Dictionary<uint, Dictionary<uint, long>>();
        /// <summary>
        /// Element and attribute names shared by ToXml, CreateDeltaWeightElement_ and FromXml;
        /// renaming one changes both the writer and the reader.
        /// </summary>
        private static class Xml
        {
            public const string TagDeltaWeights = "DeltaWeights";
            public const string TagDeltaWeight = "DeltaWeight";
            public const string AttrStartRevision = "startRevision";
            public const string AttrEndRevision = "endRevision";
            public const string AttrWeight = "weight";
        }

        /// <summary>
        /// Returns -1 when the start revision or its end revision is unknown. For example, with
        /// only (5,7) stored, GetDeltaWeight(5,9) returns -1.
        /// </summary>
        public long GetDeltaWeight(uint startRev, uint endRev)
        {
            if (!deltaWeights_.ContainsKey(startRev) || !deltaWeights_[startRev].ContainsKey(endRev))
            {
                return -1;
            }

            return deltaWeights_[startRev][endRev];
        }

        /// <summary>
        /// Picks the largest end revision stored for startRev. For example, with {5: {7: 10, 9:
        /// 30}} it returns 30 with endRev = 9. It returns -1 with endRev = 0 when startRev is
        /// unknown.
        /// </summary>
        public long GetWidestDeltaWeight(uint startRev, out uint endRev)
        {
            endRev = 0;
            // The Count check covers a start revision whose inner dictionary was emptied by
            // DeleteDeltaWeight.
            if (!deltaWeights_.ContainsKey(startRev) || deltaWeights_[startRev].Count == 0)
            {
                return -1;
            }

            // startRev has at least one end revision here, so the lookup after this loop finds
            // the chosen endRev.
            foreach (uint otherEndRev in deltaWeights_[startRev].Keys)
            {
                // The pair rule in SetDeltaWeight keeps every stored end revision above 0, so the
                // first key always replaces the starting value of 0.
                if (otherEndRev > endRev)
                {
                    endRev = otherEndRev;
                }
            }

            return deltaWeights_[startRev][endRev];
        }

        /// <summary>
        /// Returns false when the pair is not stored. The inner dictionary stays in place even when
        /// it becomes empty.
        /// </summary>
        public bool DeleteDeltaWeight(uint startRev, uint endRev)
        {
            if (startRev >= endRev)
            {
                throw new ArgumentException("Start revision should be smaller than the end revision", "startRev");
            }

            return deltaWeights_.ContainsKey(startRev) ? deltaWeights_[startRev].Remove(endRev) : false;
        }

        /// <summary>
        /// Overwrites the weight when the pair already exists. For example, SetDeltaWeight(3, 2, x)
        /// throws, because the start revision must be smaller than the end revision.
        /// </summary>
        public void SetDeltaWeight(uint startRev, uint endRev, long weight)
        {
            if (startRev >= endRev)
            {
                throw new ArgumentException("Start revision should be smaller than the end revision", "startRev");
            }

            if (!deltaWeights_.ContainsKey(startRev))
            {
                // Creates the inner dictionary on first use of a start revision.
                deltaWeights_.Add(startRev, new Dictionary<uint, long>());
            }

            deltaWeights_[startRev][endRev] = weight;
        }
        /// <summary>
        /// Builds a new XmlDocument whose root is the returned element. Pairs are written in the
        /// dictionaries' enumeration order.
        /// </summary>
        public static XmlElement ToXml(DefinitionDeltaWeightCache definitionDeltaWeightCache)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement deltaWeightCacheElement = xmlDoc.CreateElement(Xml.TagDeltaWeights);
            xmlDoc.AppendChild(deltaWeightCacheElement);

            foreach (uint startRevision in definitionDeltaWeightCache.deltaWeights_.Keys)
            {
                foreach (uint endRevision in definitionDeltaWeightCache.deltaWeights_[startRevision].Keys)
                {
                    deltaWeightCacheElement.AppendChild(CreateDeltaWeightElement_(xmlDoc, startRevision, endRevision, definitionDeltaWeightCache.deltaWeights_[startRevision][endRevision]));
                }
            }

            return deltaWeightCacheElement;
        }

        public override string ToString()
        {
            return Caltavex.Utils.Xml.XmlUtils.ToString(ToXml(this), true);
        }

        /// <summary>
        /// Checks the root name first and then reads every DeltaWeight element at any depth below
        /// it. Each pair goes through SetDeltaWeight, so a later duplicate overwrites an earlier
        /// one, and a pair whose start is not smaller than its end throws ArgumentException.
        /// </summary>
        public static DefinitionDeltaWeightCache FromXml(XmlElement deltaWeightCacheElement)
        {
            DefinitionDeltaWeightCache definitionDeltaWeightCache = new DefinitionDeltaWeightCache();
            if (deltaWeightCacheElement.LocalName != Xml.TagDeltaWeights)
            {
                throw new FormatException(string.Format("Unexpected tag name {0}", deltaWeightCacheElement.LocalName));
            }

            XmlNodeList deltaWeightElements = deltaWeightCacheElement.SelectNodes("descendant::" + Xml.TagDeltaWeight);
            foreach (XmlElement deltaWeightElement in deltaWeightElements)
            {
                // Numbers are parsed with the invariant culture to match
                // CreateDeltaWeightElement_, which writes them the same way. Text that is not a
                // number in range throws.
                uint startRev = uint.Parse(XmlUtils.GetAttributeValue(deltaWeightElement, Xml.AttrStartRevision, true), System.Globalization.CultureInfo.InvariantCulture);
                uint endRev = uint.Parse(XmlUtils.GetAttributeValue(deltaWeightElement, Xml.AttrEndRevision, true), System.Globalization.CultureInfo.InvariantCulture);
                long weight = long.Parse(XmlUtils.GetAttributeValue(deltaWeightElement, Xml.AttrWeight, true), System.Globalization.CultureInfo.InvariantCulture);
                definitionDeltaWeightCache.SetDeltaWeight(startRev, endRev, weight);
            }

            return definitionDeltaWeightCache;
        }

        /// <summary>
        /// Creates the element in xmlDoc but does not append it; ToXml does that.
        /// </summary>
        private static XmlElement CreateDeltaWeightElement_(XmlDocument xmlDoc, uint startRevision, uint endRevision, long weight)
        {
            XmlElement element = xmlDoc.CreateElement(Xml.TagDeltaWeight);
            XmlUtils.SetAttributeValue(element, Xml.AttrStartRevision, startRevision.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
            XmlUtils.SetAttributeValue(element, Xml.AttrEndRevision, endRevision.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
            XmlUtils.SetAttributeValue(element, Xml.AttrWeight, weight.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
            return element;
        }

    }
}
