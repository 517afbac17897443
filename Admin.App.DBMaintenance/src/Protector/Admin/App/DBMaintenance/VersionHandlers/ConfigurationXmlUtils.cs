using System;
using System.Xml;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.DBMaintenance.VersionHandlers
{
	/// <summary>
	/// Utilities to set and get attributes from the xml of the role and server configuration.
	/// </summary>
	public class ConfigurationXmlUtils
	{
		/// <summary>
		/// Import a config item
		/// </summary>
		/// <param name="tracer">tracer</param>
		/// <param name="sourceDoc">the document with the new file</param>
		/// <param name="destDoc">the destination document - roles or server config</param>
		/// <param name="configurationName">the section of the item</param>
		/// <param name="itemName">the item name</param>
		public static void ImportItemUnderConfiguration(Tracer tracer, XmlDocument sourceDoc, XmlDocument destDoc, string configurationName, string itemName)
		{
			tracer.Info("Add <{0}> to {1} configuration", itemName, configurationName);
			// Copies the whole item element, with its children, from the source configuration into
			// the same named configuration of the destination.
			ImportNodeFromConfiguration(sourceDoc, 
				String.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']",
				configurationName, itemName),  destDoc,
				String.Format("/serverconfig/configuration[@name='{0}']", configurationName));
		}

		/// <summary>
		/// Import a node
		/// </summary>
		/// <param name="sourceDoc">the source document with the node</param>
		/// <param name="srcXpath">the xpath in the source</param>
		/// <param name="destDoc">the destination document - roles or server config</param>
		/// <param name="destXpath">the destination path</param>
		public static void ImportNodeFromConfiguration(XmlDocument sourceDoc, string srcXpath, XmlDocument destDoc, string destXpath)
		{
			// Both paths have to match; if either node is missing the append throws a
			// NullReferenceException.
			XmlNode destNode = destDoc.SelectSingleNode(destXpath);
			XmlNode srcNode = sourceDoc.SelectSingleNode(srcXpath);
			// ImportNode makes a copy owned by the destination document, which is required before
			// it can be appended there.
			destNode.AppendChild(destDoc.ImportNode(srcNode, true));
		}

		/// <summary>
		/// Get value from configuration.
		/// </summary>
		/// <param name="sourceDoc">document to export from</param>
		/// <param name="destDoc">document to import to</param>
		/// <param name="xPath">xPath of the node to import</param>
		public static void CopyValueFromNodeConfiguration(XmlDocument sourceDoc, XmlDocument destDoc, string xPath)
		{
			XmlNode destNode = destDoc.SelectSingleNode(xPath);
			XmlNode srcNode = sourceDoc.SelectSingleNode(xPath);
			// The same XPath is used on both documents, so the node has to exist in each; its
			// whole content is replaced.
			destNode.InnerXml = srcNode.InnerXml;
		}

		/// <summary>
		/// Remove a node from an xml
		/// </summary>
		/// <param name="doc">the document from which the node needs to be deleted</param>
		/// <param name="parentPath">xpath of parent node</param>
		/// <param name="childPath">xpath of node to delete</param>
		public static void RemoveNodeSection(XmlDocument doc, string parentPath, string childPath)
		{
			XmlNode parentNode = doc.SelectSingleNode(parentPath);
			// The child path is evaluated from the document root, so it must select a node that is
			// a direct child of the parent node, or RemoveChild throws.
			XmlNode childNode = doc.SelectSingleNode(childPath);
			parentNode.RemoveChild(childNode);
		}

		/// <summary>
		/// Creates a node section
		/// </summary>
		/// <param name="doc">the document</param>
		/// <param name="parentPath">is the xpath of the parent node</param>
		/// <param name="nodeName">the node name</param>
		public static void CreateNodeSection(XmlDocument doc, string parentPath, string nodeName)
		{
			XmlNode parentNode = doc.SelectSingleNode(parentPath);
			// The new element has no namespace and no content.
			XmlNode newNode = doc.CreateNode("element", nodeName, "");
			parentNode.AppendChild(newNode);
		}

		/// <summary>
		/// Imports a node section
		/// </summary>
		/// <param name="sourceDoc">the source xml file</param>
		/// <param name="xSourcePath">is the xpath to import from</param>
		/// <param name="destDoc">the destination xml file</param>
		/// <param name="xDestPath">is the xpath to import to</param>
		public static void AddNodeSection(XmlDocument sourceDoc, string xSourcePath, XmlDocument destDoc, string xDestPath)
		{
			XmlNode nodeToAdd = sourceDoc.SelectSingleNode(xSourcePath);
			XmlNode destPath = destDoc.SelectSingleNode(xDestPath);
			destPath.AppendChild(destDoc.ImportNode(nodeToAdd, true));
		}

		/// <summary>
		/// Adds a new configuration section
		/// </summary>
		/// <param name="sourceDoc">the source xml file</param>
		/// <param name="destDoc">the destination xml file</param>
		/// <param name="configName">is the configuration name</param>
		public static void AddConfigurationSection(XmlDocument sourceDoc, XmlDocument destDoc, string configName)
		{
			// Appends a copy, so calling this for a configuration already present in the
			// destination gives two sections of that name.
			string xSourcePath = "/serverconfig/configuration[@name='{0}']";
			XmlNode nodeToAdd = sourceDoc.SelectSingleNode(String.Format(xSourcePath, configName));
			XmlNode destPath = destDoc.SelectSingleNode("/serverconfig");
			destPath.AppendChild(destDoc.ImportNode(nodeToAdd, true));
		}

		/// <summary>
		/// Changes the value of a node in file
		/// </summary>
		/// <param name="destDoc">the destination xml file</param>
		/// <param name="configName">the name of the configuration where the item exists</param>
        /// <param name="nodeName">the node name where the value should be changed</param>
        /// <param name="newValue">the new value of the node</param>
		public static void SetNodeData(XmlDocument destDoc, string configName, string nodeName, string newValue)
		{
			string itemPath = "/serverconfig/configuration[@name='{0}']/item[@name='{1}']";
			XmlNode nodeToUpdate = destDoc.SelectSingleNode(String.Format(itemPath, configName, nodeName));
            // Setting InnerText replaces any child elements of the item with plain text.
            nodeToUpdate.InnerText =  newValue;
		}
	}
}
