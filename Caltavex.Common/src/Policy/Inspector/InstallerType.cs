namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// How an application was installed. Several names stand for one kind.
    /// </summary>
    public enum InstallerType
    {
        /// <summary>Any installer (a setting for every kind).</summary>
        Any = 0,

        /// <summary>A Windows Installer package.</summary>
        MSI = 1,
        Msi = MSI,

        /// <summary>A stand-alone executable.</summary>
        EXE = 2,

        /// <summary>An InstallShield setup.</summary>
        Installshield = 3,

        /// <summary>An executable found through the registry's uninstall entries.</summary>
        ExeFromRegistry = 4,
        Registry = ExeFromRegistry,

        /// <summary>An executable that caches its own installation on demand.</summary>
        OnDemandCachingExe = 5,

        /// <summary>Another, non-MSI installer.</summary>
        Other = 6,
        NonMSI = Other
    }
}
