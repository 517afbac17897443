/*
 * Implements the version 3370 steps on top of BaseVersionHandler. CreateSchema runs in the same
 * order as in the 3350 handler. First come the schema scripts, then the server defaults with
 * localization, keys and install data, then the admin and policy defaults. Default containers,
 * queries and reports follow through the FillRestoredItems_ override. UpgradeSchema only runs the
 * upgrade scripts and turns on backward compatibility, and it leaves the serverconfig XML file
 * untouched.
 */
using System;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;

using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;

namespace Caltavex
{
	/// <summary>
	/// Used to upgrade from version to 3370.
	/// </summary>
	public class Handler_3370 : BaseVersionHandler
	{
		#region Handler for version 3370

		private const int VERSION = 3370;

		public Handler_3370() : base(VERSION)
		{}

		public override bool GetBackupFileVersion(out int version)
		{
			// Returns false with -1, so this handler reports no backup file version of its own.
			version = -1;
			return false;
		}

		public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
		{
			tracer_.Info("{0} Create schema.", version_);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.DBMaintenanceTool, runningServices);
			}

			VersionHandlerUtils.CreateNewSchema(dbInfo_, tracer_, GetEmbeddedScriptsName_(false), 
				GetPostBuildEmbeddedScriptsName_(), myAssembly_);

			// update server config with default values
			_UpdateServerConfig();

			// Each configuration and its XML defaults are disposed in a finally, even if the merge
			// throws.
			IConfiguration adminConfig = GetDBConfig_(Configuration.Administration);
			try
			{
				// update Admin config..
				
				tracer_.Info("Read adminconfigdbtable.xml");
				IConfiguration defAdminConfig = GetXmlConfiguration_(Configuration.Administration);
				try
				{
					VersionHandlerUtils.UpdateAdminConfig(tracer_, adminConfig, defAdminConfig);
				}
				finally
				{
					if (defAdminConfig != null)
					{
						defAdminConfig.Dispose();
					}
				}
			}
			finally
			{
				if (adminConfig != null)
				{
					adminConfig.Dispose();
				}
			}

			IConfiguration policiesConfig = GetDBConfig_(Configuration.Policy);
			try
			{
				// update Policy config..
				tracer_.Info("Read policyconfigdbtable.xml");
				IConfiguration defPolicyConfig = GetXmlConfiguration_(Configuration.Policy);
				try
				{
					VersionHandlerUtils.UpdatePolicyConfig(tracer_, policiesConfig, defPolicyConfig);
				}
				finally
				{
					if (defPolicyConfig != null)
					{
						defPolicyConfig.Dispose();
					}
				}
			}
			finally
			{
				if (policiesConfig != null)
				{
					policiesConfig.Dispose();
				}
			}
				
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
				tracer_.Info("{0} UpgradeSchema.", version_);

				if (validateConcurrency)
				{
					CheckConcurrency_(ServiceTypes.Server, runningServices);
				}

				// upgrade the database..
				DBManager sdbManager = GetDBManager_();
				// The manager is connected before the scripts run and disposed in finally. The
				// compatibility flag is set only after every script has succeeded.
				sdbManager.Connect();
				try
				{
					// execute all relevant scripts..
					VersionHandlerUtils.UpgradeSchema(sdbManager, dbInfo_, GetEmbeddedScriptsName_(true), tracer_, myAssembly_);
				}
				finally
				{
					sdbManager.Dispose();
				}

				IConfiguration config = GetDBConfig_(Configuration.Server);
				try
				{
					VersionHandlerUtils.TurnOnBackwardCompatibility(config, tracer_);
				}
				finally
				{
					if (config != null)
					{
						config.Dispose();
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// A failure from the scripts or the flag step becomes SOperationAbortedException
				// with Errors.Upgrade. One that is already an SOperationAbortedException keeps its
				// own code.
				throw new SOperationAbortedException(ex, Errors.Upgrade);
			}
			
			return true;
		}

		/// <summary>
		/// Called by CreateSchema only when fillRestoredItems is true. Containers 1 and 2 get
		/// localized names, then builtin queries and reports are added. The data source is disposed
		/// before its factory.
		/// </summary>
		protected override void FillRestoredItems_()
		{
			// insert the "My Company" group.
			using (IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance (DBProviderFactory.GetDBProvider (tracer_, dbInfo_)))
			{
				DBDomainManagerDataSource ds = new DBDomainManagerDataSource(tracer_, dbManagerFactory);
				ds.UpdateContainer(1u, 
					LocalizationUtils.GetString(resourceManager_, "MyCompanyContainerName"),
					string.Empty);
				ds.UpdateContainer(2u,
					LocalizationUtils.GetString(resourceManager_, "NotInDomainContainerName"),
					LocalizationUtils.GetString(resourceManager_, "NotInDomainContainerName"));
				ds.Dispose();
			}

			VersionHandlerUtils.AddBuiltinQueries(tracer_, dbInfo_);

			VersionHandlerUtils.AddBuiltinReports(tracer_, dbInfo_);
		}

		#endregion

		#region Private section

		/// <summary>
		/// Upates the server configuration. reads the serverconfigdbtable.xml file and inserts the data
		/// into the database.
		/// </summary>
		private void _UpdateServerConfig()
		{
			try
			{
				tracer_.Info("Update server configuration");
				using (IConfiguration cfg = GetDBConfig_(Configuration.Server))
				{
					// The lock spans the whole merge and is released in finally. cultureName and
					// installDateTime are assigned after AddAllItems, so they end up with these
					// values, not with any XML default.
					cfg.AcquireModificationLock();

					try
					{
						// Import the defaults from the xml file
						tracer_.Info("Read serverconfigdbtable.xml");
						using (IConfiguration sqlCfg = GetXmlConfiguration_(Configuration.Server))
						{
							cfg.AddAllItems(sqlCfg);
						}

						// localize role group names.
						VersionHandlerUtils.LocalizeRoleGroupNames(cfg, resourceManager_);

						// localize partition group names.
						VersionHandlerUtils.LocalizePartitionGroupNames(cfg, resourceManager_);

						// generate encryption keys
						VersionHandlerUtils.UpdateCryptoKeys(tracer_, cfg);

						// update IIS configuration
						VersionHandlerUtils.UpdateIISConfig(tracer_, cfg);

						// save the default server culture.
						tracer_.Info("Update initial server culture- {0}", LocalizationUtils.CultureInfo.Name);
						cfg["cultureName"] = LocalizationUtils.CultureInfo.Name;

						// save the install time
						tracer_.Info("Update installation time");
						cfg["installDateTime"] = DateTime.Now;

						// save the db password hash
						tracer_.Info("Save db password hash");
						VersionHandlerUtils.InsertHashedPassword(cfg, dbInfo_);

						tracer_.Info("Insert xml policies to server config table");
						VersionHandlerUtils.InsertPoliciesToDatabase(tracer_, cfg);
					}
					finally
					{
						cfg.ReleaseModificationLock();
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Other failures are wrapped with Errors.UpdateServerConfig, and CreateSchema
				// passes that exception on without wrapping it again.
				throw new SOperationAbortedException(ex, Errors.UpdateServerConfig);
			}
		}

		#endregion
	}
}
