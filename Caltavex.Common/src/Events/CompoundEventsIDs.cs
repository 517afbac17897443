namespace Caltavex.Common.Events
{
    /// <summary>The group bits of the legacy event ids; a legacy id is a group bit combined with the id within the group.</summary>
    public static class CompoundEventsIDs
    {
        /// <summary>Device events (<see cref="DeviceEventsIDs"/>).</summary>
        public const uint USB = 4;
        /// <summary>Device events that name the machine (<see cref="DeviceMachineNameEventsIDs"/>).</summary>
        public const uint USB_MachineName = 16;
    }
}
