namespace Caltavex.Common
{
    /// <summary>
    /// The status a server web service returns to an agent (as a number). Names of other product
    /// versions for the same status are aliases of it.
    /// </summary>
    public enum WebServiceStatus
    {
        /// <summary>The request was served.</summary>
        Success = 0,
        /// <summary>The request failed for good.</summary>
        Failed = 1,
        /// <summary>The server is busy: the agent retries later by itself.</summary>
        RetryLater = 2,
        /// <summary>The request carried a bad argument.</summary>
        InvalidArgument = 3,
        /// <summary>The server failed while serving the request.</summary>
        ServerError = 4,
        /// <summary>The agent's version does not fit the server's.</summary>
        ClientVersionMismatch = 5,
        /// <summary>The licence does not cover the request.</summary>
        Unlicensed = 6,
        /// <summary>Local (non-directory) users are not supported.</summary>
        LocalUsersNotSupported = 7,
        /// <summary>The machine failed to authenticate.</summary>
        MachineAuthenticationFailed = 8,
        /// <summary>The user failed to authenticate.</summary>
        UserAuthenticationFailed = 9,
        /// <summary>The retry the agent made by itself failed.</summary>
        AutoRetryFailure = 10,
        /// <summary>The retry a user started failed.</summary>
        ManualRetryFailure = 11,
        /// <summary>The source of the request was denied.</summary>
        DenialInSource = 12,
        /// <summary>The data was taken as statistics only: send it again later.</summary>
        Statistics = 13,
        /// <summary>The agent is to send its data at once.</summary>
        SendImmediate = 14,
        /// <summary>A transmission through a data tunnel failed.</summary>
        STATUS_TRANSMISSION_FAILURE = 15,

        Succeeded = Success,
        Succeed = Success,
        OK = Success,
        STATUS_OK = Success,
        Error = Failed,
        GeneralError = Failed,
        GeneralFailure = Failed,
        UnspecifiedProblem = Failed,
        TemporaryServerProblem = RetryLater
    }
}
