/*
 * Defines the data types used to report a user logging on or off, passing the user's name and SID
 * to the handler.
 */
namespace Caltavex.Backend.Agent.Controller.Authentication
{
    /// <summary>
    /// Events of user change
    /// </summary>
    public abstract class LogonTypes
    {
        public class UserData
        {
            public string User;
            public string Sid;

            public UserData()
            {                
            }

            public UserData(string user, string sid)
            {
                this.User = user;
                this.Sid = sid;
            }
        }

        public enum EventTypes
        {
            Logon,
            Logoff
        };

        /// <summary>
        /// Handlers receive whether the change was a logon or a logoff, together with the affected
        /// user's data.
        /// </summary>
        public delegate void UserChangedEventHandler(EventTypes type, UserData userData);
    }
}
