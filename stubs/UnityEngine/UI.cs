// A plain stand-in for the Unity engine: its UI and scene loading.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The host's build list, and its call that builds a scene of it by name.
        public static string[] scenes_in_build;
        public static Action<string> build_scene;
        static Scene active_scene;
        static string pending;

        public static Scene GetActiveScene() => active_scene;

        // Takes effect at the end of the frame.
        public static void LoadSceneAsync(string name) => pending = name;

        public static void LoadScene(string name)
        {
            Engine.scene.Clear();
            Engine.contacts.Clear();
            Engine.destroy_times.Clear();
            active_scene = new Scene { buildIndex = Array.IndexOf(scenes_in_build, name) };
            build_scene(name);
            Engine.start_pending();
        }

        internal static void load_pending()
        {
            var name = pending;
            pending = null;
            if (name != null)
            {
                LoadScene(name);
            }
        }
    }
}
