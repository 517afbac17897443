/*
 * Runs the remoting-facing management service. It authenticates console users against Windows
 * groups mapped to roles, keeps one ConsoleInfo per session in validRemoteIdentities_, and hands
 * each session manager proxies (policy, reporting, event reader, secure device, device provider)
 * that are built once and then reused. Clients must present the RandomIdentity returned by Login
 * on every later call, and GetConsoleInfo_ turns that identity back into the session. Two loop
 * methods renew all configuration when the local service restarts and report active console ids to
 * it. Broadcast messages carry exclusive-right revocations, license changes and cluster node
 * updates between servers, and lock_ guards the session table and each session's proxies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Diagnostics;


using Caltavex.Utils;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Services;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Licensing;

using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Domain;
using Caltavex.Common.Authentication;
using Caltavex.Common.Queries;
using Caltavex.Common.Policy;
using Caltavex.Common.Device;
using Caltavex.Common.Reporting;
using Caltavex.Common.Login;
using Caltavex.Common.Mail;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Common.Secrets;
using System.Security.AccessControl;
using Caltavex.ErasIntegration;




using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;
using Caltavex.Protector.Admin.App.ManagementServer;
using ServerConfigurationConstants = Caltavex.Backend.Server.Policy.ConfigurationConstants;


namespace Caltavex
{
	public partial class ManagementServer : MarshalByRefObject, IManagementServer
	{
		/// <summary>
		/// Format for resource keys built by GetLocalizedErrorMessage_: the Errors value is
		/// formatted into the placeholder, so a value named X looks up the key "Error_X".
		/// </summary>
		private const string ERROR_LOCALIZATION_KEY_FORMAT = "Error_{0}";
		/// <summary>
		/// Resource key for the generic error text given to the client notification visitor; it is
		/// only looked up when ERAS integration is active.
		/// </summary>
		private const string CLIENT_NOTIFIER_GENERIC_ERROR = "ClientNotifier_Generic_Error";
		/// <summary>
		/// Resource key for the generic error text given to the ERAS client updater creator in
		/// GetClientNotifier_.
		/// </summary>
		private const string ERAS_CLIENT_UPDATER_GENERIC_ERROR = "ErasClientUpdater_Generic_Error";
		/// <summary>
		/// Base resource name opened by UpdateLocalization_ each time the culture is reapplied.
		/// </summary>
		private const string RESOURCE_NAME = "Backend.Server.Strings";
		/// <summary>
		/// Replaced only through the ResourceManager_ setter, which releases the previous manager's
		/// resources first.
		/// </summary>
		private System.Resources.ResourceManager resourceManager_ = null;

        // other components identifiers
        private int clientNotifierId_ = 0;

		/// <summary>
		/// Holds the domain credentials set by UpdateImpersonator_. It is wrapped around remote
		/// file and exe operations and is handed to policy manager proxies, domain managers and the
		/// ERAS updater.
		/// </summary>
		private readonly WindowsUserImpersonator impersonator_;
		/// <summary>
		/// Guards validRemoteIdentities_, every ConsoleInfo's proxy fields and the resource manager
		/// swap. Monitor locks are reentrant, so the public Login overloads can call Login_, which
		/// locks again.
		/// </summary>
		private readonly object lock_;

		private readonly Tracer tracer_;
		private readonly IConfiguration config_;
		/// <summary>
		/// Passed to every EventReader that is created, and re-initialised from dbConfig_ whenever
		/// the DB configuration changes.
		/// </summary>
		private readonly Caltavex.Backend.Server.Events.FileShadowingRepositoryManager shadowingRepositoryManager_;
		/// <summary>
		/// Built on the first renewal and Reset with new XML afterwards, so existing references
		/// stay valid across renewals.
		/// </summary>
		private RoleManager roleManager_;
		/// <summary>
		/// A single instance shared by every publish chain. It is created lazily by
		/// GetPrePublishSink_ and receives license updates from BroadcastMessageHandler_.
		/// </summary>
		private PrePublishSink prePublishSink_;
		/// <summary>
		/// Loaded on first use by the ScheduledReportsConfig property.
		/// </summary>
		private IConfiguration scheduledReportsConfig_;
		/// <summary>
		/// One SecureDeviceProviderManager shared by all sessions, created lazily by
		/// GetSecureDeviceProviderManager_.
		/// </summary>
		private Caltavex.Backend.Server.Device.SecureDeviceProviderManager deviceProviderMgr_;
		/// <summary>
		/// Registry whose ILicensingInfo and licensed DataSourceConfig entries are swapped out when
		/// a LICENSE_CHANGED message arrives.
		/// </summary>
		private readonly BasicServiceRegistry commonRegistry_;
		private readonly Thread configRenewalThread_;
		private readonly Thread localServiceConsolesActivationThread_;
		/// <summary>
		/// Start time of the local service as seen at the last complete renewal. It is assigned
		/// only after every renewal step succeeds, so a failed renewal is attempted again on the
		/// next tick.
		/// </summary>
		private DateTime localServiceStartTime_;
		/// <summary>
		/// Replaced on each renewal. While it is still null, no renewal has completed yet, and both
		/// RenewConfiguration_ and RenewBroadcastClient_ treat failures as fatal.
		/// </summary>
		private MessageBroadcasterClient messageBroadcasterClient_;
		private readonly ILocalServicePublisher localServicePublisher_;
		private ILocalServiceUtilizer localServiceUtilizer_;
		/// <summary>
		/// DB-backed server configuration. Each renewal replaces it, attaches the change handlers
		/// and disposes the previous object.
		/// </summary>
		private IConfiguration dbConfig_;
		private int domainManagerId_;
		/// <summary>
		/// Counters for the proxies of each kind. One counter is shared by all sessions and is
		/// incremented only when a new proxy is built, so its value names tracer clones and log
		/// lines, not a per-session index.
		/// </summary>
		private int secureDeviceManagerId_;
		private int secureDeviceProviderManagerId_;
		private int policyManagerId_;
		private int reportingManagerId_;
		private int eventReaderId_;
		private int settingsManagerId_;
		/// <summary>
		/// Maps RandomIdentity.Id to ConsoleInfo. A session exists exactly while its key is
		/// present: Login_ adds it and Logout removes it.
		/// </summary>
		private RecentlyUsedDictionary validRemoteIdentities_;
		/// <summary>
		/// Random source for new RandomIdentity keys. Login_ retries until it draws a key that is
		/// not already in the table.
		/// </summary>
		private Random loginIdGenerator_;
		/// <summary>
		/// Set to the proxy most recently returned by GetSecureDeviceManager, whichever console
		/// asked for it. BroadcastMessageHandler_ pushes license updates only to this instance.
		/// </summary>
		private SecureDeviceManagerProxy secureDeviceManagerProxy_;
		/// <summary>
		/// Replaced with a new object at the start of each renewal. The broadcaster client's
		/// ReferenceBoundSponsor is given only a WeakReference to the current instance.
		/// </summary>
		private object configLifetimeMarker_;
		/// <summary>
		/// Result of the last UpdateImpersonator_ call. It drives Status and decides whether the
		/// directory provider config is applied during renewal.
		/// </summary>
		private bool impersonationSucceed_;

		public static class ConfigItems
		{
			/// <summary>
			/// Name of the configuration item for the login limit.
			/// </summary>
			public const string LoginLimitInt32 = "loginLimit";
		}

		/// <summary>
		/// Process-wide handler for unhandled exceptions, which logs them as fatal.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Any failure while logging, including a thrown object that is not an Exception and so
			// fails the cast, is swallowed so the handler itself never throws.
			try
			{
				tracer_.Fatal((Exception) e.ExceptionObject, "Unhandled exception (Global handler)");
			}
			catch
			{
			}
		}

		// interface properies
		public string CultureName
		{
			get
			{
				// Reports the process-wide culture that UpdateLocalization_ sets from the DB
				// "cultureName" item.
				return LocalizationUtils.CultureInfo.Name;
			}
		}

		public ServerStatus Status
		{
			get
			{
				// Reflects only the outcome of the most recent UpdateImpersonator_ call.
				if (impersonationSucceed_)
				{
					return ServerStatus.Ok;
				}
				else
				{
					return ServerStatus.ImpersonationFailed;
				}
			}
		}


		/// <param name="userDomain">domain of user signing in</param>
		/// <param name="userName">user name of user signing in</param>
		/// <param name="password">password in clear text (not encrypted)</param>
		/// <param name="hostName">host name of machine from which login was performed</param>
		/// <param name="cultureName">locale name of machine from which login was performed</param>
		/// <param name="observedServerAddress">The client's address as observed by the server</param>
		/// <param name="roleName">for compartmentalized server, empty string for automatic detection, null for no role (some IManagementServer methods will not be available)</param>
		/// <returns>An authenticated generic principal with role enum</returns>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public IPrincipal Login(string userDomain, string userName, string password, string hostName, string cultureName, string observedServerAddress, string roleName)
		{
			// The whole login runs under lock_, so only one login, logout or proxy request is
			// served at a time.
			lock (lock_)
			{
				// hostName and cultureName are not checked here; Login_ rejects nulls in those
				// two.
				if (userDomain == null)
				{
					throw new ArgumentNullException("userDomain");
				}
				if (userName == null)
				{
					throw new ArgumentNullException("userName");
				}
				if (password == null)
				{
					throw new ArgumentNullException("password");
				}
				if (observedServerAddress == null)
				{
					throw new ArgumentNullException("observedServerAddress");
				}

				tracer_.Info("Login called by {0}\\{1} on {2}. Observed server address is '{3}'", userDomain, userName, hostName, observedServerAddress);
				try
				{
					// This step only checks the Windows credentials. Role membership, rights and
					// session creation happen in Login_.
					AllowAllWindowsUsersLogin login = new AllowAllWindowsUsersLogin();
					login.Login(userDomain, userName, password);
					return Login_(login, hostName, cultureName, observedServerAddress, roleName);
				}
				catch (SOperationAbortedException e)
				{
					// ROLE_PICK_REQUIRED is rethrown untouched so the client can ask the user to
					// choose a role and call again with roleName set. Every other abort is logged
					// and rewrapped.
					if (e.Error != Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
					{
						tracer_.Warning(e, "Failed to login {0}\\{1} on {2}", userDomain, userName, hostName);
						throw SOperationAbortedException.FromException(e);
					}
					else
					{
						throw;
					}
				}
				catch (Exception e)
				{
					tracer_.Warning(e, "Failed to login {0}\\{1} on {2}", userDomain, userName, hostName);
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <param name="userDomain">domain of user signing in</param>
		/// <param name="userName">user name of user signing in</param>
		/// <param name="password">password in clear text (not encrypted)</param>
		/// <param name="hostName">host name of machine from which login was performed</param>
		/// <param name="cultureName">locale name of machine from which login was performed</param>
		/// <param name="observedServerAddress">Address of the login client as observed by the server</param>
		/// <returns>An authenticated generic principal with role enum</returns>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public IPrincipal Login(string userDomain, string userName, string password, string hostName, string cultureName, string observedServerAddress)
		{
			// An empty role name asks ObtainUserAccessRights_ to find the matching roles
			// automatically.
			return Login(userDomain, userName, password, hostName, cultureName, observedServerAddress, string.Empty);
		}


		/// <param name="hostName">host name of machine from which login was performed</param>
		/// <param name="cultureName">locale name of machine from which login was performed</param>
		/// <param name="observedServerAddress">Address of the login client as observed by the server</param>
		/// <param name="roleName">for compartmentalized server: empty string for automatic detection, null for no role (some IManagementServer methods will not be available)</param>
		/// <returns>An authenticated generic principal with role enum</returns>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public IPrincipal Login(string hostName, string cultureName, string observedServerAddress, string roleName)
		{
			// This overload trusts the Windows identity already attached to the calling thread
			// instead of taking a password.
			lock (lock_)
			{
				if (observedServerAddress == null)
				{
					throw new ArgumentNullException("observedServerAddress");
				}

				WindowsIdentity windowsIdentity;
				try
				{
					// The cast throws if the thread principal's identity is not a WindowsIdentity.
					// That case is reported as ERROR_LOGIN_TOKEN.
					windowsIdentity = (WindowsIdentity) Thread.CurrentPrincipal.Identity;
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to obtain windows identity from current principal");
					throw new SOperationAbortedException(e, Errors.ERROR_LOGIN_TOKEN);
				}

				tracer_.Info("Login called by {0} on {1}", windowsIdentity.Name, hostName);
				try
				{
					AllowAllWindowsUsersLogin login = new AllowAllWindowsUsersLogin();
					// The same role and session logic as the password overload follows once the
					// identity is accepted.
					login.Login(windowsIdentity);
					return Login_(login, hostName, cultureName, observedServerAddress, roleName);
				}
				catch (SOperationAbortedException e)
				{
					if (e.Error != Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
					{
						tracer_.Warning(e, "Failed to login {0} on {1}", windowsIdentity.Name, hostName);
						throw SOperationAbortedException.FromException(e);
					}
                    else
                    {
                        throw;
                    }
				}
				catch (Exception e)
				{
					tracer_.Warning(e, "Failed to login {0} on {1}", windowsIdentity.Name, hostName);
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <param name="hostName">host name of machine from which login was performed</param>
		/// <param name="cultureName">locale name of machine from which login was performed</param>
		/// <param name="observedServerAddress">Address of the login client as observed by the server</param>
		/// <returns>An authenticated generic principal with role enum</returns>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public IPrincipal Login(string hostName, string cultureName, string observedServerAddress)
		{
			// Delegates with an empty role name, meaning automatic role detection.
			return Login(hostName, cultureName, observedServerAddress, string.Empty);
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public void Logout(IIdentity userIdentity)
		{
			// Any failure below, including an identity that is not logged in, is logged and
			// swallowed, so Logout never throws to the caller.
			lock (lock_)
			{
				tracer_.Info("Logging out '{0}'", userIdentity.Name);

				try
				{
					// Throws NET_DOMAIN_WRONG_PAIR for an unknown identity, which ends up in the
					// catch block below.
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);
					PrivilegedPrincipal principal = consoleInfo.Principal;
					PolicyManagerProxy policyManager = consoleInfo.PolicyManager;
					ReportingManagerProxy reportingManager = consoleInfo.ReportingManager;
					EventReaderProxy eventReader = consoleInfo.EventReader;
					DomainManagerProxy domainManager = consoleInfo.DomainManager;
					SettingsManager settingsManager = consoleInfo.SettingsManager;

					// Each proxy is disposed only if this session ever requested it, since the
					// getters create them on demand.
					if (policyManager != null)
					{
						policyManager.Dispose();
					}
					if (reportingManager != null)
					{
						reportingManager.Dispose();
					}

					if (eventReader != null)
					{
						eventReader.Dispose();
					}

					if (domainManager != null)
					{
						domainManager.Dispose();
					}

					if (settingsManager != null)
					{
						settingsManager.Dispose();
					}

					// Removing the key ends the session: every later GetConsoleInfo_ with this
					// identity fails.
					validRemoteIdentities_.Remove(((RandomIdentity) userIdentity).Id);

					// The stored principal carries the RemoteIdentity built in Login_, which
					// supplies the user name and host for the logoff event.
					RemoteIdentity remoteIdentity = (RemoteIdentity) principal.Identity;
					localServiceUtilizer_.SubmitConsoleEvent(Caltavex.Common.Events.Event.Scopes.WEB_CONSOLE, Caltavex.Common.Events.Event.Ids.WEB_CONSOLE_USER_LOGGED_OFF_SUCCESSFULLY, remoteIdentity.Name, remoteIdentity.Host, string.Empty);

					// Collect, wait for finalizers, then collect again, so objects released by
					// finalizers of the disposed proxies are reclaimed in this same call.
					GC.Collect();
					GC.WaitForPendingFinalizers();
					GC.Collect();
				}
				catch (Exception e)
				{
					tracer_.Warning(e, "Failed to logout '{0}'", userIdentity.Name);
				}
			}
		}


		/// <summary>
		/// Grants an exclusive right over a resource to one console. Example: consoles A and B both
		/// have a Write right for a resource in MaxRights and A holds it. A request from B without
		/// force returns null with owner and ownerMachine naming A. With force, B gets the right
		/// and the broadcast strips it from A.
		/// </summary>
		public IPrincipal ObtainExclusiveRight(IIdentity requesterIdentity, string resourceName, AccessRights.Rights right, bool force, out string owner, out string ownerMachine)
		{
			ArgumentGuard.NotNull(requesterIdentity, "requesterIdentity");

			// Both out values are assigned before any early return. When another console holds the
			// right, they end up naming that holder.
			owner = ownerMachine = null;

			ConsoleInfo requesterConsoleInfo;
			lock (lock_)
			{
				requesterConsoleInfo = GetConsoleInfo_(requesterIdentity);
				RemoteIdentity requesterRemoteIdentity = (RemoteIdentity) requesterConsoleInfo.Principal.Identity;

				tracer_.Info("{0} on {1} ({2}) requests an exclusive {3} {4} right", requesterRemoteIdentity.Name, requesterRemoteIdentity.Host, requesterConsoleInfo.PublicId, resourceName, right);

				// MaxRights is the snapshot of the role's rights taken at login. A request for
				// anything beyond it gets null.
				if (!requesterConsoleInfo.MaxRights.HasRights(resourceName, right))
				{
					tracer_.Warning("{0} on {1} ({2}) is not entitled to {3} {4} right", requesterRemoteIdentity.Name, requesterRemoteIdentity.Host, requesterConsoleInfo.PublicId, resourceName, right);

					// Do not throw security exception because we revoke these rights from clients each time we give new ones.
					return null;
				}


				ConsoleInfo currentOwnerConsoleInfo = null;
				// Scans every other session. If several hold the right, the holder seen last is
				// the one reported.
				foreach (ConsoleInfo consoleInfo in validRemoteIdentities_.Values)
				{
					if (consoleInfo != requesterConsoleInfo)
					{
						if (consoleInfo.Principal.AccessRights.HasRights(resourceName, right))
						{
							currentOwnerConsoleInfo = consoleInfo;
							RemoteIdentity remoteIdentity = (RemoteIdentity) consoleInfo.Principal.Identity;
							owner = remoteIdentity.Name;
							ownerMachine = remoteIdentity.Host;
							tracer_.Info("The {0} {1} right is currently owned by {2} on machine {3} ({4})", resourceName, right, owner, ownerMachine, consoleInfo.PublicId);
						}
					}
				}
				// Without force, an existing holder blocks the request and the caller gets null
				// plus the holder's details.
				if ((currentOwnerConsoleInfo != null) && (!force))
				{
					// exclusive right was already owned
					return null;
				}

				owner = requesterRemoteIdentity.Name;
				ownerMachine = requesterRemoteIdentity.Host;
				// The right is added to the session's live principal, so later requests from other
				// consoles see this console as the holder.
				requesterConsoleInfo.Principal.AccessRights.AddRights(resourceName, right);
				tracer_.Info("{0} on {1} ({2}) is granted an exclusive {3} {4} right", owner, ownerMachine, requesterConsoleInfo.PublicId, resourceName, right);
			}
			// make other consoles remove exclusive right once we release the lock
			RevokedPrincipalRight revokedRight = new RevokedPrincipalRight(resourceName, right, requesterIdentity);
			// The message carries requesterIdentity, so each receiving server keeps the right for
			// the owner and removes it from all its other sessions.
			messageBroadcasterClient_.BroadcastMessage(BroadcastMessages.REMOVE_PRINCIPAL_ACCESS_RIGHT, revokedRight);

			// Returns a new principal built from the updated rights and carrying the session key.
			return CreatePrivilegedPrincipal_(requesterConsoleInfo, requesterIdentity);
		}


		// Must not allow non existing owner info to be specified by the caller
		// since one console can steal the exclusive right of another console.
		// Hence, the non-existance of owner info must depend in knowledge that the
		// right was discarded and new owner did not grab it yet
		public IPrincipal DiscardExclusiveRight(IIdentity requesterIdentity, string resourceName, AccessRights.Rights right)
		{
			// Removes the right from the requester only; no broadcast is sent. MaxRights is left
			// unchanged, so the right can be obtained again later.
			ArgumentGuard.NotNull(requesterIdentity, "requesterIdentity");

			lock (lock_)
			{
				ConsoleInfo requesterConsoleInfo = GetConsoleInfo_(requesterIdentity);
				RemoteIdentity requesterRemoteIdentity = (RemoteIdentity) requesterConsoleInfo.Principal.Identity;
				tracer_.Info("{0} on {1} ({2}) requests to discard an exclusive {3} {4} right", requesterRemoteIdentity.Name, requesterRemoteIdentity.Host, requesterConsoleInfo.PublicId, resourceName, right);

				// If the requester did not hold the right, the remaining steps still run and
				// simply return its unchanged rights.
				requesterConsoleInfo.Principal.AccessRights.RemoveRights(resourceName, right);

				return CreatePrivilegedPrincipal_(requesterConsoleInfo, requesterIdentity);
			}
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public SecuredObject GetSecureDeviceManager(IIdentity userIdentity, out Caltavex.Utils.Remoting.KeepAliveSponsor keepAliveSponsor)
		{
			// The proxy getters share one pattern: look up the session, put the observed server
			// address into the call context, then reuse the session's cached proxy and sponsor or
			// build new ones and cache them.
			lock (lock_)
			{
				tracer_.Info("SecureDeviceManager instance requested by '{0}'", userIdentity.Name);

				try
				{
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);

					// CallContext.SetData stores the address on the current call's logical
					// context, so code running later in this call can read the client's view of
					// the server address.
					CallContext.SetData(Caltavex.Utils.Remoting.RemotingConsts.OBSERVED_SERVER_IP_DATA_VAR, consoleInfo.ObservedServerAddress);

					if (consoleInfo.SecureDeviceManager != null)
					{
						// The logged number is the global counter, not necessarily the number this
						// session's proxy was created with.
						tracer_.Info("Reusing Secure Device manager #{0}", secureDeviceManagerId_);

						// The shared field is set on reuse too, so it always tracks the proxy
						// served last.
						secureDeviceManagerProxy_ = consoleInfo.SecureDeviceManager;
						keepAliveSponsor = (KeepAliveSponsor) secureDeviceManagerProxy_.Sponsor;
					}
					else
					{
						secureDeviceManagerId_++;

						// create the secure device manager
						Tracer devTracer = tracer_.Clone(typeof(SecureDeviceManagerProxy).Name + secureDeviceManagerId_);

						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(devTracer, config_);
						// The pooled factory arrives as a handle, so Unwrap yields the actual
						// factory object.
						IDBManagerFactory dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(devTracer).Unwrap();

						// The manager shares the single SecureDeviceProviderManager with every
						// other session.
						Caltavex.Backend.Server.Device.SecureDeviceManager devMgr = new Caltavex.Backend.Server.Device.SecureDeviceManager(new Caltavex.Backend.Server.Device.DBSecureDeviceDataSource(devTracer, dbManagerFactory), GetSecureDeviceProviderManager_(dbManagerFactory), devTracer);
						secureDeviceManagerProxy_ = new SecureDeviceManagerProxy(devMgr, devTracer, keepAliveSponsor, localServiceUtilizer_.LicensingInfo);
						consoleInfo.SecureDeviceManager = secureDeviceManagerProxy_;

						tracer_.Info("Successfully created SecureDevice manager #{0}", secureDeviceManagerId_);
					}

					return new SecuredObject(secureDeviceManagerProxy_, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create a SecureDevice manager instance");
					// Every failure, including an unknown identity, reaches the client as an
					// SOperationAbortedException.
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public SecuredObject GetSecureDeviceProviderManager(IIdentity userIdentity, out Caltavex.Utils.Remoting.KeepAliveSponsor keepAliveSponsor)
		{
			// Same reuse-or-create pattern as GetSecureDeviceManager, but the proxy is kept only
			// in the session and not in a shared field.
			lock (lock_)
			{
				tracer_.Info("SecureDeviceProviderManager instance requested by '{0}'", userIdentity.Name);

				try
				{
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);

					CallContext.SetData(Caltavex.Utils.Remoting.RemotingConsts.OBSERVED_SERVER_IP_DATA_VAR, consoleInfo.ObservedServerAddress);

					SecureDeviceProviderManagerProxy secureDeviceProviderManagerProxy;

					if (consoleInfo.SecureDeviceProviderManager != null)
					{
						tracer_.Info("Reusing Secure Device Provider manager #{0}", secureDeviceProviderManagerId_);

						secureDeviceProviderManagerProxy = consoleInfo.SecureDeviceProviderManager;
						keepAliveSponsor = (KeepAliveSponsor) secureDeviceProviderManagerProxy.Sponsor;
					}
					else
					{
						secureDeviceProviderManagerId_++;

						// create the secure device Provider manager
						Tracer devTracer = tracer_.Clone(typeof(SecureDeviceProviderManagerProxy).Name + secureDeviceProviderManagerId_);

						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(devTracer, config_);
						IDBManagerFactory dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(devTracer).Unwrap();
						// The new proxy wraps the shared provider manager, so all sessions'
						// proxies act on the same instance.
						secureDeviceProviderManagerProxy = new SecureDeviceProviderManagerProxy(GetSecureDeviceProviderManager_(dbManagerFactory), devTracer, keepAliveSponsor, localServiceUtilizer_.LicensingInfo);
						consoleInfo.SecureDeviceProviderManager = secureDeviceProviderManagerProxy;

						tracer_.Info("Successfully created SecureDeviceProvider manager #{0}", secureDeviceProviderManagerId_);
					}

					return new SecuredObject(secureDeviceProviderManagerProxy, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create a SecureDeviceProvider manager instance");
					// Failures are logged and rewrapped, the same as in the other getters.
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public Utils.SecuredObject GetEventReader(IIdentity userIdentity, out Caltavex.Utils.Remoting.KeepAliveSponsor keepAliveSponsor)
		{
			// Builds or reuses the session's event reader; the reader is given the session
			// principal and the observed address.
			lock (lock_)
			{
				tracer_.Info("EventReader instance requested by '{0}'", userIdentity.Name);

				try
				{
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);

					PrivilegedPrincipal remotePrincipal = consoleInfo.Principal;
					CallContext.SetData(Caltavex.Utils.Remoting.RemotingConsts.OBSERVED_SERVER_IP_DATA_VAR, consoleInfo.ObservedServerAddress);

					EventReaderProxy eventReaderProxy;

					if (consoleInfo.EventReader != null)
					{
						tracer_.Info("Reusing event reader #{0}", eventReaderId_);

						eventReaderProxy = consoleInfo.EventReader;
						keepAliveSponsor = (KeepAliveSponsor) eventReaderProxy.Sponsor;
					}
					else
					{
						eventReaderId_++;

						Tracer eventReaderTracer = tracer_.Clone(typeof(EventReaderProxy).Name + eventReaderId_);
						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(eventReaderTracer, config_);

						// create the event reader
						string rsaKey = (string) dbConfig_["eventsRsaConfig"];
						RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
						rsaProvider.FromXmlString(rsaKey);
						IDBManagerFactory dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(eventReaderTracer).Unwrap();
						// The data source receives the current licensing info and
						// Query.DatasourceConfig at creation time.
						Caltavex.Backend.Server.Events.DBEventReaderDataSource dataSource = new Caltavex.Backend.Server.Events.DBEventReaderDataSource(eventReaderTracer, dbManagerFactory, Query.DatasourceConfig, localServiceUtilizer_.LicensingInfo);
						eventReaderProxy =
							new EventReaderProxy
							(
								consoleInfo.ObservedServerAddress,
								new Caltavex.Backend.Server.Events.EventReader(dataSource, shadowingRepositoryManager_, dbManagerFactory, rsaProvider),
								remotePrincipal,
								keepAliveSponsor,
								localServiceUtilizer_
							);

						// Cached so the session's later requests and Logout find the same reader.
						consoleInfo.EventReader = eventReaderProxy;

						tracer_.Info("Successfully created event reader #{0}", eventReaderId_);
					}

					return new SecuredObject(eventReaderProxy, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create an event reader instance");
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <returns>A PolicyManager proxy</returns>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public SecuredObject GetPolicyManager(IIdentity userIdentity, out Caltavex.Utils.Remoting.KeepAliveSponsor keepAliveSponsor)
		{
			// Builds the most involved proxy: a policy manager with its own DB-backed
			// configuration, policy data sources and publish chains, tied to the session's domain
			// manager.
			lock (lock_)
			{
				tracer_.Info("PolicyManager instance requested by '{0}'", userIdentity.Name);

				try
				{
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);
					PrivilegedPrincipal remotePrincipal = consoleInfo.Principal;
					CallContext.SetData(Caltavex.Utils.Remoting.RemotingConsts.OBSERVED_SERVER_IP_DATA_VAR, consoleInfo.ObservedServerAddress);
					PolicyManagerProxy policyManagerProxy;

					if (consoleInfo.PolicyManager != null)
					{
						tracer_.Info("Reusing policy manager #{0}", policyManagerId_);

						policyManagerProxy = consoleInfo.PolicyManager;
						keepAliveSponsor = (KeepAliveSponsor) policyManagerProxy.Sponsor;
					}
					else
					{
						policyManagerId_++;

						Tracer policyManagerTracer = tracer_.Clone(typeof(PolicyManagerProxy).Name + policyManagerId_);
						IDBManagerFactory dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(policyManagerTracer).Unwrap();
						// This connected DBManager is only used to load the DB server
						// configuration just below.
						DBManager dbManager = dbManagerFactory.AcquireConnectedDBManager();

						// create in memory config
						IConfiguration dbConfig = (IConfiguration) ServerConfigurationUtils.GetDBServerConfiguration(policyManagerTracer, dbManager, messageBroadcasterClient_).Unwrap();
						// An in-memory layer that supplies the built-in policy settings name; it
						// is combined with the DB configuration into a read-only layered
						// configuration.
						var inMemConfig = new ReadWriteMemoryConfiguration();
						// Writes to the in-memory configuration must happen between acquiring and
						// releasing its modification lock.
						inMemConfig.AcquireModificationLock();
						inMemConfig["builtinPolicySettingsName"] = "Global Policy Settings";
						inMemConfig.ReleaseModificationLock();
						IConfiguration serverConfig = new ReadOnlyLayeredConfiguration( inMemConfig, dbConfig);

						/**********  IPolicyDataSource  ***************/
						IPolicyDataSource policyDataSource = new DBPolicyDataSource(policyManagerTracer, dbManagerFactory, dbConfig_["exportImportPlugIns"] as string,CanSkipRevValidation_());

						/**********  IPolicyServerDataSource  ***************/
						IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(policyManagerTracer, dbManagerFactory);

						/********** IPublishChainProvider ***************/
						var publishChainProvider = new PublishChainProvider();

						// One Client chain per feature, seven in all. CreatePublishSinkList_ picks
						// the sinks for each feature and throws for a name it does not know.
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_PROTECTOR, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_PROTECTOR, policyDataSource));
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_ENCRYPTOR, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_ENCRYPTOR, policyDataSource));
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_GENERAL_SETTINGS, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_GENERAL_SETTINGS, policyDataSource));
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_INSPECTOR, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_INSPECTOR, policyDataSource));
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_DISCOVERY, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_DISCOVERY, policyDataSource));
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_AGENT_PROTECTOR, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_AGENT_PROTECTOR, policyDataSource));
						publishChainProvider.AddChain(PolicyPublishTypes.Client, FeatureUtils.FEATURE_NAME_MOBILE, CreatePublishSinkList_(FeatureUtils.FEATURE_NAME_MOBILE, policyDataSource));

						/********** IPolicyPublisher ***************/
						IPolicyPublisher policyPublisher = new PolicyPublisher(policyManagerTracer, publishChainProvider);

						/********** PolicyManagerServer ***************/
						// get domain manager and create a client notifier

						Caltavex.Common.Domain.IDomainManager domainManager;
						KeepAliveSponsor domainManagerSponsor;
						// Reuses or creates the session's domain manager through GetDomainManager
						// and returns its sponsor, which is hooked below.
						domainManager = (IDomainManager) GetDomainManager(userIdentity, out domainManagerSponsor).Unwrap();
						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(policyManagerTracer, config_);
						var policyManager = new Caltavex.Backend.Server.Policy.PolicyManagerServer( policyManagerTracer, serverConfig, policyDataSource, policyPublisher, policyServerDataSource);
						// The proxy receives the session principal, the impersonator, the domain
						// manager and the observed address.
						policyManagerProxy = new PolicyManagerProxy(policyManagerTracer, dbConfig_, policyManager, localServiceUtilizer_, remotePrincipal, impersonator_, keepAliveSponsor, domainManager, consoleInfo.ObservedServerAddress);
						consoleInfo.PolicyManager = policyManagerProxy;

						// policy manager hooks
						policyManagerProxy.PolicyChanged += new PolicyChangedHandler( PolicyChanged_ );
						policyManagerProxy.PolicyDeleted += new PolicyChangedHandler( PolicyDeleted_ );
						policyManagerProxy.PolicyCreated += new PolicyChangedHandler( PolicyCreated_ );
						policyManagerProxy.DefinitionContentsChanged += new ActionHandler( DefinitionContentsChanged_ );

						tracer_.Info("Successfully created policy manager #{0}", policyManagerId_);

						// If either the policy manager lease or the domain manager lease is not
						// renewed, the console is logged out through LifetimeNotRenewedHandler.
						keepAliveSponsor.LifetimeNotRenewed += new Caltavex.Utils.Remoting.KeepAliveSponsor.LifetimeNotRenewedHandler(consoleInfo.LifetimeNotRenewedHandler);
						domainManagerSponsor.LifetimeNotRenewed += new Caltavex.Utils.Remoting.KeepAliveSponsor.LifetimeNotRenewedHandler(consoleInfo.LifetimeNotRenewedHandler);
					}

					return new SecuredObject(policyManagerProxy, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create a policy manager instance");
					throw SOperationAbortedException.FromException(e);
				}
			}
		}


		/// <param name="userIdentity">identity obtained from Login</param>
		/// <returns>A ReportingManager proxy</returns>
		/// <exception cref="System.Runtime.Remoting.RemotingException">Remoting Exception</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">Common Exception</exception>
		/// <exception cref="System.Exception"></exception>
		public SecuredObject GetReportingManager(IIdentity userIdentity, out Caltavex.Utils.Remoting.KeepAliveSponsor keepAliveSponsor)
		{
			// Builds or reuses the session's reporting manager.
			lock (lock_)
			{
				tracer_.Info("Reporting Manager instance requested by '{0}'", userIdentity.Name);

				try
				{
					// Licensing info is read from the local service on every call, including when
					// a cached proxy is reused.
					ILicensingInfo licensingInfo = localServiceUtilizer_.LicensingInfo;
					ConsoleInfo consoleInfo = GetConsoleInfo_(userIdentity);
					PrivilegedPrincipal remotePrincipal = consoleInfo.Principal;
					CallContext.SetData(Caltavex.Utils.Remoting.RemotingConsts.OBSERVED_SERVER_IP_DATA_VAR, consoleInfo.ObservedServerAddress);

					ReportingManagerProxy reportingManagerProxy;
					if (consoleInfo.ReportingManager != null)
					{
						tracer_.Info("Reusing Reporting Manager #{0}", reportingManagerId_);

						reportingManagerProxy = consoleInfo.ReportingManager;
						keepAliveSponsor = (KeepAliveSponsor) reportingManagerProxy.Sponsor;
					}
					else
					{
						reportingManagerId_++;

						Tracer reportingManagerTracer = tracer_.Clone(typeof(ReportingManagerProxy).Name + reportingManagerId_);
						keepAliveSponsor = ServerConfigurationUtils.GetKeepAliveSponsor(reportingManagerTracer, config_);

						IDBManagerFactory dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(reportingManagerTracer).Unwrap();
						IReportDataSource dataSource = new Caltavex.Backend.Server.Reporting.DBReportDataSource(reportingManagerTracer, dbManagerFactory);

						string webAppName, virDir, reportsVirDir, ignore;
						// Only the reports virtual directory is used here; the other out values
						// are discarded.
						ServerConfigurationUtils.GetWebAppInfo(out webAppName, out virDir, out reportsVirDir, out ignore);

						string reportUrlPrefix = consoleInfo.ObservedServerAddress + "/" + reportsVirDir + "/";
						// Report generators are described by the XML in the DB config item
						// "reportGenerators".
						IReportGeneratorsFactory readonlyDataSourceFactory = new ManifestReportsFactory((string) dbConfig_["reportGenerators"], reportingManagerTracer);

						// Passes GetScheduledReportsConfig_ as a delegate, so the manager reads
						// the scheduled reports configuration when it needs it rather than taking
						// a copy now.
						Caltavex.Backend.Server.Reporting.ReportingManagerServer reportingManager = new Caltavex.Backend.Server.Reporting.ReportingManagerServer(reportingManagerTracer, dataSource, readonlyDataSourceFactory, dbManagerFactory, reportUrlPrefix , GetScheduledReportsConfig_);
						reportingManagerProxy = new ReportingManagerProxy(reportingManagerTracer, remotePrincipal, reportingManager, keepAliveSponsor, localServiceUtilizer_, licensingInfo);
						consoleInfo.ReportingManager = reportingManagerProxy;

						tracer_.Info("Successfully created reporting manager #{0}", reportingManagerId_);
					}

					return new SecuredObject(reportingManagerProxy, true, false);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Failed to create a reporting manager instance");
					throw SOperationAbortedException.FromException(e);
				}
			}
		}

		/// <param name="userDomain">The username domain</param>
		/// <param name="userName">The username</param>
		/// <param name="password">The password</param>
		/// <exception cref="System.Exception">In case of an unhandled error</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException"> 
		/// <list type="table">
		/// <listheader>
		/// <term>Code</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term>ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED</term>
		/// <description> Server uses a single user role </description>
		/// </item>
		/// <item>
		/// <term>FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED</term>
		/// <description> Server is not compartmentalized </description>
		/// </item>
		/// <item>
		/// <term>FILE_LOGIN_ACCESS_DENIED</term>
		/// <description>Login failure for the provided user / password combination</description>
		/// </item>
		/// </list>
		/// </exception>
		/// <returns>A string array of role names</returns>
		public string[] GetAssociatedRoles(string userDomain, string userName, string password)
		{
			// Unlike Login, empty strings are rejected here as well as nulls.
			ArgumentGuard.NotNullOrEmpty(userDomain, "userDomain");
			ArgumentGuard.NotNullOrEmpty(userName, "userName");
			ArgumentGuard.NotNullOrEmpty(password, "password");

			ILogin login = new AllowAllWindowsUsersLogin();
			// This login is used only to read role memberships; no session is created and nothing
			// is stored.
			login.Login(userDomain, userName, password);

			return GetAssociatedRoles_(login);
		}


		/// <param name="identity">The user's identity</param>
		/// <exception cref="System.Exception">In case of an unhandled error</exception>
		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException"> 
		/// <list type="table">
		/// <listheader>
		/// <term>Code</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term>ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED</term>
		/// <description> Server uses a single user role </description>
		/// </item>
		/// <item>
		/// <term>FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED</term>
		/// <description> Server is not compartmentalized </description>
		/// </item>
		/// </list>
		/// </exception>
		/// <returns>A string array of role names</returns>
		public string[] GetAssociatedRoles(IIdentity identity)
		{
			ArgumentGuard.NotNull(identity);

			// Reuses the Login object stored in the session, so no credentials are needed again.
			ILogin login = GetConsoleInfo_(identity).Login;

			return GetAssociatedRoles_(login);
		}


		/// <returns>null in order to obtain an infinite lease since objects must not expire without a sponsor</returns>
		public override Object InitializeLifetimeService()
		{
			// Returning null gives this remoted object an infinite lease, so it is never collected
			// for lack of a sponsor.
			return null;
		}

		private bool CanSkipRevValidation_()
		{
			// Defaults to false when the item is absent. When present, the value goes through
			// Convert.ToBoolean, which throws for text it cannot parse.
			bool skip = false;
			if (dbConfig_.HasItem("skipDefRevisionValidation"))
			{
				skip = Convert.ToBoolean(dbConfig_["skipDefRevisionValidation"]);
			}
			return skip;
		}

		private SecretManager CreateSecretManager_(IDomainManagerDataSource dataSource)
		{
			// Builds a secret manager from an encrypted secret data source and a plug-in
			// configured with the "eventsRsaConfig" key, and resolves domain objects through the
			// given data source.
			ISecretDS encFileSecretDS = ServerUtils.GenerateSecretDataSource(tracer_.Clone(typeof(EncryptedSecretDS)), dbConfig_);
			ISecretPlugin encPlugin = ServerUtils.CreateSecretPluginManager(encFileSecretDS, ServerUtils.GenerateSecretPluginConfig(tracer_, (string) dbConfig_["eventsRsaConfig"], 20));
			IDomainObjectResolver domainObjectResolver = new DomainObjectResolver(tracer_, dataSource);
			return new SecretManager(encPlugin, domainObjectResolver);
		}

		/// <summary>
		/// Builds a new ClientNotifier on each call, with a chain of visitor creators: an optional
		/// ERAS client updater first, then the client notification visitor. Failures are wrapped in
		/// SOperationAbortedException, which aborts callers that loop over consoles.
		/// </summary>
		private Caltavex.Backend.Server.Domain.ClientNotifier GetClientNotifier_()
		{
			try
			{
				tracer_.Debug("GetClientNotifier invoked");
				// instantiate client notifier with info on how connect back to origin server
				clientNotifierId_++;

				// create client notifier
				Tracer clientNotifierTracer = tracer_.Clone(typeof(Caltavex.Backend.Server.Domain.ClientNotifier).Name + clientNotifierId_);

				// extract web site address info
				string webAppName, virDir, reportsVirDir, pluginsVirDir;
				ServerConfigurationUtils.GetWebAppInfo(out webAppName, out virDir, out reportsVirDir, out pluginsVirDir);
				// The site id is passed to GetWebSiteInfo to learn the port and host of the web
				// site.
				string webSiteId = localServiceUtilizer_.GetWebSiteId(true);
				int port; string host; string unNeeded;
				localServiceUtilizer_.GetWebSiteInfo(webSiteId, out port, out host, out unNeeded);

				// construct web site URL. In order to have the Policy Server address being sent to the client 
				// be what it is BEHIND the firewall, use the local machine name instead of the external
				// visible URL of the site
				string localhostname = EnvironmentUtils.GetFullComputerName();
				// The last argument is true when GetWebSiteInfo returned a host and false when it
				// returned null.
				string policyServerUrl = ServerUtils.GetWebServiceUrl(localhostname, pluginsVirDir, CommonConstants.PolicyWebServiceUri, port, !(host == null));
				// ERAS hosts are added only when the license enables the ERAS feature and the DB
				// config contains "erasIntegration".
				bool addErasHosts = localServiceUtilizer_.LicensingInfo.IsFeatureEnabled(ApplicationFeatures.ERAS.ToString()) && dbConfig_.HasItem("erasIntegration");

				// Set up a visitor creator chained query with ERAS and Client notification.
				List<IHostVisitorCreator> visitorCreators = new List<IHostVisitorCreator>();
				if (addErasHosts)
				{
					Dictionary<string, object> erasInfo = new Dictionary<string, object>();
					erasInfo[ErasClientUpdaterCreator.ConfigItems.ServerDBConfig] = dbConfig_;
					erasInfo[ErasClientUpdaterCreator.ConfigItems.ERASIntegrationConfig] = dbConfig_["erasIntegration"];
					// The ERAS updater gets its own pooled DB manager factory together with the DB
					// config and the impersonator.
					erasInfo[ErasClientUpdaterCreator.ConfigItems.DBManagerFactory] = ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_.Clone("DBManagerFactory")).Unwrap();
					erasInfo[ErasClientUpdaterCreator.ConfigItems.Impersonator] = impersonator_;
					erasInfo[ErasClientUpdaterCreator.ConfigItems.GenericError] = LocalizationUtils.GetString(resourceManager_, ERAS_CLIENT_UPDATER_GENERIC_ERROR);
					visitorCreators.Add(new ErasClientUpdaterCreator(erasInfo));
				}

				Dictionary<string, object> configItems = new Dictionary<string, object>();
				// A semicolon-separated list of the active management node URLs built by
				// GetPolicyServers_.
				configItems[Caltavex.Backend.Server.Domain.ClientNotificationVisitorCreator.ConfigItems.PolicyServers] = GetPolicyServers_();
				configItems[Caltavex.Backend.Server.Domain.ClientNotificationVisitorCreator.ConfigItems.PolicyServerUri] = policyServerUrl;
				configItems[Caltavex.Backend.Server.Domain.ClientNotificationVisitorCreator.ConfigItems.Impersonator] = impersonator_;
				if (addErasHosts)
				{
					// The generic error text is given to the notification visitor only when the
					// ERAS updater is also in the chain.
					configItems[Caltavex.Backend.Server.Domain.ClientNotificationVisitorCreator.ConfigItems.GenericError] = LocalizationUtils.GetString(resourceManager_, CLIENT_NOTIFIER_GENERIC_ERROR);
				}
				visitorCreators.Add(new Caltavex.Backend.Server.Domain.ClientNotificationVisitorCreator(configItems));
				// Each call consumes a new notifier number, so updating N consoles raises the
				// counter by N.
				Caltavex.Backend.Server.Domain.ClientNotifier clientNotifier = new Caltavex.Backend.Server.Domain.ClientNotifier(clientNotifierTracer, visitorCreators);
				tracer_.Info("Successfully created clientNotifier #{0}", clientNotifierId_);
				return clientNotifier;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Failed to create a client notifier");
				throw SOperationAbortedException.FromException(e);
			}
		}

		// Used to update the reporting manager
		private IConfiguration GetScheduledReportsConfig_()
		{
			// A method form of the property, so it can be passed as a delegate to the reporting
			// manager.
			return ScheduledReportsConfig;
		}

		private IConfiguration ScheduledReportsConfig
		{
			get
			{
				// Created on the first access; later reads return the same instance, whose items
				// RenewScheduledReportsConfiguration_ edits in place.
				if (scheduledReportsConfig_ == null)
				{
					Tracer scheduledConfigTracer = tracer_.Clone("Reporting scheduled config");
					// Loaded through its own DB manager and bound to the current broadcaster
					// client.
					scheduledReportsConfig_ = ServerConfigurationUtils.GetScheduledReportsConfiguration(scheduledConfigTracer, (DBManager) ServerConfigurationUtils.GetDBManager(scheduledConfigTracer).Unwrap(), messageBroadcasterClient_);
				}

				return scheduledReportsConfig_;
			}
		}

		private void UpdateImpersonator_()
		{
			// The domain user credentials are read from DB config on each call, so a configuration
			// change takes effect at the next call.
			string userName = (string) dbConfig_["domainUserName"];
			string userDomain = (string) dbConfig_["domainUserDomain"];
			string password = (string) dbConfig_["domainUserPassword"];

			try
			{
				impersonator_.SetCredentials(userName, userDomain, password);
				impersonationSucceed_ = true;
				tracer_.Info("Successfully set impersonation credentials to '{0}\\{1}'", userDomain, userName);
			}
			catch (Exception e)
			{
				// On failure the service carries on under its own account and Status reports
				// ImpersonationFailed.
				impersonationSucceed_ = false;
				tracer_.Error(e, "Failed to set domain user impersonation credentials to '{0}\\{1}'. Service will access the domain as '{2}'", userDomain, userName, WindowsIdentity.GetCurrent().Name);
			}

			// Runs whether or not the credentials were accepted, so every domain manager always
			// holds the current impersonator and a new notifier.
			UpdateAllDomainManagers_();
		}

		private void UpdateAllDomainManagers_()
		{
			// Sessions that never requested a domain manager are skipped. A notifier creation
			// failure stops the loop, leaving later consoles unchanged.
			lock (lock_)
			{
				foreach (ConsoleInfo consoleInfo in validRemoteIdentities_.Values)
				{
					if (consoleInfo.DomainManager == null)
					{
						continue;
					}
					consoleInfo.DomainManager.WindowsImpersonator = impersonator_;
					consoleInfo.DomainManager.ClientNotifier = GetClientNotifier_();
				}
			}
		}

		/// <summary>
		/// Updates potential client notifiers of the new policy servers list.
		/// </summary>
		private void UpdateAllDomainManagerPolicyServers_()
		{
			// Only the notifier is replaced here, because it captures the policy server list when
			// it is built.
			lock (lock_)
			{
				foreach (ConsoleInfo consoleInfo in validRemoteIdentities_.Values)
				{
					if (consoleInfo.DomainManager == null)
					{
						continue;
					}
					// create client notifier - since we might have new cluster nodes
					consoleInfo.DomainManager.ClientNotifier = GetClientNotifier_();
				}
			}
		}

		private void UpdateFileRepositoryManager_()
		{
			// the DB config might have changed, so update the file repository obtained by the file repository manager.
			// No need to keep any registration ids as we only subscribe to all repositories once (when the repository manager is created)
			tracer_.Info("_UpdateFileRepositoryManager: Updated the file repository configuration");
			// All config is through the configuration object (all settings)
			ServerConfigurationUtils.InitilizeRepositoryManager( tracer_, shadowingRepositoryManager_, dbConfig_);
		}

	
		// =============== Policy broadcasters=======================

		private void PolicyDeleted_(Object id)
		{
			// Tells the other servers which policy was deleted.
			messageBroadcasterClient_.BroadcastMessage( BroadcastMessages.POLICY_DELETED, id );
		}

		private void PolicyChanged_(Object id)
		{
			messageBroadcasterClient_.BroadcastMessage(BroadcastMessages.POLICY_CHANGED, id);
			// The global policy id gets the general change message and also a second,
			// global-specific one.
			if (DlpPolicyUtils.CompareIds(id, ReservedPolicyIds.GLOBAL_POLICY_ID))
			{
				// additional message for global policy changes.
				messageBroadcasterClient_.BroadcastMessage(BroadcastMessages.GLOBAL_POLICY_CHANGED, id);
			}
		}

		private void PolicyCreated_(Object id)
		{
			// Tells the other servers which policy was created.
			messageBroadcasterClient_.BroadcastMessage( BroadcastMessages.POLICY_CREATED, id );
		}

		private void DefinitionContentsChanged_()
		{
			// Sent without an argument; receivers only learn that definition contents changed.
			messageBroadcasterClient_.BroadcastMessage(BroadcastMessages.DEFINITION_CONTENTS_CHANGED);
		}
		
		private void ClientAuthentcationChanged_(string clientId, string userName)
		{
			// Broadcasts the client id and user name together in one AuthenticationArgs.
			tracer_.Info("Broadcasting client authentication status changed for client {0} and user {1}", clientId, userName);
			messageBroadcasterClient_.BroadcastMessage(BroadcastMessages.CLIENT_AUTHENT_STATUS_CHANGED, new BroadcastMessages.AuthenticationArgs( clientId, userName ));
		}

		/// <summary>
		/// Builds a principal for a given role without changing the stored session, and takes no
		/// lock. The role name is kept only on a multi-role, compartmentalized server and is empty
		/// otherwise.
		/// </summary>
		public PrivilegedPrincipal GetRolePrincipal(IIdentity identity, string roleName)
		{
			ConsoleInfo consoleInfo = GetConsoleInfo_(identity);
			ILogin login = consoleInfo.Login;

			bool useSingleUserRole = ((Boolean) dbConfig_["useSingleUserRole"]);
			bool useCompartmentalization = ((Boolean) dbConfig_["useCompartmentalizationBoolean"]);
			// Throws the same role errors as login, for example FILE_LOGIN_ACCESS_DENIED when the
			// user is not in the role.
			AccessRights rights = ObtainUserAccessRights_(login, roleName);
			// Called twice: once for the allowed containers and once for their parents.
			List<uint> containers = ObtainAllowedContainers_(login, roleName, false);
			List<uint> parents = ObtainAllowedContainers_(login, roleName, true);

			string effectiveRoleName = string.Empty;
			if (!useSingleUserRole)
			{
				if (useCompartmentalization)
				{
					effectiveRoleName = roleName;
				}
			}
			PrivilegedPrincipal principal = new PrivilegedPrincipal(identity, rights, containers, parents, effectiveRoleName);
			return principal;
		}

		private static PrivilegedPrincipal CreatePrivilegedPrincipal_(ConsoleInfo consoleInfo, IIdentity identity)
		{
			// Copies the stored principal's rights, containers and role onto a principal whose
			// identity is the session's RandomIdentity, so what goes back to the client carries
			// the session key rather than the stored RemoteIdentity.
			PrivilegedPrincipal principal = consoleInfo.Principal;
			return new PrivilegedPrincipal(identity, principal.AccessRights, principal.AllowedContainers, principal.AllowedContainersParents,
										   principal.RoleName);
		}

		/// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">
		/// typeof(Caltavex.Utils.Exceptions.Errors)
		/// <list type="bullet">
		/// <item>
		/// NET_DOMAIN_WRONG_PAIR<br/>
		/// the role does not exist for the user
		/// </item>
		/// <item>
		/// FILE_ERROR_ROLES_NOT_DEFINED<br/>
		/// roles file could not be found, no roles defined
		/// </item>
		/// <item>
		/// ERROR_LOGIN_TOKEN<br/>
		/// unable to obtain login token
		/// </item>
		/// <item>
		/// ERROR_LOGIN_GENERIC<br/>
		/// unhandled error
		/// </item>
		/// <item>
		/// ERROR_CACHED_SECURITY<br/>
		/// unknown cached security error
		/// </item>
		/// <item>
		/// ERROR_INSUFFICIENT_USER_RIGHTS<br/>
		/// insufficient user rights to launch console
		/// </item>
		/// <item>
		/// ERROR_FILE_SERVER_NOT_COMPATIBLE<br/>
		/// the version of this sever is different than the active one
		/// </item>
		/// <item>
		/// FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED<br/>
		/// server is not compartmentalized
		/// </item>
		/// <item>
		/// FILE_LOGIN_ACCESS_DENIED<br/>
		/// the user is not associated with any role
		/// </item>
		/// <item>
		/// ERROR_ACCESS_DENIED_COMPARTMENTALIZED<br/>
		/// the user is associated with multiple roles thus they should be picked
		/// </item>
		/// </list>
		/// </exception>
		private IPrincipal Login_(ILogin login, string hostName, string cultureName, string observedServerAddress, string roleName)
		{
			// Every check that can refuse the login runs before the session is registered, so a
			// refused login leaves no entry in the table.
			lock (lock_)
			{
				// The public overloads check the other arguments; these two are checked here.
				if (hostName == null)
				{
					throw new ArgumentNullException("hostName");
				}
				if (cultureName == null)
				{
					throw new ArgumentNullException("cultureName");
				}

				try
				{
					bool useSingleRole = (Boolean) dbConfig_["useSingleUserRole"];
					bool useCompartmentalization = (Boolean) dbConfig_["useCompartmentalizationBoolean"];
					// Rights are resolved first because this step raises ROLE_PICK_REQUIRED or
					// FILE_LOGIN_ACCESS_DENIED.
					AccessRights rights = ObtainUserAccessRights_(login, roleName);
					List<uint> containers = ObtainAllowedContainers_(login, roleName, false);
					List<uint> parents = ObtainAllowedContainers_(login, roleName, true);

					// The identity of the logged-in Windows principal supplies the name for both
					// the stored RemoteIdentity and the session key.
					IIdentity logoutIdentity = login.GetLoggedInPrincipal().Identity;
					RemoteIdentity identity = new RemoteIdentity(logoutIdentity, hostName, cultureName);
					RandomIdentity uniqueIdentity;
					// Draws random keys until one is not already in use, so two sessions never
					// share a key.
					do
					{
						uniqueIdentity = new RandomIdentity(logoutIdentity.Name, logoutIdentity.IsAuthenticated, "N/A", loginIdGenerator_);
					} while (validRemoteIdentities_.Contains(uniqueIdentity.Id));

					// A role name is recorded only when roles are neither single nor
					// uncompartmentalized. Example: single role on gives ""; compartmentalized
					// with roleName "Auditors" gives "Auditors".
					string effectiveRoleName = string.Empty;
					if (!useSingleRole)
					{
						if (useCompartmentalization)
						{
							effectiveRoleName = roleName;
						}
					}
					PrivilegedPrincipal principal = new PrivilegedPrincipal(identity, rights, containers, parents, effectiveRoleName);

					ConsoleInfo consoleInfo = new ConsoleInfo(tracer_, this, uniqueIdentity);
					consoleInfo.ObservedServerAddress = observedServerAddress;
					consoleInfo.Login = login;
					consoleInfo.Principal = principal;
					// A clone of the role's rights made now; ObtainExclusiveRight later checks
					// requests against it while the live rights change.
					consoleInfo.MaxRights = principal.AccessRights.Clone();
					validRemoteIdentities_[uniqueIdentity.Id] = consoleInfo;

					// Records a successful web console login with the user name and host.
					localServiceUtilizer_.SubmitConsoleEvent(Caltavex.Common.Events.Event.Scopes.WEB_CONSOLE, Caltavex.Common.Events.Event.Ids.WEB_CONSOLE_USER_LOGIN_SUCCESSFUL, identity.Name, identity.Host, string.Empty);

					// The client must send back this principal's identity on every later call; it
					// is the only key into validRemoteIdentities_.
					return CreatePrivilegedPrincipal_(consoleInfo, uniqueIdentity);
				}
				catch (SOperationAbortedException e)
				{
					// As in the public overloads, ROLE_PICK_REQUIRED passes through unchanged and
					// everything else is rewrapped.
					if (e.Error != Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
					{
						throw SOperationAbortedException.FromException(e);
					}
					throw;
				}
				catch (Exception e)
				{
					throw SOperationAbortedException.FromException(e);
				}
			}
		}

		[Throws(typeof (Exception), "Failed to create the initial broadcast client")]
		private void RenewBroadcastClient_()
		{
			// Renew message broadcaster client link manually If the config is renewed, else the client will reconnect automaitcally
			try
			{
				// Connects to the broadcaster published by the local service for this renewal.
				IMessageBroadcasterServer server = (IMessageBroadcasterServer) localServicePublisher_.MessageBroadcaster.Unwrap();
				// Client name combines the server name, process id and AppDomain name, for example
				// "<server name>[1234]-<domain name>".
				string clientName = string.Format("{0}[{1}]-{2}", RemotingConsts.MANAGEMENT_SERVER_NAME, System.Diagnostics.Process.GetCurrentProcess().Id, AppDomain.CurrentDomain.FriendlyName);
				messageBroadcasterClient_ = new MessageBroadcasterClient(tracer_, server, clientName, new ReferenceBoundSponsor(tracer_, new WeakReference(configLifetimeMarker_)));

				// Only these five messages are delivered to BroadcastMessageHandler_. Messages
				// this server sends, such as policy changes, are not in the list.
				messageBroadcasterClient_.Register( BroadcastMessages.DB_CONFIG_UPDATED);
				messageBroadcasterClient_.Register( BroadcastMessages.DB_ADMIN_CONFIG_UPDATED);
				messageBroadcasterClient_.Register( BroadcastMessages.CLUSTER_NODES_UPDATED );
				messageBroadcasterClient_.Register( BroadcastMessages.LICENSE_CHANGED );
				messageBroadcasterClient_.Register( BroadcastMessages.REMOVE_PRINCIPAL_ACCESS_RIGHT );

				tracer_.Info("Successfully renewed broadcaster client");
				messageBroadcasterClient_.AddMessageBroadcastHandler(new MessageBroadcastHandler(BroadcastMessageHandler_), false);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Failed to renew broadcast client");
				// A failure is fatal only on the first renewal. Later failures keep the previous
				// client and its registrations.
				if (messageBroadcasterClient_ == null)
				{
					throw;
				}
			}
		}

		private void RenewDBConfiguration_()
		{
			try
			{
				// The old configuration stays in use until the new one loads, and is disposed only
				// afterwards.
				IConfiguration prevDBConfig = dbConfig_;

				DBManager dbManager = (DBManager) ServerConfigurationUtils.GetDBManager().Unwrap();
				dbConfig_ = (IConfiguration) ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, messageBroadcasterClient_).Unwrap();
				// Each change handler reads the new dbConfig_, which is why they are attached to
				// the new object. The handlers run localization, role manager, scheduled reports,
				// directory provider, file repository and impersonation updates.
				dbConfig_.OnConfigurationChange += UpdateLocalization_;
				dbConfig_.OnConfigurationChange += RenewRoleManager_;
				dbConfig_.OnConfigurationChange += RenewScheduledReportsConfiguration_;
				dbConfig_.OnConfigurationChange += dbConfig_OnConfigurationChange_;
				dbConfig_.OnConfigurationChange += UpdateFileRepositoryManager_;
				dbConfig_.OnConfigurationChange += UpdateImpersonator_;

				if (prevDBConfig != null)
				{
					((IDisposable) prevDBConfig).Dispose();
				}
				tracer_.Info("Successfully renewed DB configuration");
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Failed to renew DB configuration");

				// As with the broadcaster, a failure is rethrown only if no configuration has been
				// loaded yet.
				if (dbConfig_ == null)
				{
					throw;
				}
			}
		}

		private void dbConfig_OnConfigurationChange_()
		{
			// Pushes directory provider settings from the current DB configuration.
			ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);
		}

		/// <summary>
		/// Rebinds each scheduled report to the current mail sender definitions, matched by the
		/// sender's From address. A report whose sender no longer exists keeps its old schedule
		/// text and is logged.
		/// </summary>
		private void RenewScheduledReportsConfiguration_()
		{
			Tracer updaterTracer = tracer_.Clone("Scheduled Reports");
			string mailSendersXml = (string) dbConfig_["mailSendersXmlList"];
			MailManager mailSendersManager = new MailManager(mailSendersXml);

			var reportIds = ScheduledReportsConfig.ItemNames;
			foreach (string reportId in reportIds)
			{
				object value;
				Schedule[] schedules;
				ConfigBasedTasksScheduler.GetTaskConfig(ScheduledReportsConfig, reportId, out value, out schedules);

				string reportScheduleDesc = value as string;
				// Parses the stored schedule text back into a ReportSchedule object so its sender
				// can be swapped.
				ReportSchedule reportSchedule = ReportSchedule.GetSchedule(reportScheduleDesc);

				MailSender mailSender = mailSendersManager.GetSender(reportSchedule.Sender.From);
				if (mailSender != null)
				{
					reportSchedule.Sender = mailSender;
					// Writes the updated schedule text back under the same report id, keeping its
					// existing schedules.
					ConfigBasedTasksScheduler.SetTaskConfig(ScheduledReportsConfig, reportId, ((object) reportSchedule).ToString(), schedules);
				}
				else
				{
					updaterTracer.Error("The scheduled report {0} holds a mail sender that is no longer exist", reportId);
				}
			}
		}

		[Throws(typeof (Exception), "Failed to create the initial RoleManager")]
		private void RenewRoleManager_()
		{
			try
			{
				// Role definitions are stored as XML in the DB config item "userRoleManagerXml".
				string userRoleManagerXmlData = (string) dbConfig_["userRoleManagerXml"];

				if (roleManager_ == null)
				{
					// Created only the first time; later renewals Reset the existing object so
					// holders of the reference see the new roles.
					roleManager_ = new RoleManager(userRoleManagerXmlData);
				}
				else
				{
					roleManager_.Reset(userRoleManagerXmlData);
				}

				tracer_.Info("Renewed role manager");
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Could not obtain role manager configuration");
				// Must have a valid configuration upon initial load or new
				// clients will be denied server access since no valid configuration exits
				if (roleManager_ == null)
				{
					throw;
				}
			}
		}

		private void RenewConfigurationPeriodically_()
		{
			// The interval is given in seconds; for example, 60 means one restart check per
			// minute.
			TimeSpan configUpdateInterval = TimeSpan.FromSeconds((int) config_["configUpdateInterval"]);
			while (true)
			{
				// The sleep comes before the first check, so the first check by this loop happens
				// one interval after it starts.
				Thread.Sleep(configUpdateInterval);
				try
				{
					RenewConfiguration_();
				}
				catch (Exception e)
				{
					// Failures are logged and the loop keeps running, so one bad renewal does not
					// stop later ones.
					tracer_.Warning(e, "_RenewConfigurationPeriodically failed!");
				}
			}
		}

		[Throws(typeof (Exception), "Failed to create the initial broadcast client")]
		private void RenewConfiguration_()
		{
			// Check the local service for a new start & local publishers
			DateTime localServiceStartTime;
			try
			{
				// A failure to reach the local service is fatal only before the first renewal;
				// afterwards the old configuration is kept.
				localServiceStartTime = localServicePublisher_.StartTime;
			}
			catch (Exception e)
			{
				if (messageBroadcasterClient_ == null)
				{
					//this is the first time
					tracer_.Fatal(e, "_RenewConfiguration: failed to create initial configuration");
					throw;
				}
				tracer_.Error(e, "_RenewConfiguration: local service is not available. Retaining old configuration");
				return;
			}
			// An unchanged start time means the local service has not restarted, so nothing is
			// reloaded.
			if (localServiceStartTime_.Equals(localServiceStartTime))
			{
				tracer_.Debug("_RenewConfiguration: retaining old configuration");
				return;
			}
			// A restarted local service gets a new utilizer before any other step uses it.
			localServiceUtilizer_ = (ILocalServiceUtilizer)localServicePublisher_.Utilizer.Unwrap();
			tracer_.Warning("_RenewConfiguration: local service has been restarted. Renewing configuration");
			try
			{
				// The steps run in order because each needs the previous one: the broadcaster
				// client is passed into the DB configuration, and the later steps all read
				// dbConfig_.
				configLifetimeMarker_ = new object();
				RenewBroadcastClient_();
				RenewDBConfiguration_();
				UpdateLocalization_();
				RenewRoleManager_();
				RenewScheduledReportsConfiguration_();
				UpdateImpersonator_();
				// Directory provider settings are applied here only if the domain credentials were
				// accepted.
				if (impersonationSucceed_)
				{
					ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);
				}
				UpdateFileRepositoryManager_();

				// Recorded last, so if any step throws, the next tick sees a different start time
				// and repeats the whole renewal.
				localServiceStartTime_ = localServiceStartTime;
				tracer_.Info("_RenewConfiguration: configuration renewal completed");
			}
			catch (Exception e)
			{
				tracer_.Error(e, "_RenewConfiguration: failed to create configuration. Configuration will remain invalid until next update");
				throw;
			}
		}

		private void ActivateLocalServiceConsolesPeriodically_()
		{
			// The interval is given in seconds and, as in the renewal loop, the sleep comes before
			// each pass.
			TimeSpan confActivationInterval = TimeSpan.FromSeconds((int) config_["consolesActivationInterval"]);
			while (true)
			{
				Thread.Sleep(confActivationInterval);
				try
				{
					tracer_.Debug("_ActivateLocalServiceConsoles started passing active consoles IDs to local service");
					ActivateLocalServiceConsoles_();
					tracer_.Debug("_ActivateLocalServiceConsoles completed successfully");
				}
				catch (Exception e)
				{
					tracer_.Warning(e,
									"_ActivateLocalServiceConsolesPeriodically failed!");
				}
			}
		}

		// This periodic method configures the poller service with the list of active consoles
		private void ActivateLocalServiceConsoles_()
		{
			// Sends the PublicId of every live session to the local service. Public ids are GUIDs,
			// not the secret session keys.
			string[] consoleIds;

			// The ids are copied under the lock and the call to the local service is made after
			// release, so a slow call does not hold up logins.
			lock (lock_)
			{
				int index = 0;
				consoleIds = new string[validRemoteIdentities_.Count];

				foreach (object key in validRemoteIdentities_.Keys)
				{
					consoleIds[index++] = ((ConsoleInfo) (validRemoteIdentities_[key])).PublicId;
				}
			}

			localServiceUtilizer_.ActivateConsoles(consoleIds);
		}


		/// <returns>the valid remote identities entry of the logged in identity</returns>
		[Throws(Errors.NET_DOMAIN_WRONG_PAIR, "input identity is not logged in")]
		public ConsoleInfo GetConsoleInfo_(IIdentity identity)
		{
			// The throwing form: an unknown identity produces NET_DOMAIN_WRONG_PAIR.
			return GetConsoleInfo_(identity, false);
		}

		/// <returns>null if not found, the valid remote identities entry otherwise</returns>
		[Throws(Errors.NET_DOMAIN_WRONG_PAIR, "input identity is not logged in")]
		public ConsoleInfo GetConsoleInfo_(IIdentity identity, bool failSilently)
		{
			// The identity must be exactly a RandomIdentity, since a subclass fails the GetType
			// test, and its key must be in the table. This method takes no lock itself.
			if (!(identity.GetType().Equals(typeof (RandomIdentity)) && (validRemoteIdentities_.Contains(((RandomIdentity) identity).Id))))
			{
				// failSilently returns null instead, which
				// RevokeAccessRightFromAllPrincipalsButTheOwner_ relies on when the owner is not a
				// session here.
				if (failSilently)
				{
					return null;
					// error detected in clients
				}
				else
				{
					tracer_.Warning("Failed to authenticate the {0} '{1}'", identity.GetType().Name, identity.Name);
					throw new SOperationAbortedException(Errors.NET_DOMAIN_WRONG_PAIR /*security exception*/, identity.Name);
				}
			}
			tracer_.Debug("Authenticated '{0}'", identity.Name);

			return (ConsoleInfo) validRemoteIdentities_[((RandomIdentity) identity).Id];
		}

		/// <param name="login">Login information of the entity requesting the allowed container list</param>
		/// <param name="selectedRoleName">role name selected by the user. Could be empty for automatic detection of 
		/// the matching role, for a single role server etc there is <b><i>NO</i></b> constraint placed on this value.</param>
		/// <param name="isParents">Whether to return the user's allowed parents. Normally used by the two ManagementServer.Login functions</param>
		/// <returns>a list of allowed containers or <b>null</b> if no container restriction should apply</returns>
		private List<uint> ObtainAllowedContainers_(ILogin login, string selectedRoleName, bool isParents)
		{
			// Returns null, meaning no container restriction, on a single-role server or one
			// without compartmentalization. Otherwise the first role in RoleNames whose group
			// contains the user, and which matches the selected role (or any role when the
			// selection is empty), decides the partition.
			bool useCompartmentalization = (Boolean) dbConfig_["useCompartmentalizationBoolean"];
			// Partition definitions come from the XML in "domainPartitionsManagerXml" and are
			// parsed on each call.
			DomainPartitionsManager domainPartitionsManager = new DomainPartitionsManager( (string) dbConfig_["domainPartitionsManagerXml"]);

			if ((Boolean) dbConfig_["useSingleUserRole"])
			{
				tracer_.Info("Cannot obtain allowed containers while using single user role");
				return null;
			}
			else if (!useCompartmentalization)
			{
				tracer_.Info("Cannot obtain allowed containers while not using compartementalization");
				return null;
			}

			foreach (string roleName in roleManager_.RoleNames)
			{
				string windowsGroupName = null;

				try
				{
					string windowsGroupSid = roleManager_.GetRoleProperty(roleName, "sid");
					windowsGroupName = string.Empty;
					// An empty SID leaves the name empty, so that role can never match.
					if (windowsGroupSid.Length > 0)
					{
						try
						{
							windowsGroupName = Win32PrincipalUtils.GetUserOrGroupNameFromSid(windowsGroupSid);
						}
						catch (Exception e)
						{
							tracer_.Warning(e, "Failed to get the name of group associated with the role '{0}' from SID '{1}'", windowsGroupName, windowsGroupSid);
						}
					}


					// With an empty selection the first matching role wins, in RoleNames order.
					if ( windowsGroupName.Length > 0 && login.IsInRole(windowsGroupName) )
					{
						// check via role defaults, but user management can overide this by 'de-association' once we get to creating the login obj (i.e. login itself has been performed)
						if (selectedRoleName == string.Empty || selectedRoleName == roleName)
						{
							// get role domain scope from role defaults
							string domainPartition = roleManager_.GetRoleProperty(roleName, "domainPartition");
							// A role with no partition property is treated as covering the
							// reserved DOMAIN partition.
							if (string.IsNullOrEmpty(domainPartition))
							{
								// handle relocation (no domain partition propery in old roles file)
								return isParents ?
									domainPartitionsManager.AllowedContainersParents(ReservedDomainPartitions.DOMAIN) :
									domainPartitionsManager.AllowedContainers(ReservedDomainPartitions.DOMAIN);
							}
							else
							{
								return isParents ?
									domainPartitionsManager.AllowedContainersParents(domainPartition) :
									domainPartitionsManager.AllowedContainers(domainPartition);
							}
						}
					}

					tracer_.Debug("User '{0}' is not in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
				}
				catch (SOperationAbortedException e)
				{
					// ROLE_PICK_REQUIRED is passed on; other errors for one role are logged and
					// the next role is tried.
					if (e.Error != Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
					{
						tracer_.Error(e, "Could not determine whether '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
					}
					else
					{
						throw;
					}
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Could not determine whether '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
				}
			}

			// No matching role means no restriction list.
			return null;
		}

		/// <param name="login">Login information of the entity requesting the rights</param>
		/// <param name="selectedRoleName">role name selected by the user. Could be empty for automatic detection of 
		/// the matching role, for a single role server etc there is <b><i>NO</i></b> constraint placed on this value.</param>
		/// <returns>AccessRights</returns>
		/// <exception cref="System.Exception"></exception>
		[ThrowsAttribute(Errors.FILE_LOGIN_ACCESS_DENIED, "principal is not in any role and is not allowed to login")]
		private AccessRights ObtainUserAccessRights_(ILogin login, string selectedRoleName)
		{
			// On a single-role server, membership in one configured group grants full rights.
			// Otherwise rights come from every matching role when none is selected, or from the
			// selected role only. Example with a user in the groups of "Admins" and "Auditors": on
			// a compartmentalized server, "" throws ROLE_PICK_REQUIRED at the second match, while
			// "Auditors" yields only Auditors rights. Without compartmentalization, "" yields the
			// union of both.
			bool multipleMatchesInNotAllowingRolesFiles = false;

			// we should also check whether compartmentalization is enabled for the server, so that a non-compartmentalized
			// server could hold both partitioned and none partitioned roles in its roles file - in fact we are checking this
			// indirectly by checking whether in the partitioned roles files there was a role (i.e. windows group) with which
			// the user is associated.
			bool useCompartmentalization = (Boolean) dbConfig_["useCompartmentalizationBoolean"];

			if ((Boolean) dbConfig_["useSingleUserRole"])
			{
				// there is a single role for the server, so just try it out
				string singleRoleWindowsGroupSid = (string) dbConfig_["singleUserRoleWindowsGroupSid"];
				// The SID lookup is outside the try block, so a lookup failure propagates
				// unwrapped.
				string singleRoleWindowsGroupName = Win32PrincipalUtils.GetUserOrGroupNameFromSid(singleRoleWindowsGroupSid);
				tracer_.Debug("Extracted single role windows group '{0}' from SID '{1}'", singleRoleWindowsGroupName, singleRoleWindowsGroupSid);
				try
				{
					if (login.IsInRole(singleRoleWindowsGroupName))
					{
						tracer_.Debug("User '{0}' is a member of the Windows group '{1}'", login.GetLoggedInPrincipal().Identity.Name, singleRoleWindowsGroupName);
						// the client uses single user roles (default)
						return LoginUtils.GetFullAccessRights();
					}
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Could not determine whether '{0}' is a member of the Windows group '{1}'", login.GetLoggedInPrincipal().Identity.Name, singleRoleWindowsGroupName);
					// A failed membership check is reported as access denied instead of as the raw
					// error.
					throw SOperationAbortedException.FromException(e, Errors.FILE_LOGIN_ACCESS_DENIED);
				}

				tracer_.Info("User '{0}' is not a member of the Windows group '{1}'", login.GetLoggedInPrincipal().Identity.Name, singleRoleWindowsGroupName);
				// Reached when the user is not in the single role's group.
				throw new SOperationAbortedException(Errors.FILE_LOGIN_ACCESS_DENIED);
			}

			// check the login's role against all roles list one by one
			int loginMatchesInRolesFile = 0;
			// Accumulates the rights of each matching role; AddRights merges them.
			AccessRights rights = new AccessRights();
			bool roleFoundInRoleManager = false;
			foreach (string roleName in roleManager_.RoleNames)
			{
				string windowsGroupName = null;

				try
				{
					string windowsGroupSid = roleManager_.GetRoleProperty(roleName, "sid");
					windowsGroupName = string.Empty;
					if (windowsGroupSid.Length > 0)
					{
						try
						{
							windowsGroupName = Win32PrincipalUtils.GetUserOrGroupNameFromSid(windowsGroupSid);
						}
						catch (Exception e)
						{
							tracer_.Warning(e, "Failed to get the name of group associated with the role '{0}' from SID '{1}'", windowsGroupName, windowsGroupSid);
						}
					}

					// Windows group name can never be empty, but keep the check just in case
					if ( windowsGroupName.Length > 0 && login.IsInRole(windowsGroupName))
					{
						// not set specific role is default OR set a specific role and this is it (no need to continue checking for multiple matches)
						// at this point we are not aware whether the server is compartmentalized or not. this is checked later
						// when we populate the available roles lists
						if (selectedRoleName == string.Empty)
						{
							loginMatchesInRolesFile++;
						}

						// if a role is selected and compartmentalization is enabled, then stop looking for a matching role, so automatic pick of role will not collide
						// with a specified role - if the specified role is not the correct one, it is handled as follows
						if (useCompartmentalization && loginMatchesInRolesFile > 1)
						{
							throw new SOperationAbortedException(Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED);
						}

						if (selectedRoleName == string.Empty)
						{
							roleFoundInRoleManager = true;
							rights.AddRights(roleManager_.GetAccessRights(roleName));

							tracer_.Info("User '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
							continue;
						}
						else
						{
							if (selectedRoleName == roleName)
							{
								roleFoundInRoleManager = true;
								rights.AddRights(roleManager_.GetAccessRights(roleName));

								tracer_.Info("User '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
								continue;
							}
							else
							{
								// first encounter of a multiple matched roles (if selected role and this is the encountered role, then no problem)
								// not an error unless there is only this role - postpone until the end of the search.
								multipleMatchesInNotAllowingRolesFiles = true;
							}
						}
					}

					tracer_.Debug("User '{0}' is not in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
				}
				catch (SOperationAbortedException e)
				{
					if (e.Error != Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
					{
						tracer_.Error(e, "Could not determine whether '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
					}
					else
					{
						throw;
					}
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Could not determine whether '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, windowsGroupName);
				}
			}

			// no matching role was found
			if (!roleFoundInRoleManager)
			{
				// Example: a selection of "Ops" for a user who is only in "Auditors" ends here
				// with ROLE_PICK_REQUIRED rather than access denied.
				if (multipleMatchesInNotAllowingRolesFiles)
				{
					throw new SOperationAbortedException(Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED);
				}
				tracer_.Warning("User '{0}' is not in any server role", login.GetLoggedInPrincipal().Identity.Name);
				// The user belongs to no configured role at all.
				throw new SOperationAbortedException(Errors.FILE_LOGIN_ACCESS_DENIED);
			}

			return rights;
		}

		// ========================== Message broadcasting ==================================

		private void BroadcastMessageHandler_(IMessageBroadcaster broadcaster,
											  string sourceName,
											  string message,
											  object arg)
		{
			if (message == BroadcastMessages.LICENSE_CHANGED)
			{
				// This changes a setting in the managemnet server
				ILicensingInfo licensingInfo = arg as ILicensingInfo;
				// Some senders omit the licensing info; it is then read fresh from the local
				// service.
				if (licensingInfo == null)
				{
					tracer_.Warning("LicenseChanged message was sent without a licensing info in the arg. The LicensingInfo will be read from the local service.");
					ILocalServiceUtilizer localServiceUtilizer = (ILocalServiceUtilizer) localServicePublisher_.Utilizer.Unwrap();
					licensingInfo = localServiceUtilizer.LicensingInfo;
				}

				// Pushes the new license into the shared pre-publish sink used by every publish
				// chain.
				prePublishSink_.SetLicenseInfo(licensingInfo);

				if (secureDeviceManagerProxy_ != null)
				{
					secureDeviceManagerProxy_.LicenseInfo = licensingInfo;
				}

				// Each service is unregistered and registered again, so the registry holds the new
				// license and a data source config derived from it.
				commonRegistry_.UnRegisterService(commonRegistry_.GetService<ILicensingInfo>(Caltavex.Utils.CommonRegistryServiceConsts.SERVICE_ILicensingInfo_KEY));
				commonRegistry_.RegisterService(licensingInfo);

				commonRegistry_.UnRegisterService(commonRegistry_.GetService<DataSourceConfig>(Caltavex.Utils.CommonRegistryServiceConsts.SERVICE_LicensedDataSourceConfig_KEY));
				commonRegistry_.RegisterService(ServerConfigurationUtils.GetLicensedDatasourceConfig(licensingInfo));
			}

			if (message == BroadcastMessages.CLUSTER_NODES_UPDATED)
			{
				// The sink is refreshed only if a policy manager has already created it; policy
				// servers are refreshed in every case.
				if (prePublishSink_ != null)
				{
					prePublishSink_.ReloadWebServiceSettings();
				}
				UpdateAllDomainManagerPolicyServers_();
			}

			if (message == BroadcastMessages.REMOVE_PRINCIPAL_ACCESS_RIGHT)
			{
				// The argument is the RevokedPrincipalRight sent by ObtainExclusiveRight on this
				// or another server.
				RevokeAccessRightFromAllPrincipalsButTheOwner_((RevokedPrincipalRight) arg);
			}
		}

		/// <summary>
		/// Serializable so it can travel as a broadcast argument between processes.
		/// </summary>
		[Serializable]
		private class RevokedPrincipalRight
		{
			public string ResourceName;
			public AccessRights.Rights RevokedRight;
			public IIdentity ExclusiveOwner;

			public RevokedPrincipalRight(string resourceName, AccessRights.Rights revokedRight, IIdentity exclusiveOwner)
			{
				ResourceName = resourceName;
				RevokedRight = revokedRight;
				ExclusiveOwner = exclusiveOwner;
			}

			public override string ToString()
			{
				// Joins the three fields with ", " for logging.
				return TextUtils.ConcatStrings(", ", ResourceName, RevokedRight.ToString(), ExclusiveOwner.ToString());
			}
		}

		private void RevokeAccessRightFromAllPrincipalsButTheOwner_(RevokedPrincipalRight revokedRight)
		{
			lock (lock_)
			{
				// If the owner has no session on this server, the lookup returns null and the
				// right is removed from every session here.
				ConsoleInfo ownerConsoleInfo = GetConsoleInfo_(revokedRight.ExclusiveOwner, true);
				foreach (ConsoleInfo consoleInfo in validRemoteIdentities_.Values)
				{
					if (consoleInfo != ownerConsoleInfo)
					{
						if (consoleInfo.Principal.AccessRights.HasRights(revokedRight.ResourceName, revokedRight.RevokedRight))
						{
							tracer_.Info("{0} {1} right revoked from {2}", revokedRight.ResourceName, revokedRight.RevokedRight, consoleInfo.PublicId);
							consoleInfo.Principal.AccessRights.RemoveRights(revokedRight.ResourceName, revokedRight.RevokedRight);
						}
					}
				}
			}
		}


		private void UpdateLocalization_()
		{
			// The culture comes from "cultureName" in DB config; CreateSpecificCulture throws for
			// a name it does not recognise.
			string cultureName = (string) dbConfig_["cultureName"];
			CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(cultureName);
			// Localization and branding are configured from the server assembly loaded from the
			// bin directory.
			Assembly uiAssembly = Assembly.LoadFrom(Path.Combine(ManagementServerConstants.BinDirectory, "Caltavex.Backend.Server.dll"));
			ServerConfigurationUtils.ConfigureLocalizationUtils(tracer_, uiAssembly);
			ServerConfigurationUtils.ConfigureAppBranding(tracer_, uiAssembly);

			LocalizationUtils.CultureInfo = cultureInfo;
			LocalizationUtils.FireDefaultConfigurationChanged();
			// The swap happens under lock_ because GetLocalizedErrorMessage_ reads the manager
			// under the same lock.
			lock (lock_)
			{
				ResourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME);
			}
		}

		private ResourceManager ResourceManager_
		{
			// Releases the old manager's resources before replacing it. Sinks built earlier still
			// hold the old reference.
			set
			{
				if (resourceManager_ != null)
				{
					resourceManager_.ReleaseAllResources();
				}
				resourceManager_ = value;
			}

			get
			{
				return resourceManager_;
			}
		}


		private void VirtualOUChanged_(object sender, EventArgs e)
		{
			// Forwards a domain sync completion to the other servers.
			messageBroadcasterClient_.BroadcastMessage( BroadcastMessages.DOMAIN_SYNC_DONE);
		}

		private void SeatLicenseFreed_(object sender, EventArgs e)
		{
			messageBroadcasterClient_.BroadcastMessage( BroadcastMessages.SEAT_LICENSE_FREED );
		}

		private void ServedClientsFlushed_(object sender, EventArgs e)
		{
			// Two messages are sent; the second names Active Directory as the authenticator whose
			// registered clients were flushed.
			messageBroadcasterClient_.BroadcastMessage( BroadcastMessages.SERVED_CLIENTS_FLUSHED );
			messageBroadcasterClient_.BroadcastMessage( BroadcastMessages.REGISTERED_CLIENTS_FLUSHED, AuthenticatorType.ACTIVE_DIRECTORY );
		}

		/// <returns>a list of admin roles associations user has</returns>
		private string[] GetAssociatedRoles_(ILogin login)
		{
			// On a single-role server, roles are not chosen, so ROLE_PICK_REQUIRED is thrown here.
			bool authenticatedForSingleUserRole = (Boolean)dbConfig_["useSingleUserRole"];
			if (authenticatedForSingleUserRole)
			{
				throw new SOperationAbortedException(Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED);
			}

			// Role lists are served only by compartmentalized servers; otherwise
			// FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED is thrown.
			bool useCompartmentalization = (Boolean)dbConfig_["useCompartmentalizationBoolean"];
			if (!useCompartmentalization)
			{
				throw new SOperationAbortedException(Errors.FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED);
			}

			// Collects every role whose group contains the user, in RoleNames order. A role whose
			// check fails is logged and left out, and no match yields an empty array.
			ArrayList matchedRoles = new ArrayList();

			foreach (string roleName in roleManager_.RoleNames)
			{

				string memberName = null;
				try
				{
					string windowsGroupSid = roleManager_.GetRoleProperty(roleName, "sid");
					memberName = string.Empty;
					if (windowsGroupSid.Length > 0)
					{
						try
						{
							memberName = Win32PrincipalUtils.GetUserOrGroupNameFromSid(windowsGroupSid);
						}
						catch (Exception e)
						{
							tracer_.Warning(e, "Failed to get the name of group associated with the role '{0}' from SID '{1}'", memberName, windowsGroupSid);
						}
					}

					// Windows group name can never be empty, but keep the check just in case
					if (memberName.Length > 0 && login.IsInRole(memberName))
					{
						matchedRoles.Add(roleName);
						tracer_.Info("User '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, memberName);
					}
					else
					{
						tracer_.Debug("User '{0}' is not in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, memberName);
					}
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Could not determine whether '{0}' is in role '{1}' ('{2}')", login.GetLoggedInPrincipal().Identity.Name, roleName, memberName);
				}
			}

			string[] matchedRolesNames = new String[matchedRoles.Count];

			// Copies the collected names into a typed array for the caller.
			for (int i = 0; i < matchedRoles.Count; i++)
			{
				matchedRolesNames[i] = Convert.ToString(matchedRoles[i]);
			}

			return matchedRolesNames;
		}


		private Caltavex.Backend.Server.Device.SecureDeviceProviderManager GetSecureDeviceProviderManager_(IDBManagerFactory managerFactory)
		{
			// Built once, on the first call. Later calls ignore the factory argument and return
			// the same instance, which was configured with the dbConfig_ of that moment.
			if (deviceProviderMgr_ == null) // singleton instance in the FF.
			{
				deviceProviderMgr_ = new Caltavex.Backend.Server.Device.SecureDeviceProviderManager(dbConfig_, ServerConfigurationUtils.GetClusterNodeDataSource(tracer_.Clone(typeof(ClusterNodeDataSource).Name), managerFactory), tracer_.Clone(typeof(Caltavex.Backend.Server.Device.SecureDeviceProviderManager).Name));
			}
			return deviceProviderMgr_;
		}

		private string GetPolicyServers_()
		{
			// Reads the current active management nodes on each call, so a notifier built after
			// CLUSTER_NODES_UPDATED sees the new list.
			IDBManagerFactory managerFactory = ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_.Clone("DBManagerFactory")).Unwrap() as IDBManagerFactory;
			ClusterNodeDataSource clusterNodeDataSource = ServerConfigurationUtils.GetClusterNodeDataSource(tracer_.Clone(typeof(ClusterNodeDataSource).Name), managerFactory);
			ClusterNode[] activeManagementNodes = clusterNodeDataSource.GetActiveNodes(ClusterNodeRole.MANAGEMENT);
			StringBuilder nodesHolder = new StringBuilder();
			// get web site IIS info
			string webAppName, virDir, reportsVirDir, pluginsVirDir;
			ServerConfigurationUtils.GetWebAppInfo(out webAppName, out virDir, out reportsVirDir, out pluginsVirDir);

			// Each node is cast to ManagementClusterNode by the foreach.
			foreach (ManagementClusterNode node in activeManagementNodes)
			{
				// use the SSL port when a certificate is configured, HTTP otherwise.
				int port = ((node.Certificate != null) ? node.ClientSSLPort : node.ClientHTTPPort);

				// fully qualified host name is required for http uri.
				nodesHolder.Append(ServerUtils.GetWebServiceUrl(node.Name, pluginsVirDir,
																					   CommonConstants.PolicyWebServiceUri,
																					   port,
																					   !(node.Certificate == null)));
				nodesHolder.Append(';');
			}
			// Removes the trailing separator; with no active nodes the result is an empty string.
			if (nodesHolder.Length > 0)
			{
				nodesHolder.Remove(nodesHolder.Length - 1, 1);
			}
			return nodesHolder.ToString();
		}

		private IList<Common.Policy.Publishing.IPublishSink> CreatePublishSinkList_(string featureName, IPolicyDataSource policyDataSource)
		{
			// Sinks are listed in the order added. Protector and general settings get the full
			// list, encryptor and agent protector drop the configuration sink, and inspector,
			// discovery and mobile keep only the plain text, encoding and encryption sinks.
			List<Common.Policy.Publishing.IPublishSink> list = new List<Common.Policy.Publishing.IPublishSink>();

			if (featureName == FeatureUtils.FEATURE_NAME_PROTECTOR || featureName == FeatureUtils.FEATURE_NAME_GENERAL_SETTINGS )
			{
				// Every chain that includes it gets the same shared pre-publish sink.
				list.Add(GetPrePublishSink_());
				list.Add(new ConfigurationSink(policyDataSource));
				list.Add(new PlainTextSink(policyDataSource));
				// Takes the current resource manager reference at the moment the chain is built.
				list.Add(new Caltavex.Backend.Server.Policy.Publishing.DlpDowngradeSink(policyDataSource, resourceManager_, true));
				list.Add(new EncodingSink(true));
				list.Add(GetEncryptionSink_());
				list.Add(GetRegFileSink_());
			}
			else if (featureName == FeatureUtils.FEATURE_NAME_ENCRYPTOR || featureName == FeatureUtils.FEATURE_NAME_AGENT_PROTECTOR)
			{
				list.Add(GetPrePublishSink_());
				list.Add(new PlainTextSink(policyDataSource));
				list.Add(new Caltavex.Backend.Server.Policy.Publishing.DlpDowngradeSink(policyDataSource, resourceManager_, true));
				list.Add(new EncodingSink(true));
				list.Add(GetEncryptionSink_());
				list.Add(GetRegFileSink_());
			}
			else if (featureName == FeatureUtils.FEATURE_NAME_INSPECTOR || featureName == FeatureUtils.FEATURE_NAME_DISCOVERY || featureName == FeatureUtils.FEATURE_NAME_MOBILE)
			{
				list.Add(new PlainTextSink(policyDataSource));
				list.Add(new EncodingSink(true));
				list.Add(GetEncryptionSink_());
			}
			else
			{
				// A feature name not handled here throws ERROR_UNKNOWN_FEATURE, which stops policy
				// manager creation.
				throw new SOperationAbortedException(Errors.ERROR_UNKNOWN_FEATURE);
			}
			return list;
		}

		private Common.Policy.Publishing.IPublishSink GetPrePublishSink_()
		{
			if (prePublishSink_ == null)
			{
				// Built once with the licensing info of that moment; later licenses arrive through
				// SetLicenseInfo.
				prePublishSink_ = new PrePublishSink(tracer_.Clone(typeof (PrePublishSink).Name), localServiceUtilizer_.LicensingInfo, ServerConfigurationUtils.SupportedHostNamesPattern );
			}
			return prePublishSink_;
		}

		private Common.Policy.Publishing.IPublishSink GetEncryptionSink_()
		{
			// A new sink is built on each call, with keys read from DB config at that moment.
			string symKey = Convert.ToString(dbConfig_["policySymKey"]);
			string certificateConfig = Convert.ToString(dbConfig_["policyRsaConfig"]);
			//V5 crypto
			IPolicyCryptoService cryptoService = new Caltavex.Backend.Server.Policy.PolicyCryptoService();
			cryptoService.SetEncryptionKey(symKey);
			cryptoService.SetSignatureKey(certificateConfig);
			//FIPS crypto
			IPolicyCryptoService legacyCryptoService = null;
			//do not try to instantiate legacy crypro service if FIPS is required
			if (!Convert.ToBoolean(dbConfig_[ServerConfigurationConstants.ForceFIPSCompliance]))
			{
				// The legacy service is built only when ForceFIPSCompliance is false; otherwise
				// the EncryptionSink gets null for it.
				legacyCryptoService = new Caltavex.Backend.Server.Policy.LegacyPolicyCryptoService();
				legacyCryptoService.SetEncryptionKey(symKey);
				legacyCryptoService.SetSignatureKey(certificateConfig);
			}
			return new EncryptionSink(cryptoService, legacyCryptoService);
		}

		private Common.Policy.Publishing.IPublishSink GetRegFileSink_()
		{
			// Wires the file, delete, exe and folder callbacks so that local paths go through the
			// local service and remote ones run under impersonation.
			RegistryFileSink regFileSink = new RegistryFileSink(tracer_.Clone(typeof(RegistryFileSink).Name), GetLocalizedErrorMessage_);
			regFileSink.FileWriter = RegistryFileWriter_;
			regFileSink.FileDeleter = RegistryFileDeleter_;
			regFileSink.ExeRunner = RegistryExeRunner_;
			regFileSink.FolderCreator = CreateDestinationDirectory_;
			// The timeout is configured in milliseconds; for example, 30000 gives 30 seconds.
			regFileSink.ExeTimeout = TimeSpan.FromMilliseconds((int) config_["RegistryPublishExeTimeout"]);
			return regFileSink;
		}

		private void CreateDestinationDirectory_(string path)
		{
			// Impersonate runs inside a using block, so Dispose is called on the shared
			// impersonator when the block exits, even if CreateDirectory throws.
			using (impersonator_)
			{
				impersonator_.Impersonate();
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
			}
		}

		private string GetLocalizedErrorMessage_(Errors error, params object[] args)
		{
			string localMessage = string.Empty;
			// Builds the key with ERROR_LOCALIZATION_KEY_FORMAT; args fill the placeholders of the
			// localized text.
			string key = string.Format(ERROR_LOCALIZATION_KEY_FORMAT, error);
			lock (lock_)
			{
				localMessage = LocalizationUtils.GetString(ResourceManager_, key, args);
			}
			return localMessage;
		}

		private void RegistryFileWriter_(string fileName, string body)
		{
			string localFileName;
			// IsLocalPath also returns the path in local form, which is what the local service
			// receives.
			if (WinEnvUtils.IsLocalPath(fileName, out localFileName))
			{
				// use wcf to avoid impersonation issuses
				localServiceUtilizer_.WriteFile(localFileName, body);
				return;
			}

			// Non-local paths are written under the domain impersonation, and Dispose runs when
			// the block exits.
			using (impersonator_)
			{
				impersonator_.Impersonate();
				RegistryFileSink.DefaultFileWriter(fileName, body);
			}
		}

		private void RegistryFileDeleter_(string fileName)
		{
			string localFileName;
			// Same split as the writer: local paths are deleted by the local service and remote
			// ones under impersonation.
			if (WinEnvUtils.IsLocalPath(fileName, out localFileName))
			{
				localServiceUtilizer_.DeleteFile(localFileName);
				return;
			}

			using (impersonator_)
			{
				impersonator_.Impersonate();
				RegistryFileSink.DefaultFileDeleter(fileName);
			}
		}

		private int RegistryExeRunner_(string exeFileName, TimeSpan timeout, params string[] exeArgs)
		{
			string localFileName;
			// Local executables are run by the local service, and its integer result is returned
			// unchanged.
			if (WinEnvUtils.IsLocalPath(exeFileName, out localFileName))
			{
				return localServiceUtilizer_.RunExe(localFileName, timeout, exeArgs);
			}

			using (impersonator_)
			{
				impersonator_.Impersonate();
				return RegistryFileSink.DefaultExeRunner(exeFileName, timeout, exeArgs);
			}
		}

		/// <summary>
		/// Per-session record held in validRemoteIdentities_. Its public fields are filled in and
		/// read under the server's lock_, and it caches each proxy type the session has requested.
		/// </summary>
		public class ConsoleInfo
		{
			private readonly Tracer tracer_;
			private readonly IManagementServer mgmtServer_;
			/// <summary>
			/// The session key, kept so a lapsed lease can log the session out with the same
			/// identity a client would use.
			/// </summary>
			private readonly RandomIdentity logoutIdentity_;

			/// <summary>
			/// A GUID created per session for logs and ActivateConsoles, separate from the secret
			/// session key.
			/// </summary>
			public string PublicId;
			public ILogin Login;
			public PrivilegedPrincipal Principal;
			public PolicyManagerProxy PolicyManager;
			public ReportingManagerProxy ReportingManager;
			public EventReaderProxy EventReader;
			public DomainManagerProxy DomainManager;
			public SecureDeviceProviderManagerProxy SecureDeviceProviderManager;
			public SecureDeviceManagerProxy SecureDeviceManager;
			public SettingsManager SettingsManager;
			/// <summary>
			/// Rights snapshot from login; exclusive-right requests are checked against it.
			/// </summary>
			public AccessRights MaxRights;
			/// <summary>
			/// The server address as the client saw it; it is copied into the call context and into
			/// report URLs.
			/// </summary>
			public string ObservedServerAddress;

			public ConsoleInfo(Tracer tracer, IManagementServer mgmtServer, RandomIdentity logoutIdentity)
			{
				tracer_ = tracer;
				mgmtServer_ = mgmtServer;
				logoutIdentity_ = logoutIdentity;
				PublicId = Guid.NewGuid().ToString();
			}

			/// <summary>
			/// Called when a hooked sponsor's lease is not renewed. It logs out through the server
			/// interface, which takes lock_, and any failure is only logged.
			/// </summary>
			public void LifetimeNotRenewedHandler()
			{
				tracer_.Info("Logging out disconnected console '{0}'", logoutIdentity_.Name);
				try
				{
					mgmtServer_.Logout(logoutIdentity_);
				}
				catch (Exception e)
				{
					tracer_.Warning(e, "Failed to logout disconnected console '{0}'", logoutIdentity_.Name);
				}
			}
		}
	}
}
