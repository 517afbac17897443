/*
 * Runs a discovery scan that sends every file the crawler reports through the inspection plugin.
 * The constructor loads the crawler configuration and then an incident template, and only after
 * that creates the crawler and subscribes to its file event. The configuration comes from
 * DiscoveryConfig.xml beside the executing assembly, or from an embedded resource of that name if
 * the file is absent; the template always comes from an embedded resource. Scan starts the
 * crawler. For each reported path, the handler escapes it into the template, starts an inspection
 * and waits for that inspection to finish.
 */
using System;
using System.Xml;
using System.IO;

using Caltavex.Common.DataInspector;
using System.Reflection;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{
	public class FileDiscoveryManager
	{
		private const string CONFIG_FILE_NAME = "DiscoveryConfig.xml";
		private const string INCIDENT_FILE_NAME = "DiscoveryIncident.xml";

		private Caltavex.Utils.Trace.Tracer tracer_;
		
		private DiscoveryConfiguration config_;
		private FileDiscoveryCrawler crawler_;

		private IInspectionPlugin inspectionPlugin_;
		private string discoveryXml_;
		
		public FileDiscoveryManager(Caltavex.Utils.Trace.Tracer tracer, IInspectionPlugin inspectionPlugin)
		{
			tracer_ = tracer;
            inspectionPlugin_ = inspectionPlugin;
			
			// Load config
			LoadDiscoveryConfig_();
						
			// Load Discovery Incident from embedded resource
			LoadDiscoveryXml_();
			
			// Prepare crawler
			crawler_ = new FileDiscoveryCrawler(config_, tracer);
			crawler_.FileHandlerEvent += new FileHandlerDelegate(crawlerFileHandler_);
		}

		public void Scan()
		{
			crawler_.Start();
		}

		private void LoadDiscoveryConfig_()
		{
			string mydir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			XmlDocument configDoc = new XmlDocument();
			// With no resolver, external resources referenced from the XML are not fetched while
			// loading.
			configDoc.XmlResolver = null;
			// Try to load configuration from file
			string configFile = Path.Combine(mydir, CONFIG_FILE_NAME);
			if (File.Exists(configFile))
			{
				tracer_.Info("Loading configuration from file");
				configDoc.Load(configFile);
			}
			else
			{
				// Load from assembly
				tracer_.Info("Couldn't find config file, loading default config");
				// The resource name is the class's namespace plus the file name, for example
				// "Caltavex.Backend.Agent.Controller.Connector.Discoverer.DiscoveryConfig.xml".
				string configResourceName = String.Format("{0}.{1}", this.GetType().Namespace, CONFIG_FILE_NAME);
				
				using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(configResourceName))
				{
					XmlTextReader reader = new XmlTextReader(s);
					reader.XmlResolver = null;
					configDoc.Load(reader);
				}
			}
			config_ = DiscoveryConfiguration.FromXml(configDoc.DocumentElement);
		}
		
		private void LoadDiscoveryXml_()
		{
			string xmlResourceName = String.Format("{0}.{1}", this.GetType().Namespace, INCIDENT_FILE_NAME);
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(xmlResourceName))
			{
				using (StreamReader sr = new StreamReader(s))
				{
					discoveryXml_ = sr.ReadToEnd();
				}
			}
		}
		
		private void crawlerFileHandler_(object sender, string filePath)
		{
			try
			{
				tracer_.Debug("Inspecting file {0}", filePath);
				// The template is a String.Format pattern with {0} for the path, so any literal
				// braces in it must be doubled; escaping keeps a path containing characters such
				// as & or < from breaking the XML.
				string xml = String.Format(discoveryXml_, Caltavex.Utils.Xml.XmlUtils.XmlEscape(filePath));
				string jobId = inspectionPlugin_.StartInspectDataText(xml);
                // Waiting here makes each file's inspection finish before the handler returns to
                // the crawler.
                inspectionPlugin_.WaitForInspectionCompletion(jobId);
			}
			catch (Exception e)
			{
              // Failures are logged with the path and not rethrown into the crawler's event.
              tracer_.Warning(e, "Failed to inspect file {0}", filePath);
			}			
		}
	}
}
