// Stand-in for the part of the Unity engine that sends lifecycle messages (Awake, OnEnable, Start, Update, ...) by name, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        // While a scene or a clone is being put together, lifecycle calls wait until it is whole.
        internal static int holdDepth;
        private static readonly List<GameObject> held = new List<GameObject>();

        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            string key = type.FullName + "." + name + "(" + string.Join(",", args.Select(a => a.FullName)) + ")";
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (found == null && args.Length == 1)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(args[0]));
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        internal static object Call(Component target, MethodInfo method, object[] args = null)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        internal static void Send(Component target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message, Type.EmptyTypes);
            if (method != null)
            {
                object result = Call(target, method);
                if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.destroyed)
                {
                    mb.StartCoroutine(routine);
                }
            }
        }

        internal static void Send(Component target, string message, object arg)
        {
            MethodInfo method = FindMethod(target.GetType(), message, new[] { arg.GetType() });
            if (method != null)
            {
                Call(target, method, new[] { arg });
            }
        }

        internal static void ComponentAdded(Component component)
        {
            var mb = component as Behaviour;
            if (mb == null || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (holdDepth > 0)
            {
                return;
            }
            Activate(mb);
        }

        // Awake, then OnEnable when enabled, then Start before its first Update.
        private static void Activate(Behaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            if (!b.awakeCalled)
            {
                b.awakeCalled = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                if (b is MonoBehaviour mono && !live.Contains(mono))
                {
                    live.Add(mono);
                }
                Send(b, "OnEnable");
                if (!b.startCalled && b is MonoBehaviour m && !startQueue.Contains(m))
                {
                    startQueue.Add(m);
                }
            }
        }

        private static void Deactivate(Behaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                if (b is MonoBehaviour mono)
                {
                    live.Remove(mono);
                }
                Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy || holdDepth > 0)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        internal static void HierarchyActivityChanged(GameObject go, bool wasLive)
        {
            bool isLive = go.activeInHierarchy;
            if (wasLive == isLive)
            {
                return;
            }
            if (holdDepth > 0)
            {
                return;
            }
            foreach (GameObject g in Walk(go))
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (isLive && g.activeInHierarchy)
                    {
                        Activate(b);
                    }
                    else if (!isLive)
                    {
                        Deactivate(b);
                        if (b is MonoBehaviour mb)
                        {
                            Coroutines.StopAll(mb);
                        }
                    }
                }
            }
        }

        // Runs Awake/OnEnable for everything under roots once a scene or a clone is whole.
        // Where a script stands in the project's script execution order: the listed types first, in their order, then
        // all others (a stable sort keeps the others in their own order).
        private static int ExecutionRank(Behaviour b)
        {
            // Every listed type ranks ahead of every unlisted one, while in Unity scripts with a
            // positive execution order run after the scripts left at the default.
            int rank = Engine.ScriptExecutionOrder.IndexOf(b.GetType());
            return rank < 0 ? Engine.ScriptExecutionOrder.Count : rank;
        }

        // The scripts of the tree wake in the project's script execution order, the others in the tree's order.
        internal static void ActivateTree(IEnumerable<GameObject> roots)
        {
            List<Behaviour> behaviours = roots.ToList().SelectMany(Walk).Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in behaviours.OrderBy(ExecutionRank).ToList())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Activate(b);
                }
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject g in Walk(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void Destroyed(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                Deactivate(b);
                if (b.awakeCalled)
                {
                    Send(b, "OnDestroy");
                }
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                startQueue.Remove(mb);
                live.Remove(mb);
            }
        }

        internal static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour mb = startQueue[0];
                startQueue.RemoveAt(0);
                if (mb.destroyed || mb.startCalled || !mb.isActiveAndEnabled)
                {
                    continue;
                }
                mb.startCalled = true;
                Send(mb, "Start");
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in live.OrderBy(ExecutionRank).ToList())
            {
                if (!mb.destroyed && mb.startCalled && mb.isActiveAndEnabled)
                {
                    Send(mb, message);
                }
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in live.ToList())
            {
                if (!mb.destroyed && mb.isActiveAndEnabled)
                {
                    Send(mb, message, arg);
                }
            }
        }
    }
}
