// Stand-in for the engine's scene manager: scenes are built from the layouts that the host
// registers (Engine.RegisterScene); a single load replaces every scene but DontDestroyOnLoad,
// an additive one goes on top. Loads and unloads happen at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        public string name { get; }

        internal Scene(int handle, string name)
        {
            this.handle = handle;
            this.name = name;
        }

        public bool isLoaded => Engine.Loaded.Contains(this);

        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneValue.HasValue && g.sceneValue.Value.Equals(self)).ToArray();
        }

        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.Loaded.Count;

        public static Scene GetSceneAt(int index) => Engine.Loaded[index];

        public static Scene GetSceneByName(string name) => Engine.Loaded.FirstOrDefault(s => s.name == name);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.RequestScene(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.RequestScene(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene) => scene.isLoaded ? Engine.RequestUnload(scene) : null;
    }
}
