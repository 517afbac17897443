using Qios.DevSuite.Components;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The menu bar the console's worlds switcher shows.
    /// </summary>
    public class QMainMenuWrapper : QMainMenu
    {
    }
}
