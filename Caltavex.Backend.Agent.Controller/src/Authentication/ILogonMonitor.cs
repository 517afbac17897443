/*
 * Declares a monitor that is started and stopped explicitly and raises UserChanged, plus a struct
 * pairing a user name with its SID.
 */
namespace Caltavex.Backend.Agent.Controller.Authentication
{
	public delegate void CurrentUserChangedDelegate(string currentUser, string currentUserSID);

	public interface ILogonMonitor
	{
		event LogonTypes.UserChangedEventHandler UserChanged;
		void Start();
		void Stop();
	}

	public struct UserCredentials
	{
		public string UserName;
		public string UserNameSID;
	}
}
