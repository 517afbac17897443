using System;
using System.Diagnostics;
using System.IO;
using System.Resources;

using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Help
{
    /// <summary>
    /// Shows help topics as HTML pages of the help folder beside the application
    /// ("Help\&lt;page&gt;", the culture's "Help\&lt;culture&gt;\&lt;page&gt;" first), in the default
    /// browser. A topic's page is its string in the resource, else "&lt;topic&gt;.htm".
    /// </summary>
    public class HelpTopicsDisplayer
    {
        private const string HELP_FOLDER_ = "Help";

        private readonly ResourceManager resourceManager_;

        /// <summary>
        /// Creates the displayer of the topics named in the resource.
        /// </summary>
        public HelpTopicsDisplayer(ResourceManager resourceManager, Tracer tracer)
        {
            resourceManager_ = resourceManager;
            Tracer = tracer;
        }

        /// <summary>
        /// The tracer failures are written to.
        /// </summary>
        public Tracer Tracer { get; set; }

        /// <summary>
        /// Opens the page of the topic; a page that cannot be opened is traced.
        /// </summary>
        public void ShowHelp(string helpTopic)
        {
            string page = LocalizationUtils.GetString(resourceManager_, helpTopic);
            if (page == helpTopic)
            {
                page = helpTopic + ".htm";
            }
            string helpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HELP_FOLDER_);
            string path = Path.Combine(Path.Combine(helpFolder, LocalizationUtils.CultureInfo.Name), page);
            if (!File.Exists(path))
            {
                path = Path.Combine(helpFolder, page);
            }
            try
            {
                Process.Start(path);
            }
            catch (Exception e)
            {
                Tracer.Error(e, "Cannot show the help page {0} of topic {1}", path, helpTopic);
            }
        }
    }
}
