namespace Caltavex.Common.Domain
{
    /// <summary>Whether a stored directory object was found in the last synchronisation.</summary>
    public enum SyncStatus
    {
        SYNCHED_OBJECT = 0,
        NOT_SYNCHED_OBJECT = 1
    }
}
