// Stand-in for UnityEngine.SceneManagement: scenes are built by builders that the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        internal int Handle => handle;

        SceneManager.SceneData Data => SceneManager.Find(handle);

        public string name => Data?.name;
        public bool isLoaded => Data != null && Data.loaded;
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject g in Engine.AllObjects())
                if (!g.destroyed && g.sceneHandle == handle && g.transform.parent == null) roots.Add(g);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        sealed class PendingOp
        {
            public AsyncOperation op;
            public string load;
            public LoadSceneMode mode;
            public int unload;
        }

        static readonly List<string> registered = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<PendingOp> pending = new List<PendingOp>();
        static SceneData active;
        static SceneData building;
        static SceneData dontDestroy;
        static int nextHandle;

        public static void RegisterScene(string name, Action build)
        {
            if (!registered.Contains(name)) registered.Add(name);
            builders[name] = build;
        }

        internal static void ResetAll()
        {
            registered.Clear();
            builders.Clear();
            scenes.Clear();
            pending.Clear();
            active = building = dontDestroy = null;
        }

        internal static SceneData Find(int handle)
        {
            foreach (SceneData s in scenes) if (s.handle == handle) return s;
            return dontDestroy != null && dontDestroy.handle == handle ? dontDestroy : null;
        }

        internal static int CurrentHandle
        {
            get
            {
                if (building != null) return building.handle;
                if (active == null)
                {
                    active = new SceneData { handle = ++nextHandle, name = "Untitled", buildIndex = -1, loaded = true };
                    scenes.Add(active);
                }
                return active.handle;
            }
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (dontDestroy == null) dontDestroy = new SceneData { handle = ++nextHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            Engine.MoveToScene(root, dontDestroy.handle);
        }

        public static int sceneCount => scenes.Count;

        public static Scene GetSceneAt(int index) => new Scene(scenes[index].handle);

        public static Scene GetActiveScene() => new Scene(CurrentHandleOutsideBuild());

        static int CurrentHandleOutsideBuild()
        {
            var b = building;
            building = null;
            int h = CurrentHandle;
            building = b;
            return h;
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = Find(scene.Handle);
            if (d == null || d == dontDestroy || !d.loaded) return false;
            active = d;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in scenes) if (s.name == name) return new Scene(s.handle);
            return new Scene(0);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.IsValid()) throw new ArgumentException("MoveGameObjectToScene needs a GameObject and a valid scene.");
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            Engine.MoveToScene(go, scene.Handle);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Check(sceneName)) return;
            // Outside a frame the scene is built at once, inside the call, while Unity always
            // finishes a LoadScene call in the next frame.
            if (Engine.inFrame) pending.Add(new PendingOp { load = sceneName, mode = mode });
            else Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Check(sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add(new PendingOp { op = op, load = sceneName, mode = mode });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = Find(scene.Handle);
            // The last loaded scene may be unloaded here, while Unity refuses that and returns
            // null.
            if (d == null || d == dontDestroy) return null;
            var op = new AsyncOperation();
            pending.Add(new PendingOp { op = op, unload = d.handle });
            return op;
        }

        static bool Check(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                PendingOp p = pending[0];
                if (p.op != null && p.load != null && !p.op.allowSceneActivation)
                {
                    p.op.progress = 0.9f;
                    return;
                }
                pending.RemoveAt(0);
                if (p.load != null) Load(p.load, p.mode);
                else Unload(p.unload);
                if (p.op != null)
                {
                    p.op.progress = 1f;
                    p.op.isDone = true;
                }
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in scenes.ToArray()) Unload(s.handle);
                Engine.ResetLevelTime();
            }
            var data = new SceneData { handle = ++nextHandle, name = sceneName, buildIndex = registered.IndexOf(sceneName) };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single || active == null) active = data;
            SceneData previous = building;
            building = data;
            Engine.BeginBatch();
            try
            {
                builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = previous;
                data.loaded = true;
                Engine.EndBatch();
            }
        }

        static void Unload(int handle)
        {
            SceneData d = Find(handle);
            if (d == null) return;
            foreach (GameObject root in new Scene(handle).GetRootGameObjects()) Engine.DestroyNow(root);
            scenes.Remove(d);
            d.loaded = false;
            if (active == d) active = scenes.Count > 0 ? scenes[0] : null;
        }
    }
}
