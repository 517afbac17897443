namespace Caltavex.Common
{
    /// <summary>Constants shared by server, console and agents: the web services' paths under the server's web application.</summary>
    public static class CommonConstants
    {
        /// <summary>The policy web service.</summary>
        public const string PolicyWebServiceUri = "PolicyWebService.asmx";
        /// <summary>The event sink web service.</summary>
        public const string EventSinkWebServiceUri = "EventSinkWebService.asmx";
        /// <summary>The one-time-password web service.</summary>
        public const string InitOTPWebServiceUri = "OTPWebService.asmx";
        /// <summary>The authentication web service.</summary>
        public const string AuthenticationWebServiceUri = "AuthenticationWebService.asmx";
        /// <summary>The secret web service.</summary>
        public const string SecretWebServiceUri = "SecretWebService.asmx";
        /// <summary>The data tunnel serving definition updates.</summary>
        public const string DefinitionsDispatcherWebServiceUri = "DefinitionsDispatcherDataTunnel.ashx";
        /// <summary>The data tunnel receiving large event uploads.</summary>
        public const string EventSinkDataTunnelWebServiceUri = "EventSinkDataTunnel.ashx";
    }
}
