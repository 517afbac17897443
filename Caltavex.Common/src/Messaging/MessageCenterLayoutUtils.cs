using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// Helpers for end-user message layouts and the components of their windows: a label is
    /// &lt;label ctlId="" text="" language=""/&gt;, a drop-down list is
    /// &lt;input ctlId="" type="dropDown" defaultValue=""&gt;&lt;option text=""/&gt;...&lt;/input&gt;.
    /// </summary>
    public static class MessageCenterLayoutUtils
    {
        private const string LABEL_ = "label";
        private const string INPUT_ = "input";
        private const string OPTION_ = "option";
        private const string CTL_ID_ = "ctlId";
        private const string TEXT_ = "text";
        private const string TYPE_ = "type";
        private const string LANGUAGE_ = "language";
        private const string DEFAULT_VALUE_ = "defaultValue";
        private const string DROP_DOWN_ = "dropDown";

        /// <summary>
        /// Returns the layout purpose of the messages of a security feature ("$$$mobile", ...).
        /// </summary>
        public static MessageCenterLayoutTypes ConvertFeatureToLayoutType(string securityFeature)
        {
            switch (securityFeature)
            {
                case "$$$mobile":
                    return MessageCenterLayoutTypes.MobileDataControl;
                case "$$$protector":
                case "$$$agentprotector":
                    return MessageCenterLayoutTypes.DeviceControl;
                case "$$$encryptor":
                    return MessageCenterLayoutTypes.HardDiskEncryption;
                default:
                    return MessageCenterLayoutTypes.DataControl;
            }
        }

        /// <summary>
        /// Returns a copy of <paramref name="layout"/>.
        /// </summary>
        public static MessageCenterLayout CloneLayout(MessageCenterLayout layout)
        {
            return layout.Clone();
        }

        /// <summary>
        /// Returns a specific (not global) copy of <paramref name="layout"/> whose window
        /// template has its own id.
        /// </summary>
        public static MessageCenterLayout CloneLayoutToSpecific(MessageCenterLayout layout)
        {
            MessageCenterLayout specific = layout.Clone();
            specific.Global = false;
            specific.RenewTemplateId();
            return specific;
        }

        /// <summary>
        /// Creates the label <paramref name="ctlId"/> showing <paramref name="text"/>.
        /// </summary>
        public static XmlElement CreateXmlForLabel(string ctlId, string text)
        {
            XmlElement label = Create_(LABEL_, ctlId);
            label.SetAttribute(TEXT_, text ?? string.Empty);
            return label;
        }

        /// <summary>
        /// Creates the drop-down list <paramref name="ctlId"/> of <paramref name="options"/>, the
        /// first selected.
        /// </summary>
        public static XmlElement CreateXmlForDropDownControl(string ctlId, string[] options)
        {
            XmlElement input = Create_(INPUT_, ctlId);
            input.SetAttribute(TYPE_, DROP_DOWN_);
            input.SetAttribute(DEFAULT_VALUE_, options.Length > 0 ? options[0] : string.Empty);
            foreach (string option in options)
            {
                XmlElement element = input.OwnerDocument.CreateElement(OPTION_);
                element.SetAttribute(TEXT_, option);
                input.AppendChild(element);
            }
            return input;
        }

        /// <summary>
        /// Returns the text of a label; <paramref name="language"/> gets the label's language
        /// when it names one.
        /// </summary>
        public static string GetDataFromLabel(XmlElement label, ref string language)
        {
            if (label == null)
            {
                return string.Empty;
            }
            ReadLanguage_(label, ref language);
            return label.GetAttribute(TEXT_);
        }

        /// <summary>
        /// Returns the options of a drop-down list; <paramref name="language"/> gets the list's
        /// language when it names one.
        /// </summary>
        public static string[] GetDataFromDropDown(XmlElement dropDown, ref string language)
        {
            List<string> options = new List<string>();
            if (dropDown != null)
            {
                ReadLanguage_(dropDown, ref language);
                foreach (XmlNode node in dropDown.ChildNodes)
                {
                    XmlElement option = node as XmlElement;
                    if (option != null && option.Name == OPTION_)
                    {
                        options.Add(option.GetAttribute(TEXT_));
                    }
                }
            }
            return options.ToArray();
        }

        private static XmlElement Create_(string name, string ctlId)
        {
            XmlElement element = new XmlDocument().CreateElement(name);
            element.SetAttribute(CTL_ID_, ctlId);
            return element;
        }

        private static void ReadLanguage_(XmlElement element, ref string language)
        {
            if (element.HasAttribute(LANGUAGE_))
            {
                language = element.GetAttribute(LANGUAGE_);
            }
        }
    }
}
