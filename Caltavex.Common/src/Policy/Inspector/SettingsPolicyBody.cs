using System;
using System.Collections.Generic;

using Caltavex.Utils.Config;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The client settings body of a policy: named settings items (the names of the
    /// SettingsPolicyProperties members, and the keys below). Its settings text is the items'
    /// configuration XML (<see cref="ConfigurationUtils.WriteToString"/>), which is also the
    /// "globalPolicyBody" text of the publishing configuration.
    /// </summary>
    [Serializable]
    public class SettingsPolicyBody : BasePolicyBody
    {
        /// <summary>The current version of the body.</summary>
        public const int Version = 5;

        /// <summary>The item name format of a client event's action: {0} is the ClientEvents name.</summary>
        public const string ClientEventsValueFormat = "ClientEvent_{0}_Action";

        /// <summary>The item holding the application control configuration text.</summary>
        public const string ApplicationControlConfiguration = "ApplicationControlConfiguration";

        /// <summary>The item holding the logging restrictions text.</summary>
        public const string LoggingRestrictions = "LoggingRestrictions";

        /// <summary>The item telling whether content inspection is enabled.</summary>
        public const string ContentInspectionEnabled = "ContentInspectionEnabled";

        /// <summary>The item telling whether encryption rule tokens are translated.</summary>
        public const string TranslateEncryptionRuleTokens = "TranslateEncryptionRuleTokens";

        private readonly ReadWriteMemoryConfiguration config_;

        /// <summary>A body without items.</summary>
        public SettingsPolicyBody()
            : this(string.Empty)
        {
        }

        /// <summary>A body holding the items of the given settings text.</summary>
        public SettingsPolicyBody(string legacyBody)
            : this(legacyBody, null, null)
        {
        }

        /// <summary>A body holding the items of the given settings text, and the definitions.</summary>
        public SettingsPolicyBody(string legacyBody, IDictionary<string, PolicyDefinition> definitions, IList<PolicyDefinition> inlineDefinitions)
            : base(PolicyFeatures.Settings, legacyBody, definitions, inlineDefinitions)
        {
            config_ = string.IsNullOrEmpty(legacyBody) ? new ReadWriteMemoryConfiguration()
                : ConfigurationUtils.CreateFromString(legacyBody);
        }

        /// <summary>Gets or sets an item; a missing item reads as null.</summary>
        public object this[string itemName]
        {
            get { return config_[itemName]; }
            set { config_[itemName] = value; }
        }

        /// <summary>Whether the body holds the item.</summary>
        public bool HasItem(string itemName)
        {
            return config_.HasItem(itemName);
        }

        /// <summary>Removes the item if present.</summary>
        public void RemoveItem(string itemName)
        {
            config_.RemoveItem(itemName);
        }

        /// <summary>A configuration holding a copy of the items.</summary>
        public IConfiguration ToConfig()
        {
            return new ReadWriteMemoryConfiguration(config_);
        }

        /// <summary>The configuration XML of the items.</summary>
        public override string GetLegacyBody()
        {
            return ConfigurationUtils.WriteToString(config_);
        }
    }
}
