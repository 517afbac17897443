/*
 * Turns a set of checkable options into a query predicate over one column for report filtering.
 * Each predicator builds its Options dictionary once in its constructor. Each key is the value
 * that goes into the query, and each Option holds the DisplayTextKey shown to the user.
 * DictionaryBasedPredicator takes keys and texts from a caller's IDictionary, and
 * EnumBasedPredicator takes them from an enum's unhidden values. Selection is recorded by setting
 * InputValue on the Option objects returned by Options; GetPredicate and GetSelectedOptions read
 * it back later, so options are ticked before either is called.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// This predictor takes a dictionary due to the need in some cases to extract the combobox options
    /// from a list of objects (i.e. portables directions report)
    /// </summary>
    public class DictionaryBasedPredicator : IPredicator
    {
        /// <summary>
        /// Keyed by each source key's string form; built once in the constructor and handed out by
        /// reference through Options, so changes callers make to its Option objects are what
        /// GetPredicate sees.
        /// </summary>
        IDictionary<string,Option> _options;
        Tracer _tracer;
        string _columnName;
        Caltavex.Utils.DB.IQueryBuilder _builder;

        public DictionaryBasedPredicator(Caltavex.Utils.DB.IQueryBuilder queryBuilder, string columnName, Caltavex.Utils.Trace.Tracer tracer, 
            IDictionary valueList
            )
        {
            try
            {
                _tracer = tracer;
                _columnName = columnName;
                _builder = queryBuilder;                
                // Adding a second key with the same string form throws, and so does a null value
                // on ToString; either is caught below, traced and rethrown as
                // SOperationAbortedException with GENERAL_EXCEPTION.
                _options = new Dictionary<string, Option>(valueList.Count);
                Option o;                
                foreach(object key in valueList.Keys)
                {
                    o = new Option();
                    o.DisplayTextKey = valueList[key].ToString();
                    // Every option starts unselected here, whereas EnumBasedPredicator takes a
                    // caller-given default.
                    o.InputValue = false;
                    _options.Add(key.ToString(), o);
                }
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Failed to initialize DictionaryBasedPredicator");
                throw SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.GENERAL_EXCEPTION);
            }
        }
        #region IPredicator Members

        public IDictionary<string, Option> Options
        {
            get { return _options; }
        }

        /// <summary>
        /// true indicates that the Options dictionary keys are to be used for localization
        /// false indicates that no localization is required and that the display values are taken directly
        /// from the Option entries
        /// </summary>
        public bool NeedLocalization
        {
            get { return false; }
        }

        /// <summary>
        /// Builds the filter from the ticked options. None gives a predicate that can never hold,
        /// one gives column = value, and two or more go through CreateInSetPredicate. Keys enter
        /// the query as string values.
        /// </summary>
        public Caltavex.Utils.DB.IPredicate GetPredicate()
        {
            ArrayList selectedList = new ArrayList();

            bool isSelected;
            foreach (string currKey in _options.Keys)
            {
                isSelected = false;
                try
                {
                    // Convert.ToBoolean gives false for null; text it cannot parse, such as "yes",
                    // throws and is swallowed here, so that option counts as not selected.
                    isSelected = Convert.ToBoolean(_options[currKey].InputValue);
                }
                catch { }

                if (isSelected)
                {
                    selectedList.Add(_builder.Value(currKey));
                }
            }

            Caltavex.Utils.DB.IPredicate retVal;
            if (selectedList.Count == 0)
            {
                // Compares the two different constants "0" and "1", so with nothing ticked the
                // filter matches no rows.
                retVal = _builder.BinaryPred(Caltavex.Utils.DB.BinOperators.EQ, _builder.Value("0"), _builder.Value("1"));
            }
            else if (selectedList.Count == 1)
            {
                // A single selection uses plain equality; for example, a ticked key "7" gives
                // column = '7'.
                retVal = _builder.BinaryPred(Caltavex.Utils.DB.BinOperators.EQ, _builder.ColumnName(_columnName), (Caltavex.Utils.DB.IValue)selectedList[0]);
            }
            else
            {
                retVal = Caltavex.Utils.DB.PredicateUtils.CreateInSetPredicate(_builder, _columnName, selectedList);
            }
            return retVal;
        }

        /// <summary>
        /// Returns a new dictionary holding the same Option instances as Options for each ticked
        /// key, read with the same lenient boolean test as GetPredicate.
        /// </summary>
        public IDictionary<string, Option> GetSelectedOptions()
        {
            IDictionary<string, Option> retVal = new Dictionary<string, Option>();

            
            bool isSelected;
            foreach (string key in _options.Keys)
            {
                isSelected = false;
                try
                {
                    isSelected = Convert.ToBoolean(_options[key].InputValue);
                }
                catch { }
                if (isSelected)
                {
                    retVal.Add(key, _options[key]);
                }
            }

            return retVal;
        }

        #endregion
    }

    public class EnumBasedPredicator : IPredicator
    {
        Tracer _tracer;
        IDictionary<string,Option> _options;
        string _columnName;

        Caltavex.Utils.DB.IQueryBuilder _builder;

        /// <param name="defaultValue">should the options be checked (on) or unchecked (off) when initialized</param>
        public EnumBasedPredicator(Type enumType, IList hide, Caltavex.Utils.DB.IQueryBuilder builder, string columnName,
                                                    bool defaultValue, string localizationPrefix, Tracer tracer)
        {
            _tracer = tracer;
            _columnName = columnName;
            _builder = builder;
            
            // A null prefix takes ProtectorReport.ReportTextPrefix unchanged, and any other prefix
            // gets an underscore appended, so "Status" becomes "Status_".
            localizationPrefix = (localizationPrefix == null) ? Caltavex.Common.Reporting.ProtectorReport.ReportTextPrefix : localizationPrefix + "_";
            try
            {
                IList enumValues = Caltavex.Utils.ReflectionUtils.GetUnhiddenEnumValues(enumType, hide);

                _options = new Dictionary<string, Option>(enumValues.Count);
                Option o;
                foreach (object numVal in enumValues)
                {
                    o = new Option();
                    // The localization key is the prefix followed by the value's string form;
                    // NeedLocalization returning true tells callers to look it up.
                    o.DisplayTextKey = localizationPrefix + numVal;
                    o.InputValue = defaultValue;
                    // The key is the value converted to Int64 as text, so an enum member with
                    // underlying value 3 becomes "3". GetPredicate parses it back with
                    // Convert.ToInt64, and a repeated value would make Add throw into the catch
                    // below.
                    _options.Add(Convert.ToInt64(numVal).ToString(), o);
                }
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Failed to initialize predictor");
                throw SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.GENERAL_EXCEPTION);
            }
        }

        #region IPredicator Members

        public IDictionary<string, Option> Options
        {
            get { return _options; }
        }

        public bool NeedLocalization
        {
            get { return true; }
        }

        /// <summary>
        /// There is no try around Convert.ToBoolean here, so an unparsable InputValue throws out of
        /// the method. Keys go into the set as Int64 values, and even a single selection uses the
        /// set predicate.
        /// </summary>
        public Caltavex.Utils.DB.IPredicate GetPredicate()
        {
            ArrayList selectedList = new ArrayList(_options.Count);
            foreach(string key in _options.Keys)
            {
                if (Convert.ToBoolean(_options[key].InputValue))
                {
                    selectedList.Add(_builder.Value(Convert.ToInt64(key)));
                }
            }

            // With nothing ticked the caller gets null instead of a predicate that never holds.
            if (selectedList.Count == 0)
                return null;

            return Caltavex.Utils.DB.PredicateUtils.CreateInSetPredicate(_builder, _columnName, selectedList);
        }

        public IDictionary<string, Option> GetSelectedOptions()
        {
            IDictionary<string, Option> retVal = new Dictionary<string, Option>();


            bool isSelected;
            foreach (string key in _options.Keys)
            {
                isSelected = false;
                try
                {
                    isSelected = Convert.ToBoolean(_options[key].InputValue);
                }
                catch { }
                if (isSelected)
                {
                    retVal.Add(key, _options[key]);
                }
            }

            return retVal;
        }

        #endregion
    }

    /// <summary>
    /// Holds one option: the text or localization key shown for it, and its input value, which the
    /// predicators read as a boolean selection flag.
    /// </summary>
    public class Option
    {
        string _displayTextKey;
        object _inputValue;

        public string DisplayTextKey
        {
            get { return _displayTextKey; }
            set { _displayTextKey = value; }
        }
        public object InputValue
        {
            get { return _inputValue; }
            set { _inputValue = value; }
        }
    }
}
