/*
 * Reads a generators manifest whose root element must be reportGenerators and indexes each
 * generator child by its id attribute in a hashtable of ManifestModules. Each entry keeps the
 * generator and layout module strings, split at the first comma into a type name and an assembly
 * name. It also keeps the access rights, licensed features, compartmentalization flag and config
 * element. GetReportGenerator uses an entry to load both assemblies by name, create the layout and
 * generator by reflection, attach the branding logos and call InitGenerator with the entry's
 * config. AddGenerator updates both the hashtable and the XML document, so ToXml returns the
 * manifest with added generators included.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// Creates report generators described by a generators manifest XML.
	/// </summary>
	public class ManifestReportsFactory: IReportGeneratorsFactory
	{
		public const int Version = 1;

		#region Consts and Structs

		/// <summary>
		/// Element and attribute names shared by the manifest reader and AddGenerator; what
		/// AddGenerator writes under these names is what _InitModulesHT reads back.
		/// </summary>
		public abstract class XmlAttributes 
		{
			public const string TAG_REPORT_GENERATORS	= "reportGenerators";
			public const string TAG_GENERATOR			= "generator";
			public const string TAG_CONFIG				= "config";
			
			public const string ATTR_GENERATOR_ID		= "id";
			public const string ATTR_GENERATOR_MODULE	= "generatorModule";
			public const string ATTR_LAYOUT_MODULE		= "layoutModule";
			public const string ATTR_ACCESS_RIGHTS		= "accessRights";
			public const string ATTR_LICENSED_FEATURES	= "licensedFeatures";
			public const string ATTR_COMPARTMENTALIZATION	= "compartmentalization";
			public const string ATTR_XML_VERSION		= "version";
		}
		#endregion
		
		private XmlDocument		_modulesXml			= null;
		private XmlElement		_rootElement		= null;
		private XmlNodeList		_modulesList		= null;
		
		// module names, module instance
		private Hashtable		_modulesHt			= null;
		
		private Tracer	_tracer;

        /// <summary>
        /// Throws ArgumentNullException on null and ArgumentException when the root is not
        /// reportGenerators. Otherwise it indexes every generator entry at once, so a malformed
        /// entry makes construction fail.
        /// </summary>
        public ManifestReportsFactory(XmlDocument modulesXml, Tracer tracer)
		{
            _tracer = tracer;
			if (modulesXml == null)
			{
				throw new ArgumentNullException("modulesXml");
			}
			_modulesXml	= modulesXml;
			_modulesXml.PreserveWhitespace = true;
			// verify XML format
			if (_modulesXml.DocumentElement.Name != XmlAttributes.TAG_REPORT_GENERATORS)
			{
				throw new ArgumentException("input XML document is not a report generators modules XML");
			}

			_InitXmlElements();
		}
		
		public XmlDocument ToXml()
		{
			return _modulesXml;
		}

		public void AddGenerator(string generatorId, string generatorModule, string layoutModule, string accessRights, string licensedFeatures, bool compartmentalization, XmlElement config)
		{
			// Ids are unique, so adding an existing id fails with
			// REPORTS_GENERATOR_ID_ALREADY_EXISTS before anything changes. The ManifestModules
			// built next also checks both module strings and throws ArgumentException before the
			// XML is touched.
			if (_modulesHt.Contains(generatorId))
				throw new SOperationAbortedException(Utils.Exceptions.Errors.REPORTS_GENERATOR_ID_ALREADY_EXISTS,"The generator id {0} already exists", new object[] {generatorId});
		
			// update the hashtable
			_modulesHt.Add(generatorId, new ManifestModules(generatorModule, layoutModule, accessRights, licensedFeatures, compartmentalization, config));
			
			// insert the new generator to the XML
			XmlElement generatorElement = _modulesXml.CreateElement(XmlAttributes.TAG_GENERATOR);
			XmlUtils.SetAttributeValue(generatorElement, XmlAttributes.ATTR_GENERATOR_ID, generatorId, false);
			XmlUtils.SetAttributeValue(generatorElement, XmlAttributes.ATTR_GENERATOR_MODULE, generatorModule, false);
			XmlUtils.SetAttributeValue(generatorElement, XmlAttributes.ATTR_LAYOUT_MODULE, layoutModule, false);
			XmlUtils.SetAttributeValue(generatorElement, XmlAttributes.ATTR_ACCESS_RIGHTS, accessRights, false);
			XmlUtils.SetAttributeValue(generatorElement, XmlAttributes.ATTR_LICENSED_FEATURES, licensedFeatures, false);
			// bool.ToString writes "True" or "False", which bool.Parse in _InitModulesHT accepts
			// when this document is read again.
			XmlUtils.SetAttributeValue(generatorElement, XmlAttributes.ATTR_COMPARTMENTALIZATION, compartmentalization.ToString(), false);

			// Copies the config element's markup in as the generator's child, giving <generator
			// ...><config .../></generator>; the hashtable keeps the caller's element object
			// itself.
			generatorElement.InnerXml = config.OuterXml;
			// Appended to the root of the same document ToXml returns, so the new generator
			// appears there.
			_modulesXml.DocumentElement.AppendChild(generatorElement);
		}

        /// <summary>
        /// Parses the fragment with XmlUtils.LoadXml and then runs the same checks and indexing as
        /// the XmlDocument constructor.
        /// </summary>
        public ManifestReportsFactory(string modulesXmlFragment, Tracer tracer) : this(XmlUtils.LoadXml(modulesXmlFragment, true), tracer){}
		/// <summary>
		/// helper method to initialize the internal members of this class
		/// </summary>
		private void _InitXmlElements()
		{
			_rootElement	= _modulesXml.DocumentElement;
			// The relative path picks up only direct generator children of the root.
			_modulesList	= _rootElement.SelectNodes(XmlAttributes.TAG_GENERATOR);
			_InitModulesHT();
		}
		/// <summary>
		/// initialize a HT to hold instances of generators and layouts assemblies
		/// </summary>
		private void _InitModulesHT()
		{    
            _modulesHt = new Hashtable();
            
			foreach (XmlNode currNode in _modulesList)
			{
                
				// When an attribute is absent the indexer returns null and .Value throws
				// NullReferenceException, which leaves the constructor unwrapped.
				string generatorId			= currNode.Attributes[XmlAttributes.ATTR_GENERATOR_ID].Value;
				string accessRights			= currNode.Attributes[XmlAttributes.ATTR_ACCESS_RIGHTS].Value;
				string licensedFeatures		= currNode.Attributes[XmlAttributes.ATTR_LICENSED_FEATURES].Value;
				// bool.Parse accepts "true" or "false" in any letter case and throws
				// FormatException on anything else.
				bool compartmentalization	= bool.Parse(currNode.Attributes[XmlAttributes.ATTR_COMPARTMENTALIZATION].Value);
				string generatorModule = currNode.Attributes[XmlAttributes.ATTR_GENERATOR_MODULE].Value;
				string layoutModule = currNode.Attributes[XmlAttributes.ATTR_LAYOUT_MODULE].Value;
				XmlElement config = (XmlElement)XmlUtils.GetNode(currNode, XmlAttributes.TAG_CONFIG, true);
				// Hashtable.Add throws ArgumentException when two generator elements share an id.
				_modulesHt.Add(generatorId, new ManifestModules(generatorModule, layoutModule, accessRights, licensedFeatures, compartmentalization, config));
			}				      
		}	

		/// <summary>
		/// instantiate an inner bizlogic entry from the given id
		/// </summary>
		/// <param name="generatorId">		generator type identifier
		/// <param name="description"></param>
		/// </param>
		/// <returns>			report generator instance
		/// </returns>
		public IReportGenerator GetReportGenerator(string generatorId, string description)
		{
			// Creates fresh layout and generator instances on every call; only the parsed manifest
			// entry is kept between calls.
			try
			{
				// An unknown id raises REPORTS_GENERATOR_ID_NOT_FOUND, which the first catch
				// rethrows unchanged so its error code survives.
				if(!_modulesHt.ContainsKey(generatorId))
				{
					throw new SOperationAbortedException(Utils.Exceptions.Errors.REPORTS_GENERATOR_ID_NOT_FOUND,"The input generator id {0} doesn't exist", new object[] {generatorId});
				}
				ManifestModules moduleInfo = (ManifestModules)_modulesHt[generatorId];

				// instantiate the layout object
				Assembly layoutAssembly			= Assembly.Load(moduleInfo.LayoutAssembly);
				// With throwOnError true and ignoreCase false, a type name that is absent or
				// differs only in case throws, and the general catch then wraps it.
				Type layoutType					= layoutAssembly.GetType(moduleInfo.LayoutType, true, false);

				// Activator.CreateInstance needs a public parameterless constructor, and a type
				// that does not implement IReportLayout fails the cast with InvalidCastException.
				IReportLayout newLayout			= (IReportLayout)Activator.CreateInstance(layoutType);
                // Branding images are passed in as in-memory streams, top logo first, then bottom.
                newLayout.AddLogo(LogoTypes.Top, new MemoryStream(Caltavex.Utils.Resources.BrandingUtils.GetImage("REPORTS_LOGO_TOP")));
                newLayout.AddLogo(LogoTypes.Bottom, new MemoryStream(Caltavex.Utils.Resources.BrandingUtils.GetImage("REPORTS_LOGO_BOTTOM")));

				// instantiate the report generator object
				Assembly generatorAssembly		= Assembly.Load(moduleInfo.GeneratorAssembly);
				Type generatorType				= generatorAssembly.GetType(moduleInfo.GeneratorType, true, false);
				IReportGenerator newGenerator	= (IReportGenerator)Activator.CreateInstance(generatorType);

				// The generator receives the factory's tracer, the prepared layout, the caller's
				// description and the config element from the manifest entry.
				newGenerator.InitGenerator(_tracer, newLayout, description, moduleInfo.Config);

				return newGenerator;
				
			}
			catch (SOperationAbortedException) 
			{
				throw;
			}
			catch(Exception e)
			{
				_tracer.Error(e, "GetReportGenerator failed");
                // Any other failure, such as an assembly that cannot be loaded, is traced and
                // rewrapped.
                throw SOperationAbortedException.FromException(e);
			}
		}

		/// <summary>
		/// return the specified generator's access rights object
		/// </summary>
		public string GetReportAccessRights(string generatorId, out bool compartmentalization)
		{
			try
			{
				// The Hashtable indexer returns null for an unknown id, so the next line throws
				// NullReferenceException, which the catch traces and rewraps.
				ManifestModules moduleInfo = (ManifestModules)_modulesHt[generatorId];
				compartmentalization = moduleInfo.Compartmentalization;
				return moduleInfo.AccessRights;
			}
			catch (Exception e) 
			{
				_tracer.Error(e, "GetReportAccessRights failed to retrieve access rights for generator id {0}", generatorId);
				throw SOperationAbortedException.FromException(e);
			}
		}
		/// <summary>
		/// return the specified generator's licensed features
		/// </summary>
		public string GetReportLicensedFeatures(string generatorId)
		{
			try
			{
				// Same lookup as GetReportAccessRights: an unknown id ends in a traced, wrapped
				// exception rather than a null result.
				ManifestModules moduleInfo = (ManifestModules)_modulesHt[generatorId];
				return moduleInfo.LicensedFeatures;
			}
			catch (Exception e) 
			{
				_tracer.Error(e, "GetReportLicensedFeatures failed to retrieve access rights for generator id {0}", generatorId);
				throw SOperationAbortedException.FromException(e);
			}
		}
		/// <summary>
		/// structure to hold descriptions of generators/layouts classes that may be initialized
		/// </summary>
		private class ManifestModules
		{
			string _generatorType;
			string _generatorAssembly;

			string _layoutType;
			string _layoutAssembly;

			string _accessRights;
			string _licensedFeatures;
			bool _compartmentaliztion;
			XmlElement _config;

			public ManifestModules(	string generatorModule, 
									string layoutModule, 
									string accessRights, 
									string licensedFeatures, 
									bool compartmentaliztion, 
									XmlElement config)
			{
				_accessRights			= accessRights;
				_licensedFeatures		= licensedFeatures;
				_compartmentaliztion	= compartmentaliztion;
				_config					= config;

				// parse the entries separated by a comma (',') 
				
				char[] delemiters = {','};
				string[] inputStrings = null;
				try
				{

					// validate and extract the output modules (classes)
					inputStrings = generatorModule.Split(delemiters, 2);
                    // Split with a count of 2 cuts only at the first comma. For example, "Ns.Gen,
                    // GenAsm, Culture=neutral" gives type "Ns.Gen" and assembly "GenAsm,
                    // Culture=neutral", both trimmed.
                    _generatorType						= inputStrings[0].Trim();
                    // A string with no comma yields one element, so this index throws
                    // IndexOutOfRangeException; a null module string throws
                    // NullReferenceException. Both become the ArgumentException below.
                    _generatorAssembly					= inputStrings[1].Trim();

					inputStrings = layoutModule.Split(delemiters, 2);
                    _layoutType							= inputStrings[0].Trim();
                    _layoutAssembly						= inputStrings[1].Trim();
				}
				catch (Exception e)
				{
					throw new System.ArgumentException(
						"The input arguments don't represent generator and layout modules\r\n\t\t\t\t\t\tproperly",
						"input strings", e); 
				}
			}

			public string GeneratorType { get { return _generatorType; } }
			public string GeneratorAssembly { get { return _generatorAssembly; } }
			public string LayoutType { get { return _layoutType; } }
			public string LayoutAssembly { get { return _layoutAssembly; } }
			public string AccessRights { get { return _accessRights; } }
			public string LicensedFeatures { get { return _licensedFeatures; } }
			public bool Compartmentalization { get { return _compartmentaliztion; } }
			public XmlElement Config { get { return _config; } }
		}
	}
}
