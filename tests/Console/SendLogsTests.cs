using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Caltavex.Backend.Console.Events;
using Caltavex.Common;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// The console's sendLogs sends each offline log file of a folder to the server's event sink,
    /// alerts and logs by their names, skips a file named as neither, and removes what was taken.
    /// </summary>
    public class SendLogsTests
    {
        private const string Url_ = "http://127.0.0.1:19580/CaltavexClient/";

        [Fact]
        public void AlertsAndLogsGoToTheEventSinkAndAreRemoved()
        {
            string folder = Path.Combine(Path.GetTempPath(), "slg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "alr_1.slg"), "alert");
            File.WriteAllText(Path.Combine(folder, "log_2.slg"), "log");
            File.WriteAllText(Path.Combine(folder, "saved.slg"), "neither");
            List<string> actions = new List<string>();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(Url_);
                listener.Start();
                Thread server = new Thread(() => Answer_(listener, actions)) { IsBackground = true };
                server.Start();

                EventSinkProxy proxy = new EventSinkProxy(new Tracer(new NullTraceWriter()), Url_ + "EventSinkWebService.asmx", false, false);
                Assert.True(proxy.SubmitEvents(folder, false));
            }

            actions.Sort();
            Assert.Equal(new[] { "\"http://tempuri.org/SubmitAlerts\"", "\"http://tempuri.org/SubmitLogs\"" }, actions);
            Assert.Equal(new[] { Path.Combine(folder, "saved.slg") }, Directory.GetFiles(folder));
            Directory.Delete(folder, true);
        }

        /// <summary>Answers each SOAP call with the event sink's success.</summary>
        private static void Answer_(HttpListener listener, List<string> actions)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                string action = context.Request.Headers["SOAPAction"];
                lock (actions) actions.Add(action);
                string method = action.Trim('"').Substring("http://tempuri.org/".Length);
                byte[] body = Encoding.UTF8.GetBytes(string.Format(
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<{0}Response xmlns=\"http://tempuri.org/\"><{0}Result>{1}</{0}Result></{0}Response></soap:Body></soap:Envelope>",
                    method, (int)WebServiceStatus.Succeed));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
