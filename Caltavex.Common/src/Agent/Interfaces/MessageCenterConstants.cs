namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// Brand resource keys of the message center windows.
    /// </summary>
    public static class MessageCenterConstants
    {
        /// <summary>Small logo image.</summary>
        public const string SMALL_LOGO = "MESSAGE_CENTER_SMALL_LOGO";
        /// <summary>Large logo image.</summary>
        public const string LARGE_LOGO = "MESSAGE_CENTER_LARGE_LOGO";
        /// <summary>Window back colour text.</summary>
        public const string MESSAGE_WINDOW_BACK_COLOR = "MESSAGE_WINDOW_BACK_COLOR";
        /// <summary>Colour text of the strip at the top of the window.</summary>
        public const string MESSAGE_WINDOW_STRIP_COLOR = "MESSAGE_WINDOW_STRIP_COLOR";
    }
}
