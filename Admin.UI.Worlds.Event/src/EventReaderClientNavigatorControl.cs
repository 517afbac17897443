using System;
using System.ComponentModel;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using Caltavex.Common.Events;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    /// <summary>
    /// What a fetch of the navigator read: the first page or a following one, and the failure
    /// when it failed.
    /// </summary>
    public class EventReaderClientNavigatorEventArgs : EventArgs
    {
        /// <summary>Describes a fetch.</summary>
        public EventReaderClientNavigatorEventArgs(bool firstPage, Exception error)
        {
            FirstPage = firstPage;
            Error = error;
        }

        /// <summary>Whether the first page was read.</summary>
        public bool FirstPage { get; private set; }

        /// <summary>Why the fetch failed; null when it did not.</summary>
        public Exception Error { get; private set; }
    }

    /// <summary>
    /// A fetch about to start, which a handler may cancel.
    /// </summary>
    public class EventReaderClientNavigatorCancelEventArgs : CancelEventArgs
    {
        /// <summary>Describes the fetch about to start.</summary>
        public EventReaderClientNavigatorCancelEventArgs(bool firstPage)
        {
            FirstPage = firstPage;
        }

        /// <summary>Whether the first page is to be read.</summary>
        public bool FirstPage { get; private set; }
    }

    /// <summary>
    /// Pages through the events an event reader client reads: Fetch reads the first page anew, the
    /// "First" button goes back to it, the "Next" button reads the following one while the client has more. Each page is read on a worker
    /// thread; OnBeforeFetch, OnAfterFetch and OnFetchError are raised on the control's thread.
    /// </summary>
    public class EventReaderClientNavigatorControl : UserControl
    {
        private const string FIRST_KEY_ = "EventReaderClientNavigatorControl_First";
        private const string NEXT_KEY_ = "EventReaderClientNavigatorControl_Next";
        private const string PAGE_KEY_ = "EventReaderClientNavigatorControl_Page";

        private readonly Button firstButton_ = new Button();
        private readonly Button nextButton_ = new Button();
        private readonly Label pageLabel_ = new Label();
        private ResourceManager resourceManager_;
        private int page_;
        private bool fetching_;

        /// <summary>Raised before a page is read; a handler may cancel the fetch.</summary>
        public event CancelEventHandler OnBeforeFetch;

        /// <summary>Raised once a page was read.</summary>
        public event EventHandler OnAfterFetch;

        /// <summary>Raised when reading a page failed.</summary>
        public event EventHandler OnFetchError;

        /// <summary>
        /// Creates the navigator with its "First" and "Next" buttons and its page number.
        /// </summary>
        public EventReaderClientNavigatorControl()
        {
            firstButton_.Text = "|<";
            nextButton_.Text = ">";
            foreach (Control control in new Control[] { pageLabel_, nextButton_, firstButton_ })
            {
                control.Dock = DockStyle.Left;
                control.Width = 65;
                Controls.Add(control);
            }
            pageLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            firstButton_.Click += delegate { Fetch_(true, false); };
            nextButton_.Click += delegate { Fetch_(false, false); };
            Clear();
        }

        /// <summary>The client whose events are read.</summary>
        public IEventReaderClient ReaderClient { get; set; }

        /// <summary>Where fetch failures are traced.</summary>
        public Tracer Tracer { get; set; }

        /// <summary>
        /// Reads the first page anew (the client forgets the pages it read), as the client's
        /// query or domain filter may have changed since.
        /// </summary>
        public void Fetch()
        {
            Fetch_(true, true);
        }

        /// <summary>Forgets the pages read: no page is shown and none can be moved to.</summary>
        public void Clear()
        {
            page_ = 0;
            UpdateButtons_();
        }

        /// <summary>Takes the buttons' texts from the resources.</summary>
        public void Localize(ResourceManager resourceManager)
        {
            resourceManager_ = resourceManager;
            firstButton_.Text = LocalizationUtils.GetString(resourceManager, FIRST_KEY_);
            nextButton_.Text = LocalizationUtils.GetString(resourceManager, NEXT_KEY_);
            UpdateButtons_();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateButtons_();
        }

        private void Fetch_(bool firstPage, bool anew)
        {
            if (fetching_ || ReaderClient == null)
            {
                return;
            }
            EventReaderClientNavigatorCancelEventArgs before = new EventReaderClientNavigatorCancelEventArgs(firstPage);
            if (OnBeforeFetch != null)
            {
                OnBeforeFetch(this, before);
            }
            if (before.Cancel)
            {
                return;
            }
            fetching_ = true;
            UpdateButtons_();
            IEventReaderClient client = ReaderClient;
            ThreadPool.QueueUserWorkItem(delegate
            {
                Exception error = null;
                try
                {
                    if (anew)
                    {
                        client.Reset();
                    }
                    if (firstPage)
                    {
                        client.GetFirstPage();
                    }
                    else
                    {
                        client.GetNextPage();
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                BeginInvoke(new MethodInvoker(delegate { Fetched_(firstPage, error); }));
            });
        }

        private void Fetched_(bool firstPage, Exception error)
        {
            fetching_ = false;
            if (error == null)
            {
                page_ = firstPage ? 1 : page_ + 1;
            }
            else if (Tracer != null)
            {
                Tracer.Error(error, "Reading a page of events failed");
            }
            UpdateButtons_();
            EventHandler handler = error == null ? OnAfterFetch : OnFetchError;
            if (handler != null)
            {
                handler(this, new EventReaderClientNavigatorEventArgs(firstPage, error));
            }
        }

        private void UpdateButtons_()
        {
            firstButton_.Enabled = Enabled && !fetching_ && page_ > 1;
            nextButton_.Enabled = Enabled && !fetching_ && page_ > 0 && ReaderClient != null && ReaderClient.HasNextPage;
            pageLabel_.Text = page_ == 0 ? string.Empty
                : resourceManager_ == null ? page_.ToString() : LocalizationUtils.GetString(resourceManager_, PAGE_KEY_, page_);
        }
    }
}
