namespace Caltavex.Utils.DependencyInjection
{
    /// <summary>
    /// How many instances the container makes of a component.
    /// </summary>
    public enum ComponentLifestyle
    {
        /// <summary>One instance, made on first request and handed out from then on.</summary>
        Singleton,
        /// <summary>A new instance on every request.</summary>
        Transient
    }
}
