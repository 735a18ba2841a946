// Stand-in for UnityEngine.SceneManagement (no engine here): loads the scenes of the host's scene table, Single or Additive, sync or async.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps the loaded scenes as SceneData records looked up by a numeric handle, with a separate
    /// record for objects kept across loads. Every load, sync or async, is queued on
    /// Engine.sceneLoads as an AsyncOperation. Scenes.Load then unloads old scenes in Single mode
    /// and builds root objects from the scene table with waking held back. It fills their fields,
    /// and only then activates them and sends OnLevelWasLoaded.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        internal SceneData Data
        {
            get { return Scenes.ByHandle(handle); }
        }

        public string name
        {
            get { return Data == null ? null : Data.Name; }
        }

        public int buildIndex
        {
            get { return Data == null ? -1 : Data.BuildIndex; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.Loaded; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return Data == null ? new GameObject[0] : Data.Roots.ToArray();
        }
    }

    public class SceneManager
    {
        public static int sceneCountInBuildSettings
        {
            get { return Engine.SceneTable.Count; }
        }

        public static Scene GetActiveScene()
        {
            return Scenes.Active == null ? default(Scene) : Scenes.Active.Handle;
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = Scenes.Loaded.FirstOrDefault(s => s.Name == name);
            return data == null ? default(Scene) : data.Handle;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            SceneData data = Scenes.Loaded.FirstOrDefault(s => s.BuildIndex == buildIndex);
            return data == null ? default(Scene) : data.Handle;
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = scene.Data;
            if (data == null || !data.Loaded || data == Scenes.DontDestroy)
            {
                return false;
            }
            Scenes.Active = data;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadScene(Scenes.IndexOf(sceneName), mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            AsyncOperation op = LoadSceneAsync(sceneBuildIndex, mode);
            if (op != null)
            {
                op.immediate = true;
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(Scenes.IndexOf(sceneName), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.SceneTable.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation(() => Scenes.Load(sceneBuildIndex, mode));
            Engine.sceneLoads.Add(op);
            return op;
        }

        public static bool UnloadScene(string sceneName)
        {
            SceneData data = Scenes.Loaded.FirstOrDefault(s => s.Name == sceneName);
            if (data == null)
            {
                return false;
            }
            Scenes.Unload(data);
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // This returns quietly for a child object or a scene with no data, where Unity raises
            // an error.
            if (scene.Data == null || go.transform.parent != null)
            {
                return;
            }
            Scenes.RemoveRoot(go);
            Scenes.AddRoot(go, scene.Data);
        }
    }
}

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex;
        public bool Loaded = true;
        public readonly List<GameObject> Roots = new List<GameObject>();
        public Scene Handle;
    }

    // The loaded scenes and their root objects.
    internal static class Scenes
    {
        private static int nextHandle = 1;
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData Active;
        internal static SceneData DontDestroy;

        internal static SceneData ByHandle(int handle)
        {
            if (handle == 0)
            {
                return null;
            }
            return Loaded.FirstOrDefault(s => s.Handle.handle == handle) ?? (DontDestroy != null && DontDestroy.Handle.handle == handle ? DontDestroy : null);
        }

        internal static int IndexOf(string sceneName)
        {
            for (int i = 0; i < Engine.SceneTable.Count; i++)
            {
                if (Engine.SceneTable[i].Name == sceneName)
                {
                    return i;
                }
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        private static SceneData Make(string name, int buildIndex)
        {
            var data = new SceneData { Name = name, BuildIndex = buildIndex };
            data.Handle = new Scene(nextHandle++);
            return data;
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (scene == null)
            {
                scene = Active = Make("Untitled", -1);
                Loaded.Add(scene);
            }
            go.sceneData = scene;
            scene.Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.sceneData != null)
            {
                go.sceneData.Roots.Remove(go);
                go.sceneData = null;
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (DontDestroy == null)
            {
                DontDestroy = Make("DontDestroyOnLoad", -1);
            }
            RemoveRoot(go);
            AddRoot(go, DontDestroy);
        }

        internal static IEnumerable<GameObject> AllRoots()
        {
            IEnumerable<SceneData> scenes = DontDestroy == null ? Loaded : Loaded.Concat(new[] { DontDestroy });
            return scenes.SelectMany(s => s.Roots).ToList();
        }

        internal static IEnumerable<GameObject> AllLiveObjects()
        {
            return AllRoots().SelectMany(Lifecycle.Walk).Where(go => !go.destroyed);
        }

        internal static void Clear()
        {
            Loaded.Clear();
            Active = null;
            DontDestroy = null;
        }

        internal static void Unload(SceneData data)
        {
            foreach (GameObject root in data.Roots.ToList())
            {
                Engine.DestroyNow(root);
            }
            data.Loaded = false;
            Loaded.Remove(data);
            if (Active == data)
            {
                Active = Loaded.FirstOrDefault();
            }
        }

        // Makes the scene's root objects, fills what the scene would have set, then wakes them.
        internal static void Load(int buildIndex, LoadSceneMode mode)
        {
            SceneContent content = Engine.SceneTable[buildIndex];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in Loaded.ToList())
                {
                    Unload(old);
                }
                Time.levelLoadTime = Time.time;
            }
            SceneData scene = Make(content.Name, buildIndex);
            Loaded.Add(scene);
            SceneData previousActive = Active;
            Active = scene;
            var roots = new List<GameObject>();
            Lifecycle.holdDepth++;
            try
            {
                foreach (Type[] root in content.Roots)
                {
                    var go = new GameObject(root[0].Name);
                    foreach (Type type in root)
                    {
                        go.AddComponent(type);
                    }
                    roots.Add(go);
                }
                SerializedFields.FillScene(roots);
                if (content.Settings != null)
                {
                    content.Settings(roots.ToArray());
                }
            }
            finally
            {
                Lifecycle.holdDepth--;
            }
            if (mode == LoadSceneMode.Additive && previousActive != null && previousActive.Loaded)
            {
                Active = previousActive;
            }
            Debug.Log("Scene '" + content.Name + "' loaded (" + mode + ")");
            Lifecycle.ActivateTree(roots);
            Lifecycle.SendToAll("OnLevelWasLoaded", buildIndex);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private readonly Action complete;
        internal bool immediate;
        private bool done;

        internal AsyncOperation(Action complete)
        {
            this.complete = complete;
        }

        internal AsyncOperation()
        {
            done = true;
            progress = 1f;
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// This is stored only and nothing here reads it, whereas Unity uses it to order pending
        /// loads.
        /// </summary>
        public int priority { get; set; }

        // One frame of loading: progress reaches 0.9, then the scene activates once allowed.
        internal void Tick()
        {
            if (done)
            {
                return;
            }
            // Progress rises in fixed steps of 0.3 per tick, going 0 → 0.3 → 0.6 → 0.9 (clamped),
            // so activation comes on the fourth tick at the earliest. A load marked immediate
            // skips the steps.
            if (!immediate && progress < 0.9f)
            {
                progress = Mathf.Min(0.9f, progress + 0.3f);
                return;
            }
            if (!allowSceneActivation && !immediate)
            {
                return;
            }
            progress = 1f;
            done = true;
            complete();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; }
    }
}
