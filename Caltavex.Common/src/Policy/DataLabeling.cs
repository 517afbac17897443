namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Whether a rule labels the data it matches.
    /// </summary>
    public enum DataLabeling
    {
        Not_Defined = 0,
        None = 1,
        Yes = 2
    }
}
