/*
 * Prepares each policy publish or unpublish by filling the shared publish configuration with what
 * clients need to reach the management cluster. At construction, and whenever
 * ReloadWebServiceSettings is called, the active management nodes are read from the cluster node
 * data source and turned, under activeNodesLock_, into index-aligned per-node arrays of service
 * URLs, PEM certificates, thumbprints and host names. Publish and Unpublish both go through
 * ExtendConfiguration_, which copies those arrays under the same lock, stamps every policy with a
 * source string, increments the publish revision in both the config and the persist store, and
 * then writes registry-file, web-service, content-inspection and licensing entries. The static
 * helpers take all their inputs as parameters and touch no instance state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Caltavex.Common.Cluster;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Policy.Publishing;

namespace Caltavex
{
	/// <summary>
	/// Between reloads, the cluster snapshot lives in the array fields below. A reload replaces
	/// each array reference under activeNodesLock_ rather than editing arrays in place, so a reader
	/// that copies the references under that lock gets one consistent set of nodes.
	/// </summary>
	public class PrePublishSink : IPublishSink, IDisposable
	{
        public static class ConfigItems
        {
            public const string PUBLISH_FOR_LOCALE = "publishForLocale";
            public const string DOMAIN_CONTROLLER = "domainController";
            public const string PUBLISH_POLICY_MERGE_ENABLED = "publishPolicyMergeEnabled";
        }

        #region Consts

        /// <summary>
        /// Joins per-node values into one configuration string; for example, node values "a" and
        /// "b" become "a;b".
        /// </summary>
        private const string CLUSTER_NODES_DELIMETER = ";";

		#endregion

        #region Members

		private readonly Tracer tracer_;

        //
        // Next fields keep the current active nodes, these are synchronized against 'activeNodesLock_' field
        //
        private string[] authenticationWebServiceUrls_;
        private string[] secretsWebServiceUrls_;
        private string[] otpWebServiceUrls_;
        private string[] policyWebServiceUrls_;
        private string[] eventWebServiceUrls_;
        private string[] definitionsDispatcherWebServiceUrls_;
        private string[] eventSinkDataTunnelWebServiceUrls_;
        /// <summary>
        /// PEM-wrapped certificate text per node, or an empty string for a node without a
        /// certificate. Index i refers to the same cluster node in every one of these arrays.
        /// </summary>
        private string[] webServiceCertificates_;
        private string[] webServiceCertificatesThumbPrints_;
        private string[] serverHostNames_;

        //
        // The certificate of the local node
        //
        private string localWebServiceCertificate_;
        /// <summary>
        /// Both local-certificate fields stay null when no node that has a certificate matches the
        /// local server name.
        /// </summary>
        private string localWebServiceCertificateThumbPrint_;

        /// <summary>
        /// Compiled once in the constructor. A node whose name does not match it gets true as the
        /// second argument to GetClientURL.
        /// </summary>
        private readonly Regex supportedHostNameRegex_;

		/// <summary>
		/// Not readonly because SetLicenseInfo can replace it; it is read at each publish, not
		/// captured at construction.
		/// </summary>
		private ILicensingInfo licensingInfo_;

		#region Notification

		/// <summary>
		/// Guards activeNodes_ and every per-node array field, on both the reload side and the
		/// publish side.
		/// </summary>
		private readonly object activeNodesLock_;
		private ClusterNode[] activeNodes_;

		#endregion

        #endregion

        #region Properties

        /// <summary>
        /// The setter rejects null. ActiveNodes_ is only assigned in ReloadWebServiceSettings,
        /// which the constructor calls, so after a successful construction the snapshot taken in
        /// ExtendConfiguration_ always holds an array.
        /// </summary>
        private ClusterNode[] ActiveNodes_
        {
            get { return activeNodes_; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                activeNodes_ = value;
            }
        }

		#endregion

		#region FPM Licensing

		private readonly IClusterNodeDataSource clusterNodesDataSource_;

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the cluster node data source created in the constructor. The data source must
        /// implement IDisposable for the cast to succeed.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)clusterNodesDataSource_).Dispose();
        }

		#endregion

        /// <summary>
        /// Used only to build the cluster node data source in the constructor.
        /// </summary>
        private readonly PooledDBManagerFactory dbManagerFactory_;

        #region Construction

        /// <summary>
        /// The tracer is checked and assigned first because the catch block logs through tracer_.
        /// Any later failure is logged as fatal and rethrown, so no partially initialized sink is
        /// returned.
        /// </summary>
        public PrePublishSink(Tracer tracer, ILicensingInfo licensingInfo, string supportedHostNameRegexPattern)
        {
            if (tracer == null)
                throw new ArgumentNullException("tracer");

            try
            {
                licensingInfo_ = licensingInfo;
                tracer_ = tracer;
                // The unwrapped factory must really be a PooledDBManagerFactory, otherwise the
                // cast throws and construction fails through the catch block.
                dbManagerFactory_ = (PooledDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
                clusterNodesDataSource_ = ServerConfigurationUtils.GetClusterNodeDataSource(tracer, dbManagerFactory_);
                supportedHostNameRegex_ = new Regex(supportedHostNameRegexPattern, RegexOptions.Compiled);

                // Must be created before the reload on the next line, which locks on it.
                activeNodesLock_ = new object();
                // Initial load, so the per-node arrays and ActiveNodes_ are filled before the
                // first Publish or Unpublish.
                ReloadWebServiceSettings();

                tracer_.Info("Successfully initialized PrePublishSink");
            }
            catch (Exception ex)
            {
                tracer_.Fatal(ex, "Failed to initialize PrePublishSink");
                throw;
            }
        }

        #endregion

        #region IPublishSink members

        /// <summary>
        /// Name of this sink, used for manual configuration filtering.
        /// </summary>
        public string Name
        {
            get
            {
                // Runtime type name, so a subclass reports its own name rather than
                // "PrePublishSink".
                return GetType().Name;
            }
        }

        /// <summary>
        /// targetCulture is not used. Publish and Unpublish extend the configuration in exactly the
        /// same way.
        /// </summary>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, System.Globalization.CultureInfo targetCulture, IConfiguration persist)
        {
            ExtendConfiguration_(config, master, policies, persist);
        }

        /// <summary>
        /// Should we fail if this plugin fails
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                // Returning true makes a failure in this sink fail the whole publish.
                return true;
            }
        }

        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
        {
            ExtendConfiguration_(config, master, policies, persist);
        }

        #endregion

        /// <summary>
        /// Takes effect at the next ExtendConfiguration_ call. The assignment is not made under
        /// activeNodesLock_.
        /// </summary>
        public void SetLicenseInfo(ILicensingInfo newLicenseInfo)
        {
            licensingInfo_ = newLicenseInfo;
        }

        public static string GetPemCertificatePublicKey(string certificatePublicKey)
        {
            // Wraps the supplied body between PEM markers and adds nothing before the end marker.
            // For example, body "MIIB...\n" becomes "-----BEGIN
            // CERTIFICATE-----\n\rMIIB...\n-----END CERTIFICATE-----".
            return string.Format("-----BEGIN CERTIFICATE-----\n\r{0}-----END CERTIFICATE-----", certificatePublicKey);
        }

        /// <summary>
        /// Every output array is sized to clusterNodes.Length and index-aligned with it. Entries
        /// for nodes that are not ManagementClusterNode stay null. With three nodes where the
        /// second is some other node type, index 1 is null in all ten arrays.
        /// </summary>
        public static void ReloadWebServiceSettings(Tracer tracer, Regex supportedHostNameRegexPattern, ClusterNode[] clusterNodes, out string[] otpWebServiceUrls, out string[] policyWebServiceUrls, out string[] eventSinkWebServiceUrls, out string[] authenticationWebServiceUrls, out string[] secretsWebServiceUrls, out string[] definitionsDispatcherWebServiceUrls, out string[] eventSinkDataTunnelWebServiceUrls, out string[] webServiceCertificates, out string[] webServiceCertificatesThumbPrints, out string localWebServiceCertificate, out string localWebServiceCertificateThumbPrint, out string[] serverHostNames)
        {
            tracer.Info("Reloading web-service settings");

            localWebServiceCertificate = null;
            localWebServiceCertificateThumbPrint = null;

            // Compared case-insensitively against each node name further down to pick out the
            // local node's certificate.
            var localHostName = ClusterUtils.ServerName;

            otpWebServiceUrls = new string[clusterNodes.Length];
            policyWebServiceUrls = new string[clusterNodes.Length];
            eventSinkWebServiceUrls = new string[clusterNodes.Length];
            authenticationWebServiceUrls = new string[clusterNodes.Length];
            secretsWebServiceUrls = new string[clusterNodes.Length];
            definitionsDispatcherWebServiceUrls = new string[clusterNodes.Length];
            eventSinkDataTunnelWebServiceUrls = new string[clusterNodes.Length];
            webServiceCertificates = new string[clusterNodes.Length];
            webServiceCertificatesThumbPrints = new string[clusterNodes.Length];
            serverHostNames = new string[clusterNodes.Length];

            for (var iCtr = 0; iCtr < clusterNodes.Length; ++iCtr)
            {
                // Non-management nodes are skipped, which leaves their slots null rather than
                // shifting later nodes down.
                var mgmtClusterNode = clusterNodes[iCtr] as ManagementClusterNode;
                if (mgmtClusterNode == null)
                    continue;

                // The regex only affects the second flag. The same client URL then serves as the
                // base for all seven service URLs of this node.
                var clientUrl = mgmtClusterNode.GetClientURL(true, !supportedHostNameRegexPattern.IsMatch(mgmtClusterNode.Name));

                otpWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.InitOTPWebServiceUri);
                eventSinkWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.EventSinkWebServiceUri);
                policyWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.PolicyWebServiceUri);
                authenticationWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.AuthenticationWebServiceUri);
                secretsWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.SecretWebServiceUri);
                definitionsDispatcherWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.DefinitionsDispatcherWebServiceUri);
                eventSinkDataTunnelWebServiceUrls[iCtr] = string.Format("{0}/{1}", clientUrl, CommonConstants.EventSinkDataTunnelWebServiceUri);
                serverHostNames[iCtr] = mgmtClusterNode.Name;

                //
                // Extract the certificate's public key
                //
                if (mgmtClusterNode.Certificate != null)
                {
                    webServiceCertificates[iCtr] = GetPemCertificatePublicKey(mgmtClusterNode.Certificate);
                    webServiceCertificatesThumbPrints[iCtr] = mgmtClusterNode.CertificateThumbPrint;

                    // If several nodes match the local name, the last match in array order wins.
                    if (string.Compare(mgmtClusterNode.Name, localHostName, true) == 0)
                    {
                        localWebServiceCertificate = webServiceCertificates[iCtr];
                        localWebServiceCertificateThumbPrint = webServiceCertificatesThumbPrints[iCtr];
                    }
                }
                else
                {
                    // Empty strings keep the slot filled, so the joined value stays positionally
                    // aligned with the URL lists, for example "certA;;certC".
                    webServiceCertificates[iCtr] = string.Empty;
                    webServiceCertificatesThumbPrints[iCtr] = string.Empty;

                    // Logged at fatal level, but the loop continues and the other nodes are still
                    // processed.
                    tracer.Fatal("A certificate is not installed on client web-site of node '{0}'", mgmtClusterNode.Name);
                }
            }
        }

		#region Notification

		/// <summary>
		/// The data-source query runs before the lock is taken, so only the field assignments are
		/// done while holding it.
		/// </summary>
		public void ReloadWebServiceSettings()
		{
			var activeNodes = clusterNodesDataSource_.GetActiveNodes(ClusterNodeRole.ManagementNode);

			lock (activeNodesLock_)
			{
				// If the data source returned null, the setter throws here before any array is
				// replaced, which leaves the previous snapshot intact.
				ActiveNodes_ = activeNodes;
				ReloadWebServiceSettings(tracer_, supportedHostNameRegex_, activeNodes, out otpWebServiceUrls_, out policyWebServiceUrls_, out eventWebServiceUrls_, out authenticationWebServiceUrls_, out secretsWebServiceUrls_, out definitionsDispatcherWebServiceUrls_, out eventSinkDataTunnelWebServiceUrls_, out webServiceCertificates_, out webServiceCertificatesThumbPrints_, out localWebServiceCertificate_, out localWebServiceCertificateThumbPrint_, out serverHostNames_);
			}
		}

		#endregion

        #region Write Web Service configuration

		/// <summary>
		/// Each per-node array is joined with ";" into one value. All services share the same
		/// joined certificate value, and only the two data-tunnel services also get the joined
		/// thumbprints.
		/// </summary>
		public static void WriteWebServicesConfig(Tracer tracer, IConfiguration config, string[] otpWebServiceUrls, string[] policyWebServiceUrls, string[] eventSinkWebServiceUrls, string[] authenticationWebServiceUrls, string[] secretWebServiceUrls, string[] definitionsDispatcherWebServiceUrls, string[] eventSinkDataTunnelWebServiceUrls, string[] clientPortalCertificates, string[] clientPortalCertificatesThumbPrints, string[] serverHostNames)
        {
            var otpWebServiceAddressValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, otpWebServiceUrls);
            var eventSinkWebServiceEntryValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, eventSinkWebServiceUrls);
            var policyWebServiceEntryValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, policyWebServiceUrls);
            var authenticationWebServiceEntryValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, authenticationWebServiceUrls);
            var secretWebServiceEntryValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, secretWebServiceUrls);
            var definitionsDispatcherWebServiceUrl = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, definitionsDispatcherWebServiceUrls);
            var eventSinkDataTunnelWebServiceEntryValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, eventSinkDataTunnelWebServiceUrls);
            var clientCertificatesValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, clientPortalCertificates);
            var clientCertificatesThumbPrintsValue = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, clientPortalCertificatesThumbPrints);
            var localServerHostNames = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, serverHostNames);

            // Only the URL values are traced; certificate and thumbprint values are written
            // without being logged.
            tracer.Info("OTPWebService URL: {0}", otpWebServiceAddressValue);
            tracer.Info("EventSinkWebService URL: {0}", eventSinkWebServiceEntryValue);
            tracer.Info("PolicyWebService URL: {0}", policyWebServiceEntryValue);
            tracer.Info("AuthenticationWebService URL: {0}", authenticationWebServiceEntryValue);
            tracer.Info("SecretWebService URL: {0}", secretWebServiceEntryValue);
            tracer.Info("DefinitionsDispatcherWebService URL: {0}", definitionsDispatcherWebServiceUrl);
            tracer.Info("EventSinkDataTunnelWebServiceValue URL: {0}", eventSinkDataTunnelWebServiceEntryValue);

            // The per-operation entries are fixed strings that do not depend on the cluster; only
            // the base URL, certificate and thumbprint entries vary with the active nodes.
            config["otpWebServiceURL"] = otpWebServiceAddressValue;
            config["otpWebServiceInitOTPURL"] = "http://tempuri.org/InitOTP";
            config["otpWebServiceInitOTPAuthenticatedURL"] = "http://tempuri.org/InitOTPAuthenticated";
            config["otpWebServiceCert"] = clientCertificatesValue;

            config["eventsWebServiceUrl"] = eventSinkWebServiceEntryValue;
            config["eventsWebServiceSubmitLogsUrl"] = "http://tempuri.org/SubmitLogs";
            config["eventsWebServiceSubmitAlertsUrl"] = "http://tempuri.org/SubmitAlerts";
            config["eventsWebServiceSubmitLogsAuthenticatedUrl"] = "http://tempuri.org/SubmitLogsAuthenticated";
            config["eventsWebServiceSubmitAlertsAuthenticatedUrl"] = "http://tempuri.org/SubmitAlertsAuthenticated";
            config["eventsWebServiceCert"] = clientCertificatesValue;

            config["policyWebServiceUrl"] = policyWebServiceEntryValue;
            config["policyWebServiceGetMachinePolicyUrl"] = "http://tempuri.org/GetMachinePolicy";
            config["policyWebServiceGetUserPolicyUrl"] = "http://tempuri.org/GetUserPolicy";
            config["policyWebServiceGetMachinePolicyAuthenticatedUrl"] = "http://tempuri.org/GetMachinePolicyAuthenticated";
            config["policyWebServiceGetUserPolicyAuthenticatedUrl"] = "http://tempuri.org/GetUserPolicyAuthenticated";
            config["policyWebServiceCert"] = clientCertificatesValue;

            config["authenticationWebServiceUrl"] = authenticationWebServiceEntryValue;
            config["authenticationWebServiceRegisterMachineUrl"] = "http://tempuri.org/RegisterMachine";
            config["authenticationWebServiceRegisterUserUrl"] = "http://tempuri.org/RegisterUser";
            config["authenticationWebServiceUpdateMachineIDUrl"] = "http://tempuri.org/UpdateMachineID";
            config["authenticationWebServiceCert"] = clientCertificatesValue;

            config["secretWebServiceUrl"] = secretWebServiceEntryValue;
            config["secretWebServiceInsertUserSecretUrl"] = "http://tempuri.org/InsertUserSecret";
            config["secretWebServiceInsertMachineSecretUrl"] = "http://tempuri.org/InsertMachineSecret";
            config["secretWebServiceGetUserSecretsUrl"] = "http://tempuri.org/GetUserSecrets";
            config["secretWebServiceGetMachineSecretsUrl"] = "http://tempuri.org/GetMachineSecrets";
            config["secretWebServiceRemoveUserSecretsUrl"] = "http://tempuri.org/RemoveUserSecrets";
            config["secretWebServiceRemoveMachineSecretsUrl"] = "http://tempuri.org/RemoveMachineSecrets";
            config["secretWebServiceRemoveAllUserSecretsUrl"] = "http://tempuri.org/RemoveAllUserSecrets";
            config["secretWebServiceRemoveAllMachineSecretsUrl"] = "http://tempuri.org/RemoveAllMachineSecrets";
            config["secretWebServiceCert"] = clientCertificatesValue;
            // The data-tunnel entries reuse the joined certificate value and are the only ones
            // that also receive thumbprints.
            config["DataTunnelDefinitionsDispatcherWebServiceUrl"] = definitionsDispatcherWebServiceUrl;
            config["DataTunnelDefinitionsDispatcherWebServiceCert"] = clientCertificatesValue;
            config["DataTunnelDefinitionsDispatcherWebServiceCertThumbPrint"] = clientCertificatesThumbPrintsValue;
            config["DataTunnelEventSinkWebServiceUrl"] = eventSinkDataTunnelWebServiceEntryValue;
            config["DataTunnelEventSinkWebServiceCert"] = clientCertificatesValue;
            config["DataTunnelEventSinkWebServiceCertThumbPrint"] = clientCertificatesThumbPrintsValue;

            // Host names are joined in the same node order as the URLs and certificates.
            config["ServerHostNames"] = localServerHostNames;
        }

        #endregion

        #region Write Content Inspection configuration

        /// <summary>
        /// A missing flag defaults to false. When the flag is on, existing vendor values are kept
        /// and only missing ones are set to empty. When it is off, both vendor values are cleared.
        /// For example, a flag of false with vendor "X" stored ends with an empty vendor name.
        /// </summary>
        public static void ConfigureContentInspection(IConfiguration config)
        {
            if (!config.HasItem("contentInspectionEnabled"))
            {
                config["contentInspectionEnabled"] = false;
            }

            // The stored item must hold a bool, because it is cast directly.
            if ((bool)config["contentInspectionEnabled"])
            {
                if (!config.HasItem("contentInspectionVendorConfigurationXml"))
                {
                    config["contentInspectionVendorConfigurationXml"] = string.Empty;
                }
                if (!config.HasItem("contentInspectionVendorName"))
                {
                    config["contentInspectionVendorName"] = string.Empty;
                }
            }
            else
            {
                config["contentInspectionVendorConfigurationXml"] = string.Empty;
                config["contentInspectionVendorName"] = string.Empty;
            }
        }

        #endregion

        #region License

        public static void UpdateHardDiskEncryptionStatus(ILicensingInfo licensingInfo, IConfiguration config)
        {
            // The feature is looked up by its enum name.
            config["hardDiskEncryptionEnabled"] = licensingInfo.IsFeatureEnabled(ApplicationFeatures.HardDiskEncryption.ToString());
        }

        public static void UpdateFileShadowingConfig(IConfiguration config)
        {
            // Always set to true, independent of any license feature.
            config["fileShadowingEncryptFiles"] = true;
        }

        public static void SetLicensedFeatureStatus(ILicensingInfo licensingInfo, IConfiguration config, ApplicationFeatures feature)
        {
            // The configuration key comes from ConfigurationSink.GetConfigLicensingEntry, and the
            // enabled check uses the feature's enum name.
            config[ConfigurationSink.GetConfigLicensingEntry(feature)] = licensingInfo.IsFeatureEnabled(feature.ToString());
        }

        #endregion

        public static void SetIgnorePS2KeyLoggers(IConfiguration config)
        {
            // Copies the server-wide setting into each published configuration.
            config["ignorePS2KeyLoggers"] = ServerConfigurationUtils.IgnorePS2KeyLoggers;
        }

        #region CalculatePolicySource_2_4

        /// <summary>
        /// Calculates and returns the policy source string
        /// </summary>
        /// <param name="activeNodes">The active cluster nodes.</param>
        /// <param name="config">The policy configuration. Each node will insert its prefix into it.</param>
        public static string CalculatePolicySource(ClusterNode[] activeNodes, IConfiguration config)
        {
            // One prefix per node, in activeNodes order, joined with ";". For example, two nodes
            // give "p1;p2", and an empty node array gives the join of an empty array.
            var clusterPrefixes = new string[activeNodes.Length];

            //
            // Go over the cluster node names
            //
            for (var iNode = 0; iNode < activeNodes.Length; iNode++)
            {
                //
                // Calculate the next node's prefix and store it 
                //
                clusterPrefixes[iNode] = ServerUtils.GetServerUniqueId(activeNodes[iNode].Name, config, true);
            }

            return TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, clusterPrefixes);
        } 

        #endregion

        #region Extendion of Configuration

        /// <summary>
        /// The config modification lock is held for the whole method and released in finally, even
        /// when a step throws. Errors are traced and rethrown so the publish fails.
        /// </summary>
        private void ExtendConfiguration_(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
		{
            config.AcquireModificationLock();

			try
			{
                string[] myOtpWebServiceUrls;
                string[] myPolicyWebServiceUrls;
                string[] myEventWebServiceUrls;
                string[] myWebServiceCertificates;
                string[] myWebServiceCertificatesThumbPrints;
                string[] myAuthenticationWebServiceUrls;
                string[] mySecretsServiceUrls;
                string[] myDefinitionsDispatcherServiceUrls;
                string[] myEventSinkDataTunnelServiceUrls;
	            string[] mySeverHostNames;
                ClusterNode[] activeNodes;

                //
                // Quickly sample all connection data under the lock, using the existing one
                //
                lock (activeNodesLock_)
                {
                    // Only references are copied. A concurrent reload assigns new arrays instead
                    // of changing these ones, so the copies stay consistent for the rest of this
                    // publish.
                    myOtpWebServiceUrls = otpWebServiceUrls_;
                    myPolicyWebServiceUrls = policyWebServiceUrls_;
                    myEventWebServiceUrls = eventWebServiceUrls_;
                    myWebServiceCertificates = webServiceCertificates_;
                    myWebServiceCertificatesThumbPrints = webServiceCertificatesThumbPrints_;
                    myAuthenticationWebServiceUrls = authenticationWebServiceUrls_;
                    mySecretsServiceUrls = secretsWebServiceUrls_;
                    myDefinitionsDispatcherServiceUrls = definitionsDispatcherWebServiceUrls_;
                    myEventSinkDataTunnelServiceUrls = eventSinkDataTunnelWebServiceUrls_;
                    mySeverHostNames = serverHostNames_;
			        activeNodes = ActiveNodes_;
                }

				//
				// Go over the policies
				//
				foreach (var currentPolicy in policies.Values)
				{
					//
					// Calculate the policy source for every policy
					//
		            currentPolicy.Policy.Source = CalculatePolicySource(activeNodes, config);
				}

                // Policy sources are already stamped on every policy at this point. The steps from
                // here on only write configuration entries.
                SetIgnorePS2KeyLoggers(config);
                
                //
				// Append revision ID
				//
				var timeStampRevision = "0";

				if (config.HasItem("publishRevision"))
					timeStampRevision = (string)config["publishRevision"];
				// The revision is kept as a decimal string and incremented by one: a missing item
				// yields "1", and "41" becomes "42".
				timeStampRevision = (int.Parse(timeStampRevision) + 1).ToString();
                
                //
				// Write revision number also onto the policy - so the client will get this revision
				//
				config["publishRevision"] = timeStampRevision;
				// Also written onto the master policy, so the policy carries the same revision as
				// the config.
				master.PublishRevision = timeStampRevision;

                // The persist lock covers the revision and both section flags and is released
                // right after them.
                persist.AcquireModificationLock();

                persist["publishRevision"] = timeStampRevision;

                // An existing config value is copied to persist. A missing one defaults to true in
                // both stores, so the two stores agree afterwards. The user section below follows
                // the same rule.
                if (config.HasItem("publishMachineSection"))
                {
                    persist["publishMachineSection"] = config["publishMachineSection"];
                }
                else
                {
                    persist["publishMachineSection"] = true;
                    config["publishMachineSection"] = true;
                }

                if (config.HasItem("publishUserSection"))
                {
                    persist["publishUserSection"] = config["publishUserSection"];
                }
                else
                {
                    persist["publishUserSection"] = true;
                    config["publishUserSection"] = true;
                }

                persist.ReleaseModificationLock();

				//
				// Publish Registry
				//
                ConfigureRegistryPublishing_(config, master, policies);

                // Uses the snapshot copied under the lock, not the live fields, so every URL and
                // certificate list here comes from the same reload.
                WriteWebServicesConfig(tracer_, config, myOtpWebServiceUrls, myPolicyWebServiceUrls, myEventWebServiceUrls, myAuthenticationWebServiceUrls, mySecretsServiceUrls, myDefinitionsDispatcherServiceUrls, myEventSinkDataTunnelServiceUrls, myWebServiceCertificates, myWebServiceCertificatesThumbPrints, mySeverHostNames);
                ConfigureContentInspection(config);

                // The license flags reflect licensingInfo_ as it is at publish time, including any
                // replacement made through SetLicenseInfo.
                UpdateHardDiskEncryptionStatus(licensingInfo_, config);
                UpdateFileShadowingConfig(config);
                SetLicensedFeatureStatus(licensingInfo_, config, ApplicationFeatures.Encryptor);
                SetLicensedFeatureStatus(licensingInfo_, config, ApplicationFeatures.MediaEncryption);
                SetLicensedFeatureStatus(licensingInfo_, config, ApplicationFeatures.ApplicationControl);
                // Written under a literal key rather than through GetConfigLicensingEntry, unlike
                // the features set just above.
                config["AntiVirusScanEnabled"] = licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DeviceAntiVirus.ToString());
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed to extend publish configuration");
				throw;
			}
            finally
            {
                config.ReleaseModificationLock();
            }
		}

        #endregion

        #region Registry configuration

        /// <summary>
        /// Does nothing when the policies have no entry for scope. Otherwise it names the scope
        /// file, for example master "Default" with Machine gives "Default (MACHINE).reg", and any
        /// scope other than Machine uses "USER".
        /// </summary>
        private static void GenerateRegistryFileNames_(PolicyTypes scope, Dictionary<PolicyTypes, PublishedPolicy> policies, DlpPolicy master, Dictionary<PolicyTypes, string> regFileNames, IConfiguration config)
        {
            PublishedPolicy registryScopePolicy;
            if (!policies.TryGetValue(scope, out registryScopePolicy))
                return;

            var domain = scope == PolicyTypes.Machine ? "MACHINE" : "USER";
            regFileNames[scope] = string.Format("{0} ({1}).reg", master.Name, domain);

            //
            // If FIPS is on, never extract additional policies.
            //
            if (Convert.ToBoolean(config["forceFIPSCompliance"]))
                return;

            // Runs only when FIPS compliance is off, and visits every enum value, keeping those in
            // the custom range.
            foreach (var currPolicyScope in (PolicyTypes[])Enum.GetValues(typeof(PolicyTypes)))
            {
                // Custom1 is inclusive and Custom1Max exclusive.
                if ((currPolicyScope >= PolicyTypes.Custom1) && (currPolicyScope < PolicyTypes.Custom1Max))
                {
                    // The key is the custom value combined with scope by bitwise OR, so machine
                    // and user variants of the same custom policy get separate entries. The file
                    // name puts the custom value's enum name first, for example "Custom1 - Default
                    // (MACHINE).reg".
                    regFileNames[currPolicyScope | scope] = string.Format("{2} - {0} ({1}).reg", master.Name, domain, currPolicyScope.ToString());

                    // A missing combined entry is added to the caller's policies dictionary as a
                    // new policy built from the scope policy with its id and revision. Existing
                    // entries are kept.
                    if (!policies.ContainsKey(currPolicyScope | scope))
                        policies[currPolicyScope | scope] = new PublishedPolicy(DlpPolicy.CreatePolicy(registryScopePolicy.Policy, registryScopePolicy.Policy.Id, registryScopePolicy.Policy.Revision));
                }
            }
        }

        /// <summary>
        /// Returns at once unless publishPolicyRegFiles holds true. The Machine scope is handled
        /// before User, and both write into one shared dictionary.
        /// </summary>
        private static void ConfigureRegistryPublishing_(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies)
        {
            if (!((bool) config["publishPolicyRegFiles"]))
				return;

            config["ProtectorFolderName"] = "protector";
            config["EncryptorFolderName"] = "encryptor";
            config["SettingsFolderName"] = "settings";
            config["ProtectorAgentFolderName"] = "base";

            var policyRegFileNames = new Dictionary<PolicyTypes, string>();

            GenerateRegistryFileNames_(PolicyTypes.Machine, policies, master, policyRegFileNames, config);
            GenerateRegistryFileNames_(PolicyTypes.User, policies, master, policyRegFileNames, config);

            // The dictionary itself is stored in the config, keyed by policy type.
            config["publishPolicyRegFileNames"] = policyRegFileNames;
		}

        #endregion
    }
}
