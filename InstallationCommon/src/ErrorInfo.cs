/*
 * Models an installer error or warning as a type, a description and details, and converts it to
 * and from a delimited string. The parsing constructor splits the raw text and reads the fields in
 * the order Type, Description, Details. ToString writes them back in that order. It always uses
 * the default semicolon, because the delimiter passed to the parsing constructor is not stored in
 * _delimiter.
 */
#region

using System;
using System.Collections;
using Caltavex.Utils;

#endregion

namespace Caltavex
{
    public enum ErrorType
    {
        Error,
        Warning,
        // Names the setup steps (SetupMSteps) use.
        ERROR_TYPE_ERROR = Error,
        ERROR_TYPE_WARNING = Warning
    };

    public class ErrorInfo
    {
        private enum ErrorField
        {
            Type,
            Description,
            Details
        };

        private const String DEFAULT_DELIMITER = ";";
        private string _delimiter = DEFAULT_DELIMITER;

        private const string TO_STRING_FORMAT = "{0}{1}{2}{3}{4}";

        public ErrorInfo(string rawString)
            : this(rawString, DEFAULT_DELIMITER)
        {
        }

        /// <summary>
        /// The first field must parse as an ErrorType name, or Enum.Parse throws. Fewer than three
        /// fields make the ArrayList index lookups throw.
        /// </summary>
        public ErrorInfo(string rawString, string delimiter)
        {
            ArrayList fieldsArray = TextUtils.SplitByDelimiter(rawString, delimiter);

            Type = (ErrorType)Enum.Parse(typeof(ErrorType), (string)fieldsArray[(int)ErrorField.Type]);
            Description = (string)fieldsArray[(int)ErrorField.Description];
            Details = (string)fieldsArray[(int)ErrorField.Details];
        }

        /// <summary>
        /// A parameterless instance is a Warning with empty description and details.
        /// </summary>
        public ErrorInfo()
            : this(ErrorType.Warning, "", "")
        {
        }

        public ErrorInfo(ErrorType type, string description, string details)
        {
            _type = type;
            _description = description;
            _details = details;
        }

        public string Details
        {
            get { return _details; }
            set { _details = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public ErrorType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public override string ToString()
        {
            return string.Format(TO_STRING_FORMAT, _type.ToString(), _delimiter, _description, _delimiter, _details);
        }

        private ErrorType _type;
        private string _description;
        private string _details;
    }
}
