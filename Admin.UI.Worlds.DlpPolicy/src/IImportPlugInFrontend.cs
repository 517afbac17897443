using System.Collections.Generic;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// The console side of an import plug-in: extends the collision check and the import settings
    /// of an imported policy or classification with the plug-in's own items.
    /// </summary>
    public interface IImportPlugInFrontend
    {
        /// <summary>Adds the plug-in's collisions of the archive extracted to the folder.</summary>
        void PrepareCollisionsCheck(CollisionsCheckList collisionsCheckList, string extractedArchivePath);

        /// <summary>Adds the plug-in's settings for the collisions the user has answered.</summary>
        void PrepareImportSettings(CollisionsCheckList collisionsCheckList, ImportSettingsMap importSettingsMap);
    }

    /// <summary>
    /// Gives the import plug-ins' front-ends; offered as the service "ImportPlugInFrontendFactory".
    /// </summary>
    public interface IImportPlugInFrontendFactory
    {
        /// <summary>Every import plug-in front-end.</summary>
        IEnumerable<IImportPlugInFrontend> GetAllImportPlugIns();
    }
}
