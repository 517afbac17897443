using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
namespace Caltavex.Backend.Console.Authentication {

 /// <remarks/>
 [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
 [System.Diagnostics.DebuggerStepThroughAttribute()]
 [System.ComponentModel.DesignerCategoryAttribute("code")]
 [System.Web.Services.WebServiceBindingAttribute(Name="AuthenticationWebServiceSoap", Namespace="http://tempuri.org/")]
 public class AuthenticationWebServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
  
  private System.Threading.SendOrPostCallback RegisterMachineOperationCompleted;
  
  private System.Threading.SendOrPostCallback RegisterUserOperationCompleted;
  
  private System.Threading.SendOrPostCallback UpdateMachineIDOperationCompleted;
  
  /// <remarks/>
  public AuthenticationWebServiceClient() : 
  this("DataProtectionSuiteWS") {
  }
  
  /// <remarks/>
  public AuthenticationWebServiceClient(string webServiceName) {
   this.Url = string.Format("https://localhost/{0}/AuthenticationWebService.cs.asmx", webServiceName);   
  }
  
  /// <remarks/>
  public event RegisterMachineCompletedEventHandler RegisterMachineCompleted;
  
  /// <remarks/>
  public event RegisterUserCompletedEventHandler RegisterUserCompleted;
  
  /// <remarks/>
  public event UpdateMachineIDCompletedEventHandler UpdateMachineIDCompleted;
  
  /// <remarks/>
  [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RegisterMachine", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
  public int RegisterMachine(int clientVersion, string clientId, int clientType, out string clientToken, out string symmetricKey) {
   object[] results = this.Invoke("RegisterMachine", new object[] {
    clientVersion,
    clientId,
    clientType});
   clientToken = ((string)(results[1]));
   symmetricKey = ((string)(results[2]));
   return ((int)(results[0]));
  }
  
  /// <remarks/>
  public System.IAsyncResult BeginRegisterMachine(int clientVersion, string clientId, int clientType, System.AsyncCallback callback, object asyncState) {
   return this.BeginInvoke("RegisterMachine", new object[] {
    clientVersion,
    clientId,
    clientType}, callback, asyncState);
  }
  
  /// <remarks/>
  public int EndRegisterMachine(System.IAsyncResult asyncResult, out string clientToken, out string symmetricKey) {
   object[] results = this.EndInvoke(asyncResult);
   clientToken = ((string)(results[1]));
   symmetricKey = ((string)(results[2]));
   return ((int)(results[0]));
  }
  
  /// <remarks/>
  public void RegisterMachineAsync(int clientVersion, string clientId, int clientType) {
   this.RegisterMachineAsync(clientVersion, clientId, clientType, null);
  }
  
  /// <remarks/>
  public void RegisterMachineAsync(int clientVersion, string clientId, int clientType, object userState) {
   if ((this.RegisterMachineOperationCompleted == null)) {
    this.RegisterMachineOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterMachineOperationCompleted);
   }
   this.InvokeAsync("RegisterMachine", new object[] {
    clientVersion,
    clientId,
    clientType}, this.RegisterMachineOperationCompleted, userState);
  }
  
  private void OnRegisterMachineOperationCompleted(object arg) {
   if ((this.RegisterMachineCompleted != null)) {
    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
    this.RegisterMachineCompleted(this, new RegisterMachineCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
   }
  }
  
  /// <remarks/>
  [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RegisterUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
  public int RegisterUser(int clientVersion, string clientId, string userId, string password, int clientType, out string userSalt, out string symmetricKey) {
   object[] results = this.Invoke("RegisterUser", new object[] {
    clientVersion,
    clientId,
    userId,
    password,
    clientType});
   userSalt = ((string)(results[1]));
   symmetricKey = ((string)(results[2]));
   return ((int)(results[0]));
  }
  
  /// <remarks/>
  public System.IAsyncResult BeginRegisterUser(int clientVersion, string clientId, string userId, string password, int clientType, System.AsyncCallback callback, object asyncState) {
   return this.BeginInvoke("RegisterUser", new object[] {
    clientVersion,
    clientId,
    userId,
    password,
    clientType}, callback, asyncState);
  }
  
  /// <remarks/>
  public int EndRegisterUser(System.IAsyncResult asyncResult, out string userSalt, out string symmetricKey) {
   object[] results = this.EndInvoke(asyncResult);
   userSalt = ((string)(results[1]));
   symmetricKey = ((string)(results[2]));
   return ((int)(results[0]));
  }
  
  /// <remarks/>
  public void RegisterUserAsync(int clientVersion, string clientId, string userId, string password, int clientType) {
   this.RegisterUserAsync(clientVersion, clientId, userId, password, clientType, null);
  }
  
  /// <remarks/>
  public void RegisterUserAsync(int clientVersion, string clientId, string userId, string password, int clientType, object userState) {
   if ((this.RegisterUserOperationCompleted == null)) {
    this.RegisterUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterUserOperationCompleted);
   }
   this.InvokeAsync("RegisterUser", new object[] {
    clientVersion,
    clientId,
    userId,
    password,
    clientType}, this.RegisterUserOperationCompleted, userState);
  }
  
  private void OnRegisterUserOperationCompleted(object arg) {
   if ((this.RegisterUserCompleted != null)) {
    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
    this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
   }
  }
  
  /// <remarks/>
  [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateMachineID", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
  public int UpdateMachineID(int clientVersion, string oldClientId, string oldClientIdToken, string newClientId, out string newClientIdToken, out string symmetricKey) {
   object[] results = this.Invoke("UpdateMachineID", new object[] {
    clientVersion,
    oldClientId,
    oldClientIdToken,
    newClientId});
   newClientIdToken = ((string)(results[1]));
   symmetricKey = ((string)(results[2]));
   return ((int)(results[0]));
  }
  
  /// <remarks/>
  public System.IAsyncResult BeginUpdateMachineID(int clientVersion, string oldClientId, string oldClientIdToken, string newClientId, System.AsyncCallback callback, object asyncState) {
   return this.BeginInvoke("UpdateMachineID", new object[] {
    clientVersion,
    oldClientId,
    oldClientIdToken,
    newClientId}, callback, asyncState);
  }
  
  /// <remarks/>
  public int EndUpdateMachineID(System.IAsyncResult asyncResult, out string newClientIdToken, out string symmetricKey) {
   object[] results = this.EndInvoke(asyncResult);
   newClientIdToken = ((string)(results[1]));
   symmetricKey = ((string)(results[2]));
   return ((int)(results[0]));
  }
  
  /// <remarks/>
  public void UpdateMachineIDAsync(int clientVersion, string oldClientId, string oldClientIdToken, string newClientId) {
   this.UpdateMachineIDAsync(clientVersion, oldClientId, oldClientIdToken, newClientId, null);
  }
  
  /// <remarks/>
  public void UpdateMachineIDAsync(int clientVersion, string oldClientId, string oldClientIdToken, string newClientId, object userState) {
   if ((this.UpdateMachineIDOperationCompleted == null)) {
    this.UpdateMachineIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateMachineIDOperationCompleted);
   }
   this.InvokeAsync("UpdateMachineID", new object[] {
    clientVersion,
    oldClientId,
    oldClientIdToken,
    newClientId}, this.UpdateMachineIDOperationCompleted, userState);
  }
  
  private void OnUpdateMachineIDOperationCompleted(object arg) {
   if ((this.UpdateMachineIDCompleted != null)) {
    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
    this.UpdateMachineIDCompleted(this, new UpdateMachineIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
   }
  }
  
  /// <remarks/>
  public new void CancelAsync(object userState) {
   base.CancelAsync(userState);
  }
 }
 
 /// <remarks/>
 [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
 [System.Diagnostics.DebuggerStepThroughAttribute()]
 [System.ComponentModel.DesignerCategoryAttribute("code")]
 public class RegisterMachineCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
  
  private object[] results;
  
  internal RegisterMachineCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
          base(exception, cancelled, userState) {
   this.results = results;
  }
  
  /// <remarks/>
  public int Result {
   get {
    this.RaiseExceptionIfNecessary();
    return ((int)(this.results[0]));
   }
  }
  
  /// <remarks/>
  public string clientToken {
   get {
    this.RaiseExceptionIfNecessary();
    return ((string)(this.results[1]));
   }
  }
  
  /// <remarks/>
  public string symmetricKey {
   get {
    this.RaiseExceptionIfNecessary();
    return ((string)(this.results[2]));
   }
  }
 }
 
 /// <remarks/>
 [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
 [System.Diagnostics.DebuggerStepThroughAttribute()]
 [System.ComponentModel.DesignerCategoryAttribute("code")]
 public class RegisterUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
  
  private object[] results;
  
  internal RegisterUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
          base(exception, cancelled, userState) {
   this.results = results;
  }
  
  /// <remarks/>
  public int Result {
   get {
    this.RaiseExceptionIfNecessary();
    return ((int)(this.results[0]));
   }
  }
  
  /// <remarks/>
  public string userSalt {
   get {
    this.RaiseExceptionIfNecessary();
    return ((string)(this.results[1]));
   }
  }
  
  /// <remarks/>
  public string symmetricKey {
   get {
    this.RaiseExceptionIfNecessary();
    return ((string)(this.results[2]));
   }
  }
 }
 
 /// <remarks/>
 [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
 [System.Diagnostics.DebuggerStepThroughAttribute()]
 [System.ComponentModel.DesignerCategoryAttribute("code")]
 public class UpdateMachineIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
  
  private object[] results;
  
  internal UpdateMachineIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
          base(exception, cancelled, userState) {
   this.results = results;
  }
  
  /// <remarks/>
  public int Result {
   get {
    this.RaiseExceptionIfNecessary();
    return ((int)(this.results[0]));
   }
  }
  
  /// <remarks/>
  public string newClientIdToken {
   get {
    this.RaiseExceptionIfNecessary();
    return ((string)(this.results[1]));
   }
  }
  
  /// <remarks/>
  public string symmetricKey {
   get {
    this.RaiseExceptionIfNecessary();
    return ((string)(this.results[2]));
   }
  }
 }
}
