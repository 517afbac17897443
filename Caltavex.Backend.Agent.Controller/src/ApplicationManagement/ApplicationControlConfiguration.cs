using System;
using System.Xml;

using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement
{
	/// <summary>
	/// The application control settings of the policy: per application (an installer type and an
	/// id: executable hash, file name or product name) and by default, whether each channel is
	/// inspected and which file permission rules apply. The settings text is
	/// &lt;applicationControl&gt;&lt;application type id&gt;&lt;channel name decision/&gt;...
	/// &lt;FilePermissions inspect [user] [directory]&gt;...&lt;/FilePermissions&gt;...&lt;/application&gt;...
	/// &lt;default&gt;(the same children)&lt;/default&gt;&lt;/applicationControl&gt;.
	/// </summary>
	public class ApplicationControlConfiguration
	{
		private const string APPLICATION_ = "application";
		private const string DEFAULT_ = "default";
		private const string CHANNEL_ = "channel";
		private const string FILE_PERMISSIONS_ = "FilePermissions";

		private readonly XmlDocument doc_;

		/// <summary>
		/// Reads the settings text; unreadable text gives empty settings (every decision undefined).
		/// </summary>
		public ApplicationControlConfiguration(string configuration, Tracer tracer)
		{
			doc_ = new XmlDocument();
			try
			{
				doc_.LoadXml(configuration);
			}
			catch (XmlException ex)
			{
				tracer.Error(ex, "Invalid application control configuration");
				doc_.LoadXml("<applicationControl/>");
			}
		}

		/// <summary>
		/// Whether the application's data on the channel is inspected; UNDEFINED when the settings
		/// don't say.
		/// </summary>
		public InspectionDecision GetChannelInspectionDecision(InstallerType installerType, string appId, ApplicationControlChannels channel)
		{
			return Decision_(Application_(installerType, appId), channel);
		}

		/// <summary>
		/// Whether data on the channel is inspected by default; UNDEFINED when the settings don't say.
		/// </summary>
		public InspectionDecision GetDefaultChannelInspectionDecision(ApplicationControlChannels channel)
		{
			return Decision_(doc_.DocumentElement[DEFAULT_], channel);
		}

		/// <summary>
		/// The file permission rules of the application that hold for the user and the
		/// application's folder; null when the application has none.
		/// </summary>
		public XmlNodeList GetFilePermissions(string userSid, string directoryName, InstallerType installerType, string appId)
		{
			XmlElement application = Application_(installerType, appId);
			if (application == null)
			{
				return null;
			}
			return application.SelectNodes(string.Format(
				"{0}[(not(@user) or @user={1}) and (not(@directory) or translate(@directory,'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')={2})]",
				FILE_PERMISSIONS_, Literal_(userSid ?? string.Empty), Literal_((directoryName ?? string.Empty).ToLowerInvariant())));
		}

		/// <summary>
		/// The default file permission rules.
		/// </summary>
		public XmlNodeList GetDefaultFilePermissions()
		{
			return doc_.DocumentElement.SelectNodes(DEFAULT_ + "/" + FILE_PERMISSIONS_);
		}

		private XmlElement Application_(InstallerType installerType, string appId)
		{
			foreach (XmlElement application in doc_.DocumentElement.SelectNodes(APPLICATION_))
			{
				if (application.GetAttribute("type") == installerType.ToString() &&
					string.Equals(application.GetAttribute("id"), appId, StringComparison.OrdinalIgnoreCase))
				{
					return application;
				}
			}
			return null;
		}

		private static string Literal_(string text)
		{
			if (!text.Contains("'"))
			{
				return "'" + text + "'";
			}
			return text.Contains("\"") ? "concat('" + text.Replace("'", "',\"'\",'") + "')" : "\"" + text + "\"";
		}

		private static InspectionDecision Decision_(XmlElement owner, ApplicationControlChannels channel)
		{
			if (owner != null)
			{
				foreach (XmlElement element in owner.SelectNodes(CHANNEL_))
				{
					if (element.GetAttribute("name") == channel.ToString())
					{
						return (InspectionDecision)Enum.Parse(typeof(InspectionDecision), element.GetAttribute("decision"));
					}
				}
			}
			return InspectionDecision.UNDEFINED;
		}
	}
}
