/*
 * Implements the version 3441 steps on top of BaseVersionHandler and delegates each step to
 * inherited helpers. CreateSchema builds the schema, fills the server, admin and policy
 * configuration tables in that order, and adds restored items only when asked. UpgradeSchema runs
 * the upgrade scripts and nothing else.
 */
using System;
using System.Resources;
using Microsoft.Win32;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.DB;

namespace Caltavex
{
	/// <summary>
	/// Used to upgrade to version 3441. It creates the scheme is not exists, updates the server configuration,
	/// reads the configuration files and inserts the data into the database.
	/// </summary>
	public class Handler_3441 : BaseVersionHandler
	{
		#region Handler for version 3441

		private const int VERSION = 3441;

		public Handler_3441() : base(VERSION)
		{}

		public override bool GetBackupFileVersion(out int version)
		{
			// Reports no backup file version: returns false with -1.
			version = -1;
			return false;
		}
		
		public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
		{
			tracer_.Info("Create schema of {0}", version_);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.DBMaintenanceTool, runningServices);
			}

			// Schema creation comes before the configuration helpers, and fillRestoredItems is
			// also passed to UpdateServerConfigTable_.
			VersionHandlerUtils.CreateNewSchema(dbInfo_, tracer_,
				GetEmbeddedScriptsName_(false), GetPostBuildEmbeddedScriptsName_(), myAssembly_);

			// update server config with default values
			UpdateServerConfigTable_(fillRestoredItems);

			UpdateAdminConfig_();

			UpdatePolicyConfig_();

			// fall restored items in the database
			if (fillRestoredItems)
			{
				FillRestoredItems_();
			}

			return true;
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
			}
			catch (Exception ex)
			{
				// Only an exception whose type is exactly SOperationAbortedException is rethrown
				// unchanged. All others become Errors.Upgrade.
				if (ex.GetType().Equals(typeof(SOperationAbortedException)))
				{
					throw;
				}
				throw new SOperationAbortedException(ex, Errors.Upgrade);
			}
			
			return true;
		}

		#endregion
	}
}
