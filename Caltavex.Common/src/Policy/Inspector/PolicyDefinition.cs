using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// A policy definition: a named, revisioned list of items (keywords, rules, messages...)
    /// shared by policies. Its items live in the definition items table; the changes made to
    /// them are collected in <see cref="ModificationsDescriptor"/> until committed. Its text form
    /// is the XML element <c>&lt;definition id name revision ...&gt;</c>, holding the
    /// modifications (with the items) unless only the metadata is asked for.
    /// </summary>
    [Serializable]
    public class PolicyDefinition : IDefItemNode
    {
        internal const string ElementName = "definition";

        private object id_;
        private string name_ = string.Empty;
        private string description_ = string.Empty;
        private uint revision_;
        private bool builtIn_;
        private bool readOnly_;
        private bool allowOnlyDirectDeletion_;
        private bool fullDownloadHint_;
        private object templateId_;
        private DateTime lastSaved_;
        private string lastSavedBy_ = string.Empty;
        private DefModifications modifications_;

        private PolicyDefinition(object id, uint revision, bool builtIn)
        {
            id_ = id;
            revision_ = revision;
            builtIn_ = builtIn;
            modifications_ = new DefModifications(revision);
        }

        #region Factories

        /// <summary>A new definition that is not stored yet (no id).</summary>
        public static PolicyDefinition CreateOfflineDefinition(bool builtIn)
        {
            return new PolicyDefinition(null, 0, builtIn);
        }

        /// <summary>
        /// A definition that is not stored yet (no id), read from an exported document (its
        /// items as modifications), such as a built-in definition file.
        /// </summary>
        public static PolicyDefinition CreateOfflineDefinition(XmlDocument definitionXml, bool builtIn)
        {
            PolicyDefinition result = ImportDefinition(definitionXml);
            result.id_ = null;
            result.builtIn_ = builtIn;
            return result;
        }

        /// <summary>Creates a definition from its stored metadata.</summary>
        public static PolicyDefinition CreateDefinition(string metadata, object id, bool builtIn)
        {
            PolicyDefinition result = ImportDefinition(metadata);
            result.id_ = id;
            result.builtIn_ = builtIn;
            return result;
        }

        /// <summary>
        /// A copy of <paramref name="template"/> (with a copy of its pending changes) under the
        /// given id and revision.
        /// </summary>
        public static PolicyDefinition CreateDefinition(PolicyDefinition template, object id, uint revision)
        {
            if (template == null) throw new ArgumentNullException("template");
            PolicyDefinition result = ImportDefinition(template.ExportDefinition());
            result.id_ = id;
            result.revision_ = revision;
            if (template.ModificationsDescriptor == null)
            {
                result.modifications_ = null;
            }
            return result;
        }

        /// <summary>Reads a definition (and its modifications) from its XML text.</summary>
        public static PolicyDefinition ImportDefinition(string definitionXml)
        {
            if (definitionXml == null) throw new ArgumentNullException("definitionXml");
            return ImportDefinition(XmlUtils.LoadXml(definitionXml));
        }

        /// <summary>Reads a definition (and its modifications) from an exported document.</summary>
        public static PolicyDefinition ImportDefinition(XmlDocument definitionXml)
        {
            if (definitionXml == null) throw new ArgumentNullException("definitionXml");
            return FromXml_(definitionXml.DocumentElement);
        }

        #endregion

        #region Properties

        /// <summary>The definition id; null until stored.</summary>
        public object Id
        {
            get { return id_; }
            set { id_ = value; }
        }

        /// <summary>The definition name.</summary>
        public string Name
        {
            get { return name_; }
            set { name_ = value ?? string.Empty; }
        }

        /// <summary>The definition description.</summary>
        public string Description
        {
            get { return description_; }
            set { description_ = value ?? string.Empty; }
        }

        /// <summary>The committed revision.</summary>
        public uint Revision
        {
            get { return revision_; }
            set { revision_ = value; }
        }

        /// <summary>Whether the definition is built in.</summary>
        public bool BuiltIn
        {
            get { return builtIn_; }
            set { builtIn_ = value; }
        }

        /// <summary>Whether the definition may not be edited.</summary>
        public bool ReadOnly
        {
            get { return readOnly_; }
            set { readOnly_ = value; }
        }

        /// <summary>Whether the definition may be deleted only directly.</summary>
        public bool AllowOnlyDirectDeletion
        {
            get { return allowOnlyDirectDeletion_; }
            set { allowOnlyDirectDeletion_ = value; }
        }

        /// <summary>Whether agents should download the whole definition rather than its changes.</summary>
        public bool FullDownloadHint
        {
            get { return fullDownloadHint_; }
            set { fullDownloadHint_ = value; }
        }

        /// <summary>The id of the definition whose items a new definition copies; null for none.</summary>
        public object TemplateId
        {
            get { return templateId_; }
            set { templateId_ = value; }
        }

        /// <summary>When the definition was last saved.</summary>
        public DateTime LastSaved
        {
            get { return lastSaved_; }
            set { lastSaved_ = value; }
        }

        /// <summary>Who last saved the definition.</summary>
        public string LastSavedBy
        {
            get { return lastSavedBy_; }
            set { lastSavedBy_ = value ?? string.Empty; }
        }

        /// <summary>The pending changes of the items; null when detached.</summary>
        public DefModifications ModificationsDescriptor
        {
            get { return modifications_; }
            set { modifications_ = value; }
        }

        /// <summary>Always <see cref="DefObjType.Definition"/>.</summary>
        public DefObjType ObjType
        {
            get { return DefObjType.Definition; }
        }

        /// <summary>The entry of the definition (no item id).</summary>
        public DefinitionEntry Entry
        {
            get { return new DefinitionEntry(id_, null, revision_); }
        }

        #endregion

        #region Methods

        /// <summary>Creates a new item of the definition and records it as added.</summary>
        public DefItem GenerateDefItem(string value, string publicInfo, string privateInfo)
        {
            DefItem item = DefItem.CreateNew_(this, value, publicInfo, privateInfo);
            if (modifications_ == null)
            {
                modifications_ = new DefModifications(revision_);
            }
            modifications_.AddItem(item);
            return item;
        }

        /// <summary>The definition with its modifications (and their items) as an XML document.</summary>
        public XmlDocument ExportDefinition()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(ToXml_(doc, false));
            return doc;
        }

        /// <summary>The XML text of the definition and its modifications.</summary>
        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>The XML text of the definition; without the modifications when <paramref name="metadataOnly"/>.</summary>
        public string ToString(bool metadataOnly)
        {
            return ToXml_(new XmlDocument(), metadataOnly).OuterXml;
        }

        internal XmlElement ToXml_(XmlDocument doc, bool metadataOnly)
        {
            XmlElement element = doc.CreateElement(ElementName);
            if (id_ != null)
            {
                element.SetAttribute("id", Convert.ToString(id_, CultureInfo.InvariantCulture));
            }
            element.SetAttribute("name", name_);
            element.SetAttribute("description", description_);
            element.SetAttribute("revision", revision_.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("builtIn", builtIn_.ToString());
            element.SetAttribute("readOnly", readOnly_.ToString());
            element.SetAttribute("allowOnlyDirectDeletion", allowOnlyDirectDeletion_.ToString());
            element.SetAttribute("fullDownloadHint", fullDownloadHint_.ToString());
            if (templateId_ != null)
            {
                element.SetAttribute("templateId", Convert.ToString(templateId_, CultureInfo.InvariantCulture));
            }
            element.SetAttribute("lastSaved", lastSaved_.Ticks.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("lastSavedBy", lastSavedBy_);
            if (!metadataOnly && modifications_ != null)
            {
                element.AppendChild(modifications_.ToXml_(doc));
            }
            return element;
        }

        internal static PolicyDefinition FromXml_(XmlElement element)
        {
            if (element == null || element.Name != ElementName)
            {
                throw new ArgumentException("Not a definition element");
            }
            string id = element.GetAttribute("id");
            uint revision;
            UInt32.TryParse(element.GetAttribute("revision"), NumberStyles.None, CultureInfo.InvariantCulture, out revision);
            PolicyDefinition result = new PolicyDefinition(id.Length == 0 ? null : DefinitionEntry.ParseId_(id),
                revision, element.GetAttribute("builtIn") == bool.TrueString);
            result.name_ = element.GetAttribute("name");
            result.description_ = element.GetAttribute("description");
            result.readOnly_ = element.GetAttribute("readOnly") == bool.TrueString;
            result.allowOnlyDirectDeletion_ = element.GetAttribute("allowOnlyDirectDeletion") == bool.TrueString;
            result.fullDownloadHint_ = element.GetAttribute("fullDownloadHint") == bool.TrueString;
            string templateId = element.GetAttribute("templateId");
            result.templateId_ = templateId.Length == 0 ? null : DefinitionEntry.ParseId_(templateId);
            long ticks;
            if (Int64.TryParse(element.GetAttribute("lastSaved"), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                result.lastSaved_ = new DateTime(ticks);
            }
            result.lastSavedBy_ = element.GetAttribute("lastSavedBy");
            XmlElement modifications = element[DefModifications.ElementName];
            if (modifications != null)
            {
                result.modifications_ = DefModifications.FromXml_(modifications, result);
            }
            return result;
        }

        #endregion
    }
}
