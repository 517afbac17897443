/*
 * Holds one policy update session's user name, SID and token, plus a random GUID session id made
 * at construction. Its state starts as Running and is the only value that can change afterwards.
 */
using System;

namespace Caltavex.Backend.Agent.Controller.Policy
{
	public class PolicyUpdaterSessionContext
	{
		#region members

		string _sessionId;
		string _userName;
		string _userSID;
		string _userToken;
		SessionStates _state;

		#endregion


		public PolicyUpdaterSessionContext(string userName, string userSID, string userToken)
		{
			_userName = userName;
			_userSID = userSID;
			_userToken = userToken;
			_state = SessionStates.Running;
			// The id is the GUID's default hyphenated 36-character form.
			_sessionId = Guid.NewGuid().ToString();
		}
		#region Properties

		public string SessionId
		{
			get { return _sessionId; }
		}

		public string UserName
		{
			get { return _userName; }
		}

		public string UserSID
		{
			get { return _userSID; }
		}

		public string UserToken
		{
			get { return _userToken; }
		}

		public SessionStates SessionState
		{
			get { return _state; }
			set { _state = value; }
		}

		#endregion


		public enum SessionStates
		{
			Running,
			Completed,
			Aborted,
		}
	}
}
