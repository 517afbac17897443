/*
 * Declares hooks that a plug-in implements to take part in export and import of policies,
 * definitions and DefItem objects. Init supplies a DBPolicyDataSource, the directory and an
 * ILocalizer. The Exported calls name what was written. The Importing calls receive settings, and
 * for policies and items a map from old entries to nodes. The Imported calls receive the
 * old-to-new entry mapping.
 */
using System.Collections;
using System.Collections.Generic;

using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Server.Policy
{
    public interface IExportImportPlugin
    { 
        void Init(DBPolicyDataSource dataSource, string dirPath, ILocalizer localizer);

        void ExportedPolicy(object policyId, DBManager dbManager);
        void ExportedDefinition(object defId);
        void ExportedDefItem(object itemId, object defId);

        /// <summary>
        /// The list to check and the list receiving results are separate arguments.
        /// </summary>
        void RunCollisionsCheck(CollisionsCheckList checkList, CollisionsCheckList checkResults);

        void ImportingPolicy(IDictionary<string, IDefItemNode> oldEntriesToNodes, ImportSettingsMap settings, DBManager dbManager);
        void ImportingDefItem(IDictionary<string, IDefItemNode> oldEntriesToNodes, ImportSettingsMap settings, DBManager dbManager);
        void ImportingDefinition(ImportSettingsMap settings, DBManager dbManager);

        void ImportedPolicy(IDictionary<string, string> oldEntriesToNew, DBManager dbManager);
        void ImportedDefItem(IDictionary<string, string> oldEntriesToNew, DBManager dbManager);
        void ImportedDefinition(string oldEntry, string newEntry, DBManager dbManager);
    }
}
