/*
 * Extends BackupHandler_3410 for a schema that uses ColumnFilterVisitor_3460 and, in the
 * containers backup, ObjectType.Container and DummyContainersFilterProvider_3460. It writes the
 * secrets file: the DB info as XML plus key entries read from the server configuration, all
 * encrypted with the caller's password into one file. Its server config backup uses a filter list
 * without licensingSignatureAlgorithm, so that entry stays in the saved XML. The table steps and
 * the backup and restore order are inherited from the parent.
 */
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Common.Domain;
using Caltavex.Common.Secrets;
using Caltavex.Backend.Server;
using Caltavex.Backend.Console;

using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;

namespace Caltavex
{
    public class BackupHandler_3460 : BackupHandler_3410
    {
        /// <summary>
        /// Supplies ColumnFilterVisitor_3460 through the parent's visitor-injecting constructor.
        /// </summary>
        public BackupHandler_3460(DBInfo dbInfo, Tracer tracer)
 			: base(dbInfo, tracer, new ColumnFilterVisitor_3460())
		{
		}

        /// <summary>
        /// Passes a caller-chosen visitor straight through, the same way this class's own default
        /// constructor uses the parent.
        /// </summary>
        public BackupHandler_3460(DBInfo dbInfo, Tracer tracer, IColumnFilterVisitor columnFilterVisitor)
			: base(dbInfo, tracer, columnFilterVisitor)
		{
		}

        protected override void BackupContainers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup containers");

            try
            {
				Caltavex.Backend.Console.Policy.IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);

                Caltavex.Backend.Server.Reporting.IReportDataSource reportingDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

				IDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_.Clone("DBDomainManagerDataSource"), dbMgrFactory);

				// The providers are in the same order as the parent's list, but every type-keyed
				// provider uses ObjectType.Container instead of OU, and the dummy-containers
				// provider is the _3460 variant.
				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]
				{
					new PolicyAssociationsFilterProvider(policyServerDataSource, 
														 DirectoryObject.ObjectType.Container,
														 dbMgrFactory,
														 columnFilterVisitor_),	

                    new ReportsAssociationsFilterProvider(reportingDataSource,
                                                          DirectoryObject.ObjectType.Container,
                                                          dbMgrFactory,
                                                          columnFilterVisitor_),

					new DummyContainersFilterProvider_3460(dbMgrFactory, columnFilterVisitor_),

					new VirtualOUFilterProvider_3410(dbMgrFactory, columnFilterVisitor_),

					new ObjectParentsFilterProvider(domainManagerDataSource, 
													policyServerDataSource,
													reportingDataSource,
													dbMgrFactory, 
													new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),
													columnFilterVisitor_),

					new SecretExchangeFilterProvider(	DirectoryObject.ObjectType.Container,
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

        protected override void CreateSecretsFile_(string fileName, string password)
        {
            // The target folder is created first so that File.WriteAllBytes at the end does not
            // fail on a missing directory.
            string path = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(path))
            {
                tracer_.Info("Create Directory- {0}", path);
                Directory.CreateDirectory(path);
            }

            SecretKeys secrets = new SecretKeys();

            // The DB connection info is stored in the secrets as an XML string, alongside the
            // keys.
            secrets["dbInfo"] = XmlUtils.ToString(dbInfo_.ToXml(true).DocumentElement, true);

			// Both the DBManager and the configuration are disposed when this block ends, before
			// encryption; only the collected strings are used after it.
			using (DBManager dbMgr = GetDBManager_())
            using (IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null).Unwrap())
            {
                // Policy encryption
                secrets["policySym"] = (string)config["policySymKey"];
                secrets["policyRsa"] = (string)config["policyRsaConfig"];
                secrets["eventsRsa"] = (string)config["eventsRsaConfig"];

                // Default storage encryption
                secrets["storageSymKey"] = (string)config["storageSymKey"];
                // The secrets key is named storageSymIV, while the config entry it comes from is
                // named storageInitVector.
                secrets["storageSymIV"] = (string)config["storageInitVector"];

                // Additional storage encryption (256 bit symmetric key)
                secrets["storageSymKey256"] = (string)config["storageSymKey256"];

                // Machines and user authentication
                secrets["AuthenticationMachineMasterKey"] = (string)config["AuthenticationMachineMasterKey"];
                secrets["AuthenticationUserMasterKey"] = (string)config["AuthenticationUserMasterKey"];
                secrets["AuthenticationSymKey"] = (string)config["AuthenticationSymKey"];

                // Secret exchange master key
                secrets["secretsExchangeSymKey"] = (string)config["secretsExchangeSymKey"];
            }

            // Each entry placed in secrets is one that BackupServerConfig_ drops from the config
            // XML, so these keys are stored here instead. The serialized SecretKeys bytes are
            // encrypted with the given password under AlgorithmId.Aes128CbcIv.
            File.WriteAllBytes(fileName, BasicCryptoUtils.PasswordEncrypt(secrets.GetBytes(), password, AlgorithmId.Aes128CbcIv));
        }

        protected override void BackupServerConfig_(string filePath)
        {
            tracer_.Info("backup server configuration (not including secrets)");

            try
            {
                using (IConfiguration dbConfig = GetDBConfig_(Configuration.Server))
 				using (IConfiguration configToSave = new ReadWriteMemoryConfiguration())
				{
					// Identical to the parent's list except that licensingSignatureAlgorithm is
					// absent, so that entry is copied into the saved XML.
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
							"cryptoPasswordHash"
						});

					// All writes into configToSave happen between acquiring and releasing its
					// modification lock, as in the parent.
					configToSave.AcquireModificationLock();

					foreach (string itemName in dbConfig.ItemNames)
					{
						if (! entriesToFilter.Contains(itemName))
						{
							configToSave[itemName] = dbConfig[itemName];
						}
					}

					configToSave.ReleaseModificationLock();

					// Save runs only if every copy succeeded; any failure becomes
					// ErrBackupFailedOnServerConfig.
					ConfigurationUtils.ToXml(configToSave).Save(filePath);
				}
			}
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup server config");
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnServerConfig);
            }
        }
    }
}
