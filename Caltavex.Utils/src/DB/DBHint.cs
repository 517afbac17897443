namespace Caltavex.Utils.DB
{
    /// <summary>
    /// An optimisation hint given with a select or a value, meant for one provider (or All).
    /// A hint never changes a result: a provider that has no use for it leaves it out.
    /// </summary>
    public class DBHint
    {
        /// <summary>
        /// The hints.
        /// </summary>
        public enum Hints
        {
            /// <summary>The rows are read in the order of the value's column.</summary>
            Sorted,
            /// <summary>A string value is sent as non-Unicode text.</summary>
            UseNonUnicodeString,
            /// <summary>The number of readers of the query.</summary>
            NumberOfReaders,
        }

        private readonly DBProviders provider_;
        internal readonly Hints Hint;
        internal readonly string Value;

        private DBHint(DBProviders provider, Hints hint, string value)
        {
            provider_ = provider;
            Hint = hint;
            Value = value;
        }

        /// <summary>
        /// A hint with its value for the given provider.
        /// </summary>
        public static DBHint CreateWithValue(DBProviders provider, Hints hint, string value)
        {
            return new DBHint(provider, hint, value);
        }

        internal bool AppliesTo(DBProviders provider)
        {
            return provider_ == DBProviders.All || provider_ == provider
                || (provider_ == DBProviders.SQL_SERVER2005 && provider == DBProviders.MSSql);
        }
    }
}
