// Stand-in for the Unity player loop (no engine here): the host steps frames of a fixed length; scenes come from the host's scene table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // What one scene of the build holds: its root objects, each given by the component types it carries.
    public sealed class SceneContent
    {
        public SceneContent(string name, params Type[][] roots) : this(name, null, roots)
        {
        }

        // settings: what the scene sets on its objects beyond Unity's defaults, applied before they wake.
        public SceneContent(string name, Action<GameObject[]> settings, params Type[][] roots)
        {
            Name = name;
            Settings = settings;
            Roots = roots;
        }

        public Action<GameObject[]> Settings { get; }

        public string Name { get; }

        public Type[][] Roots { get; }
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<float, Action>> timed = new List<KeyValuePair<float, Action>>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        internal static bool MakingAsset;

        public static IList<SceneContent> SceneTable { get; private set; } = new List<SceneContent>();

        // The project's script execution order (Unity keeps it in the project settings): the scripts of these
        // types get each frame's messages before all others, in this order.
        public static IList<Type> ScriptExecutionOrder { get; private set; } = new List<Type>();

        public static bool QuitRequested { get; internal set; }

        // The names of the loaded scenes, the active one first.
        public static IEnumerable<string> LoadedScenes
        {
            get { return Scenes.Loaded.OrderBy(s => s != Scenes.Active).Select(s => s.Name).ToList(); }
        }

        // Loads build scene 0 of the table, as a player does at start, or the scene of that name, as the editor plays an
        // open scene; false when the table has no such scene.
        public static bool Start(IList<SceneContent> sceneTable, IList<Type> scriptExecutionOrder, string sceneName = null)
        {
            SceneTable = sceneTable;
            ScriptExecutionOrder = scriptExecutionOrder;
            QuitRequested = false;
            int index = sceneName == null ? 0 : Scenes.IndexOf(sceneName);
            if (index < 0)
            {
                return false;
            }
            Scenes.Load(index, UnityEngine.SceneManagement.LoadSceneMode.Single);
            return true;
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            foreach (AsyncOperation op in sceneLoads.ToList())
            {
                op.Tick();
            }
            sceneLoads.RemoveAll(op => op.isDone);
            Lifecycle.RunStarts();
            Lifecycle.SendToAll("FixedUpdate");
            Lifecycle.SendToAll("Update");
            Coroutines.Resume(false);
            RunTimed();
            Lifecycle.SendToAll("LateUpdate");
            RunDestroys();
            Coroutines.Resume(true);
            RunDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        // Runs frames until the condition holds or the time is up; tells whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end || QuitRequested)
                {
                    return false;
                }
                Step();
            }
            return true;
        }

        // Tells every live script that the application gained or lost focus, or was paused.
        public static void SendApplicationFocus(bool focus)
        {
            Lifecycle.SendToAll("OnApplicationFocus", focus);
        }

        public static void SendApplicationPause(bool pause)
        {
            Lifecycle.SendToAll("OnApplicationPause", pause);
        }

        // Ends every scene and script, so that a test can start the game again.
        public static void Shutdown()
        {
            foreach (GameObject root in Scenes.AllRoots().ToList())
            {
                DestroyNow(root);
            }
            Scenes.Clear();
            Coroutines.Clear();
            Lifecycle.startQueue.Clear();
            Lifecycle.live.Clear();
            destroyQueue.Clear();
            timed.Clear();
            sceneLoads.Clear();
            QuitRequested = false;
        }

        // Runs action on the first frame at or after time (animation events).
        internal static void At(float time, Action action)
        {
            timed.Add(new KeyValuePair<float, Action>(time, action));
        }

        private static void RunTimed()
        {
            foreach (KeyValuePair<float, Action> entry in timed.Where(t => t.Key <= Time.time + 0.0001f).ToList())
            {
                timed.Remove(entry);
                try
                {
                    entry.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToList())
            {
                if (entry.Value <= Time.time + 0.0001f)
                {
                    destroyQueue.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToList())
                {
                    Lifecycle.Destroyed(c);
                    c.destroyed = true;
                }
                go.destroyed = true;
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                else
                {
                    Scenes.RemoveRoot(go);
                }
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                Lifecycle.Destroyed(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }
    }
}
