/*
 * Registers the inspection engine's services with the DI container at most once per process
 * lifetime. It writes two values into the shared "ServiceConfig" configuration while holding its
 * modification lock, then registers the inspection data source, application manager and data
 * inspector as singletons keyed by their interface names.
 */
namespace Caltavex
{
    using System.IO;

    using Caltavex.Utils.DependencyInjection;

    using Caltavex.Utils.Config;

    public static class InspectionEngineRegistrer
    {
        #region Fields (1)

        /// <summary>
        /// Set only after every registration has run, so a call that throws midway leaves it false.
        /// </summary>
        private static bool registered_ = false;

        #endregion Fields

        #region Methods (1)
        // Public Methods (1)

        public static void RegisterServices()
        {
            // Repeat calls return here without touching the configuration or the container.
            if (registered_)
            {
                return;
            }

            IConfiguration configuration = DIUtils.GetComponent<IConfiguration>("ServiceConfig");
            configuration.AcquireModificationLock();
            configuration["AppWhitelistRunNumber"] = 2;
            configuration["TextExtractionTempDirPath"] = Path.Combine(AgentUtils.GetDataProtectionAgentFolder(), "extrtemp");
            configuration.ReleaseModificationLock();
            
            // register inspection data source component
            DIUtils.AddComponent<CachedInspectionDataSource>(typeof(IInspectionDataSource).Name, ComponentLifestyle.Singleton);

            // register application manager component
            DIUtils.AddComponent<ApplicationManager>(typeof(IApplicationManager).Name, ComponentLifestyle.Singleton);

            // register data inspector component
            DIUtils.AddComponent<DataInspector>(typeof(IDataInspector).Name, ComponentLifestyle.Singleton);

            registered_ = true;
        }

        #endregion Methods
    }
}
