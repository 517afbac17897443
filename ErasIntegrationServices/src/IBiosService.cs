[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IBiosService")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public interface IBiosService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ClearHardDiskPassword2", ReplyAction="http://tempuri.org/IBiosService/ClearHardDiskPassword2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ClearHardDiskPassword2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ClearHardDiskPassword2InvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ClearHardDiskPassword2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ClearHardDiskPassword2(string hostName, string oldPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/RefreshBios", ReplyAction="http://tempuri.org/IBiosService/RefreshBiosResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/RefreshBiosDuplicatePostponedOperationExceptionFault", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/RefreshBiosErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/RefreshBiosInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int RefreshBios(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/RefreshPendingState", ReplyAction="http://tempuri.org/IBiosService/RefreshPendingStateResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/RefreshPendingStateDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/RefreshPendingStateErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/RefreshPendingStateInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int RefreshPendingState(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ShowPasswordHistory", ReplyAction="http://tempuri.org/IBiosService/ShowPasswordHistoryResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ShowPasswordHistoryErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    string[] ShowPasswordHistory(string hostName, Wave.Eras.BiosPasswordType passwordType);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/GetBios", ReplyAction="http://tempuri.org/IBiosService/GetBiosResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/GetBiosErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    Wave.Eras.Data.Bios GetBios(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/GetAdminPassword", ReplyAction="http://tempuri.org/IBiosService/GetAdminPasswordResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/GetAdminPasswordErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    string GetAdminPassword(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/SetAdminPasswordByEras", ReplyAction="http://tempuri.org/IBiosService/SetAdminPasswordByErasResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/SetAdminPasswordByErasErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/SetAdminPasswordByErasDuplicatePostponedOperationExceptionFault", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/SetAdminPasswordByErasInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int SetAdminPasswordByEras(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/SetAdminPasswordByUser", ReplyAction="http://tempuri.org/IBiosService/SetAdminPasswordByUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/SetAdminPasswordByUserDuplicatePostponedOperationExceptionFault", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/SetAdminPasswordByUserErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/SetAdminPasswordByUserInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int SetAdminPasswordByUser(string hostName, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/IsSetSystemPasswordPOPending", ReplyAction="http://tempuri.org/IBiosService/IsSetSystemPasswordPOPendingResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/IsSetSystemPasswordPOPendingErasExceptionFault" +
        "", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    bool IsSetSystemPasswordPOPending(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUser", ReplyAction="http://tempuri.org/IBiosService/ResetAdminPasswordByUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUserDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUserErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUserInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetAdminPasswordByUser(string hostName, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUser2", ReplyAction="http://tempuri.org/IBiosService/ResetAdminPasswordByUser2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUser2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUser2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByUser2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetAdminPasswordByUser2(string hostName, string oldPassword, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetAdminPasswordByEras", ReplyAction="http://tempuri.org/IBiosService/ResetAdminPasswordByErasResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByErasErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByErasDuplicatePostponedOperationExceptionFault", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByErasInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetAdminPasswordByEras(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetAdminPasswordByEras2", ReplyAction="http://tempuri.org/IBiosService/ResetAdminPasswordByEras2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByEras2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByEras2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetAdminPasswordByEras2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetAdminPasswordByEras2(string hostName, string oldPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ClearAdminPassword", ReplyAction="http://tempuri.org/IBiosService/ClearAdminPasswordResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ClearAdminPasswordErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ClearAdminPasswordInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ClearAdminPasswordDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ClearAdminPassword(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ClearAdminPassword2", ReplyAction="http://tempuri.org/IBiosService/ClearAdminPassword2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ClearAdminPassword2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ClearAdminPassword2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ClearAdminPassword2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ClearAdminPassword2(string hostName, string oldPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/GetSystemPassword", ReplyAction="http://tempuri.org/IBiosService/GetSystemPasswordResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/GetSystemPasswordErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    string GetSystemPassword(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/SetSystemPasswordByEras", ReplyAction="http://tempuri.org/IBiosService/SetSystemPasswordByErasResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/SetSystemPasswordByErasDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/SetSystemPasswordByErasInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/SetSystemPasswordByErasErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int SetSystemPasswordByEras(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/SetSystemPasswordByUser", ReplyAction="http://tempuri.org/IBiosService/SetSystemPasswordByUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/SetSystemPasswordByUserInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/SetSystemPasswordByUserErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/SetSystemPasswordByUserDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int SetSystemPasswordByUser(string hostName, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUser", ReplyAction="http://tempuri.org/IBiosService/ResetSystemPasswordByUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUserInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUserErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUserDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ResetSystemPasswordByUser(string hostName, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUser2", ReplyAction="http://tempuri.org/IBiosService/ResetSystemPasswordByUser2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUser2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUser2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByUser2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ResetSystemPasswordByUser2(string hostName, string oldPassword, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetSystemPasswordByEras", ReplyAction="http://tempuri.org/IBiosService/ResetSystemPasswordByErasResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByErasErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByErasInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByErasDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ResetSystemPasswordByEras(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetSystemPasswordByEras2", ReplyAction="http://tempuri.org/IBiosService/ResetSystemPasswordByEras2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByEras2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByEras2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetSystemPasswordByEras2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ResetSystemPasswordByEras2(string hostName, string oldPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ClearSystemPassword", ReplyAction="http://tempuri.org/IBiosService/ClearSystemPasswordResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ClearSystemPasswordDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ClearSystemPasswordErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ClearSystemPasswordInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ClearSystemPassword(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ClearSystemPassword2", ReplyAction="http://tempuri.org/IBiosService/ClearSystemPassword2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ClearSystemPassword2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ClearSystemPassword2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ClearSystemPassword2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ClearSystemPassword2(string hostName, string oldPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/GetHardDiskPassword", ReplyAction="http://tempuri.org/IBiosService/GetHardDiskPasswordResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/GetHardDiskPasswordErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    string GetHardDiskPassword(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByEras", ReplyAction="http://tempuri.org/IBiosService/SetHardDiskPasswordByErasResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByErasErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByErasInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByErasDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int SetHardDiskPasswordByEras(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByUser", ReplyAction="http://tempuri.org/IBiosService/SetHardDiskPasswordByUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByUserDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByUserInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/SetHardDiskPasswordByUserErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int SetHardDiskPasswordByUser(string hostName, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUser", ReplyAction="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUserDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUserErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUserInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetHardDiskPasswordByUser(string hostName, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUser2", ReplyAction="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUser2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUser2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUser2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByUser2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetHardDiskPasswordByUser2(string hostName, string oldPassword, string newPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByEras", ReplyAction="http://tempuri.org/IBiosService/ResetHardDiskPasswordByErasResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByErasInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByErasErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByErasDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ResetHardDiskPasswordByEras(string hostName);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByEras2", ReplyAction="http://tempuri.org/IBiosService/ResetHardDiskPasswordByEras2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByEras2ErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByEras2DuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ResetHardDiskPasswordByEras2InvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    int ResetHardDiskPasswordByEras2(string hostName, string oldPassword);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBiosService/ClearHardDiskPassword", ReplyAction="http://tempuri.org/IBiosService/ClearHardDiskPasswordResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://tempuri.org/IBiosService/ClearHardDiskPasswordInvalidOperationExceptionFault" +
        "", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.ErasException), Action="http://tempuri.org/IBiosService/ClearHardDiskPasswordErasExceptionFault", Name="ErasException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.ServiceModel.FaultContractAttribute(typeof(Wave.Eras.DuplicatePostponedOperationException), Action="http://tempuri.org/IBiosService/ClearHardDiskPasswordDuplicatePostponedOperationExceptionFault" +
        "", Name="DuplicatePostponedOperationException", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    int ClearHardDiskPassword(string hostName);
}
