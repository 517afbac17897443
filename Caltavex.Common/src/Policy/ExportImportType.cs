namespace Caltavex.Common.Policy
{
    /// <summary>
    /// What an exported file holds: a whole policy, definition items or a classification rule, and its
    /// file kind (SPL policy file, SCL classification file, zip).
    /// </summary>
    public enum ExportImportType
    {
        WholePolicy = 0,
        Policy = 1,
        DefinitionItems = 2,
        ClassificationRule = 3,
        /// <summary>A classification file (.scl), as the classification panel exports it.</summary>
        Classification = SCL,
        SPL = 5,
        SCL = 6,
        /// <summary>A policy file (.spl, a zip), as the policy panels export it.</summary>
        Zip = SPL
    }
}
