using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// Delegate used when inserting a new client to find out what GUID to give it and what DN to associate it with
	/// </summary>
	/// <param name="hostName">The new client's host name</param>
	/// <returns>The client's GUID if it is known, null otherwise.</returns>
	/// <remarks>It is preferable to not return a GUID if there is any ambiguity at all about
	/// anything.</remarks>
	public delegate String GetClientGuidHandler(String hostName);

	/// <summary>
	/// Data access interface for Domain Managers
	/// </summary>
	public partial interface IDomainManagerDataSource : IDisposable
	{
		/// <summary>
		/// Retrieves the lock used for mass directory object updates
		/// </summary>
		ILock SynchronizationLock { get; }

		/// <summary>
		/// Return a selectable list of all containers
		/// </summary>
		/// <key_fields>ID, Path</key_fields> 
		/// <param name="syncLock">The lock object used for external synchronization</param>
		/// <returns>The selectable list of containers</returns>
		DataTable GetAllContainers(ILock syncLock);

		/// <summary>
		/// Updates containers
		/// </summary>
		/// <param name="containers">The containers to update</param>
		/// <param name="syncLock">The externally acquired lock object to use</param>
		/// <param name="markUnused">True to return entire containers list</param>
		/// <param name="clearCache">If true, invalidates the target client cache</param>
		/// <returns>returns true if cache was invalidated</returns>
		bool UpdateContainers(IEnumerable<DirectoryObject> containers, ILock syncLock, bool markUnused, bool clearCache);


		/// <summary>
		/// Updates a container name and dn
		/// </summary>
		/// <param name="containerID">The container's ID</param>
		/// <param name="containerName">The container's new name</param>
		/// <param name="dnName">The container's new LDAP distinguished name</param>
		void UpdateContainer(uint containerID, String containerName, String dnName);

		/// <summary>
		/// Updates groups
		/// </summary>
		/// <remarks><p><b>Non Overridable</b></p> 
		///	Clears the X-ref table every time, containers required to update the paths list of the groups</remarks>
		/// <param name="groups">The updated groups</param>
		/// <param name="containers">All containers and their paths</param>
		/// <param name="syncLock">The externally acquired lock object to use</param>
		/// <param name="markUnused">Return true if all policies should be port to valid, 
		///  even if they were valid before.</param>
		/// <returns>True if any group policies have been changed</returns>
		bool UpdateGroups(IEnumerable<DirectoryObject> groups, DataTable containers, ILock syncLock, bool markUnused);


		///<summary>
		/// Updates users
		///</summary>
		/// <param name="users">The user list.</param>
		/// <param name="containers">The containers</param>
		/// <param name="syncLock">The externally acquired lock object to use</param>
		/// <param name="markUnused">if true return all valid policies</param>
		/// <returns>True if any user policies have been changed</returns>
		bool UpdateUsers(IEnumerable<DirectoryObject> users, DataTable containers, 
			ILock syncLock, bool markUnused);


		/// <summary>
		/// Updates computers
		/// </summary>
		/// <param name="computers">The update computers</param>
		/// <param name="containers">All containers and their paths</param>
		/// <param name="syncLock">The externally acquired lock object to use</param>
		/// <param name="markUnused">if true return all valid policies</param>
		/// <returns>True if any comput policies have been changed</returns>
		bool UpdateComputers(IEnumerable<DirectoryObject> computers, DataTable 
			containers, ILock syncLock, bool markUnused);


		/// <summary>
		/// Updates users and computers groups to not in domain
		/// </summary>
		/// <param name="syncLock">The externally acquired lock object to use</param>
		/// <returns>The items count with empty group name</returns>
		int UpdateNotInDomainNames(ILock syncLock);

		/// <summary>
		/// Cleans the database from objects that weren't in the AD at the last run
		/// </summary>
		/// <param name="syncLock">The externally acquired lock object to use</param>
		/// <param name="keepDeadObjectsTypes">Dead objects of these type are not deleted (kept) in the database</param>
		void CleanDeadObjects(ILock syncLock, DirectoryObject.ObjectType keepDeadObjectsTypes);

		/// <summary>
		/// Gets the descendants of given container
		/// </summary>
		/// <param name="pk">The container PK</param>
		/// <param name="paths">The descendant container PKs</param>
		void GetContainerChildren(uint pk, out uint[] paths);

		///<summary>
		/// Returns a list of object paths for a given user name
		///</summary>
		///<param name="name">The user name</param>
		///<param name="fullDn">The user's full LDAP DN path</param>
		///<param name="dn">The last item from the dn path</param>
		///<param name="dnPk">The user object id</param>
		///<param name="paths">The comma separated paths list</param>
		///<param name="types">The corresponding type list</param>
		///<param name="groupsValid">True if the groups are valid, false if they aren't</param>
		///<param name="groups">The comma separated named groups list</param>
		///<returns>The user object ID</returns>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint GetInfoForUser(String name, out String fullDn, out String dn, out uint dnPk, 
			out String paths, out String types, out String groups, out bool groupsValid);


		///<summary>
		/// Returns basic object info for a given computer name
		///</summary>
		///<param name="name">The computer name</param>
		///<param name="fullDn">The computer's full LDAP DN path</param>
		///<param name="dn">The last item from the dn path</param>
		///<param name="dnPk">The computer object id</param>
		///<param name="paths">The comma separated paths list</param>
		///<param name="types">The corresponding type list</param>
		///<param name="groupsValid">True if the groups are valid, false if they aren't</param>
		///<param name="groups">The comma separated named groups list</param>
		///<returns>The computer object ID</returns>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint GetInfoForComputer(String name, out String fullDn, out String dn, out uint dnPk, 
			out String paths,  out String types, out String groups, out bool groupsValid);
	

		///<summary>
		/// Returns a list of object paths for a given container id
		///</summary>
		///<param name="objectID">The container id</param>
		///<param name="dn">The ended DN (last dot)</param>
		///<param name="paths">The comma separated paths list</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		void GetInfoForContainer(uint objectID, out string dn, 
			out string paths);


		/// <summary>
		/// Returns the pk of a container or containers by the name given full DN container name.
		/// <p><b>Should an exception be thrown if there are two containers with the same full name?</b></p>
		/// </summary>
		///<param name="containerName">The container (full path) name to query (Case Senesitive)</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint[] GetContainerPKs(string containerName);


		/// <summary>
		/// Returns the pk of a container or containers by the name given full DN container name.
		/// <p><b>Should an exception be thrown if there are two containers with the same full name?</b></p>
		/// </summary>
		///<param name="containerName">The container (full path) name to query (Case Senesitive)</param>
		/// <param name="virtualOuOnly">If true will return virtual OUs only.</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint[] GetContainerPKs(string containerName, bool virtualOuOnly);
		
		///<summary>
		/// Returns a list of object paths for a given user sid
		///</summary>
		///<param name="name">The user name</param>
		///<param name="fullDn">The user's full LDAP DN path</param>
		///<param name="dn">The last item from the dn path</param>
		///<param name="dnPk">The user object pk</param>
		///<param name="pathsString">The comma separated paths list</param>
		///<param name="typesString">The corresponding type list</param>
		///<param name="groupsValid">True if the groups are valid, false if they aren't</param>
		///<param name="groupsString">The comma separated named groups list</param>
		///<returns>The user object ID</returns>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint GetInfoForUserBySID(String name, out string fullDn, out string dn, out uint dnPk, out String pathsString,
			out String typesString,  out String groupsString, out bool groupsValid);


		/// <summary>
		/// Update the last generated paths for a given object by it's ID.
		/// </summary>
		///<param name="dnPk">The object PK.</param>
		///<param name="elements">The sids_names (path elements) list to set</param>
		///<param name="paths">The out calculated path record list</param>
		///<param name="types">the out corresponding type record list</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		void CalculateAndUpdatePaths(uint dnPk, IList elements, out uint[] paths, out uint[] types);

		/// <summary>
		/// Update the last generated group paths for a given user by it's ID.
		/// </summary>
		///<param name="pk">The user ID.</param>
		///<param name="sids">the comma seprated group sid list</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint[] CalculateAndUpdateGroupsForUser(uint pk, string[] sids);


		/// <summary>
		/// Update the last generated group paths for a given computer by it's ID.
		/// </summary>
		///<param name="pk">The computer ID.</param>
		///<param name="sids">the comma seprated group sid list</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		uint[] CalculateAndUpdateGroupsForComputer(uint pk, string[] sids);

		/// <summary>
		/// Get the object names of some object by PK.
		/// </summary>
		/// <param name="types">The object types</param>
		/// <param name="pks">The PK values</param>
		/// <param name="names">The objects names.</param>
		/// <returns></returns>
		DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] types, uint[] pks, string[] names);

		/// <summary>
		/// Returns the number of clients currently served
		/// </summary>
		/// <returns>The number of currently served clienrs</returns>
		Int32 GetServedClientsCount();

		/// <summary>
		/// Returns the number of clients currently served
		/// </summary>
		/// <param name="feature">The feature to query</param>
		/// <returns>The number of currently served clienrs</returns>
		Int32 GetServedClientsCount(ApplicationFeatures feature);

		/// <summary>
		/// Gets the list of served clients
		/// </summary>
		/// <returns>The list of served clients</returns>
		IList GetServedClients();

		/// <summary>
		/// Gets the list of served clients of a feature
		/// </summary>
		/// <param name="feature">The feature to query</param>
		/// <returns>Returns the list of served clients</returns>
		IList<String> GetServedClients(ApplicationFeatures feature);

		/// <summary>
		/// Inserts a new served client to the end of the queue
		/// </summary>
		/// <param name="feature">The feature serving</param>
		/// <param name="clientId">The client ID</param>
		/// <param name="agentType">The client's agent type</param>
		/// <param name="hostName">The client's best guess as to the host name</param>
		/// <param name="limit">maximum number of served clients. 0 or less = no limit</param>
		/// <param name="callback">optional, will be called when it is necessary to obtain the client's GUID</param>
		/// <returns><B>True</B> if served, <B>false</B> if queued.</returns>
		[Throws(Errors.LocationNotFound, "Could not insert client")]
		bool ServeClient(ApplicationFeatures feature, String clientId, AgentTypes agentType, String hostName, Int32 limit, GetClientGuidHandler callback);

		/// <summary>
		/// Deletes the oldest load reporting clients to reach count clients. 
		/// </summary>
		/// <param name="feature">The feature serving</param>
		/// <param name="count">The required number of clients.</param>
		/// <returns>The number of rows deleted</returns>
		/// <key_fields>count</key_fields> 
		int UnserveOldClients(ApplicationFeatures feature, Int32 count);
		
		/// <summary>
		/// Deletes all clients by DN
		/// </summary>
		/// <param name="dnPks"></param>
		/// <key_fields>ContainerName</key_fields> 
		/// <returns>The number of rows deleted</returns>
		int UnserveClientsByDN(uint[] dnPks);

		/// <summary>
		/// Deletes all clients by DN
		/// </summary>
		/// <param name="names"></param>
		/// <param name="dnPks">Deleted clients container PKs</param>
		/// <key_fields>ContainerName</key_fields> 
		/// <returns>The number of rows deleted</returns>
		int UnserveClientsByHostNames(IList names, uint[] dnPks);



		///<summary>
		///Gets an OTP lock object. The object must be disposed to free the lock.
		///</summary>
		///<param name="clientId">The client name - can be combined with the date to allow a longer per-client queue</param>
		///<param name="timeout">The number of miliseconds until time-out.</param>
		/// <returns>The lock</returns>
		ILock GetOTPLock(String clientId, Int32 timeout);
		
		///<summary>
		///Gets the OTP initialization data. The object must be disposed to free the lock.
		///</summary>
		///<param name="clientId">The client name.</param>
		///<param name="timePeriodIndex">The time period index to poll</param>
		///<param name="initDate">The init date</param>
		///<param name="sequenceLength">The sequence lenght</param>
		///<param name="seed">The base 32 seed</param>
		///<param name="optLock">The client lock returned by GetOTPLock(). If null then lock verification will nt be done.</param>
		void GetOTPData(String clientId, Int32 timePeriodIndex, out Int32 sequenceLength, out String seed, out DateTime initDate, ILock optLock);


		///<summary>
		///Sets the OTP initialization data. 
		///</summary>
		///<param name="clientId">The client name.</param>
		///<param name="timePeriodIndex">The time period index to update</param>
		///<param name="sequenceLength">The sequence lenght</param>
		///<param name="seed">The base 32 seed</param>
		///<param name="note">An administration note to the OTP</param>
		///<param name="optLock">The client lock returned by GetOTPLock(). If null then lock verification will nt be done.</param>
		void UpdateOTPData(String clientId, Int32 timePeriodIndex, Int32 sequenceLength, String seed, String note, ILock optLock);

		///<summary>
		///Sets the OTP initialization data. 
		///</summary>
		///<param name="clientId">The client name.</param>
		/// <param name="initDate">All seeds share the same init date</param>
		///<param name="sequenceLengths">The sequence length array for each timePeriodIndex</param>
		///<param name="seeds">The base 32 seeds for each timePeriodIndex</param>
		/// <param name="optLock">The client lock returned by GetOTPLock(). If null then lock verification will nt be done.</param>
		void SetOTPData(String clientId, DateTime initDate, Int32[] sequenceLengths, String[] seeds, ILock optLock);

		///<summary>
		///Extends the DN paths of the given objects to hold also virtual OUs, 
		///and updates any virtual ou paths changed since last derivation
		///</summary>
		///<param name="dnPks">The DN pks.</param>
		///<remarks><p><b>Non Overridable</b></p></remarks>		
		///<returns>All containers in the path from returned containers to the root</returns>
		uint[] ExtendOUs(uint[] dnPks);

		/// <summary>
		/// Gets the direct parents of given containers
		/// </summary>
		/// <param name="dnPks">Containers to get the parents of</param>
		/// <returns>Containers IDs only, because the root is the only with no parent</returns>
		uint[] GetContainersParents(uint[] dnPks);

		/// <summary>
		/// Returns the parents of given objects
		/// </summary>
		///<remarks><p><b>Non Overridable</b></p></remarks>
		///<param name="tableName">The table name ("User", "Computer" or "Group").</param>
		/// <param name="where">User for condition</param>
		/// <returns>A datatable with columns ID, TypeID</returns>
		DataTable GetObjectParents(String tableName, IPredicate where);

		/// <summary>
		/// Gets the organization hierarchy tree (entire or partial) ready for trreview view
		/// </summary>
		/// <param name="levelTypes">An array fph the level types to omit</param>
		/// <param name="filter">An array of PKs to show (clients, managers or OUs). If it is empty all records returned.</param>
		/// <returns>The hierarchy</returns>
		DirectoryObject[] GetOrganizationHierarchy(uint[] filter, 
			IDictionary<LevelType, bool> levelTypes);

		///<summary>
		/// Updates the DN and ObjectGUID of a computer from its previous values to new values in Clients table
		/// Updates accroding to Client.GUID - equal to oldClientID - and sets it to be equal to newClientID
		/// Usually called when a new computer is found while syn'ing with AD
		///</summary>
		void UpdateComputerFromClientData(String oldClientID, String newClientID);


		/// <summary>
		/// Gets all Hostnames (or GUIDs) in the database, optionally filtering by given DN PKs
		/// </summary>
		/// <param name="dnPks">Optional DN path PKs to filter by</param>
		/// <returns>A list of host names</returns>
		IList GetAllAccessibleHostNames(uint[] dnPks);

		/// <summary>
		/// Gets all Hostnames (or GUIDs) in the database, optionally filtering by given host name
		/// </summary>
		/// <param name="hostNames">Optional host names to filter by</param>
		/// <returns></returns>
		IList GetAllAccessibleHostNames(String[] hostNames);

		/// <summary>
		/// Gets information about all hosts in the database
		/// </summary>
		/// <param name="options">Options</param>
		/// <param name="limit">Return top 'limit' results, 0 means get all (not only not-in-domain)</param>
		/// <returns>Information about all hosts</returns>
		/// <returns>A datatable with columns ID, DN, Name</returns>
		DataTable GetAllExtendedHostsInfo(DnPkHostInfoSearchOptions options, int limit);

		/// <summary>
		/// Gets directory objects (QTable; relevant column: name)
		/// </summary>
		/// <param name="dnPks">Can optionallt contain the PKs of containers to filter the results by this path</param>
		/// <param name="filter">Results type filter</param>
		/// <param name="limit">Number of records to return, 0 for all</param>
		/// <returns>The directory objects (QTable; relevant columns: id, guid, name)</returns>
		DataTable GetAllDirectoryObjectsByPaths(uint[] dnPks, 
			DirectoryObject.ObjectType filter, int limit);

		/// <summary>
		/// Gets directory objects begin with or exactly equal to given names
		/// </summary>
		/// <param name="names">Names (objects SIDs for groups) to filter by</param>
		/// <param name="exactMatch">True for exact match, False to allow wildcards</param>
		/// <param name="filter">Results type filter</param>
		/// <param name="dnPks">Can optionallt contain the PKs of containers to filter the results by this path</param>
		/// <param name="limit">Number of records to return, 0 for all</param>
		/// <returns></returns>
		DataTable GetAllDirectoryObjectsByNames(IList names, 
			bool exactMatch, DirectoryObject.ObjectType filter, uint[] dnPks, int limit);

		/// <summary>
		/// Gets the container of given entity
		/// </summary>
		/// <param name="entityID">ID (See Object_ID) of user, computer, group or container </param>
		/// <param name="type">The typeof of the entity</param>
		/// <returns>The containerID</returns>
		uint GetObjectContainer(uint entityID, DirectoryObject.ObjectType type);

		/// <summary>
		/// Gets the children containers inside given container PK
		/// </summary>
		/// <param name="containerDnPk">The container PK in the DN pks</param>
		/// <param name="includeRoot">Whether to return root itself.</param>
		/// <returns>
		/// The PKs of the children containers
		/// </returns>
		IList<uint> GetContainerChildren(uint containerDnPk, bool includeRoot);

		/// <summary>
		/// Inserts a new client. If it already exists, that client is marked as valid as well.
		/// </summary>
		/// <param name="clientId">The client ID</param>
		/// <param name="agentType">The client's agent type</param>
		/// <param name="hostName">The client's best guess as to the host name</param>
		/// <param name="guid">The client's guid (may not be known at this stage, and will therefore be null. If known,
		/// the provided reference will receive this value. If multiple potential hits, an empty string will be returned.</param>
		/// <returns>True if a new client was inserted, false otherwise.</returns>
		[Throws(Errors.LocationNotFound, "Could not insert client")]
		bool InsertClient(String clientId, AgentTypes agentType, String hostName, ref String guid);

		/// <summary>
		/// Inserts a new client with new pk.
		/// </summary>
		/// <param name="clientId">The client ID</param>
		/// <param name="agentType">The client's agent type</param>
		/// <param name="hostName">The client's best guess as to the host name</param>
		/// <param name="dnPk">The client's DN</param>
		/// <param name="guid">The client's guid (may not be known at this stage, and will therefore be null. If known,
		/// the provided reference will receive this value. If multiple potential hits, an empty string will be returned.</param>
		/// <returns>True if a new client was inserted, false otherwise.</returns>
		[Throws(Errors.LocationNotFound, "Could not insert client")]
		bool InsertClient(String clientId, AgentTypes agentType, String hostName, uint dnPk, ref String guid);

		/// <summary>
		/// Inserts a new user. If it already exists, that user is marked as valid as well.
		/// </summary>
		/// <param name="userId">The user ID</param>
		/// <param name="username">The user's name</param>
		/// <param name="guid">The user's guid (may not be known at this stage, and will therefore be null. If known,
		/// the provided reference will receive this value. If multiple potential hits, an empty string will be returned.</param>
		/// <remarks><p><b>Non Overridable</b></p></remarks>
		///<returns>True if a new user was inserted, false otherwise.</returns>
		[Throws(Errors.LocationNotFound, "Could not insert user")]
		bool InsertUser(String userId, String username, ref String guid);
		
		/// <summary>
		/// Reset the clients IDs and marks the logged status as unknown
		/// </summary>
		/// <param name="dnPks">Collection of DN paths where to reset computer IDs</param>
		void ResetClientIDs(uint[] dnPks);

		/// <summary>
		/// Reset the clients IDs and marks the logged status as unknown
		/// </summary>
		/// <param name="clientIDs">Collection of IDs to reset</param>
		void ResetClientIDs(IList clientIDs);

		/// <summary>
		/// Forces name resolution on clients to be using DNS. 
		/// </summary>
		/// <param name="objectNameList">Collection of names to reset</param>
		void ResetClientNames(IList objectNameList);

		/// <summary>
		/// Reset the clients IDs and marks the logged status as unknown
		/// </summary>
		/// <param name="userIDs">Collection of IDs to reset</param>
		void ResetUserIDs(IList userIDs);

		

		/// <summary>
		/// Gets the host's last load sequence number and changes it to the 
		/// new sequence number (if valid and expected values are supplied)
		/// </summary>
		/// <param name="clientId">The client to set the new sequence number for</param>
		/// <param name="sequenceNumber">The new sequence number</param>
		/// <param name="expectedSequenceNumber">The next expected sequence number (current known number plus one)</param>
		/// <returns>The host's last load sequence number</returns>
		[Throws(Errors.ParameterMissing, "Input client id is invalid")]
		uint GetAndSetLastSequenceNumber(String clientId, uint sequenceNumber, uint expectedSequenceNumber);

		/// <summary>
		/// Unserve the given client id (if exists)
		/// </summary>
		/// <param name="clientId">The client id</param>
		void UnserveClient(String clientId);

		/// <summary>
		/// Updates a client object
		/// </summary>
		/// <param name="client">The client object</param>
        [Throws(Errors.ParameterMissing, "Input client id is invalid")]
		void UpdateClient(ClientInformation client);

		/// <summary>
		/// Gets an attribute value of a client
		/// </summary>
		/// <param name="columnName">Columns</param>
		/// <param name="clientId">Client GUID</param>
		/// <returns>A value of the type corresponding to the column name or null if not found</returns>
		object GetClientInformation(string columnName, string clientId);

		/// <summary>
		/// Gets an attribute value of a client by its name.
		/// </summary>
		/// <param name="columnName">Columns</param>
		/// <param name="clientName">Client Name</param>
		/// <returns>A value of the type corresponding to the column name or null if not found</returns>
		object GetClientInformationByName(string columnName, string clientName);
		
		/// <summary>
		/// Gets client ID from domain object name
		/// </summary>
		/// <param name="hostName">Client host name</param>
		/// <returns>Client ID</returns>
		String GetClientId(String hostName);

		/// <summary>
		/// Gets client Policy ID from domain object name
		/// </summary>
		/// <param name="hostName">Client host name</param>
		/// <param name="machine">True for machine policy, false for user policy.</param>
		/// <returns>Client Policy ID</returns>
		String GetPolicyId(string hostName, bool machine);

		/// <summary>
		/// Gets Encryption file machine key from domain object name
		/// </summary>
		/// <param name="hostName"></param>
		/// <returns></returns>
		String GetEncryptionMachineKey(String hostName);

		/// <summary>
		/// Gets Encryption file secret1 from domain object name
		/// </summary>
		/// <param name="hostName"></param>
		/// <returns></returns>
		String GetEncryptionSecret1(String hostName);

		/// <summary>
		/// Gets the encryption user part I secret from a client.
		/// </summary>
		/// <param name="hostName"></param>
		/// <returns></returns>
		String GetEncryptionSecret2(String hostName);

        #region Deleting Stale Clients

        /// <summary>
        /// Delete all clients that are not-in-domain
        /// </summary>
        ///<param name="containerId">The container id from which clients will be deleted</param>
		/// <returns>The number of rows that were deleted</returns>
        int DeleteNotInDomainClients(uint containerId);

		/// <summary>
		/// Delete all clients that are not-in-domain.
		/// </summary>
		///<param name="hostPKeys">The PKs of hosts to delete</param>
		/// <returns>The number of rows that were deleted</returns>
		int DeleteNotInDomainClients(uint[] hostPKeys);

		/// <summary>
		/// Delete all clients that are not-in-domain.
		/// </summary>
		///<param name="hostNames">The names of hosts to delete</param>
		/// <returns>The number of rows that were deleted</returns>
		int DeleteNotInDomainClients(String[] hostNames);


		/// <summary>
		/// Delete all clients that are not-in-domain in container (we must keep it recursive for now)
		/// </summary>
		///<param name="recursive">Whether to delete recursively</param>
        /// <returns>The number of rows that were deleted</returns>
		int DeleteNotInDomainClients(bool recursive);

		#endregion

		#region Virtual OU management
		/// <summary>
		///Gets the lock to be used when moving clients in and out of virtual OUs
		///</summary>
		ILock GetVirtualOULock();

		/// <summary>
		/// Moves given clients to new virtual folder.
		/// </summary>
		/// <param name="pks">Clients PKs</param>
		/// <param name="dnPk">New DN PK</param>
		/// <returns>How many clients were moved to new OU.</returns>
		int MoveClientsIntoVirtualOU(uint[] pks, uint dnPk);

		/// <summary>
		/// Deletes given virtual OUs
		/// </summary>
		/// <param name="dnPks">The virtual OU DN PKs to delete</param>
		void DeleteVirtualOUs(uint[] dnPks);

		/// <summary>
		/// Renames given virtual OU
		/// </summary>
		/// <param name="dnPk">The virtual OU DN PK to rename</param>
		/// <param name="newName">The new virtual name of OU</param>
		void RenameVirtualOU(uint dnPk, String newName);

		/// <summary>
		/// Adds a new virtual OU to the database
		/// </summary>
		/// <param name="name">The new virtual OU</param>
		/// <returns>The container adde</returns>
		DirectoryObject CreateVirtualOU(String name);
		#endregion
	}

	/// <summary>
	/// Represents a lock object obtained by an external caller indicating that callr has any required locks (in order to handle deadlock). Allows isolated testing of code.
	/// </summary>
	public interface ILock : IDisposable
	{
		/// <summary>
		/// Gets the lock object's state
		/// </summary>
		Object State { get; } 
	}
}
