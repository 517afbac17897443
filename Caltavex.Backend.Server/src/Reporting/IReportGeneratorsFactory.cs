using Caltavex.Utils.Xml;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Report generators factory interface
    /// </summary>
    public interface IReportGeneratorsFactory
    {
        /// <summary>
        /// Gets a report generator
        /// </summary>
        /// <param name="generatorId">the generator id</param>
        /// <param name="description">the report description</param>
        /// <returns>the report generator</returns>
        [Throws(Errors.ReportGenPluginNotFound, "Failed to find a report generator of the input id")]
        IReportGenerator GetReportGenerator(string generatorId, string description);

        /// <summary>
        /// Gets report access rights which apply for the input generator
        /// </summary>
        /// <param name="generatorId">the generator id</param>
        /// <param name="compartmentalization">is the report compartmentalized</param>
        /// <returns>a list of access rights</returns>
        string GetReportAccessRights(string generatorId, out bool compartmentalization);

        /// <summary>
        /// Gets report licensed features which apply for the input generator
        /// </summary>
        /// <param name="generatorId">the generator id</param>
        /// <returns>a list of licensed features</returns>
        string GetReportLicensedFeatures(string generatorId);
    }
}
