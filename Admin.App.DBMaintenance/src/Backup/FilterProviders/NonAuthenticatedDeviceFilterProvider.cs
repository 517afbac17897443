/*
 * Selects which mobile device rows and columns go into a backup. The filter keeps only rows whose
 * authentication status equals the not-authenticated value, and the column list names the fields
 * exported for them. The query builder is taken once at construction and reused for every filter
 * built.
 */
using Caltavex.Utils.DB;

namespace Caltavex.Backup.FilterProviders
{
	/// <summary>
	/// NonAuthenticatedDeviceFilterProvider
	/// </summary>
	internal class NonAuthenticatedDeviceFilterProvider : ISelectFilterProvider
	{
		#region Protected properties
		protected Caltavex.Utils.DB.IDBManagerFactory		_dbMgrFactory;
		#endregion

		#region Protected properties
		protected Caltavex.Utils.DB.IQueryBuilder			_builder;
		#endregion

		#region ctor
		public NonAuthenticatedDeviceFilterProvider( Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory )
		{
			this._dbMgrFactory = dbMgrFactory;
			// A connected manager is borrowed only to obtain its query builder and is handed back
			// at once; the builder is kept and used after release.
			Caltavex.Utils.DB.DBManager dbMgr = this._dbMgrFactory.AcquireConnectedDBManager();
			this._builder = dbMgr.QueryBuilder;
			this._dbMgrFactory.ReleaseDBManager( dbMgr );
		}
		#endregion

		#region ISelectFilterProvider Members

		public Caltavex.Utils.DB.IPredicate GetFilter()
		{
            // The enum value is cast to int so the predicate compares against the numeric status
            // stored in the column.
            return this._builder.BinaryPred( BinOperators.OP_COMP_EQUALS, this._builder.ColumnName( "AuthenticationStatus" ), this._builder.Value( (int)Caltavex.Common.Protocol.ECSAuthenticationStatus.EAS_NOT_AUTHENTICATED ) );
		}

		public string[] GetColumnNames()
		{
			// A new array is built on each call, so a caller can change it without affecting later
			// calls.
			return new string[] {
				"AuthenticationMethod",
				"AuthenticationStatus",
				"ContentInspectionStatus",
				"DeviceType",
				"UserName",
				"DN",
				"SoftwareVersion",
				"SoftwareBuildNumber",
				"DeviceComponents",
				"FullDN",
				"Groups",
				"GroupsValid",
				"GUID",
				"HostType",
				"IPAddresses",
				"LastActivityTime",
				"LastLogSequenceId",
				"LastLogSubmissionTime",
				"LastTamperingDate",
				"Name",
				"OSName",
				"OSServicePack",
				"PK",
				"EndpointStatus",
				"Synched"
				
			};
		}

		#endregion
	}
}
