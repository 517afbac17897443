/*
 * Builds one shared authentication manager and uses it to register, validate, rename and
 * unregister machines and users against the authenticator and domain data sources. GetInstance
 * creates the instance once under a lock, hands it to a caller-supplied initializer that returns
 * the data sources and optional handlers, and stores them through FillData_. Registration
 * authenticates the caller against the directory provider, writes the authenticator with fallback
 * inserts into the domain tables, and returns a token or salt plus a symmetric key. Failed or
 * repeated registrations mark the authenticator as blocked and raise the failure and unregistered
 * events. Configure must have supplied the XML configuration before any PKI registration, because
 * building the certificate chain reads it.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// AuthenticationManager elements
    /// </summary>
    public class AuthenticationManager : IAuthenticationManager
    {
        #region Events & Event handlers

        public static string MasterUserKey;
        public static string MasterMachineKey;

        #region Event support fields

        private ClientUnregisteredHandler clientUnregistered_;
        private InternalIdChangedHandler internalIdChanged_;
        private AuthenticationFailedHandler authenticationUserFailed_;
        private AuthenticationFailedHandler authenticationMachineFailed_;

        #endregion Event support fields

        /// <summary>
        /// Notifies subscribers that a client has unregistered.
        /// </summary>
        public event ClientUnregisteredHandler ClientUnregistered
        {
            // Lock-free subscribe: combine the new handler with a snapshot and publish it only if
            // the field still holds that snapshot. The loop repeats until no other thread has
            // swapped the delegate in between.
            add
            {
                ClientUnregisteredHandler handler = clientUnregistered_;
                ClientUnregisteredHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    ClientUnregisteredHandler newHandler = (ClientUnregisteredHandler)Delegate.Combine(compareHandler, value);
                    // CompareExchange returns the value it actually found. If that differs from
                    // the snapshot, another add or remove won the race, and the loop retries with
                    // the fresher value.
                    handler = Interlocked.CompareExchange<ClientUnregisteredHandler>(ref clientUnregistered_, newHandler,
                                                                                     compareHandler);
                } while (handler != compareHandler);
            }
            // Same compare-and-swap loop as add. When the last handler is removed, Delegate.Remove
            // yields null, and the raise sites' null checks then skip the call.
            remove
            {
                ClientUnregisteredHandler handler = clientUnregistered_;
                ClientUnregisteredHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    ClientUnregisteredHandler newHandler = (ClientUnregisteredHandler)Delegate.Remove(compareHandler,
                                                                                                      value);
                    handler = Interlocked.CompareExchange<ClientUnregisteredHandler>(ref clientUnregistered_, newHandler,
                                                                                     compareHandler);
                } while (handler != compareHandler);
            }
        }

        /// <summary>
        /// Notifies subscribers that an id has changed.
        /// </summary>
        public event InternalIdChangedHandler InternalIdChanged
        {
            // Same lock-free compare-and-swap subscription pattern as ClientUnregistered, applied
            // to internalIdChanged_.
            add
            {
                InternalIdChangedHandler handler = internalIdChanged_;
                InternalIdChangedHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    InternalIdChangedHandler newHandler = (InternalIdChangedHandler)Delegate.Combine(compareHandler, value);
                    handler = Interlocked.CompareExchange<InternalIdChangedHandler>(ref internalIdChanged_, newHandler, compareHandler);
                } while (handler != compareHandler);
            }
            remove
            {
                InternalIdChangedHandler handler = internalIdChanged_;
                InternalIdChangedHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    InternalIdChangedHandler newHandler = (InternalIdChangedHandler)Delegate.Remove(compareHandler, value);
                    handler = Interlocked.CompareExchange<InternalIdChangedHandler>(ref internalIdChanged_, newHandler, compareHandler);
                } while (handler != compareHandler);
            }
        }

        /// <summary>
        /// Notifies subscribers that a blocked user tries to re-authenticate.
        /// </summary>
        public event AuthenticationFailedHandler AuthenticationUserFailed
        {
            // Same compare-and-swap pattern. Handlers receive the user name passed to
            // MarkUserAsBlocked_.
            add
            {
                AuthenticationFailedHandler handler = authenticationUserFailed_;
                AuthenticationFailedHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    AuthenticationFailedHandler newHandler = (AuthenticationFailedHandler)Delegate.Combine(compareHandler, value);
                    handler = Interlocked.CompareExchange<AuthenticationFailedHandler>(ref authenticationUserFailed_, newHandler, compareHandler);
                } while (handler != compareHandler);
            }
            remove
            {
                AuthenticationFailedHandler handler = authenticationUserFailed_;
                AuthenticationFailedHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    AuthenticationFailedHandler newHandler = (AuthenticationFailedHandler)Delegate.Remove(compareHandler, value);
                    handler = Interlocked.CompareExchange<AuthenticationFailedHandler>(ref authenticationUserFailed_, newHandler, compareHandler);
                } while (handler != compareHandler);
            }
        }

        /// <summary>
        /// Notifies subscribers that a blocked machine tries to re-authenticate.
        /// </summary>
        public event AuthenticationFailedHandler AuthenticationMachineFailed
        {
            // Same compare-and-swap pattern. Handlers receive the ID of the machine that
            // MarkMachineAsBlocked_ has just blocked.
            add
            {
                AuthenticationFailedHandler handler = authenticationMachineFailed_;
                AuthenticationFailedHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    AuthenticationFailedHandler newHandler = (AuthenticationFailedHandler)Delegate.Combine(compareHandler, value);
                    handler = Interlocked.CompareExchange<AuthenticationFailedHandler>(ref authenticationMachineFailed_, newHandler, compareHandler);
                } while (handler != compareHandler);
            }
            remove
            {
                AuthenticationFailedHandler handler = authenticationMachineFailed_;
                AuthenticationFailedHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    AuthenticationFailedHandler newHandler = (AuthenticationFailedHandler)Delegate.Remove(compareHandler, value);
                    handler = Interlocked.CompareExchange<AuthenticationFailedHandler>(ref authenticationMachineFailed_, newHandler, compareHandler);
                } while (handler != compareHandler);
            }
        }

        #endregion

        #region ConfigItems class

        /// <summary>
        /// Holds constant for configuration keys.
        /// </summary>
        public static class ConfigItems
		{
			/// <summary>
			/// Keys looked up in the XML configuration by GetValidationChain_. Each value is parsed
			/// as the name of the matching X509 enum.
			/// </summary>
			public const string REVOCATION_FLAG = "certRevocationFlag";
			public const string REVOCATION_MODE = "certRevocationMode";
			public const string VERIFICATION_FLAGS = "certVerificationFlags";

		}

		#endregion

		#region Data member

	    /// <summary>
	    /// Guards creation of the singleton and the getters and setters of the two feature flags.
	    /// </summary>
	    private static readonly object LOCK = new object();
		private static AuthenticationManager authenticationManager_;
		/// <summary>
		/// Volatile, so reads made outside LOCK, as in RegisterMachine, still see the latest value
		/// set through the properties.
		/// </summary>
		private volatile bool isPkiEnabled_;
		private volatile bool localUsersSupported_;
		private IAuthenticationDataSource usersDS_;
		private IAuthenticationDataSource machinesDS_;
		private IDomainManagerDataSource domainDS_;
		/// <summary>
		/// May be null after initialization. RegisterUser then falls back to the directory
		/// provider's AuthenticateUser for each call.
		/// </summary>
		private AuthenticateUserHandler authenticateUserFunction_;
		/// <summary>
		/// May be null after initialization. RegisterMachine then replaces it with the directory
		/// provider's GetMachineGuid and keeps that for later calls.
		/// </summary>
		private GetMachineGuidHandler getMachineGuidFunction_;
		private Tracer tracer_;
		private IConfiguration xmlConfig_;

		#endregion

		#region Initializing & FillData

		/// <summary>
		/// Private, so instances come only from GetInstance.
		/// </summary>
		private AuthenticationManager()
		{
			
		}

		/// <summary>
		/// Rejects null data sources but accepts null handlers, which the registration methods
		/// replace with directory-provider defaults. The tracer is assigned only after all three
		/// checks have passed.
		/// </summary>
		[Throws(typeof(ArgumentNullException), "input argument is null")]
		private void FillData_(IAuthenticationDataSource usersDS, IAuthenticationDataSource machinesDS,
			IDomainManagerDataSource domainDS, AuthenticateUserHandler authenticateUserFunction,
			GetMachineGuidHandler getMachineGuidFunction)
		{
			#region Parameters validation

			if(usersDS == null)
			{
				throw new ArgumentNullException("usersDS");
			}

			if(machinesDS == null)
			{
				throw new ArgumentNullException("machinesDS");
			}

			if(domainDS == null)
			{
				throw new ArgumentNullException("domainDS");
			}
			#endregion

			usersDS_ = usersDS;
			machinesDS_ = machinesDS;
			domainDS_ = domainDS;
			authenticateUserFunction_ = authenticateUserFunction;
			getMachineGuidFunction_ = getMachineGuidFunction;

			tracer_ = TracerFactory.GetTracer(typeof(AuthenticationManager));
		}

		/// <summary>
		/// The initializer runs only on the first call. Later calls return the existing instance
		/// and ignore their argument.
		/// </summary>
		static public AuthenticationManager GetInstance(AuthenticationManagerDataHandler initilizeDataFunction)
		{
			lock(LOCK)
			{
				if(authenticationManager_ == null)
				{
					// The instance is assigned before the initializer runs, because the
					// initializer receives it, for example to subscribe to its events, before its
					// fields are filled.
					authenticationManager_ = new AuthenticationManager();

					IAuthenticationDataSource usersDs;
					IAuthenticationDataSource machinesDs;
					IDomainManagerDataSource domainDs;
					AuthenticateUserHandler authenticateUserFunction;
					GetMachineGuidHandler getMachineGuidFunction;
					GetUsernameHandler getUsernameFunction;
					Tracer tracer;

					initilizeDataFunction(authenticationManager_, out usersDs, out machinesDs, out domainDs, out authenticateUserFunction, out getMachineGuidFunction, out getUsernameFunction, out tracer);

					// Only the three data sources and two handlers are kept. FillData_ throws if
					// any data source came back null.
					authenticationManager_.FillData_(usersDs, machinesDs, domainDs, authenticateUserFunction, getMachineGuidFunction);
				}

				return authenticationManager_;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this instance supports local users.
		/// </summary>
		/// <value><c>true</c> if this instance do support local users; otherwise, <c>false</c>.</value>
		/// <remarks>If this flag is <c>false</c> then any registration of a local user will be failed.</remarks>
		public bool LocalUsersSupported
		{
			// Takes LOCK on reads and writes, in addition to the volatile field, so updates go
			// through the same lock as singleton creation.
			get
			{
				lock(LOCK)
				{
					return localUsersSupported_;
				}
			}
			set
			{
				lock(LOCK)
				{
					localUsersSupported_ = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether [pki is enabled].
		/// </summary>
		/// <value><c>true</c> if [pki is enabled]; otherwise, <c>false</c>.</value>
		public bool IsPkiEnabled
		{
			// Read by RegisterUser before any PKI request is accepted. When false, every PKI
			// registration is refused without blocking the user.
			get
			{
				lock(LOCK)
				{
					return isPkiEnabled_;
				}
			}
			set
			{
				lock(LOCK)
				{
					isPkiEnabled_ = value;
				}
			}
		}

		#endregion

        #region Public Methods

        ///<summary>
        ///Registers the machine and returns new machine token and machine symmetric key.
        ///</summary>
        ///<param name="machineID">Machine ID</param>
        ///<param name="machineToken">Returns new machine token</param>
        ///<param name="symmetricKey">Returns encrypted by certificate symmetric key</param>
        ///<returns>True on success</returns>
        ///<exception cref="SOperationAbortedException">When something goes wrong</exception>
        public bool RegisterMachine(string machineID, out string machineToken, out string symmetricKey)
        {
            // Cleared up front so that every early false return leaves both outputs null.
            symmetricKey = null;
            machineToken = null;
            IDirectoryProvider directoryDataSource = DirectoryProviderFactory.Provider;
            if (getMachineGuidFunction_ == null)
            {
                // The fallback is stored in the field, so the directory provider is captured only
                // the first time no handler was supplied.
                getMachineGuidFunction_ = new GetMachineGuidHandler(directoryDataSource.GetMachineGuid);
            }

            try
            {
                #region Validation on existing authenticationName

                tracer_.Info("Get authenticator for {0}", machineID);

                // An existing authenticator means this machine ID was already registered. A second
                // registration is treated as suspicious: the stored entry is blocked, with events
                // raised, and no new token is issued.
                IAuthenticator authenticator = machinesDS_.GetAuthenticator(machineID);
                if (authenticator != null)// If Authenticator already exists for this authenticationName
                {
                    tracer_.Error("The machine id {0} is already registered. Mark the machine as BLOCKED!!", machineID);
                    MarkMachineAsBlocked_(authenticator, true);
                    return false;
                }
                #endregion

        	    tracer_.Info("Authenticate machine id {0}", machineID);

        	    // A fresh authenticator is created for the new registration. Its Token is what
        	    // this method returns on success.
        	    authenticator = new AuthenticateMachine(machineID);

				// If authentication failed
				string dummy;
				// The string output of Authenticate is not used for machines. A failed check
				// blocks the new authenticator and raises both machine events.
				if (!authenticator.Authenticate(directoryDataSource, out dummy))
				{
					tracer_.Error("The machine id {0} was not authenticated. Mark the machine as BLOCKED!!", machineID);
					MarkMachineAsBlocked_(authenticator, true);
					return false;
				}

				string machineGuid; 

				Exception exception = null;
        	    // The workgroup probe runs only when local users are supported, because &&
        	    // short-circuits. With the flag off, exception stays null and isInWorkgroup is
        	    // false, so the GUID lookup branch below is taken.
        	    bool isInWorkgroup = localUsersSupported_ && WinEnvUtils.IsInWorkgroup(out exception);
				if (exception != null)
				{
					// A detection error forces machineGuid to null, so the registration ends at
					// the null check below without blocking anything.
					tracer_.Warning(exception, "An error happened while trying to detect if the machine is part of a workgroup. Therefore, the server supposes that it is connected to a domain.");
					machineGuid = null;
				}
				else if(isInWorkgroup)
				{
					tracer_.Info("The server is part of a workgroup. Therefore the calling machine is out of domain.");
					// An empty GUID marks an out-of-domain machine. It is still not null, so
					// registration continues.
					machineGuid = string.Empty;
				}
				else
				{
					tracer_.Info("Either the server is connected to a domain, there was an error to detect if the server is in workgroup or local users support is turned off.");
					// The handler may also return null, for example when the machine is not found.
					// The null check below then fails the registration.
					machineGuid = getMachineGuidFunction_(machineID);
				}

				tracer_.Info("Found in AD - machine id: {0}, GUID: {1}", machineID, machineGuid);

				// Reached with null only after a workgroup-detection error or a lookup that found
				// nothing. Returns false without blocking.
				if (machineGuid == null)
				{
					tracer_.Error("Failed to Insert authenticator id {0} by GUID=null", machineID);
					return false;
				}
				
				//First, try to update the Authenticator with the Client Id (e.g. NetBIOS name)
				//and Active Directory Guid
				if(!machinesDS_.UpdateAuthenticator(authenticator, machineGuid))
				{
					// Reached when the update matched no stored row. Three steps are tried in
					// order: insert the authenticator with an empty GUID, then add the machine to
					// the computers data through domainDS_, then insert the authenticator again.
					tracer_.Warning("Failed to Insert authenticator id {0} by ClientID or by GUID {1}, try by name...", machineID, machineGuid);

					//First, try to insert new authenticator with empty Guid
					if (!machinesDS_.InsertAuthenticator(authenticator, string.Empty))
					{
						//The empty insertion failed. To solve this problem we first enter the machine in the Computers table, and 
						//only than repeat the authenticator insert.
						tracer_.Warning("Failed to Insert authenticator id {0} by Name, to to insert into client table...", machineID);

						//Insert the client to the "Computers" table
						if(!domainDS_.InsertClient(machineID, AgentTypes.Machine, machineID, ref machineGuid))
						{
							// Only this step and the final insert end the registration. The first
							// insert failing is expected and falls through to here.
							tracer_.Error("Failed to insert machine id {0} into the Computers table", machineID);
							return false;
						}

						tracer_.Warning("Successfully inserted the machine {0} into Computers table, try to insert the authenticator...", machineID);

						// machineGuid is passed by ref to InsertClient, so this insert uses
						// whatever GUID that call left in it.
						if (!machinesDS_.InsertAuthenticator(authenticator, machineGuid))
						{
							tracer_.Error("Failed to Insert authenticator id {0} by GUID {1}", machineID, machineGuid);
							return false;
						}
					}
				}

				// The key is read back from the machine data source after the authenticator has
				// been stored. The token comes from the in-memory authenticator.
				symmetricKey = machinesDS_.GetSymmetricKey(machineID);
				machineToken = authenticator.Token;

        	    tracer_.Info("Machine id {0} was successfully registered", machineID);

        	    return true;
			}
			catch(Exception e)
			{
				// Every exception is wrapped with ITEM_NOT_FOUND and tagged with this method's
				// name. Explicit false returns above do not throw.
				SOperationAbortedException operationAbortedException = SOperationAbortedException.FromException(
					e, Errors.ITEM_NOT_FOUND);
				operationAbortedException.Context = MethodInfo.GetCurrentMethod().Name;
				tracer_.Error(operationAbortedException);
				throw operationAbortedException;
			}
		}

        ///<summary>
        ///Registers the user and returns user salt and user symmetric key encrypted with client certificate.
        ///</summary>
        ///<param name="userID">User Id</param>
        ///<param name="password">User password in case of local user</param>
        ///<param name="salt">Returns salt encrypted with client certificate</param>
        ///<param name="symmetricKey">Returns symmetric key encrypted with client certificate</param>
        ///<returns>True on success</returns>
        public bool RegisterUser(string userID, string password, out string salt, out string symmetricKey)
        {
        	// Outputs are cleared so that every false return leaves them null. There is no try
        	// block here, so exceptions from helpers and data sources reach the caller.
        	salt = null;
			symmetricKey = null;
			string username;
        	AuthenticateUser user = null;
        	IUserAuthenticationHelper authHelper;
        	X509Certificate2 userCert = null;

            IDirectoryProvider directoryDataSource = DirectoryProviderFactory.Provider;
            // Unlike RegisterMachine, the fallback handler is local and is not stored in the
            // field.
            AuthenticateUserHandler authenticateUserHandler = authenticateUserFunction_
                 ?? new AuthenticateUserHandler(directoryDataSource.AuthenticateUser);

			// The type is computed from the ID as received. Every later log, lookup and store uses
			// the ID with prefixes removed.
			UserAuthenticationType userType = AuthenticationUtils.GetUserAuthenticationType(userID);
            userID = AuthenticationUtils.CleanPrefixes(userID);
			if(userType == UserAuthenticationType.Local)
			{
				tracer_.Info("This is a local user request from user {0}", userID);

				// Local users are refused outright when support is off. The user is not blocked
				// and no event is raised.
				if (!LocalUsersSupported)
				{
					tracer_.Error("The user {0} is denied by the authentication manager because the flag that supports local users check-in is not turned on.", userID);
					return false;
				}

				// For local users, password is passed as given to the helper.
				authHelper = new LocalUsersHelper(userID, password);
				authHelper.SetTracer(tracer_.Clone(typeof(LocalUsersHelper)));
			}
			else
			{
				tracer_.Info("This is a domain user request from user {0}", userID);
				if(userType == UserAuthenticationType.PKI)
				{
					tracer_.Info("This is a PKI request from {0}", userID);
					// For PKI requests, the password argument carries the client certificate as
					// Base64, which InitializePkiHelper_ decodes. Non-Base64 input throws
					// FormatException out of this method.
					if (!IsPkiEnabled)
					{
						tracer_.Error("Authentication of {0} failed because PKI support is turned off", userID);
						return false;
					}

                    // userCert is set here and later selects the encrypted-output branch at the
                    // end of the method.
                    authHelper = InitializePkiHelper_(password, out userCert);

                    // we know we're working with an authentication user so we can safely convert
                    user = usersDS_.GetAuthenticator(userID) as AuthenticateUser;

                    // means an Authenticator is already saved in the DB
                    if (user != null && string.IsNullOrEmpty(user.PkiToken) == false)
					{
                        // A stored user that already has a PKI token only has its certificate
                        // re-validated through the helper. user.Authenticate is skipped, and the
                        // method returns inside this block.
                        tracer_.Info("The user {0} has already registered with certificate. Validating its certificate.", userID);

						// If Authenticator already exists for this UserID, we need to validate the certificate
						if(!authHelper.DoAuthentication(out username))
						{
							// A failed validation blocks the stored user and raises both user
							// events, with username set to whatever the helper produced.
							tracer_.Error("Validation of username: {0}, ID: {1}'s certificate failed. Marked as BLOCKED.", username, userID);
							MarkUserAsBlocked_(user, username);
                            return false;
						}

						tracer_.Info("Validation of {0}'s certificate succeeded.", userID);

                        // UpdateAuthenticator_ can also insert a missing user row. It rethrows any
                        // exception.
                        if(UpdateAuthenticator_(user, userID, username) == false)
						{
							return false;
						}

						// The salt returned to a PKI client is its stored PKI token encrypted with
						// the presented certificate. The symmetric key is encrypted the same way.
						salt = BasicCryptoUtils.EncryptWithCert(user.PkiToken, userCert);
						symmetricKey = usersDS_.GetSymmetricKey(userID);
						symmetricKey = BasicCryptoUtils.EncryptWithCert(symmetricKey, userCert);

			        	tracer_.Info("PKI user registration successful for {0}", userID);
						return true;
					}
				}
				else
				{
					authHelper = new DomainUserHelper(userID, password, authenticateUserHandler);
					authHelper.SetTracer(tracer_.Clone(typeof(DomainUserHelper)));
				}
			}

			// Here user is null for local and domain requests. For a PKI request it may still hold
			// a stored authenticator that has no PKI token, and that object is reused.
			if (user == null)
			{
				tracer_.Info("The user was not authenticated yet in this server.");
				user = new AuthenticateUser(userID);
			}

			if(userType == UserAuthenticationType.Local)
			{
				// Set before Authenticate so the authenticator runs as a local user.
				user.UserType = UserType.LocalUser;
			}

			// If authentication failed
			if(!user.Authenticate(directoryDataSource, out username, authHelper))  
			{
				// Any authentication failure blocks the user, even one created moments ago, and
				// raises ClientUnregistered and AuthenticationUserFailed.
				tracer_.Error("Authentication of username: {0}, ID: {1} failed. Marked as BLOCKED", username, userID);
				MarkUserAsBlocked_(user, username);
				return false;
			}

			// Persists the authenticated state. A false return leaves salt and symmetricKey null.
			if(UpdateAuthenticator_(user, userID, username) == false)
			{
				return false;
			}

			// Example: for a PKI user, the key read here is replaced below by its
			// certificate-encrypted form. For domain and local users it is returned as read, and
			// the salt comes from GetSalt.
			symmetricKey = usersDS_.GetSymmetricKey(userID);
			if(userCert != null)
			{
				salt = BasicCryptoUtils.EncryptWithCert(user.PkiToken, userCert);
				symmetricKey = BasicCryptoUtils.EncryptWithCert(symmetricKey, userCert);
			}
			else
			{
				salt = user.GetSalt();
			}

			tracer_.Info("User id {0} was successfully registered", userID);

			return true;
        }

		#endregion

		#region IAuthenticationManager Members

        /// <summary>
        /// Both configurations must be non-null. xmlConfig_ is the one GetValidationChain_ reads,
        /// so this must run before any PKI registration.
        /// </summary>
        public void Configure(IConfiguration dbConfig, IConfiguration xmlConfig)
        {
            ArgumentGuard.NotNull(dbConfig);
            ArgumentGuard.NotNull(xmlConfig);

            xmlConfig_ = xmlConfig;
        }

        #endregion

		#region Public methods

		/// <summary>
		/// Validates the registration.
		/// </summary>
		/// <param name="objectID">The object ID.</param>
		/// <param name="objectToken">The object token.</param>
		/// <param name="authenticatorType">Type of the authenticator.</param>
		/// <returns></returns>
		public bool ValidateRegistration(string objectID, string objectToken, AuthenticatorType authenticatorType)
		{
			// Logs the outcome for every call. The lookup and token comparison happen in
			// ValidateRegistration_.
			bool validated = ValidateRegistration_(objectID, objectToken, authenticatorType);
			tracer_.Info("Validation Status for {0} is: {1}", objectID, validated ? "SUCCESS" : "FAIL");
			return validated;
		}

		/// <summary>
		/// Updates the MachineID and returns its new Token
		/// </summary>
		/// <param name="oldMachineID">The old machine ID.</param>
		/// <param name="machineToken">The machine token.</param>
		/// <param name="newMachineID">The new machine ID.</param>
		/// <param name="symmetricKey">The symmetric key.</param>
		/// <returns></returns>
		/// <exception cref="SOperationAbortedException">In case an error occured</exception>
		public bool UpdateMachineID(string oldMachineID, ref string machineToken, string newMachineID, out string symmetricKey)
		{
			symmetricKey = null;
			// The token must match either the old ID or the new ID. For example, a machine already
			// stored under the new name still passes with its current token.
			if(ValidateRegistration_(oldMachineID, machineToken, AuthenticatorType.Machine) == false)
			{
				if(ValidateRegistration_(newMachineID, machineToken, AuthenticatorType.Machine) == false)
				{
					tracer_.Warning("Failed to validate registration of both {0} and {1}.", oldMachineID, newMachineID);
					return false;
				}
			}

			// Cleared only after validation, so a rejected token is returned to the caller
			// unchanged. Every later failure returns null.
			machineToken = null;
			// Fresh authenticators stand for the two IDs. The token returned on success comes from
			// newAuthenticator.
			IAuthenticator oldAuthenticator = new AuthenticateMachine(oldMachineID);
			IAuthenticator newAuthenticator = new AuthenticateMachine(newMachineID);
			UpdateInternalIdContext internalIdContext;
			try
			{
				tracer_.Info("Updating authentication data sources.");
				// A false result with a context is treated as success: the internal ID changed, so
				// the key is read under the old ID and InternalIdChanged is raised with that
				// context.
				if (machinesDS_.UpdateObjectID(oldAuthenticator, newAuthenticator, out internalIdContext) == false)
				{
					if(internalIdContext != null)
					{
						machineToken = newAuthenticator.Token;
						symmetricKey = machinesDS_.GetSymmetricKey(oldMachineID);

						tracer_.Warning("A machine name has been changed from {0} to {1}. Raising InternalIdChanged to notify interested server components of this change.", oldMachineID, newMachineID);
						if(internalIdChanged_ != null)
						{
							internalIdChanged_(internalIdContext);
						}

						return true;
					}

					// A false result with no context blocks both IDs. Only the new one raises
					// events, so subscribers get a single notification.
					tracer_.Error("UpdateMachineID failed (This can happen if the new machine is already registered with a token that is different from the specified token).");
					tracer_.Error("Machines {0} and {1} will be marked as blocked!", oldMachineID, newMachineID);
					MarkMachineAsBlocked_(oldAuthenticator, false);
					MarkMachineAsBlocked_(newAuthenticator, true);
					return false;
				}

				tracer_.Info("Updating domain data source.");
				// Runs only after the authentication data source accepted the rename, so the
				// domain data follows the same old-to-new mapping.
				domainDS_.UpdateComputerFromClientData(oldMachineID, newMachineID);

				machineToken = newAuthenticator.Token;
				symmetricKey = machinesDS_.GetSymmetricKey(newMachineID);

				tracer_.Info("UpdateID was successfully finished for machine id {0}", newMachineID);
				return true;
			}
			catch(Exception e)
			{
				// Any exception, including one from an event handler, is wrapped with
				// GENERAL_USAGE, logged and rethrown.
				SOperationAbortedException operationAbortedException = SOperationAbortedException.FromException(
					e, Errors.GENERAL_USAGE);
				operationAbortedException.Context = MethodInfo.GetCurrentMethod().Name;
				tracer_.Error(operationAbortedException);
				throw operationAbortedException;
			}
		}

		/// <summary>
		/// Unregisters the specified object ID.
		/// </summary>
		/// <param name="objectID">The object ID.</param>
		/// <param name="objectToken">The object token.</param>
		/// <param name="authenticatorType">Type of the authenticator.</param>
		/// <returns></returns>
		public bool Unregister(string objectID, string objectToken, AuthenticatorType authenticatorType)
		{
			// Any type other than Machine selects the users data source.
			IAuthenticationDataSource authenticationDataSource = GetDataSource_(authenticatorType);
			try
			{
				// A null or empty token skips the check, so the object is removed by ID alone. A
				// non-empty token must match the stored one.
				if(!string.IsNullOrEmpty(objectToken) && !ValidateRegistration_(objectID, objectToken, authenticatorType))
				{
					return false;
				}

				tracer_.Info("Unregister {0}", objectID);
				authenticationDataSource.RemoveAuthenticator(objectID);
				// The single ID is wrapped in a list so that the list-based reset methods can be
				// reused.
				IList listObject = new ArrayList(1);
				listObject.Add(objectID);
				if(authenticatorType == AuthenticatorType.Machine)
				{
					// Machines have their client names reset and users their user IDs, so the
					// domain tables no longer point at the removed authenticator.
					domainDS_.ResetClientNames(listObject);
				}
				else
				{
					domainDS_.ResetUserIDs(listObject);
				}

				if(clientUnregistered_ != null)
				{
					// Raised only after the authenticator and domain data have both been changed.
					clientUnregistered_(authenticatorType);
				}
			}
			catch(Exception e)
			{
				// Any exception, including one from a subscriber, is logged and reported as false
				// rather than thrown.
				tracer_.Error(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unregisters blocked User/Machines by list of names.
		/// </summary>
		/// <param name="objectNameList">The object name list.</param>
		/// <param name="authenticatorType">Type of the authenticator.</param>
		/// <returns></returns>
		/// <exception cref="SOperationAbortedException">In case an error occured</exception>
		public bool UnregisterBlocked(IList objectNameList, AuthenticatorType authenticatorType)
		{
			IAuthenticationDataSource authenticationDataSource = GetDataSource_(authenticatorType);
			// An empty list returns true without touching any data source or raising the event.
			// The list must not be null, because Count is read outside the try block.
			if (objectNameList.Count == 0)
			{
				return true;
			}

			try
			{
				tracer_.Info("Unregister List of {0} ObjectIDs ", objectNameList.Count);
				// Removal and the domain resets below take the same name list as given.
				authenticationDataSource.RemoveBlockedAuthentications(objectNameList);
				if(authenticatorType == AuthenticatorType.Machine)
				{
					domainDS_.ResetClientNames(objectNameList);
				}
				else
				{
					domainDS_.ResetUserIDs(objectNameList);
				}

				if(clientUnregistered_ != null)
				{
					clientUnregistered_(authenticatorType);
				}
			}
			catch(Exception e)
			{
				// Exceptions are logged and turned into false, as in Unregister.
				tracer_.Error(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unregisters blocked User/Machines by list of keys (unique identifier).
		/// </summary>
		/// <param name="dnPks">The dn pks.</param>
		/// <param name="authenticatorType">Type of the authenticator.</param>
		/// <returns></returns>
		/// <exception cref="SOperationAbortedException">In case an error occured</exception>
		public bool UnregisterBlocked(uint[] dnPks, AuthenticatorType authenticatorType)
		{
			IAuthenticationDataSource authenticationDataSource = GetDataSource_(authenticatorType);
			// Same empty-input shortcut as the name-based overload. A null array fails here,
			// outside the try block.
			if(dnPks.Length == 0)
			{
				return true;
			}

			try
			{
				tracer_.Info("Unregister List of {0} dnPks ", dnPks.Length);
				authenticationDataSource.RemoveBlockedAuthentications(dnPks);
				if(authenticatorType == AuthenticatorType.Machine)
				{
					// Keyed by primary keys, so machines use ResetClientIDs here instead of the
					// name-based ResetClientNames.
					domainDS_.ResetClientIDs(dnPks);
				}
				else
				{
					domainDS_.ResetUserIDs(dnPks);
				}

				if(clientUnregistered_ != null)
				{
					clientUnregistered_(authenticatorType);
				}
			}
			catch(Exception e)
			{
				tracer_.Error(e);
				return false;
			}

			return true;
		}
		#endregion

        #region Private methods

        /// <summary>
        /// The decoding step sits outside the try block, so a FormatException from bad Base64 is
        /// neither logged nor caught here.
        /// </summary>
        private IUserAuthenticationHelper InitializePkiHelper_(string certificate, out X509Certificate2 certToValidate)
        {
            certToValidate = null;
            IUserAuthenticationHelper authHelper = null;
            byte[] certificateBytes = Convert.FromBase64String(certificate);
            try
            {
                // Only CryptographicException, from a malformed certificate, is logged before
                // being rethrown. Enum parsing errors from GetValidationChain_ pass through
                // untouched.
                certToValidate = new X509Certificate2(certificateBytes);
                X509Chain chain = GetValidationChain_();
                authHelper = new PkiHelper(certToValidate, chain);
                authHelper.SetTracer(tracer_.Clone(typeof (PkiHelper)));
            }
            catch (CryptographicException e)
            {
                tracer_.Error(e, "The authentication manager was unable to prepare the authentication helper due to the following error");
                throw;
            }
            return authHelper;
        }

        /// <summary>
        /// Builds the chain the PKI helper validates against. Each policy setting comes from the
        /// XML configuration when present, otherwise from a fixed default.
        /// </summary>
        private X509Chain GetValidationChain_()
        {
            X509Chain chain = new X509Chain();
            X509Store store = new X509Store(StoreName.CertificateAuthority, StoreLocation.LocalMachine);
            // Certificates from the local machine's intermediate CA store are offered as extra
            // candidates when the chain is built.
            chain.ChainPolicy.ExtraStore.AddRange(store.Certificates);
            if(xmlConfig_.HasItem(ConfigItems.REVOCATION_FLAG))
            {
                // Enum.Parse takes the configured name, for example EndCertificateOnly. An unknown
                // name throws ArgumentException. Without the key, the whole chain is checked for
                // revocation.
                chain.ChainPolicy.RevocationFlag = (X509RevocationFlag)Enum.Parse(typeof(X509RevocationFlag), (string)xmlConfig_[ConfigItems.REVOCATION_FLAG]);
            }
            else
            {
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
            }
            tracer_.Info("Chain policy revocation flag is {0}", chain.ChainPolicy.RevocationFlag);

            if(xmlConfig_.HasItem(ConfigItems.REVOCATION_MODE))
            {
                // Without the key, revocation is checked online. A configured name such as NoCheck
                // replaces that default.
                chain.ChainPolicy.RevocationMode = (X509RevocationMode) Enum.Parse(typeof (X509RevocationMode), (string) xmlConfig_[ConfigItems.REVOCATION_MODE]);
            }
            else
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            }
            tracer_.Info("Chain policy revocation mode is {0}", chain.ChainPolicy.RevocationMode);
            if(xmlConfig_.HasItem(ConfigItems.VERIFICATION_FLAGS))
            {
                // The value may combine flags, for example "IgnoreNotTimeValid,
                // IgnoreCtlNotTimeValid", which Enum.Parse joins with OR. Without the key, NoFlag
                // leaves every check in force.
                chain.ChainPolicy.VerificationFlags =
                    (X509VerificationFlags) Enum.Parse(typeof (X509VerificationFlags), (string) xmlConfig_[ConfigItems.VERIFICATION_FLAGS]);
            }
            else
            {
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
            }
            tracer_.Info("Chain policy verification flag is {0}", chain.ChainPolicy.VerificationFlags);
            return chain;
        }

        /// <summary>
        /// Looks the ID up in the data source for the given type and compares the supplied token
        /// with the stored one.
        /// </summary>
        private bool ValidateRegistration_(string ObjectID, string ObjectToken, AuthenticatorType authenticatorType)
        {
            IAuthenticationDataSource authenticationDataSource = GetDataSource_(authenticatorType);

            IAuthenticator authenticator = authenticationDataSource.GetAuthenticator(ObjectID);
            return ConfirmKey_(authenticator, ObjectToken);
        }

        private bool ConfirmKey_(IAuthenticator authenticator, string objectKey)
        {
            // An unknown ID yields a null authenticator and so fails validation.
            if (authenticator == null)
            {
                tracer_.Error("Authenticator is null");
                return false;
            }
            if (!(authenticator is AuthenticateUser))
            {
                // Machines match only on Token, using ordinal, case-sensitive string equality.
                return authenticator.Token == objectKey;
            }
            else //authenticator is actualy an AuthenticateUser instance
            {
                // Users match on either the regular token or the PKI token, so both domain and PKI
                // clients validate through the same call.
                return ((AuthenticateUser)authenticator).Token == objectKey || ((AuthenticateUser)authenticator).PkiToken == objectKey;
            }
        }

        private IAuthenticationDataSource GetDataSource_(AuthenticatorType authenticatorType)
        {
            // Only Machine maps to the machine data source. Every other value maps to the users
            // data source.
            return authenticatorType == AuthenticatorType.Machine ? machinesDS_ : (IAuthenticationDataSource)usersDS_;
        }

        private void MarkMachineAsBlocked_(IAuthenticator authenticator, bool fireEvents)
        {
            // An already blocked machine is left unchanged and raises no events, so repeated
            // attempts produce a single notification.
            if(authenticator.IsBlocked() == true)
            {
                return;
            }
            tracer_.Info("Marking {0} as BLOCKED", authenticator.ToString());
            authenticator.MarkAsBlocked();
            // The blocked state is persisted under the authenticator's own ID.
            machinesDS_.UpdateAuthenticator(authenticator, authenticator.ID);

            // If no subscribers shouldn't be notified
            if(fireEvents == false)
            {
                // UpdateMachineID passes false for the old ID so that only the new ID raises
                // events.
                return;
            }

            if(clientUnregistered_ != null)
            {
                clientUnregistered_(AuthenticatorType.Machine);
            }

            if(authenticationMachineFailed_ != null)
            {
                // The failure event carries the machine ID, raised after ClientUnregistered.
                authenticationMachineFailed_(authenticator.ID);
            }
        }

        private void MarkUserAsBlocked_(IAuthenticator authenticator, string username)
        {
            // Unlike the machine version, there is no already-blocked check, so both events fire
            // on every failed attempt.
            authenticator.MarkAsBlocked();
            usersDS_.UpdateAuthenticator(authenticator, authenticator.ID);

            if(clientUnregistered_ != null)
            {
                clientUnregistered_(AuthenticatorType.User);
            }

            if(authenticationUserFailed_ != null)
            {
                // Handlers receive the user name returned by authentication, not the user ID.
                authenticationUserFailed_(username);
            }
        }

        private bool UpdateAuthenticator_(IAuthenticator user, string userId, string username)
        {
            try
            {
                // The first update fails when no user row exists yet. The row is then inserted
                // through domainDS_ and the update is retried once.
                if (usersDS_.UpdateAuthenticator(user, userId) == false)   // Update the user's authenticator
                {
                    // Starts empty and is passed by ref, so InsertUser may fill it. Its value is
                    // not used afterwards.
                    string guid = string.Empty;
                    tracer_.Error(
                        "Failed to update the username: {0}, ID: {1} at the DB. Try to insert the user to the Users table...",
                        username, userId);

                    //the user is not in the DB and we have to insert it first
                    if (domainDS_.InsertUser(userId, username, ref guid) == false)
                    {
                        tracer_.Error("Failed to insert new line to user's table with User id: {0}", userId);
                        return false;
                    }

                    if (usersDS_.UpdateAuthenticator(user, userId) == false) // Update the user's authenticator
                    {
                        tracer_.Error("Failed to update the Username: {0} ID: {1}", username, userId);
                        return false;

                    }
                }
                return true;
            }
            catch(Exception e)
            {
                tracer_.Error(e, "An error occurred while trying to update the user authentication data source.");
                // Logged and rethrown, so RegisterUser, which has no handler of its own, passes
                // the exception to its caller.
                throw;
            }
        }
        #endregion
    }
}
