/*
 * Declares a disposable contract for reading and changing application and executable records,
 * mostly exchanged as ADO.NET DataRow and DataTable objects. Lookups go by signature, group,
 * vendor, or through all records in chunks. Writes move items between groups, add rows in bulk,
 * create, commit or delete groups, and insert single application or executable entries.
 * Applications and executables travel in separate id lists throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Server.Policy
{
    public interface IApplicationInfoDataSource : IDisposable
    {
        DataRow GetApplicationInfoBySignature(object appSignature);
        DataTable GetApplicationsInfoByGroup(object groupDefId);
        DataTable GetExecutablesInfoByGroup(object groupDefId);
        DataTable GetApplicationsInfoByVendor(string vendor);
        /// <summary>
        /// Chunked read: moreItems reports whether records remain past this chunk, so a reader can
        /// repeat with the next chunkNumber until it comes back false.
        /// </summary>
        DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems);

        IDictionary GetApplicationsCountByGroupId();

        void MoveApplicationsToGroup(IList<object> exeIds, IList<object> appIds, object targetGroupId);
        void AddBulkApplicationInfo(DataTable applicationData);
        void DeleteApplicationGroup(object groupId);
        ApplicationGroup CommitApplicationGroupChanges(ApplicationGroup group, IList<object> appIdsToAdd, IList<object> appIdsToRemove, IList<object> exeIdsToAdd, IList<object> exeIdsToRemove);
        ApplicationGroup CreateNewApplicationGroup(IList<object> appIdsInGroup, IList<object> exeIdsInGroup, string groupName, string groupDescription);

        void InsertApplicationInformation(ApplicationProperties applicationInfo);
        void InsertExecutableInformation(ExeProperties fileInfo, CertificateProperties certificate);
    }
}
