namespace Caltavex.Common.Queries
{
    /// <summary>The columns of the saved queries table; each name is the column name.</summary>
    public enum QueriesTableColumns
    {
        Id,
        Name,
        Type,
        Description,
        CreatedBy,
        Mutable,
        Default,
        QueryXml,
        LastModifiedDateTimeGMT,
        LastViewedDateTimeGMT
    }
}
