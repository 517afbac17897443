/*
 * Holds the resource key names for the warning text and caption about enabling user logging; each
 * constant equals its own name.
 */
namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    public static class CommonSettingsLocalizationKeys
    {
        public const string SettingsPolicy_EnableUserLoggingWarningText = "SettingsPolicy_EnableUserLoggingWarningText";
        public const string SettingsPolicy_EnableUserLoggingWarningCaption = "SettingsPolicy_EnableUserLoggingWarningCaption";
    }
}
