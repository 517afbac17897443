/*
 * Builds a MessageContext for an admin message type and hands it to one of two delegates supplied
 * by the caller. One delegate only displays the context. The other sends it and returns a context.
 * Both public methods go through SetMessageContext_, which first stamps the scope and type through
 * SetBaseContext_ and then copies positional parameters into named items according to the type.
 * For DisplayMessage, a millisecond duration becomes a localized days/hours/minutes string using
 * the resource manager opened in the constructor. Callers must pass the parameters in the order
 * and types each message type expects.
 */
using System;
using System.Text;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Events;

namespace Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter
{
    public class AdminMessageManager
    {
        #region Delegates
        /// <summary>
        /// Callback used by DisplayAdminMessage; it receives the fully built context and returns
        /// nothing.
        /// </summary>
        public delegate void DisplayMessageToAllUsersDelegate(MessageContext msgContext);
        /// <summary>
        /// Callback used by SendAdminMessage; whatever context it returns is handed straight back
        /// to the caller.
        /// </summary>
        public delegate MessageContext SendMessageToAllUsersDelegate(MessageContext msgContext);
        #endregion

        #region Members
        DisplayMessageToAllUsersDelegate displayMessageCallback_;
        SendMessageToAllUsersDelegate sendMessageCallback_;
        Tracer tracer_;

        /// <summary>
        /// Opened once in the constructor and used only by CreateDurationString_ to look up the
        /// duration format strings.
        /// </summary>
        ResourceManager resourceMngr_;
        #endregion
        
        #region Construction
        /// <summary>
        /// Both callbacks are invoked directly by the public methods, so each must be non-null
        /// before DisplayAdminMessage or SendAdminMessage runs.
        /// </summary>
        public AdminMessageManager(DisplayMessageToAllUsersDelegate displayMessageCallback, SendMessageToAllUsersDelegate sendMessageCallback, Tracer tracer)
        {
            displayMessageCallback_ = displayMessageCallback;
            sendMessageCallback_    = sendMessageCallback;
            tracer_        = tracer;
            resourceMngr_  = LocalizationUtils.OpenResource();
        }
        #endregion

        #region Public methods
        public void DisplayAdminMessage(AdminMessageTypes messageType, params object[] messageParameters)
        {
            tracer_.Info("Displaying message of type {0} to user", messageType);

            MessageContext message = SetMessageContext_(messageType, messageParameters);
            displayMessageCallback_(message);
        }

        public MessageContext SendAdminMessage(AdminMessageTypes messageType, params object[] messageParameters)
        {
            tracer_.Info("Sending message of type {0} to user", messageType);

            MessageContext message = SetMessageContext_(messageType, messageParameters);
            // The send callback's result is returned as is, not the context built on the line
            // above.
            return sendMessageCallback_(message);
        }
        #endregion

        #region Private Methods

        #region SetMessageContext_

