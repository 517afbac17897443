namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// The outcome of installing an application plug-in.
    /// </summary>
    public enum InstallResults
    {
        /// <summary>The plug-in is installed.</summary>
        Success,
        /// <summary>The application was not found.</summary>
        ApplicationNotFound,
        /// <summary>The installation failed.</summary>
        Failed,
    }
}
