/*
 * Parses an XML window template into an owned XmlDocument and keeps the parts that drive matching
 * alongside it. Loading turns each identifier element into a typed object through reflection, XORs
 * their hash codes, reads the template id and window type, and notes whether a merged layout
 * exists. The mutators then edit the same component in every layout so normal and merged layouts
 * stay alike, while Equals, GetHashCode and IsMatch work only on the identifier map. The id and
 * type live in fields and reach the XML only when ToXml or ToString runs, so changes from
 * CloneToSpecific appear in the document after that call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.UI.Common.Messaging;
using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.UI.Common.Messaging
{
	/// <summary>
	/// Defines if the resources should be used in a popup window, a fixed window,
	/// a popup after specific time or popup remove after specific time.
	/// </summary>
	public enum MessageWindowType { Fixed, Popup, DelayedPopup, RemoveDelayedPopup };

	/// <summary>
	/// Defines if a layout is a normal layout or a merged one.
	/// </summary>
	public enum LayoutType { Normal, Merged };

	/// <summary>
	/// Wraps the xml template with special support for the agent context
	/// </summary>
	public partial class WindowTemplate
	{
		#region Class Members

		/// <summary>
		/// The protected constructor on this abstract class keeps it from being instantiated; it
		/// only holds the element and attribute names used to build every XPath query and attribute
		/// access below.
		/// </summary>
		public abstract class Xml
		{
			#region Protected Constructors

			protected Xml()
			{
				// DO NOTHING
			}

			#endregion

			#region Public Fields

			// General
			public static readonly string WindowTemplates = "windowTemplates";
			/// <summary>
			/// Element names; GetLayouts_, GetLayoutSubject_ and LoadConfig_ join these with "/"
			/// into relative XPath paths.
			/// </summary>
			public static readonly string WindowTemplate = "windowTemplate";
			public static readonly string Identifiers = "identifiers";
			public static readonly string Identifier = "identifier";
			public static readonly string Layout = "layout";
			public static readonly string Common = "common";
			public static readonly string Title = "title";
			public static readonly string Subject = "subject";
			public static readonly string Components = "components";

			// Components Specific
			public static readonly string Input = "input";
			public static readonly string Label = "label";
			public static readonly string Link = "link";
			public static readonly string Option = "option";
			public static readonly string LineSpace = "lineSpace";

			// Attributes
			public static readonly string templateId = "templateId";
			public static readonly string ctlId = "ctlId";
			public static readonly string type = "type";
			public static readonly string timeout = "timeout";
			public static readonly string showMoreInfoButton = "showMoreInfoButton";
			public static readonly string showDismissButton = "showDismissButton";
			public static readonly string showAssistanceInfo = "showAssistanceInfo";
			public static readonly string submitButtonText = "submitButtonText";
			public static readonly string dismissButtonText = "dismissButtonText";
			public static readonly string moreInfoButtonText = "moreInfoButtonText";
			public static readonly string assistanceInfoButtonText = "assistanceInfoButtonText";
			public static readonly string name = "name";
			public static readonly string value = "value";
			public static readonly string assembly = "assembly";
			public static readonly string text = "text";
			public static readonly string defaultValue = "defaultValue";
			public static readonly string tooltipSource = "tooltipSource";
			public static readonly string tooltipSourceDescription = "tooltipSourceDescription";
			public static readonly string height = "height";
			public static readonly string width = "width";
			public static readonly string autoHeight = "autoHeight";
			public static readonly string helpTopic = "helpTopic";
			public static readonly string largeIcon = "largeIcon";
			public static readonly string iconType = "iconType";
			public static readonly string contextItem = "contextItem";
			public static readonly string selected = "selected";

			#endregion
		}

		#endregion

		#region Class Attributes

		/// <summary>
		/// Read from the root templateId attribute at load, extended by CloneToSpecific, and
		/// written back to the root only by ToXml.
		/// </summary>
		private string id_;									// Specific window template identifier
		/// <summary>
		/// Parsed from the root type attribute at load; the WindowType setter changes it and also
		/// rewrites width and icon attributes.
		/// </summary>
		private MessageWindowType type_;					// Message window type
		private XmlDocument config_;						// Message configuration
		/// <summary>
		/// Maps identifier name to the typed object built from its value; Equals and IsMatch
		/// compare against these objects, not the raw strings.
		/// </summary>
		private Dictionary<string, Object> identifiers_;	// Contains the identifiers of this template
		/// <summary>
		/// XOR of the hash codes of all identifier values, computed once in LoadConfig_ and
		/// returned by GetHashCode.
		/// </summary>
		private int hashcode_;
		/// <summary>
		/// Held by Equals and IsMatch while they walk identifiers_.
		/// </summary>
		private Object lock_;
		/// <summary>
		/// True when at least one layout carries type="Merged".
		/// </summary>
		private bool supportsMerge_;

		#endregion

		#region Constructors

		/// <summary>
		/// Only the exact empty string is rejected here; malformed XML fails inside LoadXml, and a
		/// well-formed document with bad template content fails in LoadConfig_ as an
		/// ArgumentException.
		/// </summary>
		public WindowTemplate(string configXml)
		{
			if (configXml == String.Empty)
			{
				throw (new ArgumentNullException("config"));
			}

			config_ = new XmlDocument();
			// With no resolver the document does not fetch external DTDs or entities while
			// loading.
			config_.XmlResolver = null;

			config_.LoadXml(configXml);

			// lock_ and identifiers_ must exist before LoadConfig_ runs, because it adds every
			// identifier to the dictionary.
			lock_ = new Object();

			identifiers_ = new Dictionary<string, object>();
			LoadConfig_();
		}

		/// <summary>
		/// Goes through OuterXml, so the template parses its own XmlDocument and later edits never
		/// touch the caller's node.
		/// </summary>
		public WindowTemplate(XmlNode config) : this(config.OuterXml)
		{

		}

		#endregion

		#region Public Properties

		public string Id
		{
			get { return id_; }
		}

		public int IdentifierCount
		{
			get { return identifiers_.Count; }
		}

		/// <summary>
		/// Fixed sets the root width to 500 and largeIcon to true on each layout subject; Popup
		/// sets 300 and false. DelayedPopup and RemoveDelayedPopup only change type_ and leave the
		/// XML as it was.
		/// </summary>
		public MessageWindowType WindowType
		{
			get { return type_; }
			set
			{
				type_ = value;
				switch (type_)
				{
					case MessageWindowType.Fixed:
						// Set common message element values
						XmlUtils.SetAttributeValue(config_.DocumentElement, Xml.width, "500", true);
						foreach (XmlNode layout in this.GetLayouts_())
						{
							// Set subject element larger icon usage
							XmlUtils.SetAttributeValue(GetLayoutSubject_(layout), Xml.largeIcon, "true", false);
						}
						break;
					case MessageWindowType.Popup:
						// Set common message element values
						XmlUtils.SetAttributeValue(config_.DocumentElement, Xml.width, "300", true);
						foreach (XmlNode layout in this.GetLayouts_())
						{
							// Set subject element larger icon usage
							XmlUtils.SetAttributeValue(GetLayoutSubject_(layout), Xml.largeIcon, "false", false);
						}
						break;
				}
			}
		}

		public bool SupportsMerge
		{
			get
			{
				return supportsMerge_;
			}
		}

		/// <summary>
		/// Backed by the showDismissButton attribute. A missing attribute reads as false;
		/// Boolean.Parse accepts only true or false ignoring case, and the setter writes "True" or
		/// "False", which parses back.
		/// </summary>
		public bool ShowDontReportButton
		{
			get
			{
                string output =
                    XmlUtils.GetAttributeValue(
                        config_.DocumentElement, Xml.showDismissButton, false);
                return (output != null) && (Boolean.Parse(output));
			}
			set
			{
				XmlUtils.SetAttributeValue(config_.DocumentElement, Xml.showDismissButton, value.ToString(), false);
			}
		}

		/// <summary>
		/// Same pattern as ShowDontReportButton, backed by the showAssistanceInfo attribute.
		/// </summary>
		public bool ShowAssistanceInfo
		{
			get
			{
                string output =
                    XmlUtils.GetAttributeValue(
                        config_.DocumentElement, Xml.showAssistanceInfo, false);
                return (output != null) && (Boolean.Parse(output));
			}
			set
			{
				XmlUtils.SetAttributeValue(config_.DocumentElement, Xml.showAssistanceInfo, value.ToString(), false);
			}
		}

		/// <summary>
		/// The getter looks only at the first layout: it returns null when that layout has no
		/// message component and an empty string when the component has no text attribute.
		/// </summary>
		public string Message
		{
			get 
			{
				XmlElement message =
					GetLayoutComponentByCtlId_(GetLayouts_()[0], MessageContextItems.MessageControlId);
				if (message == null)
				{
					return null;
				}

				string mes = XmlUtils.GetAttributeValue(message, Xml.text, true);
				if (mes == null)
				{
					return string.Empty;
				}
				else
				{
					return mes;
				}
			}
			set
			{
				// The setter writes the text into every layout so normal and merged layouts show
				// the same message.
				foreach (XmlNode layout in GetLayouts_())
				{
					XmlElement message =
						GetLayoutComponentByCtlId_(layout, MessageContextItems.MessageControlId);
					XmlUtils.SetAttributeValue(message, Xml.text, value, true);
				}
			}
		}

        /// <summary>
        /// Like the two presence checks after it, this inspects only the first layout, matching the
        /// assumption in the Set methods that all layouts of a template share the same controls.
        /// </summary>
        public bool JustificationMultiSelectionPresent
        {
            get
            {
                return
                    (GetLayoutComponentByCtlId_(
                        GetLayouts_()[0],
                        MessageContextItems.JustificationMultiSelectionControlId) != null);
            }
        }

        public bool JustificationFreeTextPresent
        {
            get
            {
                return
                    (GetLayoutComponentByCtlId_(
                        GetLayouts_()[0],
                        MessageContextItems.JustificationFreeTextControlId) != null);
            }
        }

        public bool ManualClassificationCheckListPresent
        {
            get
            {
                return
                    (GetLayoutComponentByCtlId_(
                        GetLayouts_()[0],
                        MessageContextItems.ManualClassificationCheckListControlId) != null);
            }
        }

        /// <summary>
        /// Returns a string with the identification key this template uses.
        /// </summary>
        public string IdentificationKey
        {
            // Empty until the configuration defines an identifier with this name or
            // CloneToSpecific(true) stores a generated key.
            get
            {
                if (!identifiers_.ContainsKey(MessageContextItems.IdentificationKey))
                {
                    return String.Empty;
                }
                else
                {
                    return identifiers_[MessageContextItems.IdentificationKey].ToString();
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The path is relative to the document node, so it matches only when the root element is
        /// windowTemplate; layouts come back in document order, which is why index 0 is the first
        /// layout.
        /// </summary>
        private XmlNodeList GetLayouts_()
        {
            return config_.SelectNodes(String.Format("{0}/{1}", Xml.WindowTemplate, Xml.Layout));
        }

        private static XmlElement GetLayoutComponentByCtlId_(XmlNode layout, string ctlId)
        {
            return (XmlElement)layout.SelectSingleNode(
                String.Format("{0}/*[@{1}=\"{2}\"]", Xml.Components, Xml.ctlId, ctlId));
        }

        private static XmlElement GetLayoutComponents_(XmlNode layout)
        {
            return (XmlElement)layout.SelectSingleNode(Xml.Components);
        }

        private static XmlElement GetLayoutSubject_(XmlNode layout)
        {
            return (XmlElement)layout.SelectSingleNode(String.Format("{0}/{1}", Xml.Components, Xml.Subject));
        }

        /// <summary>
        /// Copies only when the source has the attribute; if it is absent the destination keeps its
        /// current value.
        /// </summary>
        private void CopyAttribute_(XmlElement src, XmlElement dst, string attributeName)
        {
            string value = XmlUtils.GetAttributeValue(src, attributeName, false);
            if (value != null)
            {
                XmlUtils.SetAttributeValue(dst, attributeName, value, false);
            }
        }

        /// <summary>
        /// Created by config_ itself, so it can be inserted directly without ImportNode.
        /// </summary>
        private XmlElement CreateLineSpace_()
        {
            return config_.CreateElement(Xml.LineSpace);
        }

        /// <summary>
        /// Each identifier element needs name, value, assembly and type attributes; a missing one
        /// makes the indexer return null and .Value throws, and a duplicate name makes
        /// Dictionary.Add throw. Both end up in the ArgumentException below.
        /// </summary>
        private void LoadConfig_()
        {
            try
            {
                Object obj;
                string identifierName;
                string identifierValue;
                string identifierAssembly;
                string identifierType;

                XmlNodeList identifiers =
                    config_.SelectNodes(
                        String.Format("{0}/{1}/{2}", Xml.WindowTemplate, Xml.Identifiers, Xml.Identifier));
                foreach (XmlNode identifier in identifiers)
                {
                    identifierName = identifier.Attributes[Xml.name].Value;
                    identifierValue = identifier.Attributes[Xml.value].Value;
                    identifierAssembly = identifier.Attributes[Xml.assembly].Value;
                    identifierType = identifier.Attributes[Xml.type].Value;

                    // Get an instance of the identifier type using the defined assembly.
                    obj = ReflectionUtils.GetTypedObject(identifierValue, identifierType, identifierAssembly);

                    // XOR ignores order: hashes 5 then 3 give 0^5=5, then 5^3=6, and 3 then 5 also
                    // give 6. Two values with the same hash cancel to 0.
                    hashcode_ ^= obj.GetHashCode();
                    identifiers_.Add(identifierName, obj);
                }

                id_ = XmlUtils.GetAttributeValue(config_.DocumentElement, Xml.templateId, true);

                // Enum.Parse is case-sensitive here, so the type attribute must spell a
                // MessageWindowType member exactly, such as Popup.
                type_ = (MessageWindowType)Enum.Parse(
                    typeof(MessageWindowType),
                    XmlUtils.GetAttributeValue(config_.DocumentElement, Xml.type, true));

                {
                    // Yields windowTemplate/layout[@type='Merged'].
                    string selectXpath = String.Format(
                            "{0}/{1}[@{2}='{3}']",
                            Xml.WindowTemplate,
                            Xml.Layout,
                            Xml.type,
                            LayoutType.Merged.ToString());
                    if (config_.SelectSingleNode(selectXpath) == null)
                    {
                        supportsMerge_ = false;
                    }
                    else
                    {
                        supportsMerge_ = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during load surfaces as ArgumentException with the original
                // exception kept as the inner exception.
                throw (new ArgumentException("Invalid configuration supplied.", e));
            }
        }

        /// <summary>
        /// Gives this template a unique id by appending "_" and a new GUID, for example "alert"
        /// becoming "alert_&lt;guid&gt;"; each call appends again. The new id reaches the XML only
        /// on the next ToXml.
        /// </summary>
        public void CloneToSpecific(bool addIdentificationKey)
        {
            string identificationKey = Guid.NewGuid().ToString();
            id_ = Id + "_" + identificationKey;
            if (addIdentificationKey)
            {
                // The key is stored as a string, so IsMatch later compares it with string equality
                // against the message context item of the same name; the indexer overwrites any
                // existing entry.
                identifiers_[MessageContextItems.IdentificationKey] = identificationKey;
                // The path is relative to the root element, so it finds identifiers/identifier
                // whose name attribute equals the identification key name.
                XmlElement eleIdentifier = (XmlElement)config_.DocumentElement.SelectSingleNode(
                    String.Format(
                        "{0}/{1}[@{2}=\"{3}\"]", WindowTemplate.Xml.Identifiers, WindowTemplate.Xml.Identifier,
                        WindowTemplate.Xml.name, MessageContextItems.IdentificationKey));
                XmlUtils.SetAttributeValue(eleIdentifier, WindowTemplate.Xml.value, identificationKey, false);
            }
        }

        /// <summary>
        /// Per layout, an existing multi-selection control gets the new defaultValue, child content
        /// and label text; otherwise copies are inserted. Each InsertAfter goes directly after the
        /// message, so later inserts land before earlier ones: message, multi gives message, label,
        /// multi, then message, lineSpace, label, multi.
        /// </summary>
        public void SetJustificationMultiSelection(XmlElement eleMultiSelection, XmlElement eleExpLabel)
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleCtrl =
                    GetLayoutComponentByCtlId_(layout, MessageContextItems.JustificationMultiSelectionControlId);
                //*** Assume for every layout in one menu (Normal & Merged) if first has the multiselect combo then all has it.
                if (eleCtrl != null)
                {
                    CopyAttribute_(eleMultiSelection, eleCtrl, WindowTemplate.Xml.defaultValue);
                    // Replacing InnerXml swaps out all child content of the existing control, such
                    // as its options, in one step.
                    eleCtrl.InnerXml = eleMultiSelection.InnerXml;
                    XmlElement eleLabel =
                        GetLayoutComponentByCtlId_(
                            layout,
                            MessageContextItems.JustificationMultiSelectionExplanationLabelControlId);
                    CopyAttribute_(eleExpLabel, eleLabel, WindowTemplate.Xml.text);
                }
                else
                {
                    XmlElement eleComponents = GetLayoutComponents_(layout);
                    XmlElement eleMessage =
                        GetLayoutComponentByCtlId_(layout, MessageContextItems.MessageControlId);
                    if (eleMessage != null)
                    {
                        // ImportNode with deep=true copies the caller's elements into config_,
                        // which is required before inserting nodes that belong to another
                        // document; the arguments are left unchanged.
                        eleComponents.InsertAfter(config_.ImportNode(eleMultiSelection, true), eleMessage);
                        eleComponents.InsertAfter(config_.ImportNode(eleExpLabel, true), eleMessage);
                        eleComponents.InsertAfter(CreateLineSpace_(), eleMessage);
                    }
                    else
                    {
                        // With no message component the label and control are appended at the end
                        // of components, label first.
                        eleComponents.AppendChild(config_.ImportNode(eleExpLabel, true));
                        eleComponents.AppendChild(config_.ImportNode(eleMultiSelection, true));
                    }
                }
            }            
        }

        /// <summary>
        /// Removes the multi-selection control and its explanation label from every layout where
        /// they are found; layouts without them are skipped.
        /// </summary>
        public void RemoveJustificationMultiSelection()
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleComps = GetLayoutComponents_(layout);
                XmlElement eleCtrl =
                    GetLayoutComponentByCtlId_(layout, MessageContextItems.JustificationMultiSelectionControlId);
                XmlElement eleLabel =
                    GetLayoutComponentByCtlId_(
                        layout,
                        MessageContextItems.JustificationMultiSelectionExplanationLabelControlId);
                if (eleCtrl != null)
                {
                    eleComps.RemoveChild(eleCtrl);
                }
                if (eleLabel != null)
                {
                    eleComps.RemoveChild(eleLabel);
                }
            }
        }

        /// <summary>
        /// Mirrors SetJustificationMultiSelection. New copies are anchored after the
        /// multi-selection control if present, else the manual classification checklist, else the
        /// message; the result is anchor, label, free text, with a lineSpace directly after the
        /// anchor only when the anchor is the multi-selection control.
        /// </summary>
        public void SetJustificationFreeText(XmlElement eleFreeText, XmlElement eleExpLabel)
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleCtrl =
                    GetLayoutComponentByCtlId_(layout, MessageContextItems.JustificationFreeTextControlId);
                //*** Assume for every layout in one menu (Normal & Merged) if first has the freetext then all has it.
                if (eleCtrl != null)
                {
                    CopyAttribute_(eleFreeText, eleCtrl, WindowTemplate.Xml.defaultValue);
                    eleCtrl.InnerXml = eleFreeText.InnerXml;
                    XmlElement eleLabel =
                        GetLayoutComponentByCtlId_(
                            layout,
                            MessageContextItems.JustificationFreeTextExplanationLabelControlId);
                    CopyAttribute_(eleExpLabel, eleLabel, WindowTemplate.Xml.text);
                }
                else
                {
                    XmlElement eleComponents = GetLayoutComponents_(layout);
                    XmlElement eleMultiSelection =
                        GetLayoutComponentByCtlId_(
                            layout,
                            MessageContextItems.JustificationMultiSelectionControlId);
                    XmlElement eleMultiSelectionCheckList =
                        GetLayoutComponentByCtlId_(
                            layout,
                            MessageContextItems.ManualClassificationCheckListControlId);
                    XmlElement eleMessageCtrl = eleMultiSelection ?? 
                        (eleMultiSelectionCheckList ??
                         GetLayoutComponentByCtlId_(layout, MessageContextItems.MessageControlId));
                    if (eleMessageCtrl != null)
                    {
                        eleComponents.InsertAfter(config_.ImportNode(eleFreeText, true), eleMessageCtrl);
                        eleComponents.InsertAfter(config_.ImportNode(eleExpLabel, true), eleMessageCtrl);
                        if (eleMultiSelection != null)
                        {
                            eleComponents.InsertAfter(CreateLineSpace_(), eleMessageCtrl);
                        }
                    }
                    else
                    {
                        eleComponents.AppendChild(config_.ImportNode(eleExpLabel, true));
                        eleComponents.AppendChild(config_.ImportNode(eleFreeText, true));
                    }
                }
            }            
        }

        /// <summary>
        /// Removes the free-text control and its explanation label from every layout where they are
        /// found.
        /// </summary>
        public void RemoveJustificationFreeText()
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleComps = GetLayoutComponents_(layout);
                XmlElement eleCtrl = GetLayoutComponentByCtlId_(layout, MessageContextItems.JustificationFreeTextControlId);
                XmlElement eleLabel =
                    GetLayoutComponentByCtlId_(
                        layout,
                        MessageContextItems.JustificationFreeTextExplanationLabelControlId);
                if (eleCtrl != null)
                {
                    eleComps.RemoveChild(eleCtrl);
                }
                if (eleLabel != null)
                {
                    eleComps.RemoveChild(eleLabel);
                }
            }
        }

        /// <summary>
        /// Replaces the children of an existing assistance-info component, or appends a deep copy
        /// at the end of components when the layout has none.
        /// </summary>
        public void SetAssistanceInfo(XmlElement eleAssistanceInfo)
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleCtrl =
                    GetLayoutComponentByCtlId_(layout, MessageContextItems.AssistanceInfoControlId);
                if (eleCtrl != null)
                {
                    eleCtrl.InnerXml = eleAssistanceInfo.InnerXml;
                }
                else
                {
                    XmlElement eleComponents = GetLayoutComponents_(layout);
                    eleComponents.AppendChild(config_.ImportNode(eleAssistanceInfo, true));
                }
            }
        }

        /// <summary>
        /// Removes the assistance-info component from each layout that has it.
        /// </summary>
        public void RemoveAssistanceInfo()
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleComps = GetLayoutComponents_(layout);
                XmlElement eleCtrl =
                    GetLayoutComponentByCtlId_(layout, MessageContextItems.AssistanceInfoControlId);
                if (eleCtrl != null)
                {
                    eleComps.RemoveChild(eleCtrl);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Two templates are equal when they are the same runtime type and hold the same identifier
        /// names with values that compare equal; ids, layouts and XML content are ignored.
        /// Returning from inside lock still releases lock_.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool res;

            lock (lock_)
            {
                if (obj == null)
                {
                    res = false;
                }
                else
                {
                    if ((System.Object)this == (System.Object)obj)
                    {
                        res = true;
                    }
                    else
                    {
                        if (GetType() != obj.GetType())
                        {
                            res = false;
                        }
                        else
                        {
                            WindowTemplate tmplt = (WindowTemplate)obj;
                            // Equal counts plus every key of this found in the other proves both
                            // maps have the same key set.
                            if (this.identifiers_.Count != tmplt.identifiers_.Count)
                            {
                                res = false;
                            }
                            else
                            {
                                foreach (KeyValuePair<string, object> pair in this.identifiers_)
                                {
                                    if (!tmplt.identifiers_.ContainsKey(pair.Key))
                                    {
                                        res = false;
                                        return res;
                                    }

                                    if (!tmplt.identifiers_[pair.Key].Equals(pair.Value))
                                    {
                                        res = false;
                                        return res;
                                    }
                                }

                                res = true;
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// A message matches when its context has every identifier key with an equal value; extra
        /// context items are ignored, so a template with no identifiers matches any message. Each
        /// comparison calls Equals on the message's value with the identifier object as argument.
        /// </summary>
        public bool IsMatch(Message msg)
        {
            bool res;

            lock (lock_)
            {
                if (msg == null)
                {
                    throw (new ArgumentNullException("msg"));
                }

                foreach (KeyValuePair<string, object> pair in identifiers_)
                {
                    if (!msg.ContainsItem(pair.Key))
                    {
                        res = false;
                        return res;
                    }

                    if (!msg[pair.Key].Equals(pair.Value))
                    {
                        res = false;
                        return res;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a full WindowTemplate from the XML string just to read one identifier. Null or
        /// empty input and an absent identifier both return String.Empty; invalid template XML
        /// throws from the constructor.
        /// </summary>
        public static Object RetrieveIdentifierValue(string template, string identifierName)
        {
            if ((template == null) || (template == String.Empty))
            {
                return String.Empty;
            }

            WindowTemplate wt = new WindowTemplate(template);
            return
                (wt.identifiers_.ContainsKey(identifierName) ?
                    wt.identifiers_[identifierName] : String.Empty);
        }

        /// <summary>
        /// Consistent with Equals as long as the identifier value types hash consistently with
        /// their Equals, since equal maps XOR the same set of hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return hashcode_;
        }

        /// <summary>
        /// Returns a deep copy, so callers can edit it freely; id_ and type_ are not written back
        /// first, so the copy shows the attributes as last stored in the document.
        /// </summary>
        public XmlNode GetConfig()
        {
            return config_.DocumentElement.Clone();
        }

        /// <summary>
        /// Writes id_ and type_ into the root, then returns the live root element, so changes made
        /// to the result change this template's document.
        /// </summary>
        public XmlNode ToXml()
        {
            XmlUtils.SetAttributeValue(config_.DocumentElement, Xml.templateId, id_, true);
            XmlUtils.SetAttributeValue(
                config_.DocumentElement, Xml.type, type_.ToString(), true);
            return config_.DocumentElement;
        }

        /// <summary>
        /// Goes through ToXml, so formatting the template also writes the current id and type into
        /// its document.
        /// </summary>
        public override string ToString()
        {
            return ToXml().OuterXml;
        }

        #endregion
    }
}
