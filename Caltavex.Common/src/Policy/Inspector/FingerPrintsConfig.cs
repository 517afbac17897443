using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The settings of document fingerprinting, from the server's "dataFingerPrintsConfig"
    /// setting &lt;fingerPrints maxScanPaths="" maxParallelScans="" minWeight="" batchSize=""
    /// wordsPerFingerprint="" samplingRate=""/&gt;: how the console scans documents and how
    /// fingerprints are taken of a text (a hash of each run of consecutive words, of which one
    /// in samplingRate is kept).
    /// </summary>
    [Serializable]
    public class FingerPrintsConfig
    {
        /// <summary>Creates the default settings.</summary>
        public FingerPrintsConfig()
        {
            MaximumScanPaths = 10;
            MaximumParallelScans = 2;
            MinWeight = 1;
            BatchSize = 1000;
            WordsPerFingerprint = 8;
            SamplingRate = 4;
        }

        /// <summary>Reads the settings; missing attributes keep their defaults.</summary>
        public FingerPrintsConfig(string xml)
            : this()
        {
            XmlElement root = XmlUtils.LoadXml(xml).DocumentElement;
            MaximumScanPaths = ReadInt_(root, "maxScanPaths", MaximumScanPaths);
            MaximumParallelScans = ReadInt_(root, "maxParallelScans", MaximumParallelScans);
            MinWeight = ReadInt_(root, "minWeight", MinWeight);
            BatchSize = ReadInt_(root, "batchSize", BatchSize);
            WordsPerFingerprint = ReadInt_(root, "wordsPerFingerprint", WordsPerFingerprint);
            SamplingRate = ReadInt_(root, "samplingRate", SamplingRate);
        }

        /// <summary>How many folders a fingerprint rule may scan.</summary>
        public int MaximumScanPaths { get; set; }
        /// <summary>How many folders are scanned at once.</summary>
        public int MaximumParallelScans { get; set; }
        /// <summary>How many fingerprints of a document must be found for a match.</summary>
        public int MinWeight { get; set; }
        /// <summary>How many fingerprints are stored per commit.</summary>
        public int BatchSize { get; set; }
        /// <summary>How many consecutive words one fingerprint covers.</summary>
        public int WordsPerFingerprint { get; set; }
        /// <summary>One in how many fingerprints is kept.</summary>
        public int SamplingRate { get; set; }

        private static int ReadInt_(XmlElement root, string name, int defaultValue)
        {
            string value = XmlUtils.GetAttributeValue(root, name);
            return string.IsNullOrEmpty(value) ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
