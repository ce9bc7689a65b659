// Stand-in for Unity's player loop (Unity can't run here): frames, messages, coroutines, time, input, quitting and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Not Unity's: the host runs frames through it. A frame is Start for new behaviours, FixedUpdate,
    /// the physics step, Update, coroutines, then destroys and a pending scene load.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount;
        internal static bool loading;

        /// <summary>
        /// Back to a fresh start with no scene, for a new run.
        /// </summary>
        public static void Reset(int seed = 1)
        {
            Unload();
            frameCount = 0;
            Time.time = 0;
            Input.Reset();
            Application.hasQuit = false;
            SceneManager.Reset();
            Random.InitState(seed);
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time.time = ++frameCount * Time.deltaTime;
            // Start is sent to disabled behaviours too, while Unity sends it only once a behaviour
            // is enabled.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate runs exactly once a frame here, whereas Unity runs it zero or more times
            // a frame according to its fixed timestep.
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (Time.time + 1e-4f >= routine.resumeAt) Resume(routine);
            }
            // Only GameObjects are removed here: a destroyed component leaves the queue and keeps
            // running, whereas Unity removes it.
            foreach (GameObject gameObject in destroyQueue.OfType<GameObject>().ToArray()) Remove(gameObject);
            destroyQueue.Clear();
            SceneManager.LoadPending();
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy);

        static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, message);
            }
        }

        /// <summary>
        /// Calls a message by name, private ones included, with the argument if the method takes one.
        /// </summary>
        internal static object Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void SendToObject(GameObject target, string message, object arg)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray()) Send(behaviour, message, arg);
        }

        // Awake for the components of an active object in the scene, once; a scene being built wakes when it is done.
        internal static void Wake(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.resumeAt = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            if (!routines.Contains(routine)) routines.Add(routine);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent, unlike in Unity.
        /// </summary>
        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToArray()) Remove(child.gameObject);
            gameObject.transform.parent = null;
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components) component.destroyed = true;
            objects.Remove(gameObject);
        }

        internal static void Unload()
        {
            foreach (GameObject gameObject in objects.ToArray()) Remove(gameObject);
            destroyQueue.Clear();
            routines.Clear();
            Physics2D.touching.Clear();
        }

        internal static void Build(Action build)
        {
            Unload();
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject gameObject in objects.ToArray()) Wake(gameObject);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 s, whereas Unity measures each frame's duration.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// The host sets what the devices report.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] buttons = new bool[3];

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// An axis that was never set reads 0, whereas Unity throws for an axis not set up in the
        /// Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetMouseButton(int button) => buttons[button];

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

        internal static void Reset()
        {
            axes.Clear();
            Array.Clear(buttons);
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        // Not Unity's: tells the host that the game asked to quit.
        public static bool hasQuit { get; internal set; }

        /// <summary>
        /// Play goes on after Quit and only the flag is set, whereas a Unity player closes.
        /// </summary>
        public static void Quit() { hasQuit = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> buildSettings = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        /// <summary>
        /// Not Unity's: the build settings' stand-in, a builder that makes the scene's objects in code.
        /// </summary>
        public static void AddToBuild(string sceneName, Action build) { buildSettings[sceneName] = build; }

        // Loads at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            // Unity logs an error for a scene missing from the build settings instead of throwing.
            if (!buildSettings.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings");
            pending = sceneName;
        }

        public static Scene GetActiveScene() => active;

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = new Scene { name = pending };
            pending = null;
            Engine.Build(buildSettings[active.name]);
        }

        internal static void Reset()
        {
            pending = null;
            active = new Scene();
        }
    }
}
