using System;
using System.Xml;

using Caltavex.Utils.Config;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	/// <summary>
	/// The agent's configuration as an XML document, for whoever reads the agent's state from a
	/// file: &lt;Configuration&gt;&lt;item name value/&gt;...&lt;/Configuration&gt;.
	/// </summary>
	public class ConfigurationSummary
	{
		private readonly XmlDocument doc_ = new XmlDocument();

		/// <summary>
		/// Takes every item of the configuration (a null value is written empty).
		/// </summary>
		public ConfigurationSummary(IConfiguration config)
		{
			XmlElement root = (XmlElement)doc_.AppendChild(doc_.CreateElement("Configuration"));
			foreach (object name in config.ItemNames)
			{
				XmlElement item = (XmlElement)root.AppendChild(doc_.CreateElement("item"));
				item.SetAttribute("name", Convert.ToString(name));
				item.SetAttribute("value", Convert.ToString(config[Convert.ToString(name)]));
			}
		}

		/// <summary>
		/// The XML text.
		/// </summary>
		public override string ToString()
		{
			return doc_.OuterXml;
		}
	}
}
