/*
 * Serves one-time-password initialization requests from client machines by handing them to a
 * configured OTP manager. The first instance built in an application domain sets up tracing and
 * reads a shared configuration from app settings. A tracer, a machine-name transformer and the
 * managers are then taken from that configuration, and later instances reuse it.
 * InitOTPAuthenticated checks the machine's registration before delegating to InitOTP. Both
 * methods return a configured override status instead of doing any work when one is set, and OTP
 * manager failures are logged and reported as RetryLater.
 */
using System;
using System.Security.Cryptography;

using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using static Caltavex.Utils.TextUtils;

using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex.Backend.Server.OTP {
	/// <exclude/>
	public class OTPWebServiceLogic {

		public const string AppSettingsConfigurationKey = "OTPWebService_IConfiguration";

      #region Singleton implementation

      private static object lock_ = new object();
      /// <summary>
      /// Assigned last in the constructor, so a non-null value also means tracer_ and
      /// nameTransformer_ are set; volatile lets the unlocked fast-path check see that write.
      /// </summary>
      private static volatile IConfiguration configuration_ = null;

      private static Tracer tracer_ = null;
      private static RegexSearchReplace nameTransformer_ = null;

		/// <summary>
		/// Double-checked locking: the unlocked test skips the lock once setup is done, and the
		/// test inside the lock stops a thread that waited from initializing a second time.
		/// </summary>
		public OTPWebServiceLogic() {

         //following operation is performed once per application domain
         if (null != configuration_) {
            return;
         }
         lock (lock_) {
            if (null != configuration_) {
               return;
            }

            IConfiguration configuration = null;
            try {
               TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, true);
               // Read Configuration object
               configuration = WebServiceUtils.GetConfigurationFromAppSettings(AppSettingsConfigurationKey);
               tracer_ = ((Tracer)(configuration[ConfigItems.Tracer]));
               nameTransformer_ = (RegexSearchReplace)configuration[ConfigItems.MachineNameTransformer];
               tracer_.Info("OTPWebServiceLogic initialized");
               configuration_ = configuration;
            } catch {
               if (null != configuration) {
                  configuration.Dispose();
               }
               throw;
            }
         }
      }
      #endregion

      static OTPWebServiceLogic() {
			// Enables persisting keys and certificates in machine store
			RSACryptoServiceProvider.UseMachineKeyStore = true;
		}
      public Caltavex.Common.WebServiceStatus InitOTPAuthenticated(string clientId, string clientToken,

			out byte[] period1PwdHash,

			out byte[] period2PwdHash,

			out byte[] period3PwdHash,

			out byte[] period4PwdHash,

			out byte[] period5PwdHash,

			out int sequenceLength,

			out int reInit) {

			// Out parameters must be assigned on every return path, so the override,
			// failed-validation and error returns all hand back zeros and nulls.
			sequenceLength = reInit = 0;

			period1PwdHash = period2PwdHash = period3PwdHash = period4PwdHash = period5PwdHash = null;

			if (configuration_.HasItem(ConfigItems.OverrideServiceBehavior)) {
            return (Caltavex.Common.WebServiceStatus)configuration_[ConfigItems.OverrideServiceBehavior];
			}
			// Later steps see the transformed name: the registration check uses it, and InitOTP
			// receives it and applies the transformer to it once more.
			clientId = nameTransformer_.Replace(clientId); 
			// The token is validated against a machine registration; a false result returns
			// MachineAuthenticationFailed without reaching the OTP manager.
			if (!((IAuthenticationManager)configuration_[ConfigItems.AuthenticationManager]).ValidateRegistration(clientId, clientToken, AuthenticatorType.Machine)) {
				return WebServiceStatus.MachineAuthenticationFailed;
			}
			return InitOTP(clientId, out period1PwdHash, out period2PwdHash, out period3PwdHash, out period4PwdHash, out period5PwdHash, out sequenceLength, out reInit);
		}

      public Caltavex.Common.WebServiceStatus InitOTP(string clientId,

			out byte[] period1PwdHash,

			out byte[] period2PwdHash,

			out byte[] period3PwdHash,

			out byte[] period4PwdHash,

			out byte[] period5PwdHash,

			out int sequenceLength,

			out int reInit) {

			sequenceLength = reInit = 0;

			period1PwdHash = period2PwdHash = period3PwdHash = period4PwdHash = period5PwdHash = null;

			if(configuration_.HasItem(ConfigItems.OverrideServiceBehavior)) {
            return (WebServiceStatus)configuration_[ConfigItems.OverrideServiceBehavior];
			}
			clientId = nameTransformer_.Replace(clientId);
			tracer_.Info("Handling InitOTP request by '{0}'",clientId);

         try {
            // A configuration item that is not an IOTPManager yields null here, and the resulting
            // exception on the next call is caught below and reported as RetryLater.
            IOTPManager otpManager = configuration_[ConfigItems.OTPManager] as IOTPManager;
            otpManager.InitOTP(clientId, out period1PwdHash, out period2PwdHash, out period3PwdHash, out period4PwdHash, out period5PwdHash, out sequenceLength, out reInit);
            return WebServiceStatus.OK;
         } catch (Exception e) {
            tracer_.Error(e, "Failed to handle InitOTP request by {0} (RetryLater)", clientId);
            return WebServiceStatus.RetryLater;
         }
		}

		/// <summary>
		/// String keys used to look up items in the shared configuration object.
		/// </summary>
		public abstract class ConfigItems {
			public const string Tracer = "Tracer";
			public const string OTPManager = "OTPManager";
			public const string AuthenticationManager = "AuthenticationManager";

			public const string ConnectionsLimitInt32 = "connectionsLimit";
			public const string MachineNameTransformer = "MachineNameTransformer";
			public const string OverrideServiceBehavior = "overrideWebServiceBehavior";
		}
	}
}
