namespace Caltavex.UI.Common.Controls.SecurityPolicy.Utils
{
    /// <summary>
    /// Only PortControl is given a value; the rest follow by position, so HardDiskEncryption is 14,
    /// and inserting a member shifts every value after it.
    /// </summary>
    public enum SecurityPolicyPanels
    {
        //DO NOT DELETE OR CHANGE THE ATTRIBUTES DEFINED, ONLY ADD ADDITIONAL ONES IF NEEDED!
        PortControl = 0,
        DeviceApproval,
        StorageControl,
        WiFiControl,
        LogParameters,
        UserMessages,
        MediaEncryption,
        Options,
        CustomPanel,
        Properties,
        ContentInspection,
        FileShadowing,
        FileControl,
        PolicyPermissions,
        HardDiskEncryption,
        /// <summary>The device control panel (devices and storage), as the policy world's tabs name it.</summary>
        DeviceControl = DeviceApproval,
        /// <summary>The Wi-Fi panel, as the policy world's tabs name it.</summary>
        Wifi = WiFiControl
    }
}
