// Stand-in for UnityEngine's JsonUtility (no engine here): Unity's serializer rules by reflection (public and [SerializeField] fields, never properties; primitives, strings, enums as numbers, arrays, List<T>, [Serializable] classes and structs), parsing with LitJson.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using LitJson;

namespace UnityEngine
{
    public class JsonUtility
    {
        // A new T (its constructor runs) with the fields the JSON names overwritten; fields it leaves out keep their value.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            JsonData data = JsonMapper.ToObject(json);
            if (data == null || !data.IsObject)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            // Unity throws here when T is a UnityEngine.Object type. This stub creates any T with
            // Activator instead.
            object target = Activator.CreateInstance(typeof(T), true);
            ReadFields(data, target);
            return (T)target;
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder json = new StringBuilder();
            WriteFields(json, obj, prettyPrint, 0);
            return json.ToString();
        }

        // Unity's order: base class fields first, each class in declaration order.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                // No arrays of arrays or lists of lists.
                return ElementType(element) == null && IsSerializableType(element);
            }
            // Object references, dictionaries and other generic types, and .NET's own types (DateTime, ...) are left out.
            return type.IsDefined(typeof(SerializableAttribute), false)
                && !type.IsAbstract
                && !type.IsInterface
                && !type.IsGenericType
                && !typeof(Object).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly;
        }

        // The element type of a one-dimensional array or a List<T>; null for anything else.
        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static void ReadFields(JsonData data, object target)
        {
            IDictionary members = data;
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (!members.Contains(field.Name))
                {
                    continue;
                }
                object value;
                if (TryRead(data[field.Name], field.FieldType, out value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        // Converts a JSON value to the type; false (nothing to set) for null or a value of the wrong kind.
        private static bool TryRead(JsonData data, Type type, out object value)
        {
            value = null;
            if (data == null)
            {
                return false;
            }
            if (type == typeof(string))
            {
                if (!data.IsString)
                {
                    return false;
                }
                value = (string)data;
                return true;
            }
            if (type == typeof(bool))
            {
                if (!data.IsBoolean)
                {
                    return false;
                }
                value = (bool)data;
                return true;
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                object number;
                if (data.IsInt)
                {
                    number = (int)data;
                }
                else if (data.IsLong)
                {
                    number = (long)data;
                }
                else if (data.IsDouble)
                {
                    number = (double)data;
                }
                else
                {
                    return false;
                }
                value = type.IsEnum
                    ? Enum.ToObject(type, Convert.ToInt64(number, CultureInfo.InvariantCulture))
                    : Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                return true;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                if (!data.IsArray)
                {
                    return false;
                }
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                for (int i = 0; i < data.Count; i++)
                {
                    object item;
                    if (!TryRead(data[i], element, out item))
                    {
                        item = element.IsValueType ? Activator.CreateInstance(element) : null;
                    }
                    items.Add(item);
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    items.CopyTo(array, 0);
                    value = array;
                }
                else
                {
                    value = items;
                }
                return true;
            }
            if (!data.IsObject)
            {
                return false;
            }
            value = Activator.CreateInstance(type, true);
            ReadFields(data, value);
            return true;
        }

        private static void WriteFields(StringBuilder json, object obj, bool pretty, int depth)
        {
            List<FieldInfo> fields = SerializedFields(obj.GetType());
            if (fields.Count == 0)
            {
                json.Append("{}");
                return;
            }
            json.Append('{');
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0)
                {
                    json.Append(',');
                }
                NewLine(json, pretty, depth + 1);
                WriteString(json, fields[i].Name);
                json.Append(pretty ? ": " : ":");
                WriteValue(json, fields[i].FieldType, fields[i].GetValue(obj), pretty, depth + 1);
            }
            NewLine(json, pretty, depth);
            json.Append('}');
        }

        // As Unity writes them: a null string as "", a null array or list as [], a null object as a new one.
        private static void WriteValue(StringBuilder json, Type type, object value, bool pretty, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(json, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                json.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                string number = ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
                json.Append(number);
                if (number.IndexOfAny(new char[] { '.', 'E', 'N', 'I' }) < 0)
                {
                    json.Append(".0");
                }
            }
            else if (type == typeof(char))
            {
                json.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                object number = type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type)) : value;
                json.Append(((IFormattable)number).ToString(null, CultureInfo.InvariantCulture));
            }
            else if (ElementType(type) != null)
            {
                WriteItems(json, ElementType(type), (IList)value, pretty, depth);
            }
            else
            {
                WriteFields(json, value ?? Activator.CreateInstance(type, true), pretty, depth);
            }
        }

        private static void WriteItems(StringBuilder json, Type element, IList items, bool pretty, int depth)
        {
            if (items == null || items.Count == 0)
            {
                json.Append("[]");
                return;
            }
            json.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    json.Append(',');
                }
                NewLine(json, pretty, depth + 1);
                // As Unity does, a null object in a list is replaced by the new one it writes (SaveManager.SaveQuests relies on it).
                if (items[i] == null && element.IsClass && element != typeof(string))
                {
                    items[i] = Activator.CreateInstance(element, true);
                }
                WriteValue(json, element, items[i], pretty, depth + 1);
            }
            NewLine(json, pretty, depth);
            json.Append(']');
        }

        private static void NewLine(StringBuilder json, bool pretty, int depth)
        {
            if (pretty)
            {
                json.Append('\n');
                json.Append(' ', depth * 4);
            }
        }

        private static void WriteString(StringBuilder json, string text)
        {
            json.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': json.Append("\\\""); break;
                    case '\\': json.Append("\\\\"); break;
                    case '\n': json.Append("\\n"); break;
                    case '\r': json.Append("\\r"); break;
                    case '\t': json.Append("\\t"); break;
                    case '\b': json.Append("\\b"); break;
                    case '\f': json.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            json.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            json.Append(c);
                        }
                        break;
                }
            }
            json.Append('"');
        }
    }
}
