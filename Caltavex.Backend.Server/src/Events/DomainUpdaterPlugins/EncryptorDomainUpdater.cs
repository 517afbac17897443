/*
 * Plugin that tracks hard-disk encryption for non-mobile clients, recording status, progress,
 * start and completion times, and the effective encryptor policy from management-policy events.
 * Each handled event id sets the status directly, except IHDEStatus, which copies progress and
 * hands the numeric status to _ProcessHdeStatus. IHDEInstallationError is the one case that reads
 * stored data back through the client manager. Event ids not listed leave the client unchanged.
 */
using System;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
   public class EncryptorDomainUpdater : BaseDomainUpdaterPlugin
   {
        public EncryptorDomainUpdater(Tracer tracer, IClientManager clientManager)
            : base(tracer, clientManager, ApplicationFeatures.Encryptor)
        {
        }

        public override void Process(Event evt, ref ClientInformation clientInfo)
        {
            if (clientInfo.AgentType == AgentTypes.Mobile)
                return;
            DateTime evtGMTTime = evt.GMTTime;

            switch (evt.Id)
            {
                case Event.Ids.ManagementPolicy:
                    {
                        // Both fields are cleared first, so a policy event that yields no
                        // effective policy leaves them null.
                        clientInfo["EncryptorPolicyName"] = null;
                        clientInfo["EncryptorPolicyType"] = null;
                       
                        PolicyTypes policyType;
                        string policyNames = GetEffectivePolicies_(evt, (string)clientInfo["SoftwareVersion"], out policyType);

                        if (String.IsNullOrEmpty(policyNames))
                            break;

                        clientInfo["EncryptorPolicyName"] = policyNames;
                        clientInfo["EncryptorPolicyType"] = (int)PolicyTypes.Machine;

                        // Update the effective policy date of the client
                        clientInfo["EffectivePolicyLastUpdate"] = evtGMTTime;

                        break;
                    }

                // HDE Status events
                case Event.Ids.IHDEStatus:
                    {
                        // Update client progress
                        clientInfo["EncryptionProgress"] = evt[Event.Attributes.IHDEProgress];

                        _ProcessHdeStatus(clientInfo, evt);
                        break;
                    }

                case Event.Ids.IHDEInstallationError:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.InProgress;

                        // Update progress to 1 percent, it will be updated in the next HDE status notification, if exists
                        clientInfo["EncryptionProgress"] = "1";

                        // update encryption start time only if it was not previously set (this information is unknown now)
                        object encryptionStartedOn = clientManager_.GetClientInformation("EncryptionStartedOn", clientInfo.ClientId);

                        // The stored start time is kept when it is present, not DBNull and not an
                        // empty string; only otherwise is the event time written.
                        if (encryptionStartedOn != null &&
                            !(encryptionStartedOn is DBNull) &&
                            Convert.ToString(encryptionStartedOn) != String.Empty)
                            break;

                        clientInfo["EncryptionStartedOn"] = evtGMTTime;

                        break;
                    }

                // Unlike the installation-error case, a start event always overwrites the start
                // time and clears the completion time.
                case Event.Ids.IHDEStartEncryption:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.InProgress;

                        // Update progress to 1 percent, it will be updated in the next HDE status notification
                        clientInfo["EncryptionProgress"] = "1";

                        clientInfo["EncryptionStartedOn"] = evtGMTTime;
                        clientInfo["EncryptionCompletedOn"] = null;

                        break;
                    }

                case Event.Ids.IHDEPaused:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.Suspended;
                        break;
                    }
                
                case Event.Ids.IHDERemovedCompleted:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.NotEncrypted;

                        clientInfo["EncryptionCompletedOn"] = null;
                        clientInfo["EncryptionStartedOn"] = null;
                        break;
                    }

                case Event.Ids.IHDEFinished:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.Encrypted;

                        clientInfo["EncryptionCompletedOn"] = evtGMTTime;
                        break;
                    }

                case Event.Ids.IHDERemovedFailed:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.RemovalFailed;
                        break;
                    }

                // A canceled removal stores NotEncrypted but stamps the completion time with the
                // event time, while a completed removal clears both times.
                case Event.Ids.IHDERemovedCanceled:
                    {
                        clientInfo["EncryptionStatus"] = (int)EncryptionStatus.NotEncrypted;

                        clientInfo["EncryptionCompletedOn"] = evtGMTTime;
                        break;
                    }
            }
        }

        /// <summary>
        /// Maps the numeric IHDEStatus attribute onto the status and the two encryption times, and
        /// leaves everything unchanged when the attribute is missing. Parse failures are logged,
        /// not thrown. EncryptionStatus is written before any date is parsed, so a bad date leaves
        /// the new status beside older or partly updated times.
        /// </summary>
        private void _ProcessHdeStatus(ClientInformation clientInfo, Event evt)
        {
            if (evt[Event.Attributes.IHDEStatus] == null) 
                return;

            try
            {
                int hdeStatus = Int32.Parse(evt[Event.Attributes.IHDEStatus]);
                clientInfo["EncryptionStatus"] = hdeStatus;

                // InProgress takes the start time from the event and clears completion; Completed
                // and Encrypted take both times; any other value, including one outside the enum,
                // clears both.
                switch ((EncryptionStatus)hdeStatus)
                {
                    case EncryptionStatus.InProgress:
                        {
                            clientInfo["EncryptionStartedOn"] = DateTime.Parse(evt[Event.Attributes.IHDEEncryptionStartTime]);
                            clientInfo["EncryptionCompletedOn"] = null;
                            break;
                        }

                    case EncryptionStatus.Completed:
                    case EncryptionStatus.Encrypted:
                        {
                            clientInfo["EncryptionStartedOn"] = DateTime.Parse(evt[Event.Attributes.IHDEEncryptionStartTime]);
                            clientInfo["EncryptionCompletedOn"] = DateTime.Parse(evt[Event.Attributes.IHDEEncryptionCompletionTime]);
                            break;
                        }

                    default:
                        {
                            clientInfo["EncryptionStartedOn"] = null;
                            clientInfo["EncryptionCompletedOn"] = null;
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "An error occured while processing Hard Disk Encryption status.");
            }
        }
   }
}
