namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// Values of end-user message layouts.
    /// </summary>
    public static class MessageCenterUtils
    {
        /// <summary>
        /// The icons a message subject shows; a layout names its icon by member name.
        /// </summary>
        public enum IconTypes
        {
            /// <summary>No icon.</summary>
            None,
            /// <summary>Information.</summary>
            Information,
            /// <summary>Warning.</summary>
            Warning,
            /// <summary>Error.</summary>
            Error,
            /// <summary>Question.</summary>
            Question,
        }
    }
}
