using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Opens a new message in the user's mail program through a mailto: link.
    /// </summary>
    public class MailLauncher
    {
        private readonly Tracer tracer_;
        private readonly bool showErrors_;

        /// <summary>
        /// Creates the launcher.
        /// </summary>
        /// <param name="tracer">The tracer failures are written to.</param>
        /// <param name="showErrors">Whether a failure to start the mail program is also shown to the user.</param>
        public MailLauncher(Tracer tracer, bool showErrors)
        {
            tracer_ = tracer;
            showErrors_ = showErrors;
        }

        /// <summary>
        /// Opens a new message to the address (none when null) with the subject and body (none
        /// when null).
        /// </summary>
        public void SendEMail(string to, string subject, string body)
        {
            StringBuilder link = new StringBuilder("mailto:");
            link.Append(Uri.EscapeDataString(to ?? string.Empty));
            char separator = '?';
            if (subject != null)
            {
                link.Append(separator).Append("subject=").Append(Uri.EscapeDataString(subject));
                separator = '&';
            }
            if (body != null)
            {
                link.Append(separator).Append("body=").Append(Uri.EscapeDataString(body));
            }
            try
            {
                Process.Start(link.ToString());
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Cannot start the mail program");
                if (showErrors_)
                {
                    MessageBoxUtils.ShowError(ExceptionUtils.GetMessage(e), Application.ProductName);
                }
            }
        }
    }
}
