using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Caltavex.Utils.Trace
{
    /// <summary>
    /// Hands out tracers. Tracers from <see cref="GetTracer(string)"/> write to the log file the
    /// configuration names (<see cref="Configure(string, bool)"/>): the first &lt;tracer&gt;
    /// element of the XML file, e.g. &lt;tracer file="Logs\server.log" level="Info"
    /// maxFileSize="5242880" fileCount="5"/&gt;. A relative file is taken from the program's
    /// folder. Without a configuration (or without that element) the log is
    /// &lt;program&gt;.log in the program's folder, at level Info.
    /// </summary>
    public static class TracerFactory
    {
        #region Configuration

        /// <summary>
        /// Reads the tracing settings from the XML file; a missing file or element keeps the
        /// defaults.
        /// </summary>
        public static void Configure(string configFile)
        {
            Configure(configFile, false);
        }

        /// <summary>
        /// Reads the tracing settings from the XML file and, when <paramref name="watch"/> is true,
        /// reads them again each time the file changes.
        /// </summary>
        public static void Configure(string configFile, bool watch)
        {
            lock (lock_)
            {
                Configure_(configFile);
                if (watch && watcher_ == null && configFile != null)
                {
                    try
                    {
                        string fullPath = Path.GetFullPath(configFile);
                        watcher_ = new FileSystemWatcher(Path.GetDirectoryName(fullPath), Path.GetFileName(fullPath));
                        watcher_.Changed += delegate { lock (lock_) { Configure_(configFile); } };
                        watcher_.EnableRaisingEvents = true;
                    }
                    catch (Exception)
                    {
                        // Without watching, the settings read now stay in force.
                        watcher_ = null;
                    }
                }
            }
        }

        /// <summary>
        /// Closes every log file the factory opened; a later entry opens its file again.
        /// </summary>
        public static void Shutdown()
        {
            lock (lock_)
            {
                if (watcher_ != null)
                {
                    watcher_.Dispose();
                    watcher_ = null;
                }
                foreach (TraceWriter writer in writers_.Values)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Also writes every entry to the console.
        /// </summary>
        public static void EnableConsoleTraces()
        {
            ConsoleTraces_ = true;
        }

        /// <summary>
        /// The tracer that records exceptions nothing else caught in this application domain.
        /// </summary>
        public static void SetUnhadledExceptionTracer(Tracer tracer)
        {
            lock (lock_)
            {
                if (unhandledExceptionTracer_ == null)
                {
                    AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
                    {
                        Tracer current = unhandledExceptionTracer_;
                        Exception ex = e.ExceptionObject as Exception;
                        if (current != null && ex != null)
                        {
                            current.Fatal(ex, "Unhandled exception");
                            current.Flush();
                        }
                    };
                }
                unhandledExceptionTracer_ = tracer;
            }
        }

        /// <summary>
        /// Values of the current thread that every entry written on it carries, e.g. the web
        /// service being served.
        /// </summary>
        public static IDictionary<string, object> ThreadContext
        {
            get
            {
                if (threadContext_ == null)
                {
                    threadContext_ = new Dictionary<string, object>();
                }
                return threadContext_;
            }
        }

        #endregion

        #region Tracers

        /// <summary>
        /// Returns a tracer named after the type, writing to the configured log.
        /// </summary>
        public static Tracer GetTracer(Type type)
        {
            return GetTracer(type.Name);
        }

        /// <summary>
        /// Returns a tracer of the given name, writing to the configured log.
        /// </summary>
        public static Tracer GetTracer(string name)
        {
            return new Tracer(configuredWriter_, name, null);
        }

        /// <summary>
        /// Returns the program's tracer (named after the program), writing to the configured log.
        /// </summary>
        public static Tracer GetDefaultTracer()
        {
            return GetTracer(ProgramName_());
        }

        /// <summary>
        /// Returns a tracer writing to &lt;directory&gt;\&lt;prefix&gt;.log, which rolls over
        /// <paramref name="fileCount"/> files of at most <paramref name="maxFileSize"/> bytes.
        /// Entries are written through at once, so <paramref name="syncLevel"/> needs no buffering.
        /// </summary>
        public static Tracer GetAsyncRollingFileTracer(string name, string directory, string fileNamePrefix,
            int fileCount, int maxFileSize, TraceLevels syncLevel)
        {
            lock (lock_)
            {
                string path = Path.Combine(directory, fileNamePrefix + ".log");
                return new Tracer(GetFileWriter_(path, fileCount, maxFileSize), name, null);
            }
        }

        /// <summary>
        /// Same as <see cref="GetAsyncRollingFileTracer"/>.
        /// </summary>
        public static Tracer GetAsyncFileExTracer(string name, string directory, string fileNamePrefix,
            int fileCount, int maxFileSize, TraceLevels syncLevel)
        {
            return GetAsyncRollingFileTracer(name, directory, fileNamePrefix, fileCount, maxFileSize, syncLevel);
        }

        #endregion

        #region Implementation

        internal static TraceLevels TraceLevel_
        {
            get { return traceLevel_; }
        }

        internal static bool ConsoleTraces_;

        private static void Configure_(string configFile)
        {
            string file = null;
            TraceLevels level = TraceLevels.Info;
            int count = DEFAULT_FILE_COUNT;
            long size = DEFAULT_FILE_SIZE;
            try
            {
                if (configFile != null && File.Exists(configFile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(configFile);
                    XmlElement element = doc.SelectSingleNode("//tracer") as XmlElement;
                    if (element != null)
                    {
                        file = NullIfEmpty_(element.GetAttribute("file"));
                        string value = NullIfEmpty_(element.GetAttribute("level"));
                        level = value == null ? level : (TraceLevels)Enum.Parse(typeof(TraceLevels), value, true);
                        value = NullIfEmpty_(element.GetAttribute("fileCount"));
                        count = value == null ? count : int.Parse(value);
                        value = NullIfEmpty_(element.GetAttribute("maxFileSize"));
                        size = value == null ? size : long.Parse(value);
                    }
                }
            }
            catch (Exception)
            {
                // An unreadable configuration leaves the defaults in force.
            }
            logFile_ = file == null ? DefaultLogFile_() : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            traceLevel_ = level;
            maxFileCount_ = count;
            maxFileSize_ = size;
        }

        private static TraceWriter GetFileWriter_(string path, int fileCount, long maxFileSize)
        {
            string key = Path.GetFullPath(path);
            TraceWriter writer;
            if (!writers_.TryGetValue(key, out writer))
            {
                writer = new FileTraceWriter(key, fileCount, maxFileSize);
                writers_.Add(key, writer);
            }
            return writer;
        }

        /// <summary>
        /// Writes to the log file of the configuration in force.
        /// </summary>
        private class ConfiguredTraceWriter : TraceWriter
        {
            public override void Write(string text)
            {
                TraceWriter writer;
                lock (lock_)
                {
                    writer = GetFileWriter_(logFile_ ?? DefaultLogFile_(), maxFileCount_, maxFileSize_);
                }
                writer.Write(text);
            }
        }

        private static string DefaultLogFile_()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProgramName_() + ".log");
        }

        private static string ProgramName_()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            return entry != null ? entry.GetName().Name : "Caltavex";
        }

        private static string NullIfEmpty_(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private const int DEFAULT_FILE_COUNT = 5;
        private const long DEFAULT_FILE_SIZE = 5 * 1024 * 1024;

        private static readonly object lock_ = new object();
        private static readonly Dictionary<string, TraceWriter> writers_ = new Dictionary<string, TraceWriter>();
        private static readonly TraceWriter configuredWriter_ = new ConfiguredTraceWriter();
        private static string logFile_;
        private static TraceLevels traceLevel_ = TraceLevels.Info;
        private static int maxFileCount_ = DEFAULT_FILE_COUNT;
        private static long maxFileSize_ = DEFAULT_FILE_SIZE;
        private static FileSystemWatcher watcher_;
        private static Tracer unhandledExceptionTracer_;

        [ThreadStatic]
        private static Dictionary<string, object> threadContext_;

        #endregion
    }
}
