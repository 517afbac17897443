using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Xml;

using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Domain;
using Caltavex.Common.Encryptor;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Common.Mail;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;

using ManagementServerConstants = Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants;
using DBConfigItems = Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants.DBConfigItems;
using ConfigItems = Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants.ConfigItems;

namespace Caltavex
{
	/// <summary>
	/// The server settings of one logged-in console (ISettingsManager), handed out by
	/// ManagementServer.GetSettingsManager: the server's DB configuration, licence, roles, event
	/// actions and maintenance, through the local service where the work runs as the service.
	/// Changes need the "administration" right.
	/// </summary>
	public class SettingsManager : CAOBase, ISettingsManager
	{
		private readonly Tracer tracer_;
		private readonly ManagementServer server_;
		private readonly IIdentity identity_;

		/// <param name="tracer">the tracer of this settings manager</param>
		/// <param name="server">the management server the console logged in to</param>
		/// <param name="identity">the identity the console got from Login</param>
		/// <param name="keepAliveSponsor">the sponsor of this object's lease</param>
		public SettingsManager(Tracer tracer, ManagementServer server, IIdentity identity, KeepAliveSponsor keepAliveSponsor)
			: base(keepAliveSponsor)
		{
			ArgumentGuard.NotNull(tracer, "tracer");
			ArgumentGuard.NotNull(server, "server");
			ArgumentGuard.NotNull(identity, "identity");
			tracer_ = tracer;
			server_ = server;
			identity_ = identity;
		}

		#region Properties

		public string DBInfo
		{
			get { return XmlUtils.ToString(ServerConfigurationUtils.GetDBInfo().ToXml(true)); }
		}

		/// <summary>
		/// A copy of the server's DB configuration; the single-role group is given by name as well
		/// as by SID, the roles and domain partitions as their managers as well as XML, and the
		/// cultures of the server's configuration file and the server's unique id (the backup
		/// files' names) are added. Commit stores
		/// the changes made to it.
		/// </summary>
		public IConfiguration ServerConfig
		{
			get
			{
				ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
				config.AcquireModificationLock();
				try
				{
					config.AddAllItems(DBConfig_);
					config[ServerConfigItems.SingleUserRoleWindowsGroupString] = Win32PrincipalUtils.GetUserOrGroupNameFromSid((string)DBConfig_[DBConfigItems.SingleUserRoleWindowsGroupSidString]);
					config[ConfigItems.AvailableCulturesString] = ServerConfigurationUtils.GetAvailableCulturesString();
					config[ServerConfigItems.ServerUniqueIdString] = ServerUtils.GetServerUniqueId(DBConfig_, false);
					config[ServerConfigItems.UserRoleManager] = new RoleManager((string)DBConfig_[DBConfigItems.UserRoleManagerXmlString]);
					config[ServerConfigItems.DomainPartitionsManager] = new DomainPartitionsManager((string)DBConfig_[DBConfigItems.DomainPartitionsManagerXml]);
				}
				finally
				{
					config.ReleaseModificationLock();
				}
				return config;
			}
		}

		public string MailSendersXmlList
		{
			get { return (string)DBConfig_[DBConfigItems.MailSendersXmlList]; }
		}

		public DataSourceConfig DataSourceConfig
		{
			get { return ServerConfigurationUtils.GetLicensedDatasourceConfig(LicensingInfo); }
		}

		public IConfiguration DbAdminConfig
		{
			get
			{
				using (IConfiguration dbAdminConfig = OpenDBAdminConfig_())
				{
					ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
					config.AcquireModificationLock();
					config.AddAllItems(dbAdminConfig);
					config.ReleaseModificationLock();
					return config;
				}
			}
			set
			{
				ValidateAdministration_();
				using (IConfiguration dbAdminConfig = OpenDBAdminConfig_())
				{
					dbAdminConfig.AcquireModificationLock();
					try
					{
						dbAdminConfig.AddAllItems(value);
					}
					finally
					{
						dbAdminConfig.ReleaseModificationLock();
					}
				}
			}
		}

		public string ImportPlugInsManifest
		{
			get { return (string)DBConfig_[DBConfigItems.ExportImportPlugInsString]; }
		}

		public ILicensingInfo LicensingInfo
		{
			get { return LocalService_.LicensingInfo; }
		}

