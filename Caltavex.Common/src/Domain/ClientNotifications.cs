namespace Caltavex.Common.Domain
{
    /// <summary>The messages the server sends an agent (through WMI or the agent's next contact).</summary>
    public enum ClientNotifications
    {
        UPDATE_POLICY,
        RETRIEVE_ALL_POLICIES,
        UPDATE_CONFIG,
        GET_LOG,
        CLIENT_SYNC_REQUEST,
        SERVICE_STOP_MSG,
        NOTIFY_CACHE_CLEAR,
        INITIATE_OTP_CONN,
        INIT_OTP,
        OTP_KEY_STOLEN,
        RELOAD_OTP_KEYS,
        SetPolicyServer,
        UpdateGPO,
        UpdateReg,
        // The clients world's names of the notifications the task dialog and the agents know by the
        // older ones.
        CollectLogs = GET_LOG,
        UpdatePolicyNoWait = UPDATE_POLICY,
        GetOTP = INITIATE_OTP_CONN,
        DiscoveryRescan = 17,
        eCollectLogsRequest,
        eCollectLogsRequestPC,
        ePolicyUpdateRequest,
        eAvScanPolicyUpdateRequest,
        eUpdateActivationRequest,
        eUpdateEncryptionRequest,
        eUpdateDiscoveryRequest,
        eUpdateMobileRequest
    }
}
