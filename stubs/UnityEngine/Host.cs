// Stand-in for Unity's player loop and its static services (Time, Input, Debug, Application,
// SceneManager), not the engine. Host is the part that Unity itself plays: the example program
// registers the scenes, sets the input and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> Doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int NextScene = -1;
        static bool Loading;

        /// <summary>
        /// The build settings' scene list: the builder at index i makes scene i.
        /// </summary>
        public static readonly List<Action> Scenes = new List<Action>();

        /// <summary>
        /// What a player sees and hears: each sound played and each text changed.
        /// </summary>
        public static Action<string> Output;

        public static void Asset(GameObject prefab)
        {
            prefab.IsAsset = true;
        }

        /// <summary>
        /// One frame: FixedUpdate, one physics step with its callbacks, Update; then the destroyed
        /// objects go and a requested scene is loaded.
        /// </summary>
        public static void Frame()
        {
            Run("FixedUpdate");
            Physics2D.Step();
            Run("Update");
            Time.time += Time.deltaTime;
            Input.WasDown = Input.MouseDown;
            foreach (Object o in Doomed.ToArray())
                Remove(o);
            Doomed.Clear();
            if (NextScene >= 0)
            {
                int scene = NextScene;
                NextScene = -1;
                foreach (GameObject o in Objects.ToArray())
                {
                    if (o.transform.parent == null && !o.Keep)
                        Remove(o);
                }
                // As a scene is read in whole before anything in it wakes.
                Loading = true;
                Scenes[scene]();
                Loading = false;
                foreach (GameObject o in Objects.ToArray())
                {
                    if (o.transform.parent == null)
                        Wake(o);
                }
            }
        }

        static void Run(string message)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!b.Started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.Started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, message);
            }
        }

        static void Remove(Object o)
        {
            if (o.Destroyed)
                return;
            o.Destroyed = true;
            if (o is Component c)
            {
                c.gameObject.Components.Remove(c);
                return;
            }
            GameObject g = (GameObject)o;
            foreach (Transform child in g.transform.Children.ToArray())
                Remove(child.gameObject);
            foreach (Component part in g.Components)
                part.Destroyed = true;
            g.transform.SetParent(null);
            Objects.Remove(g);
        }

        // Awake runs once for each component, when its object is first active in the hierarchy.
        internal static void Wake(GameObject g)
        {
            if (Loading || !g.activeInHierarchy)
                return;
            foreach (Component c in g.Components.ToArray())
            {
                if (!c.Awoken)
                {
                    c.Awoken = true;
                    c.OnAwake();
                }
            }
            foreach (Transform child in g.transform.Children.ToArray())
                Wake(child.gameObject);
        }

        /// <summary>
        /// Calls a message method found by name, private ones included, as Unity does; an exception
        /// is logged and the frame goes on. False when the behaviour has no such method.
        /// </summary>
        internal static bool Call(MonoBehaviour b, string name, params object[] args)
        {
            (Type, string, int) key = (b.GetType(), name, args.Length);
            if (!Methods.TryGetValue(key, out MethodInfo method))
            {
                method = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                Methods[key] = method;
            }
            if (method == null)
                return false;
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void Send(GameObject g, string name, object arg)
        {
            if (!g.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in g.Components.OfType<MonoBehaviour>().ToArray())
                Call(b, name, arg);
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime = 0.02f;
        public static float time;
    }

    /// <summary>
    /// Input state that the host sets before each frame.
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool MouseDown;
        internal static bool WasDown;

        public static float GetAxisRaw(string axisName)
        {
            return Axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && MouseDown;
        }

        // True only on the frame the button is let go.
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && WasDown && !MouseDown;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }
    }

    public static class Application
    {
        public static bool QuitRequested;

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.NextScene = sceneBuildIndex;
        }
    }
}
