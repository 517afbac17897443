#pragma warning disable 1591

namespace Caltavex.Backend.Console.OTP {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="OTPWebServiceSoap", Namespace="http://tempuri.org/")]
    public class OTPWebServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback InitOTPOperationCompleted;
        
        private System.Threading.SendOrPostCallback InitOTPAuthenticatedOperationCompleted;
        
        /// <remarks/>
        public OTPWebServiceClient() : 
                this("DataProtectionSuiteWS") {}
        
        /// <remarks/>
        public OTPWebServiceClient(string webServiceName) {
            this.Url = string.Format("https://localhost/{0}/OTPWebServiceClient.cs.asmx", webServiceName);
        }
        
        /// <remarks/>
        public event InitOTPCompletedEventHandler InitOTPCompleted;
        
        /// <remarks/>
        public event InitOTPAuthenticatedCompletedEventHandler InitOTPAuthenticatedCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InitOTP", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InitOTP(string clientId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period1PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period2PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period3PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period4PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period5PwdHash, out int sequenceLength, out int reInit) {
            object[] results = this.Invoke("InitOTP", new object[] {
                        clientId});
            period1PwdHash = ((byte[])(results[1]));
            period2PwdHash = ((byte[])(results[2]));
            period3PwdHash = ((byte[])(results[3]));
            period4PwdHash = ((byte[])(results[4]));
            period5PwdHash = ((byte[])(results[5]));
            sequenceLength = ((int)(results[6]));
            reInit = ((int)(results[7]));
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginInitOTP(string clientId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InitOTP", new object[] {
                        clientId}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndInitOTP(System.IAsyncResult asyncResult, out byte[] period1PwdHash, out byte[] period2PwdHash, out byte[] period3PwdHash, out byte[] period4PwdHash, out byte[] period5PwdHash, out int sequenceLength, out int reInit) {
            object[] results = this.EndInvoke(asyncResult);
            period1PwdHash = ((byte[])(results[1]));
            period2PwdHash = ((byte[])(results[2]));
            period3PwdHash = ((byte[])(results[3]));
            period4PwdHash = ((byte[])(results[4]));
            period5PwdHash = ((byte[])(results[5]));
            sequenceLength = ((int)(results[6]));
            reInit = ((int)(results[7]));
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void InitOTPAsync(string clientId) {
            this.InitOTPAsync(clientId, null);
        }
        
        /// <remarks/>
        public void InitOTPAsync(string clientId, object userState) {
            if ((this.InitOTPOperationCompleted == null)) {
                this.InitOTPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInitOTPOperationCompleted);
            }
            this.InvokeAsync("InitOTP", new object[] {
                        clientId}, this.InitOTPOperationCompleted, userState);
        }
        
        private void OnInitOTPOperationCompleted(object arg) {
            if ((this.InitOTPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InitOTPCompleted(this, new InitOTPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InitOTPAuthenticated", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InitOTPAuthenticated(string clientId, string clientToken, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period1PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period2PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period3PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period4PwdHash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] period5PwdHash, out int sequenceLength, out int reInit) {
            object[] results = this.Invoke("InitOTPAuthenticated", new object[] {
                        clientId,
                        clientToken});
            period1PwdHash = ((byte[])(results[1]));
            period2PwdHash = ((byte[])(results[2]));
            period3PwdHash = ((byte[])(results[3]));
            period4PwdHash = ((byte[])(results[4]));
            period5PwdHash = ((byte[])(results[5]));
            sequenceLength = ((int)(results[6]));
            reInit = ((int)(results[7]));
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginInitOTPAuthenticated(string clientId, string clientToken, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InitOTPAuthenticated", new object[] {
                        clientId,
                        clientToken}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndInitOTPAuthenticated(System.IAsyncResult asyncResult, out byte[] period1PwdHash, out byte[] period2PwdHash, out byte[] period3PwdHash, out byte[] period4PwdHash, out byte[] period5PwdHash, out int sequenceLength, out int reInit) {
            object[] results = this.EndInvoke(asyncResult);
            period1PwdHash = ((byte[])(results[1]));
            period2PwdHash = ((byte[])(results[2]));
            period3PwdHash = ((byte[])(results[3]));
            period4PwdHash = ((byte[])(results[4]));
            period5PwdHash = ((byte[])(results[5]));
            sequenceLength = ((int)(results[6]));
            reInit = ((int)(results[7]));
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void InitOTPAuthenticatedAsync(string clientId, string clientToken) {
            this.InitOTPAuthenticatedAsync(clientId, clientToken, null);
        }
        
        /// <remarks/>
        public void InitOTPAuthenticatedAsync(string clientId, string clientToken, object userState) {
            if ((this.InitOTPAuthenticatedOperationCompleted == null)) {
                this.InitOTPAuthenticatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInitOTPAuthenticatedOperationCompleted);
            }
            this.InvokeAsync("InitOTPAuthenticated", new object[] {
                        clientId,
                        clientToken}, this.InitOTPAuthenticatedOperationCompleted, userState);
        }
        
        private void OnInitOTPAuthenticatedOperationCompleted(object arg) {
            if ((this.InitOTPAuthenticatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InitOTPAuthenticatedCompleted(this, new InitOTPAuthenticatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    public class InitOTPCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal InitOTPCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public byte[] period1PwdHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        /// <remarks/>
        public byte[] period2PwdHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[2]));
            }
        }
        
        /// <remarks/>
        public byte[] period3PwdHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[3]));
            }
        }
        
        /// <remarks/>
        public byte[] period4PwdHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[4]));
            }
        }
        
        /// <remarks/>
        public byte[] period5PwdHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[5]));
            }
        }
        
        /// <remarks/>
        public int sequenceLength {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[6]));
            }
        }
        
        /// <remarks/>
        public int reInit {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[7]));
            }
        }
    }
}

#pragma warning restore 1591
