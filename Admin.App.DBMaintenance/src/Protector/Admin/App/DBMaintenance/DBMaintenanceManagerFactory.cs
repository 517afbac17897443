using System;
using Caltavex.Backend.Server.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Protector.Admin.App.DBMaintenance.VersionHandlers;

namespace Caltavex.Protector.Admin.App.DBMaintenance
{
	/// <summary>
	/// Provides a way to obtain a DBMaintenanceManager object.
	/// </summary>
	public abstract class DBMaintenanceManagerFactory
	{
		/// <summary>
		/// Creates a DBMaintenanceManager object.
		/// </summary>
		/// <param name="tracer">The tracer to which it will write the output. Cannot be <c>null</c></param>
		/// <returns>The DBMaintenanceManager</returns>
		public static DBMaintenanceManager GetDBMaintenanceManager(Tracer tracer, DBMaintenanceTasksDataSource dbMaintenanceTasksDataSource)
		{
			// Both arguments are checked before construction so the manager is never built with a
			// missing dependency.
			if (null == tracer)
			{
				throw new ArgumentNullException("tracer");
			}

			if (null == dbMaintenanceTasksDataSource)
			{
				throw new ArgumentNullException("dbMaintenanceTasksDataSource");
			}

		    DBMaintenanceManager dbMaintenanceManager = new DBMaintenanceManager(tracer, dbMaintenanceTasksDataSource);
			_InitDBMaintenanceManager(dbMaintenanceManager);
			return dbMaintenanceManager;
		
		}

		/// <summary>
		/// Get the backup file version
		/// </summary>
		/// <param name="tracer">The tracer to which it will write the output. Cannot be <c>null</c></param>
		/// <returns></returns>
		public static Int32 GetBackupFileVersion(Tracer tracer)
		{
			if (null == tracer)
			{
				throw new ArgumentNullException("tracer");
			}

		    // This manager is built without a tasks data source and is used only to read the
		    // backup file version.
		    DBMaintenanceManager dbMaintenanceManager = new DBMaintenanceManager(tracer);
			_InitDBMaintenanceManager(dbMaintenanceManager);
			return dbMaintenanceManager.GetBackupFileVersion();
		}

		/// <summary>
		/// Initializes the Maintenance application for a given version;
		/// </summary>
		/// <param name="dbMaintenanceManager">the maintenance application</param>
		private static void _InitDBMaintenanceManager(DBMaintenanceManager dbMaintenanceManager)
		{
            // Every handler, newest first, is registered on each manager; a new version's handler
            // has to be added here to take part.
            dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3460());
            dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3451());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3450());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3441());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3440());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3430());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3420());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3410());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3370());
			dbMaintenanceManager.AddVersionHandler(new VersionHandlers.Handler_3350());
		}
	}
}
