/*
 * Builds DBMaintenanceManager instances preloaded with one handler per supported schema
 * generation. It also holds the older column sets and container filters those generations use for
 * backup. The two factory entry points share one registration routine, so both see the same
 * handler list. Each column visitor maps a directory object type to the column names exported for
 * its table, and the container filter providers combine such a visitor with a database query
 * builder to pick rows. The column sets differ between generations in whether computers carry a
 * Served column, whether containers carry LevelType and IsVirtual, and whether users carry
 * PkiToken.
 */
using System;
using System.Collections;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.DB;

namespace Caltavex
{
    /// <summary>
    /// A factory class for DB Manager class
    /// </summary>
    public abstract class DBMaintenanceManagerFactory
    {
        #region Public Methods
        /// <summary>
        /// Returns a manager built around the given tracer and task data source with every version
        /// handler registered. Both arguments must be non-null; otherwise ArgumentNullException
        /// names the missing one.
        /// </summary>
        public static DBMaintenanceManager GetDBMaintenanceManager(Utils.Trace.Tracer tracer, 
			DBMaintenanceTasksDataSource dbMaintenanceTasksDataSource)
        {
            if (null == tracer)
                throw new ArgumentNullException("tracer");
            if (null == dbMaintenanceTasksDataSource)
                throw new ArgumentNullException("dbMaintenanceTasksDataSource");

            // Handlers are registered before the manager is returned, so callers never receive a
            // manager without them.
            DBMaintenanceManager dbMaintenanceManager = new DBMaintenanceManager(tracer, dbMaintenanceTasksDataSource);
            _InitDBMaintenanceManager(dbMaintenanceManager);

            return dbMaintenanceManager;
        }

        /// <summary>
        /// Builds a manager with no task data source, registers the same handlers, and asks it for
        /// the backup file version. Only the tracer is required.
        /// </summary>
        public static int GetBackupFileVersion(Utils.Trace.Tracer tracer)
        {
            if (null == tracer)
                throw new ArgumentNullException("tracer");
            DBMaintenanceManager dbMaintenanceManager =  new DBMaintenanceManager(tracer);
            _InitDBMaintenanceManager(dbMaintenanceManager);
            return dbMaintenanceManager.GetBackupFileVersion();
        }
        
        #endregion

        #region Private methods
        /// <summary>
        /// Registers thirteen handlers in descending order of the version number in their names,
        /// from 3481 down to 3350. A handler added here is picked up by both public methods.
        /// </summary>
        private static void _InitDBMaintenanceManager(DBMaintenanceManager dbMaintenanceManager)
        {
            dbMaintenanceManager.AddVersionHandler( new Handler_3481() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3480() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3470() );
            dbMaintenanceManager.AddVersionHandler(new Handler_3460());
            dbMaintenanceManager.AddVersionHandler(new Handler_3451());
			dbMaintenanceManager.AddVersionHandler( new Handler_3450() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3441() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3440() );
            dbMaintenanceManager.AddVersionHandler( new Handler_3430() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3420() );
            dbMaintenanceManager.AddVersionHandler( new Handler_3410() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3370() );
			dbMaintenanceManager.AddVersionHandler( new Handler_3350() );
		}

        #endregion
    }

	/// <summary>
	/// Selects container rows whose PK is one of two fixed values, exporting the container columns
	/// that the supplied visitor reports.
	/// </summary>
	public class DummyContainersFilterProvider_3350 : DomainObjectsBaseFilterProvider
	{
		#region Private Const
		private const string MY_COMPANY_PK = "1";
		private const string NOT_IN_DOMAIN = "2";
		#endregion

		#region ctor
        public DummyContainersFilterProvider_3350(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
		{}
		#endregion

		#region ISelectFilterProvider Members
		/// <summary>
		/// Builds "PK IN (set)" from the two constants. A row whose PK equals MY_COMPANY_PK or
		/// NOT_IN_DOMAIN matches, and a row with any other PK does not.
		/// </summary>
		public override Caltavex.Utils.DB.IPredicate GetFilter()
		{
			// Both values go through builder_.Value before being gathered into the set that
			// builder_.Set receives.
			IList items = new System.Collections.ArrayList();
			items.Add( builder_.Value( MY_COMPANY_PK ) );
			items.Add( builder_.Value( NOT_IN_DOMAIN ) );
			return builder_.BinaryPred( Utils.DB.BinOperators.OP_COMP_IN,
				builder_.ColumnName( "PK" ), builder_.Set( items ) );
		}

        /// <summary>
        /// The column set comes from the visitor, so the same filter serves whichever schema
        /// generation's visitor is passed in.
        /// </summary>
        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_CONTAINER);
        }

