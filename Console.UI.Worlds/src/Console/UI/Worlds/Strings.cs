/*
 * Holds lookup key constants grouped by area, plus two location prefixes. Each key's value equals
 * its own name, except the two templates, whose {0} placeholder must be filled before the key is
 * used.
 */
namespace Console.UI.Worlds {

    internal abstract class Strings {
        // Common
        public const string Common_refresh = "Common_refresh";
        public const string Common_help = "Common_help";
        public const string Common_domainTree_SearchByNameText = "Common_domainTree_SearchByNameText";
        public const string Common_ConfigureView = "Common_ConfigureView";
        public const string Common_TreeRefreshNeededTitle = "Common_TreeRefreshNeededTitle";
        public const string Common_TreeRefreshNeeded = "Common_TreeRefreshNeeded";

        /// <summary>
        /// Because the class is abstract and the constructor protected, the class cannot be created
        /// directly and serves only to group constants.
        /// </summary>
        protected Strings() { }

        /// <summary>
        /// The nested class groups the device keys, each prefixed with Devices_ so they stay
        /// distinct from the Common ones.
        /// </summary>
        public abstract class Devices {
            // Toolbar at top of main content of composite control
            public const string Devices_statusComboBox = "Devices_statusComboBox";
            public const string Devices_collectinfoToolItem_ToolTip = "Devices_collectinfoToolItem_ToolTip";

            public const string Devices_worldTitle = "Devices_worldTitle";
            public const string Devices_deviceInfoLabel_Text = "Devices_deviceInfoLabel_Text";

            // Device Information
            public const string Devices_generalProperties_HeaderText = "Devices_generalProperties_HeaderText";
            public const string Devices_specificProperties_HeaderText = "Devices_specificProperties_HeaderText";


            // Localization by tempalte
            public const string Devices_deviceStatus_tamplate = "Devices_deviceStatus_{0}";
            /// <summary>
            /// For example, string.Format with the value Name turns this template into
            /// Devices_deviceGridColumn_Name.
            /// </summary>
            public const string Devices_deviceGridColumn_tamplate = "Devices_deviceGridColumn_{0}";
            public const string Devices_fieldsChooserForm_Description = "Devices_fieldsChooserForm_Description";
            public const string Devices_fieldsChooserForm_Name = "Devices_fieldsChooserForm_Name";

            protected Devices() { }
        }
    }

    internal abstract class Constants {
        public const string ResourceName = "Console.UI.Worlds.Strings";
        /// <summary>
        /// The trailing dot lets a file name such as DeviceIconNormal.png be appended directly.
        /// </summary>
        public const string ImagePath = "Console.UI.Worlds.Images.";

        protected Constants() { }
    }
}
