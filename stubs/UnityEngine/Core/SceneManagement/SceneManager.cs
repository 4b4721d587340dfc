// Stand-in for Unity's UnityEngine.SceneManagement: scenes made in code (engine scene files are not read); each root object
// belongs to the scene active when it was made, and unloading a scene destroys its root objects, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int myHandle;

        internal Scene(int handle)
        {
            myHandle = handle;
        }

        public int handle { get { return myHandle; } }

        public string name
        {
            get { return SceneManager.nameOf(myHandle); }
            set { SceneManager.rename(myHandle, value); }
        }

        /// <summary>
        /// Here every valid scene gets a path built from its name, including one made by
        /// CreateScene, which Unity gives an empty path.
        /// </summary>
        public string path { get { return myHandle > 0 && IsValid() ? "Assets/Scenes/" + name + ".unity" : ""; } }

        public bool IsValid() { return SceneManager.exists(myHandle); }

        public static bool operator ==(Scene a, Scene b) { return a.myHandle == b.myHandle; }
        public static bool operator !=(Scene a, Scene b) { return a.myHandle != b.myHandle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).myHandle == myHandle; }
        public override int GetHashCode() { return myHandle; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        /// <summary>The loaded scenes in load order; the player's boot scene (handle 1) is loaded from the start.</summary>
        private static readonly List<KeyValuePair<int, string>> ourScenes = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(1, "Boot") };
        private static int ourNextHandle = 2;
        internal static int activeHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static string nameOf(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return "DontDestroyOnLoad";
            foreach (KeyValuePair<int, string> s in ourScenes) if (s.Key == handle) return s.Value;
            return null;
        }

        internal static bool exists(int handle) { return nameOf(handle) != null; }

        internal static void rename(int handle, string name)
        {
            for (int i = 0; i < ourScenes.Count; i++)
                if (ourScenes[i].Key == handle) ourScenes[i] = new KeyValuePair<int, string>(handle, name);
        }

        public static int sceneCount { get { return ourScenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || scene.handle == DontDestroyOnLoadHandle) return false;
            Scene old = GetActiveScene();
            activeHandle = scene.handle;
            if (activeSceneChanged != null && old != scene) activeSceneChanged(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= ourScenes.Count) throw new ArgumentException("Invalid scene index " + index);
            return new Scene(ourScenes[index].Key);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (KeyValuePair<int, string> s in ourScenes) if (s.Value == name) return new Scene(s.Key);
            return new Scene(0);
        }

        public static Scene CreateScene(string sceneName)
        {
            if (GetSceneByName(sceneName).IsValid()) throw new ArgumentException("A scene named '" + sceneName + "' already exists.");
            int handle = ourNextHandle++;
            ourScenes.Add(new KeyValuePair<int, string>(handle, sceneName));
            return new Scene(handle);
        }

        /// <summary>
        /// Single: every loaded scene is unloaded (its root objects destroyed, DontDestroyOnLoad ones kept) and an empty scene
        /// of that name becomes the only one. Additive: an empty scene of that name is added. Scene files are not read.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene scene;
            // Unity finishes LoadScene in the next frame and rejects names missing from the build
            // settings. Here any name loads, and the scene list, the active scene and the unload,
            // change and load events all update within this call, while the old root objects wait
            // for the end-of-frame destroys.
            if (mode == LoadSceneMode.Single)
            {
                foreach (KeyValuePair<int, string> s in ourScenes.ToArray())
                    foreach (GameObject go in StandInRuntime.rootGameObjects(s.Key)) Object.Destroy(go);
                List<KeyValuePair<int, string>> old = new List<KeyValuePair<int, string>>(ourScenes);
                ourScenes.Clear();
                int handle = ourNextHandle++;
                ourScenes.Add(new KeyValuePair<int, string>(handle, sceneName));
                Scene oldActive = GetActiveScene();
                activeHandle = handle;
                scene = new Scene(handle);
                foreach (KeyValuePair<int, string> s in old)
                    if (sceneUnloaded != null) sceneUnloaded(new Scene(s.Key));
                if (activeSceneChanged != null) activeSceneChanged(oldActive, scene);
            }
            else
            {
                scene = CreateScene(sceneName);
            }
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        /// <summary>Destroys the scene's root objects (at the end of the frame) and removes it; the last loaded scene cannot be unloaded.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || scene.handle == DontDestroyOnLoadHandle)
                throw new ArgumentException("Scene to unload is invalid");
            if (ourScenes.Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.path + "(" + scene.name + "), is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return null;
            }
            foreach (GameObject go in StandInRuntime.rootGameObjects(scene.handle)) Object.Destroy(go);
            // Unity unloads asynchronously, but here the removal, the active-scene change and
            // sceneUnloaded all happen before this returns.
            ourScenes.RemoveAll(s => s.Key == scene.handle);
            if (activeHandle == scene.handle)
            {
                Scene old = scene;
                activeHandle = ourScenes[0].Key;
                if (activeSceneChanged != null) activeSceneChanged(old, GetActiveScene());
            }
            if (sceneUnloaded != null) sceneUnloaded(scene);
            return new AsyncOperation();
        }
    }
}
