// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by the builders the start registered
// (Engine.RegisterScene); LoadScene swaps scenes at the end of the frame and fires sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int handleValue;
        internal string nameValue;

        internal Scene(int handle, string name)
        {
            handleValue = handle;
            nameValue = name;
        }

        public int handle => handleValue;

        public string name => nameValue;

        /// <summary>
        /// This stub builds the path from the scene name, while Unity returns the real path of the
        /// scene asset.
        /// </summary>
        public string path => nameValue == null ? null : "Assets/Scenes/" + nameValue + ".unity";

        public int buildIndex => SceneManager.BuildIndexOf(nameValue);

        public bool isLoaded => handleValue != 0;

        public bool IsValid() => handleValue != 0;

        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.GameObjects)
            {
                if (go && go.transform.parent == null && go.sceneRef.handleValue == handleValue)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.handleValue == rhs.handleValue;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.handleValue != rhs.handleValue;

        public bool Equals(Scene other) => handleValue == other.handleValue;

        public override bool Equals(object other) => other is Scene s && Equals(s);

        public override int GetHashCode() => handleValue;
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        private static int s_NextHandle = 2;
        private static Scene s_Active = new Scene(1, "");
        private static string s_Pending;
        private static LoadSceneMode s_PendingMode;

        internal static readonly Scene DontDestroyOnLoadScene = new Scene(-1, "DontDestroyOnLoad");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>
        /// Always 1 in this stub, even after additive loads, while Unity counts every loaded scene.
        /// </summary>
        public static int sceneCount => 1;

        public static Scene GetActiveScene() => s_Active;

        /// <summary>
        /// This stub accepts any scene and always returns true, while Unity returns false for a
        /// scene that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            s_Active = scene;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (BuildIndexOf(sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build " +
                    "settings or the AssetBundle has not been loaded.");
                return;
            }
            s_Pending = sceneName;
            s_PendingMode = mode;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < s_Builders.Count)
            {
                LoadScene(s_Builders[sceneBuildIndex].Key);
            }
            else
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
            }
        }

        internal static int BuildIndexOf(string name) => s_Builders.FindIndex(b => b.Key == name);

        internal static void Register(string name, Action build)
        {
            int i = BuildIndexOf(name);
            if (i >= 0)
            {
                s_Builders[i] = new KeyValuePair<string, Action>(name, build);
            }
            else
            {
                s_Builders.Add(new KeyValuePair<string, Action>(name, build));
            }
        }

        // End of frame: destroys the roots that are not kept, builds the scene, fires sceneLoaded.
        internal static void RunPendingLoad()
        {
            if (s_Pending == null)
            {
                return;
            }
            string name = s_Pending;
            LoadSceneMode mode = s_PendingMode;
            s_Pending = null;
            if (mode == LoadSceneMode.Single)
            {
                Scene old = s_Active;
                foreach (GameObject go in EngineLoop.GameObjects.ToArray())
                {
                    if (go && go.transform.parent == null && go.sceneRef != DontDestroyOnLoadScene)
                    {
                        EngineLoop.DestroyNow(go);
                    }
                }
                sceneUnloaded?.Invoke(old);
            }
            var scene = new Scene(s_NextHandle++, name);
            // This stub makes the new scene active in Additive mode as well, while Unity leaves
            // the active scene unchanged on an additive load.
            s_Active = scene;
            Time.levelLoadTimeD = Time.timeD;
            try
            {
                s_Builders[BuildIndexOf(name)].Value?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (sceneLoaded != null)
            {
                foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(scene, mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        internal static void Reset()
        {
            s_Builders.Clear();
            s_Pending = null;
            s_Active = new Scene(1, "");
            s_NextHandle = 2;
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
