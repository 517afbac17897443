using System.Collections.Generic;
using System.Data;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Domain
{
    public partial interface IDomainManagerDataSource
    {
        /// <summary>Updates users as UpdateUsers does, and gives the number of users given.</summary>
        bool UpdateUsers(IEnumerable<DirectoryObject> users, DataTable containers, ILock syncLock, bool markUnused, out int totalUsers);

        /// <summary>Updates computers as UpdateComputers does, and gives the number of computers given.</summary>
        bool UpdateComputers(IEnumerable<DirectoryObject> computers, DataTable containers, ILock syncLock, bool markUnused, out int totalComputers);

        /// <summary>
        /// Cleans the objects that weren't in the directory at the last run. Deleted objects are
        /// not archived by this data source, whatever doNotArchiveDeleted says.
        /// </summary>
        void CleanDeadObjects(ILock syncLock, DirectoryObject.ObjectType keepDeadObjectsTypes, bool doNotArchiveDeleted);

        /// <summary>Deletes the not-in-domain clients of a container; deleted clients are not archived.</summary>
        int DeleteNotInDomainClients(uint containerId, bool doNotArchiveDeleted);

        /// <summary>Deletes the not-in-domain clients with the given PKs; deleted clients are not archived.</summary>
        int DeleteNotInDomainClients(uint[] hostPKeys, bool doNotArchiveDeleted);

        /// <summary>Deletes the not-in-domain clients with the given names; deleted clients are not archived.</summary>
        int DeleteNotInDomainClients(string[] hostNames, bool doNotArchiveDeleted);

        /// <summary>Deletes the not-in-domain clients; deleted clients are not archived.</summary>
        int DeleteNotInDomainClients(bool recursive, bool doNotArchiveDeleted);

        /// <summary>The domains among the containers.</summary>
        DirectoryObject[] GetDomains();

        /// <summary>Marks the group memberships of users and computers to be recomputed.</summary>
        void InvalidateGroupCache(ILock syncLock);

        /// <summary>Forgets every translation of reported names to directory names.</summary>
        void ClearTranslationCache(ILock syncLock);

        /// <summary>The directory name a reported name was last translated to, or null.</summary>
        string GetCachedTranslatedName(string reportedName, DirectoryObject.ObjectType type);

        /// <summary>Remembers a translation of a reported name to a directory name.</summary>
        void AddTranslationToCache(DirectoryObject.TranslationCacheEntry entry);
    }
}
