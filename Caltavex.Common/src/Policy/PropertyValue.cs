using System;
using System.Globalization;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The value of a security policy property. Its text form is "kind:value", e.g.
    /// "Boolean:True" or "TimeSpan:36000000000"; an enumeration value is kept with its type name.
    /// </summary>
    [Serializable]
    public abstract class PropertyValue
    {
        /// <summary>The kind of the value.</summary>
        public abstract PropertyValueTypes PropertyValueType { get; }

        /// <summary>The value part of the text form.</summary>
        protected abstract string ValueText_ { get; }

        /// <summary>The text form "kind:value".</summary>
        public override string ToString()
        {
            return PropertyValueType + ":" + ValueText_;
        }

        /// <summary>Reads the text form written by <see cref="ToString"/>.</summary>
        public static PropertyValue Parse(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            int colon = text.IndexOf(':');
            string value = colon < 0 ? string.Empty : text.Substring(colon + 1);
            switch ((PropertyValueTypes)Enum.Parse(typeof(PropertyValueTypes), colon < 0 ? text : text.Substring(0, colon)))
            {
                case PropertyValueTypes.Boolean:
                    return new BooleanPropertyValue(Boolean.Parse(value));
                case PropertyValueTypes.TimeSpan:
                    return new TimeSpanPropertyValue(new TimeSpan(Int64.Parse(value, CultureInfo.InvariantCulture)));
                case PropertyValueTypes.Enum:
                    return new EnumPropertyValue(EnumPropertyValue.ParseValue_(value));
                default:
                    return new StringPropertyValue(value);
            }
        }
    }

    /// <summary>A boolean property value.</summary>
    [Serializable]
    public class BooleanPropertyValue : PropertyValue
    {
        private readonly bool value_;

        /// <summary>Creates the value.</summary>
        public BooleanPropertyValue(bool value)
        {
            value_ = value;
        }

        /// <summary>The value.</summary>
        public bool Value
        {
            get { return value_; }
        }

        /// <summary>Always <see cref="PropertyValueTypes.Boolean"/>.</summary>
        public override PropertyValueTypes PropertyValueType
        {
            get { return PropertyValueTypes.Boolean; }
        }

        /// <inheritdoc/>
        protected override string ValueText_
        {
            get { return value_.ToString(); }
        }
    }

    /// <summary>A text property value.</summary>
    [Serializable]
    public class StringPropertyValue : PropertyValue
    {
        private readonly string value_;

        /// <summary>Creates the value.</summary>
        public StringPropertyValue(string value)
        {
            value_ = value ?? string.Empty;
        }

        /// <summary>The value.</summary>
        public string Value
        {
            get { return value_; }
        }

        /// <summary>Always <see cref="PropertyValueTypes.String"/>.</summary>
        public override PropertyValueTypes PropertyValueType
        {
            get { return PropertyValueTypes.String; }
        }

        /// <inheritdoc/>
        protected override string ValueText_
        {
            get { return value_; }
        }
    }

    /// <summary>An enumeration property value.</summary>
    [Serializable]
    public class EnumPropertyValue : PropertyValue
    {
        private readonly Enum value_;

        /// <summary>Creates the value.</summary>
        public EnumPropertyValue(Enum value)
        {
            if (value == null) throw new ArgumentNullException("value");
            value_ = value;
        }

        /// <summary>The value.</summary>
        public Enum Value
        {
            get { return value_; }
        }

        /// <summary>Always <see cref="PropertyValueTypes.Enum"/>.</summary>
        public override PropertyValueTypes PropertyValueType
        {
            get { return PropertyValueTypes.Enum; }
        }

        /// <inheritdoc/>
        protected override string ValueText_
        {
            get { return value_.GetType().AssemblyQualifiedName + "|" + value_; }
        }

        internal static Enum ParseValue_(string text)
        {
            int bar = text.LastIndexOf('|');
            Type type = Type.GetType(text.Substring(0, bar), true);
            return (Enum)Enum.Parse(type, text.Substring(bar + 1));
        }
    }

    /// <summary>A time span property value.</summary>
    [Serializable]
    public class TimeSpanPropertyValue : PropertyValue
    {
        private readonly TimeSpan value_;

        /// <summary>Creates the value.</summary>
        public TimeSpanPropertyValue(TimeSpan value)
        {
            value_ = value;
        }

        /// <summary>The value.</summary>
        public TimeSpan GetTimeSpan()
        {
            return value_;
        }

        /// <summary>
        /// The length of the span's unit in milliseconds: the largest of a day, an hour, a minute
        /// and a second that divides the span, else a millisecond.
        /// </summary>
        public long Units
        {
            get
            {
                long milliseconds = (long)value_.TotalMilliseconds;
                foreach (long unit in new[] { 86400000L, 3600000L, 60000L, 1000L })
                {
                    if (milliseconds % unit == 0)
                    {
                        return unit;
                    }
                }
                return 1;
            }
        }

        /// <summary>The span as a number of <see cref="Units"/>.</summary>
        public long Value
        {
            get { return (long)value_.TotalMilliseconds / Units; }
        }

        /// <summary>Always <see cref="PropertyValueTypes.TimeSpan"/>.</summary>
        public override PropertyValueTypes PropertyValueType
        {
            get { return PropertyValueTypes.TimeSpan; }
        }

        /// <inheritdoc/>
        protected override string ValueText_
        {
            get { return value_.Ticks.ToString(CultureInfo.InvariantCulture); }
        }
    }
}
