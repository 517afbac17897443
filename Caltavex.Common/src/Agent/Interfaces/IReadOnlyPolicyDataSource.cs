using System.Collections.Generic;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// Reads the policies an agent holds and their definitions, from one of its storages
    /// (the machine's or the user's policy, memory, disk...).
    /// </summary>
    public interface IReadOnlyPolicyDataSource
    {
        /// <summary>The metadata of the definitions of the ids.</summary>
        IList<PolicyDefinition> GetDefsMetadata(StorageType fromStorage, params object[] defIds);

        /// <summary>The metadata of a definition.</summary>
        PolicyDefinition GetDefMetadata(StorageType fromStorage, object defId);

        /// <summary>An item of a definition.</summary>
        DefItem GetDefItem(StorageType fromStorage, object defId, object itemId);

        /// <summary>Items of a definition by id.</summary>
        IList<DefItem> GetDefItems(StorageType fromStorage, object defId, IList<object> itemIds);

        /// <summary>A chunk of the items of a definition.</summary>
        IList<DefItem> GetAllDefItems(StorageType fromStorage, object defId, uint chunkNumber, ulong chunkSize, out bool moreItems);

        /// <summary>The number of items of a definition.</summary>
        int GetDefValuesCount(StorageType fromStorage, object defId);

        /// <summary>The ids of the items of a definition whose value matches as the mode says.</summary>
        IList<object> CheckValueExistsInDef(StorageType fromStorage, object defId, string value, CompareModes compareMod);

        /// <summary>The policies of a security feature.</summary>
        IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature);

        /// <summary>The policies of a security feature, with or without their bodies.</summary>
        IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature, bool loadBody);

        /// <summary>The policies of a security feature from the storage that has them, and that storage.</summary>
        IList<DlpPolicy> GetPolicies(string securityFeature, out StorageType fromStorage);
    }
}