		public string MachineFingerPrint
		{
			get { return LocalService_.MachineFingerprint; }
		}

		public EventActionManager EventActionManager
		{
			get { return new EventActionManager((string)DBConfig_[DBConfigItems.EventActionManagerString], new MailManager(MailSendersXmlList)); }
		}

		public string ServerDomainLdap
		{
			get { return LocalService_.ServerDomainLdap; }
		}

		public int MaxFileShadowSizeInMB
		{
			get { return Convert.ToInt32(DBConfig_[DBConfigItems.MaxFileShadowSizeInMB]); }
		}

		public bool ContentInspectionEnabled
		{
			get { return Convert.ToBoolean(DBConfig_[DBConfigItems.ContentInspectionEnabledBoolean]); }
		}

		public string ContentInspectionVendorName
		{
			get { return (string)DBConfig_[DBConfigItems.ContentInspectionVendorNameString]; }
		}

		public bool ContentInspectionCookieToUrlTranslationEnabled
		{
			get { return !string.IsNullOrEmpty((string)DBConfig_[DBConfigItems.ContentInspectionCookieToUrlTranslatorString]); }
		}

		public bool PublishPolicyServer
		{
			get { return Convert.ToBoolean(DBConfig_[DBConfigItems.PublishPolicyServerBoolean]); }
		}

		/// <summary>
		/// Whether policy permissions are merged with the clients' policies when publishing (the
		/// publishing option beside PublishPolicyServer).
		/// </summary>
		public bool PolicyPermissionEnabled
		{
			get { return Convert.ToBoolean(DBConfig_[DBConfigItems.PublishPolicyMergeEnabledBoolean]); }
		}

		public ApplicationFeatures FeaturesAllowingMultipleConsoles
		{
			get
			{
				string features = Convert.ToString(DBConfig_[DBConfigItems.FeaturesAllowingMultipleConsoles]);
				return string.IsNullOrEmpty(features) ? ApplicationFeatures.None : (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), features, true);
			}
		}

		#endregion

		#region Roles

		public string[] GetAssociatedRoles()
		{
			return server_.GetAssociatedRoles(identity_);
		}

		public IPrincipal ChangeRole(string roleName)
		{
			return server_.ChangeRole_(identity_, roleName);
		}

		public bool LoggedInUserInGroup(string group)
		{
			return ConsoleInfo_.Login.IsInRole(group);
		}

		#endregion

		#region Configuration

		/// <summary>
		/// Stores every item of the configuration that differs from the server's in the server's
		/// DB configuration (the single-role group by its SID, the role and partition managers as
		/// their XML, not the XML copies; the cultures of the configuration file, the server's
		/// unique id and the event actions, which SetEventActions stores before, stay out); returns, by item name, the
		/// errors of the items that could not be stored.
		/// </summary>
		public IDictionary Commit(IConfiguration config, bool silent)
		{
			ValidateAdministration_();
			Hashtable errors = new Hashtable();
			IConfiguration dbConfig = DBConfig_;
			dbConfig.AcquireModificationLock();
			try
			{
				foreach (string itemName in config.ItemNames)
				{
					try
					{
						object value = config[itemName];
						if (itemName == ServerConfigItems.SingleUserRoleWindowsGroupString)
						{
							// No group (the schema's empty SID) has no name.
							CommitItem_(dbConfig, DBConfigItems.SingleUserRoleWindowsGroupSidString, string.IsNullOrEmpty((string)value) ? "" : Win32PrincipalUtils.GetSidForUser((string)value, null));
						}
						else if (itemName == ServerConfigItems.UserRoleManager)
						{
							CommitItem_(dbConfig, DBConfigItems.UserRoleManagerXmlString, value.ToString());
						}
						else if (itemName == ServerConfigItems.DomainPartitionsManager)
						{
							CommitItem_(dbConfig, DBConfigItems.DomainPartitionsManagerXml, value.ToString());
						}
						else if (itemName != ConfigItems.AvailableCulturesString && itemName != ServerConfigItems.ServerUniqueIdString
							&& itemName != DBConfigItems.EventActionManagerString
							&& itemName != DBConfigItems.UserRoleManagerXmlString && itemName != DBConfigItems.DomainPartitionsManagerXml)
						{
							CommitItem_(dbConfig, itemName, value);
						}
					}
					catch (Exception e)
					{
						tracer_.Error(e, "Failed to store the server configuration item '{0}'", itemName);
						errors[itemName] = SOperationAbortedException.FromException(e);
					}
				}
			}
			finally
			{
				dbConfig.ReleaseModificationLock();
			}
			return errors;
		}

