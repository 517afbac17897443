namespace Caltavex.UI.Common.HelpTopics
{
    /// <summary>
    /// Help topic keys of the common controls; each value is "HelpTopics_CommonControls_" followed
    /// by the field name.
    /// </summary>
    public abstract class CommonControls
    {
        public static string Base = "HelpTopics_CommonControls_Base";
        public static string ChooseQueryFields = "HelpTopics_CommonControls_ChooseQueryFields";
        public static string ExportClients = "HelpTopics_CommonControls_ExportClients";
    }
}
