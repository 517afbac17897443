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
        INIT_OTP = INITIATE_OTP_CONN,
        OTP_KEY_STOLEN = INITIATE_OTP_CONN + 2,
        RELOAD_OTP_KEYS,
        SetPolicyServer,
        UpdateGPO,
        UpdateReg,
        // The clients world's names of the notifications the task dialog and the agents know by the
        // older ones; its dialogs OR the request flags of one task, each that task's older value.
        CollectLogs = GET_LOG,
        UpdatePolicyNoWait = UPDATE_POLICY,
        GetOTP = INITIATE_OTP_CONN,
        DiscoveryRescan = 17,
        eCollectLogsRequest = GET_LOG,
        eCollectLogsRequestPC = GET_LOG,
        ePolicyUpdateRequest = UPDATE_POLICY,
        eAvScanPolicyUpdateRequest = UPDATE_POLICY,
        eUpdateActivationRequest = UPDATE_POLICY,
        eUpdateEncryptionRequest = UPDATE_POLICY,
        eUpdateDiscoveryRequest = UPDATE_POLICY,
        eUpdateMobileRequest = UPDATE_POLICY
    }
}
