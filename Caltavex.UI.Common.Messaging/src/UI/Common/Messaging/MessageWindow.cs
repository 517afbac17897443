/*
 * Turns incoming messages into notification windows. MessageWindowFactory loads window templates
 * from XML and picks the template that best matches a message. It then either merges the message
 * into an open window for the same parent or starts a new STA thread that builds and shows a
 * window of the template's type. ShowMessageWindow blocks its caller until the message is marked
 * handled, either by the window or by this factory when the window isn't shown or fails. initLock_
 * guards the template list, and windowsLock_ guards the open windows and the single history
 * window. Initialize must run before any message is shown, since templates_ stays null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex.UI.Common.Messaging
{
  /// <summary>
  /// Given to each window so it can hand back messages to be shown in a separate window;
  /// SplitMessages_ is the target passed here.
  /// </summary>
  public delegate void SplitMessagesDelegate(IMessageWindow window, IList<Message> messages);

  public class MessageWindowFactory
	{
    /// <summary>
    /// All four dependencies are required, and each null throws ArgumentNullException. Templates
    /// are only loaded later, by Initialize.
    /// </summary>
    public MessageWindowFactory(ResourceManager resourceManager, IHelpViewer helpViewer, IAdditionalDataViewer additionalDataViewer, Tracer tracer)
    {
      if (tracer == null) { throw new ArgumentNullException("tracer"); }
      if (helpViewer == null) { throw new ArgumentNullException("helpViewer"); }
      if (resourceManager == null) { throw new ArgumentNullException("resourceManager"); }
      if (additionalDataViewer == null) { throw new ArgumentNullException("additionalDataViewer"); }

      resourceManager_ = resourceManager;
      additionalDataViewer_ = additionalDataViewer;
      helpViewer_ = helpViewer;
      tracer_ = tracer;

      initLock_ = new ReaderWriterLock();
      templates_ = null;

      windowsLock_ = new object();
      windows_ = new List<IMessageWindow>(10);

      historyWindow_ = null;
      popupWindowManager_ = new PopupWindowManager();
    }

    /// <summary>
    /// Takes the writer lock so the reader-locked matching in ShowMessageWindow and
    /// ShowHistoryMessageWindow never sees a half-built list. Each call replaces the whole template
    /// list.
    /// </summary>
    public void Initialize(XmlNode config)
    {
      initLock_.AcquireWriterLock(Timeout.Infinite);
      try
      {
        // Selects template nodes at a root-level path built from WindowTemplate's XML names; if
        // none is found, ArgumentException is thrown, traced and rethrown.
        XmlNodeList templates = config.SelectNodes(
          string.Format("/{0}/{1}", WindowTemplate.Xml.WindowTemplates, WindowTemplate.Xml.WindowTemplate));

        if (templates == null || templates.Count == 0)
        {
          throw new ArgumentException("configuration doesn't have template definition");
        }

        templates_ = new List<WindowTemplate>(templates.Count);
        
        foreach (XmlNode templateXmlNode in templates)
        {
          templates_.Add(new WindowTemplate(templateXmlNode));
        }
      }
      catch (Exception exc)
      {
        tracer_.Error(exc, "Failed initializing MessageWindowFactory");
        throw;
      }
      finally
      {
        initLock_.ReleaseWriterLock();
      }
    }

    /// <summary>
    /// The parent window handle, session id and broadcast flag are all required, and a missing one
    /// throws ArgumentException before any lock is taken. Returns the message's context only after
    /// the message is handled, since the call blocks until then.
    /// </summary>
    public MessageContext ShowMessageWindow(Message msg)
    {
      //pre condition check
      if (!msg.ContainsItem(MessageContextItems.ParentWindowHandle_Int))
      {
        throw new System.ArgumentException(string.Format("Message context must contain '{0}' item", MessageContextItems.ParentWindowHandle_Int));
      }
      
      if (!msg.ContainsItem(MessageContextItems.WindowsSessionId_Uint))
      {
        throw new System.ArgumentException(string.Format("Message context must contain '{0}' item", MessageContextItems.WindowsSessionId_Uint));
      }

      if (!msg.ContainsItem(MessageContextItems.BroadcastMessage_Bool))
      {
        throw new System.ArgumentException(string.Format("Message context must contain '{0}' item", MessageContextItems.BroadcastMessage_Bool));
      }

      // A message for another Windows session is rejected unless it is a broadcast; a broadcast
      // flag that isn't a bool makes the cast throw.
      if( Convert.ToUInt32(msg[MessageContextItems.WindowsSessionId_Uint]) != WinEnvUtils.GetCurrentWindowsSessionId() && !(bool)msg[MessageContextItems.BroadcastMessage_Bool])
      {
        throw new InvalidOperationException("Specified windows session id differs from current one");
      }
      
      try
      {
        WindowTemplate template = null;

        // Picks the matching template with the most identifiers, and on a tie the strict
        // comparison keeps the earlier one in config order. Example: if A with 2 identifiers and B
        // with 3 both match, B is used.
        initLock_.AcquireReaderLock(Timeout.Infinite);
        try
        {
          foreach (WindowTemplate tmpl in templates_)
          {
            if (tmpl.IsMatch(msg))
            {
              if (template == null)
              {
                template = tmpl;
              }
              else
              {
                if (tmpl.IdentifierCount > template.IdentifierCount)
                {
                  template = tmpl;
                }
              }
            }
          }
        }
        finally
        {
          initLock_.ReleaseReaderLock();
        }
        if (template == null)
        {
          tracer_.Warning(string.Format("No matching template was found for message context: {0}", msg.Context));
          // Thrown with GENERAL_HANDLED_ERROR so the catch below doesn't log it again after this
          // warning.
          throw new SOperationAbortedException(Errors.GENERAL_HANDLED_ERROR);
        }

        tracer_.Info("Found matching template ({0})", template.Id);

        // A template id already set on the message is kept.
        if (!msg.ContainsItem(MessageContextItems.TemplateId_String))
        {
          msg[MessageContextItems.TemplateId_String] = template.Id;
        }

        IMessageWindow existingWindow = null;

        WindowHandle parentWindowHandle = new WindowHandle((int)msg[MessageContextItems.ParentWindowHandle_Int]);

        // Held across the search and the create-or-merge step, so two messages for the same parent
        // can't both decide to open a window.
        lock (windowsLock_)
        {
          // Merging needs a window with this parent as its current or original parent, the same
          // template, a template that supports merging and a window that still allows merges.
          foreach (IMessageWindow window in windows_)
          {
            //this part checks if window can be merged with this one (e.g. blocked extensions )
            if ((window.CurrentParentWindowHandle.Equals(parentWindowHandle) || window.OriginalParentWindowHandle.Equals(parentWindowHandle)) && template.SupportsMerge && window.AllowMerge && window.Template.Equals(template))
            {              
              tracer_.Info("Merging windows");
              existingWindow = window;
              break;
            }
            //this part handles delayed popups that require focus
            else
            {
              if ((window.CurrentParentWindowHandle.Equals(parentWindowHandle) || window.OriginalParentWindowHandle.Equals(parentWindowHandle)))
              {
                // If an open fixed window for this parent is the top message, a new fixed message
                // is re-parented onto that window and keeps the first parent as its original. That
                // window loses top status, and the message still gets a new window of its own.
                if (window.TopMessage && template.WindowType == MessageWindowType.Fixed && window.Template.WindowType == MessageWindowType.Fixed && window.CurrentParentWindowHandle.Handle != IntPtr.Zero)
                {
                  msg[MessageContextItems.OriginalParentWindowHandle_Int] = msg[MessageContextItems.ParentWindowHandle_Int];
                  msg[MessageContextItems.ParentWindowHandle_Int] = (int)window.WindowHandle;
                  window.TopMessage = false;
                  break;
                }

              }
            }
          }

          if (existingWindow == null)
          {
            // Only schedules the window on a new thread; the message is added to it there.
            this.CreateNewWindow_(template, new Message[] { msg }, false, true);
          }
          else
          {
            existingWindow.AddMessage(msg);
          }
        }
        
        // Waits outside windowsLock_, so the window thread can take that lock while registering
        // itself.
        msg.WaitUntilHandled();
      }
      catch (SOperationAbortedException a)
      {
        // Every error except the already-warned GENERAL_HANDLED_ERROR is logged; all are rethrown.
        if (a.Error != Errors.GENERAL_HANDLED_ERROR)
        {
          tracer_.Error(a, "Failed handling message");
        }
        throw;
      }
      catch (Exception x)
      {
        tracer_.Error(x, "Failed handling message");
        throw;
      }

      return msg.Context;
    }    

    /// <summary>
    /// Uses the first matching template rather than the most specific one, opens a non-mergeable
    /// history window and does not wait for the message to be handled.
    /// </summary>
    public void ShowHistoryMessageWindow(Message msg)
    {
      try
      {
        initLock_.AcquireReaderLock(Timeout.Infinite);
        WindowTemplate template = null;
        try
        {
          foreach (WindowTemplate tmpl in templates_)
          {
            if (tmpl.IsMatch(msg))
            {
              template = tmpl;
              break;
            }
          }
        }
        finally
        {
          initLock_.ReleaseReaderLock();
        }

        if (template == null)
        {
          throw new InvalidOperationException("there is no matching template available");
        }

        lock (windowsLock_)
        {
          this.CreateNewWindow_(template, new Message[] { msg }, true, false);
        }
      }
      catch (Exception x)
      {
        tracer_.Error(x, "Failed handling message");
        throw;
      }
    }

    /// <summary>
    /// Write-only; read by CreateNewWindow_ each time a window is about to be created.
    /// </summary>
    public SettingsPolicyProperties.TrayIconVisibility VisibilityLevel
    {
      set
      {        
        visibilityLevel_ = value;
      }
    }

    #region Private Helpers

    private void CreateNewWindow_(WindowTemplate template, IList<Message> messages, bool historyWindow, bool allowMerge)
    {
      // With visibility set to Fixed, popup-type templates are not shown. Their messages are
      // marked handled instead, so a caller blocked in ShowMessageWindow returns.
      if (visibilityLevel_ == SettingsPolicyProperties.TrayIconVisibility.Fixed &&
          (template.WindowType == MessageWindowType.Popup || template.WindowType == MessageWindowType.DelayedPopup || template.WindowType == MessageWindowType.RemoveDelayedPopup))
      {
        tracer_.Info("template {0} is popup but Visibility Level is only Fixed- message will not be showen",template.Id);
        // simulate GUI called
        foreach (Message message in messages)
        {
          message.SetHandled();
        }
        return;
      }

      // Each window gets its own STA thread, the apartment Windows Forms UI runs in; ShowWindow_
      // builds, shows and disposes the window on it.
      Thread thread = new Thread(ShowWindow_);
      // false means application will NOT terminate while the window is shown
      thread.IsBackground = false;
      thread.Name = "ShowWindow_Thread";
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start(new ShowWindowParam(template, messages, historyWindow, allowMerge));
    }

    /// <summary>
    /// Called from a window through SplitMessagesDelegate. It removes the messages from that
    /// window, stops further merges into it and opens a new non-mergeable window with the same
    /// template for them.
    /// </summary>
    private void SplitMessages_(IMessageWindow window, IList<Message> messages)
    {
      lock (windowsLock_)
      {
        foreach (Message message in messages)
        {
          window.RemoveMessage(message);
        }
        //when splitting remove allow merge ability from window
        window.AllowMerge = false;
        this.CreateNewWindow_(window.Template, messages, false, false);
      }
    }

    // This method handles a new window in its own thread
    private void ShowWindow_(object state)
    {
      // Declared outside the try so the catch can unregister a partly set-up window and the
      // finally can dispose it.
      IMessageWindow window = null;
      try
      {
        ShowWindowParam param = state as ShowWindowParam;
        
        if (param.Template.WindowType == MessageWindowType.Fixed)
        {
          window = new FixedMessageWindow(
                    true,
                    new SplitMessagesDelegate(SplitMessages_),
                    this.resourceManager_,
                    param.Template,
                    this.helpViewer_,
                    additionalDataViewer_,
                    param.HistoryWindow,
                    tracer_);
        }
        else if (param.Template.WindowType == MessageWindowType.RemoveDelayedPopup)  
        {
          window = new RemoveDelayedPopupMessageWindow(
                    true,
                    new SplitMessagesDelegate(SplitMessages_),
                    this.resourceManager_,
                    param.Template,
                    this.helpViewer_,
                    additionalDataViewer_,
                    tracer_);
        }
        else if (param.Template.WindowType == MessageWindowType.Popup || param.Template.WindowType == MessageWindowType.DelayedPopup)
        {
          // Popup and delayed popup windows come from PopupWindowManager rather than being
          // constructed here.
          window = this.popupWindowManager_.NewWindow(
            false,
            param.Template.WindowType,
            new SplitMessagesDelegate(SplitMessages_),
            this.resourceManager_,
            param.Template,
            this.helpViewer_,
            additionalDataViewer_,
            tracer_);
        }
        else
        {
          tracer_.Warning("invalid template's window type");
          return;
        }

          tracer_.Info(
            "Created new window of type '{0}'", window.Template.WindowType.ToString());
        
        List<IMessageWindow> delayedPopupWindowsToClose = null;
        lock (windowsLock_)
        {
          // Only one history window is kept, so opening another closes the previous one. History
          // windows stay out of windows_, so they are never merge, re-parent or transaction
          // targets.
          if (param.HistoryWindow)
          {
            if (historyWindow_ != null)
            {
              historyWindow_.Close();
            }
            historyWindow_ = window;
          }
          else
          {
            windows_.Add(window);
          }

          foreach (Message msg in param.Messages)
          {
            // A message carrying a transaction id closes the open delayed popups with the same id
            // before it is added to the new window.
            if (msg.ContainsItem(MessageContextItems.TransactionId))
            {
              delayedPopupWindowsToClose = CloseTransactionWindows_(window, msg[MessageContextItems.TransactionId]);
            }
            window.AddMessage(msg);
          }

          // add "allow merge" ability to window
          window.AllowMerge = param.AllowMerge;
          // Subscribed while the lock is held; on close the handler removes the window from
          // windows_.
          window.Closed += new EventHandler(window_Closed_);
        }

        // Waits outside windowsLock_, because closing windows need that lock in window_Closed_ to
        // remove themselves from windows_.
        WaitForWindowsToClose_(delayedPopupWindowsToClose);
        // When Show returns or throws, the finally block disposes the window.
        window.Show();
      }
      catch (Exception exc)
      {
        // On failure the window is unregistered and each of its messages is marked handled, which
        // releases callers waiting in ShowMessageWindow.
        tracer_.Error(exc, "Failed creating message window");
        if (window != null)
        {
          lock (windowsLock_)
          {
            windows_.Remove(window);
            if (historyWindow_ == window)
            {
              historyWindow_ = null;
            }
          }
        }
        ShowWindowParam failedParam = state as ShowWindowParam;
        if (failedParam != null)
        {
          foreach (Message message in failedParam.Messages)
          {
            message.SetHandled();
          }
        }
      }
      finally
      {
        if (window != null)
        {
          window.Dispose();
        }
      }
    }

    // This occurs in the window thread
    private void window_Closed_(object sender, EventArgs e)
    {
      // Runs on the closing window's thread. Windows whose own handle equals the closed window's
      // current parent are marked as top message, so ShowMessageWindow can re-parent the next
      // fixed message onto them. After that the closed window is removed from the list.
      lock (windowsLock_)
      {
        //find window which is to be set as top window

        IntPtr handle = ((IMessageWindow)sender).CurrentParentWindowHandle.Handle;

        if (handle != IntPtr.Zero)
        {
          foreach (IMessageWindow m in windows_)
          {
            if (m.WindowHandle == handle)
            {
              m.TopMessage = true;
            }
          }
        }

        windows_.Remove(sender as IMessageWindow);
      }
    }

    /// <summary>
    /// Callers hold windowsLock_, since this iterates windows_. The new window itself is skipped,
    /// and only DelayedPopupMessageWindow instances with an equal, non-null transaction id are
    /// closed and returned.
    /// </summary>
    private List<IMessageWindow> CloseTransactionWindows_(IMessageWindow newWindow, object transactionId)
    {
      List<IMessageWindow> closedWindows = new List<IMessageWindow>();
      foreach (IMessageWindow win in windows_)
      {
        if (win != newWindow)
        {
          DelayedPopupMessageWindow dpWin = win as DelayedPopupMessageWindow;
          if (dpWin != null)
          {
            object dpTransactionId = dpWin.TransactionId;
            if (dpTransactionId != null && dpTransactionId.Equals(transactionId))
            {
              win.Close();
              closedWindows.Add(win);
            }
          }

        }
      }

      return closedWindows;
    }

    /// <summary>
    /// Polls windows_ until none of the closed windows remains, sleeping 500 ms after each check
    /// that finds one. With MAX_CLOSING_RETRIES at 20, that is at most about 10 seconds, after
    /// which it carries on.
    /// </summary>
    private void WaitForWindowsToClose_(List<IMessageWindow> closedWindows)
    {
      if (closedWindows == null || closedWindows.Count == 0)
      {
        return;
      }
      tracer_.Info("Waiting for {0} windows to close...", closedWindows.Count);

      const int retryDelay = 500;

      bool windowsOpen = true;
      for (int i = 0; i < MAX_CLOSING_RETRIES && windowsOpen != false; i++)
      {
        windowsOpen = false;

        lock (windowsLock_)
        {
          foreach (IMessageWindow win in closedWindows)
          {
            if (this.windows_.Contains(win))
            {
              windowsOpen = true;
              break;
            }
          }
        }
        if (windowsOpen == true)
        {
          Thread.Sleep(retryDelay);
        }
      }

      tracer_.Info("Previous windows closed.");
    }

    /// <summary>
    /// Bundles ShowWindow_'s arguments, since Thread.Start passes a single object.
    /// </summary>
    private class ShowWindowParam
    {
      private WindowTemplate template_;
      private IList<Message> messages_;
      private bool historyWindow_;
      private bool allowMerge_;

        public ShowWindowParam(WindowTemplate template, IList<Message> messages, bool historyWindow, bool allowMerge)
        {
          template_ = template;
          messages_ = messages;
          historyWindow_ = historyWindow;
          allowMerge_ = allowMerge;
        }

        public WindowTemplate Template { get { return template_; } }
        public IList<Message> Messages { get { return messages_; } }
        public bool HistoryWindow { get { return historyWindow_; } }
        public bool AllowMerge { get { return allowMerge_; } }
    }

    private Tracer tracer_;
    /// <summary>
    /// Guards templates_, with a writer lock in Initialize and reader locks while matching.
    /// </summary>
    private ReaderWriterLock initLock_;
    private List<WindowTemplate> templates_;

    /// <summary>
    /// Guards windows_ and historyWindow_ across the callers' threads and the window threads.
    /// </summary>
    private readonly object windowsLock_;
    /// <summary>
    /// Open non-history windows, searched for merging, re-parenting and closing by transaction.
    /// </summary>
    private List<IMessageWindow> windows_;
    private IMessageWindow historyWindow_;
    private IAdditionalDataViewer additionalDataViewer_;
    private IHelpViewer helpViewer_;

    /// <summary>
    /// Defaults to UserCanChange; only Fixed changes behavior here, by suppressing popup-type
    /// windows.
    /// </summary>
    SettingsPolicyProperties.TrayIconVisibility visibilityLevel_ = SettingsPolicyProperties.TrayIconVisibility.UserCanChange;
    private readonly ResourceManager resourceManager_;
    private PopupWindowManager popupWindowManager_;

    private int MAX_CLOSING_RETRIES = 20;

    #endregion
	}


}
