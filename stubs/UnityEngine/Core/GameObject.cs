// Stand-in for UnityEngine.GameObject (no engine here): active state, components and hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal SceneData sceneData;
        internal bool isAsset;
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] componentTypes) : this(name, false)
        {
            foreach (Type type in componentTypes)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset || Engine.MakingAsset;
            AttachComponent(new Transform());
            if (!isAsset)
            {
                Scenes.AddRoot(this, Scenes.Active);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept as the layer here, while Unity only accepts layers 0 to 31 and reports
        /// an error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings, whereas
        /// Unity rejects tags that are not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !active)
                {
                    return false;
                }
                Transform parent = transformComponent.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public Scene scene
        {
            get
            {
                GameObject root = transformComponent.root.gameObject;
                return root.sceneData == null ? default(Scene) : root.sceneData.Handle;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasLive = activeInHierarchy;
            active = value;
            Lifecycle.HierarchyActivityChanged(this, wasLive);
        }

        public bool CompareTag(string tagName)
        {
            return tag == tagName;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Only the first type named by each RequireComponent is added here; Unity also adds
            // the second and third types the attribute can name.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = require.m_Type0;
                if (needed != null && GetComponent(needed) == null && !needed.IsAbstract)
                {
                    AddComponent(needed);
                }
            }
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
                {
                    Transform.ReplaceWithRect(this);
                }
                return transformComponent;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            Lifecycle.ComponentAdded(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.owner = this;
            if (component is Transform t)
            {
                if (transformComponent != null)
                {
                    components.Remove(transformComponent);
                }
                transformComponent = t;
                components.Insert(0, t);
            }
            else
            {
                components.Add(component);
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
            {
                return;
            }
            if (go.isAsset && !includeInactive && !go.active)
            {
                return;
            }
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transformComponent.children.ToList())
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }

        /// <summary>
        /// This stub searches the object and every parent whether or not they are active, while
        /// Unity's form without includeInactive only returns components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Messages reach the MonoBehaviours here even when the GameObject is inactive; Unity sends
        /// no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo withArg = Lifecycle.FindMethod(mb.GetType(), methodName, new[] { value == null ? typeof(object) : value.GetType() });
                MethodInfo method = withArg ?? Lifecycle.FindMethod(mb.GetType(), methodName, Type.EmptyTypes);
                if (method == null)
                {
                    continue;
                }
                received = true;
                Lifecycle.Call(mb, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Scenes.AllLiveObjects())
            {
                string path = Transform.PathOf(go.transform);
                if (go.activeInHierarchy && (go.name == name || path == name.TrimStart('/') || path.EndsWith("/" + name.TrimStart('/'))))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Only a base Collider and a Renderer are added here; Unity gives a primitive a
        /// MeshFilter, a MeshRenderer and a collider that fits its shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<Collider>();
            go.AddComponent<Renderer>();
            return go;
        }
    }
}
