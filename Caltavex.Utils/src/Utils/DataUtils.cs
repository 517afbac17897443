namespace Caltavex.Utils
{
    /// <summary>Helpers for values stored as data.</summary>
    public static class DataUtils
    {
        /// <summary>The name with surrounding white space removed; "" for null.</summary>
        public static string GetSafeName(string name)
        {
            return name == null ? string.Empty : name.Trim();
        }
    }
}
