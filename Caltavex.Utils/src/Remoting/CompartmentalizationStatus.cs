namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Where a directory entity stands relative to the containers a role may manage.
    /// </summary>
    public enum CompartmentalizationStatus
    {
        /// <summary>The entity lies inside an allowed container.</summary>
        Contained,
        /// <summary>The entity lies outside, but holds an allowed container below it.</summary>
        Affecting,
        /// <summary>The entity has nothing to do with the allowed containers.</summary>
        Outside,
        /// <summary>The entity may be seen but not changed.</summary>
        ReadOnly,
        /// <summary>The entity may not be reached at all.</summary>
        Inaccessible
    }
}
