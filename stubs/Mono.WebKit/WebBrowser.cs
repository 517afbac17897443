// Stand-in for a browser engine of Mono's WebBrowser control. Mono has no browser engine on these
// machines (its null engine loads nothing, so a page never completes); with MONO_BROWSER_ENGINE=webkit
// Mono.WebBrowser's manager loads this assembly ("mono-webkit") instead. It renders nothing: a page
// navigated to is "loaded" on the control's message loop, with the start, commit and finish events a
// browser raises (so the control raises Navigating, Navigated and DocumentCompleted), and its document
// answers its address. Mono's HtmlDocument offers no mshtml document, so no page content is read.
using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>The engine of one WebBrowser control.</summary>
    public class WebBrowser : IWebBrowser, INavigation
    {
        private Control control_;
        private string url_;
        private int load_;
        private readonly IDocument document_;

        /// <summary>Creates the engine.</summary>
        public WebBrowser()
        {
            document_ = (IDocument)new Document_(this).GetTransparentProxy();
        }

        /// <summary>Binds the engine to the control of the handle.</summary>
        public bool Load(IntPtr handle, int width, int height)
        {
            control_ = Control.FromHandle(handle);
            return control_ != null;
        }

        /// <summary>Whether the engine is bound to its control.</summary>
        public bool Initialized
        {
            get { return control_ != null; }
        }

        /// <summary>The engine's navigation.</summary>
        public INavigation Navigation
        {
            get { return this; }
        }

        /// <summary>The loaded page's document (its address only), or null before a page loaded.</summary>
        public IDocument Document
        {
            get { return url_ == null ? null : document_; }
        }

        /// <summary>Loads the page of the address (a URL or a file path) on the control's message loop.</summary>
        public void Go(string url)
        {
            int load = ++load_;
            string uri = Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : new Uri(Path.GetFullPath(url)).AbsoluteUri;
            control_.BeginInvoke(new MethodInvoker(delegate
            {
                if (load != load_)
                {
                    return;
                }
                LoadStartedEventArgs started = new LoadStartedEventArgs(uri, string.Empty);
                if (LoadStarted != null)
                {
                    LoadStarted(this, started);
                }
                if (started.Cancel || load != load_)
                {
                    return;
                }
                url_ = uri;
                if (LoadCommited != null)
                {
                    LoadCommited(this, new LoadCommitedEventArgs(uri));
                }
                if (LoadFinished != null)
                {
                    LoadFinished(this, new LoadFinishedEventArgs(uri));
                }
            }));
        }

        /// <summary>Loads the page of the address.</summary>
        public void Go(string url, LoadFlags flags)
        {
            Go(url);
        }

        /// <summary>Loads the current page again.</summary>
        public void Reload()
        {
            if (url_ != null)
            {
                Go(url_);
            }
        }

        /// <summary>Loads the current page again.</summary>
        public void Reload(ReloadOption option)
        {
            Reload();
        }

        /// <summary>Drops the loads not yet done.</summary>
        public void Stop()
        {
            load_++;
        }

        /// <summary>The document of the loaded page: its address; other members are not supported.</summary>
        private class Document_ : RealProxy
        {
            private readonly WebBrowser browser_;

            public Document_(WebBrowser browser) : base(typeof(IDocument))
            {
                browser_ = browser;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName == "get_Url")
                {
                    return new ReturnMessage(browser_.url_, null, 0, call.LogicalCallContext, call);
                }
                if (call.MethodName == "GetHashCode")
                {
                    return new ReturnMessage(GetHashCode(), null, 0, call.LogicalCallContext, call);
                }
                return new ReturnMessage(new NotSupportedException(call.MethodName), call);
            }
        }

        #region Not supported: no history, no rendering, no scripts
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return 0; } }
        public bool Back() { return false; }
        public bool Forward() { return false; }
        public void Home() { }
        public void Go(int index) { }
        public void Go(int index, bool relative) { }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { throw new NotSupportedException(); }
        public void Render(string html) { throw new NotSupportedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
        public void ExecuteScript(string script) { throw new NotSupportedException(); }
        public IWindow Window { get { return null; } }
        public bool Offline { get; set; }
        #endregion

        #region Events
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
        #endregion
    }
}