		public PasswordChecker GetServerPasswordChecker()
		{
			return new PasswordChecker(XmlUtils.LoadXml((string)DBConfig_[DBConfigItems.PasswordRestrictions], false));
		}

		public ClusterNode[] GetAllClusterNodes()
		{
			using (ClusterNodeDataSource dataSource = ServerConfigurationUtils.GetClusterNodeDataSource(tracer_, DBManagerFactory_))
			{
				return dataSource.GetAllNodes();
			}
		}

		public ClusterNode[] GetActiveClusterNodes(ClusterNodeRole role)
		{
			using (ClusterNodeDataSource dataSource = ServerConfigurationUtils.GetClusterNodeDataSource(tracer_, DBManagerFactory_))
			{
				return dataSource.GetActiveNodes(role);
			}
		}

		public string GetClientInstallFilesFolder()
		{
			return (string)DBConfig_[DBConfigItems.ClientInstallFilesFolderString];
		}

		public void CreateClientInstallFolder(string installFolderPath, Products product)
		{
			ValidateAdministration_();
			IConfiguration dbConfig = DBConfig_;
			LocalService_.CreateClientInstallFolder(installFolderPath, (string)dbConfig[DBConfigItems.PolicyRsaConfigString],
				Convert.FromBase64String((string)dbConfig[DBConfigItems.PolicySymKeyString64]), LocalizationUtils.CultureInfo,
				ConsoleInfo_.Principal.Identity.Name, ManagementServerConstants.BuiltinPolicySettingsName, product);
		}

		public Guid ValidateFileRepository(string fileRepositoryConfigXml)
		{
			FileShadowingRepositoryConfiguration config = new FileShadowingRepositoryConfiguration(XmlUtils.LoadXml(fileRepositoryConfigXml, false).DocumentElement);
			Hashtable additionalConfig = new Hashtable();
			additionalConfig[FileShadowingConfigItems.Tracer] = tracer_;
			return config.GetRepository(additionalConfig).Id;
		}

		public bool TestFileAccess(string file, FileAccessType accessType)
		{
			return LocalService_.TestFileAccess(file, accessType);
		}

		public bool TestDirectoryAccess(string directory, DirectoryAccessType accessType)
		{
			return LocalService_.TestDirectoryAccess(directory, accessType);
		}

		public bool IsSeatServed(string seatName, int hardwareType, ApplicationFeatures features)
		{
			using (DBDomainManagerDataSource dataSource = new DBDomainManagerDataSource(tracer_, DBManagerFactory_))
			{
				foreach (ApplicationFeatures feature in Enum.GetValues(typeof(ApplicationFeatures)))
				{
					if (feature != ApplicationFeatures.None && (features & feature) == feature && dataSource.GetServedClients(feature).Contains(seatName))
					{
						return true;
					}
				}
				return false;
			}
		}

		#endregion

		#region Policies

		public void PublishAllPolicies(IConfiguration publishConfig, out IProgressSampler publishProgress, out KeepAliveSponsor progressSponsor)
		{
			publishProgress = PolicyManager_.PublishAllPolicies(publishConfig);
			progressSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(tracer_, server_.Config_);
		}

		public void PublishPolicies(IList policies, IConfiguration publishConfig, out IProgressSampler publishProgress, out KeepAliveSponsor progressSponsor)
		{
			publishProgress = PolicyManager_.PublishPolicies(policies, publishConfig);
			progressSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(tracer_, server_.Config_);
		}

		public DlpPolicy[] GetAllPolicies()
		{
			return PolicyManager_.GetPoliciesMetadata();
		}

		public DlpPolicy[] GetAllPolicies(string feature)
		{
			return PolicyManager_.GetPoliciesMetadata(feature);
		}

		#endregion

		#region Accounts and directory

