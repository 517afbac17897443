/*
 * Loads an embedded XML image map once and answers lookups against it for message center layouts.
 * GetListKey and GetThumbnailKey choose which layout values key a lookup, depending on the layout
 * type. Those keys, together with the layout type, fill XPath patterns that select a List element
 * or a Thumbnail element below a Tab element. List elements supply an image pattern and an
 * optional licensed feature. Thumbnail elements supply an image and the editor display options,
 * including custom strings. Every method reads the same root element and none of them changes it.
 */
using System;
using Caltavex.Common;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Caltavex.Utils.Xml;
using Caltavex.Utils.Licensing;
using Caltavex.UI.Common.Messaging;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
    public static class EndUserMessageEditorUtils {
        private static class IconSize {
            public const string Large = "LARGE";
            public const string Small = "SMALL";
        }

        /// <summary>
        /// The static constructor looks up the resource by the namespace text followed by this
        /// suffix, so renaming the XML file or that namespace string changes the name it searches
        /// for.
        /// </summary>
        private const string EndUserMessageMap = ".EndUserMessageImageMap.xml";

        // static init

        private static readonly XmlElement imageMap_;

        /// <summary>
        /// Runs once, before the first use of the type, and keeps only the document's root element.
        /// Every XPath below is relative to that root, so Tab elements must be its direct children.
        /// If loading throws here, every later use of the class fails with a
        /// TypeInitializationException.
        /// </summary>
        static EndUserMessageEditorUtils() {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages" + EndUserMessageMap)) {
                XmlDocument imageMap = new XmlDocument();
                imageMap.Load(stream);

                imageMap_ = imageMap.DocumentElement;
            }
        }

        private static class MessageMapConsts {
            public const string Image = "image";
            public const string MessageOpts = "messageOpts";
            public const string JustificationFreeText = "justificationFreeText";
            public const string JustificationMultiSelection = "justificationMultiSelection";
            public const string ReportingOpts = "reportingOpts";
            public const string ACTION_LINK = "actionLink";

            public const string LicensedFeatures = "licensedFeatures";

            public const string StringsTag = "Strings";
            public const string StringTag = "String";
            public const string NameAttr = "name";
            public const string ValueAttr = "value";

            public const string SearchListString = @"Tab[@type=""{0}""]/List[@ListKey=""{1}""]";
            public const string SearchThumbnailString = @"Tab[@type=""{0}""]/List[@ListKey=""{1}""]/Thumbnail[@EntryKey=""{2}""]";
        }

        #region Resources

        /// <summary>
        /// Picks the layout entry that names the List element: the channel for user response and
        /// file catch layouts, the tray icon source for tray messages, and the admin message group
        /// for the three admin layouts. Any other type gives null.
        /// </summary>
        public static string GetListKey(MessageCenterLayout layout) {
            switch(layout.LayoutType) {
                case MessageCenterLayoutTypes.UserResponse:
                case MessageCenterLayoutTypes.ViolatingFileCatch:
                    return layout["channel"];
                case MessageCenterLayoutTypes.SystemTrayMessage:
                    return layout["trayIconSource"];
                case MessageCenterLayoutTypes.AdminInformation:
                case MessageCenterLayoutTypes.ServerUpgrade:
                case MessageCenterLayoutTypes.NoActiveServer:
                    return layout["adminMessageGroup"];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the layout entry that names the Thumbnail element inside the list chosen by
        /// GetListKey. Tray messages depend on their list key: when the tray icon source is
        /// AdministratorActionMessage, the admin message type is used, otherwise the security
        /// action.
        /// </summary>
        public static string GetThumbnailKey(MessageCenterLayout layout) {
            switch(layout.LayoutType) {
                case MessageCenterLayoutTypes.UserResponse:
                case MessageCenterLayoutTypes.ViolatingFileCatch:
                    return layout["securityAction"];
                case MessageCenterLayoutTypes.SystemTrayMessage:
                    if(GetListKey(layout) == TrayIconSources.AdministratorActionMessage.ToString()) {
                        return layout["adminMessageType"];
                    }
                    else {
                        return layout["securityAction"];
                    }
                case MessageCenterLayoutTypes.AdminInformation:
                case MessageCenterLayoutTypes.ServerUpgrade:
                case MessageCenterLayoutTypes.NoActiveServer:
                    return layout["adminMessageType"];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true when the List element has no licensedFeatures attribute. When it has one,
        /// the value must parse as an ApplicationFeatures name, or Enum.Parse throws. The parsed
        /// enum's name is then passed to the license check, and that result is returned.
        /// </summary>
        public static bool ValidateLicense(MessageCenterLayoutTypes type, ILicensingInfo license, string listKey) {
            string xpath = String.Format(String.Format(MessageMapConsts.SearchListString, type, listKey));
            XmlElement msgImageMapList = (XmlElement)imageMap_.SelectSingleNode(xpath);

            if(XmlUtils.AttributeExists(msgImageMapList, MessageMapConsts.LicensedFeatures)) {
                string licensedFeature = String.Format(XmlUtils.GetAttributeValue(msgImageMapList, MessageMapConsts.LicensedFeatures, false));

                return license.IsFeatureEnabled(((ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), licensedFeature)).ToString());
            }
            return true;
        }

        /// <summary>
        /// The list's image attribute is a format pattern whose {0} receives LARGE or SMALL. For
        /// example, a pattern icon_{0} with isLarge false yields icon_SMALL.
        /// </summary>
        public static string GetImageString(MessageCenterLayoutTypes type, string listKey, bool isLarge) {
            string size;
            if(isLarge) {
                size = IconSize.Large;
            }
            else {
                size = IconSize.Small;
            }
            string xpath = String.Format(String.Format(MessageMapConsts.SearchListString, type, listKey));
            XmlElement msgImageMapList = (XmlElement)imageMap_.SelectSingleNode(xpath);

            return String.Format(XmlUtils.GetAttributeValue(msgImageMapList, MessageMapConsts.Image, false), size);
        }

        /// <summary>
        /// Unlike the list overload, the thumbnail's image attribute is returned as stored, with no
        /// size substituted.
        /// </summary>
        public static string GetImageString(MessageCenterLayoutTypes type, string listKey, string thumbnailKey) {
            string xpath = String.Format(
                MessageMapConsts.SearchThumbnailString
                , type, listKey, thumbnailKey);

            XmlElement imageMapMessage = (XmlElement)imageMap_.SelectSingleNode(xpath);

            return XmlUtils.GetAttributeValue(imageMapMessage, MessageMapConsts.Image, false);
        }

        /// <summary>
        /// Builds the editor options from one Thumbnail element. The name/value pairs under its
        /// Strings child go into a dictionary; if a name repeats, the later value wins. The four
        /// main flags are parsed with Convert.ToBoolean, so they must read as True or False. The
        /// action link flag is the only one read with bool.FalseString passed as a default.
        /// </summary>
        public static EndUserMessageEditorControl.EditorDisplayConfiguration GetConfigurationByThumbnailKey(MessageCenterLayoutTypes type, string listKey, string thumbnailKey) {
            string xpath = String.Format(
                MessageMapConsts.SearchThumbnailString
                , type, listKey, thumbnailKey);

            XmlElement imageMapMessage = (XmlElement)imageMap_.SelectSingleNode(xpath);

            // retrive the custom messages if they exist
            Dictionary<string, string> customMessages = new Dictionary<string, string>();
            XmlElement stringsNode = (XmlElement)imageMapMessage.SelectSingleNode(MessageMapConsts.StringsTag);
            if (stringsNode != null) {
                foreach (XmlElement stringNode in stringsNode.SelectNodes(MessageMapConsts.StringTag)) {
                    customMessages[XmlUtils.GetAttributeValue(stringNode, MessageMapConsts.NameAttr,true)] = 
                        XmlUtils.GetAttributeValue(stringNode, MessageMapConsts.ValueAttr,true);
                }
            }


            EndUserMessageEditorControl.EditorDisplayConfiguration config =
                new EndUserMessageEditorControl.EditorDisplayConfiguration(
                Convert.ToBoolean(XmlUtils.GetAttributeValue(imageMapMessage, MessageMapConsts.MessageOpts,true))
                , Convert.ToBoolean(XmlUtils.GetAttributeValue(imageMapMessage, MessageMapConsts.JustificationFreeText,true))
                , Convert.ToBoolean(XmlUtils.GetAttributeValue(imageMapMessage, MessageMapConsts.JustificationMultiSelection,true))
                , Convert.ToBoolean(XmlUtils.GetAttributeValue(imageMapMessage, MessageMapConsts.ReportingOpts,true))
                , Convert.ToBoolean(XmlUtils.GetAttributeValue(imageMapMessage, MessageMapConsts.ACTION_LINK,bool.FalseString, false))
                , customMessages);

            // this should not be visible in the tray icon
            if (type == MessageCenterLayoutTypes.SystemTrayMessage) {
                // Applies to tray messages whatever the map says, so both justification options
                // stay hidden for that type.
                config.JustificationFreeTextVisible = false;
                config.JustificationMultiSelectionVisible = false;
            }

            return config;
        }

        #endregion
    }
}
