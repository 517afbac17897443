/*
 * Serves domain-management requests on the backend by combining a data source, a directory
 * resolver, and authentication, one-time-password and licensing services. Most lookups pass
 * straight through to the resolver or data source, while grid queries cap their size with the
 * configured row limit and normalize date values before returning. Deleting or unserving clients
 * compares which seat-licensed features are fully used, so it can raise SeatLicenseFreed. Every
 * virtual OU change raises VirtualOUChanged. Compartmentalization checks limit OTP requests and
 * directory object reads to the caller's allowed containers, and an empty list means no
 * restriction. ClientNotifier must be assigned before notifications are sent to a non-empty host
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;

using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Caltavex.Common;
using System.Diagnostics.CodeAnalysis;

namespace Caltavex.Backend.Server.Domain
{
    public class DomainManagerServer : IDisposable
    {
        #region Events
        /// <summary>
        /// Raised after clients are unserved or Not-in-domain clients are deleted, but only when at
        /// least one row was affected.
        /// </summary>
        public event EventHandler ServedClientsFlushed;

        /// <summary>
        /// Raised when the set of fully used seat-licensed features was non-empty before a check
        /// and differs after it.
        /// </summary>
        public event EventHandler SeatLicenseFreed;

        /// <summary>
        /// Raised after each move, delete, rename or creation of virtual OUs, and after a folder
        /// synchronization.
        /// </summary>
        public event EventHandler VirtualOUChanged;
        #endregion

        #region Fields
        private readonly IDomainManagerDataSource dataSource_;

        /// <summary>
        /// Not set by the constructor. It is assigned through ClientNotifier and used by
        /// BeginNotification_.
        /// </summary>
        private IClientNotification clientNotifier_;

        private readonly IClientManager clientManager_;

        private readonly IDomainObjectResolver resolver_;

        private readonly IAuthenticationManager authenticationMgr_;

        private readonly IOTPManager otpManager_;

        private readonly ILicensingInfo licensingInfo_;

        private readonly Tracer tracer_;

        /// <summary>
        /// Row cap for grid queries. It stays 0 until DomainGridRowsLimit is set, and in that state
        /// the queries request a single row.
        /// </summary>
        private int domainGridRowsLimit_;

        /// <summary>
        ///	The behavior of the deleting mechanism
        ///	false - the 'Not in domain' folder that doesn't contain any machine is automatically
        ///	deleted
        ///	true  - not to delete the 'Not in domain' folder
        ///	NOTE:Should be used in Manager scenario only, and it's a global configuration
        ///	Not to be effected per user/group
        /// </summary>
        private readonly bool doNotArchiveDeleted_ = false;

        #endregion

        #region Constructors
        public DomainManagerServer(IDomainManagerDataSource dataSource,
            IClientManager clientManager,
            IDomainObjectResolver resolver,
            IAuthenticationManager authenticationMgr,
            IOTPManager otpManager,
            ILicensingInfo licensingInfo,
            Tracer tracer,
            bool doNotArchiveDeleted)
        {
            /* validate arguments */
            ArgumentGuard.NotNull(dataSource, "dataSource");
            // Every service except tracer is checked for null. doNotArchiveDeleted is later passed
            // to each Not-in-domain delete.
            ArgumentGuard.NotNull(clientManager, "clientManager");
            ArgumentGuard.NotNull(resolver, "resolver");
            ArgumentGuard.NotNull(authenticationMgr, "authenticationMgr");
            ArgumentGuard.NotNull(otpManager, "otpManager");
            ArgumentGuard.NotNull(licensingInfo, "licensingInfo");

            /* store inputs */
            dataSource_ = dataSource;
            clientManager_ = clientManager;
            resolver_ = resolver;
            authenticationMgr_ = authenticationMgr;
            otpManager_ = otpManager;
            licensingInfo_ = licensingInfo;
            tracer_ = tracer;
            doNotArchiveDeleted_ = doNotArchiveDeleted;
        }
        #endregion

        #region Properties
        public IClientNotification ClientNotifier {
            get { return clientNotifier_; }
            set { clientNotifier_ = value; }
        }
        #endregion

        #region Public methods
        public void NotifyClients(ClientNotifications message, uint[] dnPks)
        {
            // Host names accessible under the given container keys. When none are found, nothing
            // is sent.
            IList hosts = dataSource_.GetAllAccessibleHostNames(dnPks);
            BeginNotification_(message, hosts);
        }

        public void ValidateClients(string[] hostNames, uint[] dnPks)
        {
            // The search runs with no row cap, so the row count reflects every match and not one
            // page.
            TextHostInfoSearchOptions searchOptions = 
                new TextHostInfoSearchOptions(dnPks, hostNames);

            // Not allow the remark to process paging, because we need to find out 
            // if the banged client are part of the requested search
            DataTable table = GetAllExtendedHosts_(
                searchOptions, int.MaxValue);
            // Every name must match a row. For example, 3 names and 2 rows abort the operation.
            if(table.Rows.Count != hostNames.Length)
            {
                throw new SOperationAbortedException(
                    Errors.THERE_ARE_NOT_VALIDATE_CLIENT,
                    new object[0]);
            }
        }
        public void NotifyClients(ClientNotifications message, string[] hostNames)
        {
            IList hosts = dataSource_.GetAllAccessibleHostNames(hostNames);
            BeginNotification_(message, hosts);
        }
        /// <summary>
        /// Each DeleteNotInDomainClients overload deletes through the data source. Only when at
        /// least one client was removed does it go on to refresh seat-license state and raise the
        /// events.
        /// </summary>
        public int DeleteNotInDomainClients(uint containerId)
        {
            int deletedCount = dataSource_.DeleteNotInDomainClients(containerId,
                doNotArchiveDeleted_);
            if (deletedCount > 0)
            {
                RefreshSeatLicenses_();
            }
            return deletedCount;
        }

        public int DeleteNotInDomainClients(uint[] hostPKeys)
        {
            int deletedCount = dataSource_.DeleteNotInDomainClients(hostPKeys,
                doNotArchiveDeleted_);
            if (deletedCount > 0)
            {
                RefreshSeatLicenses_();
            }
            return deletedCount;
        }

        public int DeleteNotInDomainClients(string[] hostNames)
        {
            int deletedCount = dataSource_.DeleteNotInDomainClients(hostNames,
                doNotArchiveDeleted_);
            if (deletedCount > 0)
            {
                RefreshSeatLicenses_();
            }
            return deletedCount;
        }

        public int DeleteNotInDomainClients(bool recursive)
        {
            int deletedCount = dataSource_.DeleteNotInDomainClients(recursive,
                doNotArchiveDeleted_);
            if (deletedCount > 0)
            {
                RefreshSeatLicenses_();
            }
            return deletedCount;
        }       

        public void UpdateClient(ClientInformation client)
        {
            clientManager_.UpdateClient(client);
        }

        /// <summary>
        /// Write-only. Callers read it back only through the limitCount outputs of the grid
        /// queries.
        /// </summary>
        public int DomainGridRowsLimit
        {
            set { this.domainGridRowsLimit_ = value; }
        }

        /// <summary>
        /// An empty allowedContainers list gives Contained. Otherwise a container-type entity is
        /// Contained when it is listed itself, and a user, group or computer when its parent
        /// container is listed. A container that isn't listed is Affecting when
        /// CompartmentalizationUtils.IsAffecting accepts its children. Everything else is Outside.
        /// </summary>
        public CompartmentalizationStatus GetCompartmentalizationStatus(uint entityID, List<uint> allowedContainers,
            DirectoryObject.ObjectType entityType)
        {
            if (IsContained_(allowedContainers, entityID, entityType))
                return CompartmentalizationStatus.Contained;
            
            if (IsAffecting_(allowedContainers, entityID, entityType))
                return CompartmentalizationStatus.Affecting;

            return CompartmentalizationStatus.Outside;
        }

        /// <summary>
        /// The checks run in order. The client must exist, its container must be Contained in the
        /// allowed list, and ValidateHostName_ must accept the host. Only then is the OTP manager
        /// asked for the next password hash and sequence index.
        /// </summary>
        public void GetNextOTP(
            string hostName, string note, OTPTimePeriods timePeriod, 
            int expirationDurationInDays, List<uint> allowedContainers,
            out byte[] pwdHash, out int sequenceIndex)
        {
            // ClientID
            string clientID = dataSource_.GetClientId(hostName);
            if(clientID == null)
            {
                throw new SOperationAbortedException(Errors.CLIENT_NOT_FOUND,
                    "Client {0} not found.", hostName);
            }

            // Check compratmentalization
            string dn, ou, pcn;
            uint containerPk;
            bool isInDomain;
            // Only containerPk is used from this call. The other outputs are discarded.
            dataSource_.GetInfoForComputer(
                hostName, out dn, out ou, out containerPk, out pcn, out pcn,
                out pcn, out isInDomain);

            // Passing the container flags makes IsContained_ compare containerPk with the list
            // directly instead of looking up a parent.
            CompartmentalizationStatus status =  GetCompartmentalizationStatus(containerPk, allowedContainers,
                DirectoryObject.ObjectType.Container | DirectoryObject.ObjectType.OrganizationUnit |
                DirectoryObject.ObjectType.Organization);
            if (status != CompartmentalizationStatus.Contained)
                throw new SOperationAbortedException(Errors.COMPARTMENTALIZATION_ACCESS_DENIED, "The user is not allowed to perform actions on the host {0}", hostName);

            ValidateHostName_(hostName, allowedContainers);
            
            otpManager_.GetNextOTP(clientID, note, timePeriod, expirationDurationInDays,
                out pwdHash, out sequenceIndex);
        }


        public DirectoryObject[] GetOrganizationHierarchy(uint[] filter, IDictionary<LevelType, bool> levelTypes)
        {
            return dataSource_.GetOrganizationHierarchy(filter, levelTypes);
        }

        public DataTable GetAllExtendedHosts(
            DnPkHostInfoSearchOptions searchOptions, out int limitCount)
        {
            limitCount = domainGridRowsLimit_;

            // One row more than the limit is requested. A table holding limitCount + 1 rows
            // therefore shows the caller, who also receives limitCount, that more matches exist
            // than the grid shows.
            DataTable table = GetAllExtendedHosts_(searchOptions, limitCount + 1);

            // Date values are passed through RemotingUtils.FixDateTimeValues before the table is
            // returned, as in the other grid queries.
            RemotingUtils.FixDateTimeValues(table);

            return table;
        }

        public DataTable GetAllDirectoryObjectsByPaths(UInt32[] dnPks,
            DirectoryObject.ObjectType filter, out int limitCount)
        {
            limitCount = domainGridRowsLimit_;
            // Returns null, not an empty table, when the filter is None or no containers are
            // given. limitCount is still set in that case.
            if (filter == DirectoryObject.ObjectType.None ||
                dnPks.Length == 0)
            {
                return null;
            }
            DataTable table = dataSource_.GetAllDirectoryObjectsByPaths(dnPks,
                filter, limitCount + 1);
            RemotingUtils.FixDateTimeValues(table);
            return table;
        }

        public DataTable GetAllDirectoryObjectsByNames(
            IList names, UInt32[] dnPks, bool exactMatch, 
            DirectoryObject.ObjectType filter, out int limitCount)
        {
            // The caller's list is rewritten in place, with each name formatted for an LDAP
            // search. This happens even when the method then returns null.
            for (int i = 0; i < names.Count; i++)
            {
                names[i] = LdapUtils.FormatForSearch(names[i].ToString());
            }

            limitCount = domainGridRowsLimit_;
            if (filter == DirectoryObject.ObjectType.None ||
                names.Count == 0)
            {
                return null;
            }
            DataTable table = dataSource_.GetAllDirectoryObjectsByNames(names,
                exactMatch, filter, dnPks, limitCount + 1);
            RemotingUtils.FixDateTimeValues(table);

            return table;
        }

        /// <summary>
        /// Returns the domain object identifier of the logged in user
        /// </summary>
        /// <param name="name">SID of the logged in user</param>
        /// <param name="paths">output - the domain object identifier of the user + 
        /// the domain object identifiers of the objects in 
        /// which he is contained, including the domain object identifier of 
        /// the default DO User folder ('Users'), if the user isn't a group member</param>
        /// <param name="pathTypes">output - the domain object types of the objects contained 
        /// in 'paths'</param>
        /// <param name="groups">output - the domain object identifiers of the groups 
        /// which the user is member of</param>
        /// <returns>The domain object identifier of the logged in user</returns>
        public UInt32 GetDomainInfoForUser(string name, out UInt32[] paths,
            out UInt32[] pathTypes, out UInt32[] groups)
        {
            return resolver_.GetDomainInfoForUser(
                name, out paths, out pathTypes, out groups);
        }

        /// <summary>
        /// The same as the GetDomainInfoForUser but with parameter of type SID and not a name
        /// </summary>
        /// <param name="name">SID of the user</param>
        /// <param name="paths">output - the domain object identifier of the user + 
        /// the domain object identifiers of the objects in 
        /// which he is contained, including the domain object identifier of 
        /// the default DO User folder ('Users'), if the user isn't a group member</param>
        /// <param name="pathTypes">output - the domain object types of the objects contained 
        /// in 'paths'</param>
        /// <param name="groups">output - the domain object identifiers of the groups 
        /// which the user is member of</param>
        /// <returns>The domain object identifier of the logged in user</returns>
        public UInt32 GetDomainInfoForUserBySID(string name, out UInt32[] paths,
            out UInt32[] pathTypes, out UInt32[] groups)
        {
            return resolver_.GetDomainInfoForUserBySID(
                name, out paths, out pathTypes, out groups);
        }

        /// <summary>
        /// Returns the domain object identifier of a computer by its NetBIOS name + 
        /// the domain object identifiers of the objects in which the computer is contained
        /// </summary>
        /// <param name="name">The computer NetBIOS name</param>
        /// <param name="paths">output - the domain object identifier of the computer + 
        /// the domain object identifiers of the objects in which it is contained</param>
        /// <param name="pathTypes">output - the domain object types of the objects contained 
        /// in 'paths'</param>
        /// <param name="groups">output - the domain object identifiers of the groups 
        /// it is member of</param>
        /// <returns>The domain object identifier of the computer</returns>
        public UInt32 GetDomainInfoForComputer(string name, out UInt32[] paths,
            out UInt32[] pathTypes, out UInt32[] groups)
        {
            return resolver_.GetDomainInfoForComputer(
                name, out paths, out pathTypes, out groups);
        }

        /// <summary>
        /// Returns the domain object identifier of the user by his SAM name
        /// </summary>
        /// <param name="userName">The SAM name of the user</param>
        /// <returns>The domain object identifier of the user</returns>
        public UInt32 GetUserIdByName(string userName)
        {
            return resolver_.GetUserIdByName(userName);
        }

        /// <summary>
        /// Returns the domain object identifier of the user by his SID
        /// </summary>
        /// <param name="userSID">The SID of the user</param>
        /// <returns>The domain object identifier of the user</returns>
        public UInt32 GetUserIdBySID(string userSID)
        {
            return resolver_.GetUserIdBySID(userSID);
        }

        public UInt32 GetComputerId(string name)
        {
            return resolver_.GetComputerId(name);
        }

        /// <summary>
        /// Returns the domain info about a container object by its domain object identifier
        /// </summary>
        /// <param name="containerID">The domain object identifier of the container</param>
        /// <param name="paths">output - the domain object identifiers of the objects in which
        /// the specified container is contained</param>
        /// <param name="dn">output - the distingushed name of the container (includes the full path)</param>
        public UInt32 GetDomainInfoForContainer(UInt32 containerID, out UInt32[] paths, out string dn)
        {
            return resolver_.GetDomainInfoForContainer(containerID, out paths, out dn);
        }
        
        /// <summary>
        /// types and pks are parallel arrays, so pks must hold at least as many entries as types.
        /// Users, groups and computers are checked by their parent container, and other types by
        /// their own key. ValidateContainers runs over all of them before any object is read, and
        /// names only reach the final query.
        /// </summary>
        public DirectoryObject[] GetDirectoryObjects(
            DirectoryObject.ObjectType[] types, UInt32[] pks, 
            List<uint> allAllowedContainers, string[] names)
        {
            int i = 0;
            List<UInt32> containers = new List<UInt32>();
            foreach(DirectoryObject.ObjectType type in types)
            {
                switch(type)
                {
                    case DirectoryObject.ObjectType.User:
                    case DirectoryObject.ObjectType.Group:
                    case DirectoryObject.ObjectType.Computer:
                        containers.Add(dataSource_.GetObjectContainer((uint)pks.GetValue(i), type));
                        break;
                    default:
                        containers.Add((uint)pks.GetValue(i));
                        break;
                }
                ++i;
            }
            CompartmentalizationUtils.ValidateContainers(allAllowedContainers,
                containers.ToArray());

            return dataSource_.GetDirectoryObjects(types, pks, names);
        }

        public int CalculateDistanceFromOU(
            uint entityPk, DirectoryObject.ObjectType userOrComputer, uint ouPk)
        {
            return resolver_.CalculateDistanceFromOU(entityPk, userOrComputer, ouPk);
        }

        #region VirtualOU group

        public int MoveClientsIntoVirtualOU(uint[] pks, uint dnPk)
        {
            int rowsEffected;
            // The virtual OU lock is held across the move and the VirtualOUChanged event, so
            // handlers run while it is still held.
            using (ILock dnNameLock = dataSource_.GetVirtualOULock())
            {
                rowsEffected = dataSource_.MoveClientsIntoVirtualOU(pks, dnPk);
                OnVirtualOUChanged_();
            }
            return rowsEffected;
        }

        public void DeleteVirtualOUs(uint[] dnPks)
        {
            // The deletion and the event both happen under the virtual OU lock.
            using (dataSource_.GetVirtualOULock())
            {
                dataSource_.DeleteVirtualOUs(dnPks);
                OnVirtualOUChanged_();
            }
        }

        public void RenameVirtualOU(uint dnPk, string newName)
        {
            // Names longer than 64 characters, or failing LdapUtils.IsValidNameFormat, are
            // rejected before the data source is touched. For example, a 65-character name throws
            // ArgumentOutOfRangeException.
            if (newName.Length > 64)
                throw new ArgumentOutOfRangeException(string.Format("OU name should not exceed {0} characters", 64));
                
            if (!LdapUtils.IsValidNameFormat(newName))
                throw new System.FormatException("Invalid name format");
            dataSource_.RenameVirtualOU(dnPk, newName);
            OnVirtualOUChanged_();
        }

        public DirectoryObject CreateVirtualOU(string name)
        {
            // Applies the same 64-character and format checks as RenameVirtualOU. The import code
            // catches these exceptions and logs a failed OU creation.
            if (name.Length > 64)
                throw new ArgumentOutOfRangeException(string.Format("OU name should not exceed {0} characters", 64));

            if (!LdapUtils.IsValidNameFormat(name))
                throw new System.FormatException("Invalid name format");

            DirectoryObject dnObject = dataSource_.CreateVirtualOU(name);
            OnVirtualOUChanged_();

            return dnObject;
        }

        /// <summary>
        /// Imports every .csv file in the folder under one virtual OU lock. foundErrors becomes
        /// true if any file reports an error. VirtualOUChanged is raised once at the end, in
        /// addition to any raised when a file creates a new OU. An exception thrown while reading a
        /// file isn't caught here and ends the loop.
        /// </summary>
        public void SynchronizeVirtualOUsFromFolder(string folderPath, string logFilePath, out bool foundErrors)
        {
            foundErrors = false;

            using (dataSource_.GetVirtualOULock())
            {
                string[] files = Directory.GetFiles(folderPath, string.Format("*.{0}", "csv"));

                foreach (string fileName in files)
                {
                    StringBuilder logBuilder = new StringBuilder();
                    bool foundErrorsInFile;
                    ImportVirtualOUFromFile_(fileName, logBuilder, out foundErrorsInFile);
                    foundErrors = foundErrors || foundErrorsInFile;
                    // The log is written per file, so entries for earlier files are already saved
                    // if a later file throws.
                    File.AppendAllText(logFilePath, logBuilder.ToString());
                }

                OnVirtualOUChanged_();
            }
        }
        #endregion

        #region Unserve
        private void OnServedClientsFlushed_()
        {
            if (ServedClientsFlushed != null)
            {
                ServedClientsFlushed(this, EventArgs.Empty);
            }
        }

        private void OnSeatLicenseFreed_()
        {
            if (SeatLicenseFreed != null)
            {
                SeatLicenseFreed(this, EventArgs.Empty);
            }
        }

        private void OnVirtualOUChanged_()
        {
            if (VirtualOUChanged != null)
            {
                VirtualOUChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The fully used feature set is captured before unserving so it can be compared
        /// afterwards. For example, with 10 seats and 10 served clients a feature is full.
        /// Unserving 2 leaves 8 of 10, so the set changes and SeatLicenseFreed is raised.
        /// </summary>
        public int UnserveClientsByDN(uint[] dnPks)
        {
            ApplicationFeatures fullyUsedFeatures = CheckForFullyUsedFeatures_();
            
            // Blocked agent registrations for these containers are removed before the data source
            // unserves the clients.
            authenticationMgr_.UnregisterBlocked(dnPks, AuthenticatorType.Agent);
            int unserveCount = dataSource_.UnserveClientsByDN(dnPks);
            if (unserveCount > 0)
            {
                OnServedClientsFlushed_();
                if ((fullyUsedFeatures != ApplicationFeatures.None) &&
                    (fullyUsedFeatures != CheckForFullyUsedFeatures_()))
                {
                    tracer_.Info("Unserving clients freed seats for fully used licenses - raising server snapshot");
                    OnSeatLicenseFreed_();    
                }
            }
            return unserveCount;
        }

        public int UnserveClientsByHostNames(IList names, UInt32[] dnPks, bool blockedOnly)
        {
            // With blockedOnly set, only blocked agent registrations for the names are removed.
            // Otherwise each name is unregistered as an agent, with an empty second argument.
            // Unserving and event raising then follow the same steps as UnserveClientsByDN.
            ApplicationFeatures fullyUsedFeatures = CheckForFullyUsedFeatures_();
            //empty pass unregisters ALL blocked for confPolicy
            if (blockedOnly)
            {
                authenticationMgr_.UnregisterBlocked(names, AuthenticatorType.Agent);            
            }            
            else
            {
                foreach(string name in names)
                {
                    authenticationMgr_.Unregister(name, string.Empty, 
                        AuthenticatorType.Agent);
                }
            }
            
            {
                int unserveCount = dataSource_.UnserveClientsByHostNames(names, dnPks);
                if (unserveCount > 0)
                {
                    OnServedClientsFlushed_();
                    if ((fullyUsedFeatures != ApplicationFeatures.None) &&
                        (fullyUsedFeatures != CheckForFullyUsedFeatures_()))
                    {
                        tracer_.Info("Unserving clients freed seats for fully used licenses - raising server snapshot");
                        OnSeatLicenseFreed_();
                    }
                }
                return unserveCount;
            }
        }
        #endregion

        #region IDisposable Members

		/// <summary>
		/// Only the resolver, the OTP manager and the data source are disposed here, in that order.
		/// </summary>
		public void Dispose()
		{	
			resolver_.Dispose();
			otpManager_.Dispose();
			dataSource_.Dispose();

            tracer_.Info("DomainManager disposed");
		}

		#endregion
		
        #endregion

		#region Internal methods
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void BeginNotification_(
            ClientNotifications message, IList hosts)
        {
            // An empty host list returns before clientNotifier_ is used, so no notifier is needed
            // in that case.
            if (hosts.Count == 0)
            {
                return;
            }
            clientNotifier_.BeginNotificationDistribution(message, hosts);
        }

	    #region Unserve methods
        /// <summary>
        /// Called only after a delete removed at least one client. It raises ServedClientsFlushed,
        /// then raises SeatLicenseFreed when the fully used feature set was non-empty and changed
        /// between the two checks.
        /// </summary>
        private void RefreshSeatLicenses_()
        {
            ApplicationFeatures fullyUsedFeatures = CheckForFullyUsedFeatures_();
            OnServedClientsFlushed_();
            if ((fullyUsedFeatures != ApplicationFeatures.None) &&
                (fullyUsedFeatures != CheckForFullyUsedFeatures_()))
            {
                tracer_.Info("Deleting Not In Domain clients freed seats for fully used licenses - raising server snapshot");
                OnSeatLicenseFreed_();
            }
        }

        #region Compartmentalization
        /// <summary>
        /// Returns true for an empty list. For container-type entities it fetches the children from
        /// the data source and asks CompartmentalizationUtils.IsAffecting. Users, groups, computers
        /// and other types are never Affecting.
        /// </summary>
        private bool IsAffecting_(List<uint> allowedContainers, uint entityID,
            DirectoryObject.ObjectType entityType)
        {
            // quick bypass - default if user has no restrictions
            if (allowedContainers.Count == 0)
                return true;

            uint[] containersToCheck;
            if ((entityType & (DirectoryObject.ObjectType.Container | DirectoryObject.ObjectType.OrganizationUnit |
                                DirectoryObject.ObjectType.Organization)) != 0)
            {
                dataSource_.GetContainerChildren(entityID, out containersToCheck);
            }
            else
            {
                return false;
            }
            return CompartmentalizationUtils.IsAffecting(allowedContainers, containersToCheck);
        }

        /// <summary>
        /// Container-type entities are matched by their own id, and other types by the container
        /// the data source reports as their parent.
        /// </summary>
        private bool IsContained_(List<uint> allowedContainers, uint entityID,
            DirectoryObject.ObjectType entityType)
        {
            // quick bypass - default if user has no restrictions
            if (allowedContainers.Count == 0)
                return true;

            if ((entityType & (DirectoryObject.ObjectType.Container |
                DirectoryObject.ObjectType.OrganizationUnit | DirectoryObject.ObjectType.Organization)) != 0)
            {
                return allowedContainers.Contains(entityID);
            }
            uint entityParent = dataSource_.GetObjectContainer(entityID, entityType);           
            return allowedContainers.Contains(entityParent);
        }
        #endregion

	    #endregion

        #region OTP methods
        /// <summary>
        /// Builds a flag set of features that are licensed, seat-based, have a non-zero seat count
        /// and have at least as many served clients as seats. For example, 5 seats with 5 served
        /// clients sets the flag, but 5 seats with 4 does not. A seat count of 0 is never full.
        /// </summary>
        private ApplicationFeatures CheckForFullyUsedFeatures_()
        {
            ApplicationFeatures fullyUsedFeatures = ApplicationFeatures.None;

            foreach (ApplicationFeatures f in ApplicationFeaturesFactory.GetAllFeatures())
            {
                string featureName = f.ToString();
                if (licensingInfo_.IsFeatureSupported(featureName)
                    && licensingInfo_.IsFeatureWithSeats(featureName))
                {
                    uint serversClientsCount = (uint)dataSource_.GetServedClientsCount(f);
                    int featureLicenseCount =
                        licensingInfo_.GetFeatureSeatsCount(featureName);
                    if ((featureLicenseCount != 0) && serversClientsCount >= featureLicenseCount)
                    {
                        fullyUsedFeatures |= f;
                    }
                }
            }
            return fullyUsedFeatures;
        }

        /// <summary>
        /// Runs an uncapped search for this one host, limited to the allowed containers.
        /// </summary>
        private void ValidateHostName_(string hostName, System.Collections.Generic.List<uint> allowedContainers)
        {
            IList hosts = new ArrayList();

            hosts.Add(hostName);
            string clientId = dataSource_.GetClientId(hostName);
            TextHostInfoSearchOptions searchOptions =
                new TextHostInfoSearchOptions(allowedContainers.ToArray(), hosts);

            // Not allow the remark to process paging, because we need to find out 
            // if the banged client are part of the requested search
            DataTable table = GetAllExtendedHosts_(
                searchOptions, int.MaxValue);

            // A client id starting with CLIENT_ID_, in any case, is rejected as not served before
            // the compartment check.
            if (clientId.ToUpper().StartsWith("CLIENT_ID_"))
            {
                throw new SOperationAbortedException(Errors.INVALID_CLIENT,
                    "{0} is not a served client", hostName);
            }
            // Zero rows means the host lies outside the allowed containers.
            if (table.Rows.Count == 0)
            {
                tracer_.Warning("OTP request for a client that is outside allowed compartment '{0}'",
                        hostName);
                throw new SOperationAbortedException(Errors.COMPARTMENTALIZATION_ACCESS_DENIED,
                    "Access denied (compartmentalization) for '{0}'", hostName);
            }
        }
        #endregion

        #region IMPORT VIRTUAL_OU

        /// <summary>
        /// The file name without its extension names the virtual OU. The whole file is one
        /// comma-separated list of computer names, and each name is trimmed. Empty files are logged
        /// and skipped.
        /// </summary>
        private void ImportVirtualOUFromFile_(
            string fileName, StringBuilder logBuilder, out bool foundErrors)
        {
            foundErrors = false;

            string textFromFile = File.ReadAllText(fileName);
            string fileNameWithoutExt = FileUtils.GetFileNameWithoutExtension(fileName);

            logBuilder.AppendLine(string.Format("\nProcess file {0}...", fileName));

            if (String.IsNullOrEmpty(textFromFile))
            {
                logBuilder.AppendLine("The file doesn't contain any data, ignored");
                return;
            }

            uint ouPk;
            // A null result means no OU of that name exists, so one is created. Otherwise the
            // first returned key is used.
            uint[] dnPks = dataSource_.GetContainerPKs(fileNameWithoutExt, true);
            if ((dnPks == null))
            {
                try
                {
                    DirectoryObject dnObject = this.CreateVirtualOU(fileNameWithoutExt);
                    ouPk = dnObject.Id;
                    logBuilder.AppendLine(string.Format("OU {0} created.", fileNameWithoutExt));
                }
                catch (Exception ex)
                {
                    logBuilder.AppendLine("Error while creating Virtual OU.");
                    logBuilder.AppendLine("No machines have been imported to this OU.");
                    tracer_.Warning(ex, "Failed Import machines from file {0}", fileName);
                    foundErrors = true;
                    return;
                }
            }
            else
            {
                ouPk = dnPks[0];
                logBuilder.AppendLine(string.Format("OU {0} already exists.", fileNameWithoutExt));

            }

            string[] computerNames = textFromFile.Split(',');
            foreach (string name in computerNames)
            {
                bool foundErrorsInCurComputer;
                ImportComputerToVirtualOU_(logBuilder, ouPk, name.Trim(), out foundErrorsInCurComputer);
                foundErrors = foundErrors || foundErrorsInCurComputer;
            }
        }

        private void ImportComputerToVirtualOU_(StringBuilder logBuilder, uint virtualOuId, string computerName, out bool foundErrors)
        {
            try
            {
                foundErrors = false;
                // Blank names, left by trailing or doubled commas, are skipped silently.
                if (string.IsNullOrEmpty(computerName))
                {
                    return;
                }
                object curOuID = dataSource_.GetClientInformationByName("DN", computerName);
                // A null container means the computer is unknown, so it is inserted directly into
                // the virtual OU.
                if (curOuID == null)
                {
                    string clientName = String.Empty;
                    dataSource_.InsertClient(computerName, AgentTypes.NotDefined, 
                        computerName, virtualOuId, ref clientName);					
                    logBuilder.AppendLine(string.Format("Machine {0} created.", computerName));
                }
                else
                {
                    uint currentOuId = Convert.ToUInt32(curOuID);
                    // A client under container 2 is moved into the virtual OU and logged as coming
                    // from Not-In-Domain. A client already in another OU is left in place and
                    // counts as an error. A client already in this OU is only logged.
                    if (currentOuId == 2)
                    {
                        object clientPk = dataSource_.GetClientInformation("PK", computerName);
                        dataSource_.MoveClientsIntoVirtualOU(new uint[] { Convert.ToUInt32(clientPk) }, virtualOuId);
                        logBuilder.AppendLine(string.Format("Machine {0} associated from Not-In-Domain.", computerName));
                    }
                    else if (currentOuId != virtualOuId)
                    {
                        logBuilder.AppendLine(string.Format("Machine {0} associated to different OU and therefore ignored.", computerName));
                        foundErrors = true;
                        return;
                    }
                    else
                    {
                        logBuilder.AppendLine(string.Format("Machine {0} already exists.", computerName));
                    }
                }
            }
            catch (Exception ex)
            {
                logBuilder.AppendLine(string.Format("Importing computer {0} has failed", computerName));
                tracer_.Warning(ex, "Importing computer {0} has failed", computerName);
                foundErrors = true;
            }
        }

        /// <summary>
        /// Shared by ValidateClients, ValidateHostName_ and GetAllExtendedHosts. Each caller
        /// chooses its own row cap.
        /// </summary>
        private DataTable GetAllExtendedHosts_(
            DnPkHostInfoSearchOptions searchOptions, int limitCount)
        {
            return dataSource_.GetAllExtendedHostsInfo(searchOptions,
                limitCount);
        }

        #endregion
		#endregion
    }
}
