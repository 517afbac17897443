using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    /// <summary>
    /// Define SearchClicked event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    public delegate Technician SearchClickedEventHandler(object sender, SearchClickedEventArgs e);
}
