using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace Caltavex.Utils
{
    /// <summary>Type and attribute lookups.</summary>
    public static class ReflectionUtils
    {
        /// <summary>The type <paramref name="typeName"/> of assembly <paramref name="assemblyName"/> (loaded if needed).</summary>
        public static Type GetType(string typeName, string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                return Type.GetType(typeName, true);
            }
            return Assembly.Load(assemblyName).GetType(typeName, true);
        }

        /// <summary>An object of the named type made from its text form.</summary>
        public static object GetTypedObject(string value, string typeName, string assemblyName)
        {
            Type type = GetType(typeName, assemblyName);
            return type.IsEnum ? Enum.Parse(type, value) : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }

        /// <summary>The attribute of <paramref name="attributeType"/> on an enum value; null if none.</summary>
        public static Attribute GetEnumValueAttribute(object enumValue, Type attributeType)
        {
            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            return field == null ? null : Attribute.GetCustomAttribute(field, attributeType);
        }

        /// <summary>Whether an enum value has an attribute of <paramref name="attributeType"/>.</summary>
        public static bool IsAttributeDefined(object enumValue, Type attributeType)
        {
            return GetEnumValueAttribute(enumValue, attributeType) != null;
        }

        /// <summary>The values of an enum except those in <paramref name="hide"/> (given as values or names), each value once (aliases share it).</summary>
        public static IList GetUnhiddenEnumValues(Type enumType, IList hide)
        {
            ArrayList values = new ArrayList();
            foreach (object value in Enum.GetValues(enumType))
            {
                if ((hide == null || (!hide.Contains(value) && !hide.Contains(value.ToString()))) && !values.Contains(value))
                {
                    values.Add(value);
                }
            }
            return values;
        }
    }
}
