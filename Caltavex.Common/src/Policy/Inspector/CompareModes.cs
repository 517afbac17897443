using System;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// How a context value is compared with a predicate's values (and how items of a definition
    /// are compared). Flags: a mode may be combined with a modifier (IfNone,
    /// IncludeDataFromFilesThatFitTheRule). Several names stand for one mode.
    /// </summary>
    [Flags]
    public enum CompareModes
    {
        /// <summary>Equal, ignoring case.</summary>
        Equals = 0x1,
        In = Equals,
        InList = Equals,
        InCustomList = Equals,
        Members = Equals,
        Matching = Equals,
        Destination = Equals,
        Printer = Equals,
        Edge = Equals,
        IsEqualTo = Equals,
        ExactCaseInsensitive = Equals,
        IdenticalValuesWithoutCase = Equals,
        CompareAll = Equals,

        /// <summary>Equal, case included.</summary>
        ExactMatch = 0x2,
        EXACT_MATCH = ExactMatch,
        Exact = ExactMatch,
        BinaryEquals = ExactMatch,

        /// <summary>The value starts with the predicate value.</summary>
        StartsWith = 0x4,
        STARTS_WITH = StartsWith,
        BeginWith = StartsWith,

        /// <summary>The value ends with the predicate value.</summary>
        EndsWith = 0x8,

        /// <summary>The value contains the predicate value.</summary>
        Contains = 0x10,
        Containts = Contains,

        /// <summary>The value matches the predicate value as a regular expression.</summary>
        Regex = 0x20,

        /// <summary>The value matches the predicate value with the wildcards * and ?.</summary>
        WildCardSimpleTextMatch = 0x40,
        Like = WildCardSimpleTextMatch,

        /// <summary>The value, a number, is at least the predicate value.</summary>
        AtLeast = 0x80,

        /// <summary>The value, a number, equals the predicate value.</summary>
        ExactNumeric = 0x100,

        /// <summary>The value, a number, is bigger than the predicate value.</summary>
        Trigger = 0x200,

        /// <summary>The value, a number, is smaller than the predicate value.</summary>
        NoTrigger = 0x400,

        /// <summary>The value, a number, lies between the two predicate values "low;high".</summary>
        TriggerAndNoTrigger = Trigger | NoTrigger,

        /// <summary>Any value holds.</summary>
        Any = 0x800,

        /// <summary>No test: the predicate holds.</summary>
        Ignore = 0x1000,

        /// <summary>The value, a date, is the last modification time.</summary>
        LastModified = 0x2000,

        /// <summary>Modifier: the predicate also holds when the context lacks the parameter.</summary>
        IfNone = 0x4000,

        /// <summary>Modifier: data of the files that fit the rule is inspected too.</summary>
        IncludeDataFromFilesThatFitTheRule = 0x8000
    }
}
