using System;
using Wave.Eras.Data;
using System.ServiceModel;
using Wave.Eras.Wcf;
using Wave.Eras.ClientManagement;

namespace Wave.Eras.ClientIntegration.Backend
{
    /// <summary>
    /// Provides methods to manage profile.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [ServiceContract(ConfigurationName = "IProfileService")]
    public interface IProfileService
    {
        /// <summary>
        /// Updates the ip address.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <param name="ipAddress">The ip address.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/UpdateIPAddress", ReplyAction = "http://tempuri.org/IProfileService/UpdateIPAddressResponse")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/UpdateIPAddressErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientManagementException), Action = "http://tempuri.org/IProfileService/UpdateIPAddressErasClientManagementExceptionFault", Name = "ErasClientManagementException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasFatalException), Action = "http://tempuri.org/IProfileService/UpdateIPAddressErasFatalExceptionFault", Name = "ErasFatalException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientNotOnlineException), Action = "http://tempuri.org/IProfileService/UpdateIPAddressErasClientNotOnlineExceptionFault", Name = "ErasClientNotOnlineException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        void UpdateIPAddress(Wave.Server.DirectoryServices.ActiveDirectory.ComputerFacet computer, string ipAddress);
        /// <summary>
        /// Updates the name of the DNS host.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <param name="dnsHostName">The DNS host name.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/UpdateDnsHostName", ReplyAction = "http://tempuri.org/IProfileService/UpdateDnsHostNameResponse")]
        [FaultContract(typeof(ErasClientNotOnlineException), Action = "http://tempuri.org/IProfileService/UpdateDnsHostNameErasClientNotOnlineExceptionFault", Name = "ErasClientNotOnlineException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasClientManagementException), Action = "http://tempuri.org/IProfileService/UpdateDnsHostNameErasClientManagementExceptionFault", Name = "ErasClientManagementException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/UpdateDnsHostNameErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasFatalException), Action = "http://tempuri.org/IProfileService/UpdateDnsHostNameErasFatalExceptionFault", Name = "ErasFatalException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        void UpdateDnsHostName(Wave.Server.DirectoryServices.ActiveDirectory.ComputerFacet computer, string dnsHostName);

        [OperationContract(Action = "http://tempuri.org/IProfileService/GetIPAddresses", ReplyAction = "http://tempuri.org/IProfileService/GetIPAddressesResponse")]
        [FaultContract(typeof(ErasClientManagementException), Action = "http://tempuri.org/IProfileService/GetIPAddressesErasClientManagementExceptionFault", Name = "ErasClientManagementException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/GetIPAddressesErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientNotOnlineException), Action = "http://tempuri.org/IProfileService/GetIPAddressesErasClientNotOnlineExceptionFault", Name = "ErasClientNotOnlineException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasFatalException), Action = "http://tempuri.org/IProfileService/GetIPAddressesErasFatalExceptionFault", Name = "ErasFatalException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        string[] GetIPAddresses(Wave.Server.DirectoryServices.ActiveDirectory.ComputerFacet computer);

        /// <summary>
        /// Gets the profile by net boot GUID.
        /// </summary>
        /// <param name="netBootGuid">The net boot GUID.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/GetProfileByNetBootGuid", ReplyAction = "http://tempuri.org/IProfileService/GetProfileByNetBootGuidResponse")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/GetProfileByNetBootGuidErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientNotOnlineException), Action = "http://tempuri.org/IProfileService/GetProfileByNetBootGuidErasClientNotOnlineExceptionFault", Name = "ErasClientNotOnlineException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasFatalException), Action = "http://tempuri.org/IProfileService/GetProfileByNetBootGuidErasFatalExceptionFault", Name = "ErasFatalException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientManagementException), Action = "http://tempuri.org/IProfileService/GetProfileByNetBootGuidErasClientManagementExceptionFault", Name = "ErasClientManagementException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        Profile GetProfileByNetBootGuid(Guid netBootGuid);

        /// <summary>
        /// Get the profile by full hostname.
        /// </summary>
        /// <param name="fullHostName"></param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/GetProfile", ReplyAction = "http://tempuri.org/IProfileService/GetProfileResponse")]
        [FaultContract(typeof(ErasClientNotOnlineException), Action = "http://tempuri.org/IProfileService/GetProfileErasClientNotOnlineExceptionFault", Name = "ErasClientNotOnlineException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/GetProfileErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasFatalException), Action = "http://tempuri.org/IProfileService/GetProfileErasFatalExceptionFault", Name = "ErasFatalException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientManagementException), Action = "http://tempuri.org/IProfileService/GetProfileErasClientManagementExceptionFault", Name = "ErasClientManagementException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        Profile GetProfile(string fullHostName);
        /// <summary>
        /// Refreshes the profile.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/RefreshProfile", ReplyAction = "http://tempuri.org/IProfileService/RefreshProfileResponse")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/RefreshProfileDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/RefreshProfileInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/RefreshProfileErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        int RefreshProfile(string fullHostName);
        /// <summary>
        /// Submits the refresh profile.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/SubmitRefreshProfile", ReplyAction = "http://tempuri.org/IProfileService/SubmitRefreshProfileResponse")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/SubmitRefreshProfileErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/SubmitRefreshProfileDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/SubmitRefreshProfileInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        void SubmitRefreshProfile(string fullHostName);

        /// <summary>
        /// Gets the software inventory.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/GetSoftwareInventory", ReplyAction = "http://tempuri.org/IProfileService/GetSoftwareInventoryResponse")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/GetSoftwareInventoryInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/GetSoftwareInventoryErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/GetSoftwareInventoryDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        int GetSoftwareInventory(string fullHostName);

        /// <summary>
        /// Determines whether [is client online] [the specified full host name].
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns>
        ///   <c>true</c> if [is client online] [the specified full host name]; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/IsClientOnline", ReplyAction = "http://tempuri.org/IProfileService/IsClientOnlineResponse")]
        [FaultContract(typeof(ErasFatalException), Action = "http://tempuri.org/IProfileService/IsClientOnlineErasFatalExceptionFault", Name = "ErasFatalException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientManagementException), Action = "http://tempuri.org/IProfileService/IsClientOnlineErasClientManagementExceptionFault", Name = "ErasClientManagementException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/IsClientOnlineErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasClientNotOnlineException), Action = "http://tempuri.org/IProfileService/IsClientOnlineErasClientNotOnlineExceptionFault", Name = "ErasClientNotOnlineException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.ClientManagement")]
        bool IsClientOnline(string fullHostName);

        /// <summary>
        /// Gets the full host name.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/GetFullHostName", ReplyAction = "http://tempuri.org/IProfileService/GetFullHostNameResponse")]
        string GetFullHostName(string hostName);

        /// <summary>
        /// Remotes the unlock.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/RemoteUnlock", ReplyAction = "http://tempuri.org/IProfileService/RemoteUnlockResponse")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/RemoteUnlockDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/RemoteUnlockErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/RemoteUnlockInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        bool RemoteUnlock(out string dispInfo, string fullHostName);

        /// <summary>
        /// Remotes the power control.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <param name="powerOperation">The power operation.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/RemotePowerControl", ReplyAction = "http://tempuri.org/IProfileService/RemotePowerControlResponse")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/RemotePowerControlDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/RemotePowerControlErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/RemotePowerControlInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        bool RemotePowerControl(out string dispInfo, string fullHostName, RemotePowerOperation powerOperation);

        /// <summary>
        /// Waits for unlock.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/WaitForUnlock", ReplyAction = "http://tempuri.org/IProfileService/WaitForUnlockResponse")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/WaitForUnlockDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/WaitForUnlockErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/WaitForUnlockInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        bool WaitForUnlock(out string dispInfo, string fullHostName);

        /// <summary>
        /// Subscribes ws event.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/SubscribeWsEvent", ReplyAction = "http://tempuri.org/IProfileService/SubscribeWsEventResponse")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/SubscribeWsEventErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/SubscribeWsEventDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/SubscribeWsEventInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        bool SubscribeWsEvent(out string dispInfo, string fullHostName);

        /// <summary>
        /// Unsubscribes the ws event.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/UnsubscribeWsEvent", ReplyAction = "http://tempuri.org/IProfileService/UnsubscribeWsEventResponse")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/UnsubscribeWsEventInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/UnsubscribeWsEventErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/UnsubscribeWsEventDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool UnsubscribeWsEvent(out string dispInfo, string fullHostName);


        /// <summary>
        /// Lists the ws event subscription of the specified full host name.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/ListWsEventSubscription", ReplyAction = "http://tempuri.org/IProfileService/ListWsEventSubscriptionResponse")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/ListWsEventSubscriptionDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/ListWsEventSubscriptionInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/ListWsEventSubscriptionErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool ListWsEventSubscription(out string dispInfo, string fullHostName);

        /// <summary>
        /// Gets the state of the power.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/GetPowerState", ReplyAction = "http://tempuri.org/IProfileService/GetPowerStateResponse")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/GetPowerStateInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/GetPowerStateDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/GetPowerStateErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        string GetPowerState(out string dispInfo, string fullHostName);

        /// <summary>
        /// Gets the amt info.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        /// <returns></returns>
        [OperationContract(Action = "http://tempuri.org/IProfileService/GetAmtInfo", ReplyAction = "http://tempuri.org/IProfileService/GetAmtInfoResponse")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/GetAmtInfoDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/GetAmtInfoErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/GetAmtInfoInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        AmtInfo GetAmtInfo(out string dispInfo, string fullHostName);

        /// <summary>
        /// Refreshes the AMT.
        /// </summary>
        /// <param name="fullHostName">Name of the full host.</param>
        [OperationContract(Action = "http://tempuri.org/IProfileService/RefreshAmt", ReplyAction = "http://tempuri.org/IProfileService/RefreshAmtResponse")]
        [FaultContract(typeof(InvalidOperationException), Action = "http://tempuri.org/IProfileService/RefreshAmtInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://tempuri.org/IProfileService/RefreshAmtDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        [FaultContract(typeof(ErasException), Action = "http://tempuri.org/IProfileService/RefreshAmtErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
        bool RefreshAmt(out string dispInfo, string fullHostName);
    }
}
