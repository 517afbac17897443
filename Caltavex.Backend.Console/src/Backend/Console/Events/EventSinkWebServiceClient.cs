#pragma warning disable 1591

namespace Caltavex.Backend.Console.Events {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="EventSinkWebServiceSoap", Namespace="http://tempuri.org/")]
    public class EventSinkWebServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SubmitLogsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitLogsAuthenticatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitAlertsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitAlertsAuthenticatedOperationCompleted;
        
        /// <remarks/>
        public EventSinkWebServiceClient() : 
                this("DataProtectionSuiteWS") {}
        
        /// <remarks/>
        public EventSinkWebServiceClient(string webServiceName) {
            this.Url = string.Format("https://localhost/{0}/EventSinkWebServiceClient.cs.asmx", webServiceName);
        }
        
        /// <remarks/>
        public event SubmitLogsCompletedEventHandler SubmitLogsCompleted;
        
        /// <remarks/>
        public event SubmitLogsAuthenticatedCompletedEventHandler SubmitLogsAuthenticatedCompleted;
        
        /// <remarks/>
        public event SubmitAlertsCompletedEventHandler SubmitAlertsCompleted;
        
        /// <remarks/>
        public event SubmitAlertsAuthenticatedCompletedEventHandler SubmitAlertsAuthenticatedCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SubmitLogs", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitLogs(string clientId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] eventsData) {
            object[] results = this.Invoke("SubmitLogs", new object[] {
                        clientId,
                        eventsData});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSubmitLogs(string clientId, byte[] eventsData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitLogs", new object[] {
                        clientId,
                        eventsData}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndSubmitLogs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitLogsAsync(string clientId, byte[] eventsData) {
            this.SubmitLogsAsync(clientId, eventsData, null);
        }
        
        /// <remarks/>
        public void SubmitLogsAsync(string clientId, byte[] eventsData, object userState) {
            if ((this.SubmitLogsOperationCompleted == null)) {
                this.SubmitLogsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitLogsOperationCompleted);
            }
            this.InvokeAsync("SubmitLogs", new object[] {
                        clientId,
                        eventsData}, this.SubmitLogsOperationCompleted, userState);
        }
        
        private void OnSubmitLogsOperationCompleted(object arg) {
            if ((this.SubmitLogsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitLogsCompleted(this, new SubmitLogsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SubmitLogsAuthenticated", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitLogsAuthenticated(string clientId, string clientToken, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] eventsData) {
            object[] results = this.Invoke("SubmitLogsAuthenticated", new object[] {
                        clientId,
                        clientToken,
                        eventsData});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSubmitLogsAuthenticated(string clientId, string clientToken, byte[] eventsData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitLogsAuthenticated", new object[] {
                        clientId,
                        clientToken,
                        eventsData}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndSubmitLogsAuthenticated(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitLogsAuthenticatedAsync(string clientId, string clientToken, byte[] eventsData) {
            this.SubmitLogsAuthenticatedAsync(clientId, clientToken, eventsData, null);
        }
        
        /// <remarks/>
        public void SubmitLogsAuthenticatedAsync(string clientId, string clientToken, byte[] eventsData, object userState) {
            if ((this.SubmitLogsAuthenticatedOperationCompleted == null)) {
                this.SubmitLogsAuthenticatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitLogsAuthenticatedOperationCompleted);
            }
            this.InvokeAsync("SubmitLogsAuthenticated", new object[] {
                        clientId,
                        clientToken,
                        eventsData}, this.SubmitLogsAuthenticatedOperationCompleted, userState);
        }
        
        private void OnSubmitLogsAuthenticatedOperationCompleted(object arg) {
            if ((this.SubmitLogsAuthenticatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitLogsAuthenticatedCompleted(this, new SubmitLogsAuthenticatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SubmitAlerts", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitAlerts(string clientId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] eventsData) {
            object[] results = this.Invoke("SubmitAlerts", new object[] {
                        clientId,
                        eventsData});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSubmitAlerts(string clientId, byte[] eventsData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitAlerts", new object[] {
                        clientId,
                        eventsData}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndSubmitAlerts(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitAlertsAsync(string clientId, byte[] eventsData) {
            this.SubmitAlertsAsync(clientId, eventsData, null);
        }
        
        /// <remarks/>
        public void SubmitAlertsAsync(string clientId, byte[] eventsData, object userState) {
            if ((this.SubmitAlertsOperationCompleted == null)) {
                this.SubmitAlertsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitAlertsOperationCompleted);
            }
            this.InvokeAsync("SubmitAlerts", new object[] {
                        clientId,
                        eventsData}, this.SubmitAlertsOperationCompleted, userState);
        }
        
        private void OnSubmitAlertsOperationCompleted(object arg) {
            if ((this.SubmitAlertsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitAlertsCompleted(this, new SubmitAlertsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SubmitAlertsAuthenticated", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitAlertsAuthenticated(string clientId, string clientToken, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] eventsData) {
            object[] results = this.Invoke("SubmitAlertsAuthenticated", new object[] {
                        clientId,
                        clientToken,
                        eventsData});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSubmitAlertsAuthenticated(string clientId, string clientToken, byte[] eventsData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitAlertsAuthenticated", new object[] {
                        clientId,
                        clientToken,
                        eventsData}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndSubmitAlertsAuthenticated(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitAlertsAuthenticatedAsync(string clientId, string clientToken, byte[] eventsData) {
            this.SubmitAlertsAuthenticatedAsync(clientId, clientToken, eventsData, null);
        }
        
        /// <remarks/>
        public void SubmitAlertsAuthenticatedAsync(string clientId, string clientToken, byte[] eventsData, object userState) {
            if ((this.SubmitAlertsAuthenticatedOperationCompleted == null)) {
                this.SubmitAlertsAuthenticatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitAlertsAuthenticatedOperationCompleted);
            }
            this.InvokeAsync("SubmitAlertsAuthenticated", new object[] {
                        clientId,
                        clientToken,
                        eventsData}, this.SubmitAlertsAuthenticatedOperationCompleted, userState);
        }
        
        private void OnSubmitAlertsAuthenticatedOperationCompleted(object arg) {
            if ((this.SubmitAlertsAuthenticatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitAlertsAuthenticatedCompleted(this, new SubmitAlertsAuthenticatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    public class SubmitLogsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SubmitLogsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SubmitLogsAuthenticatedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SubmitLogsAuthenticatedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SubmitAlertsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SubmitAlertsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SubmitAlertsAuthenticatedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SubmitAlertsAuthenticatedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    }
}

#pragma warning restore 1591

namespace Caltavex.Backend.Console.Events {
    using Caltavex.Utils.Exceptions;
    using System;
    using Caltavex.Common;
    using Caltavex.Utils;
    using Caltavex.Common.Events;
    using Caltavex.Common.Policy.Inspector;

    public static class CommonIncidentUtils
	{
        public const string _Not_Found_Localization = "Not Found:";
	
        public static string GetNameFromContext(Context ctx, EventLocalizer localizer)
        {
            if (ctx.Contains("DataLocation"))
            {
                //there may be a path in the DataLocation
                string dataLocation = ctx["DataLocation"][0];
                return _GetNameFromDataLocation(dataLocation);
            }
            else if (ctx.Contains("ItemType") && (object)localizer != null)
            {
                string itemTypeStr = ctx.GetSingleValue("ItemType");
                if (!Enum.IsDefined(typeof(Caltavex.Common.InspectorEntities.ItemTypes), itemTypeStr))
                {
                    return null;
                }
                Caltavex.Common.InspectorEntities.ItemTypes itemType = (Caltavex.Common.InspectorEntities.ItemTypes)Enum.Parse(typeof(Caltavex.Common.InspectorEntities.ItemTypes), itemTypeStr);
                string name = localizer.ToString(itemType);
                if (name.IndexOf(_Not_Found_Localization) != -1)
                {
                    throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors._Data_Item_Name_retrieval_exception, "Data Item name from context - localization error");
                }
                else
                {
                    return name;
                }
            }
            else
            {
                throw new SOperationAbortedException(Errors._Data_Item_Name_retrieval_exception, "Data Item name from context");
            }
        }

        /// <summary>
        /// finding the right signifigant part of a DataLocation, assuming it is a file/folder path
        /// </summary>
        /// <param name="location">the file/folder path</param>
        private static string _GetNameFromDataLocation(string location)
        {
            //trim tailing slashes
            location = location.Trim("\\/".ToCharArray());
            int last = location.LastIndexOf('\\');
            int lastForward = location.LastIndexOf('/');
            if (last == -1 && lastForward == -1)//no slash
            {
                return location;
            }
            else if (lastForward > last) //last slash is forward slash
            {
                return location.Substring(lastForward + 1, location.Length - lastForward - 1);
            }
            else //last slash is backslash
            {
                return location.Substring(last + 1, location.Length - last - 1);
            }
        }
    }
}
