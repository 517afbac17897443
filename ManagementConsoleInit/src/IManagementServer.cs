using System.Security.Principal;

using static Caltavex.Common.Login.AccessRights;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;

namespace Caltavex
{
	///<summary>Management server interface through which all remoting calls are made</summary>
	public interface IManagementServer
	{
		/// <summary>
		/// Gets the culture name.
		/// </summary>
		string CultureName { get; }

		/// <summary>
		/// Obtains the exclusive right to access the server information.
		/// </summary>
		/// <param name="requesterIdentity">The requester identity.</param>
		/// <param name="resourceName">Name of the resource.</param>
		/// <param name="right">The right.</param>
		/// <param name="force">If set to <c>true</c> [force].</param>
		/// <param name="owner">The owner.</param>
		/// <param name="ownerMachine">The owner machine.</param>
		/// <returns>The new principal if access is granted, otherwise nothing.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		IPrincipal ObtainExclusiveRight(IIdentity requesterIdentity, string resourceName, Rights right, bool force, out string owner, out string ownerMachine);

		/// <summary>
		/// Discards the exclusive right to access information.
		/// </summary>
		/// <param name="requesterIdentity">The requester identity.</param>
		/// <param name="resourceName">Name of the resource.</param>
		/// <param name="right">The right.</param>
		/// <returns>The new principal</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		IPrincipal DiscardExclusiveRight(IIdentity requesterIdentity, string resourceName, Rights right);

		/// <summary>
		/// Logins and creates a new authentication ticket
		/// </summary>
		/// <param name="userDomain">userDomain string</param>
		/// <param name="userName">userName string</param>
		/// <param name="password">password string</param>
		/// <param name="hostName">hostName string</param>
		/// <param name="cultureName">the management server location name</param>
		/// <param name="observedServerAddress">The server address as observed by input info and host's configurations</param>		
		/// <returns>new authentication ticket</returns>
		[Throws(Errors.UserNotAuthenticated, "User could not be authenticated")]
		[Throws(Errors.UserNotAuthorized,    "User is not allowed to login to the application")]
		IPrincipal Login(string userDomain, string userName, string password, string hostName, string cultureName, string observedServerAddress);

		/// <summary>
		/// Logins and creates a new authentication ticket
		/// </summary>
		/// <param name="userDomain">userDomain string</param>
		/// <param name="userName">userName string</param>
		/// <param name="password">password string</param>
		/// <param name="hostName">hostName string</param>
		/// <param name="cultureName">the management server location name</param>
		/// <param name="observedServerAddress">The server address as observed by input info and host's configurations</param>
		/// <param name="roleName">The role name to login with</param>
		/// <returns>new authentication ticket</returns>
		[Throws(Errors.UserNotAuthenticated, "User could not be authenticated")]
		[Throws(Errors.UserNotAuthorized, "User is not allowed to login to the application")]
		IPrincipal Login(string userDomain, string userName, string password, string hostName, string cultureName, string observedServerAddress, string roleName);

		/// <summary>
		/// Logins using the current user's windows credentials and creates a new authentication ticket
		/// </summary>
		/// <param name="hostName">hostName string</param>
		/// <param name="cultureName">the management server location name</param>
		/// <param name="observedServerAddress">The server address as observed by input info and host's configurations</param>		
		/// <returns>new authentication ticket</returns>
		[Throws(Errors.UserNotAuthorized, "User is not allowed to login to the application")]
		IPrincipal Login(string hostName, string cultureName, string observedServerAddress);

		/// <summary>
		/// Logins using the current user's windows credentials and creates a new authentication ticket
		/// </summary>
		/// <param name="hostName">hostName string</param>
		/// <param name="cultureName">the management server location name</param>
		/// <param name="observedServerAddress">The server address as observed by input info and host's configurations</param>
		/// <param name="roleName">the role to login with</param>
		/// <returns>new authentication ticket</returns>
		[Throws(Errors.UserNotAuthorized, "User is not allowed to login to the application")]
		IPrincipal Login(string hostName, string cultureName, string observedServerAddress, string roleName);

		/// <summary>
		/// Logout method
		/// </summary>
		/// <param name="userIdentity">user identity object</param>		
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		void Logout(IIdentity userIdentity);

		/// <summary>
		/// Gets the domain manager.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user domain-manager (unique per domain manager).</param>
		/// <returns>The wraped domain manager.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetDomainManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets the secure device manager.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user secure-device-manager (unique per secure device manager).</param>
		/// <returns>The wraped secure device manager.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetSecureDeviceManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets the secure device provider manager.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user secure-device-provider-manager (unique per secure device provider manager).</param>
		/// <returns>The wraped secure device provider manager.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetSecureDeviceProviderManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets the Event Reader.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user event-reader (unique per event reader).</param>
		/// <returns>The wraped event reader.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetEventReader(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets the policy manager.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user policy-manager (unique per policy manager).</param>
		/// <returns>The wraped policy manager.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetPolicyManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets the reporting manager.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user reporting-manager (unique per reporting manager).</param>
		/// <returns>The wraped reporting manager.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetReportingManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets the settings manager.
		/// </summary>
		/// <param name="userIdentity">The user identity.</param>
		/// <param name="keepAliveSponsor">Output sponsor object designated for the input user settings-manager (unique per settings manager).</param>
		/// <returns>The wraped settings manager.</returns>
		[Throws(Errors.UserNotLoggedIn, "Input identity is not logged in")]
		SecuredObject GetSettingsManager(IIdentity userIdentity, out KeepAliveSponsor keepAliveSponsor);

		/// <summary>
		/// Gets support associated roles.
		/// </summary>
		/// <param name="userDomain">userDomain string</param>
		/// <param name="userName">userName string</param>
		/// <param name="password">password string</param>
		/// <returns>Associated role names.</returns>
		string[] GetAssociatedRoles(string userDomain, string userName, string password);

		/// <summary>
		/// Gets support associated roles.
		/// </summary>
		/// <param name="identity">Logged in identity.</param>
		/// <returns>Associated support role names.</returns>
		string[] GetAssociatedRoles(IIdentity identity);

		/// <summary>
		/// Gets the current management server status
		/// </summary>
		ServerStatus Status { get; }
	}

	/// <summary>
	/// Possible management server statuses 
	/// </summary>
	public enum ServerStatus
	{
		///<summary>Server status is OK</summary>
		Ok,
		///<summary>Users failed to impersonate</summary>
		ImpersonationFailed
	}
}
