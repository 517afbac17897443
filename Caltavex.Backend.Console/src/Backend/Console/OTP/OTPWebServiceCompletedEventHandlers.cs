namespace Caltavex.Backend.Console.OTP
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void InitOTPCompletedEventHandler(object sender, InitOTPCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void InitOTPAuthenticatedCompletedEventHandler(object sender, InitOTPAuthenticatedCompletedEventArgs e);
}
