/*
 * Backs up and restores a schema level that adds policy definitions, definition relations,
 * definition items, executable info and application tables on top of the base set. Backup_ and
 * Restore_ first run the base steps and then handle the seven extra tables in the same order. Each
 * table goes to or from its own file in the temporary config folder, with the file name taken from
 * DBConstants. The per-table overrides build arrays of select filter providers that share
 * columnFilterVisitor_ and pass them to TableToXmlFile_. The server config override copies each
 * configuration entry except those in a fixed list. Failures are traced and rethrown as
 * SOperationAbortedException carrying an error code.
 */
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Common.Domain;
using Caltavex.Common.Secrets;

using System;
using System.IO;
using System.Collections.Generic;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;
using DBConstants = Caltavex.Utils.DB.DBConstants;

namespace Caltavex
{
    /// <summary>
    /// BackupHandler_3460 derives from this class and reuses the virtual table methods declared
    /// here.
    /// </summary>
    public class BackupHandler_3410 : BaseBackupHandler
    {
        /// <summary>
        /// The default constructor fixes the visitor to ColumnFilterVisitor_3410.
        /// </summary>
        public BackupHandler_3410(DBInfo dbInfo, Tracer tracer)
            : base(dbInfo, tracer, new ColumnFilterVisitor_3410())
		{
		}

        /// <summary>
        /// Lets a subclass inject its own visitor; BackupHandler_3460 uses this to keep these
        /// overrides while swapping the visitor.
        /// </summary>
        public BackupHandler_3410(DBInfo dbInfo, Tracer tracer, IColumnFilterVisitor columnFilterVisitor)
            : base(dbInfo, tracer, columnFilterVisitor)
		{
		}

        /// <summary>
        /// The base backup runs first, then the seven extra tables. Backup_ and Restore_ both build
        /// their paths from the same DBConstants names, so a file written here is the one Restore_
        /// reads back.
        /// </summary>
        protected override void Backup_(int version, string filePassword, IDBManagerFactory dbMgrFactory, string tempConfigFolder)
        {
            // Base
            base.Backup_(version, filePassword, dbMgrFactory, tempConfigFolder);

            string policyDefinitionsFilePath = Path.Combine(tempConfigFolder, DBConstants.PolicyDefinitionsFileName);
            // Only policy definitions and definition items take dbMgrFactory, because they build
            // filter providers from it. The other five tables are handed to BackupTable_ with just
            // a table name and a path.
            BackupPolicyDefinitions_(policyDefinitionsFilePath, dbMgrFactory);

			string definitionRelationsFilePath = Path.Combine(tempConfigFolder, DBConstants.DefinitionRelationsFileName);
            BackupDefinitionRelations_(definitionRelationsFilePath);

			string definitionItemsFilePath = Path.Combine(tempConfigFolder, DBConstants.DefinitionItemsFileName);
			BackupDefinitionItems_(definitionItemsFilePath, dbMgrFactory);

			string executableInfoFilePath = Path.Combine(tempConfigFolder, DBConstants.ExecutableInfoFileName);
            BackupExecutableInfo_(executableInfoFilePath);

			string executableForApplicationFilePath = Path.Combine(tempConfigFolder, DBConstants.ExecutableForApplicationFileName);
            BackupExecutableForApplication_(executableForApplicationFilePath);

			string applicationInfoFilePath = Path.Combine(tempConfigFolder, DBConstants.ApplicationInfoFileName);
            BackupApplicationInfo_(applicationInfoFilePath);

			string applicationGroupsFilePath = Path.Combine(tempConfigFolder, DBConstants.ApplicationGroupsFileName);
            BackupApplicationGroups_(applicationGroupsFilePath);
        }

