// Stand-in for the Unity engine: the UI slider and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are registered by name with the code that builds them; a load takes place at the start
    /// of the next frame, after every object of the current scene is destroyed.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string pending;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName))
                pending = sceneName;
            else
                Debug.LogError("No scene named '" + sceneName + "' can be loaded.");
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            foreach (GameObject gameObject in Component.all.Select(component => component.gameObject).Distinct().ToArray())
                Object.Destroy(gameObject);
            scenes[pending]();
            pending = null;
        }
    }
}
