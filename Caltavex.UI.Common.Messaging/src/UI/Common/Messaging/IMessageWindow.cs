using System;
using System.Collections.Generic;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Called by a window to move the given messages out into a new window of their own.
    /// </summary>
    public delegate void SplitMessagesDelegate(IMessageWindow window, IList<UserMessage> messages);

    /// <summary>
    /// A window showing end-user messages built from one window template.
    /// </summary>
    public interface IMessageWindow : IDisposable
    {
        /// <summary>Raised after the window is closed.</summary>
        event EventHandler Closed;

        /// <summary>The template the window is built from.</summary>
        WindowTemplate Template { get; }

        /// <summary>The window the message window is shown over.</summary>
        WindowHandle CurrentParentWindowHandle { get; }

        /// <summary>The window that first asked for the message, when it was stacked on another.</summary>
        WindowHandle OriginalParentWindowHandle { get; }

        /// <summary>The handle of the message window itself.</summary>
        IntPtr WindowHandle { get; }

        /// <summary>True while no other message window is stacked on this one.</summary>
        bool TopMessage { get; set; }

        /// <summary>True when further messages may be merged into the window.</summary>
        bool AllowMerge { get; set; }

        /// <summary>Adds a message to the window.</summary>
        void AddMessage(UserMessage msg);

        /// <summary>Takes a message out of the window.</summary>
        void RemoveMessage(UserMessage msg);

        /// <summary>Shows the window and waits until it is closed.</summary>
        void Show();

        /// <summary>Shows the window; when <paramref name="modal"/> is set, waits until it is closed.</summary>
        void Show(bool modal);

        /// <summary>Closes the window.</summary>
        void Close();
    }
}
