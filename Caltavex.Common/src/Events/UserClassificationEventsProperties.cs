namespace Caltavex.Common.Events
{
    /// <summary>The columns of the user classification event table; each name is the column name.</summary>
    public enum UserClassificationEventsProperties
    {
        Channel,
        Removed,
        Added,
        Add,
        Remove,
        UserName,
        ClassifyIventId,
        Match
    }
}
