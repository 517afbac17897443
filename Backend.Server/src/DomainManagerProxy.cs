/*
 * Exposes a DomainManagerServer to one remote caller, checking that caller's rights and allowed
 * directory containers before forwarding each call. The constructor binds the proxy to a
 * PrivilegedPrincipal. Its AllowedContainers and AllowedContainersParents scope lookups, hierarchy
 * reads, searches and unserve calls, and its rights over "clients", "logs" and "policies" gate the
 * rest. Calls that reach clients run inside the stored WindowsUserImpersonator. Calls that change
 * devices or one-time passwords submit console or server events through the ILocalServiceUtilizer.
 * Status changes flow back through UpdateDeviceStatuses_, which looks the hosts up again and
 * raises ClientChanged for each row found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Resources;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;

using Caltavex.Backend.Server.Domain;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

using ClientInformation=Caltavex.Common.Domain.ClientInformation;
using ManagementServerConstants=Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants;

namespace Caltavex
{
	public class DomainManagerProxy : CAOBase, IDomainManager
	{
		#region statics

		/// <summary>
		/// Localized event and period texts are read from the resource set named after
		/// SettingsManager's full type name with ".Strings" appended; both GetEventMessage_ and
		/// ToString use it.
		/// </summary>
		private static readonly string ResourceName_ = typeof(SettingsManager).FullName + ".Strings";
		
		#endregion

		#region nested types

		/// <summary>
		/// Signature of ClientChanged subscribers: they receive the HostName and UserName of each
		/// host row found by UpdateDeviceStatuses_.
		/// </summary>
		public delegate void ClientAuthenticationChangedHandler(string clientId, string userName);

		/// <summary>
		/// Holds the resource keys passed to LocalizationUtils.GetString; being abstract, it cannot
		/// be instantiated.
		/// </summary>
		private abstract class Strings
		{
			public const string OTPTimePeriods_15minutes = "OTPTimePeriods_15minutes";
			public const string OTPTimePeriods_2Hours = "OTPTimePeriods_2Hours";
			public const string OTPTimePeriods_6Hours = "OTPTimePeriods_6Hours";
			public const string OTPTimePeriods_1Day = "OTPTimePeriods_1Day";
			public const string OTPTimePeriods_1Week = "OTPTimePeriods_1Week";
			public const string ResetStatusEventMsg_ByHostNames = "ResetStatusEventMsg_ByHostNames";
			public const string ResetStatusEventMsg_ByDNs = "ResetStatusEventMsg_ByDNs";
		}

		#endregion

		#region members

		/// <summary>
		/// Multicast delegate behind ClientChanged; it is written only through the CompareExchange
		/// loops in the event accessors.
		/// </summary>
		private ClientAuthenticationChangedHandler clientAuthenticationChangedHandler_;
		/// <summary>
		/// Not readonly: the WindowsImpersonator setter can replace it, and later impersonated
		/// calls then use the new instance.
		/// </summary>
		private WindowsUserImpersonator windowsImpersonator_;
		private readonly Tracer tracer_;
		private readonly ILocalServiceUtilizer localServiceUtilizer_;
		/// <summary>
		/// Taken from Principal.Identity at construction; its Host is reported as the source in the
		/// console events submitted below.
		/// </summary>
		private readonly RemoteIdentity identity_;
		/// <summary>
		/// Handed to each ClientNotificationProxy and placed in the call context whenever a
		/// synchronization starts.
		/// </summary>
		private readonly string observedServerAddress_;
		private readonly DomainManagerServer domainManger_;

		#endregion

		#region construction

		/// <summary>
		/// Every argument except keepAliveSponsor must be non-null, or ArgumentNullException is
		/// thrown before any field is set.
		/// </summary>
		public DomainManagerProxy(DomainManagerServer domainManager, ILocalServiceUtilizer localServiceUtilizer,
			PrivilegedPrincipal principal, WindowsUserImpersonator windowsImpersonator, 
			string observedServerAddress, KeepAliveSponsor keepAliveSponsor) : base(keepAliveSponsor)
		{
			if (domainManager == null)
			{
				throw new ArgumentNullException("domainManager");
			}
			if (localServiceUtilizer == null)
			{
				throw new ArgumentNullException("localServiceUtilizer");
			}
			if (principal == null)
			{
				throw new ArgumentNullException("principal");
			}
			if (observedServerAddress == null)
			{
				throw new ArgumentNullException("observedServerAddress");
			}
			if (windowsImpersonator == null)
			{
				throw new ArgumentNullException("windowsImpersonator");
			}
			windowsImpersonator_ = windowsImpersonator;
			domainManger_ = domainManager;
			localServiceUtilizer_ = localServiceUtilizer;
			Principal = principal;
			// The cast throws InvalidCastException unless the principal's identity is a
			// RemoteIdentity, so only such principals can build a proxy.
			identity_ = (RemoteIdentity)Principal.Identity;
			observedServerAddress_ = observedServerAddress;
			tracer_ = TracerFactory.GetTracer(typeof(DomainManagerProxy));
		}

		#endregion

		#region IDomainManager members

		/// <summary>
		/// Plain forward: like the other pass-through methods, it writes a &gt;&gt; trace on entry
		/// and a &lt;&lt; trace in finally, so the exit line appears even when the server throws.
		/// No rights check is made here.
		/// </summary>
		public uint GetDomainInfoForUser(string name, out uint[] paths, out uint[] types, out uint[] groups)
		{
			tracer_.Info(">> GetDomainInfoForUser");
			try
			{
				return domainManger_.GetDomainInfoForUser(name, out paths, out types, out groups);
			}
			finally
			{
				tracer_.Info("<< GetDomainInfoForUser");
			}
		}

		public uint GetDomainInfoForUserBySID(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups)
		{
			tracer_.Info(">> GetDomainInfoForUserBySID");
			try
			{
				return domainManger_.GetDomainInfoForUserBySID(name, out paths, out pathTypes, out groups);
			}
			finally
			{
				tracer_.Info("<< GetDomainInfoForUserBySID");
			}
		}

		public uint GetDomainInfoForComputer(string name, out uint[] paths, out uint[] types, out uint[] groups)
		{
			tracer_.Info(">> GetDomainInfoForComputer");
			try
			{
				return domainManger_.GetDomainInfoForComputer(name, out paths, out types, out groups);
			}
			finally
			{
				tracer_.Info("<< GetDomainInfoForComputer");
			}
		}

		public uint GetUserIdByName(string userName)
		{
			tracer_.Info(">> GetUserIdByName");
			try
			{
				return domainManger_.GetUserIdByName(userName);
			}
			finally
			{
				tracer_.Info("<< GetUserIdByName");
			}
		}

		public uint GetUserIdBySID(string userSID)
		{
			tracer_.Info(">> GetUserIdBySID");
			try
			{
				return domainManger_.GetUserIdBySID(userSID);
			}
			finally
			{
				tracer_.Info("<< GetUserIdBySID");
			}
		}

		public uint GetComputerId(string name)
		{
			tracer_.Info(">> GetComputerId");
			try
			{
				return domainManger_.GetComputerId(name);
			}
			finally
			{
				tracer_.Info("<< GetComputerId");
			}
		}

		public uint GetDomainInfoForContainer(uint objectID, out uint[] paths, out string dn)
		{
			tracer_.Info(">> GetDomainInfoForContainer");
			try
			{
				return domainManger_.GetDomainInfoForContainer(objectID, out paths, out dn);
			}
			finally
			{
				tracer_.Info("<< GetDomainInfoForContainer");
			}
		}

		/// <summary>
		/// The server search is limited to the caller's allowed containers plus their parents, so
		/// parent containers of the allowed ones can also be returned.
		/// </summary>
		public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] types, uint[] pks, string[] names)
		{
			tracer_.Info(">> GetDirectoryObjects");
			try
			{
				List<uint> ids = new List<uint>();
				ids.AddRange(Principal.AllowedContainers);
				ids.AddRange(Principal.AllowedContainersParents);

				return domainManger_.GetDirectoryObjects(types, pks, ids, names);
			}
			finally
			{
				tracer_.Info("<< GetDirectoryObjects");
			}
		}

		/// <summary>
		/// Calculates the distance (in number of levels) between a client or a user and an ou
		/// </summary>
		/// <param name="entityPk">PK of user or computer</param>
		/// <param name="userOrComputer">DirectoryObject.ObjectType.Computer or DirectoryObject.ObjectType.User</param>
		/// <param name="ouPk">PK of ou</param>
		/// <returns> 
		///		-1 if not found
		///		0 if in the same ou
		///		1 if one ou deeper
		///		2 if two ou's deeper...
		/// </returns>
		public int CalculateDistanceFromOU(uint entityPk, DirectoryObject.ObjectType userOrComputer, uint ouPk)
		{
			tracer_.Info(">> CalculateDistanceFromOU");
			try
			{
				return domainManger_.CalculateDistanceFromOU(entityPk, userOrComputer, ouPk);
			}
			finally
			{
				tracer_.Info("<< CalculateDistanceFromOU");
			}
		}

		/// <summary>
		/// Lock-free subscription. Each accessor builds a new delegate from the value it read and
		/// stores it only if the field still holds that value; otherwise it retries with the value
		/// CompareExchange returned. Example: if another thread adds H2 between this thread reading
		/// H1 and the exchange, the exchange fails and returns H1+H2, and the loop combines again
		/// to H1+H2+value.
		/// </summary>
		public event ClientAuthenticationChangedHandler ClientChanged
		{
			add
			{
				ClientAuthenticationChangedHandler currentHandler = clientAuthenticationChangedHandler_;
				ClientAuthenticationChangedHandler originalHandler;
				do
				{
					originalHandler = currentHandler;
					ClientAuthenticationChangedHandler newHandler = (ClientAuthenticationChangedHandler)Delegate.Combine(originalHandler, value);
					currentHandler = Interlocked.CompareExchange(ref clientAuthenticationChangedHandler_, newHandler, originalHandler);
				} while (currentHandler != originalHandler);
			}
			remove
			{
				ClientAuthenticationChangedHandler currentHandler = clientAuthenticationChangedHandler_;
				ClientAuthenticationChangedHandler originalHandler;
				do
				{
					originalHandler = currentHandler;
					ClientAuthenticationChangedHandler newHandler = (ClientAuthenticationChangedHandler)Delegate.Remove(originalHandler, value);
					currentHandler = Interlocked.CompareExchange(ref clientAuthenticationChangedHandler_, newHandler, originalHandler);
				} while (currentHandler != originalHandler);
			}
		}

		/// <summary>
		/// Requires clients read rights, and the given containers are checked against the caller's
		/// allowed containers before anything is traced.
		/// </summary>
		public void NotifyClients(ClientNotifications message, uint[] dnPks)
		{
			ValidateReadAccessRights_(false);
			CompartmentalizationUtils.ValidateContainers(Principal.AllowedContainers, dnPks);

			tracer_.Info(">> NotifyClients");
			
			// A null or empty list is widened to all allowed containers of a compartmentalized
			// caller. For example, empty dnPks with AllowedContainers {4, 9} sends {4, 9}. With no
			// allowed containers, the null or empty list goes through unchanged.
			if ((dnPks==null || dnPks.Length == 0) && Principal.AllowedContainers != null && Principal.AllowedContainers.Count > 0)
			{
				dnPks = Principal.AllowedContainers.ToArray();
			}

			try
			{
				// The server call runs impersonated. The using block calls Dispose on the stored
				// impersonator when the call ends, including when an exception is thrown.
				using(windowsImpersonator_)
				{
					windowsImpersonator_.Impersonate();
					domainManger_.NotifyClients(message, dnPks);
				}
			}
			finally
			{
				tracer_.Info("<< NotifyClients");
			}
		}

		/// <summary>
		/// Host-name variant: checks clients read rights but applies no container filter before
		/// forwarding.
		/// </summary>
		public void NotifyClients(ClientNotifications message, string[] hostNames)
		{
			ValidateReadAccessRights_(false);
			tracer_.Info(">> NotifyClients");
			try
			{
				using(windowsImpersonator_)
				{
					windowsImpersonator_.Impersonate();
					domainManger_.NotifyClients(message, hostNames);
				}
			}
			finally
			{
				tracer_.Info("<< NotifyClients");
			}
		}

		public void ValidateClients(string[] hostNames)
		{
			ValidateReadAccessRights_(false);
			tracer_.Info(">> ValidateClients");
			try
			{
				// Sends the host names together with the caller's allowed containers as an array.
				domainManger_.ValidateClients(hostNames, Principal.AllowedContainers.ToArray());
			}
			finally
			{
				tracer_.Info("<< ValidateClients");
			}
		}

		/// <summary>
		/// Each get wraps the server's current notifier in a new ClientNotificationProxy carrying
		/// the observed address. The setter forwards the value directly, with no rights check.
		/// </summary>
		public IClientNotification ClientNotifier
		{
			get
			{
				ValidateReadAccessRights_(false);
				return new ClientNotificationProxy(domainManger_.ClientNotifier, observedServerAddress_);
			}
			set
			{
				domainManger_.ClientNotifier = value;
			}
		}

		/// <summary>
		/// Every DeleteNotInDomainClients overload first checks clients write rights through
		/// LoginUtils.ValidateAccessRights, then forwards.
		/// </summary>
		public int DeleteNotInDomainClients(uint containerId)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> DeleteNotInDomainClients");
			try
			{
				return domainManger_.DeleteNotInDomainClients(containerId);
			}
			finally
			{
				tracer_.Info("<< DeleteNotInDomainClients");
			}
		}

		public int DeleteNotInDomainClients(uint[] hostPKeys)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> DeleteNotInDomainClients");
			try
			{
				return domainManger_.DeleteNotInDomainClients(hostPKeys);
			}
			finally
			{
				tracer_.Info("<< DeleteNotInDomainClients");
			}
		}

		public int DeleteNotInDomainClients(string[] hostNames)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			// submit event
			foreach (string clientName in hostNames)
			{
				// One DeviceDeletedFromConsole event per host name is submitted before the
				// deletion runs, so the events are recorded even if the delete later fails. A null
				// array throws from the foreach.
				localServiceUtilizer_.SubmitConsoleEvent(Event.Scopes.Device,
					Event.Ids.DeviceDeletedFromConsole,
					string.Empty, identity_.Host, clientName);
			}
			
			tracer_.Info(">> DeleteNotInDomainClients");
			
			try
			{
				// Subscribers are notified from the host rows found before the delete call is
				// made.
				UpdateDeviceStatuses_(hostNames);
				return domainManger_.DeleteNotInDomainClients(hostNames);
			}
			finally
			{
				tracer_.Info("<< DeleteNotInDomainClients");
			}
		}

		public int DeleteNotInDomainClients(bool recursive)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> DeleteNotInDomainClients");
			try
			{
				return domainManger_.DeleteNotInDomainClients(recursive);
			}
			finally
			{
				tracer_.Info("<< DeleteNotInDomainClients");
			}
		}

		/// <summary>
		/// Marks a mobile host with the new status, recording who changed it and when (in UTC),
		/// then raises ClientChanged for that host.
		/// </summary>
		public void UpdateDeviceStatus(string hostName, AuthenticationStatus status)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> UpdateDeviceStatus");

			string curUser = Principal.Identity.Name;

			// submit event
			Caltavex.Common.Events.Event.Ids eventID = GetMobileEventID_(status);
			// The event ID is chosen first, so an unsupported status throws
			// NotImplementedException before any event or update. The event is submitted outside
			// the try, before the update runs.
			this.localServiceUtilizer_.SubmitConsoleEvent(Caltavex.Common.Events.Event.Scopes.Device,eventID,
				curUser,this.identity_.Host , hostName);
			
			try
			{
				// A new Mobile ClientInformation carries only the host name and the three fields
				// set below into UpdateClient.
				ClientInformation client = new ClientInformation(hostName, AgentTypes.Mobile);
				client["AuthenticationStatus"] = status;
				client["StatusChangedBy"] = curUser;
				client["StatusChangedDate"] = DateTime.Now.ToUniversalTime();
				domainManger_.UpdateClient(client);
				UpdateDeviceStatuses_(new string[]{hostName});
			}
			finally
			{
				tracer_.Info("<< UpdateDeviceStatus");
			}
		}

		/// <summary>
		/// Maps the four supported statuses one-to-one onto device events; any other value throws.
		/// </summary>
		private static Event.Ids GetMobileEventID_(AuthenticationStatus status)
		{
			switch(status)
			{
				case AuthenticationStatus.Activated:
					return Event.Ids.DeviceActivated;   


				case AuthenticationStatus.NotActivated :
					return Event.Ids.DeviceDeactivated;
				

				case AuthenticationStatus.Registered :
					return Event.Ids.DeviceRegistered;   
				

				case AuthenticationStatus.NotRegistered :
					return Event.Ids.DeviceNotRegistered;   
				

				default:
					throw new NotImplementedException("Authentication status doesn't exists");   
				
			}
		}


		/// <summary>
		/// The server receives the caller's allowed containers with the request. The OTPGenerated
		/// event is submitted only after GetNextOTP returns. Its note is built as the host name, a
		/// colon, the localized period label, a semicolon and the caller's note.
		/// </summary>
		public void GetNextOTP(string hostName, string note, OTPTimePeriods timePeriod, int expirationDurationInDays, out byte[] pwdHash, out int sequenceIndex)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> GetNextOTP");

			try
			{
				domainManger_.GetNextOTP(hostName, note, timePeriod, expirationDurationInDays, Principal.AllowedContainers, out pwdHash, out sequenceIndex);
				// submit event
				string strNote = string.Format("{0}: {1}; {2}", hostName, ToString(timePeriod), note);
				localServiceUtilizer_.SubmitConsoleEvent(Event.Scopes.Device, Event.Ids.OTPGenerated, 
					Principal.Identity.Name, identity_.Host, strNote);
			}
			finally
			{
				tracer_.Info("<< GetNextOTP");
			}
		}

		/// <summary>
		/// Forwards with the caller's allowed containers; no rights check or tracing.
		/// </summary>
		public CompartmentalizationStatus GetCompartmentalizationStatus(uint entityID, DirectoryObject.ObjectType entityType)
		{
			return domainManger_.GetCompartmentalizationStatus(entityID, Principal.AllowedContainers, entityType);
		}

		public DirectoryObject[] GetOrganizationHierarchy(bool filterTree, out uint[] disableContainers)
		{
			tracer_.Info(">> GetOrganizationHierarchy");

			try
			{
				// An unfiltered tree requires read rights on "domianPartitions"; a filtered tree
				// needs no check.
				if (!filterTree && !LoginUtils.ValidateAccessRights(tracer_, Principal, "domianPartitions", AccessRights.Rights.Read, false))
				{
					throw LoginUtils.GetException(AccessRights.Rights.All, "domianPartitions");
				}

			
				// get the allowed containers and their parents
				List<uint> allowedContainersAndParents = new List<uint>();
				// The server always receives the allowed containers plus their parents. When
				// filterTree is set, the parents are also returned as disableContainers; otherwise
				// that array is empty.
				allowedContainersAndParents.AddRange(Principal.AllowedContainers);
				allowedContainersAndParents.AddRange(Principal.AllowedContainersParents);			

				// get the containers parents
				disableContainers = filterTree ? Principal.AllowedContainersParents.ToArray() : new uint[0];
				return domainManger_.GetOrganizationHierarchy(allowedContainersAndParents.ToArray(), GetLevelTypes_());
			}
			finally
			{
				tracer_.Info("<< GetOrganizationHierarchy");
			}
		}

		/// <summary>
		/// Virtual OU, domain virtual OU and mobile levels are always requested; site levels are
		/// added only when the DomainSecurityGroupPartition feature is licensed.
		/// </summary>
		private IDictionary<LevelType, bool> GetLevelTypes_()
		{
			IDictionary<LevelType, bool> ret = new Dictionary<LevelType, bool>();
			ret.Add(LevelType.VirtualOUs, true);
			ret.Add(LevelType.DomainVirtualOUs, true);
			ret.Add(LevelType.Mobile, true);

			if (localServiceUtilizer_.LicensingInfo.IsFeatureEnabled(ApplicationFeatures.DomainSecurityGroupPartition.ToString()))
			{
				ret.Add(LevelType.Sites, true);
			}
			return ret;
		}

		/// <summary>
		/// Requires clients read rights. Container scope is enforced only for DN searches; other
		/// search kinds are forwarded as given.
		/// </summary>
		public DataTable GetAllExtendedHosts(DnPkHostInfoSearchOptions searchOptions, out int limitCount)
		{
			ValidateReadAccessRights_(false);
			
			if (searchOptions.SearchBy == SearchByType.DN)
			{
				CompartmentalizationUtils.ValidateContainers(Principal.AllowedContainers, searchOptions.DnPks);
			}

			tracer_.Info(">> GetAllExtendedHosts");
			try
			{
				return domainManger_.GetAllExtendedHosts(searchOptions, out limitCount);
			}
			finally
			{
				tracer_.Info("<< GetAllExtendedHosts");
			}
		}


		/// <summary>
		/// Returns an AsyncOperationRunner that performs an incremental domain sync. Read rights on
		/// any of clients, logs or policies are enough. The observed address is stored under
		/// "observedIp" in the CallContext.
		/// </summary>
		public IAsyncOperation BeginIncrementalSynchronization()
		{
			ValidateReadAccessRights_(true);
			tracer_.Info(">> BeginIncrementalSynchronization");
			IAsyncOperation ret = new AsyncOperationRunner(
				new AsyncOperationRunner.AsyncOperationHandler(SynchronizeIncremental_), new object[] {});
			CallContext.SetData("observedIp", observedServerAddress_);
			tracer_.Info("<< BeginIncrementalSynchronization");
			return ret;
		}

		/// <summary>
		/// Same as BeginIncrementalSynchronization, but the runner calls Synchronize_ for a full
		/// sync.
		/// </summary>
		public IAsyncOperation BeginSynchronization()
		{
			ValidateReadAccessRights_(true);
			tracer_.Info(">> BeginSynchronization");
			IAsyncOperation ret = new AsyncOperationRunner(
				new AsyncOperationRunner.AsyncOperationHandler(Synchronize_), new object[] {});
			CallContext.SetData("observedIp", observedServerAddress_);
			tracer_.Info("<< BeginSynchronization");
			return ret;
		}

		/// <summary>
		/// Every requested path must pass the allowed-container check; no other rights check is
		/// made.
		/// </summary>
		public DataTable GetAllDirectoryObjectsByPaths(uint[] dnPks, DirectoryObject.ObjectType filter, out int limitCount)
		{
			CompartmentalizationUtils.ValidateContainers(Principal.AllowedContainers, dnPks);

			tracer_.Info(">> GetAllDirectoryObjectsByPaths");
			try
			{
				return domainManger_.GetAllDirectoryObjectsByPaths(dnPks, filter, out limitCount);
			}
			finally
			{
				tracer_.Info("<< GetAllDirectoryObjectsByPaths");
			}
		}

		/// <summary>
		/// Names are searched only within the caller's allowed containers.
		/// </summary>
		public DataTable GetAllDirectoryObjectsByNames(IList names, bool exactMatch, DirectoryObject.ObjectType filter, out int limitCount)
		{
			tracer_.Info(">> GetAllDirectoryObjectsByNames");
			try
			{
				return domainManger_.GetAllDirectoryObjectsByNames(names, Principal.AllowedContainers.ToArray(), exactMatch, filter, out limitCount);
			}
			finally
			{
				tracer_.Info("<< GetAllDirectoryObjectsByNames");
			}
		}


		/// <summary>
		/// This and the virtual OU methods below each require clients write rights and are
		/// otherwise direct forwards.
		/// </summary>
		public int MoveClientsIntoVirtualOU(uint[] pks, uint dnPk)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);
			
			tracer_.Info(">> MoveClientsIntoVirtualOU");
			try
			{
				return domainManger_.MoveClientsIntoVirtualOU(pks, dnPk);
			}
			finally
			{
				tracer_.Info("<< MoveClientsIntoVirtualOU");
			}
		}

		public void DeleteVirtualOUs(uint[] dnPks)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);
			
			tracer_.Info(">> DeleteVirtualOU");
			try
			{
				domainManger_.DeleteVirtualOUs(dnPks);
			}
			finally
			{
				tracer_.Info("<< DeleteVirtualOU");
			}
		}


		public void RenameVirtualOU(uint dnPk, string newName)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> RenameVirtualOU");
			try
			{
				domainManger_.RenameVirtualOU(dnPk, newName);
			}
			finally
			{
				tracer_.Info("<< RenameVirtualOU");
			}
		}

		public DirectoryObject CreateVirtualOU(string name)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> CreateVirtualOU");
			try
			{
				return domainManger_.CreateVirtualOU(name);
			}
			finally
			{
				tracer_.Info("<< CreateVirtualOU");
			}
		}

		/// <summary>
		/// The log path is built under the management server's trace logs directory before
		/// impersonation begins; the folder sync itself then runs impersonated.
		/// </summary>
		public void SynchronizeVirtualOUsFromFolder(string folderPath, string logFile, out bool foundErrors)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Write);

			tracer_.Info(">> SynchronizeVirtualOUsFromFolder");
			try
			{
				string fullPath = null;
				using(windowsImpersonator_)
				{
					fullPath = Path.Combine(ManagementServerConstants.TraceLogsDirectory, logFile);
					
					windowsImpersonator_.Impersonate();
					domainManger_.SynchronizeVirtualOUsFromFolder(folderPath, fullPath, out foundErrors);
				}
			}
			finally
			{
				tracer_.Info("<< SynchronizeVirtualOUsFromFolder");
			}
		}

		/// <summary>
		/// Unserves one container per server call, so a failure on one is traced and the rest still
		/// run. The returned count is the sum of the server's results for the containers that
		/// succeeded. The server event is submitted even when every call failed.
		/// </summary>
		public int UnserveClientsByDN(uint[] dnPks)
		{
			CompartmentalizationUtils.ValidateContainers(Principal.AllowedContainers, dnPks);
			tracer_.Info(">> UnserveClientsByDN");

			int notUnserved = 0;
			foreach (uint dnPk in dnPks)
			{
				try
				{
					notUnserved += this.domainManger_.UnserveClientsByDN(new uint[] {dnPk});
				}
				catch (Exception e)
				{
					this.tracer_.Error(e, "Cannot unserve machine {0}", dnPk);
				}
			}

			// submit server event
			localServiceUtilizer_.SubmitServerEvent(Event.Scopes.Device, 
				Event.Ids.UnServeDevices,
				GetEventMessage_(Strings.ResetStatusEventMsg_ByDNs));

			tracer_.Info("<< UnserveClientsByDN");
			return notUnserved;
		}

		/// <summary>
		/// Each name is sent alone with the allowed containers. The result counts the names for
		/// which the server returned more than zero, not the sum of the returns. Example: names A,
		/// B, C returning 2, 0, 1 give 2, and the event message is formatted with "A, C". Names
		/// whose call throws are traced and left out.
		/// </summary>
		public int UnserveClientsByHostNames(IList names)
		{
			tracer_.Info(">> UnserveClientsByHostNames");

			StringBuilder unservedDevices = new StringBuilder();

			int notUnserved = 0;
			uint[] allowedContainers = this.Principal.AllowedContainers.ToArray();
			foreach (string name in names)
			{
				try
				{
					int ret = this.domainManger_.UnserveClientsByHostNames(new string[] {name}, allowedContainers, true);
					if (ret > 0)
					{
						notUnserved++;
						if (unservedDevices.Length > 0)
						{
							unservedDevices.Append(", ");
						}
						unservedDevices.Append(name);
					}
				}
				catch (Exception e)
				{
					this.tracer_.Error(e, "Cannot unserve machine {0}", name);
				}
			}

			// submit server event
			localServiceUtilizer_.SubmitServerEvent(Event.Scopes.Device, 
				Event.Ids.UnServeDevices,
				string.Format(GetEventMessage_(Strings.ResetStatusEventMsg_ByHostNames), unservedDevices.ToString()));

			tracer_.Info("<< UnserveClientsByHostNames");
			return notUnserved;
		}


		#endregion

		#region proprties

		/// <summary>
		/// AllowedContainers and AllowedContainersParents are read from this property on each call,
		/// so assigning a new principal changes the scope of later calls.
		/// </summary>
		public PrivilegedPrincipal Principal { get; set; }

		/// <summary>
		/// Write-only; replaces the impersonator used by NotifyClients and
		/// SynchronizeVirtualOUsFromFolder.
		/// </summary>
		public WindowsUserImpersonator WindowsImpersonator
		{
			set { windowsImpersonator_ = value; }
		}

		/// <summary>
		/// Write-only; forwards the row limit to the wrapped server.
		/// </summary>
		public int DomainGridRowsLimit
		{
			set
			{
				domainManger_.DomainGridRowsLimit = value;
			}
		}

		#endregion

		#region protected members

		/// <summary>
		/// Disposes the wrapped server before the base, so disposing this proxy also ends the
		/// server instance it holds.
		/// </summary>
		public override void Dispose()
		{
			domainManger_.Dispose();
			tracer_.Info("DomainManagerProxy disposed");
			base.Dispose();
		}
		
		#endregion

		#region privates

		/// <summary>
		/// AsyncOperationRunner callback: ignores its arguments, runs a full sync with
		/// ExecuteDomainSync(false) and returns null.
		/// </summary>
		private object Synchronize_(object[] args)
		{
			localServiceUtilizer_.ExecuteDomainSync(false);
			return null;
		}

		private object SynchronizeIncremental_(object[] args)
		{
			localServiceUtilizer_.ExecuteDomainSync(true);
			return null;
		}

		/// <summary>
		/// With allowAnyPermmission set, read rights on any one of clients, logs or policies pass.
		/// Otherwise only clients read rights pass. A failed check throws the exception built by
		/// LoginUtils.GetException.
		/// </summary>
		private void ValidateReadAccessRights_(bool allowAnyPermmission)
		{
			if (allowAnyPermmission)
			{
				if(!LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Read, false) &&
					!LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.Read, false)  &&
					!LoginUtils.ValidateAccessRights(tracer_, Principal, "policies", AccessRights.Rights.Read, false))
				{
					throw LoginUtils.GetException(AccessRights.Rights.Read, "clients", "logs");
				}
			}
			else
			{
				if(!LoginUtils.ValidateAccessRights(tracer_, Principal, "clients", AccessRights.Rights.Read, false))
				{
					throw LoginUtils.GetException(AccessRights.Rights.Read, "clients");
				}
			}
		}

		/// <summary>
		/// Opens the resource set on each call and returns the localized text for the given key.
		/// </summary>
		private static string GetEventMessage_(string key)
		{
			ResourceManager SourcesRM = LocalizationUtils.OpenResource(ResourceName_);
			string strMessage = LocalizationUtils.GetString(SourcesRM, key); 
			return strMessage;
		}

		/// <summary>
		/// Returns the localized label for an OTP period; a period not listed in the switch yields
		/// an empty string.
		/// </summary>
		private string ToString(OTPTimePeriods period)
		{
			string ret = "";
			ResourceManager rm = LocalizationUtils.OpenResource(ResourceName_);
			switch(period)
			{
				case OTPTimePeriods.FifteenMinutes:
					ret = LocalizationUtils.GetString(rm, Strings.OTPTimePeriods_15minutes);    
					break;

				case OTPTimePeriods.TwoHours:
					ret = LocalizationUtils.GetString(rm, Strings.OTPTimePeriods_2Hours);    
					break;

				case OTPTimePeriods.SixHours:
					ret = LocalizationUtils.GetString(rm, Strings.OTPTimePeriods_6Hours);    
					break;
				
				case OTPTimePeriods.Day:
					ret = LocalizationUtils.GetString(rm, Strings.OTPTimePeriods_1Day);    
					break;

				case OTPTimePeriods.Week:
					ret = LocalizationUtils.GetString(rm, Strings.OTPTimePeriods_1Week);    
					break;
			}

			return ret;
		}

		/// <summary>
		/// Searches hosts by name with an empty container list, so no container restriction is
		/// passed. It then calls the ClientChanged handlers once per returned row with that row's
		/// HostName and UserName.
		/// </summary>
		private void UpdateDeviceStatuses_(IList names)
		{
			int limitCount;
			TextHostInfoSearchOptions searchOptions = new TextHostInfoSearchOptions(new uint[0], names, SearchByType.HostName, 
				HostSearchType.CompleteMatchStart, true);
			DataTable clients = this.domainManger_.GetAllExtendedHosts(searchOptions, out limitCount);
			foreach (DataRow row in clients.Rows)
			{
				string clientId  = Convert.ToString(row["HostName"]);
				string userName  = Convert.ToString(row["UserName"]);

				// notify clients
				if (this.clientAuthenticationChangedHandler_ != null)
				{
					// With no subscribers nothing is raised, but the host rows are still fetched.
					this.clientAuthenticationChangedHandler_(clientId, userName);
				}				
			}
		}
		#endregion
	}
}
