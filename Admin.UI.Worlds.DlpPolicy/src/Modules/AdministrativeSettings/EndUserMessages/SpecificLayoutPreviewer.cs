/*
 * Base for the previewers that turn a stored message layout into a sample MessageContext. It keeps
 * the resource manager handed in by the subclass and resolves localized sample strings by
 * prefixing the keys from Strings. Each subclass implements CreateMessageContextForLayout for its
 * own family of layouts.
 */
using System;
using System.Text;
using Caltavex.Common.Messaging;
using Caltavex.Common.Agent.Interfaces;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public abstract class SpecificLayoutPreviewer
    {
        #region Strings

        /// <summary>
        /// Resource key suffixes. The constant's value, not its name, is the key, so
        /// ApplicationName looks up "ExampleApp" and DiscName looks up "CdDvd".
        /// </summary>
        public static class Strings
        {
            public const String Prefix = "AdministrativeSettings_MessageCenterLayoutPreviewer_";
            public const String EmailSubject = "EmailSubject";
            public const String ExternalStorageFile = "ExternalStorageFile";
            public const String CloudStorageFile = "CloudStorageFile";
            public const String WebPageTitle = "WebPageTitle";
            public const String PrintedFile = "PrintedFile";
            public const String NetworkShareFile = "NetworkShareFile";
            public const String ApplicationName = "ExampleApp";
            public const String DiscName = "CdDvd";
            public const String ClassificationExample1 = "ClassificationExample1";
            public const String ClassificationExample2 = "ClassificationExample2";
            public const String ClassificationExample3 = "ClassificationExample3";
            public const String ClassificationDescriptionExample = "ClassificationDescriptionExample";
            public const String ClassificationSensitivityLevelExample = "ClassificationSensitivityLevelExample";
            public const String PortTitle = "PortTitle";
            public const String DeviceTitle = "DeviceTitle";
            public const String StorageTitle = "StorageTitle";
            public const String FileTitle = "FileTitle";
            public const String WiFiTitle = "WiFiTitle";
            public const String KeyLoggerTitle = "KeyLoggerTitle";
        }
        #endregion Strings

        #region Members

        private readonly ResourceManager resourceManager_;
        #endregion Members

        #region Construction

        protected SpecificLayoutPreviewer(ResourceManager manager)
        {
            resourceManager_ = manager;
        }
        #endregion Construction        

        /// <summary>
        /// handle is the parent window handle; GeneralLayoutPreviewer, InspectorLayoutPreviewer and
        /// ProtectorLayoutPreviewer each store it as ParentWindowHandle_Int.
        /// </summary>
        public abstract MessageContext CreateMessageContextForLayout(MessageCenterLayout layout, int handle);

        #region Protected Layout Properties

        /// <summary>
        /// Prepends Prefix to the key, so EmailSubject is looked up as
        /// "AdministrativeSettings_MessageCenterLayoutPreviewer_EmailSubject" in resourceManager_.
        /// </summary>
        protected string GetLocalizedString_(String key)
        {
            return LocalizationUtils.GetString(resourceManager_,SpecificLayoutPreviewer.Strings.Prefix + key);
        }
        #endregion Protected Layout Properties

    }

    
}
