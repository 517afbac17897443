namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// The kinds of body a mobile message template holds.
    /// </summary>
    public enum MobileBodyType
    {
        /// <summary>The body of the notification sent to the device.</summary>
        Notification,
    }
}
