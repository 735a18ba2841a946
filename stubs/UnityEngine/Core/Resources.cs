// Stand-in for UnityEngine.Resources and Object.Instantiate's copying (no engine here): text and data assets from the game's Resources folder, blank placeholders for prefabs and art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path from a Resources folder beside the program and caches each hit under
    /// its type and path: files become TextAssets, .json files fill ScriptableObjects and prefab
    /// fields, and prefabs are built as blank GameObjects carrying the script of their name. Cloner
    /// copies a GameObject tree component by component, then copies serialized fields with
    /// references remapped into the copy, holding activation until the whole copy is done.
    /// </summary>
    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> behaviourTypes = new Dictionary<string, Type>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            asset = Find(path, type);
            if (asset != null)
            {
                cache[key] = asset;
            }
            return asset;
        }

        /// <summary>
        /// This loads at once and returns a request that is already done, whereas Unity's
        /// ResourceRequest loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }

        /// <summary>
        /// This unloads nothing and returns an operation that is already done, unlike Unity, which
        /// frees unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        private static string LastPart(string path)
        {
            return path.Split('/').Last();
        }

        private static string FileOf(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = LastPart(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        private static Object Find(string path, Type type)
        {
            string file = FileOf(path);
            string name = LastPart(path);
            if (file != null && Path.GetExtension(file) == ".shadervariants" && type.IsAssignableFrom(typeof(ShaderVariantCollection)))
            {
                return BlankAsset(typeof(ShaderVariantCollection), name);
            }
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
            {
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string json = Path.Combine(Root, path + ".json");
                return File.Exists(json) && !type.IsAbstract ? LoadScriptableObject(type, File.ReadAllText(json), name) : null;
            }
            if (type == typeof(Object))
            {
                // Nothing under a data folder; elsewhere a prefab.
                string folder = Path.GetDirectoryName(path);
                return !string.IsNullOrEmpty(folder) && Directory.Exists(Path.Combine(Root, folder)) ? null : Prefab(path, BehaviourNamed(name));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefab(path, type == typeof(GameObject) ? BehaviourNamed(name) : type);
                return type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            // Any other type gets a new blank object even when no file lies behind the path,
            // whereas Unity returns null for a path that holds no asset.
            return BlankAsset(type, name);
        }

        // A blank piece of art (sprite, texture, sound, material, font, ...): none ships with the game.
        internal static Object BlankAsset(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // A prefab stands here as a blank object named after it, carrying the game's script of that name; what the
        // prefab sets on that script comes from <path>.prefab.json where the game needs it ("script" names the script
        // of a prefab named otherwise; parts named there are child objects of the prefab).
        private static GameObject Prefab(string path, Type component)
        {
            var prefab = new GameObject(LastPart(path), true);
            Transform.ReplaceWithRect(prefab);
            string json = Path.Combine(Root, path + ".prefab.json");
            JsonData data = File.Exists(json) ? JsonMapper.ToObject(File.ReadAllText(json)) : null;
            if ((component == null || component.IsAbstract) && data != null && data.ContainsKey("script"))
            {
                component = BehaviourNamed((string)data["script"]);
            }
            if (component != null && !component.IsAbstract)
            {
                Component script = prefab.AddComponent(component);
                if (data != null)
                {
                    SetFields(script, data, prefab);
                }
            }
            SerializedFields.FillPrefab(prefab);
            return prefab;
        }

        private static Type BehaviourNamed(string name)
        {
            Type type;
            if (!behaviourTypes.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType);
                behaviourTypes[name] = type;
            }
            return type;
        }

        private static ScriptableObject LoadScriptableObject(Type type, string json, string name)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = name;
            SetFields(so, JsonMapper.ToObject(json));
            SerializedFields.FillDefaults(so);
            so.Wake();
            return so;
        }

        private static void SetFields(object target, JsonData data, GameObject prefab = null)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                if (data.IsObject && data.ContainsKey(f.Name))
                {
                    f.SetValue(target, FromJson(data[f.Name], f.FieldType, prefab));
                }
            }
        }

        // A value of a data asset: references to other assets are given as their resource paths.
        private static object FromJson(JsonData value, Type type, GameObject prefab = null)
        {
            if (value == null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return value.IsString ? (string)value : value.ToJson();
            }
            if (type.IsEnum)
            {
                return value.IsString ? Enum.Parse(type, (string)value) : Enum.ToObject(type, (int)value);
            }
            if (type == typeof(bool))
            {
                return (bool)value;
            }
            if (type.IsPrimitive)
            {
                double number = value.IsInt ? (int)value : value.IsLong ? (long)value : (double)value;
                return Convert.ChangeType(number, type);
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface && prefab != null)
            {
                // A part of an interface or abstract script's type is the part carrying the listed script that derives from it.
                bool part = prefab != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface);
                return part ? PrefabPart(value, type, prefab) : Load((string)value, type);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, value.Count);
                for (int i = 0; i < value.Count; i++)
                {
                    array.SetValue(FromJson(value[i], element, prefab), i);
                }
                return array;
            }
            object result = Activator.CreateInstance(type);
            if (result is IDictionary dictionary)
            {
                Type[] args = DictionaryArgs(type);
                foreach (string key in value.Keys)
                {
                    object k = args[0].IsEnum ? Enum.Parse(args[0], key) : Convert.ChangeType(key, args[0]);
                    dictionary[k] = FromJson(value[key], args[1], prefab);
                }
                return result;
            }
            if (result is IList list)
            {
                Type element = type.GetGenericArguments()[0];
                for (int i = 0; i < value.Count; i++)
                {
                    list.Add(FromJson(value[i], element, prefab));
                }
                return result;
            }
            SetFields(result, value, prefab);
            return result;
        }

        // A part of a prefab: its name, or {"name": ..., "components": [script names], "children": [parts]} and what
        // the part's own script sets (its fields by name), or the path of one made under another part ("Page/Part").
        private static Object PrefabPart(JsonData value, Type type, GameObject prefab)
        {
            if (value.IsString && ((string)value).Contains("/"))
            {
                // A path: the part made earlier under another part.
                Transform found = prefab.transform.Find((string)value);
                return type == typeof(GameObject) ? (Object)found.gameObject : found.GetComponent(type);
            }
            if (value.IsString)
            {
                return SerializedFields.Part(type, (string)value, prefab);
            }
            // A listed component that derives from the field's type is the part's own script.
            Type own = value.ContainsKey("components") ? value["components"].Cast<JsonData>()
                .Select(c => BehaviourNamed((string)c)).FirstOrDefault(t => t != null && type.IsAssignableFrom(t)) : null;
            Object part = SerializedFields.Part(own ?? type, (string)value["name"], prefab);
            GameObject go = part as GameObject ?? ((Component)part).gameObject;
            if (part is MonoBehaviour script)
            {
                SetFields(script, value, go);
            }
            if (value.ContainsKey("components"))
            {
                foreach (JsonData component in value["components"])
                {
                    Type added = BehaviourNamed((string)component) ?? typeof(Object).Assembly.GetTypes()
                        .FirstOrDefault(t => t.Name == (string)component && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                    if (added != null && go.GetComponent(added) == null)
                    {
                        go.AddComponent(added);
                        SerializedFields.FillPrefab(go);
                    }
                }
            }
            if (value.ContainsKey("children"))
            {
                foreach (JsonData child in value["children"])
                {
                    PrefabPart(child, typeof(GameObject), go);
                }
            }
            return part;
        }

        private static Type[] DictionaryArgs(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    return t.GetGenericArguments();
                }
            }
            return new[] { typeof(string), typeof(object) };
        }
    }

    // What Object.Instantiate does: copies a GameObject with its children and components, or an asset.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Wake();
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            Lifecycle.holdDepth++;
            try
            {
                root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    root.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Lifecycle.holdDepth--;
            }
            Lifecycle.ActivateTree(new[] { root });
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            if (source.transform is RectTransform rect)
            {
                Transform.ReplaceWithRect(copy);
                var copyRect = (RectTransform)copy.transform;
                copyRect.anchorMin = rect.anchorMin;
                copyRect.anchorMax = rect.anchorMax;
                copyRect.pivot = rect.pivot;
                copyRect.sizeDelta = rect.sizeDelta;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copy.layer = source.layer;
            copy.tag = source.tag;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Game scripts keep their serialized fields; the stand-in's own components keep all their state.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !standIn)
                    {
                        continue;
                    }
                    if (standIn || SerializedFields.Of(t).Contains(f))
                    {
                        f.SetValue(to, SerializedFields.Copy(f.GetValue(from), map));
                    }
                }
            }
        }
    }
}
