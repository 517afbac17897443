namespace Caltavex.Common.Authentication
{
    /// <summary>A store holding clients' keys, which moves what it holds under a dropped key to the kept one.</summary>
    public interface IInternalIdUpdatable
    {
        /// <summary>Moves the rows of the dropped key to the kept key; false when nothing moved.</summary>
        bool UpdateInternalId(UpdateInternalIdContext context);
    }
}
