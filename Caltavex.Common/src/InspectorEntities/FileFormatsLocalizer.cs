using System.Globalization;
using System.Text.RegularExpressions;

namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// Display names of file formats and file categories, made from their names: '_' becomes a
    /// space and words run together are split ("Java_Class_File" gives "Java Class File").
    /// </summary>
    public class FileFormatsLocalizer
    {
        private static readonly Regex WORD_START_ = new Regex("(?<=[a-z])(?=[A-Z])");

        private readonly CultureInfo culture_;

        /// <summary>
        /// Creates the localizer of <paramref name="culture"/>.
        /// </summary>
        public FileFormatsLocalizer(CultureInfo culture)
        {
            culture_ = culture ?? CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Returns the display name of the format named <paramref name="fileFormat"/>.
        /// </summary>
        public string LocalizeFileFormat(string fileFormat)
        {
            return string.IsNullOrEmpty(fileFormat) ? string.Empty : fileFormat.Replace('_', ' ').Trim();
        }

        /// <summary>
        /// Returns the display name of a file category.
        /// </summary>
        public string ToString(FileCategories category)
        {
            return WORD_START_.Replace(category.ToString(), " ").ToString(culture_);
        }
    }
}
