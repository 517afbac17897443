namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The kinds of administrator messages the agent shows to the end user.
    /// </summary>
    public enum AdminMessageTypes
    {
        DisplayMessage = 0,
        PolicyUpdate = 1,
        POLICY_UPDATE = 2,
        PolicyFeedback = 3,
        ProtectionApplicationFailure = 4,
        SERVICE_RECOVERY = 5,
        PROTECTION_SUSPENSION = 6,
        PROTECTION_RESUMPTION = 7,
        NonSpoolingPrinterDetected = 8,
        InspectionStarted = 9,
        InspectionEnded = 10,
        QuarantinData = 11,
        ScanningResults = 12,
        AcceptNotification = 13,
        CancelNotification = 14,
        GroupAuthenticationRequired = 15,
        NormalAuthenticationRequired = 16,
        DeviceDetectedAdminAuthorized_Device = 17,
        DeviceDetectedAdminAuthorized_IO_Device = 18,
        DeviceDetectedUserAuthorized_Device = 19,
        DeviceDetectedUserAuthorized_IO_Device = 20,
        DeviceDetectedNoAuthorization = 21,
        ClassificationHit = 22,
        PatternVerified = 23,
        EncryptionCanceled = 24,
        AntiVirusCompatibilityIssue = 25
    }
}
