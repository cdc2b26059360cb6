// Replacement for the engine's utility library (CommonLang.Property, CommonLang.Annotation): attributes, reflection walks and text parsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CommonLang.Annotation;

namespace CommonLang.Property
{
    public class DescAttribute : Attribute
    {
        public readonly string Desc;
        public readonly string Category;

        public DescAttribute(string desc) : this(desc, null)
        {
        }

        public DescAttribute(string desc, string category)
        {
            Desc = desc;
            Category = category;
        }
    }

    public static class PropertyUtil
    {
        public static T GetAttribute<T>(MemberInfo member) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(member, typeof(T));
        }

        /// <summary>
        /// Walks root's public fields through nested objects, lists, arrays and dictionary values,
        /// and adds each field tagged A with its owner and value.
        /// </summary>
        public static void CollectFieldAttributeValuesGeneric<A, V>(object root, List<TFieldAttributeValue<A, V>> result) where A : Attribute
        {
            Collect(root, result, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        private static void Collect<A, V>(object obj, List<TFieldAttributeValue<A, V>> result, HashSet<object> visited) where A : Attribute
        {
            Type type = obj == null ? null : obj.GetType();
            if (obj == null || type.IsPrimitive || type.IsEnum || obj is string || !visited.Add(obj))
                return;
            if (obj is IDictionary)
            {
                foreach (object value in ((IDictionary)obj).Values)
                    Collect(value, result, visited);
                return;
            }
            if (obj is IEnumerable)
            {
                foreach (object value in (IEnumerable)obj)
                    Collect(value, result, visited);
                return;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(obj);
                A attr = GetAttribute<A>(field);
                if (attr != null)
                    result.Add(new TFieldAttributeValue<A, V>(obj, field, attr, (V)value));
                Collect(value, result, visited);
            }
        }
    }

    public static class Parser
    {
        /// <summary>
        /// Parses int, float, bool, string, enums by name or number, and int lists or arrays from
        /// comma-separated text. Returns null when the text does not parse.
        /// </summary>
        public static object StringToObject(string text, Type type)
        {
            text = text.Trim();
            if (type == typeof(string))
                return text;
            if (type == typeof(List<int>) || type == typeof(int[]))
            {
                List<int> list = new List<int>();
                foreach (string part in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    object value = StringToObject(part, typeof(int));
                    if (value == null)
                        return null;
                    list.Add((int)value);
                }
                return type.IsArray ? (object)list.ToArray() : list;
            }
            if (type.IsEnum)
            {
                object value;
                return Enum.TryParse(type, text, true, out value) ? value : null;
            }
            try
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes what StringToObject reads back.
        /// </summary>
        public static string ObjectToString(object value)
        {
            if (value is IEnumerable && !(value is string))
                return string.Join(",", ((IEnumerable)value).Cast<object>().Select(ObjectToString));
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

namespace CommonLang.Annotation
{
    public class TFieldAttributeValue<A, V>
    {
        public readonly object FieldOwner;
        public readonly FieldInfo Field;
        public readonly A Attribute;
        public readonly V Value;

        public TFieldAttributeValue(object owner, FieldInfo field, A attribute, V value)
        {
            FieldOwner = owner;
            Field = field;
            Attribute = attribute;
            Value = value;
        }
    }
}
