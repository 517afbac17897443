using System;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The stamp a data security rule writes into the data it lets through: whether stamping is
    /// on, and the tag written.
    /// </summary>
    [Serializable]
    public class DataStamp : BaseDefItemStorable
    {
        private const string XML_TAG = "dataStamp";
        private const string ATTR_ENABLE = "enable";
        private const string ATTR_TAG = "tag";

        private bool enableDataStamp_;
        private string dataStampTag_;

        /// <summary>Reads the stamp from its item.</summary>
        public DataStamp(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new stamp in a new item of the definition.</summary>
        public DataStamp(PolicyDefinition def, bool enableDataStamp, string dataStampTag)
            : base(def)
        {
            enableDataStamp_ = enableDataStamp;
            dataStampTag_ = dataStampTag;
        }

        /// <summary>Copies a stamp.</summary>
        protected DataStamp(DataStamp copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new DataStamp(this, keepId);
        }

        /// <summary>Whether the data is stamped.</summary>
        public bool EnableDataStamp
        {
            get { return enableDataStamp_; }
            set { enableDataStamp_ = value; ToDefItem(); }
        }

        /// <summary>The tag written into the data.</summary>
        public string DataStampTag
        {
            get { return dataStampTag_; }
            set { dataStampTag_ = value; ToDefItem(); }
        }

        /// <inheritdoc/>
        protected override string XmlTag_
        {
            get { return XML_TAG; }
        }

        /// <inheritdoc/>
        protected override int Version_
        {
            get { return 1; }
        }

        /// <inheritdoc/>
        protected override void InitDefaults_()
        {
            enableDataStamp_ = false;
            dataStampTag_ = string.Empty;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            enableDataStamp_ = bool.Parse(XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_ENABLE, bool.FalseString));
            dataStampTag_ = XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_TAG, string.Empty);
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_ENABLE, enableDataStamp_.ToString(), false);
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_TAG, dataStampTag_ ?? string.Empty, false);
        }
    }
}
