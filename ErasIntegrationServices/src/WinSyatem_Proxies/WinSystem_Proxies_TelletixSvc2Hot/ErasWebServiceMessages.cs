// Message contracts of the ERAS SOAP web service (ErasWebServiceSoap) that the generated proxy
// pieces beside this file name but do not declare.
namespace WinSyatem_Proxies.WinSystem_Proxies_TelletixSvc2Hot {
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;

    /// <summary>
    /// XML namespace of the ERAS SOAP web service messages.
    /// </summary>
    internal static class ErasWebServiceXml {
        internal const string Namespace = "http://www.galnotix.com/2006/XMLSchema/ErasService";
    }

    /// <summary>
    /// A set of ERAS hosts as the SOAP service returns it; nothing here reads its content.
    /// </summary>
    [GeneratedCode("svcutil", "4.0.30319.1")]
    [System.Serializable]
    [XmlType(Namespace=ErasWebServiceXml.Namespace)]
    public class ErasHostSet {
    }

    /// <summary>Request of the DeserializeWindowsDomain operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="DeserializeWindowsDomain", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class DeserializeWindowsDomainRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string path;
    }

    /// <summary>Response of the DeserializeWindowsDomain operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="DeserializeWindowsDomainResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class DeserializeWindowsDomainResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public Wave.Eras.Data.WindowsDomain Domain;
    }

    /// <summary>Request of the GetPlatforms operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatforms", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public int scope;
    }

    /// <summary>Response of the GetPlatforms operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformsByPath operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByPath", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByPathRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string name;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string path;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=2)]
        public Wave.Eras.Data.SearchFilter filter;
    }

    /// <summary>Response of the GetPlatformsByPath operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByPathResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByPathResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformsByPathForListView operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByPathForListView", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByPathForListViewRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string name;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string path;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=2)]
        public Wave.Eras.Data.SearchFilter filter;
    }

    /// <summary>Response of the GetPlatformsByPathForListView operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByPathForListViewResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByPathForListViewResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformByHostName operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformByHostName", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformByHostNameRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string ldapDN;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string hostNameSearchTerm;
    }

    /// <summary>Response of the GetPlatformByHostName operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformByHostNameResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformByHostNameResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformWithMaxCountByHostName operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformWithMaxCountByHostName", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformWithMaxCountByHostNameRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string ldapDN;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string hostNameSearchTerm;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=2)]
        public int maxRecordCount;
    }

    /// <summary>Response of the GetPlatformWithMaxCountByHostName operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformWithMaxCountByHostNameResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformWithMaxCountByHostNameResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformsByTDSerialNumber operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByTDSerialNumber", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByTDSerialNumberRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string ldapDN;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string serialNumber;
    }

    /// <summary>Response of the GetPlatformsByTDSerialNumber operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByTDSerialNumberResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByTDSerialNumberResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformsByRecoverySerialNumber operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByRecoverySerialNumber", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByRecoverySerialNumberRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string ldapDN;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string serialNumber;
    }

    /// <summary>Response of the GetPlatformsByRecoverySerialNumber operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByRecoverySerialNumberResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByRecoverySerialNumberResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetPlatformsByUserLogin operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByUserLogin", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByUserLoginRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string ldapDN;
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=1)]
        public string userLogin;
    }

    /// <summary>Response of the GetPlatformsByUserLogin operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformsByUserLoginResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformsByUserLoginResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public ErasHostSet Hosts;
    }

    /// <summary>Request of the GetUnknownHostRecoveryPassword operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetUnknownHostRecoveryPassword", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetUnknownHostRecoveryPasswordRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string uid;
    }

    /// <summary>Response of the GetUnknownHostRecoveryPassword operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetUnknownHostRecoveryPasswordResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetUnknownHostRecoveryPasswordResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string GetUnknownHostRecoveryPasswordResult;
    }

    /// <summary>Request of the GetPlatform operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatform", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string hostName;
    }

    /// <summary>Response of the GetPlatform operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetPlatformResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetPlatformResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public Admin.App.ErasIntegration.ErasHost Host;
    }

    /// <summary>Request of the GetCkeCertBlob operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetCkeCertBlob", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetCkeCertBlobRequest {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public string hostName;
    }

    /// <summary>Response of the GetCkeCertBlob operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetCkeCertBlobResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetCkeCertBlobResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public byte[] GetCkeCertBlobResult;
    }

    /// <summary>Request of the GetComputerManagementConfig operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetComputerManagementConfig", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetComputerManagementConfigRequest {
    }

    /// <summary>Response of the GetComputerManagementConfig operation.</summary>
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName="GetComputerManagementConfigResponse", WrapperNamespace=ErasWebServiceXml.Namespace, IsWrapped=true)]
    public class GetComputerManagementConfigResponse {
        [MessageBodyMember(Namespace=ErasWebServiceXml.Namespace, Order=0)]
        public Wave.Eras.Data.ComputerManagementConfig GetComputerManagementConfigResult;
    }
}
