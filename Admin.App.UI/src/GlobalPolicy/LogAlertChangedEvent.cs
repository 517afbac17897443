namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    /// <summary>
    /// Define LogAlertChanged event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void LogAlertChangedEventHandler(object sender, LogAlertChangedEventArgs e);
}
