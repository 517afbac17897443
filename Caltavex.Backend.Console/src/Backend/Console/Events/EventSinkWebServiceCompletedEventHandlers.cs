namespace Caltavex.Backend.Console.Events
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void SubmitLogsCompletedEventHandler(object sender, SubmitLogsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void SubmitLogsAuthenticatedCompletedEventHandler(object sender, SubmitLogsAuthenticatedCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void SubmitAlertsCompletedEventHandler(object sender, SubmitAlertsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void SubmitAlertsAuthenticatedCompletedEventHandler(object sender, SubmitAlertsAuthenticatedCompletedEventArgs e);
}
