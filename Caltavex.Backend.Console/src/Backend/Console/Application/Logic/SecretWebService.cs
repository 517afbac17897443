namespace Backend.Console.Application.Logic
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name = "SecretWebServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class SecretWebServiceClient : SoapHttpClientProtocol
    {
        private SendOrPostCallback InsertUserSecretOperationCompleted;

        private SendOrPostCallback GetUserSecretsOperationCompleted;

        private SendOrPostCallback RemoveUserSecretsOperationCompleted;

        private SendOrPostCallback RemoveAllUserSecretsOperationCompleted;

        private SendOrPostCallback InsertMachineSecretOperationCompleted;

        private SendOrPostCallback GetMachineSecretsOperationCompleted;

        private SendOrPostCallback RemoveMachineSecretsOperationCompleted;

        private SendOrPostCallback RemoveAllMachineSecretsOperationCompleted;

        public SecretWebServiceClient()
        {
            this.Url = "http://localhost/DataProtectionSuite/SecretWebService.cs.asmx";
        }

        /// <remarks/>
        public event InsertUserSecretCompletedEventHandler InsertUserSecretCompleted;

        /// <remarks/>
        public event GetUserSecretsCompletedEventHandler GetUserSecretsCompleted;

        /// <remarks/>
        public event RemoveUserSecretsCompletedEventHandler RemoveUserSecretsCompleted;

        /// <remarks/>
        public event RemoveAllUserSecretsCompletedEventHandler RemoveAllUserSecretsCompleted;

        /// <remarks/>
        public event InsertMachineSecretCompletedEventHandler InsertMachineSecretCompleted;

        /// <remarks/>
        public event GetMachineSecretsCompletedEventHandler GetMachineSecretsCompleted;

        /// <remarks/>
        public event RemoveMachineSecretsCompletedEventHandler RemoveMachineSecretsCompleted;

        /// <remarks/>
        public event RemoveAllMachineSecretsCompletedEventHandler RemoveAllMachineSecretsCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertUserSecret", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InsertUserSecret(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            object[] results = this.Invoke("InsertUserSecret", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretData,
                        secretId,
                        overrideExisting});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginInsertUserSecret(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("InsertUserSecret", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretData,
                        secretId,
                        overrideExisting}, callback, asyncState);
        }

        /// <remarks/>
        public int EndInsertUserSecret(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void InsertUserSecretAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            this.InsertUserSecretAsync(clientType, clientVersion, userToken, userId, machineToken, machineId, secretData, secretId, overrideExisting, null);
        }

        /// <remarks/>
        public void InsertUserSecretAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting, object userState)
        {
            if ((this.InsertUserSecretOperationCompleted == null))
            {
                this.InsertUserSecretOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsertUserSecretOperationCompleted);
            }
            this.InvokeAsync("InsertUserSecret", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretData,
                        secretId,
                        overrideExisting}, this.InsertUserSecretOperationCompleted, userState);
        }

        private void OnInsertUserSecretOperationCompleted(object arg)
        {
            if ((this.InsertUserSecretCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsertUserSecretCompleted(this, new InsertUserSecretCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUserSecrets", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetUserSecrets(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, bool generateAndGet, out string secrets)
        {
            object[] results = this.Invoke("GetUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretId,
                        generateAndGet});
            secrets = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetUserSecrets(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, bool generateAndGet, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretId,
                        generateAndGet}, callback, asyncState);
        }

        /// <remarks/>
        public int EndGetUserSecrets(System.IAsyncResult asyncResult, out string secrets)
        {
            object[] results = this.EndInvoke(asyncResult);
            secrets = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetUserSecretsAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, bool generateAndGet)
        {
            this.GetUserSecretsAsync(clientType, clientVersion, userToken, userId, machineToken, machineId, secretId, generateAndGet, null);
        }

        /// <remarks/>
        public void GetUserSecretsAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, bool generateAndGet, object userState)
        {
            if ((this.GetUserSecretsOperationCompleted == null))
            {
                this.GetUserSecretsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUserSecretsOperationCompleted);
            }
            this.InvokeAsync("GetUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretId,
                        generateAndGet}, this.GetUserSecretsOperationCompleted, userState);
        }

        private void OnGetUserSecretsOperationCompleted(object arg)
        {
            if ((this.GetUserSecretsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUserSecretsCompleted(this, new GetUserSecretsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RemoveUserSecrets", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int RemoveUserSecrets(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId)
        {
            object[] results = this.Invoke("RemoveUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretId});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginRemoveUserSecrets(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("RemoveUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretId}, callback, asyncState);
        }

        /// <remarks/>
        public int EndRemoveUserSecrets(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void RemoveUserSecretsAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId)
        {
            this.RemoveUserSecretsAsync(clientType, clientVersion, userToken, userId, machineToken, machineId, secretId, null);
        }

        /// <remarks/>
        public void RemoveUserSecretsAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, string secretId, object userState)
        {
            if ((this.RemoveUserSecretsOperationCompleted == null))
            {
                this.RemoveUserSecretsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveUserSecretsOperationCompleted);
            }
            this.InvokeAsync("RemoveUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId,
                        secretId}, this.RemoveUserSecretsOperationCompleted, userState);
        }

        private void OnRemoveUserSecretsOperationCompleted(object arg)
        {
            if ((this.RemoveUserSecretsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveUserSecretsCompleted(this, new RemoveUserSecretsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RemoveAllUserSecrets", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int RemoveAllUserSecrets(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId)
        {
            object[] results = this.Invoke("RemoveAllUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginRemoveAllUserSecrets(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("RemoveAllUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId}, callback, asyncState);
        }

        /// <remarks/>
        public int EndRemoveAllUserSecrets(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void RemoveAllUserSecretsAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId)
        {
            this.RemoveAllUserSecretsAsync(clientType, clientVersion, userToken, userId, machineToken, machineId, null);
        }

        /// <remarks/>
        public void RemoveAllUserSecretsAsync(int clientType, int clientVersion, string userToken, string userId, string machineToken, string machineId, object userState)
        {
            if ((this.RemoveAllUserSecretsOperationCompleted == null))
            {
                this.RemoveAllUserSecretsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveAllUserSecretsOperationCompleted);
            }
            this.InvokeAsync("RemoveAllUserSecrets", new object[] {
                        clientType,
                        clientVersion,
                        userToken,
                        userId,
                        machineToken,
                        machineId}, this.RemoveAllUserSecretsOperationCompleted, userState);
        }

        private void OnRemoveAllUserSecretsOperationCompleted(object arg)
        {
            if ((this.RemoveAllUserSecretsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveAllUserSecretsCompleted(this, new RemoveAllUserSecretsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertMachineSecret", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InsertMachineSecret(int clientType, int clientVersion, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            object[] results = this.Invoke("InsertMachineSecret", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretData,
                        secretId,
                        overrideExisting});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginInsertMachineSecret(int clientType, int clientVersion, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("InsertMachineSecret", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretData,
                        secretId,
                        overrideExisting}, callback, asyncState);
        }

        /// <remarks/>
        public int EndInsertMachineSecret(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void InsertMachineSecretAsync(int clientType, int clientVersion, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting)
        {
            this.InsertMachineSecretAsync(clientType, clientVersion, machineToken, machineId, secretData, secretId, overrideExisting, null);
        }

        /// <remarks/>
        public void InsertMachineSecretAsync(int clientType, int clientVersion, string machineToken, string machineId, string secretData, string secretId, bool overrideExisting, object userState)
        {
            if ((this.InsertMachineSecretOperationCompleted == null))
            {
                this.InsertMachineSecretOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsertMachineSecretOperationCompleted);
            }
            this.InvokeAsync("InsertMachineSecret", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretData,
                        secretId,
                        overrideExisting}, this.InsertMachineSecretOperationCompleted, userState);
        }

        private void OnInsertMachineSecretOperationCompleted(object arg)
        {
            if ((this.InsertMachineSecretCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsertMachineSecretCompleted(this, new InsertMachineSecretCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMachineSecrets", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetMachineSecrets(int clientType, int clientVersion, string machineToken, string machineId, string secretId, bool generateAndGet, out string secrets)
        {
            object[] results = this.Invoke("GetMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretId,
                        generateAndGet});
            secrets = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetMachineSecrets(int clientType, int clientVersion, string machineToken, string machineId, string secretId, bool generateAndGet, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretId,
                        generateAndGet}, callback, asyncState);
        }

        /// <remarks/>
        public int EndGetMachineSecrets(System.IAsyncResult asyncResult, out string secrets)
        {
            object[] results = this.EndInvoke(asyncResult);
            secrets = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetMachineSecretsAsync(int clientType, int clientVersion, string machineToken, string machineId, string secretId, bool generateAndGet)
        {
            this.GetMachineSecretsAsync(clientType, clientVersion, machineToken, machineId, secretId, generateAndGet, null);
        }

        /// <remarks/>
        public void GetMachineSecretsAsync(int clientType, int clientVersion, string machineToken, string machineId, string secretId, bool generateAndGet, object userState)
        {
            if ((this.GetMachineSecretsOperationCompleted == null))
            {
                this.GetMachineSecretsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMachineSecretsOperationCompleted);
            }
            this.InvokeAsync("GetMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretId,
                        generateAndGet}, this.GetMachineSecretsOperationCompleted, userState);
        }

        private void OnGetMachineSecretsOperationCompleted(object arg)
        {
            if ((this.GetMachineSecretsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMachineSecretsCompleted(this, new GetMachineSecretsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RemoveMachineSecrets", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int RemoveMachineSecrets(int clientType, int clientVersion, string machineToken, string machineId, string secretId)
        {
            object[] results = this.Invoke("RemoveMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretId});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginRemoveMachineSecrets(int clientType, int clientVersion, string machineToken, string machineId, string secretId, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("RemoveMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretId}, callback, asyncState);
        }

        /// <remarks/>
        public int EndRemoveMachineSecrets(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void RemoveMachineSecretsAsync(int clientType, int clientVersion, string machineToken, string machineId, string secretId)
        {
            this.RemoveMachineSecretsAsync(clientType, clientVersion, machineToken, machineId, secretId, null);
        }

        /// <remarks/>
        public void RemoveMachineSecretsAsync(int clientType, int clientVersion, string machineToken, string machineId, string secretId, object userState)
        {
            if ((this.RemoveMachineSecretsOperationCompleted == null))
            {
                this.RemoveMachineSecretsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveMachineSecretsOperationCompleted);
            }
            this.InvokeAsync("RemoveMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId,
                        secretId}, this.RemoveMachineSecretsOperationCompleted, userState);
        }

        private void OnRemoveMachineSecretsOperationCompleted(object arg)
        {
            if ((this.RemoveMachineSecretsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveMachineSecretsCompleted(this, new RemoveMachineSecretsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RemoveAllMachineSecrets", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int RemoveAllMachineSecrets(int clientType, int clientVersion, string machineToken, string machineId)
        {
            object[] results = this.Invoke("RemoveAllMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginRemoveAllMachineSecrets(int clientType, int clientVersion, string machineToken, string machineId, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("RemoveAllMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId}, callback, asyncState);
        }

        /// <remarks/>
        public int EndRemoveAllMachineSecrets(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void RemoveAllMachineSecretsAsync(int clientType, int clientVersion, string machineToken, string machineId)
        {
            this.RemoveAllMachineSecretsAsync(clientType, clientVersion, machineToken, machineId, null);
        }

        /// <remarks/>
        public void RemoveAllMachineSecretsAsync(int clientType, int clientVersion, string machineToken, string machineId, object userState)
        {
            if ((this.RemoveAllMachineSecretsOperationCompleted == null))
            {
                this.RemoveAllMachineSecretsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveAllMachineSecretsOperationCompleted);
            }
            this.InvokeAsync("RemoveAllMachineSecrets", new object[] {
                        clientType,
                        clientVersion,
                        machineToken,
                        machineId}, this.RemoveAllMachineSecretsOperationCompleted, userState);
        }

        private void OnRemoveAllMachineSecretsOperationCompleted(object arg)
        {
            if ((this.RemoveAllMachineSecretsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveAllMachineSecretsCompleted(this, new RemoveAllMachineSecretsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }
    }
}
