/*
 * Routes each incoming UserMessage to a message window and blocks the calling thread until that
 * message is handled. Initialize loads WindowTemplate definitions from XML. ShowMessageWindow
 * picks the most specific matching template. Then, under windowsLock_, it either merges the
 * message into an open window that has the same parent and template, or starts a new STA thread
 * that builds, registers and shows a window. The windows_ list is shared by caller threads, window
 * threads and Closed handlers, so every read or change of it happens under windowsLock_.
 * Initialize must run before ShowMessageWindow, because templates_ stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Resources;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Messaging;

namespace Caltavex
{
    /// <summary>
    /// Factory responsible for creating and showing message windows.
    /// In initialialization it loads a list of WindowTemplates. 
    /// When creating a new message window it decides
    /// which window should be created on the basis of the wanted template.
    /// </summary>
    public class MessageWindowFactory
    {
        /// <summary>
        /// Bundles the arguments for ShowWindow_, because a ParameterizedThreadStart passes a
        /// single object.
        /// </summary>
        private class ShowWindowParam
        {
            #region Constructors

            public ShowWindowParam(
                WindowTemplate template,
                IList<UserMessage> messages,
                bool allowMerge)
            {
                Template = template;
                Messages = messages;
                AllowMerge = allowMerge;
            }

            #endregion

            #region Properties

            public WindowTemplate Template { get; private set; }
            public IList<UserMessage> Messages { get; private set; }
            public bool AllowMerge { get; private set; }

            #endregion
        }

        #region Fields

        /// <summary>
        /// Number of 500 ms polls that WaitForWindowsToClose_ makes, so it waits at most about ten
        /// seconds (20 x 500 ms).
        /// </summary>
        private const int MAX_CLOSING_RETRIES = 20;
        
        private readonly Tracer tracer_;
        /// <summary>
        /// Guards templates_: Initialize replaces the list under the writer lock, while
        /// ShowMessageWindow reads it under reader locks.
        /// </summary>
        private readonly ReaderWriterLock initLock_;
        private List<WindowTemplate> templates_;

        /// <summary>
        /// Windows that were created and not yet closed; ShowWindow_ adds them on the window
        /// thread, and window_Closed_ or a creation failure removes them.
        /// </summary>
        private readonly List<IMessageWindow> windows_;
        private readonly object windowsLock_;

        private readonly IAdditionalDataViewer additionalDataViewer_;

        private readonly ResourceManager resourceManager_;


        private readonly PopupWindowManager popupWindowManager_;

        #endregion

        #region Constructor + Init

        public MessageWindowFactory(ResourceManager resourceManager, IAdditionalDataViewer additionalDataViewer)
        {
            // Starts at Fixed, so CreateNewWindow_ suppresses popup-type templates until a caller
            // sets another level.
            VisibilityLevel = SettingsPolicyProperties.TrayIconVisibility.Fixed;

            if (resourceManager == null)
                throw new ArgumentNullException("resourceManager");

            if (additionalDataViewer == null)
                throw new ArgumentNullException("additionalDataViewer");

            resourceManager_ = resourceManager;
            additionalDataViewer_ = additionalDataViewer;

            tracer_ = TracerFactory.GetTracer(typeof(MessageWindowFactory));

            initLock_ = new ReaderWriterLock();
            templates_ = null;

            windowsLock_ = new object();

            windows_ = new List<IMessageWindow>(10);

            popupWindowManager_ = new PopupWindowManager();
        }

        /// <summary>
        /// Builds one WindowTemplate per node at the two-level path made from WindowTemplate.Xml
        /// names. A missing or empty node set throws ArgumentException, and any failure is traced
        /// and rethrown after the writer lock is released.
        /// </summary>
        public void Initialize(XmlNode config)
        {
            initLock_.AcquireWriterLock(Timeout.Infinite);

            try
            {
                XmlNodeList windowTemplates = config.SelectNodes(
                    string.Format("/{0}/{1}", WindowTemplate.Xml.WindowTemplates, WindowTemplate.Xml.WindowTemplate));

                if (windowTemplates == null || windowTemplates.Count == 0)
                    throw new ArgumentException("configuration doesn't have template definition");

                templates_ = new List<WindowTemplate>(windowTemplates.Count);

                foreach (XmlNode template in windowTemplates)
                {
                    templates_.Add(new WindowTemplate(template));
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed initializing MessageWindowFactory");
                throw;
            }
            finally
            {
                initLock_.ReleaseWriterLock();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This function is running in multiple thread so keep logic items protected!
        /// </summary>
        public MessageContext ShowMessageWindow(UserMessage msg)
        {
            // The parent handle and the Windows session id must both be present, and a session id
            // different from the current session is rejected with InvalidOperationException.
            if (msg.ContainsItem(MessageContextItems.ParentWindowHandle_Int) == false)
                throw new ArgumentException(string.Format(
                    "Message context must contain '{0}' item",
                    MessageContextItems.ParentWindowHandle_Int));

            if (msg.ContainsItem(MessageContextItems.WindowsSessionId_Uint) == false)
                throw new ArgumentException(string.Format(
                    "Message context must contain '{0}' item",
                    MessageContextItems.WindowsSessionId_Uint));

            if (Convert.ToUInt32(msg[MessageContextItems.WindowsSessionId_Uint]) != WinEnvUtils.GetCurrentWindowsSessionId())
                throw new InvalidOperationException(
                    "Specified windows session id differs from current one: " + Convert.ToUInt32(msg[MessageContextItems.WindowsSessionId_Uint]));

            try
            {
                WindowTemplate matchingTemplate = null;
                
                initLock_.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    // The matching template with the most identifiers wins; because the comparison
                    // is strict, a tie keeps the earlier template in configuration order. For
                    // example, matches with counts 1, 3 and 3 choose the first template with 3.
                    foreach (WindowTemplate template in templates_)
                    {
                        if (template.IsMatch(msg))
                        {
                            if (matchingTemplate == null ||
                                (template.IdentifierCount > matchingTemplate.IdentifierCount))
                                matchingTemplate = template;
                        }
                    }
                }
                finally
                {
                    initLock_.ReleaseReaderLock();
                }

                // A missing match is traced only as a warning and surfaces as
                // SOperationAbortedException, which the catch below rethrows without logging an
                // error.
                if (matchingTemplate == null)
                {
                    tracer_.Warning(string.Format("No matching template was found for message context: {0}", msg.Context));
                    throw new SOperationAbortedException(Errors.MESSAGE_CENTER_NO_DEFINED_TEMPLATE);
                }

                tracer_.Info("Found matching template ({0})", matchingTemplate.Id);

                // A template id that the caller already set is kept; otherwise the chosen
                // template's id is recorded in the message context.
                if (!msg.ContainsItem(MessageContextItems.TemplateId_String))
                {
                    msg[MessageContextItems.TemplateId_String] = matchingTemplate.Id;
                }
                
                IMessageWindow mergeWith = null;
                var currParentWindowHandle = new WindowHandle((int)msg[MessageContextItems.ParentWindowHandle_Int]);
                lock (windowsLock_)
                {
                    // Only windows whose current or original parent equals this message's parent
                    // are considered, and the first window that satisfies either rule below ends
                    // the scan.
                    foreach (IMessageWindow win in windows_)
                    {
                        if (win.CurrentParentWindowHandle.Equals(currParentWindowHandle) ||
                            win.OriginalParentWindowHandle.Equals(currParentWindowHandle))
                        {
                            // Merging requires that the template supports merging, that the window
                            // still accepts merges (SplitMessages_ turns this off) and that the
                            // window uses the very same template.
                            if (matchingTemplate.SupportsMerge &&
                                win.AllowMerge &&
                                win.Template.Equals(matchingTemplate))
                            {
                                tracer_.Info("Merging windows");
                                mergeWith = win;
                                break;
                            }

                            // Stacking: when a Fixed message arrives for a parent that already
                            // shows a Fixed top window with a real parent, the new window is
                            // parented to that window instead. The first parent is kept in
                            // OriginalParentWindowHandle_Int, so later messages for it still find
                            // this chain. The old window stops being the top until window_Closed_
                            // restores it.
                            if (win.TopMessage && 
                                win.CurrentParentWindowHandle.Handle != IntPtr.Zero &&
                                matchingTemplate.WindowType == WindowTemplate.MessageWindowType.Fixed &&
                                win.Template.WindowType == WindowTemplate.MessageWindowType.Fixed)
                            {
                                msg[MessageContextItems.OriginalParentWindowHandle_Int] = msg[MessageContextItems.ParentWindowHandle_Int];
                                msg[MessageContextItems.ParentWindowHandle_Int] = (int)win.WindowHandle;
                                win.TopMessage = false;
                                break;
                            }
                        }
                    }

                    // Still inside windowsLock_. A new window is only handed to its own thread
                    // here, so this call does not wait for the window to appear.
                    if (mergeWith == null)
                        // create new window
                        CreateNewWindow_(matchingTemplate, new[] { msg }, true);
                    else
                        // worked nicely
                        mergeWith.AddMessage(msg);
                }

                // Blocks this caller until the message is handled: its window closes, the window
                // is read-only, a popup is suppressed, or window creation fails.
                msg.WaitUntilHandled();
            }
            catch (SOperationAbortedException ex)
            {
                if (ex.Error != Errors.MESSAGE_CENTER_NO_DEFINED_TEMPLATE)
                {
                    tracer_.Error(ex, "Failed handling message");
                }

                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed handling message");
                throw;
            }

            // The context carries the outputs written in OnClosed, such as the dialog result and
            // the input control values.
            return msg.Context;
        }

        /// <summary>
        /// Write-only from outside; CreateNewWindow_ reads it to decide whether popup windows may
        /// be shown.
        /// </summary>
        public SettingsPolicyProperties.TrayIconVisibility VisibilityLevel
        {
            private get;
            set;
        }

        #endregion

        #region Private Methods

        private void CreateNewWindow_(WindowTemplate template, IList<UserMessage> messages, bool allowMerge)
        {
            // With visibility Fixed, Corner, TaskbarFromCorner and DelayedRemovalPopup templates
            // are not shown at all.
            if (VisibilityLevel == SettingsPolicyProperties.TrayIconVisibility.Fixed && (template.WindowType == WindowTemplate.MessageWindowType.Corner || template.WindowType == WindowTemplate.MessageWindowType.TaskbarFromCorner || template.WindowType == WindowTemplate.MessageWindowType.DelayedRemovalPopup))
            {
                tracer_.Info("template {0} is popup but Visibility Level is only Fixed- message will not be shown", template.Id);

                //we need to set it handled as the messages object will be still wait for it
                foreach (UserMessage msg in messages)
                {
                    msg.SetHandled();
                }

                return;
            }


            // Each window gets its own STA thread, which Windows Forms dialogs require.
            // IsBackground is false, so the process stays alive while that thread runs the
            // window's modal loop.
            Thread thread = new Thread(ShowWindow_);
            
            thread.IsBackground = false;
            thread.Name = "ShowWindow_Thread";
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(new ShowWindowParam(template, messages, allowMerge));
        }

        /// <summary>
        /// This function is called by multi-threads so protect logic data!
        /// </summary>
        private void SplitMessages_(IMessageWindow window, IList<UserMessage> messages)
        {
            // Callback handed to each window: it takes the given messages out of the window, stops
            // the window from accepting merges, and opens a separate non-mergeable window with the
            // same template for them. All of this happens under windowsLock_, so a merge in
            // ShowMessageWindow cannot target the window partway through.
            lock (windowsLock_)
            {
                foreach (UserMessage msg in messages)
                {
                    window.RemoveMessage(msg);
                }

                window.AllowMerge = false;
                CreateNewWindow_(window.Template, messages, false);
            }
        }

        /// <summary>
        /// Thread body: builds the window for the template's type, registers it, closes older
        /// delayed popups that share a transaction id, and then shows it. Show blocks in ShowDialog
        /// until the window closes, after which finally disposes the window.
        /// </summary>
        private void ShowWindow_(object state)
        {
            IMessageWindow window = null;
            
            try
            {
                var param = state as ShowWindowParam;
                if (param.Template.WindowType == WindowTemplate.MessageWindowType.Fixed)
                {
                    window = new FixedMessageWindow(true, SplitMessages_, resourceManager_, param.Template, additionalDataViewer_);
                }
                else if (param.Template.WindowType == WindowTemplate.MessageWindowType.DelayedRemovalPopup)
                {
                    window = new RemoveDelayedPopupMessageWindow(true, SplitMessages_, resourceManager_, param.Template, additionalDataViewer_);
                }

                else if (param.Template.WindowType == WindowTemplate.MessageWindowType.Corner ||
                    param.Template.WindowType == WindowTemplate.MessageWindowType.TaskbarFromCorner)
                {
                    window = popupWindowManager_.NewWindow(false, param.Template.WindowType, SplitMessages_, resourceManager_, param.Template, additionalDataViewer_);
                }
                else
                {
                    tracer_.Warning("invalid template's window type");
                    return;
                }

                tracer_.Info("Created new window of type '{0}'", window.Template.WindowType.ToString());

                List<IMessageWindow> closedWindows = null;
                lock (windowsLock_)
                {
                    // The window is registered before messages are added, which is why
                    // CloseTransactionWindows_ skips newWindow by reference.
                    windows_.Add(window);
                    foreach (UserMessage msg in param.Messages)
                    {
                        if (msg.ContainsItem(MessageContextItems.TransactionId))
                            closedWindows = CloseTransactionWindows_(window, msg[MessageContextItems.TransactionId]);
                        
                        window.AddMessage(msg);
                    }

                    // AllowMerge is applied only after all messages are in. AddMessage rejects any
                    // message after the first when merging is off, so a split group of several
                    // messages with allowMerge false is still added whole.
                    window.AllowMerge = param.AllowMerge;   
                    // window_Closed_ takes the window off windows_ and marks its parent as the top
                    // again.
                    window.Closed += window_Closed_;
                }
                
                // Runs outside windowsLock_, because the closed windows leave windows_ only when
                // their own Closed handler takes that lock.
                WaitForWindowsToClose_(closedWindows);

                window.Show();
            }
            catch (Exception ex)
            {
                // On failure the window is unregistered and every message is marked handled, which
                // releases the caller blocked in ShowMessageWindow.
                tracer_.Error(ex, "Failed creating message window");
                lock (windowsLock_)
                {
                    windows_.Remove(window);
                }

                var failedParam = state as ShowWindowParam;
                if (failedParam != null)
                {
                    foreach (UserMessage msg in failedParam.Messages)
                    {
                        msg.SetHandled();
                    }
                }
            }
            finally
            {
                // Dispose also clears the window's event subscribers.
                if (window != null)
                    window.Dispose();
            }
        }



        private void window_Closed_(object sender, EventArgs e)
        {
            // If the closed window was stacked on another window, that window becomes the top
            // again, so the next Fixed message for the chain can stack onto it.
            IntPtr parentHandle;

            lock (windowsLock_)
            {
                parentHandle = ((IMessageWindow)sender).CurrentParentWindowHandle.Handle;
                if (parentHandle != IntPtr.Zero)
                {
                    foreach (var win in windows_)
                    {
                        if (win.WindowHandle == parentHandle)
                        {
                            win.TopMessage = true;
                        }
                    }
                }
                windows_.Remove(sender as IMessageWindow);
            }
        }


        /// <summary>
        /// The caller holds windowsLock_. Closes each other DelayedPopupMessageWindow whose
        /// non-null TransactionId equals the given id, and returns those windows so the caller can
        /// wait for their removal.
        /// </summary>
        private List<IMessageWindow> CloseTransactionWindows_(IMessageWindow newWindow, object transactionId)
        {
            List<IMessageWindow> closedWindows = new List<IMessageWindow>();

            foreach (IMessageWindow window in windows_)
            {
                if (!ReferenceEquals(window, newWindow))
                {
                    DelayedPopupMessageWindow delayedWindow = window as DelayedPopupMessageWindow;
                    if (delayedWindow != null)
                    {
                        object currWindowTransactionId = delayedWindow.TransactionId;
                        if (currWindowTransactionId != null)
                        {
                            if (currWindowTransactionId.Equals(transactionId))
                            {
                                window.Close();
                                closedWindows.Add(window);
                            }
                        }
                    }
                }
            }
            return closedWindows;
        }

        private void WaitForWindowsToClose_(ICollection<IMessageWindow> closedWindows)
        {
            if (closedWindows == null || closedWindows.Count == 0)
                return;

            tracer_.Info("Waiting for {0} windows to close...", closedWindows.Count);

            // Polls until none of the closed windows remains in windows_, sleeping 500 ms between
            // checks and stopping after MAX_CLOSING_RETRIES; the method returns in either case.
            bool notifyOtherThread = true;
            for (int i = 0; i < MAX_CLOSING_RETRIES && notifyOtherThread != false; i++)
            {
                notifyOtherThread = false;

                lock(windowsLock_)
                {
                    foreach (IMessageWindow closedWindow in closedWindows)
                    {
                        if (windows_.Contains(closedWindow))
                        {
                            notifyOtherThread = true;
                            break;
                        }
                    }
                }

                if (notifyOtherThread)
                    Thread.Sleep(500);
            }

            tracer_.Info("Previous windows closed.");
        }

        #endregion
    }
}
