/*
 * Serves three web-service requests: machine registration, user registration and machine id
 * update. Each validates its arguments, normalizes machine ids and hands the work to a shared
 * authentication manager. Each public static entry point creates an instance only so that the
 * constructor runs the one-time static setup, and then calls the matching private handler. That
 * setup reads the tracer, manager and name transformer from configuration into static fields that
 * every request shares. All handlers map outcomes the same way: a null required argument gives
 * InvalidArgument, a false manager result gives GeneralError, and any exception gives RetryLater.
 */
using System;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using static Caltavex.Utils.TextUtils;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex.Backend.Server.Authentication
{
	/// <summary>
	/// Logic container for the AuthenticationWebServiceLogic
	/// </summary>
	public class AuthenticationWebServiceLogic
	{
		#region Constants

		private const string AppSettingsConfigurationKey_ = "AuthenticationWebService_IConfiguration";

		/// <summary>
		/// Keys of the objects read from configuration during setup; the constructor casts each
		/// entry to its expected type, so an entry of the wrong type makes the cast throw and fails
		/// setup.
		/// </summary>
		public abstract class ConfigItems
		{
			/// <summary>
			/// Tracer config string
			/// </summary>
			public const string Tracer = "Tracer";

			/// <summary>
			/// Connection Limit Int32 config string
			/// </summary>
			public const string ConnectionsLimitInt32 = "connectionsLimit";

			/// <summary>
			/// AuthenticationManager config string
			/// </summary>
			public const string AuthenticationManager = "AuthenticationManager";

			/// <summary>
			/// MachineNameTransformer config string
			/// </summary>
			public const string MachineNameTransformer = "MachineNameTransformer";
		}
		#endregion Constants

		#region Utils

		/// <summary>
		/// Serializes first-time setup across threads; the static fields below are written only
		/// while this lock is held.
		/// </summary>
		private static object lock_ = new object();
		//
		// configuration
		//

		private static Tracer			tracer_ = null;
		/// <summary>
		/// Written last and marked volatile: a non-null value tells later callers that the tracer,
		/// manager and transformer are already set, so the constructor can skip the lock.
		/// </summary>
		private static volatile IConfiguration	config_ = null;

		//
		// data members
		//

		private static IAuthenticationManager authenticationMng_ = null;
		private static RegexSearchReplace nameTransformer_ = null;

		/// <summary>
		/// Runs the shared setup with double-checked locking, so it completes at most once. If
		/// setup throws, config_ stays null and the exception propagates, so the next request
		/// retries the whole setup.
		/// </summary>
		public AuthenticationWebServiceLogic()
		{
			//
			// return if our environment is already initialized
			//

			if (config_ != null)
				return;

			//
			// initialize environment
			//

			lock (lock_)
			{
				// Declared outside the try so that the catch can dispose a configuration that was
				// read before a later step failed.
				IConfiguration config = null;
				try
				{
					//
					// exit if another thread has already initialized configurations
					//

					if (config_ != null)
						return;

					//
					// initialize the tracer and configuration
					//

					TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, true);

					config = WebServiceUtils.GetConfigurationFromAppSettings(AppSettingsConfigurationKey_);

					// These are assigned before config_, so any thread that sees config_ non-null
					// finds them already in place. If a later step fails, tracer_ may already be
					// set, and the catch uses it for logging.
					tracer_ = (Tracer)config[ConfigItems.Tracer];
					authenticationMng_ = (IAuthenticationManager)config[ConfigItems.AuthenticationManager];
					nameTransformer_ = (RegexSearchReplace)config[ConfigItems.MachineNameTransformer];
					config_ = config;
				}
				catch (Exception ex)
				{
					// The tracer is still null if the failure came before it was read, so in that
					// case the error is only rethrown.
					if (tracer_ != null)
						tracer_.Fatal(ex, "Failed to initialize AuthenticationWebServiceLogic");

					if (config != null)
					{
						((IDisposable)config).Dispose();
					}

					throw;
				}
			}
		}
		#endregion Utils

		#region Methods

		/// <param name="machineToken">The generated machine token</param>
		/// <param name="symmetricKey">The generated symmetric key that is used to encrypt communication</param>
		public static WebServiceStatus RegisterMachine(int clientVersion, string clientId, AgentTypes agentType, out string machineToken, out string symmetricKey)
		{
			// The instance exists only to trigger the constructor's static setup; the handler
			// works entirely on static state.
			AuthenticationWebServiceLogic awsl = new AuthenticationWebServiceLogic();

			return awsl.HandleMachineRegistraion_(clientVersion, clientId, agentType, out machineToken, out symmetricKey);
		}

		/// <param name="userSalt">The generated user salt which will be used to compose the end server user token</param>
		/// <param name="symmetricKey">The generated symmetric key that is used to encrypt communication</param>
		public static WebServiceStatus RegisterUser(int clientVersion, string userId, string password, AgentTypes agentType, out string userSalt, out string symmetricKey)
		{
			AuthenticationWebServiceLogic awsl = new AuthenticationWebServiceLogic();

			return awsl.HandleUserRegistration_(clientVersion, userId, password, agentType, out userSalt, out symmetricKey);
		}

		/// <summary>
		/// This method updates the client id in the server side. If update was successful a new token is also generated.
		/// </summary>
		/// <param name="clientVersion">Client version</param>
		/// <param name="oldMachineId">old machine Id</param>
		/// <param name="oldMachineIdToken">old machine id token</param>
		/// <param name="newMachineId">new machine id</param>
		/// <param name="newMachineIdToken">If successful this parameter will contain the new machine id token</param>
		/// <param name="symmetricKey">If successful this parameter will contain the new symmetric key</param>
		public static WebServiceStatus UpdateMachineID(int clientVersion, string oldMachineId, string oldMachineIdToken, string newMachineId, out string newMachineIdToken, out string symmetricKey)
		{
			AuthenticationWebServiceLogic awsl = new AuthenticationWebServiceLogic();

			return awsl.HandleUpdateMachineID_(clientVersion, oldMachineId, oldMachineIdToken, newMachineId, out newMachineIdToken, out symmetricKey);
		}
		#endregion

		#region Internal

		/// <summary>
		/// Both outputs are cleared first, so the InvalidArgument path always returns them as null.
		/// </summary>
		private WebServiceStatus HandleMachineRegistraion_(int clientVersion, string clientId, AgentTypes agentType, out string machineToken, out string symmetricKey)
		{
			machineToken = null;
			symmetricKey = null;

			//
			// handle null client id case
			//
			if (clientId == null)
			{
				tracer_.Warning("Machine Registration is denied (InvalidArgument) due to null ClientId");
				return WebServiceStatus.InvalidArgument;
			}

			//
			// handle machine registration
			//
			try
			{
				//
				// transform machine name if needed
				//
				clientId = nameTransformer_.Replace(clientId);

				// By this point the id has been rewritten by the configured regex replace, so the
				// log and the manager both see the transformed form. A failure in that rewrite is
				// caught below and reported as RetryLater.
				tracer_.Info("Register Machine ID: {0}", clientId);

				// The manager fills in the token and key. A false result is a refusal rather than
				// a fault, so it maps to GeneralError and not RetryLater.
				if (authenticationMng_.RegisterMachine(clientId, out machineToken, out symmetricKey))
				{
					tracer_.Info("Machine registration of {0} succeeded", clientId);
					return WebServiceStatus.Success;
				}
				else
				{
					tracer_.Warning("Machine registration of {0} failed", clientId);
					return WebServiceStatus.GeneralError;
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the transformer, the manager or tracing all end up here, which
				// keeps faults apart from refusals in the returned status.
				tracer_.Error(ex, "Failed to handle Machine Registration request made by client {0} (RetryLater)", clientId);
				return WebServiceStatus.RetryLater;
			}
		}

		/// <summary>
		/// Follows the same flow as machine registration, but the user id reaches the manager
		/// unchanged, with no name transform, and the password is passed on without any check here.
		/// </summary>
		private WebServiceStatus HandleUserRegistration_(int clientVersion, string userId, string password, AgentTypes agentType, out string userSalt, out string symmetricKey)
		{
			userSalt = null;
			symmetricKey = null;

			//
			// handle null user id case
			//
			if (userId == null)
			{
				tracer_.Warning("User Registration is denied (InvalidArgument) due to null UserId");
				return WebServiceStatus.InvalidArgument;
			}

			//
			// handle user registration
			//
			try
			{
				tracer_.Info("Register User ID: {0}", userId);

				if (authenticationMng_.RegisterUser(userId, password, out userSalt, out symmetricKey))
				{
					tracer_.Info("User registration of {0} succeeded", userId);
					return WebServiceStatus.Success;
				}
				else
				{
					tracer_.Warning("User registration of {0} failed", userId);
					return WebServiceStatus.GeneralError;
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed to handle User Registration request made by user {0} (RetryLater)", userId);
				return WebServiceStatus.RetryLater;
			}
		}

		private WebServiceStatus HandleUpdateMachineID_(int clientVersion, string oldMachineId, string oldMachineIdToken, string newMachineId, out string newMachineIdToken, out string symmetricKey)
		{
			newMachineIdToken = null;
			symmetricKey = null;

			// All three inputs are required; the new token is not an input because it comes back
			// from the manager.
			if (oldMachineId == null || newMachineId == null || oldMachineIdToken == null)
			{
				tracer_.Warning("Update Machine ID is denied (InvalidArgument) due to null MachineId or Token");
				return WebServiceStatus.InvalidArgument;
			}

			try
			{
				//
				// transform machine names if needed
				//
				oldMachineId = nameTransformer_.Replace(oldMachineId);
				newMachineId = nameTransformer_.Replace(newMachineId);

				tracer_.Info("Update Machine Id from: {0} to: {1}", oldMachineId, newMachineId);

				// The manager takes the old token by ref and may replace it. The value is copied
				// back before res is checked, so on a false result the caller gets whatever token
				// the manager left there, which may be the old one.
				string newToken = oldMachineIdToken;
				bool res = authenticationMng_.UpdateMachineID(oldMachineId, ref newToken, newMachineId, out symmetricKey);
				newMachineIdToken = newToken;

				if (res)
				{
					tracer_.Info("Successfully updated machine ID from {0} to {1}", oldMachineId, newMachineId);
					return WebServiceStatus.Success;
				}
				else
				{
					tracer_.Warning("Failed to update machine ID from {0} to {1}", oldMachineId, newMachineId);
					return WebServiceStatus.GeneralError;
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed to handle Update Machine ID request from {0} to {1} (RetryLater)", oldMachineId, newMachineId);
				return WebServiceStatus.RetryLater;
			}
		}

		#endregion
	}
}
