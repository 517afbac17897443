/*
 * Extends a policy just before it is published or unpublished by writing cluster-wide settings
 * into the publish configuration. The constructor and later calls to the instance
 * ReloadWebServiceSettings cache, for each active cluster node, its client web service URLs,
 * certificate, thumbprint and host name in arrays that share one index. Publish and Unpublish both
 * run ExtendConfiguration_, which copies a snapshot of those arrays under activeNodesLock_ and
 * then, while holding the configuration's modification lock, stamps policy sources, increments the
 * publish revision, and writes web service, registry file, content inspection and licence-driven
 * feature items. The public static helpers take all of their inputs as parameters, so they can be
 * called without an instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;

using PolicyData = System.Collections.IDictionary;
using PolicyTypes = Caltavex.Common.Policy.PolicyTypes;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
    /// <summary>
    /// Used to extends/ modifies a policy before publishing.
    /// </summary>
    public class PrePublishSink : IPublishSink, IDisposable
    {
        /// <summary>
        /// Names of configuration keys, kept as constants; the methods shown in this class read
        /// none of them.
        /// </summary>
        public static class ConfigItems
        {
            public const string PUBLISH_FOR_LOCALE = "publishForLocale";
            public const string DOMAIN_CONTROLLER = "domainController";
            public const string PUBLISH_POLICY_MERGE_ENABLED = "publishPolicyMergeEnabled";
        }

        /// <summary>
        /// Joins per-node values into one configuration string, for example "a;b" for two nodes;
        /// entry N of every joined list belongs to the same node because all arrays are filled by
        /// index over one node array.
        /// </summary>
        private const string CLUSTER_NODES_DELIMETER = ";";
        private readonly Tracer tracer_;

        /// <summary>
        /// Each per-node array has one entry per element of activeNodes_ at the same index;
        /// ReloadWebServiceSettings replaces these arrays as a whole under activeNodesLock_ and
        /// never edits them in place.
        /// </summary>
        private string[] authenticationWebServiceUrls_;
        private string[] secretsWebServiceUrls_;
        private string[] otpWebServiceUrls_;
        private string[] policyWebServiceUrls_;
        private string[] eventWebServiceUrls_;
        private string[] definitionsDispatcherWebServiceUrls_;
        private string[] eventSinkDataTunnelWebServiceUrls_;
        private string[] webServiceCertificates_;
        private string[] webServiceCertificatesThumbPrints_;
        private string[] serverHostNames_;
        /// <summary>
        /// Certificate and thumbprint of the node whose name matches the local server name; null
        /// when no node matches or the matching node has no certificate.
        /// </summary>
        private string localWebServiceCertificate_;
        private string localWebServiceCertificateThumbPrint_;
        /// <summary>
        /// Matched against each node's server name during a reload to choose the second argument
        /// passed to GetClientURL.
        /// </summary>
        private readonly Regex supportedHostNameRegex_;
        /// <summary>
        /// Replaced by SetLicenseInfo without taking a lock; read by ExtendConfiguration_ for the
        /// three licence-driven flags.
        /// </summary>
        private ILicensingInfo licensingInfo_;

        /// <summary>
        /// Guards activeNodes_ and all the per-node arrays together, so a reader never mixes arrays
        /// from two different reloads.
        /// </summary>
        private readonly object activeNodesLock_;
        private ClusterNode[] activeNodes_;

        /// <summary>
        /// Supplies the active nodes on every reload; Dispose releases it.
        /// </summary>
        private readonly IClusterNodeDataSource clusterNodesDataSource_;

        private readonly PooledDBManagerFactory dbManagerFactory_;

        public PrePublishSink(Tracer tracer, ILicensingInfo licensingInfo, string supportedHostNameRegexPattern)
        {
            // Checked before the try block, and tracer_ is assigned before any call that can
            // throw, so the catch block can always trace through tracer_.
            if (null == tracer)
            {
                throw new ArgumentNullException("tracer");
            }
            // A failure here is traced and rethrown, so no sink exists with a null data source
            // or arrays.
            try {
                licensingInfo_ = licensingInfo;
                tracer_ = tracer;
                // The unwrapped factory is cast to the pooled type; an invalid cast throws, and
                // the catch block traces it and rethrows.
                dbManagerFactory_ = (PooledDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
                clusterNodesDataSource_ = ServerConfigurationUtils.GetClusterNodeDataSource(tracer, dbManagerFactory_);
                // Compiled because the pattern is matched against every node on each reload; a
                // null or malformed pattern throws here and aborts construction.
                supportedHostNameRegex_ = new Regex(supportedHostNameRegexPattern, RegexOptions.Compiled);
                // Must exist before ReloadWebServiceSettings runs, because that method locks on it
                // and locking on null throws.
                activeNodesLock_ = new object();
                ReloadWebServiceSettings();
                tracer_.Info("Successfully initialized PrePublishSink");
            } catch(Exception e) {
                tracer_.Fatal(e, "Failed to initialize PrePublishSink");
                throw;
            }
        }

        /// <summary>
        /// Disposes only the node data source; the cached arrays stay readable, but later reloads
        /// use the disposed source.
        /// </summary>
        public void Dispose() {
            clusterNodesDataSource_.Dispose();
        }

        /// <summary>
        /// Takes effect at the next publish. A null value is stored as is and only fails when
        /// ExtendConfiguration_ calls IsFeatureEnabled.
        /// </summary>
        public void SetLicenseInfo(ILicensingInfo newLicenseInfo) {
            licensingInfo_ = newLicenseInfo;
        }

        /// <summary>
        /// Runs exactly the same extension as Publish, so an unpublish also increments
        /// publishRevision and rewrites every item.
        /// </summary>
        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
        { 
            ExtendConfiguration_(config, master, policies, persist); 
        }
        
        public string Name
        {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// targetCulture is not used; every culture receives the same extension.
        /// </summary>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, System.Globalization.CultureInfo targetCulture, IConfiguration persist)
        { 
            ExtendConfiguration_(config, master, policies, persist); 
        }

        /// <summary>
        /// Always true, reporting this sink as mandatory.
        /// </summary>
        public bool IsMandatory { get { return true; } }


        /// <summary>
        /// Wraps the body between BEGIN and END lines. A line break and carriage return follow the
        /// BEGIN line, but nothing is inserted before END, so the body must supply its own trailing
        /// line break: "ABC\n" gives BEGIN, "\n\r", "ABC\n", END.
        /// </summary>
        public static string GetPemCertificatePublicKey(string certificatePublicKey) {
            return String.Format("-----BEGIN CERTIFICATE-----\n\r{0}-----END CERTIFICATE-----",certificatePublicKey);
        }
        
        
        /// <summary>
        /// The setter rejects null, so if the data source returns null the instance reload throws
        /// before any cached array is replaced.
        /// </summary>
        private ClusterNode[] ActiveNodes_
        {
            get
            {
                return activeNodes_;
            }
            set
            {
                if (null == value)
                    throw new ArgumentNullException("value");

                activeNodes_ = value;
            }
        }

        /// <summary>
        /// Builds parallel arrays with one entry per node. Example: nodes A and B where B has no
        /// certificate gives URLs for both, certificates ["&lt;pem A&gt;", ""] and thumbprints
        /// ["&lt;thumb A&gt;", ""], and a fatal trace for B. The loop still continues, so a missing
        /// certificate never shortens the lists.
        /// </summary>
        public static void ReloadWebServiceSettings(Tracer tracer, 
                                                    Regex supportedHostNameRegexPattern,
                                                    ClusterNode[] clusterNodes,
                                                    out string[] otpWebServiceUrls,
                                                    out string[] policyWebServiceUrls,
                                                    out string[] eventSinkWebServiceUrls,
                                                    out string[] authenticationWebServiceUrls,
                                                    out string[] secretsWebServiceUrls,
                                                    out string[] definitionsDispatcherWebServiceUrls,
                                                    out string[] eventSinkDataTunnelWebServiceUrls,
                                                    out string[] webServiceCertificates,
                                                    out string[] webServiceCertificatesThumbPrints,
                                                    out string localWebServiceCertificate,
                                                    out string localWebServiceCertificateThumbPrint,
                                                    out string[] serverHostNames) {

            tracer.Info("Reloading web-service settings");
            // Start as null so they stay null when no node matches the local server name.
            localWebServiceCertificate = null;
            localWebServiceCertificateThumbPrint = null;
            String localServerName = Caltavex.Backend.Server.Cluster.ClusterUtils.ServerName;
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
            for (int i = 0; i < clusterNodes.Length; ++i)
            {
                ClusterNode clusterNode = clusterNodes[i];
                ClusterNodeInfo nodeInfo = clusterNode.NodeInfo;
                // The second argument is true only when the node's server name does not match the
                // supported host name regex.
                string clientUrl = clusterNode.GetClientURL(true, !supportedHostNameRegexPattern.IsMatch(clusterNode.ServerName));
                // Each service URL is the node's client URL, then a slash, then the service path
                // constant; all seven URLs for a node share the same client URL.
                otpWebServiceUrls[i] = String.Format("{0}/{1}", clientUrl, CommonConstants.InitOTPWebServiceUri);
                eventSinkWebServiceUrls[i] = String.Format("{0}/{1}", clientUrl, CommonConstants.EventSinkWebServiceUri);
                policyWebServiceUrls[i] = String.Format("{0}/{1}", clientUrl, CommonConstants.PolicyWebServiceUri);
                authenticationWebServiceUrls[i] = String.Format("{0}/{1}", clientUrl, CommonConstants.AuthenticationWebServiceUri);
                secretsWebServiceUrls[i] = String.Format("{0}/{1}", clientUrl, CommonConstants.SecretWebServiceUri);
                definitionsDispatcherWebServiceUrls[i] = String.Format("{0}/{1}", clientUrl, CommonConstants.DefinitionsDispatcherWebServiceUri);
                eventSinkDataTunnelWebServiceUrls[i] = string.Format("{0}/{1}", clientUrl, CommonConstants.EventSinkDataTunnelWebServiceUri);
                serverHostNames[i] = clusterNode.ServerName;
                if (nodeInfo.Certificate != null)
                {
                    webServiceCertificates[i] = GetPemCertificatePublicKey(nodeInfo.Certificate);
                    webServiceCertificatesThumbPrints[i] = nodeInfo.CertificateThumbPrint;
                    // Names are compared case-insensitively; if several nodes match, the last one
                    // wins.
                    if (0 == String.Compare(clusterNode.ServerName, localServerName, true))
                    {
                        localWebServiceCertificate = webServiceCertificates[i];
                        localWebServiceCertificateThumbPrint = webServiceCertificatesThumbPrints[i];
                    }
                }
                else
                {
                    // Empty strings keep the index aligned, so the joined certificate list still
                    // has one field per node, for example "pemA;".
                    webServiceCertificates[i] = String.Empty;
                    webServiceCertificatesThumbPrints[i] = String.Empty;
                    tracer.Fatal("A certificate is not installed on client web-site of node '{0}'", nodeInfo.ServerAddress);
                }
            }
        }

        /// <summary>
        /// Nodes are fetched outside the lock so a slow query does not block a publish that is
        /// reading the snapshot.
        /// </summary>
        public void ReloadWebServiceSettings() {
            ClusterNode[] activeNodesTmp = clusterNodesDataSource_.GetActiveNodes();
            // The out arguments alias the instance fields, so each field is overwritten as soon as
            // the static method assigns it; holding the lock for the whole call is what stops a
            // publish from seeing new URL arrays alongside old certificate arrays.
            lock (activeNodesLock_) {
                ActiveNodes_ = activeNodesTmp;
                ReloadWebServiceSettings(tracer_, 
                    supportedHostNameRegex_,
                    activeNodesTmp,
                    out otpWebServiceUrls_, 
                    out policyWebServiceUrls_, 
                    out eventWebServiceUrls_,
                    out authenticationWebServiceUrls_,
                    out secretsWebServiceUrls_,
                    out definitionsDispatcherWebServiceUrls_,
                    out eventSinkDataTunnelWebServiceUrls_,
                    out webServiceCertificates_,
                    out webServiceCertificatesThumbPrints_,
                    out localWebServiceCertificate_,
                    out localWebServiceCertificateThumbPrint_,
                    out serverHostNames_);
            }
        }

        /// <summary>
        /// Joins each array with the delimiter and writes the results under fixed keys. For
        /// example, two nodes give a policy URL value of "u1;u2". Every service's Cert key receives
        /// the same joined certificate list.
        /// </summary>
        public static void WriteWebServicesConfig(Tracer tracer,
                                                  IConfiguration config,
                                                  string[] otpWebServiceUrls,
                                                  string[] policyWebServiceUrls,
                                                  string[] eventSinkWebServiceUrls,
                                                  string[] authenticationWebServiceUrls,
                                                  string[] secretWebServiceUrls,
                                                  string[] definitionsDispatcherWebServiceUrls,
                                                  string[] eventSinkDataTunnelWebServiceUrls,
                                                  string[] clientPortalCertificates,
                                                  string[] clientPortalCertificatesThumbPrints,
                                                  string[] serverHostNames) {
            string otpWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, otpWebServiceUrls);
            string eventSinkWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, eventSinkWebServiceUrls);
            string policyWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, policyWebServiceUrls);
            string authenticationWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, authenticationWebServiceUrls);
            string secretWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, secretWebServiceUrls);
            string definitionsDispatcherWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, definitionsDispatcherWebServiceUrls);
            string eventSinkDataTunnelWebServiceUrlsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, eventSinkDataTunnelWebServiceUrls);
            string clientPortalCertificatesAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, clientPortalCertificates);
            string clientPortalCertificatesThumbPrintsAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, clientPortalCertificatesThumbPrints);
            string serverHostNamesAsStr = TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, serverHostNames);

            // Only URLs are traced; certificates and thumbprints are written without being logged.
            tracer.Info("OTPWebService URL: {0}", otpWebServiceUrlsAsStr);
            tracer.Info("EventSinkWebService URL: {0}", eventSinkWebServiceUrlsAsStr);
            tracer.Info("PolicyWebService URL: {0}", policyWebServiceUrlsAsStr);
            tracer.Info("AuthenticationWebService URL: {0}", authenticationWebServiceUrlsAsStr);
            tracer.Info("SecretWebService URL: {0}", secretWebServiceUrlsAsStr);
            tracer.Info("DefinitionsDispatcherWebService URL: {0}", definitionsDispatcherWebServiceUrlsAsStr);
            tracer.Info("EventSinkDataTunnelWebServiceValue URL: {0}", eventSinkDataTunnelWebServiceUrlsAsStr);

            // write OTPWebService related config items
            config["otpWebServiceURL"] = otpWebServiceUrlsAsStr;
            // These action items are fixed strings that do not depend on the cluster nodes; only
            // the URL and Cert items vary with the nodes.
            config["otpWebServiceInitOTPURL"] = "http://tempuri.org/InitOTP";
            config["otpWebServiceInitOTPAuthenticatedURL"] = "http://tempuri.org/InitOTPAuthenticated";
            config["otpWebServiceCert"] = clientPortalCertificatesAsStr;

            // write EventSinkWebService properties
            config["eventsWebServiceUrl"] = eventSinkWebServiceUrlsAsStr;
            config["eventsWebServiceSubmitLogsUrl"] = "http://tempuri.org/SubmitLogs";
            config["eventsWebServiceSubmitAlertsUrl"] = "http://tempuri.org/SubmitAlerts";
            config["eventsWebServiceSubmitLogsAuthenticatedUrl"] = "http://tempuri.org/SubmitLogsAuthenticated";
            config["eventsWebServiceSubmitAlertsAuthenticatedUrl"] = "http://tempuri.org/SubmitAlertsAuthenticated";
            config["eventsWebServiceCert"] = clientPortalCertificatesAsStr;

            // write PolicyWebService properties
            config["policyWebServiceUrl"] = policyWebServiceUrlsAsStr;
            config["policyWebServiceGetMachinePolicyUrl"] = "http://tempuri.org/GetMachinePolicy";
            config["policyWebServiceGetUserPolicyUrl"] = "http://tempuri.org/GetUserPolicy";
            config["policyWebServiceGetMachinePolicyAuthenticatedUrl"] = "http://tempuri.org/GetMachinePolicyAuthenticated";
            config["policyWebServiceGetUserPolicyAuthenticatedUrl"] = "http://tempuri.org/GetUserPolicyAuthenticated";
            config["policyWebServiceCert"] = clientPortalCertificatesAsStr;

            // write AuthenticationWebService properties
            config["authenticationWebServiceUrl"] = authenticationWebServiceUrlsAsStr;
            config["authenticationWebServiceRegisterMachineUrl"] = "http://tempuri.org/RegisterMachine";
            config["authenticationWebServiceRegisterUserUrl"] = "http://tempuri.org/RegisterUser";
            config["authenticationWebServiceUpdateMachineIDUrl"] = "http://tempuri.org/UpdateMachineID";
            config["authenticationWebServiceCert"] = clientPortalCertificatesAsStr;

            // write SecretWebService properties
            config["secretWebServiceUrl"] = secretWebServiceUrlsAsStr;
            config["secretWebServiceInsertUserSecretUrl"] = "http://tempuri.org/InsertUserSecret";
            config["secretWebServiceInsertMachineSecretUrl"] = "http://tempuri.org/InsertMachineSecret";
            config["secretWebServiceGetUserSecretsUrl"] = "http://tempuri.org/GetUserSecrets";
            config["secretWebServiceGetMachineSecretsUrl"] = "http://tempuri.org/GetMachineSecrets";
            config["secretWebServiceRemoveUserSecretsUrl"] = "http://tempuri.org/RemoveUserSecrets";
            config["secretWebServiceRemoveMachineSecretsUrl"] = "http://tempuri.org/RemoveMachineSecrets";
            config["secretWebServiceRemoveAllUserSecretsUrl"] = "http://tempuri.org/RemoveAllUserSecrets";
            config["secretWebServiceRemoveAllMachineSecretsUrl"] = "http://tempuri.org/RemoveAllMachineSecrets";
            config["secretWebServiceCert"] = clientPortalCertificatesAsStr;

            // Definitions Dispatcher
            config["DataTunnelDefinitionsDispatcherWebServiceUrl"] = definitionsDispatcherWebServiceUrlsAsStr;
            config["DataTunnelDefinitionsDispatcherWebServiceCert"] = clientPortalCertificatesAsStr;
            // Thumbprints are written only for the two data tunnel services, not for the other
            // services.
            config["DataTunnelDefinitionsDispatcherWebServiceCertThumbPrint"] = clientPortalCertificatesThumbPrintsAsStr;

            // Event Sink Data Tunnel
            config["DataTunnelEventSinkWebServiceUrl"] = eventSinkDataTunnelWebServiceUrlsAsStr;
            config["DataTunnelEventSinkWebServiceCert"] = clientPortalCertificatesAsStr;
            config["DataTunnelEventSinkWebServiceCertThumbPrint"] = clientPortalCertificatesThumbPrintsAsStr;

            // Server names
            config["ServerHostNames"] = serverHostNamesAsStr;
        }

        /// <summary>
        /// A missing enabled flag becomes false. When the flag is enabled, vendor items that are
        /// already present are kept and missing ones are set to empty. When it is disabled, both
        /// vendor items are always overwritten with empty. The stored flag must be a boolean,
        /// because it is unboxed with a direct cast.
        /// </summary>
        public static void ConfigureContentInspection(IConfiguration config) {
            if (!config.HasItem("contentInspectionEnabled")) {
                config["contentInspectionEnabled"] = false;
            }

            if ((bool)config["contentInspectionEnabled"]) {
                if (!config.HasItem("contentInspectionVendorConfigurationXml")) {
                    config["contentInspectionVendorConfigurationXml"] = String.Empty;
                }
                if (!config.HasItem("contentInspectionVendorName")) {
                    config["contentInspectionVendorName"] = String.Empty;
                }
            } else { 
                // the content inspection modules enabled checkboxes are disabled when "ContentInspectionEnabled" is unchecked
                // so their value here is unknown and must be determined.
                config["contentInspectionVendorConfigurationXml"] = String.Empty;
                config["contentInspectionVendorName"] = String.Empty;
            }
        }

        public static void UpdateHardDiskEncryptionStatus(ILicensingInfo licensingInfo, IConfiguration config)
        {
            // Reflects the current licence on every publish, overwriting any value already in the
            // configuration.
            config["hardDiskEncryptionEnabled"] = licensingInfo.IsFeatureEnabled(ApplicationFeatures.LlfgHdeEnabled.ToString());
        }

        public static void UpdateFileShadowingConfig(IConfiguration config)
        {
            // Always set to true, whatever value the configuration held before.
            config["fileShadowingEncryptFiles"] = true;
        }

        public static void SetMediaEncryptionStatus(ILicensingInfo licensingInfo, IConfiguration config)
        {
            config["mediaEncryptionStatus"] = licensingInfo.IsFeatureEnabled( ApplicationFeatures.LlfgUfdEnabled.ToString() );
        }

        public static void UpdateAntiVirusStatus(ILicensingInfo licensingInfo, IConfiguration config) {
            config["AntiVirusScanEnabled"] = licensingInfo.IsFeatureEnabled(ApplicationFeatures.LlfgAntiVirusEnabled.ToString());
        }

        public static void SetIgnorePS2KeyLoggers(IConfiguration config)
        {
            // Copies the server-wide setting into each published configuration.
            config["ignorePS2KeyLoggers"] = ServerConfigurationUtils.IgnorePS2KeyLoggers;
        }

        /// <summary>
        /// Produces each node's unique id, joined in node order. Example: nodes whose ids are "p"
        /// and "q" give "p;q".
        /// </summary>
        public static string CalculatePolicySource(ClusterNode[] activeNodes, IConfiguration config) {
            string[] policySources = new string[activeNodes.Length];
            for (int i = 0; i < activeNodes.Length; ++i) {
                policySources[i] = ServerUtils.GetServerUniqueId(activeNodes[i].ServerName, config, true);
            }
            return TextUtils.ConcatStrings(CLUSTER_NODES_DELIMETER, policySources);
        }

        /// <summary>
        /// Modifiy: 
        /// Web service URL's (also change in UpdateServerSettings)
        /// Certificates
        /// </summary>
        private void ExtendConfiguration_(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist) {
            // Held for the whole method and released in finally, so a failure at any step still
            // unlocks the configuration.
            config.AcquireModificationLock();
            try {
                string[] otpWebServiceUrls, policyWebServiceUrls, eventSinkWebServiceUrls, clientPortalCertificates, clientPortalCertificatesThumbPrints, 
                    authenticationWebServiceUrls, secretWebServiceUrls, definitionsDispatcherWebServiceUrls, eventSinkDataTunnelWebServiceUrls;
                ClusterNode[] activeNodes;
                string[] serverHostNames;
                string publishRevision;
                /*
                 * fetch synchronized 
                 */ 
                lock (activeNodesLock_) {
                    otpWebServiceUrls = this.otpWebServiceUrls_;
                    policyWebServiceUrls = this.policyWebServiceUrls_;
                    eventSinkWebServiceUrls = this.eventWebServiceUrls_;
                    clientPortalCertificates = this.webServiceCertificates_;
                    clientPortalCertificatesThumbPrints = this.webServiceCertificatesThumbPrints_;
                    authenticationWebServiceUrls = this.authenticationWebServiceUrls_;
                    secretWebServiceUrls = this.secretsWebServiceUrls_;
                    definitionsDispatcherWebServiceUrls = this.definitionsDispatcherWebServiceUrls_;
                    eventSinkDataTunnelWebServiceUrls = this.eventSinkDataTunnelWebServiceUrls_;
                    serverHostNames = this.serverHostNames_;
                    activeNodes = ActiveNodes_;
                }
                /*
                 * alter policy attributes
                 */
                foreach (PublishedPolicy publishedPolicy in policies.Values) {
                    // Every policy in the dictionary receives the same source string, which is
                    // recomputed for each policy.
                    publishedPolicy.Policy.Source = CalculatePolicySource(activeNodes, config);
                }
                SetIgnorePS2KeyLoggers(config);
                /*
                 * alter configuration info
                 */ 
                {
                    // The revision is stored as a string. A missing value starts from "0", so the
                    // first publish writes "1", and "41" becomes "42". A non-numeric value throws
                    // FormatException, which the catch block traces and rethrows.
                    publishRevision = "0";
                    if (config.HasItem("publishRevision")) {
                        publishRevision = (string) config["publishRevision"];
                    }
                    publishRevision = (Int32.Parse(publishRevision) + 1).ToString();
                    config["publishRevision"] = publishRevision;
                    // The configuration, the master policy and the persisted configuration all
                    // receive the same new revision.
                    master.PublishRevision = publishRevision;
                    // The persisted configuration is locked only while its revision and section
                    // flags are written.
                    persist.AcquireModificationLock();
                    persist["publishRevision"] = publishRevision;

                    // An existing section flag is copied into the persisted configuration; a
                    // missing one defaults to true in both configurations.
                    if (config.HasItem("publishMachineSection")) {
                        persist["publishMachineSection"] = config["publishMachineSection"];
                    } else {
                        persist["publishMachineSection"] = true;
                        config["publishMachineSection"] = true;
                    }
                    if (config.HasItem("publishUserSection")) {
                        persist["publishUserSection"] = config["publishUserSection"];
                    } else {
                        persist["publishUserSection"] = true;
                        config["publishUserSection"] = true;
                    }

                    persist.ReleaseModificationLock();
                    // Runs before the web service items are written. It can add entries to the
                    // caller's policies dictionary, but only after the Source loop above has
                    // already run.
                    ConfigureRegistryPublishing_(config, master, policies);
                    WriteWebServicesConfig(
                        tracer_,
                        config, 
                        otpWebServiceUrls, 
                        policyWebServiceUrls, 
                        eventSinkWebServiceUrls, 
                        authenticationWebServiceUrls, 
                        secretWebServiceUrls, 
                        definitionsDispatcherWebServiceUrls, 
                        eventSinkDataTunnelWebServiceUrls, 
                        clientPortalCertificates, 
                        clientPortalCertificatesThumbPrints, 
                        serverHostNames);
                    ConfigureContentInspection(config);
                    // These three flags use licensingInfo_ as read at this moment, so a concurrent
                    // SetLicenseInfo can affect them.
                    UpdateHardDiskEncryptionStatus(licensingInfo_, config);
                    UpdateFileShadowingConfig(config);
                    SetMediaEncryptionStatus(licensingInfo_, config);
                    UpdateAntiVirusStatus(licensingInfo_, config);
                }
            } catch(Exception e) {
                // Traced and rethrown, so the publish fails; the finally block still releases the
                // configuration lock.
                tracer_.Error(e, "Failed to extend publish configuration");
                throw;
            } finally {
                config.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// Does nothing when the policies lack the scope's policy. Otherwise it names the scope
        /// file, "&lt;master&gt; (MACHINE).reg" for Machine and "(USER)" for any other scope. When
        /// forceFIPSCompliance converts to true, it stops there. Otherwise it also names one file
        /// per policy type, for example "Action - Default (MACHINE).reg", and adds a copy of the
        /// scope policy for any type that is missing.
        /// </summary>
        private static void GenerateRegistryFileNames_(PolicyTypes scope, Dictionary<PolicyTypes, PublishedPolicy> policies, DlpPolicy master, Dictionary<PolicyTypes, string> regFileNames, IConfiguration config) {

            PublishedPolicy masterPolicy;
            if (!policies.TryGetValue(scope, out masterPolicy))
                return;

            string consistSubFileNamePart = (scope == PolicyTypes.Machine) ? "MACHINE" : "USER";
            regFileNames[scope] = String.Format("{0} ({1}).reg", master.Name, consistSubFileNamePart);

            if (Convert.ToBoolean(config["forceFIPSCompliance"]))
                return;

            foreach (PolicyTypes flag in Enum.GetValues(typeof(PolicyTypes))) {
                // Relies on the numeric order of the enum: only values from Action to Plugin
                // inclusive are combined with the scope bit to form a dictionary key.
                if ((flag >= PolicyTypes.Action && flag <= PolicyTypes.Plugin)) {
                    regFileNames[flag | scope] = String.Format("{2} - {0} ({1}).reg", master.Name, consistSubFileNamePart, flag.ToString());
                    if (!policies.ContainsKey(flag | scope))
                        policies[flag | scope] = new PublishedPolicy(DlpPolicy.CreatePolicy(masterPolicy.Policy, masterPolicy.Policy.Id, masterPolicy.Policy.Revision));
                }
            }
        }

        /// <summary>
        /// Returns without changes unless publishPolicyRegFiles holds true; that item must be a
        /// boolean because it is unboxed with a direct cast. Otherwise it sets the folder names,
        /// collects file names for Machine and then User into one dictionary, and stores that
        /// dictionary in the configuration.
        /// </summary>
        private static void ConfigureRegistryPublishing_(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies) {
            if (!(bool)config["publishPolicyRegFiles"])
                return;

            config["ProtectorFolderName"] = "protector";
            config["EncryptorFolderName"] = "encryptor";
            config["SettingsFolderName"] = "settings";
            config["ProtectorAgentFolderName"] = "base";

            Dictionary<PolicyTypes, string> regFileNames = new Dictionary<PolicyTypes, string>();
            GenerateRegistryFileNames_(PolicyTypes.Machine, policies, master, regFileNames, config);
            GenerateRegistryFileNames_(PolicyTypes.User, policies, master, regFileNames, config);
            config["publishPolicyRegFileNames"] = regFileNames;
        }
    }
}
