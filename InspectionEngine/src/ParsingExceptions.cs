using System;
using System.Runtime.Serialization;
using Caltavex.Utils.Exceptions;

namespace Caltavex
{
    /// <summary>
    /// Exception that is thrown when the plug-in fails to extact the text.
    /// </summary>
    [Serializable]
    public class TextExtractionFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the TextExtractionFailedException class.
        /// </summary>
        public TextExtractionFailedException() : base() { }

        /// <summary>
        /// Initializes a new instance of the TextExtractionFailedException class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public TextExtractionFailedException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the TextExtractionFailedException class with a specified error
        /// message and a reference to the inner exception that is the cause of this
        /// exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the
        /// exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception,
        /// or a null reference if no inner exception is specified.</param>
        public TextExtractionFailedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the TextExtractionFailedException class with serialized
        /// data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about
        /// the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about
        /// the source or destination.</param>
        protected TextExtractionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }


    /// <summary>
    /// Exception that is thrown when the plug-in aborted text extraction due to content 
    /// length exceeding the maximum allowed.
    /// </summary>
    [Serializable]
    public class TextExtractionAbortedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the TextExtractionAbortedException class.
        /// </summary>
        public TextExtractionAbortedException() : base() { }

        /// <summary>
        /// Initializes a new instance of the TextExtractionAbortedException class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public TextExtractionAbortedException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the TextExtractionAbortedException class with a specified error
        /// message and a reference to the inner exception that is the cause of this
        /// exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the
        /// exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception,
        /// or a null reference if no inner exception is specified.</param>
        public TextExtractionAbortedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the TextExtractionAbortedException class with serialized
        /// data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about
        /// the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about
        /// the source or destination.</param>
        protected TextExtractionAbortedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
