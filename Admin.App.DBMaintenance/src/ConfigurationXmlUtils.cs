/*
 * Static helpers that edit serverconfig XML documents already held in memory. Every node is found
 * with an absolute XPath through SelectSingleNode, and only the first match is used. The import
 * and add methods deep-copy a node from a source document with ImportNode and append it under a
 * destination node. The other methods copy inner markup, set text, create an empty element or
 * remove a child within one document. Nothing is loaded or saved here, so the caller must save the
 * destination document. A path that matches nothing makes the following call throw.
 */
using System.Xml;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.DB;

namespace Caltavex
{
	/// <summary>
	/// This class holds all methods that adds/removes configuration items to/from
	/// an existing configuration
	/// </summary>
	public class ConfigurationXmlUtils
	{
		#region Import methods
		/// <summary>
		/// This function import a configuration item node from an src configuration xml document 
		/// to an existing configuration node in an dest xml configuration document  
		/// </summary>
		/// <param name="sourceDoc">source document with the item node</param>
		/// <param name="destDoc">dest document that needs the item node</param>
		/// <param name="configurationName">the type of the configuration example: UploadManager</param>
		/// <param name="itemName">the name of the configuration item that needs to import</param>
		public static void ImportItemUnderConfiguration ( Tracer tracer, XmlDocument sourceDoc, XmlDocument destDoc, string configurationName, string itemName )
		{
			// Example: configurationName "Logging" and itemName "level" give the source path
			// /serverconfig/configuration[@name='Logging']/item[@name='level'] and the destination
			// path /serverconfig/configuration[@name='Logging']. The item therefore lands inside
			// the configuration of the same name in destDoc. It is appended without matching, so
			// an item already present in destDoc ends up twice.
			tracer.Info("Add <{0}> to {1} configuration", itemName, configurationName);
			
			// source path
			string srcXpath = string.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']", 
				                                configurationName,
				                                itemName);
			// dest path
			string destXpath = string.Format("/serverconfig/configuration[@name='{0}']", configurationName);

			// import the node
			ImportNodeFromConfiguration(sourceDoc, srcXpath, destDoc, destXpath);
		}

		#endregion

		#region Get Entire Node from src and merge with dest conf
		/// <summary>
		/// This function allow to copy an entire node from a source configuration document
		/// to a destination configuration document. please use it only if you want the 
		/// enitre node to be the same
		/// </summary>
		/// <param name="sourceDoc">source document</param>
		/// <param name="srcXpath">source path to need node</param>
		/// <param name="destDoc">dest document</param>
		/// <param name="destXpath">dest node where we want to import the node</param>
		public static void ImportNodeFromConfiguration (XmlDocument sourceDoc, string srcXpath, XmlDocument destDoc, string destXpath) 
		{
			// get the destination node
			XmlNode destNode = destDoc.SelectSingleNode (destXpath);

			// get source item node
			XmlNode configItemNode = sourceDoc.SelectSingleNode (srcXpath);

			// import the node
			destNode.AppendChild(destDoc.ImportNode(configItemNode, true));
		}
		#endregion

		#region Copy configuration vars
		/// <summary>
		/// Both documents must contain xPath. The children of the source node replace the children
		/// of the destination node, and the destination node keeps its own attributes.
		/// </summary>
		public static void CopyValueFromNodeConfiguration(XmlDocument sourceDoc, XmlDocument destDoc, string xPath ) 
		{
			XmlNode destNode = destDoc.SelectSingleNode (xPath);
			XmlNode srcNode = sourceDoc.SelectSingleNode(xPath);
			destNode.InnerXml = srcNode.InnerXml;
		}
		#endregion
		#region Remove node from conf
		/// <summary>
		/// childPath is evaluated from the document root, not relative to parentPath. It must
		/// select a direct child of the node at parentPath, because RemoveChild throws
		/// ArgumentException for any other node.
		/// </summary>
		public static void RemoveNodeSection(XmlDocument doc, string parentPath, string childPath) 
		{
			XmlNode savingBoxNode = doc.SelectSingleNode(parentPath);
			XmlNode disableReconnectionMsgItemNode = doc.SelectSingleNode(childPath);
			savingBoxNode.RemoveChild(disableReconnectionMsgItemNode);
		}
		#endregion
		#region Create Node inside
		public static void CreateNodeSection(XmlDocument doc, string parentPath,string nodeName)
		{
			XmlNode parentNode = doc.SelectSingleNode(parentPath);

			// Creates an element with no namespace and no attributes and appends it as the last
			// child. Calling this twice adds two empty elements with the same name.
			XmlNode appsRulesItem  = doc.CreateNode("element",nodeName, "");
			
			parentNode.AppendChild(appsRulesItem);
		}
		#endregion
		#region add node section
		/// <summary>
		/// Works like ImportNodeFromConfiguration: the first match of xSourcePath is deep-copied
		/// into destDoc and appended as the last child of the node at xDestPath.
		/// </summary>
		public static void AddNodeSection(XmlDocument sourceDoc, string xSourcePath, XmlDocument destDoc, string xDestPath)
		{

			// get appRule Node
			XmlNode appModifiedNameNode = sourceDoc.SelectSingleNode (xSourcePath);

			// dest node
			XmlNode destNode = destDoc.SelectSingleNode (xDestPath);

			// add the child to add
			destNode.AppendChild(destDoc.ImportNode(appModifiedNameNode, true));
		}
		#endregion
		#region Add Configuration Section
		/// <summary>
		/// Copies a whole configuration element, with all its items, to the end of the serverconfig
		/// root of destDoc. It does not check for an existing configuration with that name, so one
		/// already present ends up twice.
		/// </summary>
		public static void AddConfigurationSection(XmlDocument sourceDoc, XmlDocument destDoc, string configName)
		{	
			// source path
			string srcXpath = "/serverconfig/configuration[@name='{0}']";

			// get the source node
			XmlNode srcNode = sourceDoc.SelectSingleNode (string.Format(srcXpath, configName));

			// dest path
			string destXpath = "/serverconfig";

			// get the destination node
			XmlNode destNode = destDoc.SelectSingleNode (destXpath);

			// import the node
			destNode.AppendChild(destDoc.ImportNode(srcNode, true));

		}
		#endregion

		#region set node data
		public static void SetNodeData (XmlDocument destDoc, string configName, string nodeName, string newValue)
		{
			// source path
			string xpath = "/serverconfig/configuration[@name='{0}']/item[@name='{1}']";
		
			// get the dest node
			XmlNode destNode = destDoc.SelectSingleNode (string.Format(xpath, configName, nodeName));

			// InnerText replaces every child of the item with a single text node and escapes
			// markup characters, so newValue is stored as plain text, not as XML.
			destNode.InnerText = newValue;
			
		}
		#endregion
	}
}
