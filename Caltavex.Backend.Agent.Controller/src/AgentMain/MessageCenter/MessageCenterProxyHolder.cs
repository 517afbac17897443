/*
 * Holds one client proxy together with its id, a user SID, the time of last communication and a
 * locked flag. The last-communication time and the locked flag are read and written under a
 * private lock object, so separate threads can update them. The proxy, id and SID are accessed
 * without that lock. The proxy and id are fixed at construction, while UserSid can be reassigned.
 * A new holder starts locked, and its last-communication time is set to the current local time.
 */
using System;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter
{
    public class MessageCenterProxyHolder
    {
        #region Members
        private DateTime lastCommunicationTime_;
        private ISecurityAgentClient messageCenterProxy_;
        /// <summary>
        /// Guards only lastCommunicationTime_ and isLocked_; the other fields never take it.
        /// </summary>
        object lock_;
        bool isLocked_;
        string proxyId_;
        string userSid_;
        #endregion

        #region Construction
        public MessageCenterProxyHolder(ISecurityAgentClient proxy, string proxyId, string userSid)
        {
            messageCenterProxy_ = proxy;
            // DateTime.Now is local time, so later values compared against this one need to be
            // local too.
            lastCommunicationTime_ = DateTime.Now;
            lock_ = new object();
            // A holder begins locked, and something outside this class has to set IsLocked to
            // false.
            isLocked_ = true;
            proxyId_ = proxyId;
            userSid_ = userSid;
        }
        #endregion

        #region properties
        /// <summary>
        /// get the message center proxy - NOTE: this access is not synchronized
        /// </summary>
        public ISecurityAgentClient MessageCenterProxy
        {
            get
            {
                return messageCenterProxy_;
            }
        }

        public DateTime LastCommunicationTime
        {
            get
            {
                lock (lock_)
                {
                    return lastCommunicationTime_;
                }
            }

            set
            {
                lock (lock_)
                {
                    lastCommunicationTime_ = value;
                }
            }
        }
        
        public bool IsLocked
        {
            get
            {
                lock (lock_)
                {
                    return isLocked_;
                }
            }

            set
            {
                lock (lock_)
                {
                    isLocked_ = value;
                }
            }
        }

        public string ProxyId
        {
            get
            {
                return proxyId_;
            }
        }

        public string UserSid
        {
            get
            {
                return userSid_;
            }

            // Unlike LastCommunicationTime and IsLocked, this setter takes no lock.
            set
            {
                userSid_ = value;
            }
        }

        #endregion
    }
}
