/*
 * Supplies the collection of export and import plug-ins.
 */
using System.Collections.Generic;

namespace Caltavex.Backend.Server.Policy
{
    public interface IExportImportPluginsFactory
    {
        ICollection<IExportImportPlugin> GetAllPlugIns();
    }
}
