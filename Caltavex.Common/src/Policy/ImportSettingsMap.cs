using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// What an import does when what it imports collides with what exists: per policy name, per
    /// definition name, per item name or value of a definition, per definition for all its items,
    /// and otherwise a default action.
    /// </summary>
    [Serializable]
    public class ImportSettingsMap
    {
        /// <summary>Where the actions of an import come from.</summary>
        public enum ImportMode
        {
            /// <summary>The choices made in the console; anything not chosen is skipped.</summary>
            UseUISettings,
            /// <summary>The caller imports and updates: anything not chosen is overwritten.</summary>
            UseCallerImportMode
        }

        /// <summary>The collision actions.</summary>
        [Serializable]
        public class GeneralImportSettings
        {
            private readonly ImportUIResults defaultAction_;
            private readonly Dictionary<string, ImportUIResults> actions_ = new Dictionary<string, ImportUIResults>();

            internal GeneralImportSettings(ImportUIResults defaultAction)
            {
                defaultAction_ = defaultAction;
            }

            /// <summary>Sets the action for a colliding policy name.</summary>
            public void SetPolicyNameCollisionAction(string policyName, ImportUIResults action)
            {
                actions_[Key_("policy", policyName)] = action;
            }

            /// <summary>The action for a colliding policy name.</summary>
            public ImportUIResults GetPolicyNameCollisionAction(string policyName)
            {
                return Get_(Key_("policy", policyName), null);
            }

            /// <summary>Sets the action for a colliding definition name.</summary>
            public void SetDefNameCollisionAction(string defName, ImportUIResults action)
            {
                actions_[Key_("def", defName)] = action;
            }

            /// <summary>The action for a colliding definition name.</summary>
            public ImportUIResults GetDefNameCollisionAction(string defName)
            {
                return Get_(Key_("def", defName), null);
            }

            /// <summary>Sets the action for a colliding item name of a definition.</summary>
            public void SetItemNameCollisionAction(object defId, string itemName, ImportUIResults action)
            {
                actions_[Key_("itemName", defId, itemName)] = action;
            }

            /// <summary>The action for a colliding item name of a definition.</summary>
            public ImportUIResults GetItemNameCollisionAction(object defId, string itemName)
            {
                return Get_(Key_("itemName", defId, itemName), Key_("itemName", defId));
            }

            /// <summary>Sets the action for a colliding item value of a definition.</summary>
            public void SetItemValueCollisionAction(object defId, string itemValue, ImportUIResults action)
            {
                actions_[Key_("itemValue", defId, itemValue)] = action;
            }

            /// <summary>The action for a colliding item value of a definition.</summary>
            public ImportUIResults GetItemValueCollisionAction(object defId, string itemValue)
            {
                return Get_(Key_("itemValue", defId, itemValue), Key_("itemValue", defId));
            }

            /// <summary>Sets the action for every colliding item name of a definition.</summary>
            public void SetGeneralActionForItemNameCollision(object defId, ImportUIResults action)
            {
                actions_[Key_("itemName", defId)] = action;
            }

            /// <summary>Sets the action for every colliding item value of a definition.</summary>
            public void SetGeneralActionForItemValueCollision(object defId, ImportUIResults action)
            {
                actions_[Key_("itemValue", defId)] = action;
            }

            private ImportUIResults Get_(string key, string generalKey)
            {
                ImportUIResults action;
                if (actions_.TryGetValue(key, out action) || (generalKey != null && actions_.TryGetValue(generalKey, out action)))
                {
                    return action;
                }
                return defaultAction_;
            }

            private static string Key_(string kind, object id, string name = null)
            {
                return kind + "|" + DlpPolicyUtils.NormalizeId_(id) + (name == null ? string.Empty : "|" + name);
            }
        }

        private readonly GeneralImportSettings generalSettings_;

        private ImportSettingsMap(ImportUIResults defaultAction)
        {
            generalSettings_ = new GeneralImportSettings(defaultAction);
        }

        /// <summary>A map whose action for anything not set is <paramref name="defaultAction"/>.</summary>
        public static ImportSettingsMap CreateImportSettingsMap(ImportUIResults defaultAction)
        {
            return new ImportSettingsMap(defaultAction);
        }

        /// <summary>A map for the import mode (see <see cref="ImportMode"/>).</summary>
        public static ImportSettingsMap CreateImportSettingsMap(ImportMode mode)
        {
            return new ImportSettingsMap(mode == ImportMode.UseCallerImportMode ? ImportUIResults.Overwrite : ImportUIResults.Skip);
        }

        /// <summary>The collision actions.</summary>
        public GeneralImportSettings GeneralSettings
        {
            get { return generalSettings_; }
        }
    }
}
