namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The kinds of value a security policy property holds.
    /// </summary>
    public enum PropertyValueTypes
    {
        Boolean = 0,
        String = 1,
        Enum = 2,
        TimeSpan = 3
    }
}
