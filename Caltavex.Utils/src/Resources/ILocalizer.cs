namespace Caltavex.Utils.Resources
{
    /// <summary>
    /// Localizes the text of exported or built-in files before they are read
    /// (<see cref="LocalizationUtils.ReadLocalizedFile"/>).
    /// </summary>
    public interface ILocalizer
    {
        /// <summary>
        /// Returns the text with its localizable parts (e.g. "$$KEY$$" tokens) in the localizer's
        /// culture.
        /// </summary>
        string Localize(string text);
    }
}
