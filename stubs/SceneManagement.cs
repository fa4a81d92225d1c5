// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement), not the engine: the
// program registers each scene by name with the code that builds it, in place of scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string toLoad;

        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys every object and builds that scene, at the end of the frame.</summary>
        public static void LoadScene(string name) => toLoad = name;
    }
}
