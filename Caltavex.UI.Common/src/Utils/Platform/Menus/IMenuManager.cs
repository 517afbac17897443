namespace Caltavex.UI.Common.Utils.Platform.Menus
{
    /// <summary>
    /// Builds the console's main menu from a menu configuration.
    /// </summary>
    public interface IMenuManager
    {
        /// <summary>
        /// The menu control; built on the first call.
        /// </summary>
        object GetMenu();
    }
}
