// Stand-in for Unity's SceneManager: a scene is the builder the host registered under its name
// and build index. LoadScene takes effect at the next frame, after the waiting Start calls.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Here name and buildIndex are plain writable fields, while Unity's Scene has them as
    /// read-only properties, next to other members such as path and isLoaded.
    /// </summary>
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { buildIndex = -1 };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.pendingScene = Host.scenes.Where(s => s.index == sceneBuildIndex).Select(s => s.name).FirstOrDefault() ?? "#" + sceneBuildIndex;
        }

        internal static void Reset() { active = new Scene { buildIndex = -1 }; sceneLoaded = null; }

        internal static void Apply()
        {
            string name = Host.pendingScene;
            Host.pendingScene = null;
            var scene = Host.scenes.FirstOrDefault(s => s.name == name);
            if (scene.build == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            foreach (var g in Host.Live().Where(g => g.transform.parent == null && !g.kept).ToList()) Host.DestroyNow(g);
            active = new Scene { name = scene.name, buildIndex = scene.index };
            int before = Host.objects.Count;
            Host.loading = true;
            try { scene.build(); } finally { Host.loading = false; }
            foreach (var g in Host.objects.Skip(before).Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()) Host.Activate(g, true);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
