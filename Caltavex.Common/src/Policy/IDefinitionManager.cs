using System.Collections.Generic;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Manages the policy definitions and their items on the management server: reading them
    /// (whole or in chunks, at a revision), creating, checking out, committing and deleting
    /// them, and exporting and importing definitions, items and policies.
    /// </summary>
    public interface IDefinitionManager
    {
        /// <summary>The metadata of a definition (at a revision; null for the newest).</summary>
        PolicyDefinition GetDefMetadata(object defId, uint? revision);

        /// <summary>The metadata of a definition by name (at a revision; null for the newest).</summary>
        PolicyDefinition GetDefMetadata(string defName, uint? revision);

        /// <summary>The metadata of the definitions of the ids.</summary>
        IList<PolicyDefinition> GetDefsMetadata(params object[] defIds);

        /// <summary>The metadata of the definitions of the names.</summary>
        IList<PolicyDefinition> GetDefsMetadata(params string[] defNames);

        /// <summary>The definitions used by the bodies of a security feature.</summary>
        IList<PolicyDefinition> GetDefsByFeature(string securityFeature);

        /// <summary>The changes of a definition between two revisions (to the newest when null).</summary>
        PolicyDefinition GetDefModifications(object defId, uint fromRevision, uint? toRevision);

        /// <summary>Items of a definition by id, with the definition.</summary>
        IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds, uint? revision, bool validateNewestVersion, out PolicyDefinition definition);

        /// <summary>Items of a definition by id.</summary>
        IList<DefItem> GetDefItems(PolicyDefinition definition, IList<object> itemIds, uint? revision, bool validateNewestVersion);

        /// <summary>The number of items of a definition (at a revision; null for the newest).</summary>
        int GetDefValuesCount(object definitionId, uint? revision);

        /// <summary>The first chunk of the items of a definition, with the definition and its revision.</summary>
        IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition);

        /// <summary>The first chunk of the items of a definition, with its revision.</summary>
        IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision);

        /// <summary>The first chunk of the items of a definition, and the ids of the items that could not be read.</summary>
        IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition, out IList<object> corruptedItems);

        /// <summary>The first chunk of the items of a definition, and the ids of the items that could not be read.</summary>
        IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out IList<object> corruptedItems);

        /// <summary>A chunk of the items of a definition at a revision, with the definition.</summary>
        IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition);

        /// <summary>A chunk of the items of a definition at a revision.</summary>
        IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems);

        /// <summary>A chunk of the items of a definition at a revision, and the ids of the items that could not be read.</summary>
        IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition, out IList<object> corruptedItems);

        /// <summary>A chunk of the items of a definition at a revision, and the ids of the items that could not be read.</summary>
        IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out IList<object> corruptedItems);

        /// <summary>
        /// The ids of the items of the newest revision of a definition whose value matches
        /// <paramref name="value"/> as the mode says, with that revision.
        /// </summary>
        IList<object> CheckValueExistsInDef(object definitionId, string value, CompareModes compareMod, out uint revision);

        /// <summary>The ids of the items of a definition at a revision whose value matches <paramref name="value"/> as the mode says.</summary>
        IList<object> CheckValueExistsInDef(object definitionId, uint revision, string value, CompareModes compareMod);

        /// <summary>Whether an item of the definition has the name.</summary>
        bool IsItemNameUsed(object definitionId, string name);

        /// <summary>Whether a definition has the name.</summary>
        bool IsDefNameUsed(string defName);

        /// <summary>Whether the name may name a definition.</summary>
        bool IsValidDefName(string defName);

        /// <summary>Stores a new definition (checked out if asked).</summary>
        PolicyDefinition CreateDef(PolicyDefinition def, bool checkOut);

        /// <summary>Deletes a definition.</summary>
        void DeleteDef(PolicyDefinition def);

        /// <summary>Checks a definition out for editing.</summary>
        PolicyDefinition CheckoutDef(PolicyDefinition def);

        /// <summary>Whether the definition is checked out.</summary>
        bool IsCheckedOut(PolicyDefinition def);

        /// <summary>Releases a checked out definition.</summary>
        void ReleaseDef(PolicyDefinition def);

        /// <summary>Commits the changes of a definition.</summary>
        PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release);

        /// <summary>Commits an item and (recursively) its children.</summary>
        DefItem CommitItemTree(DefItem tree, bool force, bool release);

        /// <summary>Commits items and (recursively) their children.</summary>
        IList<DefItem> CommitItemTrees(IList<DefItem> trees, bool force, bool release);

        /// <summary>Commits a policy together with item trees it uses.</summary>
        DlpPolicy CommitPolicyWithDefinitions(DlpPolicy policy, IList<DefItem> trees, bool force, bool release);

        /// <summary>Exports an item (and its children) to a zip file.</summary>
        void ExportDefItem(object itemId, object definitionId, string zipPath);

        /// <summary>Exports a definition with its items to a zip file.</summary>
        void ExportDefinition(object definitionId, string zipPath);

        /// <summary>Exports a policy with its definitions to a zip file.</summary>
        void ExportPolicy(object policyId, string zipPath);

        /// <summary>Imports an exported item.</summary>
        void ImportDefItem(string zipPath, ImportSettingsMap importSettingsMap);

        /// <summary>Imports an exported definition.</summary>
        void ImportDefinition(string zipPath, ImportSettingsMap importSettingsMap);

        /// <summary>Imports an exported (or legacy) policy file.</summary>
        void ImportPolicy(string filePath, ImportSettingsMap importSettingsMap);

        /// <summary>Finds which of the names and values to import already exist.</summary>
        CollisionsCheckList CheckCollisions(CollisionsCheckList check);
    }
}
