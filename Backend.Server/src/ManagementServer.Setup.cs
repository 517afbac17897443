using System;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using System.Threading;

using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	public partial class ManagementServer
	{
		private AuthenticationManagerFactoryConfig authenticationManagerConfig_;

		/// <summary>
		/// Creates the server of the consoles (published as ManagementServer.rem): reads the
		/// "managementServer" section of the server configuration, reaches the local service over
		/// the publisher channel, takes the DB configuration, roles and licence from it, and starts
		/// the threads that renew the configuration and tell the local service which consoles are
		/// active.
		/// </summary>
		public ManagementServer()
		{
			lock_ = new object();
			tracer_ = TracerFactory.GetTracer(typeof(ManagementServer));
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			config_ = ServerConfigurationUtils.GetServerConfig(ManagementServerConstants.ManagementServerConfigurationName);
			validRemoteIdentities_ = new RecentlyUsedDictionary((int) config_[ConfigItems.LoginLimitInt32]);
			loginIdGenerator_ = new Random();
			impersonator_ = new WindowsUserImpersonator();
			Query.DatasourceConfig = ServerConfigurationUtils.GetDatasourceConfig();

			ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, (int) config_["callbackPort"]);
			localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
			shadowingRepositoryManager_ = ServerConfigurationUtils.GetFileRepositoryManager(tracer_.Clone(typeof(Caltavex.Backend.Server.Events.FileShadowingRepositoryManager).Name));
			RenewConfiguration_();

			DIUtils.InitializeContainer();
			commonRegistry_ = new BasicServiceRegistry();
			DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", commonRegistry_);
			commonRegistry_.RegisterService(localServiceUtilizer_.LicensingInfo);
			commonRegistry_.RegisterService(ServerConfigurationUtils.GetLicensedDatasourceConfig(localServiceUtilizer_.LicensingInfo));
			// The report generators read the policy, event and domain data sources from the
			// registry, as the local service registers them for its scheduled reports.
			IDBManagerFactory dataSourcesDbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
			commonRegistry_.RegisterService(new Caltavex.Backend.Server.Policy.DBPolicyDataSource(tracer_, dataSourcesDbManagerFactory, dbConfig_["exportImportPlugIns"] as string));
			commonRegistry_.RegisterService(new Caltavex.Backend.Server.Events.DBEventReaderDataSource(tracer_, dataSourcesDbManagerFactory, ServerConfigurationUtils.GetDatasourceConfig()));
			commonRegistry_.RegisterService(new DBDomainManagerDataSource(tracer_, dataSourcesDbManagerFactory));

			configRenewalThread_ = new Thread(RenewConfigurationPeriodically_);
			configRenewalThread_.IsBackground = true;
			configRenewalThread_.Start();
			localServiceConsolesActivationThread_ = new Thread(ActivateLocalServiceConsolesPeriodically_);
			localServiceConsolesActivationThread_.IsBackground = true;
			localServiceConsolesActivationThread_.Start();

			tracer_.Info("Management server started");
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public SecuredObject GetDomainManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor)
		{
			lock (lock_)
			{
				tracer_.Info("DomainManager instance requested by '{0}'", userIdentity.Name);

				try
				{
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);
					CallContext.SetData(Caltavex.Utils.Remoting.RemotingConsts.OBSERVED_SERVER_IP_DATA_VAR, consoleInfo.ObservedServerAddress);

					DomainManagerProxy domainManagerProxy;
					if (consoleInfo.DomainManager != null)
					{
						tracer_.Info("Reusing domain manager #{0}", domainManagerId_);

						domainManagerProxy = consoleInfo.DomainManager;
						keepAliveSponsor = (KeepAliveSponsor) domainManagerProxy.Sponsor;
					}
					else
					{
						domainManagerId_++;

						Tracer domainManagerTracer = tracer_.Clone(typeof(DomainManagerProxy).Name + domainManagerId_);
						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(domainManagerTracer, config_);

						IDBManagerFactory dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(domainManagerTracer).Unwrap();
						IDomainManagerDataSource dataSource = new DBDomainManagerDataSource(domainManagerTracer, dbManagerFactory);
						if (authenticationManagerConfig_ == null)
						{
							authenticationManagerConfig_ = new AuthenticationManagerFactoryConfig(true, tracer_.Clone(typeof(AuthenticationManagerFactoryConfig).Name), dbConfig_, localServiceUtilizer_, messageBroadcasterClient_);
						}

						DomainManagerServer domainManager = new DomainManagerServer(dataSource,
							new ClientManager(domainManagerTracer.Clone(typeof(ClientManager).Name), dataSource),
							new DomainObjectResolver(domainManagerTracer, dataSource),
							authenticationManagerConfig_.GetAuthenticationManager(),
							new OTPManager(domainManagerTracer, dataSource),
							localServiceUtilizer_.LicensingInfo,
							domainManagerTracer,
							DoNotArchiveDeletedHosts_);
						domainManager.VirtualOUChanged += VirtualOUChanged_;
						domainManager.SeatLicenseFreed += SeatLicenseFreed_;
						domainManager.ServedClientsFlushed += ServedClientsFlushed_;

						domainManagerProxy = new DomainManagerProxy(domainManager, localServiceUtilizer_, consoleInfo.Principal, impersonator_, consoleInfo.ObservedServerAddress, keepAliveSponsor);
						domainManagerProxy.ClientNotifier = GetClientNotifier_();
						domainManagerProxy.ClientChanged += ClientAuthentcationChanged_;
						if (dbConfig_.HasItem(ServerConfigItems.DomainGridRowsLimit))
						{
							domainManagerProxy.DomainGridRowsLimit = Convert.ToInt32(dbConfig_[ServerConfigItems.DomainGridRowsLimit]);
						}
						consoleInfo.DomainManager = domainManagerProxy;

						tracer_.Info("Successfully created domain manager #{0}", domainManagerId_);
					}

					return new SecuredObject(domainManagerProxy, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create a domain manager instance");
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public SecuredObject GetSettingsManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor)
		{
			lock (lock_)
			{
				tracer_.Info("SettingsManager instance requested by '{0}'", userIdentity.Name);

				try
				{
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);

					SettingsManager settingsManager;
					if (consoleInfo.SettingsManager != null)
					{
						tracer_.Info("Reusing settings manager #{0}", settingsManagerId_);

						settingsManager = consoleInfo.SettingsManager;
						keepAliveSponsor = (KeepAliveSponsor) settingsManager.Sponsor;
					}
					else
					{
						settingsManagerId_++;

						Tracer settingsManagerTracer = tracer_.Clone(typeof(SettingsManager).Name + settingsManagerId_);
						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(settingsManagerTracer, config_);
						settingsManager = new SettingsManager(settingsManagerTracer, this, userIdentity, keepAliveSponsor);
						consoleInfo.SettingsManager = settingsManager;

						tracer_.Info("Successfully created settings manager #{0}", settingsManagerId_);
					}

					return new SecuredObject(settingsManager, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create a settings manager instance");
					throw SOperationAbortedException.FromException(e);
				}
			}
		}

		/// <summary>
		/// Gives the console of the identity the rights of the role, in every manager it holds.
		/// </summary>
		/// <returns>the console's principal in its new role</returns>
		internal IPrincipal ChangeRole_(IIdentity identity, string roleName)
		{
			lock (lock_)
			{
				ConsoleInfo consoleInfo = GetConsoleInfo_(identity);
				PrivilegedPrincipal rolePrincipal = GetRolePrincipal(identity, roleName);
				PrivilegedPrincipal principal = new PrivilegedPrincipal(consoleInfo.Principal.Identity, rolePrincipal.AccessRights,
					rolePrincipal.AllowedContainers, rolePrincipal.AllowedContainersParents, rolePrincipal.RoleName);

				consoleInfo.Principal = principal;
				consoleInfo.MaxRights = principal.AccessRights.Clone();
				if (consoleInfo.PolicyManager != null)
				{
					consoleInfo.PolicyManager.Principal = principal;
				}
				if (consoleInfo.ReportingManager != null)
				{
					consoleInfo.ReportingManager.Principal = principal;
				}
				if (consoleInfo.EventReader != null)
				{
					consoleInfo.EventReader.Principal = principal;
				}
				if (consoleInfo.DomainManager != null)
				{
					consoleInfo.DomainManager.Principal = principal;
				}
				tracer_.Info("'{0}' changed to the role '{1}'", principal.Identity.Name, roleName);

				return CreatePrivilegedPrincipal_(consoleInfo, identity);
			}
		}

		/// <summary>The "managementServer" section of the server configuration.</summary>
		internal IConfiguration Config_
		{
			get { return config_; }
		}

		/// <summary>The server's DB configuration (table serverconfig).</summary>
		internal IConfiguration DBConfig_
		{
			get { return dbConfig_; }
		}

		/// <summary>The local service's utilizer.</summary>
		internal ILocalServiceUtilizer LocalServiceUtilizer_
		{
			get { return localServiceUtilizer_; }
		}

		/// <summary>The broadcaster client of this server.</summary>
		internal MessageBroadcasterClient MessageBroadcasterClient_
		{
			get { return messageBroadcasterClient_; }
		}

		/// <summary>
		/// Whether clients deleted from the directory are dropped rather than archived: so for
		/// every directory provider but the stand-alone one, unless "doNotArchiveDeletedHosts"
		/// says otherwise.
		/// </summary>
		private bool DoNotArchiveDeletedHosts_
		{
			get
			{
				if (dbConfig_.HasItem("doNotArchiveDeletedHosts"))
				{
					return Convert.ToBoolean(dbConfig_["doNotArchiveDeletedHosts"]);
				}
				return DirectoryProviderConfig.GetDirectoryProviderType((string) dbConfig_["directoryProviderConfig"]) != DirectoryProviderType.StandAlone;
			}
		}
	}
}
