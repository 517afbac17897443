using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Caltavex.Utils.Trace
{
    /// <summary>
    /// Writes named, levelled entries to a <see cref="TraceWriter"/>. An entry below the tracer's
    /// threshold (<see cref="TraceLevel"/>) is dropped. A message with no arguments is written as
    /// it is; with arguments it is a format string. Tracers from <see cref="TracerFactory"/> follow
    /// the threshold of the factory's configuration until one is set on them.
    /// </summary>
    public class Tracer
    {
        #region Constructors

        /// <summary>
        /// Creates a tracer writing to the given writer.
        /// </summary>
        public Tracer(TraceWriter writer)
            : this(writer, string.Empty, null)
        {
        }

        /// <summary>
        /// For tracers that write elsewhere and override the tracing members.
        /// </summary>
        protected Tracer()
            : this(new NullTraceWriter(), string.Empty, null)
        {
        }

        internal Tracer(TraceWriter writer, string name, TraceLevels? traceLevel)
        {
            writer_ = writer;
            name_ = name;
            traceLevel_ = traceLevel;
        }

        #endregion

        #region Debug

        /// <summary>Writes a Debug entry.</summary>
        public virtual void Debug(string message)
        {
            Write_(TraceLevels.Debug, null, message, null);
        }

        /// <summary>Writes a Debug entry from a format string.</summary>
        public virtual void Debug(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Debug, null, messageFormat, args);
        }

        /// <summary>Writes a Debug entry for an exception.</summary>
        public void Debug(Exception ex)
        {
            Debug(ex, ex.Message);
        }

        /// <summary>Writes a Debug entry with an exception.</summary>
        public virtual void Debug(Exception ex, string message)
        {
            Write_(TraceLevels.Debug, ex, message, null);
        }

        /// <summary>Writes a Debug entry with an exception, from a format string.</summary>
        public virtual void Debug(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Debug, ex, messageFormat, args);
        }

        #endregion

        #region Info

        /// <summary>Writes an Info entry.</summary>
        public virtual void Info(string message)
        {
            Write_(TraceLevels.Info, null, message, null);
        }

        /// <summary>Writes an Info entry from a format string.</summary>
        public virtual void Info(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Info, null, messageFormat, args);
        }

        /// <summary>Writes an Info entry for an exception.</summary>
        public void Info(Exception ex)
        {
            Info(ex, ex.Message);
        }

        /// <summary>Writes an Info entry with an exception.</summary>
        public virtual void Info(Exception ex, string message)
        {
            Write_(TraceLevels.Info, ex, message, null);
        }

        /// <summary>Writes an Info entry with an exception, from a format string.</summary>
        public virtual void Info(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Info, ex, messageFormat, args);
        }

        #endregion

        #region Warning

        /// <summary>Writes a Warning entry.</summary>
        public virtual void Warning(string message)
        {
            Write_(TraceLevels.Warning, null, message, null);
        }

        /// <summary>Writes a Warning entry from a format string.</summary>
        public virtual void Warning(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Warning, null, messageFormat, args);
        }

        /// <summary>Writes a Warning entry for an exception.</summary>
        public void Warning(Exception ex)
        {
            Warning(ex, ex.Message);
        }

        /// <summary>Writes a Warning entry with an exception.</summary>
        public virtual void Warning(Exception ex, string message)
        {
            Write_(TraceLevels.Warning, ex, message, null);
        }

        /// <summary>Writes a Warning entry with an exception, from a format string.</summary>
        public virtual void Warning(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Warning, ex, messageFormat, args);
        }

        #endregion

        #region Error

        /// <summary>Writes an Error entry.</summary>
        public virtual void Error(string message)
        {
            Write_(TraceLevels.Error, null, message, null);
        }

        /// <summary>Writes an Error entry from a format string.</summary>
        public virtual void Error(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Error, null, messageFormat, args);
        }

        /// <summary>Writes an Error entry for an exception.</summary>
        public void Error(Exception ex)
        {
            Error(ex, ex.Message);
        }

        /// <summary>Writes an Error entry with an exception.</summary>
        public virtual void Error(Exception ex, string message)
        {
            Write_(TraceLevels.Error, ex, message, null);
        }

        /// <summary>Writes an Error entry with an exception, from a format string.</summary>
        public virtual void Error(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Error, ex, messageFormat, args);
        }

        #endregion

        #region Fatal

        /// <summary>Writes a Fatal entry.</summary>
        public virtual void Fatal(string message)
        {
            Write_(TraceLevels.Fatal, null, message, null);
        }

        /// <summary>Writes a Fatal entry from a format string.</summary>
        public virtual void Fatal(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Fatal, null, messageFormat, args);
        }

        /// <summary>Writes a Fatal entry for an exception.</summary>
        public void Fatal(Exception ex)
        {
            Fatal(ex, ex.Message);
        }

        /// <summary>Writes a Fatal entry with an exception.</summary>
        public virtual void Fatal(Exception ex, string message)
        {
            Write_(TraceLevels.Fatal, ex, message, null);
        }

        /// <summary>Writes a Fatal entry with an exception, from a format string.</summary>
        public virtual void Fatal(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Fatal, ex, messageFormat, args);
        }

        #endregion

        /// <summary>
        /// Writes an entry of the given level.
        /// </summary>
        public void Log(Level level, string message)
        {
            Write_((TraceLevels)level, null, message, null);
        }

        #region Properties

        /// <summary>
        /// The threshold: entries below it are dropped.
        /// </summary>
        public TraceLevels TraceLevel
        {
            get { return traceLevel_ ?? TracerFactory.TraceLevel_; }
            set { traceLevel_ = value; }
        }

        /// <summary>Whether Debug entries are written.</summary>
        public virtual bool IsDebugEnabled
        {
            get { return IsEnabled_(TraceLevels.Debug); }
        }

        /// <summary>Whether Info entries are written.</summary>
        public virtual bool IsInfoEnabled
        {
            get { return IsEnabled_(TraceLevels.Info); }
        }

        /// <summary>Whether Warning entries are written.</summary>
        public virtual bool IsWarningEnabled
        {
            get { return IsEnabled_(TraceLevels.Warning); }
        }

        /// <summary>Whether Error entries are written.</summary>
        public virtual bool IsErrorEnabled
        {
            get { return IsEnabled_(TraceLevels.Error); }
        }

        /// <summary>Whether Fatal entries are written.</summary>
        public virtual bool IsFatalEnabled
        {
            get { return IsEnabled_(TraceLevels.Fatal); }
        }

        /// <summary>
        /// The name written with every entry.
        /// </summary>
        public virtual string Name
        {
            get { return name_; }
        }

        #endregion

        /// <summary>
        /// Writes out anything still buffered.
        /// </summary>
        public virtual void Flush()
        {
            writer_.Flush();
        }

        #region Clone

        /// <summary>
        /// Returns a tracer of another name writing to the same place with the same threshold.
        /// </summary>
        public virtual Tracer Clone(string traceName)
        {
            return new Tracer(writer_, traceName, traceLevel_);
        }

        /// <summary>
        /// Returns a tracer named after the type, writing to the same place.
        /// </summary>
        public Tracer Clone(Type type)
        {
            return Clone(type.Name);
        }

        /// <summary>
        /// Returns a tracer for a part of this tracer's component, named "component.part".
        /// </summary>
        public Tracer CloneForSubComponent(Type type)
        {
            return Clone(string.IsNullOrEmpty(Name) ? type.Name : Name + "." + type.Name);
        }

        #endregion

        #region Implementation

        private bool IsEnabled_(TraceLevels level)
        {
            return level >= TraceLevel;
        }

        private void Write_(TraceLevels level, Exception ex, string messageFormat, object[] args)
        {
            if (!IsEnabled_(level))
            {
                return;
            }
            string message = messageFormat;
            if (args != null && args.Length > 0)
            {
                try
                {
                    message = string.Format(messageFormat, args);
                }
                catch (FormatException)
                {
                    message = messageFormat + " " + string.Join(", ", args);
                }
            }
            StringBuilder line = new StringBuilder();
            line.AppendFormat(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2,-7} {3} - {4}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, name_, message);
            foreach (var item in TracerFactory.ThreadContext)
            {
                line.AppendFormat(" [{0}={1}]", item.Key, item.Value);
            }
            if (ex != null)
            {
                line.AppendLine().Append(ex);
            }
            string text = line.ToString();
            writer_.Write(text);
            if (TracerFactory.ConsoleTraces_)
            {
                Console.WriteLine(text);
            }
        }

        private readonly TraceWriter writer_;
        private readonly string name_;
        private TraceLevels? traceLevel_;

        #endregion
    }
}
