/*
 * Collects the data that an ERAS server holds about a host and shapes it into an ErasProfile. The
 * constructor builds five service proxies once, using the configured server address and the domain
 * credentials from dbConfig: a SOAP proxy, plus WCF proxies for the ERAS, profile, BitLocker and
 * BIOS services. Every later call reuses these proxies. GetErasDetails first fetches the host
 * platform over SOAP, then the profile, and then fills the BIOS, BitLocker, TPM and trusted-drive
 * sections in that order. Errors from the BIOS and BitLocker service calls only leave their
 * section unfilled, while any other exception makes the whole result null. CheckConnection,
 * BeginRetrieveLatestInfo and IsRetrieveLatestInfoFinished turn their failures into
 * SOperationAbortedException with an error code.
 */
namespace Caltavex.ErasIntegration
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Net;
	using System.Reflection;
	using System.Security.Principal;
	using System.Text;
	using System.Xml;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Security;

    using Caltavex.Utils.Config;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Trace;

    using Wave.Eras;
    using Wave.Eras.Data;
    using Admin.App.ErasIntegration;

	public class ErasDataFetcher : IErasDataFetcher
	{
		/// <summary>
		/// Bound to the prefix "eras" for every XPath query on the BIOS and BitLocker XML; elements
		/// in any other namespace do not match, and SelectSingleNode then returns null, so the
		/// following .InnerText throws.
		/// </summary>
		private const string ERAS_NAMESPACE = @"http://www.galnotix.com/2006/XMLSchema/ErasService";
        private const string ERAS_SOAP_WEB_SERVICE_URL_FORMAT = "http://{0}/ERAS/Service.asmx";
		private const string ERAS_SERVICE_URL_FORMAT = "http://{0}/ERASWCFService/ErasService.svc";
		private const string PROFILE_SERVICE_URL_FORMAT = "http://{0}/ERASWCFService/ProfileService.svc";
		private const string BITLOCKER_SERVICE_URL_FORMAT = "http://{0}/ERASWCFService/BitLockerService.svc";
		private const string BIOS_SERVICE_URL_FORMAT = "http://{0}/ERASWCFService/BiosService.svc";
		/// <summary>
		/// Joined with the configured domain to form the UPN that each WCF endpoint expects the
		/// service to run as, for example "erasservice@CORP".
		/// </summary>
		private const string ERAS_SERVICE_ACC_NAME = "erasservice";
		/// <summary>
		/// Passed to Ping.Send as its timeout, which that API reads in milliseconds, so the echo
		/// reply must arrive within 120 ms.
		/// </summary>
		private const int PING_TIMEOUT = 120;
		private BitLockerServiceClient bitLockerServiceClient_;
		private BiosServiceClient biosServiceClient_;
        private ErasWebServiceSoapClient soapErasServiceClient_;
		private ErasServiceClient erasServiceClient_;
		private ProfileServiceClient profileServiceClient_;
		/// <summary>
		/// Holds the keys "domainUserName", "domainUserPassword" and "domainUserDomain", which
		/// InitializeProxies_ reads to build both the credential and the identities.
		/// </summary>
		private readonly Utils.Config.IConfiguration dbConfig_;
		private readonly Tracer tracer_;
		private readonly ErasIntegrationConfig erasConfig_;

        /// <summary>
        /// Builds the proxies but makes no service call, so a wrong address or bad credentials show
        /// up only on the first request or in CheckConnection.
        /// </summary>
        public ErasDataFetcher(Utils.Config.IConfiguration dbConfig, ErasIntegrationConfig erasConfig)
        {
            tracer_ = TracerFactory.GetTracer(typeof(ErasDataFetcher));
            dbConfig_ = dbConfig;
            erasConfig_ = erasConfig;

            // Has to run after dbConfig_ and tracer_ are assigned, because InitializeProxies_
            // reads the config and writes to the trace.
            InitializeProxies_(erasConfig.Address);

            tracer_.Info("Attempting to fetch ERAS config");
        }

        /// <summary>
        /// Returns null in two cases: the SOAP service has no platform for the host, or any
        /// exception escapes the steps below. A caller therefore cannot tell an unknown host from a
        /// failure without looking at the trace.
        /// </summary>
        public ErasProfile GetErasDetails(string hostName)
        {
            try
            {
                tracer_.Info("Getting ERAS data for {0}", hostName);
                tracer_.Info("Getting host from SOAP ERAS Service");
                ErasHost erasHost = soapErasServiceClient_.GetPlatform(hostName);
                if (erasHost == null)
                {
                    tracer_.Info("No eras info - skipping");
                    return null;
                }

                tracer_.Info("Getting profile from WCF Profile Service");
                // A null profile is not checked; its NetBootGuid access below would throw, and the
                // catch would turn that into a null result.
                Profile erasProfile = profileServiceClient_.GetProfile(hostName);
                ErasProfile profile = new ErasProfile(hostName);
                // The |= can only set Active to true when a TPM was detected; it never clears
                // whatever value the ErasProfile constructor gave it.
                profile.Active |= !erasHost.TpmNotDetected;
                profile.LastAccessTime = erasHost.LastConnectTime;
                // NetBootGuid is a nullable Guid, stored in its default string form, or as an
                // empty string when the profile has none.
                profile.NetBootGuid = erasProfile.NetBootGuid.HasValue ? erasProfile.NetBootGuid.Value.ToString() : string.Empty;
                // FetchBIOS_ and FetchBitLocker_ make their own service calls and swallow failures
                // of those calls. FetchTPM_ and FetchTrustedDrives_ read only erasHost. An
                // exception from parsing in any of the four still ends here in the catch.
                FetchBIOS_(erasHost, profile);
                FetchBitLocker_(erasHost, profile);
                FetchTPM_(erasHost, profile);
                FetchTrustedDrives_(erasHost, profile);

                return profile;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "failed to get eras data for computer {0} - skipping", hostName);
            }
            return null;

		}
		
		[Throws(Errors.ConnectToErasFailed, "Failed to connect with ERAS server")]
		public void CheckConnection()
		{
			// Gathers three failure paths into a single throw: the ping fails, the server reports
			// it is not ERAS, or a call throws.
			bool succeeded = true;
			
			try
			{
				tracer_.Info( "Validating connection with ERAS server {0}", erasConfig_.Address);
				// The ping runs first, and else-if skips the SOAP IsERAS call when the host does
				// not answer.
				if (!Ping_(erasConfig_.Address))
				{
					succeeded = false;
					tracer_.Error("Failed to validate ERAS server connection for {0}", erasConfig_.Address);
				}
                else if (soapErasServiceClient_.IsERAS() == false)
                {
                    // The host answered the ping, but the SOAP service said it is not an ERAS
                    // server.
                    succeeded = false;
                    tracer_.Error("Failed to validate ERAS server connection for {0}",
                        erasConfig_.Address);
                }
			}
			catch (Exception exc)
			{
				succeeded = false;
				tracer_.Error(exc, "Failed to validate ERAS server connection for {0}", erasConfig_.Address);
			}
			if (!succeeded)
				throw new SOperationAbortedException(Errors.ConnectToErasFailed, "Failed to connect with ERAS server");
			

		}
		
		/// <summary>
		/// Returns RefreshProfile's result unchanged. Any exception is logged and replaced by
		/// ConnectToErasFailed, so the original exception survives only in the trace.
		/// </summary>
		public int BeginRetrieveLatestInfo(string hostName)
		{
			try
			{
				return profileServiceClient_.RefreshProfile(hostName);
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "Failed to refresh ERAS profile for {0}", hostName);
				throw new SOperationAbortedException(Errors.ConnectToErasFailed, "Failed to connect with ERAS server");
			}
		}

		[Throws(Errors.RetrievingRefreshErasProfileOperationStatusFailed, 
			"An error occurred while trying to retrieve refresh ERAS profile operation status")]
		public bool IsRetrieveLatestInfoFinished(int operationId, out string errorMessage)
		{
			try
			{
				// Assigned first so that the out parameter is set on every normal return; the
				// exception path rethrows and never returns it.
				errorMessage = string.Empty;
				PostponedOperationStatus status;
				// One call yields both the finished flag and, through the out parameter, the
				// status.
				bool isFinished = erasServiceClient_.IsPostponedOperationCompleted(out status, operationId);
				// Called only for operations that are finished but did not succeed.
				// GetPostponedOperationException is expected to throw, and the text from
				// exc.GetMessage() becomes errorMessage. If the call returns normally,
				// errorMessage stays empty.
				if (isFinished && status != PostponedOperationStatus.Succeeded)
				{
					try
					{
						erasServiceClient_.GetPostponedOperationException(operationId);
					}
					catch (Exception exc)
					{
						errorMessage = exc.GetMessage();
					}
				}
				// Only reports whether the operation finished; the outcome is signalled through
				// errorMessage, never through the return value.
				return isFinished;
			}
			catch (Exception exc)
			{
				// Any failure, including one in IsPostponedOperationCompleted, becomes
				// RetrievingRefreshErasProfileOperationStatusFailed.
				tracer_.Error(exc, "Failed to retrieve refresh ERAS profile operation status");
				throw new SOperationAbortedException(Errors.RetrievingRefreshErasProfileOperationStatusFailed,
					"An error occurred while trying to retrieve refresh ERAS profile operation status");
			}

		}

        private void InitializeProxies_(string serverName)
        {
            tracer_.Info("Initializing ERAS proxies for server: {0}", serverName);
            string url = string.Format(ERAS_SOAP_WEB_SERVICE_URL_FORMAT, serverName);
            string erasServiceUrl = string.Format(ERAS_SERVICE_URL_FORMAT, serverName);
            string profileServiceUrl = string.Format(PROFILE_SERVICE_URL_FORMAT, serverName);
            string bitLockerServiceUrl = string.Format(BITLOCKER_SERVICE_URL_FORMAT, serverName);
            string biosServiceUrl = string.Format(BIOS_SERVICE_URL_FORMAT, serverName);
            string userName = (string)this.dbConfig_["domainUserName"];
            string password = (string)this.dbConfig_["domainUserPassword"];
            string domainName = (string)this.dbConfig_["domainUserDomain"];
            // With domain "CORP" and user "admin", this gives "erasservice@CORP" as the expected
            // service identity and "admin@CORP" as the original caller in the header.
            string erasServiceUserName = string.Format("{0}@{1}", ERAS_SERVICE_ACC_NAME, domainName);
            string userServicePrincipalName = string.Format("{0}@{1}", userName, domainName);

            tracer_.Info("Setting original caller to: {0} and eras service to: {1}", userServicePrincipalName, erasServiceUserName);
            // One credential object is shared by all five proxies, so they all authenticate as the
            // same domain account.
            NetworkCredential nwCreds = new NetworkCredential(userName, password, domainName);

            // The SOAP proxy gets a basic HTTP binding of its own; the four WCF proxies share the
            // generic helper, which is always called here with addCustomBehavior true.
            InitializeSoapProxy_(url, nwCreds);
            this.erasServiceClient_ = InitializeServiceProxy_<ErasServiceClient>(erasServiceUrl, true, nwCreds,
                erasServiceUserName, userServicePrincipalName, serverName, domainName);
            this.bitLockerServiceClient_ = InitializeServiceProxy_<BitLockerServiceClient>(bitLockerServiceUrl, true, nwCreds,
                erasServiceUserName, userServicePrincipalName, serverName, domainName);
            this.profileServiceClient_ = InitializeServiceProxy_<ProfileServiceClient>(profileServiceUrl, true, nwCreds,
                erasServiceUserName, userServicePrincipalName, serverName, domainName);
            this.biosServiceClient_ = InitializeServiceProxy_<BiosServiceClient>(biosServiceUrl, true, nwCreds,
                erasServiceUserName, userServicePrincipalName, serverName, domainName);

		}

	    /// <summary>
	    /// Authenticates the caller through Windows HTTP authentication on the plain http URL, with
	    /// no message-level security, and stores the result in soapErasServiceClient_.
	    /// </summary>
	    private void InitializeSoapProxy_(string url, NetworkCredential nwCreds)
	    {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
            binding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Windows;

            this.soapErasServiceClient_ = new ErasWebServiceSoapClient(binding, new EndpointAddress(url));
            // The Windows credential is what the .NET HTTP transport uses; the user name
            // credential set below serves Mono, as the existing note says.
            this.soapErasServiceClient_.ClientCredentials.Windows.ClientCredential = nwCreds;
            // Mono's HTTP transport takes the account of Windows (Negotiate) authentication from
            // the user name credential.
            this.soapErasServiceClient_.ClientCredentials.UserName.UserName = nwCreds.UserName;
            this.soapErasServiceClient_.ClientCredentials.UserName.Password = nwCreds.Password;
	    }

	    /// <summary>
	    /// T is unconstrained, so its shape is checked only at run time. It needs a public
	    /// constructor taking a Binding and an EndpointAddress, and public ClientCredentials and
	    /// Endpoint properties; if any is missing, reflection throws MissingMethodException.
	    /// </summary>
	    private static T InitializeServiceProxy_<T>(string url, bool addCustomBehavior, NetworkCredential nwCreds, string erasServiceEndpointIdentity,
            string erasOriginalCallerIdentity, string serverHost, string adminUserDomain)
	    {
            // By default: Windows message security with service-credential negotiation and a
            // security context, plus an ordered reliable session.
            WSHttpBinding binding = new WSHttpBinding();
            binding.Security.Mode = SecurityMode.Message;
            binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            binding.Security.Message.NegotiateServiceCredential = true;
            binding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
            binding.Security.Message.EstablishSecurityContext = true;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
            binding.Security.Transport.Realm = string.Empty;

            binding.ReliableSession.Enabled = true;
            binding.ReliableSession.Ordered = true;
            // Ten minutes (0 h, 10 min, 0 s) with no traffic are allowed before the reliable
            // session is given up.
            binding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
            // Mono's WCF has neither Windows message security nor reliable sessions (it makes no
            // channel of that shape): there the proxies send the same SOAP 1.2 requests without
            // them, and without the transaction flow channel, which leaves a transaction open on
            // the calling thread (the database connections then enlist in it).
            Binding channelBinding = binding;
            if (Utils.EnvironmentUtils.IsMonoRuntime())
            {
                // These changes must come before the CustomBinding is built, because it takes the
                // binding elements the WSHttpBinding creates at that moment; settings changed
                // afterwards would not reach the custom binding.
                binding.Security.Mode = SecurityMode.None;
                binding.ReliableSession.Enabled = false;
                CustomBinding custom = new CustomBinding(binding);
                custom.Elements.Remove<TransactionFlowBindingElement>();
                channelBinding = custom;
            }

            // The UPN identity is the account the client expects the service to authenticate as
            // during Windows negotiation.
            EndpointAddress address = new EndpointAddress(new Uri(url),
                                                            EndpointIdentity.CreateUpnIdentity(erasServiceEndpointIdentity));
            // Arguments are matched to a constructor by their run-time types; both WSHttpBinding
            // and CustomBinding derive from Binding, so the same constructor is found in both
            // cases (see BiosServiceClient).
            T serviceClient = (T)Activator.CreateInstance(typeof(T), channelBinding, address);

            // Read through reflection because the unconstrained T exposes no members at compile
            // time; the same credential as the SOAP proxy is set.
            ClientCredentials cred = (ClientCredentials)typeof(T).InvokeMember("ClientCredentials", System.Reflection.BindingFlags.GetProperty, null, serviceClient, null);
            cred.Windows.ClientCredential = nwCreds;

            if (addCustomBehavior)
            {
                // The header carries the admin domain, the ERAS server host and the caller UPN;
                // ErasBehavior receives it and is attached to this endpoint only.
                ErasServiceHeader header = new ErasServiceHeader();
                header.DomainName = adminUserDomain;
                header.HostName = serverHost;
                header.OriginateCaller = erasOriginalCallerIdentity;

                ServiceEndpoint endpoint = (ServiceEndpoint)typeof(T).InvokeMember("Endpoint", System.Reflection.BindingFlags.GetProperty, null, serviceClient, null);
                endpoint.Behaviors.Add(new ErasBehavior(header));
            }
            return serviceClient;
	    }

	    /// <summary>
	    /// Queries with host.FullName, not the name passed to GetErasDetails. A failed call or a
	    /// null reply leaves BIOSData as it was, but XML parsing is unguarded: a missing element
	    /// throws into GetErasDetails.
	    /// </summary>
	    private void FetchBIOS_(ErasHost host, ErasProfile profile)
		{
			tracer_.Info("Getting BIOS data from WCF ERAS");
		    Bios bios;
		    try
		    {
		        bios = biosServiceClient_.GetBios(host.FullName);
		    }
		    catch (Exception exc)
		    {
                tracer_.Error(exc, "Failed to retrieve BIOS information");
                return;
		    }

            if (bios == null)
            {
                tracer_.Info("No BIOS info returned");
                return;
            }
		    tracer_.Info("Fetched BIOS info successfully");

			// The namespace manager must use the name table of the document that owns bios.Data
			// for the prefixed XPath below to resolve.
			XmlNamespaceManager nspm = new XmlNamespaceManager(bios.Data.OwnerDocument.NameTable);
			nspm.AddNamespace("eras", ERAS_NAMESPACE);

			profile.BIOSData = new ErasBIOSData();
			// IsManaged is set to true whenever the service returned BIOS data.
			profile.BIOSData.IsManaged = true;
			profile.BIOSData.Manufacturer = bios.Data.SelectSingleNode("eras:Manufacturer", nspm).InnerText;
			profile.BIOSData.Name = bios.Data.SelectSingleNode("eras:Name", nspm).InnerText;
			profile.BIOSData.SMBiosVersion = bios.Data.SelectSingleNode("eras:SMVersion", nspm).InnerText;
			profile.BIOSData.Version = bios.Data.SelectSingleNode("eras:Version", nspm).InnerText;

		}

		/// <summary>
		/// An empty drive array still creates an empty BitLockerData section. Each BitLockerVolume
		/// element becomes one Drive entry, so a disk with no volumes adds nothing and a disk with
		/// two volumes adds two.
		/// </summary>
		private void FetchBitLocker_(ErasHost host, ErasProfile profile)
		{
			tracer_.Info("Fetching BitLocker data");
			DiskDrive[] disks;
			try
			{
				disks = bitLockerServiceClient_.GetDrives(host.FullName);
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "Failed to retrieve BitLocker information");
				return;
			}
			if (disks == null)
			{
				tracer_.Info("No BitLocker info returned");
				return;
			}
			tracer_.Info("Fetched BitLocker info successfully");
			profile.BitLockerData = new ErasBitLockerData();
			foreach (DiskDrive drive in disks)
			{
				XmlNamespaceManager nspm = new XmlNamespaceManager(drive.Data.OwnerDocument.NameTable);
				nspm.AddNamespace("eras", ERAS_NAMESPACE);
				// Keeps the text after the last backslash, so "\\.\PHYSICALDRIVE0" gives
				// "PHYSICALDRIVE0"; with no backslash, LastIndexOf returns -1 and Substring(0)
				// keeps the whole id.
				int index = drive.WinDeviceId.LastIndexOf('\\');
				string diskId = drive.WinDeviceId.Substring(index + 1);
				string model = drive.Data.SelectSingleNode("eras:Model", nspm).InnerText;
				XmlNodeList volumes = drive.Data.SelectNodes("eras:Volumes/eras:BitLockerVolume", nspm);
				foreach (XmlNode vol in volumes)
				{
					ErasBitLockerData.Drive erasDrive = profile.BitLockerData.AddDrive();
					// Convert.ToBoolean accepts "True" or "False" in any case. A missing attribute
					// or any other text throws out of this method and ends the whole lookup in
					// GetErasDetails.
					erasDrive.AutoUnlockEnabled =
                        Convert.ToBoolean(vol.Attributes["AutoUnlock"].Value);
					erasDrive.Disk = diskId;
					// Every volume starts out as encrypted; the two steps below can only clear the
					// flag.
					erasDrive.Encrypted = true;
                    
                    try
                    {
                        // Enum.Parse accepts a member name or a numeric string. The bare catch
                        // also covers a missing attribute, so an unreadable status counts as not
                        // encrypted.
                        var bitLockerConversionStatus = (ErasBitLockerData.Drive.BitLockerConversionStatus)Enum.Parse(typeof(ErasBitLockerData.Drive.BitLockerConversionStatus),
                            vol.Attributes["ConversionStatus"].Value);
                                                                                                        
                        switch (bitLockerConversionStatus)
                        {
                            //Drive is decrypted
                            case ErasBitLockerData.Drive.BitLockerConversionStatus.FullyDecrypted:
                            //Drive is not decrypted as it pause by either PIN request or user request 
                            case ErasBitLockerData.Drive.BitLockerConversionStatus.DecryptionPaused:
                            //Drive was Encrypting
                            case ErasBitLockerData.Drive.BitLockerConversionStatus.FullyEncryptionPaused:
                                erasDrive.Encrypted = false;
                                break;
                            default:
                                break;
                        }
                    }
                    catch
                    {
                        tracer_.Warning("Error while getting ConversionStatus.");
                        erasDrive.Encrypted = false;
                    }

                    try
                    {
                        // Empty or unrecognized text raises ArgumentException and maps to
                        // UnknownEncryption. The attribute itself must be present, because a
                        // missing one fails before Enum.Parse and neither catch handles that.
                        erasDrive.EncryptionMethod =
                            (ErasBitLockerData.Drive.EncryptionMethods)Enum.Parse(typeof(ErasBitLockerData.Drive.EncryptionMethods),
                            vol.Attributes["EncryptionMethod"].Value);
                    }
                    catch (ArgumentNullException)
                    {
                        tracer_.Warning("Encryption mathod is null");
                        erasDrive.EncryptionMethod = ErasBitLockerData.Drive.EncryptionMethods.UnknownEncryption;
                    }
                    catch (ArgumentException)
                    {
                        tracer_.Warning("Encryption mathod is unexpected: {0}", vol.Attributes["EncryptionMethod"].Value);
                        erasDrive.EncryptionMethod = ErasBitLockerData.Drive.EncryptionMethods.UnknownEncryption;
                    }
					erasDrive.IsSystem = Convert.ToBoolean(vol.Attributes["IsOSVolume"].Value);
					erasDrive.Model = model;
					erasDrive.Serial = drive.Data.SelectSingleNode("eras:SerialNumber", nspm).InnerText;
					// Capacity and FreeSpace must be numeric text that fits in an Int64; anything
					// else throws into GetErasDetails.
					erasDrive.Size = Convert.ToInt64(vol.Attributes["Capacity"].Value);
                    erasDrive.FreeSpace = Convert.ToInt64(vol.Attributes["FreeSpace"].Value);
					erasDrive.Volume = vol.Attributes["VolumeLetter"].Value;
				}
			}
		}

        /// <summary>
        /// Unlike the other sections, TPMData is always created, even when the host has no TPM
        /// profile, so callers always find a TPM section. host.ErasProfile itself is used without a
        /// null check.
        /// </summary>
        private void FetchTPM_(ErasHost host, ErasProfile profile)
		{
			tracer_.Info("Filling TPM data");
			profile.TPMData = new ErasTPMData();
			if (host.ErasProfile.TpmProfile == null)
			{
				tracer_.Info("No TPM data");
				return;
			}
			// A null state flag is read as false.
			profile.TPMData.Activated = host.IsActivated ?? false;
			profile.TPMData.Enabled = host.IsEnabled ?? false;
			profile.TPMData.Owned = host.IsOwned ?? false;

			// Unknown hosts keep the three flags but get no vendor, version or user data.
			if (host.IsUnknown)
			{
				tracer_.Info("Unknown TMP host");
				return;
			}
			profile.TPMData.TPMVendor = host.ErasProfile.TpmProfile.ManufacturerVersionInfo;
			profile.TPMData.TPMVersion = host.ErasProfile.TpmProfile.ManufacturerVersion;

			if (host.ErasProfile.TssProfile != null)
			{
				profile.TPMData.TSSVendor = host.ErasProfile.TssProfile.ManufacturerVersionInfo;
				profile.TPMData.TSSVersion = host.ErasProfile.TssProfile.ManufacturerVersion;
			}
			// An owner with a non-empty logon name is added first with Owner true; every entry in
			// Users then follows with Owner false.
			if (host.ErasProfile.Owner != null && host.ErasProfile.Owner.LogonName.Length != 0)
			{
				ErasUserList.User owner = profile.TPMData.AddUser();
				owner.Name = host.ErasProfile.Owner.LogonName;
				owner.Owner = true;
			}
			if (host.ErasProfile.Users != null && host.ErasProfile.Users.Length > 0)
			{
				//add users
				for (int i = 0; i < host.ErasProfile.Users.Length; i++)
				{
					ErasUserList.User user = profile.TPMData.AddUser();
					user.Name = host.ErasProfile.Users[i].LogonName;
					user.Owner = false;
				}
			}

		}

		/// <summary>
		/// The section stays unset when the host reports no FDE drives, which differs from
		/// FetchTPM_. An uninitialized drive gets only its identity, firmware and flag fields, with
		/// AuthenticationFactor None.
		/// </summary>
		private void FetchTrustedDrives_(ErasHost host, ErasProfile profile)
		{
			tracer_.Info("Filling Trusted Drives info");
			if (host.FdeDrives == null || host.FdeDrives.Length == 0)
			{
				tracer_.Info("No info available");
				return;
			}
			profile.TrustedDrivesData = new ErasTrustedDriveData();
			foreach (ArrayOfFdeDriveFdeDrive drive in host.FdeDrives)
			{
				ErasTrustedDriveData.Drive tdDrive = profile.TrustedDrivesData.AddDrive();
				int index = drive.DeviceId.LastIndexOf('\\');
				string diskId = drive.DeviceId.Substring(index + 1);
				tdDrive.DisplayName = diskId;
				// Trailing semicolons are trimmed, so "ModelX;;" becomes "ModelX".
				tdDrive.Model = drive.Model.TrimEnd(new[] { ';' });
				tdDrive.Serial = drive.SerialNumber.TrimEnd(new[] { ';' });
				tdDrive.DriveFirmware = drive.FirmwareRevision;
				tdDrive.SecurityFirmware = drive.SecurityFirmwareRevision;
				tdDrive.FullMBRMeasurement = drive.EnableFullMbrMeasurement;
				tdDrive.TempUserPasswordAllowed = drive.AllowTempUserPassword;
                tdDrive.AuthenticationFactor = ErasTrustedDriveData.Drive.AuthenticationFactors.None;
                if (drive.Initialized)
				{
					tdDrive.PreBootVersion = drive.MbrVersion;
					tdDrive.ExtendedUserAccountEnabled = drive.ExtendedUserAccount;
					tdDrive.LockingEnabled = drive.SecurityEnabled;
					// The plain RecoveryMethod is used when the drive lacks CRRP2 support or its
					// TdmMofVersion starts with "4.0", as in "4.0.12". Otherwise the preferred
					// methods are used, and only that branch sets UserRecoveryMethod.
					if (!drive.SupportCRRP2 || (!string.IsNullOrEmpty(drive.TdmMofVersion) && drive.TdmMofVersion.StartsWith("4.0")))
					{
						tdDrive.DriveRecoveryMethod = GetDriveRecoveryMethod_(drive.RecoveryMethod);
					}
					else
					{
						tdDrive.DriveRecoveryMethod = GetDriveRecoveryMethod_(drive.PreferredRecoveryMethod);
                        tdDrive.UserRecoveryMethod = drive.PreferredUserRecoveryMethod ==
                                                        RecoveryMethod.Super2Recovery ?
                                                        ErasTrustedDriveData.Drive.RecoveryMethods.Super2Recovery :
                                                        ErasTrustedDriveData.Drive.RecoveryMethods.NoRecovery;
					}
					// Users go into the list shared across the whole TrustedDrivesData section,
					// not a per-drive list; a user is marked owner when its Sid equals the drive's
					// OwnerSid.
					if (drive.Users != null && drive.Users.Length > 0)
					{
						foreach (User user in drive.Users)
						{
							var tdUser = profile.TrustedDrivesData.AddUser();
							tdUser.Name = user.UserName;
							tdUser.Owner = user.Sid == drive.OwnerSid;
						}
					}
		    
				    // The match is exact and case-sensitive: "PWD" maps to Password and "PKI" to
				    // SmartCard, and any other value keeps the None set above.
				    if (!string.IsNullOrEmpty(drive.AuthenticationFactors))
					{
                        switch (drive.AuthenticationFactors)
						{
							case "PWD":
                                tdDrive.AuthenticationFactor = ErasTrustedDriveData.Drive.AuthenticationFactors.Password;
								break;
							case "PKI":
                                tdDrive.AuthenticationFactor = ErasTrustedDriveData.Drive.AuthenticationFactors.SmartCard;
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Unmatched values fall into the default branch, which returns NoRecovery just like an
		/// explicit NoRecovery.
		/// </summary>
		private static ErasTrustedDriveData.Drive.RecoveryMethods GetDriveRecoveryMethod_(RecoveryMethod recoveryMethod)
		{
            ErasTrustedDriveData.Drive.RecoveryMethods driveRecoveryMethod;
			switch (recoveryMethod)
			{
				case RecoveryMethod.LegacyRecovery:
                    driveRecoveryMethod = ErasTrustedDriveData.Drive.RecoveryMethods.LegacyRecovery;
					break;
				case RecoveryMethod.SuperRecovery:
                    driveRecoveryMethod = ErasTrustedDriveData.Drive.RecoveryMethods.SuperRecovery;
					break;
				case RecoveryMethod.Super2Recovery:
                    driveRecoveryMethod = ErasTrustedDriveData.Drive.RecoveryMethods.Super2Recovery;
					break;
				case RecoveryMethod.NoRecovery:
                    driveRecoveryMethod = ErasTrustedDriveData.Drive.RecoveryMethods.NoRecovery;
                    break;
				default:
                    driveRecoveryMethod = ErasTrustedDriveData.Drive.RecoveryMethods.NoRecovery;
					break;
			}
			return driveRecoveryMethod;
		}

        /// <summary>
        /// Returns true only for IPStatus.Success. Any exception, such as a name that cannot be
        /// resolved, gives false, so a host that does not answer ICMP fails CheckConnection even if
        /// its HTTP services respond.
        /// </summary>
        private static bool Ping_(string hostAddress)
        {
            try
            {
                System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
                options.DontFragment = true;

                // Create a buffer of 32 bytes of data to be transmitted.
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                // ASCII encodes one byte per character, so the 32 characters give the 32-byte
                // payload.
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                System.Net.NetworkInformation.PingReply reply = pingSender.Send(hostAddress, PING_TIMEOUT, buffer, options);
                return reply.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch
            {
                return false;
            }
        }
    }
}
