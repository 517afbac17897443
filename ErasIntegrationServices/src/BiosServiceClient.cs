/// <summary>
/// Client proxy for the BIOS service, derived from WCF's ClientBase&lt;IBiosService&gt;: each
/// interface method hands its arguments to base.Channel and returns the result unchanged. The
/// channel comes from whichever constructor was used, either a named endpoint from configuration or
/// an explicit binding and address. ErasDataFetcher builds this class through its
/// binding-and-address constructor and, as shown there, calls only GetBios. Nothing here catches
/// errors, so communication and service faults reach the caller, which must handle them as
/// FetchBIOS_ does.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
public class BiosServiceClient : global::System.ServiceModel.ClientBase<IBiosService>, IBiosService {
    
    /// <summary>
    /// Leaves the binding and endpoint to ClientBase, which resolves them from the application's
    /// configuration; it fails if that configuration has no usable entry for IBiosService.
    /// </summary>
    public BiosServiceClient() {
    }
    
    /// <summary>
    /// Selects the configuration entry by its name, so the name must match an endpoint configured
    /// for the IBiosService contract.
    /// </summary>
    public BiosServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    /// <summary>
    /// Uses the named configuration entry for the binding but replaces its address with
    /// remoteAddress, which must be a valid absolute URI string.
    /// </summary>
    public BiosServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// Same as the string overload, but the caller supplies a ready EndpointAddress, which can also
    /// carry an endpoint identity.
    /// </summary>
    public BiosServiceClient(string endpointConfigurationName, global::System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    /// <summary>
    /// ErasDataFetcher.InitializeServiceProxy_ finds this constructor at run time through
    /// Activator.CreateInstance(typeof(T), binding, address), so changing its parameters breaks
    /// that call at run time, not at compile time.
    /// </summary>
    public BiosServiceClient(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    /// <summary>
    /// The hostName and password strings are sent unchanged through the channel, and the binding
    /// alone decides how they travel; the int reply is passed back without interpretation.
    /// </summary>
    public int ClearHardDiskPassword2(string hostName, string oldPassword) {
        return base.Channel.ClearHardDiskPassword2(hostName, oldPassword);
    }
    
    public int RefreshBios(string hostName) {
        return base.Channel.RefreshBios(hostName);
    }
    
    public int RefreshPendingState(string hostName) {
        return base.Channel.RefreshPendingState(hostName);
    }
    
    /// <summary>
    /// The passwordType value is serialized with the request; the array comes back exactly as the
    /// service sends it, which may be null.
    /// </summary>
    public string[] ShowPasswordHistory(string hostName, Wave.Eras.BiosPasswordType passwordType) {
        return base.Channel.ShowPasswordHistory(hostName, passwordType);
    }
    
    /// <summary>
    /// ErasDataFetcher.FetchBIOS_ calls this with the host's full name, treats a null result as "no
    /// BIOS data", and reads Manufacturer, Name, SMVersion and Version from the returned Data XML.
    /// </summary>
    public Wave.Eras.Data.Bios GetBios(string hostName) {
        return base.Channel.GetBios(hostName);
    }
    
    /// <summary>
    /// Returns the service's string without caching it, so every call makes a new request.
    /// </summary>
    public string GetAdminPassword(string hostName) {
        return base.Channel.GetAdminPassword(hostName);
    }
    
    public int SetAdminPasswordByEras(string hostName) {
        return base.Channel.SetAdminPasswordByEras(hostName);
    }
    
    public int SetAdminPasswordByUser(string hostName, string newPassword) {
        return base.Channel.SetAdminPasswordByUser(hostName, newPassword);
    }
    
    /// <summary>
    /// The service's bool answer is returned as is; a failed call throws instead of returning
    /// false.
    /// </summary>
    public bool IsSetSystemPasswordPOPending(string hostName) {
        return base.Channel.IsSetSystemPasswordPOPending(hostName);
    }
    
    public int ResetAdminPasswordByUser(string hostName, string newPassword) {
        return base.Channel.ResetAdminPasswordByUser(hostName, newPassword);
    }
    
    /// <summary>
    /// The "2" variants take the current password in addition to the arguments of their plain
    /// counterparts and send both on the same channel.
    /// </summary>
    public int ResetAdminPasswordByUser2(string hostName, string oldPassword, string newPassword) {
        return base.Channel.ResetAdminPasswordByUser2(hostName, oldPassword, newPassword);
    }
    
    public int ResetAdminPasswordByEras(string hostName) {
        return base.Channel.ResetAdminPasswordByEras(hostName);
    }
    
    public int ResetAdminPasswordByEras2(string hostName, string oldPassword) {
        return base.Channel.ResetAdminPasswordByEras2(hostName, oldPassword);
    }
    
    public int ClearAdminPassword(string hostName) {
        return base.Channel.ClearAdminPassword(hostName);
    }
    
    public int ClearAdminPassword2(string hostName, string oldPassword) {
        return base.Channel.ClearAdminPassword2(hostName, oldPassword);
    }
    
    public string GetSystemPassword(string hostName) {
        return base.Channel.GetSystemPassword(hostName);
    }
    
    public int SetSystemPasswordByEras(string hostName) {
        return base.Channel.SetSystemPasswordByEras(hostName);
    }
    
    public int SetSystemPasswordByUser(string hostName, string newPassword) {
        return base.Channel.SetSystemPasswordByUser(hostName, newPassword);
    }
    
    public int ResetSystemPasswordByUser(string hostName, string newPassword) {
        return base.Channel.ResetSystemPasswordByUser(hostName, newPassword);
    }
    
    public int ResetSystemPasswordByUser2(string hostName, string oldPassword, string newPassword) {
        return base.Channel.ResetSystemPasswordByUser2(hostName, oldPassword, newPassword);
    }
    
    public int ResetSystemPasswordByEras(string hostName) {
        return base.Channel.ResetSystemPasswordByEras(hostName);
    }
    
    public int ResetSystemPasswordByEras2(string hostName, string oldPassword) {
        return base.Channel.ResetSystemPasswordByEras2(hostName, oldPassword);
    }
    
    public int ClearSystemPassword(string hostName) {
        return base.Channel.ClearSystemPassword(hostName);
    }
    
    public int ClearSystemPassword2(string hostName, string oldPassword) {
        return base.Channel.ClearSystemPassword2(hostName, oldPassword);
    }
    
    public string GetHardDiskPassword(string hostName) {
        return base.Channel.GetHardDiskPassword(hostName);
    }
    
    public int SetHardDiskPasswordByEras(string hostName) {
        return base.Channel.SetHardDiskPasswordByEras(hostName);
    }
    
    public int SetHardDiskPasswordByUser(string hostName, string newPassword) {
        return base.Channel.SetHardDiskPasswordByUser(hostName, newPassword);
    }
    
    public int ResetHardDiskPasswordByUser(string hostName, string newPassword) {
        return base.Channel.ResetHardDiskPasswordByUser(hostName, newPassword);
    }
    
    public int ResetHardDiskPasswordByUser2(string hostName, string oldPassword, string newPassword) {
        return base.Channel.ResetHardDiskPasswordByUser2(hostName, oldPassword, newPassword);
    }
    
    public int ResetHardDiskPasswordByEras(string hostName) {
        return base.Channel.ResetHardDiskPasswordByEras(hostName);
    }
    
    public int ResetHardDiskPasswordByEras2(string hostName, string oldPassword) {
        return base.Channel.ResetHardDiskPasswordByEras2(hostName, oldPassword);
    }
    
    /// <summary>
    /// Unlike ClearHardDiskPassword2 at the top of the class, this overload sends only the host
    /// name.
    /// </summary>
    public int ClearHardDiskPassword(string hostName) {
        return base.Channel.ClearHardDiskPassword(hostName);
    }
}
