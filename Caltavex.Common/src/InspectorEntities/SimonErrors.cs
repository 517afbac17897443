namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The results of calls into the port and device controller.
    /// </summary>
    public enum SimonErrors
    {
        /// <summary>The call succeeded.</summary>
        SimonNoError = 0,
        /// <summary>The call succeeded.</summary>
        SIMON_SUCCESS = SimonNoError,
    }
}
