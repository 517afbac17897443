using System;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using System.Collections;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// Implements common functionality for retrieving domain information for both eDirectory and Active Directory
	/// </summary>
	public abstract class DomainObjectResolverBase : IDomainObjectResolver, IDisposable
	{
		#region Protected Nested Types

		/// <summary>
		/// An enumeration of query types
		/// </summary>
		protected enum QueryType
		{
			User,
			UserBySID,
			Computer,
			Container
		}

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// A constructor accepting a tracer and a datasource
		/// </summary>
		public DomainObjectResolverBase(Tracer tracer, IDomainManagerDataSource dataSource)
		{
			_tracer = tracer;
			_dataSource = dataSource;
		}

		#endregion

		#region IDomainObjectResolver

		/// <summary>
		/// Computes the domain information (path and groups) for a computer
		/// </summary>
		/// <param name="name">Computer name</param>
		/// <param name="paths">OUT parameter: Paths of the computer</param>
		/// <param name="pathTypes">OUT parameter: Types of each path in the 'paths' variable</param>
		/// <param name="groups">OUT Parameter: Group list for computer</param>
		/// <returns>Computer id</returns>
		public uint GetDomainInfoForComputer(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups)
		{
			_tracer.Debug(">>> GetDomainInfoForComputer {0}", name);

			try
			{
				// Computer names are reduced to their eDirectory typeless form before lookup; user
				// names are passed unchanged.
				return _GetDomainInfo(LdapUtils.ExtractEDirectoryTypeLessName(name),
								 QueryType.Computer, out paths, out pathTypes, out groups);
			}
			finally
			{
				_tracer.Debug("<<< GetDomainInfoForComputer {0}", name);
			}
		}

		/// <summary>
		/// Computes the domain information (path and groups) for a user
		/// </summary>
		/// <param name="name">User name</param>
		/// <param name="paths">OUT parameter: Paths of the user</param>
		/// <param name="pathTypes">OUT parameter: Types of each path in the 'paths' variable</param>
		/// <param name="groups">OUT Parameter: Group list for user</param>
		/// <returns>User id</returns>
		public uint GetDomainInfoForUser(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups)
		{
			_tracer.Debug(">>> GetDomainInfoForUser {0}", name);

			try
			{
				return _GetDomainInfo(name,
								 QueryType.User, out paths, out pathTypes, out groups);
			}
			finally
			{
				_tracer.Debug("<<< GetDomainInfoForUser {0}", name);
			}
		}

		/// <summary>
		/// Computes the domain information (path and groups) for a user given his SID
		/// </summary>
		/// <param name="name">User name</param>
		/// <param name="paths">OUT parameter: Paths of the user</param>
		/// <param name="pathTypes">OUT parameter: Types of each path in the 'paths' variable</param>
		/// <param name="groups">OUT Parameter: Group list for user</param>
		/// <returns>User id</returns>
		public uint GetDomainInfoForUserBySID(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups)
		{
			_tracer.Debug(">>> GetDomainInfoForUserBySID {0}", name);

			try
			{
				return _GetDomainInfo(name,
								 QueryType.UserBySID, out paths, out pathTypes, out groups);
			}
			finally
			{
				_tracer.Debug("<<< GetDomainInfoForUserBySID {0}", name);
			}
		}

		/// <summary>
		/// Gets a user domain id by user name
		/// 
		/// This method *does not* do an actual query in the directory provider
		/// </summary>
		/// <param name="userName">A user name</param>
		/// <returns>A valid domain id if found, 0 otherwise</returns>
		public uint GetUserIdByName(string userName)
		{
			_tracer.Debug(">>> GetUserIdByName {0}", userName);

			try
			{
				return GetDomainId_(userName, QueryType.User);
			}
			finally
			{
				_tracer.Debug("<<< GetUserIdByName {0}", userName);
			}
		}

		/// <summary>
		/// Gets a user domain id by user SID
		/// 
		/// This method *does not* do an actual query in the directory provider
		/// </summary>
		/// <param name="userSID">A user SID</param>
		/// <returns>A valid domain id if found, 0 otherwise</returns>
		public uint GetUserIdBySID(string userSID)
		{
			_tracer.Debug(">>> GetUserIdBySID {0}", userSID);

			try
			{
				return GetDomainId_(userSID, QueryType.UserBySID);
			}
			finally
			{
				_tracer.Debug("<<< GetUserIdBySID {0}", userSID);
			}
		}

		/// <summary>
		/// Gets a computer domain id by computer name
		/// 
		/// This method *does not* do an actual query in the directory provider
		/// </summary>
		/// <param name="name">A computer name</param>
		/// <returns>A valid domain id if found, 0 otherwise</returns>
		public uint GetComputerId(string name)
		{
			_tracer.Debug(">>> GetComputerId {0}", name);

			try
			{
				return GetDomainId_(name, QueryType.Computer);
			}
			finally
			{
				_tracer.Debug("<<< GetComputerId {0}", name);
			}
		}

		/// <summary>
		/// Computes the domain information (paths) for a container
		/// </summary>
		/// <param name="containerID">Container id</param>
		/// <param name="paths">OUT parameter: Paths of the container</param>
		/// <param name="dn">OUT parameter: Directory Distinguished Name</param>
		/// <returns>Container id</returns>
		[Throws(Errors.ConnectionError, "Error communicating with the directory provider")]
		[Throws(Errors.InternalError, "An internal error occurred while getting information")]
		public uint GetDomainInfoForContainer(uint containerID, out uint[] paths, out string dn)
		{
			_tracer.Debug(">>> GetDomainInfoForContainer {0}", containerID.ToString());
			try
			{
				return _GetDomainInfo(containerID,
								 QueryType.Container, out paths, out dn);
			}
			finally
			{
				_tracer.Debug("<<< GetDomainInfoForContainer {0}", containerID.ToString());
			}
		}

		/// <summary>
		/// Gets DirectoryObject instances from named objects, using pks in the database, if possible
		/// </summary>
		/// <param name="types">Types of the objects</param>
		/// <param name="pks">pks if retrieved already (User/Computer) or 0 if not</param>
		/// <param name="names">Names of the objects</param>
		/// <returns>An array of DirectoryObjects</returns>
		public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] types, uint[] pks, string[] names)
		{
			_tracer.Debug(">>> GetDirectoryObjects");

			try
			{
				return _dataSource.GetDirectoryObjects(types, pks, names);
			}
			finally
			{
				_tracer.Debug("<<< GetDirectoryObjects");
			}
		}

		public void Dispose()
		{
			_dataSource.Dispose();
		}

		public int CalculateDistanceFromOU(uint entityPk, DirectoryObject.ObjectType userOrComputer, uint ouPk)
		{
			// Always 2, whatever the entity or OU.
			return 2;
		}

		#endregion

		#region Abstract Members

		/// <summary>
		/// Gets domain information given an LDAP dn
		/// </summary>
		/// <param name="name">name of an object (computer, or user)</param>
		/// <param name="queryType">type of object - user, computer or container</param>
		/// <param name="paths">OUT parameter: paths</param>
		/// <param name="types">OUT parameter: path types</param>
		/// <param name="groups">OUT parameter: groups</param>
		/// <returns></returns>
		protected abstract uint _GetDomainInfo(string name, QueryType queryType, out uint[] paths, out uint[] types, out uint[] groups);

		/// <summary>
		/// Gets domain information given an eDirectory dn
		/// </summary>
		/// <param name="name">name of an object (computer, or user)</param>
		/// <param name="queryType">type of object - user, computer or container</param>
		/// <param name="paths">OUT parameter: paths</param>
		/// <param name="types">OUT parameter: path types</param>
		/// <param name="groups">OUT parameter: groups</param>
		/// <returns></returns>
		protected abstract uint _GetDomainInfo(uint objectID, QueryType queryType, out uint[] paths, out string dn);

		/// <summary>
		/// Get the id of the object given its name and query type
		/// </summary>
		/// <param name="userOrComputerName">User/SID of the object</param>
		/// <param name="queryType">query type</param>
		/// <returns>An id that uniquely idnetifies the object in the domain system</returns>
		protected abstract uint GetDomainId_(string name, QueryType queryType);

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets computer/user info given query information from the database
		/// </summary>
		/// <param name="userOrComputerName">The SAM name of the user/computer</param>
		/// <param name="queryType">Type of the query (user/computer)</param>
		/// <param name="dn">out: the object DN</param>
		/// <param name="paths">out: the object paths</param>
		/// <param name="types">out: types of path entries</param>
		/// <param name="groups">out: the object groups</param>
		/// <returns>The id of the object</returns>
		protected uint _GetDomainInfoHelper(uint objectID, QueryType queryType, out uint dnPk, out uint[] paths, out string dn)
		{
			dnPk = 0;
			// Only container queries are accepted here; dnPk is left 0.
			if (queryType != QueryType.Container)
				throw new ArgumentOutOfRangeException("queryType", queryType, "Query type should be either computer or user");

			string pathsString;

			_dataSource.GetInfoForContainer(objectID, out dn, out pathsString);

			// The container's own id serves as the dn pk when paths have to be recalculated.
			_GetPaths(dn, objectID, pathsString, out paths);

			return objectID;
		}

		/// <summary>
		/// Gets only the id of an object (computer/user)
		/// </summary>
		/// <param name="name">The object name</param>
		/// <param name="queryType">Computer or User?</param>
		/// <returns>The object's pk</returns>
		protected uint GetDomainIdHelper_(string name, QueryType queryType)
		{
			uint dnPk;
			string pathsString, pathsTypesString, groupsString, fullDn, dn;
			bool groupsValid;

			return GetDomainInfoFromDataSource_(name, queryType, out dnPk, out pathsString, out pathsTypesString,
				out groupsString, out dn, out fullDn, out groupsValid);
		}

		/// <summary>
		/// Gets computer/user info given query information from the database
		/// </summary>
		/// <param name="userOrComputerName">The SAM name of the user/computer</param>
		/// <param name="queryType">Type of the query (user/computer)</param>
		/// <param name="dn">out: the object DN</param>
		/// <param name="paths">out: the object paths</param>
		/// <param name="types">out: types of path entries</param>
		/// <param name="groups">out: the object groups</param>
		/// <returns>The id of the object</returns>
		protected uint _GetDomainInfoHelper(string name, QueryType queryType, out uint dnPk, out uint[] paths, out uint[] types, out uint[] groups)
		{
			string pathsString, pathsTypesString, groupsString, fullDn, dn;
			bool groupsValid;

			// First get the domain info from the data source (database).
			uint pk = GetDomainInfoFromDataSource_(name, queryType, out dnPk, out pathsString, out pathsTypesString,
					out groupsString, out dn, out fullDn, out groupsValid);

			// Extract the group pks
			groups = _GetGroupMemberships(pk, fullDn, groupsValid, groupsString, queryType);

			// Extract the paths
			_GetPaths(dn, dnPk, pathsString, pathsTypesString, out paths, out types);

			// The first member of the pair is the domain/user id
			return pk;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Gets domain info from the data source
		/// </summary>
		/// <param name="name">Name of the object in either Caltavex SAM name format or SID format</param>
		/// <param name="queryType">Whether to search for a user/computer</param>
		/// <param name="dnPk">Out parameter: Distinguished name ID</param>
		/// <param name="pathsString">Out parameter: Container paths in string format</param>
		/// <param name="typesString">Out parameter: Path types in string format</param>
		/// <param name="groupsString">Out parameter: Group memberships in string format</param>
		/// <param name="dn">Out parameter: Distinguished name</param>
		/// <param name="fullDn">Out parameter: Full distinguished name</param>
		/// <param name="groupsValid">Out parameter: Whether group memberships are valid</param>
		/// <returns>User/Computer ID</returns>
		private uint GetDomainInfoFromDataSource_(string name, QueryType queryType, out uint dnPk,
					out string pathsString, out string typesString, out string groupsString,
					out string dn, out string fullDn, out bool groupsValid)
		{
			switch (queryType)
			{
				case QueryType.User:
					// Strip domain name off user name
					name = DataUtils.GetSafeName(name);
					return _dataSource.GetInfoForUser(name, out fullDn, out dn, out dnPk, out pathsString, out typesString, out groupsString, out groupsValid);
				case QueryType.Computer:
					return _dataSource.GetInfoForComputer(name, out fullDn, out dn, out dnPk, out pathsString, out typesString, out groupsString, out groupsValid);
				case QueryType.UserBySID:
					return _dataSource.GetInfoForUserBySID(name, out fullDn, out dn, out dnPk, out pathsString, out typesString, out groupsString, out groupsValid);
				default:
					throw new ArgumentOutOfRangeException("queryType", queryType, "Query type should be either computer or user");
			}
		}

		/// <summary>
		/// Gets group memberships either from data source or from the directory provider
		/// </summary>
		/// <param name="fullDn">The full DN of the object</param>
		/// <returns>An array of string based group memberships</returns>
		private uint[] _GetGroupMemberships(uint pk, string fullDn, bool groupsValid, string groupsString, QueryType queryType)
		{
			uint[] groups;
			if (!groupsValid)
			{
				_tracer.Debug("Cached group memberships for {0} {1} are invalid. Recalculating", queryType, pk);

				// Fetch new data from eDirectory, because the eDirectory data for this 
				// user may have updated
				groups = _CalculateAndUpdateGroupsMemberships(pk, fullDn, queryType);
				if (groups == null)
				{
					_tracer.Warning("Directory provider could not calculate group memberships for {0} {1}",
						queryType, pk);

					// If could not query directory, check if there are cached groups
					// and return them if they exist
					if (groupsString == null)
					{
						throw new SOperationAbortedException(Errors.ConnectionError,
							"Could not calculate group memberships for {0} {1}", queryType, pk);
					}

					_tracer.Warning("Using existing data  for {0} {1}",
						queryType, pk);

					groups = _ConvertStringToUints(groupsString);
				}
			}
			else
			{
				_tracer.Debug("Using cached group memberships for {0} {1}", queryType, pk);
				groups = _ConvertStringToUints(groupsString);
			}

			return groups;
		}

		/// <summary>
		/// Gets paths either from data source or from the directory provider
		/// </summary>
		/// <param name="dn">The DN of the object</param>
		/// <param name="pathsString">Paths in data source, if any</param>
		/// <param name="typesString">Path types</param>
		/// <param name="paths">OUT: Array of domain tree container ids</param>
		/// <param name="types">OUT: Array of types of the containers above</param>
		private void _GetPaths(string dn, uint dnPk, string pathsString, string typesString, out uint[] paths, out uint[] types)
		{
			// Only null means no cached paths here; an empty string is converted to an empty
			// array, unlike the container overload which recalculates on empty too.
			if (pathsString == null)
			{
				_CalculateAndUpdatePaths(dn, dnPk, out paths, out types);
			}
			else
			{
				paths = _ConvertStringToUints(pathsString);
				types = _ConvertStringToUints(typesString);
			}
		}

		/// <summary>
		/// Gets paths either from data source or from the directory provider
		/// </summary>
		/// <param name="dn">The DN of the object</param>
		/// <param name="pathsString">Paths in data source, if any</param>
		/// <param name="paths">OUT: Array of domain tree container ids</param>
		private void _GetPaths(string dn, uint dnPk, string pathsString, out uint[] paths)
		{
			if (pathsString == null || string.Empty == pathsString)
			{
				uint[] types;
				_CalculateAndUpdatePaths(dn, dnPk, out paths, out types);
			}
			else
				paths = _ConvertStringToUints(pathsString);
		}

		/// <summary>
		/// Performs a group membership query to the external source and updates entry
		/// </summary>
		/// <param name="pk">Domain ID</param>
		/// <param name="fullDn">Full DN of the user/computer</param>
		/// <param name="queryType">Computer/User</param>
		/// <returns>An array of group memberships</returns>
		private uint[] _CalculateAndUpdateGroupsMemberships(uint pk, string fullDn, QueryType queryType)
		{
			string[] groups;

			// An empty full DN yields no groups without querying the directory, so the data source
			// is still updated with an empty membership.
			if (fullDn.Length < 1)
				groups = new string[0];
			else
				// Query the directory provider for groups
				groups = DirectoryProviderFactory.Provider.GetGroupsMemberships(fullDn);

			// Null means the directory could not be queried; it is passed up so cached groups can
			// be used instead.
			if (groups == null)
				return null;

			switch (queryType)
			{
				case QueryType.User:
				case QueryType.UserBySID:
					return _dataSource.CalculateAndUpdateGroupsForUser(pk, groups);
				case QueryType.Computer:
					return _dataSource.CalculateAndUpdateGroupsForComputer(pk, groups);
				default:
					throw new ArgumentOutOfRangeException("queryType", queryType, "Query type should be either computer or user");
			}
		}

		/// <summary>
		/// Calculates domain paths
		/// </summary>
		/// <param name="dn">Domain name</param>
		/// <param name="dnPk">Domain pk in database</param>
		/// <param name="paths">OUT: Array of domain tree container ids</param>
		/// <param name="types">OUT: Array of types of the containers above</param>
		private void _CalculateAndUpdatePaths(string dn, uint dnPk, out uint[] paths, out uint[] types)
		{
			ArrayList dns = new ArrayList();

			string cur = dn;
			// Loop through all dn components
			while (cur.Length > 0)
			{
				dns.Add(cur);

				int posOfDelim = cur.IndexOf(',');

				// If is last component, finish
				if (-1 == posOfDelim)
					break;

				// Take out the first component and continue with the remaining string
				cur = cur.Substring(posOfDelim + 1);
			}

			_dataSource.CalculateAndUpdatePaths(dnPk, dns, out paths, out types);
		}

		/// <summary>
		/// Converts a string of format "1,2,3,4,10" to a uint array of the same format
		/// </summary>
		/// <param name="str">The string containing the input</param>
		/// <returns>The converted array</returns>
		private uint[] _ConvertStringToUints(string str)
		{
			// An empty string gives an empty array; a null string throws.
			if (str.Length == 0)
				return new uint[0];

			string[] as_strings = str.Split(new char[] { ',' });
			uint[] retVal = new uint[as_strings.Length];

			for (int i = 0; i < as_strings.Length; ++i)
			{
				// Empty entries are left as 0 (the DIT root)
				if (as_strings[i].Length >= 1)
				{
					// Non-numeric or out-of-range entries throw from Convert.ToUInt32.
					retVal[i] = Convert.ToUInt32(as_strings[i]);
				}
			}

			return retVal;
		}
		#endregion

		#region Protected Data Members

		protected Tracer _tracer;

		#endregion

		#region Private Data Members

		IDomainManagerDataSource _dataSource;

		#endregion
	}

}
