// A plain stand-in for the engine: the host's part. It keeps the one world of objects, sends the
// engine's messages, runs the frame loop and builds scenes from builders that the host registers,
// since scenes are not written. Time, the screen, the tilt and saved values live here too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The real length of a frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, int> _orders = new Dictionary<Type, int>();

        /// <summary>
        /// While a scene builds or a clone is put together, Awake waits until all is set up.
        /// </summary>
        private static bool _deferAwake;
        private static double _fixedTime;

        /// <summary>
        /// Gives a scene its content: the builder makes the scene's objects.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--)
            {
                Frame();
            }
        }

        /// <summary>
        /// One frame: a pending scene switch, Start, the fixed steps of scaled time (FixedUpdate,
        /// then physics), Update and LateUpdate.
        /// </summary>
        public static void Frame()
        {
            foreach (AsyncOperation operation in loading.Where(operation => operation.allowSceneActivation).ToList())
            {
                loading.Remove(operation);
                LoadScene(operation.sceneName);
                operation.isDone = true;
            }
            // Every frame lasts exactly 1/60 s in this stub, so Time.deltaTime is 1/60 times
            // timeScale on every frame, while in Unity it follows the real time the last frame
            // took.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Start();
            for (_fixedTime += Time.deltaTime; _fixedTime + 1e-6 >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Time.unscaledDeltaTime = Time.fixedDeltaTime / Time.timeScale;
                Broadcast("FixedUpdate", null, true);
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Start();
            Broadcast("Update", null, true);
            Broadcast("LateUpdate", null, true);
        }

        /// <summary>
        /// The application goes to the background (true) or comes back (false).
        /// </summary>
        public static void ApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused, false);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null, false);
        }

        /// <summary>
        /// Clears the world: every object goes, time runs again and the device is at rest.
        /// </summary>
        public static void Reset()
        {
            foreach (Object obj in objects.Concat<Object>(components))
            {
                obj._destroyed = true;
            }
            objects.Clear();
            components.Clear();
            loading.Clear();
            _deferAwake = false;
            _fixedTime = 0;
            Time.timeScale = 1;
            Input.acceleration = Vector3.zero;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        internal static void LoadScene(string name)
        {
            foreach (GameObject root in objects.Where(obj => obj.transform.parent == null && !obj._dontDestroy).ToList())
            {
                Destroy(root);
            }
            int first = objects.Count;
            _deferAwake = true;
            try
            {
                // Unity logs an error and loads nothing for a scene name it does not know; in this
                // stub an unregistered name throws KeyNotFoundException, and the old scene's roots
                // are already destroyed by then.
                _scenes[name]();
            }
            finally
            {
                _deferAwake = false;
            }
            foreach (Component component in objects.Skip(first).SelectMany(obj => obj._components).OrderBy(Order).ToList())
            {
                Refresh(component);
            }
        }

        /// <summary>
        /// Awake once the script's object is first active in the hierarchy, then OnEnable or
        /// OnDisable as it becomes enabled and active or not.
        /// </summary>
        internal static void Refresh(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (_deferAwake || behaviour == null)
            {
                return;
            }
            if (!behaviour._awoken && behaviour.gameObject.activeInHierarchy)
            {
                behaviour._awoken = true;
                Send(behaviour, "Awake");
            }
            bool enabled = behaviour._awoken && behaviour.isActiveAndEnabled && !behaviour._destroyed;
            if (enabled != behaviour._enabledCalled)
            {
                behaviour._enabledCalled = enabled;
                Send(behaviour, enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject gameObject)
        {
            foreach (Component component in gameObject._components.ToList())
            {
                Refresh(component);
            }
            foreach (Transform child in gameObject.transform._children.ToList())
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>
        /// Calls a message, public or not and declared in a base class too, with its argument when
        /// the method takes one.
        /// </summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            Type type = target.GetType();
            MethodInfo method;
            if (!_methods.TryGetValue((type, message), out method))
            {
                for (Type declaring = type; method == null && declaring != null; declaring = declaring.BaseType)
                {
                    method = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(candidate => candidate.Name == message && candidate.GetParameters().Length <= 1);
                }
                _methods[(type, message)] = method;
            }
            if (method != null && !target._destroyed)
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
                // The return value is dropped, so a Start written as an IEnumerator never runs its
                // body in this stub, while Unity runs such a Start as a coroutine.
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        private static void Broadcast(string message, object argument, bool started)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour._enabledCalled && (behaviour._started || !started))
                {
                    Send(behaviour, message, argument);
                }
            }
        }

        private static void Start()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour._enabledCalled && !behaviour._started)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return components.OfType<MonoBehaviour>().OrderBy(Order).ToList();
        }

        private static int Order(Component component)
        {
            Type type = component.GetType();
            int order;
            if (!_orders.TryGetValue(type, out order))
            {
                DefaultExecutionOrder attribute = type.GetCustomAttribute<DefaultExecutionOrder>();
                _orders[type] = order = attribute == null ? 0 : attribute.order;
            }
            return order;
        }

        internal static void Destroy(Object target)
        {
            if (target == null)
            {
                return;
            }
            GameObject gameObject = target as GameObject;
            Component component = target as Component;
            if (gameObject != null)
            {
                foreach (Transform child in gameObject.transform._children.ToList())
                {
                    Destroy(child.gameObject);
                }
                foreach (Component attached in gameObject._components.ToList())
                {
                    Destroy(attached);
                }
                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent._children.Remove(gameObject.transform);
                }
                objects.Remove(gameObject);
            }
            else if (component != null)
            {
                if (component._enabledCalled)
                {
                    component._enabledCalled = false;
                    Send(component, "OnDisable");
                }
                if (component._awoken)
                {
                    Send(component, "OnDestroy");
                }
                components.Remove(component);
            }
            target._destroyed = true;
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool deferred = _deferAwake;
            _deferAwake = true;
            GameObject copy = CloneTree(source, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, copies);
                }
            }
            _deferAwake = deferred;
            RefreshTree(copy);
            return (T)copies[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source._components.Where(component => !(component is Transform)))
            {
                copies[component] = copy.Attach(component.GetType());
            }
            foreach (Transform child in source.transform._children)
            {
                CloneTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies what the engine keeps of a component: values, strings, objects and arrays, with
        /// objects inside the original mapped to their copies. Other references start anew.
        /// </summary>
        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
        {
            // Unity's Instantiate copies serialized fields, the public ones and those marked
            // SerializeField, including List<T>. This stub copies every instance field that holds
            // a value, string, Object or array, private or public. A List or other reference field
            // keeps whatever the new component's constructor gave it.
            Func<object, object> map = value => value is Object && copies.ContainsKey((Object)value) ? copies[(Object)value] : value;
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    Array array = value as Array;
                    if (array != null)
                    {
                        array = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            array.SetValue(map(array.GetValue(i)), i);
                        }
                        field.SetValue(copy, array);
                    }
                    else if (!field.IsInitOnly && (value == null || value is Object || value is string || field.FieldType.IsValueType))
                    {
                        field.SetValue(copy, map(value));
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>
    /// Unity's Input.acceleration is read-only and comes from the device; in this stub it has a
    /// setter, starts at zero and changes only when it is set or when Host.Reset clears it.
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// The device's tilt; the host sets it.
        /// </summary>
        public static Vector3 acceleration { get; set; }
    }

    public class AsyncOperation
    {
        internal readonly string sceneName;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }

        /// <summary>
        /// The scene switches on the frame after this is true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Saved values in a plain text file, a line a key, so they survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string _filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "VelreNor", "PlayerPrefs.txt");
        private static Dictionary<string, string> _values;

        /// <summary>
        /// The file the values are kept in: PLAYERPREFS_FILE, or one in the user's data folder.
        /// </summary>
        public static string filePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, string> values => _values ?? (_values = File.Exists(_filePath)
            ? File.ReadAllLines(_filePath).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>());

        public static int GetInt(string key, int defaultValue = 0)
        {
            string text;
            int value;
            return values.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string text;
            float value;
            return values.TryGetValue(key, out text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        private static void Set(string key, string value)
        {
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath)));
            // Each Set rewrites the whole file at once, while Unity keeps changes in memory and
            // writes them on PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(_filePath, values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at once: the previous scene's objects go, but those kept by DontDestroyOnLoad.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // Unity finishes a LoadScene on the next frame, so the old scene's objects still exist
            // until then. In this stub the old roots are destroyed and the new scene is built,
            // with Awake and OnEnable run, before this call returns.
            Host.LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Nothing loads until the next Host.Frame in which allowSceneActivation is true. In
            // that frame the whole scene is built at once.
            AsyncOperation operation = new AsyncOperation(sceneName);
            Host.loading.Add(operation);
            return operation;
        }
    }
}
