namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// Columns in the ScheduledTasks table
	/// </summary>
	public enum ScheduledTasksColumns
	{
		/// <summary>
		/// The task name
		/// </summary>
		TaskName = 0,

		/// <summary>
		/// The node that ran the task last
		/// </summary>
		LastRunBy,

		/// <summary>
		/// The time of the last run
		/// </summary>
		LastRun
	}
}