		#endregion
	}

    /// <summary>
    /// DBColumnNamesProvider implementation for version 3.3
    /// </summary>
    public class ColumnFilterVisitor_3350 :  IColumnFilterVisitor
    {
        #region IColumnNamesProvider implementation
        /// <summary>
        /// Four object types are mapped; unknown types fall through the switch to an empty array
        /// instead of throwing.
        /// </summary>
        public string[] ColumnNamesByEntityType_( Caltavex.Common.Domain.DirectoryObject.ObjectType entityType )
        {
            switch (entityType)
            {
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER):
                    return GetComputerColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_GROUP):
                    return GetGroupsColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_USER):
                    return GetUsersColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_CONTAINER):
                    // there is no "IsVirtual" column
                    return GetContainerColumns_();
            }
            return new string[0];
        }
        #endregion

        #region private implementation

        /// <summary>
        /// Eight columns, without the LevelType and IsVirtual pair found in the
        /// ColumnFilterVisitor_3460 and ColumnFilterVisitor_3470 container sets.
        /// </summary>
        private string[] GetContainerColumns_()
        {
            // there is no "IsVirtual" column
            return new string[] {
                "PK", 
                "GUID", 
                "Type", 
                "PathPKs", 
                "DN", 
                "Name", 
                "Types", 
                "Synched" };
        }
        /// <summary>
        /// The only user set in this file without PkiToken; ColumnFilterVisitor_3410 adds it as its
        /// last column.
        /// </summary>
        private string[] GetUsersColumns_()
        {
            return new string[] { "PK", 
                "SID", 
                "Name", 
                "DN", 
                "AuthenticationToken", 
                "AuthenticationSymmetricKey", 
                "UserId", 
                "GUID", 
                "AuthenticationStatus", 
                "FullDN", 
                "GroupsValid", 
                "Synched" };
        }

        private string[] GetGroupsColumns_()
        {
            return new string[] { "PK", 
                "GUID", 
                "Name", 
                "DN", 
                "SID",
                "Description", 
                "Synched" };
        }

        /// <summary>
        /// Uses the shared OldServedColumn field, so this set, ColumnFilterVisitor_3410 and
        /// ColumnFilterVisitor_3460 all read the same value at call time.
        /// </summary>
        private string[] GetComputerColumns_()
        {
            return new string[] { "PK", 
                "GUID", 
                "Name", 
                "DN", 
                "FullDN", 
                "Groups", 
                "GroupsValid", 
                ColumnFilterVisitor_3460.OldServedColumn,
                "Synched",
                "AccessibleName", 
                "AuthenticationToken", 
                "AuthenticationSymmetricKey", 
                "ClientId", 
                "EncryptionMachineKey", 
                "EncryptionSecret1", 
                "EncryptionSecret2", 
                "AuthenticationStatus",
                "EncryptionStatus",
                "EncryptionCompletedOn", 
                "EncryptionStartedOn" };
        }
        #endregion
    }
    /// <summary>
    /// DBColumnNamesProvider implementation for version 3.4.1
    /// </summary>
    public class ColumnFilterVisitor_3410 : IColumnFilterVisitor
    {
        #region IColumnNamesProvider implementation
        /// <summary>
        /// Same mapping as ColumnFilterVisitor_3350, except that users gain PkiToken; any other
        /// type still yields an empty array.
        /// </summary>
        public string[] ColumnNamesByEntityType_(Caltavex.Common.Domain.DirectoryObject.ObjectType entityType)
        {
            switch (entityType)
            {
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER):
                    return GetComputerColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_GROUP):
                    return GetGroupsColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_USER):
                    return GetUsersColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_CONTAINER):
                    // there is no "IsVirtual" column
                    return GetContainerColumns_();
            }
            return new string[0];
        }
        #endregion

        #region private implementation

        private string[] GetContainerColumns_()
        {
            // there is no "IsVirtual" column
            return new string[] {
                "PK", 
                "GUID", 
                "Type", 
                "PathPKs", 
                "DN", 
                "Name", 
                "Types", 
                "Synched" };
        }
        private string[] GetUsersColumns_()
        {
            return new string[] { "PK", 
                "SID", 
                "Name", 
                "DN", 
                "AuthenticationToken", 
                "AuthenticationSymmetricKey", 
                "UserId", 
                "GUID", 
                "AuthenticationStatus", 
                "FullDN", 
                "GroupsValid", 
                "Synched",
                "PkiToken"};
        }

        private string[] GetGroupsColumns_()
        {
            return new string[] { "PK", 
                "GUID", 
                "Name", 
                "DN", 
                "SID",
                "Description", 
                "Synched" };
        }

        /// <summary>
        /// Identical to the ColumnFilterVisitor_3350 computer set, including the OldServedColumn
        /// entry.
        /// </summary>
        private string[] GetComputerColumns_()
        {
            return new string[] { "PK", 
                "GUID", 
                "Name", 
                "DN", 
                "FullDN", 
                "Groups", 
                "GroupsValid", 
                ColumnFilterVisitor_3460.OldServedColumn,
                "Synched",
                "AccessibleName", 
                "AuthenticationToken", 
                "AuthenticationSymmetricKey", 
                "ClientId", 
                "EncryptionMachineKey", 
                "EncryptionSecret1", 
                "EncryptionSecret2", 
                "AuthenticationStatus",
                "EncryptionStatus",
                "EncryptionCompletedOn", 
                "EncryptionStartedOn" };
        }
        #endregion
    }

    /// <summary>
    /// DBColumnNamesProvider implementation for version 3.4.6
    /// </summary>
    public class ColumnFilterVisitor_3460 : IColumnFilterVisitor
    {
        // for use by version 3.4 and 3.3
        public static string OldServedColumn = "Served";
        
        #region IColumnNamesProvider implementation
        /// <summary>
        /// Compared with ColumnFilterVisitor_3410, containers gain LevelType and IsVirtual. Users,
        /// groups and computers are unchanged, and computers still list OldServedColumn.
        /// </summary>
        public string[] ColumnNamesByEntityType_(Caltavex.Common.Domain.DirectoryObject.ObjectType entityType)
        {
            switch (entityType)
            {
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER):
                    return GetComputerColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_GROUP):
                    return GetGroupsColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_USER):
                    return GetUsersColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_CONTAINER):
                    // there is new "IsVirtual" column
                    return GetContainerColumns_();
            }
            return new string[0];
        }
        #endregion
        #region Private implementation
        
        /// <summary>
        /// LevelType here is the same column that DummyContainersFilterProvider_3460 filters on.
        /// </summary>
        private string[] GetContainerColumns_()
        {
            // there is new "IsVirtual" column
            return new string[] {
                "PK",
                "GUID",
                "Type",
                "PathPKs",
                "DN",
                "Name",
                "Types",
                "Synched",
                "LevelType",
                "IsVirtual" };
        }
        
        private string[] GetUsersColumns_()
        {
            return new string[] { "PK",
                "SID",
                "Name",
                "DN",
                "AuthenticationToken",
                "AuthenticationSymmetricKey",
                "UserId",
                "GUID",
                "AuthenticationStatus",
                "FullDN",
                "GroupsValid",
                "Synched",
                "PkiToken" };
        }
        
        private string[] GetGroupsColumns_()
        {
            return new string[] { "PK",
                "GUID",
                "Name",
                "DN",
                "SID",
                "Description",
                "Synched" };
        }
        
        /// <summary>
        /// Still uses OldServedColumn; ColumnFilterVisitor_3470 replaces that entry with
        /// EndpointStatus.
        /// </summary>
        private string[] GetComputerColumns_()
        {
            return new string[] { "PK",
                "GUID",
                "Name",
                "DN",
                "FullDN",
                "Groups",
                "GroupsValid",
                OldServedColumn,
                "Synched",
                "AccessibleName",
                "AuthenticationToken",
                "AuthenticationSymmetricKey",
                "ClientId",
                "EncryptionMachineKey",
                "EncryptionSecret1",
                "EncryptionSecret2",
                "AuthenticationStatus",
                "EncryptionStatus",
                "EncryptionCompletedOn",
                "EncryptionStartedOn" };
        }
        #endregion
    }


	/// <summary>
	/// DummyContainersFilterProvider_3460
	/// </summary>
	public class DummyContainersFilterProvider_3460 : DomainObjectsBaseFilterProvider
	{
		#region ctor
        public DummyContainersFilterProvider_3460(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
		{}
		#endregion

		#region ISelectFilterProvider Members
		/// <summary>
		/// Builds NOT (LevelType IS NOT NULL), which keeps only rows whose LevelType is null. For
		/// example, a container with LevelType set is left out.
		/// </summary>
		public override Caltavex.Utils.DB.IPredicate GetFilter()
		{
			return builder_.UnaryPred(Utils.DB.UnOperators.OP_LOGIC_NOT,
				builder_.UnaryPred( Utils.DB.UnOperators.OP_IS_NOT_NULL,
				builder_.ColumnName( "LevelType" ) ) );
		}

        /// <summary>
        /// Takes the container column set from the visitor passed in, as
        /// DummyContainersFilterProvider_3350 does.
        /// </summary>
        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_CONTAINER);
        }

		#endregion
	}
}
