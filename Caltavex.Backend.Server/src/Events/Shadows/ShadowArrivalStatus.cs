namespace Caltavex.Backend.Server.Events.Shadows
{
    /// <summary>
    /// what's the current real time status of an event or its shadow in the ShadowEventsContainer
    /// </summary>
    public enum ShadowArrivalStatus
    {
        /// <summary>
        /// event has already been arrived(in db or in container)
        /// </summary>
        EventArrived = 0,
        /// <summary>
        /// event is still missing, but its shadow is in the container
        /// </summary>
        ShadowArrived,
        /// <summary>
        /// neither the event nor shadow are available.
        /// </summary>
        Unknown,
        /// <summary>
        /// the shadow's data is stored in the repository: the shadowdata Status a stored shadow
        /// holds (true)
        /// </summary>
        Completed = 1
    }
}
