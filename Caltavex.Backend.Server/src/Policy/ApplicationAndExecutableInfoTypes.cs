namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// The kind of an application group member (the Type column of the application groups): a
    /// bare executable or an installed application.
    /// </summary>
    public enum ApplicationAndExecutableInfoTypes
    {
        /// <summary>An executable that is not also an application.</summary>
        Executable = 0,
        /// <summary>An installed application.</summary>
        Application = 1
    }
}
