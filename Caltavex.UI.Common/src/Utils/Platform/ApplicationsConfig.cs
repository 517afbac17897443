namespace Caltavex.UI.Common.Utils.Platform
{
    /// <summary>
    /// The configuration of the console's applications, registered in the console's container and
    /// handed to the worlds whose constructors ask for it.
    /// </summary>
    public class ApplicationsConfig
    {
    }
}
