/*
 * Turns one entered value and an on/off flag into a single-column report predicate. The
 * constructor stores both as Option entries keyed by enum names. Options exposes them for editing,
 * and GetPredicate reads them back on every call to build column-op-value, or nothing when the
 * predicate is disabled. Subclasses can reshape the value through _PreProcessValue when it is
 * stored and _PostProcessValue when a predicate is built.
 */
using System;
using System.Collections.Generic;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Reporting
{
    public class TextBasedPredicator : IPredicator
    {
        /// <summary>
        /// The member names serve as the keys of _options.
        /// </summary>
        public enum TextBasedPredicatorOptions
        {
            Value, Enabled
        }

        #region Private Fields

        private IQueryBuilder _builder;
        private string _columnName;
        private BinOperators _op;
        private IDictionary<string, Option> _options;
        private Tracer _tracer;

        #endregion

        #region Constructors

        public TextBasedPredicator(IQueryBuilder queryBuilder, 
                                    string columnName,
                                    BinOperators op, 
                                    string value, bool enabled, Tracer tracer)
        {
            if (queryBuilder == null)
            {
                throw new ArgumentNullException("queryBuilder");
            }

            if (columnName == null)
            {
                throw new ArgumentNullException("columnName");
            }

            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            _builder = queryBuilder;
            _columnName = columnName;
            _op = op;
            _tracer = tracer;
            // This call must stay last. _CreateOptions calls the virtual _PreProcessValue, and in
            // a subclass that override runs before the subclass's constructor body, so it cannot
            // rely on fields the subclass sets.
            _CreateOptions(value, enabled);
        }

        #endregion

        #region IPredicator members

        /// <summary>
        /// Returns the live dictionary, so an InputValue a caller changes here is what the next
        /// GetPredicate call uses.
        /// </summary>
        public IDictionary<string, Option> Options
        {
            get
            {
                return _options;
            }
        }

        public bool NeedLocalization
        {
            get { return true; }
        }

        public virtual IPredicate GetPredicate()
        {
            Option enabledOption = _options[TextBasedPredicatorOptions.Enabled.ToString()];
            bool enabled = Convert.ToBoolean(enabledOption.InputValue);
            // A disabled predicator contributes no condition at all, which the null-skipping
            // combine helpers expect.
            if (!enabled)
            {
                return null;
            }

            Option valueOption = _options[TextBasedPredicatorOptions.Value.ToString()];
            // A text that is not a number is compared as text, whatever the operator.
            string textValue = valueOption.InputValue as string;
            long numericValue;
            // The value goes through _PostProcessValue for OpEQUALS, OpNOTLIKE, any storage-size
            // predicator, and text that long.TryParse rejects. So "abc" stays text, while "42"
            // under another operator falls through and becomes the long 42.
            if (_op == BinOperators.OpEQUALS ||
                _op == BinOperators.OpNOTLIKE || 
                this is StorageSizeBasedPredicator ||
                (textValue != null && !long.TryParse(textValue, out numericValue)))
            {
                return _builder.BinaryPred(_op,
                    _builder.ColumnName(_columnName),
                    _builder.Value(_PostProcessValue(valueOption.InputValue)));
            }

            // Reached only for other operators with numeric text or a non-string value.
            // Convert.ToInt64 turns "42" into 42 and null into 0, and throws on values it cannot
            // convert.
            return _builder.BinaryPred(_op,
				_builder.ColumnName(_columnName),
				_builder.Value(Convert.ToInt64(valueOption.InputValue)));
        }
        
        /// <summary>
        /// Only the Enabled option is ever reported, and only while it is true. The Value option is
        /// never included, and a disabled predicator gives an empty dictionary.
        /// </summary>
        public IDictionary<string, Option> GetSelectedOptions()
        {
            IDictionary<string, Option> res = new Dictionary<string, Option>();
            Option enabledOption = _options[TextBasedPredicatorOptions.Enabled.ToString()];
            bool enabled = Convert.ToBoolean(enabledOption.InputValue);
            if (enabled)
            {
                res.Add(TextBasedPredicatorOptions.Enabled.ToString(), enabledOption);
            }

            return res;
        }

        #endregion

        /// <summary>
        /// Hook applied once, when the value is stored in the options; the base returns it
        /// unchanged.
        /// </summary>
        protected virtual object _PreProcessValue(object value)
        {
            return value;
        }

        /// <summary>
        /// Hook applied on the non-numeric branch each time GetPredicate builds; the base returns
        /// the value unchanged.
        /// </summary>
        protected virtual object _PostProcessValue(object value)
        {
            return value;
        }

        #region Private Methods

        private void _CreateOptions(string value, bool enabled)
        {
            _options = new Dictionary<string, Option>(2);
            Option valueOption = new Option();
            valueOption.DisplayTextKey = string.Empty;
            valueOption.InputValue = _PreProcessValue(value);
            _options[TextBasedPredicatorOptions.Value.ToString()] = valueOption;

            Option enabledOption = new Option();
            enabledOption.DisplayTextKey = string.Empty;
            enabledOption.InputValue = enabled;
            _options[TextBasedPredicatorOptions.Enabled.ToString()] = enabledOption;
        } 
        
        #endregion
    }
}
