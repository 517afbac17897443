/*
 * Provides the shared Windows Forms behaviour of a message window that the factory drives.
 * Messages are added and removed on the window's own thread, and each change rebuilds the layout
 * through the abstract CreateLayout_. A parent in this process is disabled by hand while the
 * window is open; any other parent becomes the dialog owner. On close, unless the window is
 * read-only, the dialog result and the values of top-level input controls are written into every
 * message. Each message is then marked handled, and Closed is raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;


using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.UI.Common.Messaging.Controls;
using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// This class only contains things directly relevant to the window itself
    /// It doesn't contain Caltavex business logic
    /// </summary>
    public abstract class BaseMessageWindow : Form, IMessageWindow
    {
        /// <summary>
        /// Lets AddMessage and RemoveMessage call themselves again on the UI thread through Invoke.
        /// </summary>
        protected delegate void MessageMethodInvoker(UserMessage msg);
        #region Events

        /// <summary>
        /// Triggered after the window is closed
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Triggered before window is closed (might trigger more then once)
        /// </summary>
        public event EventHandler Closing;

        /// <summary>
        /// Triggered when the window is done loading
        /// </summary>
        public event EventHandler Loaded;

        #endregion

        #region Fields

        protected readonly Tracer tracer_;
        /// <summary>
        /// Messages shown by this window, guarded by messagesLock_; the first message sets the
        /// parent handles.
        /// </summary>
        protected readonly List<UserMessage> messages_;

        #region Graphics

        protected System.ComponentModel.IContainer components_;
        
        protected GridBagLayout gridBagLayout_;

        #endregion

        protected readonly object messagesLock_;
        protected readonly ResourceManager resourceManager_;

        protected readonly Image smallLogo_;
        protected readonly Image largeLogo_;
        protected readonly IAdditionalDataViewer additionalDataViewer_;
        protected Timer closeTimer_;

        protected bool fixedWidth_;
        protected readonly SolidBrush topStripBrush_;

        protected readonly bool disableCloseButton_;
        protected Form parentForm_;

        protected readonly SplitMessagesDelegate splitMessagesDelegate_;

        /// <summary>
        /// True when the parent window belongs to this process. In that case Show opens the dialog
        /// without an owner, and the parent's top-level control is disabled and later re-enabled
        /// instead.
        /// </summary>
        private bool disableParent_;
        /// <summary>
        /// While false, OnClosing cancels every close request.
        /// </summary>
        protected bool allowClose_;

        #endregion

        [DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        #region Constructor + Initialization

        /// <summary>
        /// Layout stays suspended until the full constructor calls ResumeLayout(false).
        /// </summary>
        protected BaseMessageWindow()
        {
            SuspendLayout();
        }

        protected BaseMessageWindow(
            bool disableCloseButton,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template, 
            IAdditionalDataViewer additionalDataViewer,
            Tracer tracer) : this()
        {
            if (template == null)
                throw new ArgumentNullException("template");

            if (tracer == null)
                throw new ArgumentNullException("tracer");

            if (resourceManager == null)
                throw new ArgumentNullException("resourceManager");

            if (additionalDataViewer == null)
                throw new ArgumentNullException("additionalDataViewer");

            if (splitMessagesDelegate == null)
                throw new ArgumentNullException("splitMessagesDelegate");
            
            disableCloseButton_ = disableCloseButton;
            
            additionalDataViewer_ = additionalDataViewer;
            resourceManager_ = resourceManager;
            Template = template;
            tracer_ = tracer;

            AllowMerge = true;

            messages_ = new List<UserMessage>(10);
            messagesLock_ = new object();
            fixedWidth_ = false;

            splitMessagesDelegate_ = splitMessagesDelegate;

            // A fresh id for each window, used to tell windows apart in trace lines.
            Id = Guid.NewGuid();
            allowClose_ = true;

            // A new window starts as the top of its parent chain, so the factory may stack a Fixed
            // window on it.
            TopMessage = true;

            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(362, 257);
            DoubleBuffered = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MessageWindow";
            TopMost = true;
            ResumeLayout(false);

            #region Load images

            smallLogo_ = (Image)Image.FromStream(new MemoryStream(BrandingUtils.GetImage(MessageCenterConstants.SMALL_LOGO))).Clone();
            largeLogo_ = (Image)Image.FromStream(new MemoryStream(BrandingUtils.GetImage(MessageCenterConstants.LARGE_LOGO))).Clone();

            #endregion

            BackColor = ControlUtils.ColorFromString(BrandingUtils.GetText(MessageCenterConstants.MESSAGE_WINDOW_BACK_COLOR));
            topStripBrush_ = new SolidBrush(ControlUtils.ColorFromString(BrandingUtils.GetText(MessageCenterConstants.MESSAGE_WINDOW_STRIP_COLOR)));

            // Zero handles until the first message supplies real ones in AddMessage.
            CurrentParentWindowHandle = new WindowHandle(0);
            OriginalParentWindowHandle = new WindowHandle(0);

            parentForm_ = null;
            disableParent_ = false;
        }

        #endregion

        #region Properties

        public Guid Id
        {
            get; 
            private set;
        }

        public bool ReadOnly 
        { 
            get; 
            protected set;
        }

        public bool AllowMerge
        {
            get;
            set;
        }

        public WindowHandle CurrentParentWindowHandle
        {
            get;
            protected set;
        }

        public WindowHandle OriginalParentWindowHandle
        {
            get;
            protected set;
        }

        /// <summary>
        /// Reading Handle creates the native window if it does not exist yet.
        /// </summary>
        public IntPtr WindowHandle
        {
            get { return Handle; }
        }

        public bool TopMessage
        {
            get;
            set;
        }
        public WindowTemplate Template
        {
            get; 
            protected set;
        }

        #endregion

        #region Public methods

        public void AddMessage(UserMessage msg)
        {
            // Marshals to the window's thread with a synchronous Invoke, so the caller returns
            // only after the message is added.
            if (InvokeRequired)
            {
                Invoke(new MessageMethodInvoker(AddMessage), msg);
                return;
            }

            lock (messagesLock_)
            {
                tracer_.Info("MC [{0}] - handling a new message", Id.ToString());

                // Once a message is present, a window with AllowMerge off drops any further
                // message with only a warning.
                if (messages_.Count > 0 && !AllowMerge)
                {
                    tracer_.Warning("MC [{0}] - window doesn't allow more messages", Id.ToString());
                    return;
                }

                messages_.Add(msg);

                // A read-only window needs no answer, so the message is released at once rather
                // than on close.
                if (ReadOnly)
                    msg.SetHandled();

                // The layout is rebuilt for the whole list on every add: one message gets
                // SingleMessageBig, and two or more get SingleMessageSmall. For example, the
                // second add switches the layout from Big to Small.
                WindowTemplate.LayoutType lt = 
                    (messages_.Count == 1) ? 
                    WindowTemplate.LayoutType.SingleMessageBig : 
                    WindowTemplate.LayoutType.SingleMessageSmall;
                
                CreateLayout_(lt);

                if (Visible)
                    CorrectWindowSize_();

                tracer_.Info("MC [{0}] - Layout of type {1} was created, total message count is {2}",
                    Id.ToString(), lt.ToString(), messages_.Count.ToString());

                bool forceDisableParent = msg.ContainsItem(MessageContextItems.ForceDisableParent_Bool) &&
                                            (bool) msg[MessageContextItems.ForceDisableParent_Bool];
                // Parent handles come only from the first message, and only for interactive
                // windows unless ForceDisableParent_Bool is set; missing items default to 0.
                if (messages_.Count == 1 && (!ReadOnly || forceDisableParent))
                {
                    int parentWindowHandle = 0;
                    int originalParentWindowHandle = 0;
                    if (msg.ContainsItem(MessageContextItems.ParentWindowHandle_Int))
                    {
                        parentWindowHandle = (int)msg[MessageContextItems.ParentWindowHandle_Int];
                    }
                    if (msg.ContainsItem(MessageContextItems.OriginalParentWindowHandle_Int))
                    {
                        originalParentWindowHandle = (int)msg[MessageContextItems.OriginalParentWindowHandle_Int];
                    }

                    tracer_.Info("MC [{0}] - parent window handle is {1}", Id.ToString(), parentWindowHandle.ToString());
                    CurrentParentWindowHandle = new WindowHandle(parentWindowHandle);
                    OriginalParentWindowHandle = new WindowHandle(originalParentWindowHandle);

                    // parentForm_ is resolved only for a non-zero handle owned by this process,
                    // where Control.FromHandle can find the Form.
                    disableParent_ = IsParentInCurrentProcess_(CurrentParentWindowHandle.Handle);
                    if (parentWindowHandle != 0 && disableParent_)
                        parentForm_ = Control.FromHandle(CurrentParentWindowHandle.Handle) as Form;

                    
                }

                AfterAddMessage_(msg);
            }
        }

        public void RemoveMessage(UserMessage msg)
        {
            if (InvokeRequired)
            {
                Invoke(new MessageMethodInvoker(RemoveMessage), msg);
                return;
            }
            
            lock (messagesLock_)
            {
                // The last message is never removed. With 3 messages, one removal leaves 2 and
                // keeps SingleMessageSmall; with 2, it leaves 1 and restores SingleMessageBig.
                if (messages_.Count <= 1)
                    return;

                messages_.Remove(msg);

                var layout = messages_.Count == 1 ? WindowTemplate.LayoutType.SingleMessageBig : WindowTemplate.LayoutType.SingleMessageSmall;
                CreateLayout_(layout);
            }
        }
        
        /// <summary>
        /// true goes through the modal Show below; false uses Form.Show, which does not block.
        /// </summary>
        public void Show(bool modal)
        {
            if (modal)
                Show();
            else
                base.Show();
        }

        public new void Show()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Show));
                return;
            }

            Owner = null;

            // An in-process parent is not passed as owner, because OnShown disables it instead.
            // Any other parent is given as the dialog owner through CurrentParentWindowHandle.
            if (disableParent_)
                ShowDialog();
            else
            {
                try
                {
                    ShowDialog(CurrentParentWindowHandle);
                }
                catch (Win32Exception win32Ex)
                {
                    // Win32 error 6 is ERROR_INVALID_HANDLE, meaning the parent handle is not a
                    // valid window, so the dialog is shown without a parent.
                    if (win32Ex.NativeErrorCode == 6)
                    {
                        tracer_.Warning("Invalid parent window handle supplied {0}, showing without parent.", CurrentParentWindowHandle.Handle.ToString());
                        ShowDialog(); 
                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the window's thread; the factory calls this from another window's thread
        /// when closing transaction windows.
        /// </summary>
        public new void Close()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Close));
                return;
            }

            base.Close();
        }

        #endregion

        #region Virtual Methods

        protected abstract void AfterAddMessage_(UserMessage msg);
        protected abstract void CreateLayout_(WindowTemplate.LayoutType layoutType);

        #endregion

        #region Protected methods

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Switching TopMost off and on reapplies the topmost z-order now that the window is
            // visible.
            TopMost = false;
            TopMost = true;

            if (disableParent_)
                DisableParent_();

            CorrectWindowSize_();
        }

        /// <summary>
        /// Sizes the client area to the grid bag's minimum layout plus its margins, keeping the
        /// current width when fixedWidth_ is set. For example, a 300x200 minimum with 10-pixel
        /// margins on every side gives 320x220. Loaded is raised on every call, so subscribers see
        /// it again after each resize from AddMessage.
        /// </summary>
        protected void CorrectWindowSize_()
        {
            if (gridBagLayout_ == null)
                return;

            SuspendLayout();

            gridBagLayout_.LayoutContainer();
            Size gbSize = gridBagLayout_.MinimumLayoutSize();
            int windowWidth = gbSize.Width + gridBagLayout_.HorzFarMargin + gridBagLayout_.HorzNearMargin;
            Size size = gridBagLayout_.MinimumLayoutSize();
            int windowHeight = size.Height + gridBagLayout_.TopMargin + gridBagLayout_.BottomMargin;
            ClientSize = new Size(fixedWidth_ ? ClientSize.Width : windowWidth, windowHeight);

            if (Loaded != null)
                Loaded(this, null);

            ResumeLayout();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is raised only for requests that are not cancelled, and it may fire again on
            // later attempts.
            if (!allowClose_)
            {
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
            if (Closing != null)
                Closing(this, null);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            
            // Re-enables the in-process parent before the messages are released.
            if (disableParent_)
                EnableParent_();

            lock (messagesLock_)
            {
                foreach (UserMessage msg in messages_)
                {
                    // Only interactive windows report back. Only controls directly in Controls are
                    // read, and each value is stored under the control's Id.
                    if (ReadOnly == false)
                    {
                        // output values back to message center client
                        msg[MessageContextItems.DialogResult_String] = DialogResult.ToString();
                        foreach (Control control in Controls)
                        {
                            IMcInputControl inputControl = control as IMcInputControl;
                            if (inputControl != null)
                                msg[inputControl.Id] = inputControl.Value;
                        }
                    }

                    // Marks every message handled, releasing its waiting sender, whether or not
                    // the window is read-only.
                    msg.SetHandled();
                }
            }

            // Raised after the messages are released; the factory uses it to remove the window
            // from its list.
            if (Closed != null)
                Closed(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Clears subscribers so that handlers such as the factory's are no longer referenced
            // by a disposed window.
            Closed = null;
            Closing = null;
            Loaded = null;
        }

        /// <summary>
        /// Runs on the parent form's thread and re-enables the whole top-level form that
        /// DisableParent_ disabled.
        /// </summary>
        private void EnableParent_()
        {
            if (parentForm_ == null)
                return;

            if (parentForm_.InvokeRequired)
            {
                parentForm_.Invoke(new MethodInvoker(EnableParent_));
                return;
            }
            
            parentForm_.TopLevelControl.Enabled = true;
        }

        /// <summary>
        /// Runs on the parent form's thread and disables the whole top-level form, giving an
        /// in-process parent modal behaviour without an owner.
        /// </summary>
        private void DisableParent_()
        {
            if (parentForm_ == null)
                return;

            if (parentForm_.InvokeRequired)
            {
                parentForm_.Invoke(new MethodInvoker(DisableParent_));
                return;
            }

            parentForm_.TopLevelControl.Enabled = false;
        }

        protected void ShowMoreInfo_()
        {
            lock(messagesLock_)
            {
                try
                {
                    // Only the first message's additional data is shown; any failure, including an
                    // empty list, is logged as a warning.
                    additionalDataViewer_.Show(this, messages_[0].AdditionalData);
                }
                catch (Exception ex)
                {
                    tracer_.Warning(ex, "couldn't show additional data");
                }
            }
        }

        /// <summary>
        /// Compares the id of the process that owns the window handle with this process's id.
        /// </summary>
        protected bool IsParentInCurrentProcess_(IntPtr parentWindowHandle)
        {
            uint h;
            int currentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
            GetWindowThreadProcessId(parentWindowHandle, out h);
            return h == currentProcessId;
        }

        #endregion
    }
}
