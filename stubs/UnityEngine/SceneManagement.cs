// Stand-in for the Unity engine: scenes and their loading. The host fills the build list with a
// name and the code that builds each scene's objects. Not the engine itself: no scene files.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public class Scene
    {
        public string name;
        public int buildIndex;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        static readonly List<(AsyncOperation operation, Action action)> pending = new List<(AsyncOperation, Action)>();
        internal static readonly List<Scene> loadedScenes = new List<Scene>();
        internal static Scene building;
        static Scene active;

        /// <summary>
        /// For the host: the next build index, its name and the code that builds its objects.
        /// </summary>
        public static void AddToBuildSettings(string name, Action build)
        {
            buildList.Add((name, build));
        }

        /// <summary>
        /// For the host: loads a scene as the single one at once, as a built game starts.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Load(sceneBuildIndex, LoadSceneMode.Single);
        }

        /// <summary>
        /// The load happens, and the operation is done, on the next frame.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pending.Add((operation, () => Load(sceneBuildIndex, mode)));
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            Scene scene = loadedScenes.FirstOrDefault(s => s.buildIndex == sceneBuildIndex);
            if (scene == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var operation = new AsyncOperation();
            pending.Add((operation, () => Unload(scene)));
            return operation;
        }

        public static Scene GetSceneByName(string name) => loadedScenes.FirstOrDefault(s => s.name == name);

        public static Scene GetActiveScene() => active;

        public static bool SetActiveScene(Scene scene)
        {
            if (scene == null || !loadedScenes.Contains(scene))
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            }
            active = scene;
            return true;
        }

        /// <summary>
        /// The loaded scenes in the order they loaded.
        /// </summary>
        public static IReadOnlyList<Scene> GetLoadedScenes() => loadedScenes;

        // A new object goes to the scene being built, else the active one.
        internal static Scene Target()
        {
            if (building == null && active == null)
            {
                active = new Scene { name = "Untitled", buildIndex = -1 };
                loadedScenes.Add(active);
            }
            return building ?? active;
        }

        // Builds every object first, then wakes them, so each Awake finds the whole scene.
        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                loadedScenes.ToList().ForEach(Unload);
            }
            var scene = new Scene { name = buildList[index].name, buildIndex = index };
            loadedScenes.Add(scene);
            building = scene;
            try
            {
                buildList[index].build();
            }
            finally
            {
                building = null;
            }
            if (active == null)
            {
                active = scene;
            }
            foreach (GameObject root in scene.roots.ToList().Where(r => r.activeSelf))
            {
                Engine.WakeAll(root);
            }
        }

        internal static void Unload(Scene scene)
        {
            scene.roots.ToList().ForEach(Engine.DestroyNow);
            loadedScenes.Remove(scene);
            if (active == scene)
            {
                active = loadedScenes.FirstOrDefault();
            }
        }

        internal static void CompletePending()
        {
            foreach ((AsyncOperation operation, Action action) in pending.ToList())
            {
                pending.Remove((operation, action));
                action();
                operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            buildList.Clear();
            pending.Clear();
            active = null;
        }
    }
}
