using System;
using System.Collections;
using System.Data;
using Caltavex.Utils.Async;
using Caltavex.Utils.Remoting;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// The directory and hosts as the console manages them through the server: the tree, host
    /// searches, client notifications, virtual OUs, synchronisation and one-time passwords.
    /// </summary>
    public interface IDomainManager : IDomainObjectResolver
    {
        /// <summary>Sets the authentication status of a host's device.</summary>
        void UpdateDeviceStatus(string hostName, Policy.AuthenticationStatus status);

        /// <summary>Sends the message to the hosts under the given containers.</summary>
        void NotifyClients(ClientNotifications message, uint[] dnPks);

        /// <summary>Sends the message to the named hosts.</summary>
        void NotifyClients(ClientNotifications message, string[] hostNames);

        /// <summary>Checks the named hosts are within the caller's reach; throws when one is not.</summary>
        void ValidateClients(string[] hostNames);

        /// <summary>The notifier that distributes client notifications.</summary>
        IClientNotification ClientNotifier { get; }

        /// <summary>Deletes the hosts no longer in the directory under a container; returns how many.</summary>
        int DeleteNotInDomainClients(uint containerId);

        /// <summary>Deletes the given hosts if no longer in the directory; returns how many.</summary>
        int DeleteNotInDomainClients(uint[] hostPKeys);

        /// <summary>Deletes the named hosts if no longer in the directory; returns how many.</summary>
        int DeleteNotInDomainClients(string[] hostNames);

        /// <summary>Deletes every host no longer in the directory; returns how many.</summary>
        int DeleteNotInDomainClients(bool recursive);

        /// <summary>Gives the next one-time password of a host for the period.</summary>
        void GetNextOTP(string hostName, string note, OTPTimePeriods timePeriod, int expirationDurationInDays, out byte[] pwdHash,
            out int sequenceIndex);

        /// <summary>Whether the caller may reach the given object.</summary>
        CompartmentalizationStatus GetCompartmentalizationStatus(uint entityID, DirectoryObject.ObjectType entityType);

        /// <summary>The containers of the tree (filtered to the caller's reach), and those shown but disabled.</summary>
        DirectoryObject[] GetOrganizationHierarchy(bool filter, out uint[] disableContainers);

        /// <summary>The hosts a search finds, one row each; the number of rows the limit allows.</summary>
        DataTable GetAllExtendedHosts(DnPkHostInfoSearchOptions searchOptions, out int limit);

        /// <summary>Starts a full synchronisation with the directory.</summary>
        IAsyncOperation BeginSynchronization();

        /// <summary>Starts a synchronisation of the changes since the last one.</summary>
        IAsyncOperation BeginIncrementalSynchronization();

        /// <summary>The directory objects of the given kinds under the given containers.</summary>
        DataTable GetAllDirectoryObjectsByPaths(uint[] dnPks, DirectoryObject.ObjectType filter, out int limitCount);

        /// <summary>The directory objects of the given kinds and names.</summary>
        DataTable GetAllDirectoryObjectsByNames(IList names, bool exactMatch, DirectoryObject.ObjectType filter, out int limitCount);

        /// <summary>Moves hosts into a virtual OU; returns how many moved.</summary>
        int MoveClientsIntoVirtualOU(uint[] pks, uint dnPk);

        /// <summary>Deletes virtual OUs.</summary>
        void DeleteVirtualOUs(uint[] dnPks);

        /// <summary>Renames a virtual OU.</summary>
        void RenameVirtualOU(uint dnPk, string newName);

        /// <summary>Creates a virtual OU.</summary>
        DirectoryObject CreateVirtualOU(string name);

        /// <summary>Builds virtual OUs from the files of a folder, logging problems to the log file.</summary>
        void SynchronizeVirtualOUsFromFolder(string folderPath, string logFile, out bool foundErrors);

        /// <summary>Stops serving the hosts under the given containers; returns how many.</summary>
        int UnserveClientsByDN(uint[] dnPks);

        /// <summary>Stops serving the named hosts; returns how many.</summary>
        int UnserveClientsByHostNames(IList names);
    }
}
