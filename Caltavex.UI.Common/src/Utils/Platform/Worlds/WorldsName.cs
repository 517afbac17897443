namespace Caltavex.UI.Common.Utils.Platform.Worlds
{
    /// <summary>
    /// The names worlds are known by: their world name, UI context and saved column views.
    /// </summary>
    public enum WorldsName
    {
        /// <summary>The secure devices world.</summary>
        DeviceWorld
    }
}
