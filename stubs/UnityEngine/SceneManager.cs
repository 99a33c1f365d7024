// Stand-in for the Unity engine: scenes that the host lists in build order and builds in code.
// Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int active = -1;
        static int pending = -1;

        /// <summary>
        /// The host lists each scene, in build order, with the code that builds it.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        /// <summary>
        /// Acts at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }
        public static void LoadScene(string sceneName)
        {
            pending = scenes.FindIndex(s => s.name == sceneName);
        }
        public static Scene GetActiveScene()
        {
            return new Scene { name = active < 0 ? "" : scenes[active].name };
        }

        /// <summary>
        /// Every object not kept by DontDestroyOnLoad goes, then the scene is built.
        /// </summary>
        internal static void LoadPending()
        {
            if (pending < 0)
                return;
            active = pending;
            pending = -1;
            foreach (var root in Engine.roots.ToArray())
            {
                if (!root.keepOnLoad)
                    Engine.DestroyNow(root);
            }
            scenes[active].build();
        }
    }
}
