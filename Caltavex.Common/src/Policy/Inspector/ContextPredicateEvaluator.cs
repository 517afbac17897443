using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Caltavex.Utils;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Evaluates a context predicate against a context: each value of the tested parameter is
    /// compared with the predicate's values by its <see cref="CompareModes"/>, and the matches
    /// combine by its <see cref="ConditionalOperators"/> (Or: some value matches; And: every
    /// predicate value matches; None: no value matches).
    /// </summary>
    public static class ContextPredicateEvaluator
    {
        private const string CHANNEL_PARAMETER = "Channel";
        private const char RANGE_SEPARATOR = ';';

        /// <summary>
        /// Whether the context satisfies the predicate. A context lacking the parameter satisfies
        /// it only with <see cref="CompareModes.IfNone"/>; <see cref="CompareModes.Ignore"/> and
        /// <see cref="CompareModes.Any"/> hold whatever the values.
        /// </summary>
        public static bool Evaluate(ContextPredicate predicate, Context context)
        {
            ArgumentGuard.NotNull(predicate, "predicate");
            ArgumentGuard.NotNull(context, "context");

            CompareModes mode = predicate.CompareMode;
            if ((mode & CompareModes.Ignore) != 0)
            {
                return true;
            }
            string[] contextValues = context[predicate.ContextParameter];
            if (contextValues == null || contextValues.Length == 0)
            {
                return (mode & CompareModes.IfNone) != 0;
            }
            if ((mode & CompareModes.Any) != 0)
            {
                return true;
            }

            int matched = 0;
            foreach (DefItem value in predicate.Values)
            {
                if (MatchesAny_(predicate.ContextParameter, contextValues, value.Value, mode))
                {
                    matched++;
                }
            }
            switch (predicate.ConditionalOperator)
            {
                case ConditionalOperators.And:
                    return predicate.Values.Count > 0 && matched == predicate.Values.Count;
                case ConditionalOperators.None:
                    return matched == 0;
                default:
                    return matched > 0;
            }
        }

        private static bool MatchesAny_(string parameter, IEnumerable<string> contextValues, string value, CompareModes mode)
        {
            foreach (string contextValue in contextValues)
            {
                if (contextValue != null && value != null && Matches_(parameter, contextValue, value, mode))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Matches_(string parameter, string contextValue, string value, CompareModes mode)
        {
            if ((mode & CompareModes.TriggerAndNoTrigger) == CompareModes.TriggerAndNoTrigger)
            {
                string[] range = value.Split(RANGE_SEPARATOR);
                return ToNumber_(contextValue) > ToNumber_(range[0]) && ToNumber_(contextValue) < ToNumber_(range[1]);
            }
            if ((mode & CompareModes.Trigger) != 0)
            {
                return ToNumber_(contextValue) > ToNumber_(value);
            }
            if ((mode & CompareModes.NoTrigger) != 0)
            {
                return ToNumber_(contextValue) < ToNumber_(value);
            }
            if ((mode & CompareModes.AtLeast) != 0)
            {
                return ToNumber_(contextValue) >= ToNumber_(value);
            }
            if ((mode & CompareModes.ExactNumeric) != 0)
            {
                return ToNumber_(contextValue) == ToNumber_(value);
            }
            if ((mode & CompareModes.StartsWith) != 0)
            {
                return contextValue.StartsWith(value, StringComparison.OrdinalIgnoreCase);
            }
            if ((mode & CompareModes.EndsWith) != 0)
            {
                return contextValue.EndsWith(value, StringComparison.OrdinalIgnoreCase);
            }
            if ((mode & CompareModes.Contains) != 0)
            {
                return contextValue.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            if ((mode & CompareModes.Regex) != 0)
            {
                return Regex.IsMatch(contextValue, value, RegexOptions.IgnoreCase);
            }
            if ((mode & CompareModes.WildCardSimpleTextMatch) != 0)
            {
                string pattern = "^" + Regex.Escape(value).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                return Regex.IsMatch(contextValue, pattern, RegexOptions.IgnoreCase);
            }
            if ((mode & CompareModes.ExactMatch) != 0)
            {
                return string.Equals(contextValue, value, StringComparison.Ordinal);
            }
            if (parameter == CHANNEL_PARAMETER)
            {
                // Channel names have aliases; equal channels compare by value.
                Channels contextChannel;
                Channels valueChannel;
                if (Enum.TryParse(contextValue, true, out contextChannel) && Enum.TryParse(value, true, out valueChannel))
                {
                    return contextChannel == valueChannel;
                }
            }
            return string.Equals(contextValue, value, StringComparison.OrdinalIgnoreCase);
        }

        private static double ToNumber_(string value)
        {
            return double.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
