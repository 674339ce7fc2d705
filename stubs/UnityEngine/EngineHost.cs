// Stands in for the Unity player's frame loop (EngineHost, host only), Time and Application: simulated time, no sleeping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const double Epsilon = 1e-6;
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static bool endOfFrame;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // Called by SceneManager.LoadScene/LoadSceneAsync(index) to create the scene's objects.
        public static Action<int> SceneBuilder;

        // Set by Application.Quit.
        public static bool QuitRequested { get; private set; }

        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToArray())
                if (g.transform.parent == null)
                    g.DestroyNow();
            GameObject.all.Clear();
            routines.Clear();
            destroys.Clear();
            SceneManager.Reset();
            Resources.cache.Clear();
            Time.Reset();
            Application.targetFrameRate = -1;
            QuitRequested = false;
            PlayerPrefs.Load();
        }

        // One frame: a pending scene load, Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines,
        // destroys; then time advances by 1 / targetFrameRate (30 when unset), scaled by timeScale.
        public static void Step()
        {
            // No FixedUpdate pass is made. fixedDeltaTime is stored but nothing uses it, unlike
            // Unity, which calls FixedUpdate on that fixed timestep.
            double dt = 1.0 / (Application.targetFrameRate <= 0 ? 30 : Application.targetFrameRate), scaled = dt * Time.timeScale;
            Time.unscaledDeltaTime = (float)dt;
            Time.deltaTime = (float)scaled;
            SceneManager.LoadPending();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.on || b.started)
                    continue;
                b.started = true;
                System.Collections.IEnumerator routine = Send(b, "Start") as System.Collections.IEnumerator;
                if (routine != null)
                    b.StartCoroutine(routine);
            }
            Call("Update");
            RunCoroutines(false);
            Call("LateUpdate");
            Call("OnGUI");
            endOfFrame = true;
            RunCoroutines(true);
            endOfFrame = false;
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (Time.now + Epsilon < d.Value)
                    continue;
                destroys.Remove(d);
                if (d.Key != null)
                    d.Key.DestroyNow();
            }
            Time.now += scaled;
            Time.unscaledNow += dt;
            Time.frameCount++;
        }

        // Steps frames until that many unscaled seconds have passed.
        public static void Run(float seconds)
        {
            double end = Time.unscaledNow + seconds - Epsilon;
            while (Time.unscaledNow < end)
                Step();
        }

        // Calls a message (OnApplicationPause, OnApplicationQuit, ...) on every active and enabled behaviour.
        public static void Broadcast(string message, object value = null)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.on)
                    Send(b, message, value);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return GameObject.all.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.on && b.started)
                    Send(b, message);
        }

        static void RunCoroutines(bool atEndOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.Ready(atEndOfFrame))
                    c.Advance();
            routines.RemoveAll(c => c.done);
        }

        // A method of that name on the type or its bases, any access, with at most one parameter (null if none).
        internal static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters);
            return methods[key] = found;
        }

        // Calls the named method if the target has it; an exception is logged, as Unity does, and the frame goes on.
        internal static object Send(object target, string name, object value = null)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        internal static void Quit()
        {
            Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }
    }

    public class Time
    {
        internal static double now, unscaledNow;

        public static float time { get { return (float)now; } }

        public static float unscaledTime { get { return (float)unscaledNow; } }

        /// <summary>
        /// This is simulated unscaled time, so it moves only when Step runs; in Unity it is the
        /// real wall-clock time since launch.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            now = unscaledNow = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // The folder named by the environment variable GAME_DATA_DIR (default ./save).
        public static string persistentDataPath { get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save"); } }

        /// <summary>
        /// This is a fixed value; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        // Settable by the host; online by default.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Unity closes the player here. This stub only sends OnApplicationQuit and sets
        /// QuitRequested, so frames keep running if the host keeps stepping.
        /// </summary>
        public static void Quit() { EngineHost.Quit(); }

        public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index); }
    }
}
