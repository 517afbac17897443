/*
 * Acts as the first sink of the policy publish chains. It keeps the active web and database
 * cluster nodes, along with the web service URLs, certificates and host names derived from them,
 * and writes these into the configuration of each published policy. ReloadWebServiceSettings
 * replaces all cached values together under activeNodesLock_. Publish copies them under the same
 * lock before use, so one publish works from one reload. Licensing info set at construction or
 * through SetLicenseInfo feeds the disk encryption and licensed feature settings that Publish
 * writes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

using Caltavex.Utils.Trace;

using Caltavex.Utils.Licensing;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Broadcast;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Common.Cluster;

using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Backend.Server.Cluster;

namespace Caltavex
{
	public class PolicyWebServicePrePublishSink : IPublishSink, IDisposable
	{
		Tracer tracer_;
		ILicensingInfo licensingInfo_;
		string[] otpWebServiceUrls_;
		string[] policyWebServiceUrls_;
		string[] eventWebServiceUrls_;
		string[] authenticationWebServiceUrls_;
		string[] secretWebServiceUrls_;
		string[] definitionsDispatcherWebServiceUrls_;
		string[] eventSinkDataTunnelWebServiceUrls_;
		string[] webServiceCertificates_;
		string[] webServiceCertificatesThumbPrints_;
		string[] serverHostNames_;
		string localWebServiceCertificate_;
		string localWebServiceCertificateThumbPrint_;

		
		/// <summary>
		/// Compiled once from the supported host name pattern and passed to each reload.
		/// </summary>
		Regex supportedHostNameRegex_;
		
		/// <summary>
		/// Guards activeNodes_ and every derived array and certificate string written by
		/// ReloadWebServiceSettings.
		/// </summary>
		object activeNodesLock_;
		ClusterNode[] activeNodes_;
		IClusterNodeDataSource clusterNodesDataSource_;
		
		PooledDBManagerFactory dbManagerFactory_;

		/// <summary>
		/// Creates new object.
		/// </summary>
		/// <param name="tracer">Tracer instance to use for logging operations.</param>
		public PolicyWebServicePrePublishSink(Tracer tracer, ILocalServiceUtilizer localServiceUtilizer, string supportedHostNameRegexPattern)
		{
			// Every other failure in the constructor is logged and then rethrown, so no object is
			// returned with fields left null.
			if (tracer == null)
				throw new ArgumentNullException("tracer");
			// Fields are set in dependency order: the node data source needs the pooled factory,
			// and ReloadWebServiceSettings needs the data source, the regex and the lock, so it
			// runs last.
			try
			{
				tracer_ = tracer;
				licensingInfo_ = localServiceUtilizer.LicensingInfo;
				dbManagerFactory_ = (PooledDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
				clusterNodesDataSource_ = ServerConfigurationUtils.GetClusterNodeDataSource(tracer, dbManagerFactory_);
				supportedHostNameRegex_ = new Regex(supportedHostNameRegexPattern,RegexOptions.Compiled);
				activeNodesLock_ = new object();
				ReloadWebServiceSettings();
				tracer_.Info("Successfully initialized PolicyWebServicePrePublishSink");
			}
			catch (Exception e) 
			{
				tracer_.Fatal(e, "Failed to initialize PolicyWebServicePrePublishSink");
				throw;
			}
		}
		
		public void Dispose()
		{
			// Disposes the cluster node data source created in the constructor.
			clusterNodesDataSource_.Dispose();
		}
		
		#region IPublishSink Members
		/// <summary>
		/// Clean up configuration applied earlier by this plug-in form previous publish action.
		/// </summary>
		/// <param name="config">Configuration changes target.</param>
		/// <param name="master">Policy being unpublished.</param>
		/// <param name="policies">Dictionary of masters and dependants of the unpublished policy.</param>
		public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
		{
		}

		/// <summary>
		/// Name property implementation for this plug-in.
		/// </summary>
		public string Name
		{
			get
			{
				return GetType().Name;
			}
		}

		public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetColture, IConfiguration persist)
		{
			// The empty arrays are replaced inside the lock; only references are copied there, and
			// the work below runs without holding the lock.
			string[] otpUrls = new string[0];
			string[] authenticationUrls = new string[0];
			string[] secretUrls = new string[0];
			string[] definitionsDispatcherUrls = new string[0];
			string[] eventSinkDataTunnelUrls = new string[0];
			string[] policyUrls = new string[0];
			string[] eventUrls = new string[0];
			string[] webServiceCertificates = new string[0];
			string[] webServiceCertificatesThumbPrints = new string[0];
			string[] hosts = new string[0];
			ClusterNode[] activeNodes = new ClusterNode[0];
			lock (activeNodesLock_)
			{
				otpUrls = otpWebServiceUrls_;
				policyUrls = policyWebServiceUrls_;
				eventUrls = eventWebServiceUrls_;
				webServiceCertificates = webServiceCertificates_;
				webServiceCertificatesThumbPrints = webServiceCertificatesThumbPrints_;
				authenticationUrls = authenticationWebServiceUrls_;
				secretUrls = secretWebServiceUrls_;
				definitionsDispatcherUrls = definitionsDispatcherWebServiceUrls_;
				eventSinkDataTunnelUrls = eventSinkDataTunnelWebServiceUrls_;
				hosts = serverHostNames_;
				activeNodes = activeNodes_;
			}


			// Each published policy gets a source computed from the same node snapshot and the
			// target configuration.
			foreach (PublishedPolicy publishedPolicy in policies.Values)
                publishedPolicy.Policy.Source = PrePublishSink.CalculatePolicySource(activeNodes, config);



			try
			{
				// publishRevision is set to "0" both in the target configuration and on the master
				// policy.
				config.AcquireModificationLock();

				config["publishRevision"] = "0";
				master.PublishRevision = "0";

				// URLs, certificates and host names are written first, then the content
				// inspection, disk encryption, file shadowing, licensed feature and key logger
				// settings, all under the target configuration's lock.
				PrePublishSink.WriteWebServicesConfig(tracer_, config, otpUrls, policyUrls, eventUrls , authenticationUrls, secretUrls, definitionsDispatcherUrls, eventSinkDataTunnelUrls, webServiceCertificates, webServiceCertificatesThumbPrints, hosts);

                PrePublishSink.ConfigureContentInspection(config);
                PrePublishSink.UpdateHardDiskEncryptionStatus(licensingInfo_, config);
                PrePublishSink.UpdateFileShadowingConfig(config);
                PrePublishSink.SetLicensedFeatureStatus(licensingInfo_, config, ApplicationFeatures.AgentProtector);
                PrePublishSink.SetLicensedFeatureStatus(licensingInfo_, config, ApplicationFeatures.MobilePolicy);
                PrePublishSink.SetLicensedFeatureStatus(licensingInfo_, config, ApplicationFeatures.ApplicationControl);
                PrePublishSink.SetIgnorePS2KeyLoggers(config);
			}
			finally
			{
				config.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// Read under the same lock as a reload, so the value comes from one complete reload.
		/// </summary>
		public string Certificate
		{
			get
			{
				string certificate = String.Empty;
				lock (activeNodesLock_)
				{
					certificate = localWebServiceCertificate_;
				}
				return certificate;
			}
		}

		/***
		 * Gets the local server web service certificate thumbprint in base64 encoded strings.
		 */
		public string CertificateThumbPrint
		{
			get
			{
				string thumbPrint = String.Empty;
				lock (activeNodesLock_)
				{
					thumbPrint = localWebServiceCertificateThumbPrint_;
				}
				return thumbPrint;
			}
		}

		/// <summary>
		/// Always true for this sink.
		/// </summary>
		public bool IsMandatory
		{
			get
			{
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Takes effect on the next Publish; the field is assigned without taking the lock.
		/// </summary>
		public void SetLicenseInfo(ILicensingInfo licensingInfo)
		{
			licensingInfo_ = licensingInfo;
		}

		/// <summary>
		/// Active nodes are fetched before the lock is taken, so the database call does not block
		/// publishes; the nodes and all values derived from them are then replaced inside one lock.
		/// </summary>
		public void ReloadWebServiceSettings()
		{
			ClusterNode[] activeNodes = clusterNodesDataSource_.GetActiveNodes(
			                                                    ClusterNodeRole.WebServer |
			                                                    ClusterNodeRole.DatabaseServer);
			
			lock (activeNodesLock_)
			{
				activeNodes_ = activeNodes;
				PrePublishSink.ReloadWebServiceSettings(tracer_, supportedHostNameRegex_ , activeNodes, 
				                         out otpWebServiceUrls_, out policyWebServiceUrls_, 
				                         out eventWebServiceUrls_, out authenticationWebServiceUrls_, 
				                         out secretWebServiceUrls_, out definitionsDispatcherWebServiceUrls_, out eventSinkDataTunnelWebServiceUrls_,
				                         out webServiceCertificates_, out webServiceCertificatesThumbPrints_, 
				                         out localWebServiceCertificate_, out localWebServiceCertificateThumbPrint_, out serverHostNames_);
			}
		}

		/// <summary>
		/// Reads and writes activeNodes_ without taking the lock; the setter rejects null.
		/// </summary>
		public ClusterNode[] ActiveNodes_
		{
			get
			{
				return activeNodes_;
			}

			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				activeNodes_ = value;
			}
		}
	}
}
