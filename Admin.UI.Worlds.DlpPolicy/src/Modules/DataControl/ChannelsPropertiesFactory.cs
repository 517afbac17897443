/*
 * Builds the channel properties dialog for a feature key, choosing the channels it lists, whether
 * its anonymous tab is on, and its help topics. Only "$$$inspector" and "$$$mobile" are handled;
 * any other key throws NotImplementedException. The class is abstract and is used only through its
 * static method.
 */
using System.Collections.Generic;
using System.Resources;
using Caltavex.Common;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public abstract class ChannelsPropertiesFactory
    {
        public static ChannelsProperties GetChannelsPropertiesForm(string feature, ResourceManager resourceManager)
        {
            bool anonymousTabEnabled = true;
            var channels = new List<Channels>();
            var helpTopic = string.Empty;
            var channelHelpTopicPrefix = string.Empty;

            if (feature == "$$$inspector")
            {
                // Six endpoint channels are added only when the licensing service reports the
                // Optical feature as enabled; Email, Webmail and InternetSearch are added in every
                // case, so an unlicensed inspector lists three channels and a licensed one lists
                // nine.
                if (GetLicensingInfo_().IsFeatureEnabled(ApplicationFeatures.Optical.ToString()))
                {
                    channels.Add(Channels.Optical);
                    channels.Add(Channels.Wifi);
                    channels.Add(Channels.RemovableDrives);
                    channels.Add(Channels.Ftp);
                    channels.Add(Channels.Printer);
                    channels.Add(Channels.Webupload);
                }
                channels.Add(Channels.Email);
                channels.Add(Channels.Webmail);
                channels.Add(Channels.InternetSearch);

                helpTopic = HelpTopics.PolicyWorld.InspectorPolicy.ChannelsProperties;
                channelHelpTopicPrefix = HelpTopics.PolicyWorld.InspectorPolicy.EditChannelPrefix;
            }
            else if (feature == "$$$mobile")
            {
                channels.Add(Channels.Optical);
                // The mobile dialog lists Optical alone and has its anonymous tab turned off.
                anonymousTabEnabled = false;

                helpTopic = HelpTopics.PolicyWorld.MobilePolicy.ChannelsProperties;
                channelHelpTopicPrefix = HelpTopics.PolicyWorld.MobilePolicy.EditChannelPrefix;
            }
            else
            {
                throw new System.NotImplementedException(string.Format("Channel Properties does not exist for feature {0}", feature));
            }
            var channelsPropertiesForm = new ChannelsProperties(feature, channels, anonymousTabEnabled, resourceManager);

            // Help topics are set after construction, through properties.
            channelsPropertiesForm.HelpTopic = helpTopic;
            channelsPropertiesForm.ChannelHelpTopicPrefix = channelHelpTopicPrefix;

            return channelsPropertiesForm;
        }

        private static ILicensingInfo GetLicensingInfo_()
        {
            // Resolves the shared service registry by its registered name on each call and asks it
            // for the licensing service.
            var serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            return serviceRegistry.GetService<ILicensingInfo>();
        }
    }
}
