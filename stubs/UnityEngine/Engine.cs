// Stand-in for the Unity player loop and its static services (Time, Input, Screen, Application,
// Debug, PlayerPrefs). Engine is the host's side: the start (example/) and the tests call
// Engine.Step once per frame, feed the pointer and keys, and send the app to the background.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static int frameCount { get; private set; }

        /// <summary>
        /// When set, an exception thrown by the game stops the host; otherwise it is logged and
        /// the frame goes on, as in the engine.
        /// </summary>
        public static bool rethrowErrors;

        /// <summary>
        /// Forgets the whole scene, so a host can build a new one (a new start of the app).
        /// </summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            Input.Release();
            frameCount = 0;
        }

        /// <summary>
        /// One frame: physics, Start, Update, coroutines, then the end of the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            // Physics advances once per Step by the scaled frame time. Unity instead advances 2D
            // physics in fixed time steps, which may run zero, one or several times in a frame.
            Physics2D.Simulate(Time.deltaTime);

            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && IsRunning(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && IsRunning(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.startFrame < frameCount && !(co.wait is WaitForEndOfFrame) && Time.time + 1e-6 >= co.resumeAt)
                {
                    Advance(co);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.wait is WaitForEndOfFrame)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
            Input.EndFrame();
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void SetApplicationPause(bool paused)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                Send(behaviour, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// The finger (mouse button 0) for the next frame: held or not, at a screen pixel.
        /// </summary>
        public static void SetPointer(bool held, Vector2 screenPosition)
        {
            Input.held = held;
            Input.mousePosition = screenPosition;
        }

        /// <summary>
        /// A key released in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysUp.Add(key);
        }

        public static List<T> FindAll<T>() where T : class
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is T)
                        {
                            found.Add(component as T);
                        }
                    }
                }
            }
            return found;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return FindAll<MonoBehaviour>();
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject != null && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Activate(List<Component> components)
        {
            foreach (Component component in components)
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (Component component in components)
            {
                var behaviour = component as Behaviour;
                if (component.gameObject.activeInHierarchy && (behaviour == null || behaviour.enabled))
                {
                    component.Enabled(true);
                    Send(component, "OnEnable");
                }
            }
        }

        internal static void Deactivate(List<Component> components)
        {
            foreach (Component component in components)
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.awoken && behaviour.enabled)
                {
                    StopCoroutines(behaviour, null);
                    Send(behaviour, "OnDisable");
                }
                component.Enabled(false);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == name && method.GetParameters().Length <= 1)
                        {
                            found = method;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls a message (Awake, Update, OnCollisionEnter2D...) if the component has it.
        /// </summary>
        internal static void Send(Component component, string name, object arg = null)
        {
            if (!(component is MonoBehaviour))
            {
                return;
            }
            MethodInfo method = FindMethod(component.GetType(), name);
            if (method != null)
            {
                Invoke(component, method, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        private static void Fail(Exception e)
        {
            if (rethrowErrors)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
            Debug.LogError(e.ToString());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.gameObject.name + " is inactive");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Fail(e);
                return;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            co.wait = co.routine.Current;
            co.startFrame = frameCount;
            var seconds = co.wait as WaitForSeconds;
            co.resumeAt = seconds == null ? 0 : Time.time + seconds.seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Scaled seconds since the start.
        /// </summary>
        internal static double time;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        internal static bool held;
        private static bool wasHeld;
        private static bool down;
        private static bool up;
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// No touch is ever reported here, so pointer input reaches the game only through the mouse
        /// calls. On a device, Unity counts the fingers on the screen.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }

        /// <summary>
        /// Only button 0 can be down here, and its state comes from SetPointer. Unity also reports
        /// the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
        }

        internal static void Release()
        {
            held = wasHeld = down = up = false;
            keysUp.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed defaults that a host may overwrite. In Unity these properties are
        /// read-only and give the real display's size and density.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 480f;
    }

    /// <summary>
    /// Only three languages exist here, so any machine culture other than Turkish or Portuguese
    /// reads as English. Unity's enum names many more languages.
    /// </summary>
    public enum SystemLanguage
    {
        English,
        Portuguese,
        Turkish
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = "data";

        /// <summary>
        /// Read from the machine's culture; a host may set it.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } =
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "tr" ? SystemLanguage.Turkish :
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "pt" ? SystemLanguage.Portuguese : SystemLanguage.English;

        /// <summary>
        /// Only prints the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] open URL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in persistentDataPath, written on every change, so saved data
    /// lasts from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var pair in values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }

        private static string Get(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
    }
}
