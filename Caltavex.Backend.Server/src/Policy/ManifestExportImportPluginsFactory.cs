/*
 * Builds the list of export/import plug-ins from a manifest XML. Each plugIn child of the
 * exportImportPlugIns root names an assembly, a type in that assembly and an identifier, and that
 * type is loaded and constructed with the identifier. All loading happens in the constructor,
 * through _InitXmlElements and then _InitPlugInsList, so GetAllPlugIns only hands back the
 * finished list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy
{
	public class ManifestExportImportPluginsFactory : IExportImportPluginsFactory
	{
		public abstract class XmlAttributes
		{
			public const string TAG_PLUGINS = "exportImportPlugIns";
			public const string TAG_PLUGIN = "plugIn";
			public const string ATTR_TYPE = "backendType";
			public const string ATTR_ASSEMBLY = "backendAssembly";
			public const string ATTR_IDENTIFIER = "identifier";
			public const string ATTR_XML_VERSION = "version";
		}

		public const int Version = 1;
		private List<IExportImportPlugin> _pluginsBE;

		/// <summary>
		/// Constructors
		/// </summary>
		public ManifestExportImportPluginsFactory(string modulesXmlFragment)
			: this(XmlUtils.LoadXml(modulesXmlFragment, true))
		{
		}

		public ManifestExportImportPluginsFactory(XmlDocument modulesXmlDoc)
		{
			if (modulesXmlDoc == null)
			{
				throw new ArgumentNullException("modulesXmlDoc");
			}

			XmlDocument modulesXml = modulesXmlDoc;
			// The caller's document is used as is, not copied, so this flag stays set on the
			// caller's object.
			modulesXml.PreserveWhitespace = true;

			if (modulesXml.DocumentElement.Name != XmlAttributes.TAG_PLUGINS)
			{
				throw new ArgumentException("input XML document is not a Export Import Plug-ins modules XML");
			}

			// The list exists before parsing starts, but if any plug-in fails to load the
			// constructor throws and no factory is returned.
			_pluginsBE = new List<IExportImportPlugin>();

			_InitXmlElements(modulesXml);
		}

		/// <summary>
		/// IExportImportPluginsFactory Implementation
		/// </summary>
		public ICollection<IExportImportPlugin> GetAllPlugIns()
		{
			// The same list instance is returned on every call, not a copy.
			return _pluginsBE;
		}

		/// <summary>
		/// Private
		/// </summary>

		private void _InitXmlElements(XmlDocument modulesXml)
		{
			XmlElement moduleConfXmlRoot = modulesXml.DocumentElement;
			// This is a relative XPath, so only direct plugIn children of the root are taken; if
			// there are none, the list stays empty.
			XmlNodeList pluginsList = moduleConfXmlRoot.SelectNodes(XmlAttributes.TAG_PLUGIN);
			_InitPlugInsList(pluginsList);
		}

		private void _InitPlugInsList(XmlNodeList modulesList)
		{
			foreach (XmlNode pluginXml in modulesList)
			{
				// A missing attribute makes the indexer return null, so .Value throws
				// NullReferenceException.
				string plugInBackEndClass = pluginXml.Attributes[XmlAttributes.ATTR_TYPE].Value;
				string plugInBackEndAssembly = pluginXml.Attributes[XmlAttributes.ATTR_ASSEMBLY].Value;
				string identifier = pluginXml.Attributes[XmlAttributes.ATTR_IDENTIFIER].Value;
				Assembly ass = Assembly.Load(plugInBackEndAssembly);
				// Passing true makes a type name that isn't found throw TypeLoadException instead
				// of returning null.
				Type plugInBEType = ass.GetType(plugInBackEndClass, true);
				// The type needs a public constructor that takes one string; the cast throws
				// InvalidCastException if the type doesn't implement IExportImportPlugin.
				_pluginsBE.Add((IExportImportPlugin)Activator.CreateInstance(plugInBEType, new object[] { identifier }));
			}
		}
	}
}
