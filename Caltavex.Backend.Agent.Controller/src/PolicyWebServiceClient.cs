using System.Web.Services;
using System.Web.Services.Protocols;

/// <summary>
/// SOAP client of the management server's policy web service (PolicyWebService.asmx): the agent
/// fetches its user and machine DLP policies through it. <see cref="SoapHttpClientProtocol.Url"/>
/// names the service.
/// </summary>
[WebServiceBinding(Name = "PolicyWebServiceSoap", Namespace = "http://tempuri.org/")]
public class PolicyWebServiceClient : SoapHttpClientProtocol
{
    /// <summary>
    /// The DLP policies of a user on the machine, with the server's snapshot, signature and
    /// publish configuration; returns the server's status.
    /// </summary>
    [SoapDocumentMethod("http://tempuri.org/GetDLPUserPolicy", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public int GetDLPUserPolicy(int agentType, string agentVersion, string agentId, string agentAuthId, string agentAuthToken, string machineName, string userId,
        string userAuthId, string userAuthToken, string userName, int agentSnapshot, byte[] agentSignature,
        out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert, out string publishConfig)
    {
        object[] results = Invoke("GetDLPUserPolicy", new object[] { agentType, agentVersion, agentId, agentAuthId, agentAuthToken, machineName, userId,
            userAuthId, userAuthToken, userName, agentSnapshot, agentSignature });
        return Results_(results, out serverSnapshot, out serverSignature, out policies, out cert, out publishConfig);
    }

    /// <summary>
    /// The DLP policies of the machine, with the server's snapshot, signature and publish
    /// configuration; returns the server's status.
    /// </summary>
    [SoapDocumentMethod("http://tempuri.org/GetDLPMachinePolicy", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public int GetDLPMachinePolicy(int agentType, string agentVersion, string agentId, string agentAuthId, string agentAuthToken, string machineName, string userId,
        string userName, int agentSnapshot, byte[] agentSignature,
        out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert, out string publishConfig)
    {
        object[] results = Invoke("GetDLPMachinePolicy", new object[] { agentType, agentVersion, agentId, agentAuthId, agentAuthToken, machineName, userId,
            userName, agentSnapshot, agentSignature });
        return Results_(results, out serverSnapshot, out serverSignature, out policies, out cert, out publishConfig);
    }

    private static int Results_(object[] results, out int serverSnapshot, out byte[] serverSignature, out byte[] policies, out byte[] cert, out string publishConfig)
    {
        serverSnapshot = (int)results[1];
        serverSignature = (byte[])results[2];
        policies = (byte[])results[3];
        cert = (byte[])results[4];
        publishConfig = (string)results[5];
        return (int)results[0];
    }
}
