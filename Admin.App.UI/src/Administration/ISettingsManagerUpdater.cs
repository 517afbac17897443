/*
 * Lets a publisher tell subscribers the settings manager changed, passing the sender and the
 * manager instance.
 */
namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public delegate void SettingsManagerChangedHandler(object sender, ISettingsManager settingsManager);

    public interface ISettingsManagerUpdater
    {
        event SettingsManagerChangedHandler SettingsManagerChanged;
    }
}
