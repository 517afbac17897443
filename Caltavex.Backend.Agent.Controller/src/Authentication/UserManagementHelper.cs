/*
 * Tracks which user is logged on, as a name and SID pair, and tells subscribers when it changes.
 * The constructor picks a platform logon monitor and subscribes to its UserChanged event;
 * monitoring only begins once Start is called. Each logon or logoff event rewrites both fields
 * under syncObject_ and raises CurrentUserChanged. Credentials hands out a copy of the pair, read
 * under the same lock.
 */
using System;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Common.Agent;

namespace Caltavex.Backend.Agent.Controller.Authentication {
    internal class UserManagementHelper {
        public event CurrentUserChangedDelegate CurrentUserChanged;

        readonly ILogonMonitor logonMonitor_;
        readonly object syncObject_ = new object();
        readonly Tracer tracer_;

        string currentUser_ = string.Empty;
        string currentUserSID_ = string.Empty;

        #region Public

        public UserManagementHelper( Tracer tracer ) {
            tracer_ = tracer;

            // On Unix the Mac monitor is used; on every other platform the Windows one is.
            if ( EnvironmentUtils.IsUnix() ) {
                logonMonitor_ = new LogonMonitorMac( tracer_ );
            } else {
                logonMonitor_ = new LogonMonitor( tracer_ );
            }
            logonMonitor_.UserChanged += new LogonTypes.UserChangedEventHandler( logonMonitor_UserChanged_ );

            //Only in DevMode, try tp get current user's sid
            if ( AgentEnvironmentUtils.DevMode ) {
                currentUser_ = WinEnvUtils.GetCurrentUserFullName();
                // If no name is found, currentUser_ stays null and currentUserSID_ stays empty.
                if ( currentUser_ == null ) {
                    return;
                }

                string user, domain;
                GetUserAndDomainFromString_( currentUser_, out user, out domain );
                currentUserSID_ = Win32PrincipalUtils.GetSidForUser( user, domain );
            }
        }

        public void Start() {
            try {
                logonMonitor_.Start();
            } catch ( Exception ex ) {
                // A failure is logged as fatal and rethrown wrapped, so the caller learns the
                // monitor never started.
                SOperationAbortedException sex = SOperationAbortedException.WithFormat( ex, Errors.Undefined,
                                                                                        "LogonMonitor Start method failed!" );
                tracer_.Fatal( sex );
                throw sex;
            }
        }

        public void Stop() {
            // Errors here are only logged, so Stop never throws.
            try {
                if ( logonMonitor_ != null ) {
                    logonMonitor_.Stop();
                    tracer_.Info( "LogonMonitor object was stopped" );
                }
            } catch ( Exception ex ) {
                tracer_.Error( ex, "Failed to stop LogonMonitor object" );
            }
        }

        public UserCredentials Credentials {
            get {
                UserCredentials userCredentials = new UserCredentials();
                // Both fields are copied under one lock, so the caller never gets a name paired
                // with another user's SID.
                lock ( syncObject_ ) {
                    userCredentials.UserName = currentUser_;
                    userCredentials.UserNameSID = currentUserSID_;
                }

                return userCredentials;
            }
        }

        #endregion

        #region Private Functions

        private void logonMonitor_UserChanged_( LogonTypes.EventTypes type, LogonTypes.UserData userData ) {
            lock ( syncObject_ ) {
                // Any event type other than Logon is handled as a logoff and clears both fields.
                if ( type == LogonTypes.EventTypes.Logon ) {
                    currentUser_ = userData.User;
                    currentUserSID_ = userData.Sid;
                } else {
                    tracer_.Info( "User Logoff" );
                    currentUser_ = string.Empty;
                    currentUserSID_ = string.Empty;
                }

                // The event is raised while the lock is still held, so a Credentials read on
                // another thread waits until subscribers return.
                FireCurrentUserChangedEvent_();
            }
        }

        private void FireCurrentUserChangedEvent_() {
            try {
                // A subscriber exception is logged here instead of reaching the logon monitor.
                if ( CurrentUserChanged != null ) {
                    CurrentUserChanged( currentUser_, currentUserSID_ );
                }
            } catch ( Exception ex ) {
                tracer_.Error( ex, "Failed to update current user!!!" );
            }
        }

        void GetUserAndDomainFromString_( string str, out string user, out string domain ) {
            domain = string.Empty;
            user = string.Empty;

            int index = str.IndexOf( '\\' );
            if ( index == -1 ) {
                user = str;
                return;
            }

            user = str.Substring( index + 1 );
            domain = str.Substring( 0, index );
        }

        #endregion
    }
}
