/*
 * Turns backend configuration items into the agents' global settings policy body and adjusts each
 * published policy to match. Publish calls ConfigurePolicy_ once per policy. Each call rebuilds a
 * SettingsPolicyBody from the stored globalPolicyBody item, fills it from the other items and
 * writes it back under a modification lock, so every policy after the first starts from the
 * previous call's result. In the same pass the protector body may be rebuilt from the security
 * settings. The reserved settings policy also receives the settings body, together with metadata
 * for the user-visible classification rules, which are read page by page from the definition data
 * source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;

namespace Caltavex.Backend.Server.Policy.Publishing
{
	public class ConfigurationSink : IPublishSink, IDisposable
	{
		#region IDisposable Members

		/// <summary>
		/// There is nothing to release: the only field is a reference that the caller passed in.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// These are the names of configuration items that ConfigurePolicy_ reads. Several of them
		/// are read there through string literals equal to these values (fileShadowingEncryptFiles,
		/// ignorePS2KeyLoggers, ClientProxyConfiguration,
		/// ContentInspectionMaxTextSizeToInspectInKB), so changing a value here does not change
		/// those reads.
		/// </summary>
		public static class ConfigItems
		{
			public const string GlobalPolicyBodyString = "globalPolicyBody";

			public const string EventsRsaConfigString = "eventsRsaConfig";

			public const string StorageSymKeyString64 = "storageSymKey";
			public const string StorageSymKey256String64 = "storageSymKey256";
			public const string StorageInitVectorString64 = "storageInitVector";
			public const string StorageInitVector256String64 = "storageInitVector256";

			public const string DirectoryProviderConfig = "directoryProviderConfig";

			public const string FileShadowingEncryptFilesBoolean =
				"fileShadowingEncryptFiles";

			public const string PasswordRestrictionsXml = "clientPasswordRestrictions";

			public const string IgnorePS2KeyLoggersBoolean = "ignorePS2KeyLoggers";

			public const string ClientProxyConfiguration = "ClientProxyConfiguration";

			#region OTP

			public const string OtpWebServiceURLString = "otpWebServiceURL";
			public const string OtpWebServiceInitOTPURLString = "otpWebServiceInitOTPURL";
			public const string OtpWebServiceInitOTPAuthenticatedURLString =
				"otpWebServiceInitOTPAuthenticatedURL";
			public const string OtpWebServiceCertString = "otpWebServiceCert";

			#endregion OTP

			#region Events

			public const string EventsWebServiceUrlString = "eventsWebServiceUrl";
			public const string EventsWebServiceSubmitLogsUrlString =
				"eventsWebServiceSubmitLogsUrl";
			public const string EventsWebServiceSubmitAlertsUrlString =
				"eventsWebServiceSubmitAlertsUrl";
			public const string EventsWebServiceSubmitAlertsAuthenticatedUrlString =
				"eventsWebServiceSubmitAlertsAuthenticatedUrl";
			public const string EventsWebServiceSubmitLogsAuthenticatedUrlString =
				"eventsWebServiceSubmitLogsAuthenticatedUrl";
			public const string EventsWebServiceCertString = "eventsWebServiceCert";

			#endregion Events

			#region Policy

			public const string PolicyWebServiceUrlString = "policyWebServiceUrl";
			public const string PolicyWebServiceGetMachinePolicyUrlString =
				"policyWebServiceGetMachinePolicyUrl";
			public const string PolicyWebServiceGetUserPolicyUrlString =
				"policyWebServiceGetUserPolicyUrl";
			public const string PolicyWebServiceGetMachinePolicyAuthenticatedUrlString =
				"policyWebServiceGetMachinePolicyAuthenticatedUrl";
			public const string PolicyWebServiceGetUserPolicyAuthenticatedUrlString =
				"policyWebServiceGetUserPolicyAuthenticatedUrl";
			public const string PolicyWebServiceCertString = "policyWebServiceCert";

			#endregion Policy

			#region Authentication

			public const string AuthenticationWebServiceUrlString = "authenticationWebServiceUrl";
			public const string AuthenticationWebServiceRegisterMachineUrlString =
				"authenticationWebServiceRegisterMachineUrl";
			public const string AuthenticationWebServiceRegisterUserUrlString =
				"authenticationWebServiceRegisterUserUrl";
			public const string AuthenticationWebServiceUpdateMachineIDUrlString =
				"authenticationWebServiceUpdateMachineIDUrl";
			public const string AuthenticationWebServiceCertString = "authenticationWebServiceCert";

			#endregion Authentication

			#region SecretExchange

			public const string SecretWebServiceUrlString = "secretWebServiceUrl";
			public const string SecretWebServiceInsertUserSecretUrlString =
				"secretWebServiceInsertUserSecretUrl";
			public const string SecretWebServiceGetUserSecretsUrlString =
				"secretWebServiceGetUserSecretsUrl";
			public const string SecretWebServiceRemoveUserSecretsUrlString =
				"secretWebServiceRemoveUserSecretsUrl";
			public const string SecretWebServiceRemoveAllUserSecretsUrlString =
				"secretWebServiceRemoveAllUserSecretsUrl";
			public const string SecretWebServiceInsertMachineSecretUrlString =
				"secretWebServiceInsertMachineSecretUrl";
			public const string SecretWebServiceGetMachineSecretsUrlString =
				"secretWebServiceGetMachineSecretsUrl";
			public const string SecretWebServiceRemoveMachineSecretsUrlString =
				"secretWebServiceRemoveMachineSecretsUrl";
			public const string SecretWebServiceRemoveAllMachineSecretsUrlString =
				"secretWebServiceRemoveAllMachineSecretsUrl";
			public const string SecretWebServiceCertString = "secretWebServiceCert";

			#endregion SecretExchange

			#region Content Inspection

			public const string ContentInspectionEnabledBoolean = "contentInspectionEnabled";
			public const string ContentInspectionVendorConfigurationXmlString =
				"contentInspectionVendorConfigurationXml";
			public const string ContentInspectionVendorNameString = "contentInspectionVendorName";

			// Port Authority CI provider properties keys
			public const string PortAuthority_VendorName = "Websense";
			public const string PortAuthority_SendOnSlowConnection_PropertyName =
				"PortAuthority_SendOnSlowConnection";
			public const string PortAuthority_SlowConnectionDefinition_PropertyName =
				"PortAuthority_SlowConnectionDefinitionInKbps";
			public const string PortAuthority_MaximumBandwidth_PropertyName =
				"PortAuthority_MaximumBandwidthPercent";

			public const string ContentInspectionMaxTextSizeToInspectInKB =
				"ContentInspectionMaxTextSizeToInspectInKB";

			#endregion Content Inspection

			public const string BlackListSecurityAction = "BlackListSecurityAction";

			public const string HardDiskEncryptionEnabledBoolean =
				"hardDiskEncryptionEnabled";

			public const string MediaEncryptionStatusBoolean = "mediaEncryptionStatus";

			public const string AntiVirusScanEnabled = "AntiVirusScanEnabled";

			#region Data Tunnel

			/// <summary>
			/// The item name differs from the constant's name; its value is published under the
			/// settings key MaxInlineBufferSize.
			/// </summary>
			public const string DataTunnelLargeFilesThresholdBytesInt32 =
				"dataTunnelServerLargeDataThresholdBytes";

			public const string DataTunnelEventSinkWebServiceUrlString =
				"DataTunnelEventSinkWebServiceUrl";

			public const string DataTunnelEventSinkWebServiceCertString =
				"DataTunnelEventSinkWebServiceCert";
			public const string DataTunnelEventSinkWebServiceCertThumbPrintString =
				"DataTunnelEventSinkWebServiceCertThumbPrint";

			public const string DataTunnelDefinitionsDispatcherWebServiceUrlString =
				"DataTunnelDefinitionsDispatcherWebServiceUrl";

			public const string DataTunnelDefinitionsDispatcherWebServiceCertString =
				"DataTunnelDefinitionsDispatcherWebServiceCert";
			public const string DataTunnelDefinitionsDispatcherWebServiceCertThumbPrintString =
				"DataTunnelDefinitionsDispatcherWebServiceCertThumbPrint";

			public const string DataTunnelSessionTimeoutMinutesInt32 =
				"DataTunnelSessionTimeoutMinutes";

			public const string DataTunnelUseBits = "UseBITS";

			#endregion Data Tunnel

			public const string NonSpoolingNetworkPrinterSecurityActionString =
				"NonSpoolingNetworkPrinterSecurityAction";

			public const string ServerHostNames = "ServerHostNames";

			#region unused

			public const string FileShadowingEnabledBoolean =
				"fileShadowingEnabled";

			public const string BlockEnabledBoolean = "blockEnabled";

			public const string ShouldPublishEventsToFolderBoolean =
				"shouldPublishEventsToFolder";

			public const string EventsSubmissionFolder = "eventsSubmissionFolder";

			public const string EventsFolderUserName = "eventsFolderUserName";

			public const string EventsFolderUserPassword = "eventsFolderUserPassword";

			public const string EventsFolderUserDomain = "eventsFolderUserDomain";

			#endregion unused
		}

		/// <summary>
		/// The configuration entry that carries a feature's licence state through the publish: the
		/// feature's name in camel case followed by "Status", as
		/// <see cref="ConfigItems.MediaEncryptionStatusBoolean"/> carries MediaEncryption's.
		/// </summary>
		public static string GetConfigLicensingEntry(ApplicationFeatures feature)
		{
			string name = feature.ToString();
			// An undefined enum value prints as its number, so a value of 7 yields "7Status".
			return char.ToLowerInvariant(name[0]) + name.Substring(1) + "Status";
		}

		/// <summary>
		/// Source of the classification rule definitions; it is read only when the reserved
		/// settings policy is published.
		/// </summary>
		private IDefinitionDataSource defDataSource_;

		public ConfigurationSink(IDefinitionDataSource defDataSource)
		{
			defDataSource_ = defDataSource;
		}

		#region IPublishSink Members

		/// <summary>
		/// Uses the runtime type, so a derived sink reports its own class name.
		/// </summary>
		public string Name
		{
			get { return GetType().Name; }
		}

		public bool IsMandatory
		{
			get { return true; }
		}

		/// <summary>
		/// The dictionary keys are never consulted, and entries are handled in enumeration order.
		/// Each pass reads and rewrites the shared globalPolicyBody item, so the settings written
		/// for one policy are the starting point for the next. An empty dictionary leaves the
		/// configuration untouched.
		/// </summary>
		public void Publish(IConfiguration config,
			DlpPolicy master,
			Dictionary<PolicyTypes, PublishedPolicy> policies,
			CultureInfo targetCulture,
			IConfiguration persist)
		{
			foreach (KeyValuePair<PolicyTypes, PublishedPolicy> kvp in policies)
			{
				ConfigurePolicy_(config, kvp.Value.Policy);
			}
		}

		/// <summary>
		/// Leaves both configurations and the policies unchanged.
		/// </summary>
		public void Unpublish(IConfiguration config,
			DlpPolicy master,
			Dictionary<PolicyTypes, PublishedPolicy> policies,
			IConfiguration persist)
		{
		}

		#endregion IPublishSink Members

		/// <summary>
		/// Works on a local SettingsPolicyBody and stores it in config only at the very end. An
		/// exception before that point, such as a failed cast or an unsupported directory provider,
		/// leaves the stored item as it was. A failure after the protector body has been set still
		/// leaves that change in the policy.
		/// </summary>
		private void ConfigurePolicy_(IConfiguration config, DlpPolicy policy)
		{
			// The stored item must be a string; the direct cast throws InvalidCastException
			// otherwise.
			SettingsPolicyBody globalPolicyBody =
				new SettingsPolicyBody((string)config[ConfigItems.GlobalPolicyBodyString]);

			// Only this item, the next one and publishSettings are checked with HasItem first;
			// every other item is read without that check.
			if (config.HasItem("AppControlConfig"))
			{
				globalPolicyBody[SettingsPolicyBody.ApplicationControlConfiguration] = config["AppControlConfig"];
			}

			// The unboxing cast needs a boxed int exactly, so a boxed long or a numeric string
			// throws InvalidCastException. A value of 512 is stored as "512".
			if (config.HasItem("ContentInspectionMaxTextSizeToInspectInKB"))
			{
				globalPolicyBody[SettingsPolicyProperties.ContentInspectionBuiltInProperties.MaxTextSizeToInspectInKB.ToString()] =
					((int) config["ContentInspectionMaxTextSizeToInspectInKB"]).ToString();
			}

			// The bool cast throws InvalidCastException if the item holds anything other than a
			// boxed bool.
			globalPolicyBody[
				SettingsPolicyProperties.PortsAndDevicesProperties.
				IgnorePS2KeyLoggers.ToString()] = (bool)config["ignorePS2KeyLoggers"];
			globalPolicyBody[
				SettingsPolicyProperties.ConnectionProperties.
				ProxyConfiguration.ToString()] = config["ClientProxyConfiguration"];
			globalPolicyBody[
				SettingsPolicyProperties.PasswordProperties.
				PasswordRestrictionsXml.ToString()] = config[ConfigItems.PasswordRestrictionsXml];

			// The body receives what GetPublicRsaKey returns for the events RSA configuration
			// string, not that string itself.
			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				RsaKeyForEncrypt.ToString()] =
				BasicCryptoUtils.GetPublicRsaKey(
					(string)config[ConfigItems.EventsRsaConfigString]);
			// Convert.ToInt32 accepts a boxed number or a numeric string and returns 0 for null; a
			// value above Int32.MaxValue throws OverflowException. For example, 1048576 is written
			// as "1048576".
			globalPolicyBody[
				"MaxInlineBufferSize"
					] = Convert.ToInt32(
				config[ConfigItems.DataTunnelLargeFilesThresholdBytesInt32]).ToString();

			#region DataTunnel

			// The data tunnel URL and certificate items are copied as stored, with no conversion.
			globalPolicyBody[
				SettingsPolicyProperties.DataTunnelProperties.
				EventSinkWebServiceUrl.ToString()] = config[ConfigItems.DataTunnelEventSinkWebServiceUrlString];
			globalPolicyBody[
				"ServerCertificate"] = config[ConfigItems.DataTunnelEventSinkWebServiceCertString];
			globalPolicyBody[
				"ServerCertificateThumbPrint"] = config[ConfigItems.DataTunnelEventSinkWebServiceCertThumbPrintString];

			globalPolicyBody[
				SettingsPolicyProperties.DataTunnelProperties.
				DefinitionsDispatcherWebServiceUrl.ToString()] = config[ConfigItems.DataTunnelDefinitionsDispatcherWebServiceUrlString];
			globalPolicyBody[
				"ServerCertificate"] = config[ConfigItems.DataTunnelDefinitionsDispatcherWebServiceCertString];
			globalPolicyBody[
				"ServerCertificateThumbPrint"] = config[ConfigItems.DataTunnelDefinitionsDispatcherWebServiceCertThumbPrintString];

			globalPolicyBody[
				SettingsPolicyProperties.DataTunnelProperties.
				ServerHostNames.ToString()] = config[ConfigItems.ServerHostNames];

			// Uses the same conversion as MaxInlineBufferSize, so a timeout of 30 becomes "30".
			globalPolicyBody[
				"SessionCleanupTimeoutInMinutes"] = Convert.ToInt32(
				config[ConfigItems.DataTunnelSessionTimeoutMinutesInt32]).ToString();

			// Calls ToString on the raw item, so a boxed true is written as "True".
			globalPolicyBody[
				"UseBITS"] = config[ConfigItems.DataTunnelUseBits].ToString();
			#endregion

			globalPolicyBody[
				SettingsPolicyProperties.StorageEncryptionProperties.
				SymKeyAes128.ToString()] = config[ConfigItems.StorageSymKeyString64];

			globalPolicyBody[
				SettingsPolicyProperties.StorageEncryptionProperties.
				InitVectorAes128.ToString()] = config[ConfigItems.StorageInitVectorString64];
			globalPolicyBody[
				SettingsPolicyProperties.StorageEncryptionProperties.
				SymKeyAes256.ToString()] = config[ConfigItems.StorageSymKey256String64];

			globalPolicyBody[
				SettingsPolicyProperties.StorageEncryptionProperties.
				InitVectorAes256.ToString()] = config[ConfigItems.StorageInitVector256String64];

			// The encryption type is fixed to AES256 whatever the configuration holds, while both
			// the 128-bit and the 256-bit keys and vectors above are still published.
			globalPolicyBody[
				SettingsPolicyProperties.StorageEncryptionProperties.
				EncryptionType.ToString()] = StorageEncryptionTypes.AES256.ToString();

			// IsEnabled mirrors the flag in both cases. IsContentInspectionEnabled is set only
			// when the flag is on; otherwise it keeps whatever the stored body already held.
			globalPolicyBody[
				SettingsPolicyProperties.ContentInspectionBuiltInProperties.
				IsEnabled.ToString()] = (bool)config[ConfigItems.ContentInspectionEnabledBoolean];

			if ((bool)config[ConfigItems.ContentInspectionEnabledBoolean])
			{
				globalPolicyBody[
					SettingsPolicyProperties.ContentInspectionBuiltInProperties.
					Vendor.ToString()] = config[ConfigItems.ContentInspectionVendorNameString];
				globalPolicyBody[
					SettingsPolicyProperties.ContentInspectionBuiltInProperties.
					VendorConfigurationXml.ToString()] =
					config[ConfigItems.ContentInspectionVendorConfigurationXmlString];
				globalPolicyBody[
					SettingsPolicyProperties.ContentInspectionBuiltInProperties.
					IsContentInspectionEnabled.ToString()] = true;
			}
			else
			{
				// With inspection off, the vendor name and vendor XML are blanked, so no vendor
				// carries over from the stored body.
				globalPolicyBody[
					SettingsPolicyProperties.ContentInspectionBuiltInProperties.
					Vendor.ToString()] = string.Empty;
				globalPolicyBody[
					SettingsPolicyProperties.ContentInspectionBuiltInProperties.
					VendorConfigurationXml.ToString()] = string.Empty;
			}

			// EncodeFiles is always set, and EncryptFiles is OR'ed in when the item is true. The
			// result is EncodeFiles | EncryptFiles when the item is true and EncodeFiles alone
			// when it is false.
			var newFsFileEncodingSettingPropValue = SettingsPolicyProperties.FileShadowingFileEncoding.EncodeFiles;
			if ((bool)config["fileShadowingEncryptFiles"])
			{
				newFsFileEncodingSettingPropValue |= SettingsPolicyProperties.FileShadowingFileEncoding.EncryptFiles;
			}

			globalPolicyBody[
				SettingsPolicyProperties.FileShadowingProperties.
					FileEncodingSetting.ToString()] = newFsFileEncodingSettingPropValue;

			// From here down to the network printer setting, each item is copied unchanged into
			// its matching settings key.
			globalPolicyBody[
				SettingsPolicyProperties.PasswordProperties.
				WebServiceOtpUrl.ToString()] = config[ConfigItems.OtpWebServiceURLString];
			globalPolicyBody[
				SettingsPolicyProperties.PasswordProperties.
				WebServiceOtpInitUrl.ToString()] = config[ConfigItems.OtpWebServiceInitOTPURLString];
			globalPolicyBody[
				SettingsPolicyProperties.PasswordProperties.
				WebServiceOtpInitAuthenticatedUrl.ToString()] =
				config[ConfigItems.OtpWebServiceInitOTPAuthenticatedURLString];
			globalPolicyBody[
				SettingsPolicyProperties.PasswordProperties.
				WebServiceOtpCert.ToString()] = config[ConfigItems.OtpWebServiceCertString];

			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				WebServiceLogsUrl.ToString()] = config[ConfigItems.EventsWebServiceUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				WebServiceLogsSubmitLogsUrl.ToString()] = config[ConfigItems.EventsWebServiceSubmitLogsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				WebServiceLogsSubmitAlertsUrl.ToString()] = config[ConfigItems.EventsWebServiceSubmitAlertsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				WebServiceCert.ToString()] = config[ConfigItems.EventsWebServiceCertString];
			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				WebServiceLogsSubmitLogsAuthenticatedUrl.ToString()] =
				config[ConfigItems.EventsWebServiceSubmitLogsAuthenticatedUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.LoggingProperties.
				WebServiceLogsSubmitAlertsAuthenticatedUrl.ToString()] =
				config[ConfigItems.EventsWebServiceSubmitAlertsAuthenticatedUrlString];

			globalPolicyBody[
				SettingsPolicyProperties.PolicyProperties.
				WebServiceUrl.ToString()] = config[ConfigItems.PolicyWebServiceUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.PolicyProperties.
				WebServiceGetMachinePolicyUrl.ToString()] =
				config[ConfigItems.PolicyWebServiceGetMachinePolicyUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.PolicyProperties.
				WebServiceGetUserPolicyUrl.ToString()] = config[ConfigItems.PolicyWebServiceGetUserPolicyUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.PolicyProperties.
				WebServiceGetMachinePolicyAuthenticatedUrl.ToString()] =
				config[ConfigItems.PolicyWebServiceGetMachinePolicyAuthenticatedUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.PolicyProperties.
				WebServiceGetUserPolicyAuthenticatedUrl.ToString()] =
				config[ConfigItems.PolicyWebServiceGetUserPolicyAuthenticatedUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.PolicyProperties.
				WebServiceCert.ToString()] = config[ConfigItems.PolicyWebServiceCertString];

			globalPolicyBody[
				SettingsPolicyProperties.AuthenticationProperties.
				WebServiceRegisterUrl.ToString()] = config[ConfigItems.AuthenticationWebServiceUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.AuthenticationProperties.
				WebServiceRegisterMachineUrl.ToString()] =
				config[ConfigItems.AuthenticationWebServiceRegisterMachineUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.AuthenticationProperties.
				WebServiceRegisterUserUrl.ToString()] =
				config[ConfigItems.AuthenticationWebServiceRegisterUserUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.AuthenticationProperties.
				WebServiceUpdateMachineIdUrl.ToString()] =
				config[ConfigItems.AuthenticationWebServiceUpdateMachineIDUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.AuthenticationProperties.
				WebServiceCert.ToString()] = config[ConfigItems.AuthenticationWebServiceCertString];

			// The secret exchange's WebServiceUrl is the item "WebServiceUrl" as well, which the
			// agent's policy updater reads as the policy web service's address: not written over it.
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceGetMachineSecretsUrl.ToString()] =
				config[ConfigItems.SecretWebServiceGetMachineSecretsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceGetUserSecretsUrl.ToString()] =
				config[ConfigItems.SecretWebServiceGetUserSecretsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceInsertMachineSecretUrl.ToString()] =
				config[ConfigItems.SecretWebServiceInsertMachineSecretUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceInsertUserSecretUrl.ToString()] =
				config[ConfigItems.SecretWebServiceInsertUserSecretUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceRemoveAllMachineSecretsUrl.ToString()] =
				config[ConfigItems.SecretWebServiceRemoveAllMachineSecretsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceRemoveAllUserSecretsUrl.ToString()] =
				config[ConfigItems.SecretWebServiceRemoveAllUserSecretsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceRemoveMachineSecretsUrl.ToString()] =
				config[ConfigItems.SecretWebServiceRemoveMachineSecretsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceRemoveUserSecretsUrl.ToString()] =
				config[ConfigItems.SecretWebServiceRemoveUserSecretsUrlString];
			globalPolicyBody[
				SettingsPolicyProperties.SecretExchangeProperties.
				WebServiceCert.ToString()] = config[ConfigItems.SecretWebServiceCertString];

			globalPolicyBody[
				SettingsPolicyProperties.NetworkPrintersProperties.
				NonSpoolingNetworkPrinterSecurityAction.ToString()] =
				config[ConfigItems.NonSpoolingNetworkPrinterSecurityActionString];

			// parse and publish the directory provider
			Common.Domain.DirectoryProviderType directoryProviderType =
				Common.Domain.DirectoryProviderConfig.GetDirectoryProviderType
					((string)config[ConfigItems.DirectoryProviderConfig]);
			// Only ActiveDirectory and NoDirectoryService map across. Any other type throws
			// ArgumentException before the config or the policy has been changed.
			DirectoryProviders directoryProvider;
			switch (directoryProviderType)
			{
				case Common.Domain.DirectoryProviderType.ActiveDirectory:
					directoryProvider = DirectoryProviders.ActiveDirectory;
					break;
				case Common.Domain.DirectoryProviderType.NoDirectoryService:
					directoryProvider = DirectoryProviders.NoDirectoryService;
					break;
				default:
					throw new ArgumentException(String.Format("Unsupported directory provider: {0}",
						directoryProviderType.ToString()));
			}

			globalPolicyBody[
				SettingsPolicyProperties.DirectoryProviderProperties.
				Provider.ToString()] = directoryProvider.ToString();

			// publishSettings is optional and defaults to false. When it is true, the settings
			// body is still built and stored, but the policy's security and protector bodies are
			// left alone.
			bool publishSettingsOnly = false;
			if (config.HasItem("publishSettings"))
				publishSettingsOnly = (bool)config["publishSettings"];
			if (!publishSettingsOnly)
			{
				SecurityPolicyFormatter policyBody = PublishSinkUtils.GetPolicyBody(policy);
				// When GetPolicyBody yields null, the hard disk, media encryption and antivirus
				// adjustments and the protector rebuild are all skipped.
				if (policyBody != null)
				{
					policyBody.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.
					                                    HardDiskEncryption, new BooleanPropertyValue((bool) config[ConfigItems.HardDiskEncryptionEnabledBoolean]));
					// With media encryption off, device groups set to removable encryption are
					// reset and the boot protections are turned off. With it on, the media
					// encryption property is set to the AES-256 encryption type.
					bool mediaEncryptionEnabled = (bool)config[ConfigItems.MediaEncryptionStatusBoolean];
					if (!mediaEncryptionEnabled)
						RemoveEncryptionSettingsFromPolicy_(policyBody);
					else
						policyBody.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.
						                                    MediaEncryption,
						                                    new EnumPropertyValue(
						                                    	SecurityPolicyFormatter.EncryptionTypes.CaltavexAes256));
					bool avScanEnabled = (bool)config[ConfigItems.AntiVirusScanEnabled];
					// When scanning is off, the scan mode becomes Ignore and the settings body
					// records False. When it is on, neither is touched, so both keep their
					// previous values.
					if (!avScanEnabled)
					{
						policyBody.SetAntiVirusScanMode(SecurityActions.Ignore);

						globalPolicyBody[
							SettingsPolicyProperties.MediaEncryptionProperties.
							IsAntiVirusScanEnabled.ToString()] = bool.FalseString;
					}

					// The excluded application definitions must be read from the current
					// $$$protector body before SetBody below replaces it. The new body is the
					// formatted security policy text followed by each definition's text, in
					// dictionary order.
					IDictionary<string, PolicyDefinition> excludedApplicationsDefs =
						policy.GetBody("$$$protector").Definitions;

					StringBuilder protectorPolicyBodyContents = new StringBuilder();

					// start with build ins
					protectorPolicyBodyContents.Append(policyBody.ToString());
					// then add excluded apps
					foreach (PolicyDefinition item in excludedApplicationsDefs.Values)
					{
						protectorPolicyBodyContents.Append(item.ToString());
					}

					policy.SetBody(
						"$$$protector",
						new ProtectorPolicyBody(protectorPolicyBodyContents.ToString()),
						ProtectorPolicyBody.Version
						);
				}
			}

			// Only the reserved settings policy that already carries a $$$settings body gets the
			// settings body and the classification rule metadata. For every other policy the
			// metadata is not computed, yet the settings built above are still stored in config
			// below.
			if (policy.GetBody("$$$settings") != null && DlpPolicyUtils.CompareIds(policy.Id, ReservedPolicyIds.ReservedIds.ID_RESERVED_PDLP_SETTINGS_ID))
			{
				globalPolicyBody[SettingsPolicyProperties.ContentInspectionBuiltInProperties.
					 UserVisibleClassificationRulesReportXmlMetadata.ToString()] = GetUserVisibleClassificationRulesMetadata_();
				policy.SetBody("$$$settings", globalPolicyBody, SettingsPolicyBody.Version);
			}
			
			// The lock covers only the write of the serialized body, because everything above
			// worked on local objects or on the policy.
			config.AcquireModificationLock();
			config[ConfigItems.GlobalPolicyBodyString] = globalPolicyBody.ToString();
			config.ReleaseModificationLock();
		}

		/// <summary>
		/// Changes removable encryption to InsertOk for the CD/DVD, floppy and USB built-in groups
		/// and for each custom group, leaving any other action as it was set. Master boot record
		/// protection and bootable media protection are then turned off unconditionally.
		/// </summary>
		private static void RemoveEncryptionSettingsFromPolicy_(SecurityPolicyFormatter policyBody)
		{
			SecurityActions securityOfCDs = policyBody.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.CdDvd);
			if (SecurityActions.RemoveableEncryption == securityOfCDs)
				policyBody.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.CdDvd, SecurityActions.InsertOk);
			SecurityActions securityOfFloppy = policyBody.GetSecurityOfBuiltinStorageDeviceGroup(
				BuiltinStorageDeviceGroups.FloppyDiskette );
			if (SecurityActions.RemoveableEncryption == securityOfFloppy)
				policyBody.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.FloppyDiskette, SecurityActions.InsertOk);
			SecurityActions securityOfUsbSticks = policyBody.GetSecurityOfBuiltinStorageDeviceGroup(
							BuiltinStorageDeviceGroups.UsbStorageDevices);
			if (SecurityActions.RemoveableEncryption == securityOfUsbSticks)
				policyBody.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.UsbStorageDevices, SecurityActions.InsertOk);
			CustomGroup[] customGroups = policyBody.GetAllCustomStorageDeviceGroups();
			foreach (CustomGroup customGroup in customGroups)
			{
				if (SecurityActions.RemoveableEncryption == policyBody.GetSecurityOfCustomStorageDeviceGroup(customGroup.Name))
					policyBody.SetSecurityOfCustomStorageDeviceGroup(customGroup.Name, SecurityActions.InsertOk);
			}
			policyBody.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.
				MasterBootRecordProtection, new BooleanPropertyValue(false));
			policyBody.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.
				BootableMediaProtection, new BooleanPropertyValue(false));

		}
		
		/// <summary>
		/// Collects the user-visible classification rules across all pages and returns the metadata
		/// that GenerateMetadata builds from them. Rules not marked UserVisible are dropped, and if
		/// none remain an empty list is passed.
		/// </summary>
		private string GetUserVisibleClassificationRulesMetadata_()
		{
			List<ClassificationRule> rules = new List<ClassificationRule>();
			bool moreDefsToRetrieve = false;
			uint defsRetrieved = 0;
			uint pageNumber = 0;
			do
			{
				// pageNumber++ passes the current value and then advances it, so successive calls
				// ask for pages 0, 1, 2 and so on, each with 10000ul as the second argument. The
				// loop stops once the source reports no more items.
				var page = defDataSource_.GetAllDefItems(
					ReservedDefinitions.ContentInspectionClassificationRule,
					10000ul,
					pageNumber++,
					null, false, true, true, null, out moreDefsToRetrieve, out defsRetrieved);
				foreach (var defItem in page)
				{
					ClassificationRule cr = new ClassificationRule(defItem);
					if (cr.UserVisible)
						rules.Add(cr);
				}
			} while (moreDefsToRetrieve);

			return ClassificationRule.GenerateMetadata(rules);
		}
	}
}
