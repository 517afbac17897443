namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Units of <see cref="IQueryBuilder.FuncSubDate"/>.
    /// </summary>
    public enum DateTimeUnits
    {
        Minute,
        Hour,
        Day,
        Month,
    }
}
