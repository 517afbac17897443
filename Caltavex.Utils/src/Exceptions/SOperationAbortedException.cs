using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Serialization;

namespace Caltavex.Utils.Exceptions
{
    /// <summary>
    /// The exception an operation aborts with: an error code (<see cref="Errors"/>) and the
    /// details of the failure. The details are the arguments of the code's localized message;
    /// when the first detail is a format string, the others fill it in the exception's Message.
    /// It crosses remoting (binary serialization) with its code, details, context and tag.
    /// </summary>
    [Serializable]
    public class SOperationAbortedException : Exception
    {
        #region Constructors

        /// <summary>
        /// Creates the exception of an error code with the details of the failure.
        /// </summary>
        public SOperationAbortedException(Errors error, params object[] details)
            : this(null, error, details)
        {
        }

        /// <summary>
        /// Wraps an exception; an SOperationAbortedException keeps its code, any other gets
        /// Errors.ERR_UNKNOWN.
        /// </summary>
        public SOperationAbortedException(Exception innerException)
            : this(innerException, CodeOf_(innerException, Errors.ERR_UNKNOWN))
        {
        }

        /// <summary>
        /// Wraps an exception under an error code, with the details of the failure.
        /// </summary>
        public SOperationAbortedException(Exception innerException, Errors error, params object[] details)
            : base(null, innerException)
        {
            error_ = error;
            details_ = details ?? new object[0];
        }

        /// <summary>
        /// Rebuilds the exception on the receiving side of remoting.
        /// </summary>
        protected SOperationAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            error_ = (Errors)info.GetValue("Error", typeof(Errors));
            details_ = (object[])info.GetValue("Details", typeof(object[]));
            message_ = info.GetString("FormattedMessage");
            Context = info.GetString("Context");
            Tag = info.GetValue("Tag", typeof(object));
        }

        #endregion

        #region Factories

        /// <summary>
        /// Returns the exception as an SOperationAbortedException: one is returned as it is, any
        /// other is wrapped (see <see cref="FromException(Exception, Errors, object[])"/>) with
        /// Errors.ERR_UNKNOWN.
        /// </summary>
        public static SOperationAbortedException FromException(Exception ex)
        {
            SOperationAbortedException aborted = ex as SOperationAbortedException;
            return aborted ?? FromException(ex, Errors.ERR_UNKNOWN);
        }

        /// <summary>
        /// Wraps the exception under the error code. A remoting failure gets Errors.ERR_REMOTING
        /// whatever code is given, so it is still recognised as one.
        /// </summary>
        public static SOperationAbortedException FromException(Exception ex, Errors error, params object[] details)
        {
            return new SOperationAbortedException(ex, ex is RemotingException ? Errors.ERR_REMOTING : error, details);
        }

        /// <summary>
        /// Creates the exception with its message formatted from a format string.
        /// </summary>
        public static SOperationAbortedException WithFormat(Errors error, string format, params object[] args)
        {
            return WithFormat(null, error, format, args);
        }

        /// <summary>
        /// Wraps an exception with a message formatted from a format string.
        /// </summary>
        public static SOperationAbortedException WithFormat(Exception innerException, Errors error, string format, params object[] args)
        {
            SOperationAbortedException result = new SOperationAbortedException(innerException, error, args);
            result.message_ = Format_(format, args);
            return result;
        }

        /// <summary>
        /// Wraps a failure to reach a file or folder: access denied, file or folder not found, or
        /// another I/O error. The path is the detail.
        /// </summary>
        public static SOperationAbortedException FromFileSystemAccess(Exception ex, string path)
        {
            Errors error = ex is UnauthorizedAccessException ? Errors.AccessDenied
                : ex is FileNotFoundException ? Errors.FileNotFound
                : ex is DirectoryNotFoundException ? Errors.DirectoryNotFound
                : Errors.ERR_FILE_IO_ERROR;
            return new SOperationAbortedException(ex, error, path);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The error code.
        /// </summary>
        public Errors Error
        {
            get { return error_; }
        }

        /// <summary>
        /// The details of the failure: the arguments of the code's localized message.
        /// </summary>
        public object[] Details
        {
            get { return details_; }
        }

        /// <summary>
        /// Where the failure happened (e.g. the failing member's name).
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// A value the thrower attaches for its callers.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// The error code followed by the text of the failure.
        /// </summary>
        public override string Message
        {
            get { return error_ + ": " + Text_(); }
        }

        /// <summary>
        /// The message of the wrapped exception, or this exception's own text when it wraps none.
        /// </summary>
        public string InnerMessage
        {
            get { return InnerException != null ? InnerException.Message : Text_(); }
        }

        #endregion

        /// <summary>
        /// Returns the message, followed by the messages of the wrapped exceptions when
        /// <paramref name="includeInner"/> is true.
        /// </summary>
        public string GetMessage(bool includeInner)
        {
            return includeInner ? ExceptionUtils.GetMessage(this) : Message;
        }

        /// <summary>
        /// Stores the code, details (as text where a detail can't be serialized), context and tag.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            object[] details = new object[details_.Length];
            for (int i = 0; i < details.Length; i++)
            {
                object detail = details_[i];
                details[i] = detail == null || detail.GetType().IsSerializable ? detail : detail.ToString();
            }
            info.AddValue("Error", error_);
            info.AddValue("Details", details);
            info.AddValue("FormattedMessage", message_);
            info.AddValue("Context", Context);
            info.AddValue("Tag", Tag != null && Tag.GetType().IsSerializable ? Tag : null, typeof(object));
        }

        #region Implementation

        private static Errors CodeOf_(Exception ex, Errors otherwise)
        {
            SOperationAbortedException aborted = ex as SOperationAbortedException;
            return aborted != null ? aborted.Error : otherwise;
        }

        private string Text_()
        {
            if (message_ != null)
            {
                return message_;
            }
            if (details_.Length == 0)
            {
                return InnerException != null ? InnerException.Message : error_.ToString();
            }
            string format = details_[0] as string;
            if (format != null && details_.Length > 1 && format.Contains("{0"))
            {
                object[] args = new object[details_.Length - 1];
                Array.Copy(details_, 1, args, 0, args.Length);
                return Format_(format, args);
            }
            return string.Join(", ", details_);
        }

        private static string Format_(string format, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", args);
            }
        }

        private readonly Errors error_;
        private readonly object[] details_;
        private string message_;

        #endregion
    }
}
