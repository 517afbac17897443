/*
 * Implements the version 3450 upgrade on top of BaseVersionHandler, overriding only
 * GetBackupFileVersion and UpgradeSchema. The upgrade runs the inherited scripts and then copies
 * one server configuration value. Any failure other than SOperationAbortedException is reported
 * with Errors.Upgrade.
 */
using System;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;

using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.DB;

namespace Caltavex
{
	/// <summary>
	/// Used to upgrade from version to 3450.
	/// </summary>
	public class Handler_3450 : BaseVersionHandler
	{
		#region Handler for version 3450

		private const int Handler_Version = 3450;

		public Handler_3450() : base(Handler_Version)
		{}

		public override bool GetBackupFileVersion(out int version)
		{
			version = -1;
			return false;
		}

		public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
		{
			try
			{
				tracer_.Info("{0} UpgradeSchema.", version_.ToString());

				if (validateConcurrency)
				{
					CheckConcurrency_(ServiceTypes.Server, runningServices);
				}

				// upgrade the database..
				ExecuteUpgradeScripts_();

				// update the server config
				UpgradeServerConfigTable_();
			}
			catch (Exception ex)
			{
				if (ex.GetType().Equals(typeof(SOperationAbortedException)))
				{
					throw;
				}
				throw new SOperationAbortedException(ex, Errors.Upgrade);
			}
			return true;
		}
		#endregion

		#region Private Section

		private void UpgradeServerConfigTable_()
		{
			tracer_.Info(">> UpgradeServerConfigTable");

			using (IConfiguration cfg = GetDBConfig_(Configuration.Server))
			{
				cfg.AcquireModificationLock();
				try
				{
					// Copies the value of directoryProviderXml into directoryProviderConfig while
					// the modification lock is held. The finally releases the lock even if the
					// copy throws.
					cfg["directoryProviderConfig"] = cfg["directoryProviderXml"];
				}
				finally
				{
					cfg.ReleaseModificationLock();
				}
			}
		}
		#endregion
	}
}
