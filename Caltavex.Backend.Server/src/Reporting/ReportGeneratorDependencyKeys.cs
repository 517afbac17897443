/*
 * Defines "AssociatedQuery" as a shared string constant for dependency keys.
 */
namespace Caltavex.Backend.Server.Reporting
{
    public abstract class ReportGeneratorDependencyKeys
    {
        public const string AssociatedQuery = "AssociatedQuery";
    }
}
