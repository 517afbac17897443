using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Events.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Trace;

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
            string[] contextValues;
            bool result;
            if (Decided_(predicate, context, out contextValues, out result))
            {
                return result;
            }
            CompareModes mode = predicate.CompareMode;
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

        /// <summary>
        /// Evaluates as <see cref="Evaluate(ContextPredicate, Context)"/> and records the result in
        /// the trace. A predicate listing no values whose values definition is set tests whether
        /// a context value is an item of that definition, looked up in the agent's machine and
        /// user policies.
        /// </summary>
        public static bool Evaluate(ContextPredicate predicate, Context context, BasePredicateTrace trace,
            IReadOnlyPolicyDataSource dataSource, Tracer tracer)
        {
            string[] contextValues;
            bool result;
            if (!Decided_(predicate, context, out contextValues, out result))
            {
                result = predicate.Values.Count == 0 && predicate.ParameterValuesDefinition != null && dataSource != null
                    ? InDefinition_(predicate, contextValues, dataSource) != (predicate.ConditionalOperator == ConditionalOperators.None)
                    : Evaluate(predicate, context);
            }
            if (trace != null)
            {
                trace.EvaluationResult = result;
            }
            if (tracer != null)
            {
                tracer.Debug("Context predicate {0} on {1} evaluated to {2}", predicate.Name, predicate.ContextParameter, result);
            }
            return result;
        }

        private static bool Decided_(ContextPredicate predicate, Context context, out string[] contextValues, out bool result)
        {
            ArgumentGuard.NotNull(predicate, "predicate");
            ArgumentGuard.NotNull(context, "context");
            CompareModes mode = predicate.CompareMode;
            contextValues = context[predicate.ContextParameter];
            bool missing = contextValues == null || contextValues.Length == 0;
            result = (mode & CompareModes.Ignore) != 0 || (missing ? (mode & CompareModes.IfNone) != 0 : (mode & CompareModes.Any) != 0);
            return (mode & CompareModes.Ignore) != 0 || missing || (mode & CompareModes.Any) != 0;
        }

        private static bool InDefinition_(ContextPredicate predicate, string[] contextValues, IReadOnlyPolicyDataSource dataSource)
        {
            CompareModes mode = predicate.CompareMode & ~CompareModes.IfNone;
            foreach (string value in contextValues)
            {
                foreach (StorageType storage in new[] { StorageType.Machine, StorageType.User })
                {
                    IList<object> items = dataSource.CheckValueExistsInDef(storage, predicate.ParameterValuesDefinition.Id, value, mode);
                    if (items != null && items.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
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
