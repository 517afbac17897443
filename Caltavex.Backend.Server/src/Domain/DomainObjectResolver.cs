using Caltavex.Utils.Trace;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// A class for resolving domain information
	/// </summary>
	public class DomainObjectResolver : DomainObjectResolverBase
	{
		/// <summary>
		/// A constructor accepting a tracer and a datasource
		/// </summary>
		public DomainObjectResolver(Tracer tracer, IDomainManagerDataSource dataSource)
			: base(tracer, dataSource)
		{

		}

		/// <summary>
		/// Gets domain information for user/computer
		/// </summary>
		/// <param name="name">user/computer name</param>
		/// <param name="queryType">type of query</param>
		/// <param name="paths">out: paths</param>
		/// <param name="types">out: path types</param>
		/// <param name="groups">out: groups</param>
		/// <returns></returns>
		protected override uint _GetDomainInfo(string name, QueryType queryType, out uint[] paths, out uint[] types, out uint[] groups)
		{
			uint id;
			// The dn pk is discarded; only the object id is returned.
			return _GetDomainInfoHelper(name, queryType, out id, out paths, out types, out groups);
		}

		/// <summary>
		/// Gets domain information for a container
		/// </summary>
		/// <param name="objectID">id of the container</param>
		/// <param name="queryType">type of object - container</param>
		/// <param name="paths">OUT parameter: paths</param>
		/// <param name="dn">OUT parameter: the container DN</param>
		/// <returns></returns>
		protected override uint _GetDomainInfo(uint objectID, QueryType queryType, out uint[] paths, out string dn)
		{
			uint id;
			return _GetDomainInfoHelper(objectID, queryType, out id, out paths, out dn);
		}

		/// <summary>
		/// Get the id of the object given its name and query type
		/// </summary>
		/// <param name="userOrComputerName">User/SID of the object</param>
		/// <param name="queryType">query type</param>
		/// <returns>An id that uniquely idnetifies the object in the domain system</returns>
		protected override uint GetDomainId_(string name, QueryType queryType)
		{
			// Ids come only from the database, never from a directory query.
			return GetDomainIdHelper_(name, queryType);
		}
	}
}
