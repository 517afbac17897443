namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// Names of context parameters every inspected item may carry.
    /// </summary>
    public static class DefaultParametersNames
    {
        /// <summary>The format of the item's data, a <see cref="FileFormats"/> name.</summary>
        public const string DataFormat = "DataFormat";
        /// <summary>"True" when the item holds inner items.</summary>
        public const string IsContainer = "IsContainer";
        /// <summary>The ids of the application groups of the application that made the item.</summary>
        public const string ApplicationGroupId = "ApplicationGroupId";
    }
}
