using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Manages the repository of known applications and executables and the application
    /// groups they belong to.
    /// </summary>
    public interface IApplicationInfoManager
    {
        /// <summary>The application of the signature; null when unknown.</summary>
        DataRow GetApplicationInfoBySignature(object appSignature);

        /// <summary>The applications of a group.</summary>
        DataTable GetApplicationsInfoByGroup(object groupDefId);

        /// <summary>The executables of a group.</summary>
        DataTable GetExecutablesInfoByGroup(object groupDefId);

        /// <summary>The applications of a vendor.</summary>
        DataTable GetApplicationsInfoByVendor(string vendor);

        /// <summary>A chunk of all the applications.</summary>
        DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems);

        /// <summary>The number of applications of each group (key group id).</summary>
        IDictionary GetApplicationsCountByGroupId();

        /// <summary>Moves executables and applications to a group.</summary>
        void MoveApplicationsToGroup(IList<object> exeIds, IList<object> appIds, object targetGroup);

        /// <summary>Adds the applications of the table to the repository.</summary>
        void AddBulkApplicationInfo(DataTable applicationData);

        /// <summary>Deletes an application group.</summary>
        void DeleteApplicationGroup(object groupId);

        /// <summary>Commits a group with the applications and executables added to it and removed from it.</summary>
        ApplicationGroup CommitApplicationGroupChanges(ApplicationGroup group, IList<object> appIdsToAdd, IList<object> appIdsToRemove,
            IList<object> exeIdsToAdd, IList<object> exeIdsToRemove);

        /// <summary>Creates an application group holding the applications and executables.</summary>
        ApplicationGroup CreateNewApplicationGroup(IList<object> appIdsInGroup, IList<object> exeIdsInGroup, string groupName, string groupDescription);
    }
}
