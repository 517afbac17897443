/*
 * Declares the disposable storage contract for policy definitions and their DefItem trees,
 * including export to and import from directories. Many reads, creates and name checks come in
 * pairs, one of which adds an opaque transactionContext argument so the call can run inside a
 * caller's transaction. Reads can check a definition or its items out through the checkout and
 * force flags. IsCheckedOut and ReleaseDef act on that checkout state, and the commit calls take
 * force and release flags beside it. Revisions are uint values; chunked reads also hand back the
 * revision they actually used.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;

namespace Caltavex.Backend.Server.Policy
{
	public interface IDefinitionDataSource : IDisposable
	{
        /// <summary>
        /// These two overloads differ only by the leading transactionContext; both fetch the listed
        /// itemIds of one definition.
        /// </summary>
        IList<DefItem> GetDefItems(object transactionContext, object definitionId, IList<object> itemIds, uint? revision, bool checkout, bool force, bool storeChildren);
        IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds, uint? revision, bool checkout, bool force, bool storeChildren);
        /// <summary>
        /// Chunked read: moreItems tells whether a later chunkNumber still has items, and
        /// usedRevision returns the revision this chunk came from, which a caller can pass back as
        /// requiredRevision so later chunks read the same revision.
        /// </summary>
        IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint? requiredRevision, bool checkout, bool force, bool storeChildren, bool? builtIn, out bool moreItems, out uint usedRevision);
        IList<DefItem> GetAllDefItems(object transactionContext, object definitionId, ulong chunkSize, uint chunkNumber, uint? requiredRevision, bool checkout, bool force, bool storeChildren, bool? builtIn, out bool moreItems, out uint usedRevision);
        /// <summary>
        /// Same as the first chunked read, with an extra out list of object ids named
        /// corruptedItems.
        /// </summary>
        IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint? requiredRevision, bool checkout, bool force, bool storeChildren, bool? builtIn, out bool moreItems, out uint usedRevision, out IList<object> corruptedItems);
		int GetDefValuesCount(object definitionId, uint? revision);
        /// <summary>
        /// This overload returns the searched revision through an out parameter, while the one
        /// below takes the revision to search as input.
        /// </summary>
        IList<object> CheckValueExistsInDef(object definitionId, string value, CompareModes compareMod, out uint revision);
		IList<object> CheckNameExistsInDef(object transactionContext, object definitionId, string name, CompareModes compareMod);
		bool IsItemNameUsed(object definitionId, string name, bool includeRemovedItems);
        IList<object> CheckValueExistsInDef(object definitionId, uint revision, string value, CompareModes compareMod);
		/// <summary>
		/// The params overloads select several definitions by ids or by names; the DBManager forms
		/// load one definition and can check it out.
		/// </summary>
		IList<PolicyDefinition> GetDefsMetadata(params object[] defIds);
        PolicyDefinition GetDefMetadata(DBManager dbManager, object defId, uint? revision, bool checkOut, bool force);
		IList<PolicyDefinition> GetDefsMetadata(params string[] defNames);
        PolicyDefinition GetDefMetadata(DBManager dbManager, string defName, uint? revision, bool checkOut, bool force);
		PolicyDefinition CreateDef(PolicyDefinition def, bool checkOut);
        PolicyDefinition CreateDef(object transactionContext, PolicyDefinition templateDef, bool checkOut);
		bool IsDefNameUsed(string defName);
        bool IsDefNameUsed(object transactionContext, string defName);
		void DeleteDef(PolicyDefinition def);
		bool IsCheckedOut(PolicyDefinition def);
		void ReleaseDef(PolicyDefinition def);
		PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release);
		DefItem CommitItemTree(DefItem tree, bool force, bool release);
        IList<DefItem> CommitItemTrees(IList<DefItem> trees, bool force, bool release);
        /// <summary>
        /// Commits a policy together with a list of DefItem trees in one call and returns the
        /// resulting policy.
        /// </summary>
        DlpPolicy CommitPolicyWithDefinitions(DlpPolicy policy, IList<DefItem> trees, bool force, bool release);
        PolicyDefinition GetDefModifications(object defId, uint fromRevision, uint? toRevision, bool storeChildren);
        IList<PolicyDefinition> GetDefsByFeature(string securityFeature);
		/// <summary>
		/// Exports write to a directory path; the import overloads read one back using an
		/// ImportSettingsMap, with an optional ILocalizer.
		/// </summary>
		void ExportDefItem(object itemId, object definitionId, string dirPath);
		void ExportDefinition(object definitionId, string dirPath);
		void ExportPolicy(object policyId, string dirpath);
        void ImportDefItem(string dirPath, ImportSettingsMap importSettingsMap);
        void ImportDefItem(string dirPath, ImportSettingsMap importSettingsMap, ILocalizer localizer);
        void ImportDefinition(string dirPath, ImportSettingsMap importSettingsMap);
        void ImportDefinition(string dirPath, ImportSettingsMap importSettingsMap, ILocalizer localizer);
        void ImportPolicy(string dirPath, ImportSettingsMap importSettingsMap);
        /// <summary>
        /// idToUse lets the caller supply the id the imported policy takes.
        /// </summary>
        void ImportPolicy(string dirPath, ImportSettingsMap importSettingsMap, object idToUse);
		void ImportPolicy(string dirPath, ImportSettingsMap importSettingsMap, object idToUse, ILocalizer localizer);
        /// <summary>
        /// Unlike the other imports, this reads from a single file path rather than a directory.
        /// </summary>
        void ImportLegacyPolicy(string filePath, ImportSettingsMap importSettingsMap);
        /// <summary>
        /// Takes a CollisionsCheckList and returns one, so results come back as a list rather than
        /// through an out parameter.
        /// </summary>
        CollisionsCheckList CheckCollisions(CollisionsCheckList check);
        /// <summary>
        /// Both calls start from startRevision; one returns only a long weight, the other the
        /// modifications as a PolicyDefinition.
        /// </summary>
        long GetConsecutiveDefModificationsWeight(object defId, uint startRevision);
        PolicyDefinition GetConsecutiveDefModifications(object defId, uint startRevision);
	}
}
