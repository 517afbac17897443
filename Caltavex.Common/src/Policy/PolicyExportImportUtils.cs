namespace Caltavex.Common.Policy
{
    public class PolicyExportImportUtils
    { }
}