		public void ValidateDomainUserAccount(string domain, string name, string password)
		{
			try
			{
				Win32PrincipalUtils.GetWindowsIdentity(name, domain, password).Dispose();
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InvalidCredentials);
			}
		}

		public void CreateDomainUserAccount(string domain, string name, string password)
		{
			ValidateAdministration_();
			LocalService_.CreateLocalDomainUserAccount(name, password);
		}

		public void CreateWindowsGroup(string groupName)
		{
			ValidateAdministration_();
			LocalService_.CreateLocalWindowsGroup(groupName);
		}

		public void ValidateWindowsGroup(string group)
		{
			try
			{
				Win32PrincipalUtils.GetSidForUser(group, null);
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.OperationFailed);
			}
		}

		/// <summary>
		/// The groups of the directory (the domain's Windows groups). The provider searches only
		/// between BeginSynchronization and EndSynchronization: a full pass that keeps no state.
		/// </summary>
		public string[] GetAllDomainWindowsGroups()
		{
			IDirectoryProvider provider = DirectoryProviderFactory.Provider;
			List<string> groups = new List<string>();
			provider.BeginSynchronization(false, null);
			try
			{
				foreach (DirectoryObject group in provider.GetAllGroups())
				{
					groups.Add(group.Name);
				}
			}
			finally
			{
				provider.EndSynchronization(null);
			}
			return groups.ToArray();
		}

		public void ValidateERASIntegrationConfig(string configXML)
		{
			LocalService_.ValidateERASIntegrationConfig(configXML);
		}

		public void RunERASSync()
		{
			LocalService_.RunERASSync();
		}

		public void ValidateDirectoryProvider(string directoryProviderConfigXml)
		{
			LocalService_.ValidateDirectoryProvider(directoryProviderConfigXml);
		}

		#endregion

		#region Licence

		public ILicensingInfo ValidateLicenseKey(string key, string userName, string email)
		{
			return LocalService_.ValidateLicenseKey(key, userName, email);
		}

		public ILicensingInfo InstallLicenseKey(string key, string userName, string email)
		{
			ValidateAdministration_();
			return LocalService_.InstallLicenseKey(key, userName, email);
		}

		public void ToggleLicensedFeature(ApplicationFeatures feature, bool enable)
		{
			ValidateAdministration_();
			LocalService_.ToggleLicensedFeature(feature, enable);
		}

		#endregion

		#region Backups

		public void ExportSecrets(string fileName, string password)
		{
			ValidateAdministration_();
			LocalService_.BackupKeys(fileName, password);
		}

		public IAsyncOperation BeginBackupLogs(string backupFileName)
		{
			ValidateAdministration_();
			ILocalServiceUtilizer localService = LocalService_;
			return new AsyncOperationRunner(delegate { localService.BackupLogs(backupFileName); return null; }, null);
		}

		public void BackupServerSystemConfiguration(string backupFileName, string filePassword)
		{
			ValidateAdministration_();
			LocalService_.BackupServerSystemConfiguration(backupFileName, filePassword, true);
		}

		#endregion

		#region Event actions

		public IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction)
		{
			return LocalService_.BeginTestEventActionDispatching(eventAction);
		}

		/// <summary>
		/// Sends a test e-mail from the sender to its own address.
		/// </summary>
		public IAsyncOperation BeginTestMailSenderDispatching(MailSender sender)
		{
			EventAction eventAction = new EventAction(0, sender.From, "Email", string.Empty);
			eventAction.SetProperty("from", sender.From);
			eventAction.SetProperty("to", sender.From);
			eventAction.SetProperty("smtpServer", sender.SmtpServer);
			eventAction.SetProperty("smtpServerPort", sender.SmtpServerPort);
			eventAction.SetProperty("user", sender.Authenticate ? sender.UserName : string.Empty);
			eventAction.SetProperty("password", sender.Authenticate ? sender.UserPassword : string.Empty);
			return LocalService_.BeginTestEventActionDispatching(eventAction);
		}

		public void SetEventActions(EventActionManager eventActionManager)
		{
			ValidateAdministration_();
			StoreEventActions_(eventActionManager);
		}

		public void SetServerEventActions(EventActionManager eventActionManager)
		{
			ValidateAdministration_();
			EventActionManager stored = EventActionManager;
			stored.SetServerEventActions(eventActionManager);
			StoreEventActions_(stored);
		}

		public void SetGlobalPolicyEventActions(EventActionManager eventActionManager)
		{
			ValidateAdministration_();
			EventActionManager stored = EventActionManager;
			stored.SetGlobalPolicyEventActions(eventActionManager);
			StoreEventActions_(stored);
		}

		public void SetClientEventActions(EventActionManager eventActionManager, object policyId)
		{
			ValidateAdministration_();
			EventActionManager stored = EventActionManager;
			stored.SetClientEventActions(eventActionManager, policyId);
			StoreEventActions_(stored);
		}

		#endregion

		#region Content inspection and keys

		public void LoadContentInspectionConfiguration(string configurationFileName, out string vendorName, out string vendorConfiguartion,
			out string cookieToUrlTranslatorAssemblyName, out string cookieToUrlTranslatorTypeName)
		{
			throw NotAvailable_("LoadContentInspectionConfiguration");
		}

		/// <summary>
		/// Reloads the cookie-to-URL translator of the assembly the last validated configuration
		/// file named. An empty name (inspection turned off, or a file without a translator, whose
		/// empty translator setting the panel stores) leaves no translator to load.
		/// </summary>
		public void ReloadContentInspectionCookieToUrlTranslator(string cookieToUrlTranslatorAssemblyName)
		{
			if (string.IsNullOrEmpty(cookieToUrlTranslatorAssemblyName))
			{
				tracer_.Info("No content inspection cookie to URL translator to load");
				return;
			}
			throw NotAvailable_("ReloadContentInspectionCookieToUrlTranslator");
		}

		public string TranslateContentInspectionCookieToUrl(string cookie)
		{
			throw NotAvailable_("TranslateContentInspectionCookieToUrl");
		}

		public string[] ComputeResponse(EncryptionKeyType keyType, AgentVersion clientVersion, string hostName, string note, string[] challenge)
		{
			throw NotAvailable_("ComputeResponse");
		}

		public byte[] ComputeRecoveryResponse(byte[] challenge, string note)
		{
			throw NotAvailable_("ComputeRecoveryResponse");
		}

		public string[] ComputeDeviceAccessKey(string[] challenge, string notes)
		{
			throw NotAvailable_("ComputeDeviceAccessKey");
		}

		#endregion

		public override void Dispose()
		{
			tracer_.Info("SettingsManager disposed");
			base.Dispose();
		}

		#region Private members

		private IConfiguration DBConfig_
		{
			get { return server_.DBConfig_; }
		}

		private ILocalServiceUtilizer LocalService_
		{
			get { return server_.LocalServiceUtilizer_; }
		}

		private ManagementServer.ConsoleInfo ConsoleInfo_
		{
			get { return server_.GetConsoleInfo_(identity_); }
		}

		private IDBManagerFactory DBManagerFactory_
		{
			get { return (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap(); }
		}

		/// <summary>The console's policy manager (created for it when it has none yet).</summary>
		private IPolicyManager PolicyManager_
		{
			get
			{
				KeepAliveSponsor sponsor;
				return (IPolicyManager)server_.GetPolicyManager(identity_, out sponsor).Unwrap();
			}
		}

		private IConfiguration OpenDBAdminConfig_()
		{
			DBManager dbManager = (DBManager)ServerConfigurationUtils.GetDBManager(tracer_).Unwrap();
			return (IConfiguration)ServerConfigurationUtils.GetDBAdminConfiguration(tracer_, dbManager, server_.MessageBroadcasterClient_).Unwrap();
		}

		private void ValidateAdministration_()
		{
			LoginUtils.ValidateAccessRights(tracer_, ConsoleInfo_.Principal, PrivilegesValues.administration, AccessRights.Rights.Write);
		}

		private static void CommitItem_(IConfiguration dbConfig, string itemName, object value)
		{
			if (!dbConfig.HasItem(itemName) || !Equals(dbConfig[itemName], value))
			{
				dbConfig[itemName] = value;
			}
		}

		private void StoreEventActions_(EventActionManager eventActionManager)
		{
			IConfiguration dbConfig = DBConfig_;
			dbConfig.AcquireModificationLock();
			try
			{
				dbConfig[DBConfigItems.EventActionManagerString] = eventActionManager.ToString();
			}
			finally
			{
				dbConfig.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// Traces and returns the error of a member this server does not provide.
		/// </summary>
		private SOperationAbortedException NotAvailable_(string member)
		{
			tracer_.Error("{0} is not available on this server", member);
			return new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED, "{0} is not available on this server", member);
		}

		#endregion
	}
}
