namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// A security rule an incident triggered, as recorded in the incident.
    /// </summary>
    public class RuleTrace
    {
        /// <summary>The rule's definition entry.</summary>
        public string RuleID { get; set; }

        /// <summary>The rule name.</summary>
        public string Name { get; set; }

        /// <summary>The rule's message to the user.</summary>
        public string Message { get; set; }

        /// <summary>What the user answered, as a serialised dictionary; null for nothing.</summary>
        public string AdditionalInfo { get; set; }
    }
}
