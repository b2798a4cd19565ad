// Stand-in for the Unity engine (UnityEngine), which can't be had here: SceneManager and Scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are builders the host adds with AddScene; the build index is the order added. A load
    /// happens at the start of the next frame (see Engine).
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<string> names = new List<string>();
        private static readonly List<Action> builders = new List<Action>();
        private static Scene activeScene = new Scene(string.Empty, -1);
        private static int pendingLoad = -1;

        public static void AddScene(string name, Action build)
        {
            int index = names.IndexOf(name);
            if (index >= 0)
            {
                builders[index] = build;
                return;
            }
            names.Add(name);
            builders.Add(build);
        }

        public static void LoadScene(string name)
        {
            int index = names.IndexOf(name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = index;
        }

        public static void LoadScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= names.Count)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = buildIndex;
        }

        public static Scene GetActiveScene() => activeScene;

        internal static int TakePendingLoad()
        {
            int index = pendingLoad;
            pendingLoad = -1;
            return index;
        }

        internal static Action Activate(int buildIndex)
        {
            activeScene = new Scene(names[buildIndex], buildIndex);
            return builders[buildIndex];
        }

        internal static void Clear()
        {
            names.Clear();
            builders.Clear();
            activeScene = new Scene(string.Empty, -1);
            pendingLoad = -1;
        }
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }

        /// <summary>Every live root object in creation order, those kept with DontDestroyOnLoad too.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
            {
                // Unlike Unity, which returns only the roots of the scene a Scene value names,
                // this stub never checks which scene the struct stands for and lists every live
                // root object.
                if (!go.destroyed && ReferenceEquals(go.transform.parent, null))
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }
}
