namespace Caltavex.Utils.Resources
{
    /// <summary>
    /// An object whose texts follow the localization settings.
    /// </summary>
    public interface ILocalized
    {
        /// <summary>
        /// Reads the object's texts again in the current culture.
        /// </summary>
        void Localize();
    }
}
