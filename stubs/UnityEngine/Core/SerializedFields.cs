// Stand-in for what Unity's serializer gives a scene or prefab (no engine, no scenes here): Unity's defaults and blank placeholders for unset serialized fields, and copies of them for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds the fields Unity would serialize on a type and caches them. It then fills unset ones
    /// on scene roots, prefabs and data assets, recursing into serializable classes up to MaxDepth
    /// levels. A Context lists the components that reference fields point at first, and Copy remaps
    /// references through the Instantiate map.
    /// </summary>
    internal static class SerializedFields
    {
        private const int MaxDepth = 5;
        private static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static FieldInfo[] Of(Type type)
        {
            FieldInfo[] fields;
            if (fieldsByType.TryGetValue(type, out fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType.IsInterface || f.FieldType.IsPointer)
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldsByType[type] = fields;
            return fields;
        }

        private sealed class Context
        {
            public List<Component> RootComponents = new List<Component>();
            public bool Placeholders = true;
        }

        internal static void FillScene(List<GameObject> roots)
        {
            var context = new Context();
            context.RootComponents = roots.SelectMany(r => r.components).Where(c => !(c is Transform)).ToList();
            foreach (Component c in context.RootComponents.ToList())
            {
                Fill(c, c.gameObject, context, 0);
            }
        }

        internal static void FillPrefab(GameObject prefab)
        {
            var context = PrefabContext(prefab);
            foreach (Component c in prefab.components.Where(c => !(c is Transform)).ToList())
            {
                Fill(c, prefab, context, 0);
            }
        }

        // Unity's defaults for a data asset: "" strings, empty lists and arrays, new serializable classes; references stay as set.
        internal static void FillDefaults(object target)
        {
            Fill(target, null, new Context { Placeholders = false }, 0);
        }

        private static void Fill(object target, GameObject owner, Context context, int depth)
        {
            foreach (FieldInfo f in Of(target.GetType()))
            {
                object value = f.GetValue(target);
                object filled = DefaultFor(f.FieldType, f.Name, value, owner, context, depth);
                if (!ReferenceEquals(filled, value))
                {
                    f.SetValue(target, filled);
                }
            }
        }

        private static object DefaultFor(Type type, string fieldName, object value, GameObject owner, Context context, int depth)
        {
            if (type == typeof(string))
            {
                return value ?? "";
            }
            if (type.IsArray)
            {
                return value ?? Array.CreateInstance(type.GetElementType(), 0);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!ReferenceEquals(value, null) || !context.Placeholders)
                {
                    return value;
                }
                // Unity leaves an unassigned reference null. Here it gets a matching root
                // component, a new child object carrying the component, a loaded or new
                // ScriptableObject, or a blank asset.
                return Placeholder(type, fieldName, owner, context, depth);
            }
            if (type.IsClass && (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)))
            {
                value = value ?? (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type));
                // Unity does not serialize dictionaries; here an empty one keyed by an enum gets
                // an entry for each enum value.
                if (value is IDictionary dictionary && dictionary.Count == 0 && context.Placeholders)
                {
                    FillByEnumKeys(dictionary, fieldName, owner, context, depth);
                }
                return value;
            }
            if (type.IsClass && type.IsSerializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && type.Assembly != typeof(object).Assembly)
            {
                if (value == null)
                {
                    value = Activator.CreateInstance(type);
                }
                if (depth < MaxDepth)
                {
                    Fill(value, owner, context, depth + 1);
                }
                return value;
            }
            return value;
        }

        // A scene's dictionary keyed by an enum (a sprite or prefab per kind) holds an entry for each kind.
        private static void FillByEnumKeys(IDictionary dictionary, string fieldName, GameObject owner, Context context, int depth)
        {
            Type[] args = null;
            for (Type t = dictionary.GetType(); t != null && args == null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    args = t.GetGenericArguments();
                }
            }
            if (args == null || !args[0].IsEnum || depth >= MaxDepth)
            {
                return;
            }
            foreach (object key in Enum.GetValues(args[0]))
            {
                object entry = DefaultFor(args[1], fieldName + "_" + key, null, owner, context, depth + 1);
                if (entry != null && !dictionary.Contains(key))
                {
                    dictionary[key] = entry;
                }
            }
        }

        private static object Placeholder(Type type, string fieldName, GameObject owner, Context context, int depth)
        {
            Component root = context.RootComponents.FirstOrDefault(c => type.IsInstanceOfType(c));
            if (root != null)
            {
                return root;
            }
            if (type == typeof(Object) || depth >= MaxDepth)
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return Child(fieldName, owner).gameObject;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return Child(fieldName, owner);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.ContainsGenericParameters)
                {
                    return null;
                }
                GameObject go = Child(fieldName, owner).gameObject;
                Component component = go.AddComponent(type);
                foreach (Component c in go.components.Where(c => !(c is Transform)).ToList())
                {
                    Fill(c, go, context, depth + 1);
                }
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Resources.Load(type.Name, type) ?? ScriptableObject.CreateInstance(type);
            }
            return Resources.BlankAsset(type, fieldName);
        }

        // A named part of a prefab: a child object carrying the component, filled like the rest.
        internal static Object Part(Type type, string name, GameObject owner)
        {
            Context context = PrefabContext(owner);
            context.RootComponents.RemoveAll(type.IsInstanceOfType);
            return (Object)Placeholder(type, name, owner, context, 0);
        }

        // As in a scene, a field of a prefab's part whose type is one of the part's own components or of the prefab's
        // points at it.
        private static Context PrefabContext(GameObject part)
        {
            return new Context { RootComponents = part.components.Concat(part.transform.root.gameObject.components).Where(c => !(c is Transform)).Distinct().ToList() };
        }

        private static Transform Child(string name, GameObject owner)
        {
            var go = new GameObject(name, owner != null && owner.isAsset);
            Transform.ReplaceWithRect(go);
            if (owner != null)
            {
                go.transform.SetParent(owner.transform, false);
            }
            return go.transform;
        }

        // A copy of a serialized value for Instantiate: references inside the copied hierarchy point at the copies.
        internal static object Copy(object value, Dictionary<Object, Object> map, int depth = 0)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string || depth > 10)
            {
                return value;
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                }
                return result;
            }
            if (type.GetConstructor(Type.EmptyTypes) == null)
            {
                return value;
            }
            if (value is IList list && type.IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    result.Add(Copy(item, map, depth + 1));
                }
                return result;
            }
            if (value is IDictionary dictionary)
            {
                var result = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    result[entry.Key] = Copy(entry.Value, map, depth + 1);
                }
                return result;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                object result = Activator.CreateInstance(type);
                foreach (FieldInfo f in Of(type))
                {
                    f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
                }
                return result;
            }
            return value;
        }
    }
}