        /// <summary>
        /// Writes the server configuration to XML, leaving out every entry named in
        /// entriesToFilter. The key entries in that list are the same ones
        /// BackupHandler_3460.CreateSecretsFile_ places in the encrypted secrets file.
        /// </summary>
        protected override void BackupServerConfig_(string filePath)
        {
            tracer_.Info("backup server configuration (not including secrets)");

            try
            {
                using (IConfiguration dbConfig = GetDBConfig_(Configuration.Server))
 				using (IConfiguration configToSave = new ReadWriteMemoryConfiguration())
				{
					// Matching uses List.Contains with default string equality, so it is exact and
					// case-sensitive: an item named PolicySymKey would still be copied. Unlike the
					// list in BackupHandler_3460, this one also drops licensingSignatureAlgorithm.
					List<string> entriesToFilter = new List<string>(
						new string[] { 
							"domainUserPassword", 
							"eventsRsaConfig",
							"policyRsaConfig",
							"policySymKey",
							"storageInitVector",
							"storageSymKey",
							"storageInitVector256",
							"storageSymKey256",
							"AuthenticationMachineMasterKey",
							"AuthenticationUserMasterKey",
							"AuthenticationSymKey",
							"secretsExchangeSymKey",
							"installDateTime",
							"UseLocalServiceForMachineAuthentication",
							"UseLocalServiceForUserAuthentication",
							"cryptoPasswordHash",
                            "licensingSignatureAlgorithm"
						});

					// All writes into configToSave happen between acquiring and releasing its
					// modification lock.
					configToSave.AcquireModificationLock();

					// Iterates the source item names, so the saved file holds only entries present
					// in the DB config, minus the filtered ones.
					foreach (string itemName in dbConfig.ItemNames)
					{
						if (! entriesToFilter.Contains(itemName))
						{
							configToSave[itemName] = dbConfig[itemName];
						}
					}

					configToSave.ReleaseModificationLock();

                    // Save is reached only if the whole copy succeeded; an exception earlier means
                    // this call writes no file and surfaces as ErrBackupFailedOnServerConfig.
                    ConfigurationUtils.ToXml(configToSave).Save(filePath);
				}
			}
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup server config");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnServerConfig);
            }
        }

        protected override void BackupPolicies_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup policies");

