/*
 * Declares a startable crawler that reports file paths by event, and its related enums.
 */
using System.Xml;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{
	public enum CrawlerAction
	{
		None = 0,
		Inspect = 1,
		/// <summary>
		/// DontInspect is an alias of None, so both equal 0 and cannot be told apart at run time.
		/// </summary>
		DontInspect = None
	}

	public enum MatchType
	{
		Extension = 0,
		PathRegexExpandEnvVars = 1,
		PathExpandEnvVars = 2
	}

	public delegate void FileHandlerDelegate(object sender, string filePath);

	public interface ICrawler
	{
		event FileHandlerDelegate FileHandlerEvent;
		void Start();
	}

	public interface IDiscoveryConfiguration
	{
		XmlElement ToXml(XmlDocument doc);
	}
}
