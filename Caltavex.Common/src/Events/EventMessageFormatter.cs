using System.Text.RegularExpressions;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// Fills a message format (of an alert e-mail, an event log entry...) with an event's
    /// attributes: each "%Name%" in the format is replaced by the value of the attribute Name.
    /// </summary>
    public class EventMessageFormatter
    {
        private static readonly Regex token_ = new Regex("%(\\w+)%");

        private readonly bool removeMissing_;

        /// <summary>Creates the formatter.</summary>
        /// <param name="localizer">The localizer of the messages.</param>
        /// <param name="removeMissing">Whether the token of an attribute the event lacks is removed (else it stays).</param>
        public EventMessageFormatter(EventLocalizer localizer, bool removeMissing)
        {
            removeMissing_ = removeMissing;
        }

        /// <summary>The message format.</summary>
        public string MessageFormat { get; set; }

        /// <summary>The message of the event.</summary>
        public string GetMessage(Event ev)
        {
            return token_.Replace(MessageFormat ?? string.Empty, delegate(Match match)
            {
                string value = ev[match.Groups[1].Value];
                return value ?? (removeMissing_ ? string.Empty : match.Value);
            });
        }
    }
}
