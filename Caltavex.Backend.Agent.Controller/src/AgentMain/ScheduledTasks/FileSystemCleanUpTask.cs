using System;
using System.Collections;
using System.IO;
using System.Xml;

using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain.ScheduledTasks
{
	/// <summary>
	/// Scheduled task that deletes, from the folders the scheduler's arguments name
	/// ("PathsToClear", split by "PathsDelimiter"), the files older than "DeleteOlderThanTicks".
	/// </summary>
	public class FileSystemCleanUpTask : IScheduledTask
	{
		private Tracer tracer_;
		private string[] paths_;
		private TimeSpan deleteOlderThan_;

		/// <summary>
		/// Reads the folders and the age from the scheduler's arguments.
		/// </summary>
		public void Init(string name, XmlElement initElement, IDictionary config)
		{
			tracer_ = (Tracer)config["FileSystemCleanUpTaskTracer"];
			paths_ = ((string)config["PathsToClear"]).Split(new[] { (string)config["PathsDelimiter"] }, StringSplitOptions.RemoveEmptyEntries);
			deleteOlderThan_ = TimeSpan.FromTicks((long)config["DeleteOlderThanTicks"]);
		}

		/// <summary>
		/// Deletes the old files; a file that can't be deleted is skipped.
		/// </summary>
		public void Execute(bool scheduled, object oldState, out object newState)
		{
			newState = oldState;
			DateTime limit = DateTime.UtcNow - deleteOlderThan_;
			foreach (string path in paths_)
			{
				if (!Directory.Exists(path))
				{
					continue;
				}
				foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
				{
					try
					{
						if (File.GetLastWriteTimeUtc(file) < limit)
						{
							File.Delete(file);
						}
					}
					catch (Exception ex)
					{
						tracer_.Warning(ex, "Failed deleting {0}", file);
					}
				}
			}
		}
	}
}
