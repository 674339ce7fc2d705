// Stands in for UnityEngine.SceneManagement: scenes are not files; the host's EngineHost.SceneBuilder creates a scene's objects.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public class SceneManager
    {
        static readonly List<KeyValuePair<int, AsyncOperation>> pending = new List<KeyValuePair<int, AsyncOperation>>();
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        // As in Unity, the scene changes at the start of the next frame.
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation();
            pending.Add(new KeyValuePair<int, AsyncOperation>(sceneBuildIndex, operation));
            return operation;
        }

        // Destroys the roots not kept by DontDestroyOnLoad, has the host build the scene, then raises sceneLoaded.
        internal static void LoadPending()
        {
            while (pending.Count > 0)
            {
                AsyncOperation operation = pending[0].Value;
                if (!operation.allowSceneActivation)
                {
                    operation.progress = 0.9f;
                    return;
                }
                int index = pending[0].Key;
                pending.RemoveAt(0);
                foreach (GameObject g in GameObject.all.ToArray())
                    if (g.transform.parent == null && !g.keep)
                        g.DestroyNow();
                if (EngineHost.SceneBuilder != null)
                    EngineHost.SceneBuilder(index);
                active = new Scene { buildIndex = index };
                operation.progress = 1f;
                operation.isDone = true;
                if (sceneLoaded != null)
                    sceneLoaded(active, LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            active = default(Scene);
            sceneLoaded = null;
        }
    }
}