            try
            {
				// Policies use a single provider built only from dbMgrFactory; no data source or
				// column filter visitor is involved.
				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[] 
				{
					new NonArchivedPoliciesFilterProvider(dbMgrFactory)
				};

				// Null is passed for the offline providers here and in every other TableToXmlFile_
				// call in this class.
				TableToXmlFile_("policies", filePath, selectFilterProviders, null);
			}
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup policies");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnPolicies);
            }
        }

        /// <summary>
        /// Users combine policy and report association providers, a registered-users provider and a
        /// secret-exchange provider, each keyed to ObjectType.User where it takes a type.
        /// </summary>
        protected override void BackupUsers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup users");

            try
            {
				Backend.Console.Policy.IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);

                Backend.Server.Reporting.IReportDataSource reportingDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]
				{
					new PolicyAssociationsFilterProvider(policyServerDataSource, 
														 DirectoryObject.ObjectType.User,
														 dbMgrFactory,
                                                         columnFilterVisitor_),	

                    new ReportsAssociationsFilterProvider(reportingDataSource,
                                                          DirectoryObject.ObjectType.User,
                                                          dbMgrFactory,
                                                          columnFilterVisitor_),

					new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),

                    new SecretExchangeFilterProvider(DirectoryObject.ObjectType.User,
                                                     dbMgrFactory,
                                                     columnFilterVisitor_)
				};

				TableToXmlFile_("users", filePath, selectFilterProviders, null);
			}
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup users");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnContainer);
            }
        }

        /// <summary>
        /// Groups get the policy, report and secret-exchange providers keyed to ObjectType.Group,
        /// but no registered-users provider.
        /// </summary>
        protected override void BackupGroups_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup groups");

            try
            {
				Backend.Console.Policy.IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);

                Backend.Server.Reporting.IReportDataSource reportingDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]
				{
					new PolicyAssociationsFilterProvider(policyServerDataSource, 
														 DirectoryObject.ObjectType.Group,
														 dbMgrFactory, 
                                                         columnFilterVisitor_),

                    // Reports
                    new ReportsAssociationsFilterProvider(reportingDataSource,
                                                          DirectoryObject.ObjectType.Group,
                                                          dbMgrFactory,
                                                          columnFilterVisitor_),

                    new SecretExchangeFilterProvider(   DirectoryObject.ObjectType.Group,
														dbMgrFactory,
														columnFilterVisitor_)
				};

				TableToXmlFile_("groups", filePath, selectFilterProviders, null);
			}
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup groups");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnContainer);
            }
        }

        /// <summary>
        /// Uses the same providers as BackupHandler_3350's containers backup, adds
        /// VirtualOUFilterProvider_3410 after the dummy-containers provider, and passes null
        /// instead of an offline provider.
        /// </summary>
        protected override void BackupContainers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup containers");

            try
            {
				Backend.Console.Policy.IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);

                Backend.Server.Reporting.IReportDataSource reportingDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

				DBDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_.Clone("DBDomainManagerDataSource"), dbMgrFactory);

				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]
				{
					new PolicyAssociationsFilterProvider(policyServerDataSource, 
														 DirectoryObject.ObjectType.OU,
														 dbMgrFactory,
                                                         columnFilterVisitor_),

                    new ReportsAssociationsFilterProvider(reportingDataSource,
                                                          DirectoryObject.ObjectType.OU,
                                                          dbMgrFactory,
                                                          columnFilterVisitor_),

					new DummyContainersFilterProvider_3350(dbMgrFactory, columnFilterVisitor_),

					new VirtualOUFilterProvider_3410(dbMgrFactory, columnFilterVisitor_),

					new ObjectParentsFilterProvider(domainManagerDataSource, 
													policyServerDataSource,
													reportingDataSource,
													dbMgrFactory, 
													new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),
													columnFilterVisitor_),

					new SecretExchangeFilterProvider(	DirectoryObject.ObjectType.OU,
														dbMgrFactory,
														columnFilterVisitor_)
				};

				TableToXmlFile_("containers", filePath, selectFilterProviders, null);
			}
			catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup containers");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnContainer);
            }
        }

        /// <summary>
        /// Computers add ServedClientsFilterProvider between the report-association and
        /// secret-exchange providers, all keyed to ObjectType.Computer.
        /// </summary>
        protected override void BackupComputers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup computers");

            try
            {
				Backend.Console.Policy.IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);

                Backend.Server.Reporting.IReportDataSource reportingDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[] 
				{
					new PolicyAssociationsFilterProvider(policyServerDataSource, 
														 DirectoryObject.ObjectType.Computer,
														 dbMgrFactory,
														 columnFilterVisitor_),

                    new ReportsAssociationsFilterProvider(reportingDataSource,
                                                          DirectoryObject.ObjectType.Computer,
                                                          dbMgrFactory,
                                                          columnFilterVisitor_),

					new ServedClientsFilterProvider(dbMgrFactory, columnFilterVisitor_),

                    new SecretExchangeFilterProvider( DirectoryObject.ObjectType.Computer,
                                                      dbMgrFactory,
                                                      columnFilterVisitor_)
				};

				TableToXmlFile_("computers", filePath, selectFilterProviders, null);
			}
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup computers");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnContainer);
            }
        }

        /// <summary>
        /// Mirrors Backup_: the base restore runs first, then the seven tables in the order they
        /// were written. Each table restore needs only a table name and a path; no DB manager
        /// factory is passed.
        /// </summary>
        protected override void Restore_(string filePassword, string tempConfigFolder)
        {
            // Base
            base.Restore_(filePassword, tempConfigFolder);

            string policyDefinitionsFilePath = Path.Combine(tempConfigFolder, DBConstants.PolicyDefinitionsFileName);
            RestorePolicyDefinitions_(policyDefinitionsFilePath);

			string definitionRelationsFilePath = Path.Combine(tempConfigFolder, DBConstants.DefinitionRelationsFileName);
            RestoreDefinitionRelations_(definitionRelationsFilePath);

			string definitionItemsFilePath = Path.Combine(tempConfigFolder, DBConstants.DefinitionItemsFileName);
			RestoreDefinitionItems_(definitionItemsFilePath);

			string executableInfoFilePath = Path.Combine(tempConfigFolder, DBConstants.ExecutableInfoFileName);
            RestoreExecutableInfo_(executableInfoFilePath);

			string executableForApplicationFilePath = Path.Combine(tempConfigFolder, DBConstants.ExecutableForApplicationFileName);
            RestoreExecutableForApplication_(executableForApplicationFilePath);

			string applicationInfoFilePath = Path.Combine(tempConfigFolder, DBConstants.ApplicationInfoFileName);
            RestoreApplicationInfo_(applicationInfoFilePath);

			string applicationGroupsFilePath = Path.Combine(tempConfigFolder, DBConstants.ApplicationGroupsFileName);
            RestoreApplicationGroups_(applicationGroupsFilePath);
        }

        /// <summary>
        /// The unfiltered tables are plain BackupTable_ calls. They are virtual so a subclass can
        /// change one table's handling without overriding Backup_.
        /// </summary>
        protected virtual void BackupDefinitionRelations_(string filePath)
        {
			BackupTable_("definitionrelations", filePath);
        }

		/// <summary>
		/// This method and BackupPolicyDefinitions_ call TableToXmlFile_ directly with a
		/// non-archived filter provider. Each one traces its own start and wraps failures with its
		/// own error code.
		/// </summary>
		protected virtual void BackupDefinitionItems_(string filePath, IDBManagerFactory dbMgrFactory)
		{
			tracer_.Info("backup definition items");

            try
            {
				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]{
					new NonArchivedDefinitionItemsFilterProvider(dbMgrFactory)};

				// The table name passed here must match the one RestoreDefinitionItems_ uses, so
				// the rows are read back into the same table.
				TableToXmlFile_("definitionitems", filePath, selectFilterProviders, null);
			}
			catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup definition items");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnDefinitionItems);
            }
		}

		/// <summary>
		/// Follows the same pattern as the definition-items backup, but selects through
		/// NonArchivedPolicyDefinitionsFilterProvider and reports
		/// ErrBackupFailedOnPolicyDefinitions.
		/// </summary>
		protected virtual void BackupPolicyDefinitions_(string filePath, IDBManagerFactory dbMgrFactory)
		{
            tracer_.Info("backup policy definitions");

            try
            {
				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[] {
					new NonArchivedPolicyDefinitionsFilterProvider(dbMgrFactory)};

				TableToXmlFile_("policydefinitions", filePath, selectFilterProviders, null);
			}
			catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup policy definitions");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnPolicyDefinitions);
            }
		}

        protected virtual void BackupApplicationInfo_(string filePath)
        {
			BackupTable_("applicationinfo", filePath);
		}

        protected virtual void BackupApplicationGroups_(string filePath)
        {
			BackupTable_("applicationgroups", filePath);
		}

        protected virtual void BackupExecutableForApplication_(string filePath)
        {
			BackupTable_("executableforapplication", filePath);
		}

        protected virtual void BackupExecutableInfo_(string filePath)
        {
			BackupTable_("executableinfo", filePath);
		}

        /// <summary>
        /// Each restore override uses the same table name as its backup counterpart. For example,
        /// the file written by BackupExecutableInfo_ is read back into executableinfo.
        /// </summary>
        protected virtual void RestoreExecutableInfo_(string filePath)
        {
			RestoreTable_("executableinfo", filePath);
		}

        protected virtual void RestoreApplicationInfo_(string filePath)
        {
			RestoreTable_("applicationinfo", filePath);
		}

        protected virtual void RestoreApplicationGroups_(string filePath)
        {
			RestoreTable_("applicationgroups", filePath);
		}

        protected virtual void RestoreExecutableForApplication_(string filePath)
        {
			RestoreTable_("executableforapplication", filePath);
		}

        protected virtual void RestorePolicyDefinitions_(string filePath)
        {
			RestoreTable_("policydefinitions", filePath);
		}

        protected virtual void RestoreDefinitionRelations_(string filePath)
        {
			RestoreTable_("definitionrelations", filePath);
		}

        protected virtual void RestoreDefinitionItems_(string filePath)
        {
			RestoreTable_("definitionitems", filePath);
		}
    }
}
