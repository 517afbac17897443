using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The data labels of each label type, for one sensitivity level or for all data.
    /// </summary>
    [Serializable]
    public class DataLabelTemplate
    {
        private readonly Dictionary<DataLabel.Types, DataLabel> labels_ = new Dictionary<DataLabel.Types, DataLabel>();

        /// <summary>The label of a type (an empty disabled one when not set yet).</summary>
        public DataLabel this[DataLabel.Types type]
        {
            get
            {
                DataLabel label;
                if (!labels_.TryGetValue(type, out label))
                {
                    label = new DataLabel(type);
                    labels_[type] = label;
                }
                return label;
            }
        }

        internal IEnumerable<DataLabel> Labels
        {
            get { return labels_.Values; }
        }
    }

    /// <summary>
    /// A sensitivity level classification rules may have, with its priority and data labels.
    /// </summary>
    [Serializable]
    public class SensitivityLevel
    {
        /// <summary>Creates a level; a null template gives an empty one.</summary>
        public SensitivityLevel(int priority, string name, DataLabelTemplate template)
        {
            Priority = priority;
            Name = name;
            Template = template ?? new DataLabelTemplate();
        }

        /// <summary>The priority (1 is the highest).</summary>
        public int Priority { get; private set; }
        /// <summary>The level's name.</summary>
        public string Name { get; private set; }
        /// <summary>The level's data labels.</summary>
        public DataLabelTemplate Template { get; private set; }
    }

    /// <summary>
    /// The sensitivity levels and data labels of the global settings, stored as XML:
    /// &lt;sensitivityLevels mode="" classificationNameToken="" sensitivityLevelToken=""&gt;
    /// &lt;template&gt;&lt;label type="" enabled=""&gt;text&lt;/label&gt;...&lt;/template&gt;
    /// &lt;level priority="" name=""&gt;&lt;template&gt;...&lt;/template&gt;&lt;/level&gt;...&lt;/sensitivityLevels&gt;.
    /// </summary>
    [Serializable]
    public class SensitivityLevelsConfig
    {
        /// <summary>
        /// Basic: one template for all data; Advanced: a template per sensitivity level.
        /// </summary>
        public enum Modes
        {
            Basic,
            Advanced
        }

        private const string ROOT_TAG = "sensitivityLevels";
        private const string TEMPLATE_TAG = "template";
        private const string LABEL_TAG = "label";
        private const string LEVEL_TAG = "level";

        private Modes mode_ = Modes.Basic;
        private readonly List<SensitivityLevel> levels_ = new List<SensitivityLevel>();

        /// <summary>
        /// Reads the configuration; an empty text gives the basic mode with no labels or levels.
        /// </summary>
        public SensitivityLevelsConfig(string xml)
        {
            BasicTemplate = new DataLabelTemplate();
            ClassificationNameToken = "%ClassificationName%";
            SensitivityLevelToken = "%SensitivityLevel%";
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            XmlElement root = XmlUtils.LoadXml(xml).DocumentElement;
            mode_ = (Modes)Enum.Parse(typeof(Modes), XmlUtils.GetAttributeValue(root, "mode", Modes.Basic.ToString()));
            ClassificationNameToken = XmlUtils.GetAttributeValue(root, "classificationNameToken", ClassificationNameToken);
            SensitivityLevelToken = XmlUtils.GetAttributeValue(root, "sensitivityLevelToken", SensitivityLevelToken);
            ReadTemplate_(root, BasicTemplate);
            foreach (XmlElement level in root.SelectNodes(LEVEL_TAG))
            {
                DataLabelTemplate template = new DataLabelTemplate();
                ReadTemplate_(level, template);
                levels_.Add(new SensitivityLevel(
                    Convert.ToInt32(XmlUtils.GetAttributeValue(level, "priority", true), CultureInfo.InvariantCulture),
                    XmlUtils.GetAttributeValue(level, "name", true), template));
            }
        }

        /// <summary>The sensitivity levels.</summary>
        public IList<SensitivityLevel> Levels
        {
            get { return levels_; }
        }

        /// <summary>The labels of the basic mode (and of data without a level).</summary>
        public DataLabelTemplate BasicTemplate { get; private set; }

        /// <summary>The placeholder a label's text has for the classification name.</summary>
        public string ClassificationNameToken { get; private set; }

        /// <summary>The placeholder a label's text has for the sensitivity level.</summary>
        public string SensitivityLevelToken { get; private set; }

        /// <summary>The mode.</summary>
        public Modes GetMode()
        {
            return mode_;
        }

        /// <summary>Sets the mode.</summary>
        public void SetMode(Modes mode)
        {
            mode_ = mode;
        }

        /// <summary>The stored form of the configuration.</summary>
        public string ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ROOT_TAG);
            doc.AppendChild(root);
            root.SetAttribute("mode", mode_.ToString());
            root.SetAttribute("classificationNameToken", ClassificationNameToken);
            root.SetAttribute("sensitivityLevelToken", SensitivityLevelToken);
            WriteTemplate_(root, BasicTemplate);
            foreach (SensitivityLevel level in levels_)
            {
                XmlElement element = doc.CreateElement(LEVEL_TAG);
                element.SetAttribute("priority", level.Priority.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute("name", level.Name);
                WriteTemplate_(element, level.Template);
                root.AppendChild(element);
            }
            return doc.OuterXml;
        }

        private static void ReadTemplate_(XmlElement parent, DataLabelTemplate template)
        {
            XmlElement element = XmlUtils.GetChildElement(parent, TEMPLATE_TAG, false);
            if (element == null)
            {
                return;
            }
            foreach (XmlElement labelElement in element.SelectNodes(LABEL_TAG))
            {
                DataLabel label = template[(DataLabel.Types)Enum.Parse(typeof(DataLabel.Types), XmlUtils.GetAttributeValue(labelElement, "type", true))];
                label.Enabled = bool.Parse(XmlUtils.GetAttributeValue(labelElement, "enabled", bool.FalseString));
                label.Text = labelElement.InnerText;
            }
        }

        private static void WriteTemplate_(XmlElement parent, DataLabelTemplate template)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(TEMPLATE_TAG);
            foreach (DataLabel label in template.Labels)
            {
                XmlElement labelElement = parent.OwnerDocument.CreateElement(LABEL_TAG);
                labelElement.SetAttribute("type", label.Type.ToString());
                labelElement.SetAttribute("enabled", label.Enabled.ToString());
                labelElement.InnerText = label.Text;
                element.AppendChild(labelElement);
            }
            parent.AppendChild(element);
        }
    }
}
