/*
 * Routes Tracer output into the Windows Installer session log, so messages from installer helpers
 * appear in the MSI log. Every Debug, Info, Warning, Error and Fatal overload funnels into Write_
 * with its level. Write_ drops messages below the configured threshold, prefixes the level name
 * and appends any exception text. Constructing an instance also registers it with TracerFactory as
 * the unhandled-exception tracer.
 */
using Microsoft.Deployment.WindowsInstaller;
using Caltavex.Utils.Trace;

using System;

namespace Caltavex
{
    public class MSISessionTracer : Tracer
    {
        /// <summary>
        /// Although the enum is marked Flags, its values act as an ordered scale. Write_ and the
        /// Is*Enabled properties compare them numerically, and None has the highest value, so a
        /// None threshold filters out every level.
        /// </summary>
        [Flags]
        public enum TraceLevels
        {
            Debug = 0x01,
            Info = 0x02,
            Warning = 0x04,
            Error = 0x08,
            Fatal = 0x10,
            None = 0x20
        }
        #region Constructors
        /// <summary>
        /// The given level is the lowest one that gets logged. Each instance built here, clones
        /// included, registers itself with TracerFactory.
        /// </summary>
        public MSISessionTracer(Session session, TraceLevels traceLevel)
        {
            session_ = session;
            traceLevel_ = traceLevel;
            TracerFactory.SetUnhadledExceptionTracer(this);
        }
        #endregion
        #region Tracer implementation
        #region Debug
        public override void Debug(string message)
        {
            // Overloads without format arguments pass an empty params array, so Write_ logs the
            // text verbatim and braces in it are not treated as format items.
            Write_(TraceLevels.Debug, null, message);
        }

        public override void Debug(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Debug, null, messageFormat, args);
        }

        public override void Debug(Exception ex, string message)
        {
            Write_(TraceLevels.Debug, ex, message);
        }

        public override void Debug(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Debug, ex, messageFormat, args);
        }
        #endregion
        #region Info
        public override void Info(string message)
        {
            Write_(TraceLevels.Info, null, message);
        }

        public override void Info(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Info, null, messageFormat, args);
        }

        public override void Info(Exception ex, string message)
        {
            Write_(TraceLevels.Info, ex, message);
        }

        public override void Info(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Info, ex, messageFormat, args);
        }
        #endregion
        #region Warning
        public override void Warning(string message)
        {
            Write_(TraceLevels.Warning, null, message);
        }

        public override void Warning(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Warning, null, messageFormat, args);
        }

        public override void Warning(Exception ex, string message)
        {
            Write_(TraceLevels.Warning, ex, message);
        }

        public override void Warning(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Warning, ex, messageFormat, args);
        }
        #endregion
        #region Error
        public override void Error(string message)
        {
            Write_(TraceLevels.Error, null, message);
        }

        public override void Error(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Error, null, messageFormat, args);
        }

        public override void Error(Exception ex, string message)
        {
            Write_(TraceLevels.Error, ex, message);
        }

        public override void Error(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Error, ex, messageFormat, args);
        }
        #endregion
        #region Fatal
        public override void Fatal(string message)
        {
            Write_(TraceLevels.Fatal, null, message);
        }

        public override void Fatal(string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Fatal, null, messageFormat, args);
        }

        public override void Fatal(Exception ex, string message)
        {
            Write_(TraceLevels.Fatal, ex, message);
        }

        public override void Fatal(Exception ex, string messageFormat, params object[] args)
        {
            Write_(TraceLevels.Fatal, ex, messageFormat, args);
        }
        #endregion
        #region Properties
        public override bool IsDebugEnabled
        {
            get
            {
                // True only for a Debug threshold. For example, with Warning (0x04) configured,
                // Debug and Info report false while Warning, Error and Fatal report true.
                return traceLevel_ < TraceLevels.Info;
            }
        }

        public override bool IsInfoEnabled
        {
            get
            {
                return traceLevel_ < TraceLevels.Warning;
            }
        }

        public override bool IsWarningEnabled
        {
            get
            {
                return traceLevel_ < TraceLevels.Error;
            }
        }

        public override bool IsErrorEnabled
        {
            get
            {
                return traceLevel_ < TraceLevels.Fatal;
            }
        }

        public override bool IsFatalEnabled
        {
            get
            {
                return traceLevel_ < TraceLevels.None;
            }
        }

        public override string Name
        {
            get
            {
                return typeof(MSISessionTracer).Name;
            }
        }
        #endregion
        #region Flush
        /// <summary>
        /// This class keeps no buffer of its own, so flushing has nothing to do.
        /// </summary>
        public override void Flush()
        {
            // do nothing
        }
        #endregion
        #region Clone
        /// <summary>
        /// traceName is ignored; the clone writes to the same session with the same threshold.
        /// </summary>
        public override Tracer Clone(string traceName)
        {
            return new MSISessionTracer(session_, traceLevel_);
        }
        #endregion
        #endregion //Tracer implementation
        #region Implementation
        private void Write_(TraceLevels traceLevel, Exception ex, string messageFormat, params object[] args)
        {
            // The check is strictly less-than. For example, a threshold of Info (0x02) drops Debug
            // (0x01) but logs Info itself.
            if (traceLevel < traceLevel_)
                return;

            // The enum name prefixes the line, e.g. 'Warning: disk low'. String.Format runs only
            // when arguments were supplied.
            var message = String.Format("{0}: {1}", traceLevel, args.Length == 0 ? messageFormat : String.Format(messageFormat, args));
            if (ex == null)
            {
                session_.Log(message);
            }
            else
            {
                // When an exception is given, its full ToString text, including the stack trace,
                // follows the message after ' - '.
                session_.Log("{0} - {1}", message, ex.ToString());
            }
        }
        #endregion
        private readonly Session session_;
        private readonly TraceLevels traceLevel_;
    }
}
