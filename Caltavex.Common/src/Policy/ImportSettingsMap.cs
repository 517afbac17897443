namespace Caltavex.Common.Policy
{
    public class ImportSettingsMap
    { }
}
