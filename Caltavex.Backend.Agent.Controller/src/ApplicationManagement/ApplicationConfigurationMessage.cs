/*
 * Collects application-control channels, file-permission XML nodes and a launch-inspection flag,
 * then serializes them as one XML message in ToString. The root holds a channels list, two
 * FilePermissions elements and an ApplicationLaunch element, in that order. ToString builds a
 * fresh document on each call, so it can be called again after more items are added.
 */
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Xml;
using System.Xml;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement
{
    public class ApplicationConfigurationMessage
    {
        private const string MESSAGE_TAG = "DataAccessChannelsMessage";
        private const string CHANNEL_TAG = "channel";
        private const string CHANNELS_TAG = "channels";

        private const string APPLICATION_LAUNCH_TAG = "ApplicationLaunch";
        private const string APPLICATION_LAUNCH_INSPECT_ATTR = "inspect";

        private const string FILE_PERMISSIONS_TAG = "FilePermissions";
        private const string FILE_PERMISSIONS_INSPECT_ATTR = "inspect";

        private IList<ApplicationControlChannels> channels_ = new List<ApplicationControlChannels>();
        private List<XmlNode> filePermissions_ = new List<XmlNode>();
        /// <summary>
        /// Launch inspection stays enabled unless SetLaunchInspection(false) is called.
        /// </summary>
        private bool launchInspection_ = true;

        public void AddChannel(ApplicationControlChannels channel)
        {
            channels_.Add(channel);
        }
        
        

        public void AddFilePermissions(XmlNode filePermissions)
        {
            filePermissions_.Add(filePermissions);
        }

        public void AddFilePermissions(List<XmlNode> filePermissions)
        {
            filePermissions_.AddRange(filePermissions);
        }
        

        public void SetLaunchInspection(bool enabled)
        {
            launchInspection_ = enabled;
        }

        public override string ToString()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.PreserveWhitespace = false;
            XmlElement messageEle = xmlDoc.CreateElement(MESSAGE_TAG);
            xmlDoc.AppendChild(messageEle);
            XmlElement channelsEle = xmlDoc.CreateElement(CHANNELS_TAG);
            foreach (var channel in channels_)
            {
                XmlUtils.AddChildElement(channelsEle, xmlDoc, CHANNEL_TAG, channel.ToString());
            }
            messageEle.AppendChild(channelsEle);

            // Both FilePermissions elements are always emitted, even when empty: first the one
            // with inspect False, then the one with inspect True. bool.ToString writes these
            // values capitalized.
            XmlElement ignoreFilesPermEle = xmlDoc.CreateElement(FILE_PERMISSIONS_TAG);
            ignoreFilesPermEle.SetAttribute(FILE_PERMISSIONS_INSPECT_ATTR, false.ToString());

            XmlElement permissionRulesEle = xmlDoc.CreateElement(FILE_PERMISSIONS_TAG);
            permissionRulesEle.SetAttribute(FILE_PERMISSIONS_INSPECT_ATTR, true.ToString());


            foreach (XmlNode ruleEle in filePermissions_)
            {
                // Each added node must be an XmlElement whose inspect attribute bool.Parse
                // accepts; otherwise the cast or the parse throws. Only a node's children are
                // copied, so two inspect=true nodes that each hold one rule produce a single
                // inspect True element holding both rules.
                if (bool.Parse(((XmlElement)ruleEle).GetAttribute(FILE_PERMISSIONS_INSPECT_ATTR)))
                {
                    permissionRulesEle.InnerXml += ruleEle.InnerXml;
                }
                else
                {
                    ignoreFilesPermEle.InnerXml += ruleEle.InnerXml;
                }
            }
            messageEle.AppendChild(ignoreFilesPermEle);
            messageEle.AppendChild(permissionRulesEle);

            XmlElement launchElement = xmlDoc.CreateElement(APPLICATION_LAUNCH_TAG);
            launchElement.SetAttribute(APPLICATION_LAUNCH_INSPECT_ATTR, launchInspection_.ToString());
            messageEle.AppendChild(launchElement);

            return xmlDoc.OuterXml;
        }
    }
}