        /// <summary>
        /// This function is common to local display message function (notify UI), and
        /// message to user (through message center) functions 
        /// </summary>
        private MessageContext SetMessageContext_(AdminMessageTypes messageType, Object[] messageParameters)
        {
            // Acording to the message type, different parameters are put inside the message.
            // The UI will know to put the correct informations inside the correct message.

            MessageContext message = SetBaseContext_(messageType);

            // Types not listed here get only the scope and type items from SetBaseContext_, and
            // their parameters are ignored.
            switch (messageType)
            {
                case AdminMessageTypes.DisplayMessage:
                    {
                        // The first parameter must be a boxed long, because casting an object to
                        // long unboxes it and a boxed int would throw InvalidCastException.
                        long durationInMs = (long)messageParameters[0];
                        message[MessageContextItems.Duration] = CreateDurationString_(durationInMs);
                        break;
                    }

                // The following cases are for contact request related messages from controller to agent
                case AdminMessageTypes.QuarantinData:
                case AdminMessageTypes.ScanningResults:
                case AdminMessageTypes.AcceptNotification:
                case AdminMessageTypes.CancelNotification:
                    {
                        // The first parameter is stored as the transaction id object without any
                        // conversion.
                        message[MessageContextItems.TransactionId] = messageParameters[0];
                        break;
                    }

                case AdminMessageTypes.GroupAuthenticationRequired:
                case AdminMessageTypes.NormalAuthenticationRequired:
                case AdminMessageTypes.DeviceDetectedAdminAuthorized_Device:
                case AdminMessageTypes.DeviceDetectedAdminAuthorized_IO_Device:
                case AdminMessageTypes.DeviceDetectedUserAuthorized_Device:
                case AdminMessageTypes.DeviceDetectedUserAuthorized_IO_Device:
                case AdminMessageTypes.DeviceDetectedNoAuthorization:
                    {
                        // These types need at least four parameters in a fixed order: device name,
                        // port, type, then encryption details.
                        message[MessageContextItems.DeviceName] = messageParameters[0];
                        message[MessageContextItems.DevicePort] = messageParameters[1];
                        message[MessageContextItems.DeviceType] = messageParameters[2];

                        // Add encryption parameters only if they're not empty
                        string encryptionDetails = Convert.ToString(messageParameters[3]);
                        // Convert.ToString turns null into an empty string, so a null or empty
                        // fourth parameter leaves SecretParams absent rather than storing an empty
                        // value.
                        if (!String.IsNullOrEmpty(encryptionDetails))
                            message[MessageContextItems.SecretParams] = encryptionDetails;

                        break;
                    }
            }

            return message;
        }

        private MessageContext SetBaseContext_(AdminMessageTypes messageType)
        {
            MessageContext msgContext = new MessageContext();

            // Every message gets these two items first, whatever its type, and SetMessageContext_
            // adds the per-type items on top of them.
            msgContext[MessageContextItems.Scope]            = Event.Scopes.EndpointSecurity.ToString();
            msgContext[MessageContextItems.AdminMessageType] = messageType.ToString();

            return msgContext;
        }

        private string CreateDurationString_(long durationInMS)
        {
            // Divides by day, then hour, then minute, keeping only the remainder each time, and
            // drops any leftover seconds and milliseconds. For example, if the constants hold the
            // usual lengths, 90,061,000 ms gives 1 day with 3,661,000 ms left, then 1 hour with
            // 61,000 ms left, then 1 minute.
            long numberOfDays    = durationInMS / AgentUtils.NUMBER_OF_MILLISECONDS_IN_A_DAY;
            durationInMS        %= AgentUtils.NUMBER_OF_MILLISECONDS_IN_A_DAY;

            long numberOfHours   = durationInMS / AgentUtils.NUMBER_OF_MILLISECONDS_IN_A_HOUR;
            durationInMS        %= AgentUtils.NUMBER_OF_MILLISECONDS_IN_A_HOUR;

            long numberOfMinutes = durationInMS / AgentUtils.NUMBER_OF_MILLISECONDS_IN_A_MINUTE;

            // The largest nonzero unit picks the format, so any whole day uses the three-part
            // string even when hours and minutes are zero. A duration under one minute yields zero
            // minutes.
            if (numberOfDays > 0)
                return LocalizationUtils.GetString<Strings>(resourceMngr_, Strings.DurationDaysHoursMinutes, numberOfDays, numberOfHours, numberOfMinutes);
            else if (numberOfHours > 0)
                return LocalizationUtils.GetString<Strings>(resourceMngr_, Strings.DurationHoursMinutes, numberOfHours, numberOfMinutes);
            else
                return LocalizationUtils.GetString<Strings>(resourceMngr_, Strings.DurationMinutes, numberOfMinutes);
        }
        #endregion SetMessageContext_

        #endregion // Private methods

        #region Enums
        /// <summary>
        /// Keys passed to LocalizationUtils.GetString to choose a duration format; the call sites
        /// pass one number per unit named, largest unit first.
        /// </summary>
        enum Strings
        {
            DurationDaysHoursMinutes,
            DurationHoursMinutes,
            DurationMinutes
        }
        #endregion
    }
}
