using System.Text;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Base of values: holds the value, and a subclass says how it is written as SQL text.
    /// </summary>
    public abstract class BaseValue : IValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        protected object value_;

        /// <summary>
        /// A value holding the given object.
        /// </summary>
        protected BaseValue(object value)
        {
            value_ = value;
        }

        /// <summary>
        /// The value itself.
        /// </summary>
        public object Value
        {
            get { return value_; }
            set { value_ = value; }
        }

        /// <summary>
        /// Appends the value as SQL text.
        /// </summary>
        public abstract void ToString(StringBuilder sql);

        /// <summary>
        /// The value as SQL text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sql = new StringBuilder();
            ToString(sql);
            return sql.ToString();
        }
    }
}
