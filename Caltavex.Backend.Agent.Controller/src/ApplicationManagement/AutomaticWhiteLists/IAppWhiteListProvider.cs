/*
 * Describes a per-application, per-user recording lifecycle: StartRecording and EndRecording take
 * a runId, RecordFile takes none, and the other members read, dump or delete records.
 */
namespace Caltavex.Backend.Agent.Controller.ApplicationManagement.AutomaticWhiteLists
{
	public interface IAppWhiteListProvider
	{
		string GetWhiteList(string appId, string userSID);
		void StartRecording(string appId, string runId, string userSID);
		void RecordFile(string appId, string userSID, string filePath);
		void EndRecording(string appId, string runId, string userSID);
		void DeleteAllRecords();
		void DeleteApplicationRecords(string appId);
		string DumpRecords();
	}
}
