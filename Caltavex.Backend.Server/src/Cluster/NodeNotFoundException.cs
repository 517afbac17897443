/*
 * Carries the name of the cluster peer server that could not be reached along with the error
 * message. The name survives serialization: GetObjectData stores it under the "ServerName" key and
 * the serialization constructor reads it back from that key.
 */
namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// contains info about cluster peer node (server) that could not be reached
	/// and its name
	/// </summary>
  public class NodeNotFoundException : System.ApplicationException
	{
    private const string SERVER_NAME = "ServerName";
    private string _serverName = string.Empty;
		
    public NodeNotFoundException(string serverName, string message) : base(message) 
    {
      _serverName = serverName;
    }
    /// <summary>
    /// Serialization constructor that restores the server name written by GetObjectData under the
    /// same key.
    /// </summary>
    public NodeNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      _serverName = (string)(info.GetValue(SERVER_NAME, typeof(string)));
    }

    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      info.AddValue(SERVER_NAME, _serverName);
    }
    public string ServerName 
    {
      get
      {
        return _serverName;
      }
    }
	}
}
