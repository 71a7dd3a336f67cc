// Stand-in for Unity's player loop and its static services (Time, Input, Screen, Application),
// with EngineHost: the host side that a program without Unity uses to build a scene and run
// frames. EngineHost is not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static Touch[] _nextTouches = new Touch[0];
        private static readonly List<KeyCode> _nextKeys = new List<KeyCode>();
        private static float _fixedAccumulator;
        private static string _levelToLoad;

        internal static bool Loading;

        /// <summary>The folder that holds the game's Resources files.</summary>
        public static string ResourcesPath = "Resources";
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Builds the named scene when the game calls Application.LoadLevel.</summary>
        public static Action<string> LevelLoader;
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// An asset: it and the objects made its children never get messages, and Instantiate
        /// copies it into the scene.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.IsAsset = true;
            prefab.WasActive = false;
            return prefab;
        }

        /// <summary>
        /// Runs build with messages held back, as a scene's objects and references are all in place
        /// before Unity sends Awake and OnEnable; then sends them to every active object.
        /// </summary>
        public static void BuildScene(Action build)
        {
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                Loading = false;
            }
            foreach (var go in _objects.ToArray())
            {
                if (go.transform.parent == null && !go.IsDestroyed)
                {
                    go.RefreshActivation();
                }
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            _nextTouches = touches;
        }

        public static void PressKey(KeyCode key)
        {
            _nextKeys.Add(key);
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SendApplicationFocus(bool focus)
        {
            foreach (var behaviour in ActiveComponents<MonoBehaviour>())
            {
                Call(behaviour, "OnApplicationFocus", focus);
            }
        }

        /// <summary>One frame of frameTime real seconds: fixed steps, Start, Update, coroutines, LateUpdate, rendering.</summary>
        public static void Step(float frameTime)
        {
            Input.NextFrame(_nextTouches, _nextKeys);
            _nextTouches = new Touch[0];
            _nextKeys.Clear();

            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.unscaledTime += frameTime;
            float delta = frameTime * Time.timeScale;

            _fixedAccumulator += delta;
            // Unlike Unity, which stops after Time.maximumDeltaTime worth of fixed steps in one
            // frame, this loop runs every fixed step that a long frameTime has built up, so one
            // large frameTime can trigger many FixedUpdate calls in a row.
            while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.time is not advanced inside this loop, so FixedUpdate sees the previous
                // frame's value, whereas in Unity Time.time gives Time.fixedTime during
                // FixedUpdate. CallAll also skips scripts that have not started, and Start runs
                // only after this loop. A newly added script therefore misses the fixed steps of
                // its first frame, whereas Unity calls Start before its first FixedUpdate.
                CallAll("FixedUpdate");
                PhysicsWorld.FixedStep(Time.fixedDeltaTime);
            }

            Time.deltaTime = delta;
            Time.time += delta;

            foreach (var behaviour in ActiveComponents<MonoBehaviour>())
            {
                if (!behaviour.Started && behaviour.enabled && behaviour.gameObject.Live)
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }
            CallAll("Update");
            foreach (var behaviour in AllBehaviours())
            {
                behaviour.RunInvokes();
                behaviour.RunCoroutines(false);
            }
            CallAll("LateUpdate");
            RenderWorld.EndOfFrame();
            foreach (var behaviour in AllBehaviours())
            {
                behaviour.RunCoroutines(true);
            }

            if (_levelToLoad != null)
            {
                LoadLevelNow();
            }
        }

        /// <summary>Destroys every object and clears the host's state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToArray())
            {
                if (go.transform.parent == null && !go.IsDestroyed)
                {
                    go.DestroyTree();
                }
            }
            _objects.Clear();
            _fixedAccumulator = 0f;
            _levelToLoad = null;
            QuitRequested = false;
            Time.timeScale = 1f;
            Input.multiTouchEnabled = true;
        }

        /// <summary>
        /// The scene object at a path of names from a root object down, joined by '/'; inactive
        /// ones included.
        /// </summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var go in _objects.ToArray())
            {
                if (go.name != names[0] || go.transform.parent != null || !go.InScene)
                {
                    continue;
                }
                var found = go.transform;
                for (int i = 1; i < names.Length && found != null; i++)
                {
                    found = found.Find(names[i]);
                }
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public static List<T> ActiveComponents<T>()
        {
            var found = new List<T>();
            foreach (var go in _objects.ToArray())
            {
                if (!go.Live)
                {
                    continue;
                }
                foreach (var component in go.Components)
                {
                    if (component is T)
                    {
                        found.Add((T)(object)component);
                    }
                }
            }
            return found;
        }

        public static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (var component in go.Components.ToArray())
            {
                if (component is MonoBehaviour && !component.IsDestroyed)
                {
                    Call(component, method, arg);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            _objects.Remove(go);
        }

        internal static void RequestLevel(string level)
        {
            _levelToLoad = level;
        }

        /// <summary>
        /// Calls a message by name, private ones and those of base classes included; a method that
        /// returns IEnumerator runs as a coroutine. An exception is logged, as Unity does.
        /// </summary>
        internal static void Call(Component target, string method, params object[] args)
        {
            var type = target.GetType();
            string key = type.FullName + "." + method;
            MethodInfo info;
            if (!_methods.TryGetValue(key, out info))
            {
                info = FindMethod(type, method);
                _methods[key] = info;
            }
            if (info == null)
            {
                return;
            }
            int count = info.GetParameters().Length;
            if (count > args.Length)
            {
                return;
            }
            var parameters = count == 0 ? null : args;
            try
            {
                var result = info.Invoke(target, parameters);
                var routine = result as IEnumerator;
                if (routine != null)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        private static MethodInfo FindMethod(Type type, string method)
        {
            for (var current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
            {
                foreach (var info in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (info.Name == method && info.GetParameters().Length <= 1)
                    {
                        return info;
                    }
                }
            }
            return null;
        }

        private static void CallAll(string method)
        {
            foreach (var behaviour in ActiveComponents<MonoBehaviour>())
            {
                if (behaviour.enabled && behaviour.Started && behaviour.gameObject.Live)
                {
                    Call(behaviour, method);
                }
            }
        }

        private static List<MonoBehaviour> AllBehaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (var go in _objects.ToArray())
            {
                foreach (var component in go.Components)
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null && (behaviour.Coroutines.Count > 0 || behaviour.Invokes.Count > 0))
                    {
                        found.Add(behaviour);
                    }
                }
            }
            return found;
        }

        private static void LoadLevelNow()
        {
            string level = _levelToLoad;
            _levelToLoad = null;
            foreach (var go in _objects.ToArray())
            {
                if (go.transform.parent == null && !go.IsDestroyed && !go.KeepOnLoad && go.InScene)
                {
                    go.DestroyTree();
                }
            }
            if (LevelLoader != null)
            {
                LevelLoader(level);
            }
            foreach (var behaviour in ActiveComponents<MonoBehaviour>())
            {
                // Every receiver gets 0 as the level argument, whereas Unity passes the index of
                // the level that was loaded.
                Call(behaviour, "OnLevelWasLoaded", 0);
            }
        }
    }

    /// <summary>
    /// Instantiate: copies a GameObject's tree and components. References to objects inside the
    /// tree point to the copies, and a script's fields are copied as Unity serializes them.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            var component = original as Component;
            var go = component != null ? component.gameObject : original as GameObject;
            if (go == null)
            {
                return original.ShallowCopy();
            }
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(go, null, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (go.activeSelf)
            {
                copy.SetActive(true);
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (parent == null)
            {
                // The root stays inactive until the copy is complete, so that no message comes early.
                copy.SetActive(false);
            }
            else
            {
                copy.transform.SetParent(parent, false);
                copy.SetActive(source.activeSelf);
            }
            map[source] = copy;
            foreach (var component in source.Components)
            {
                map[component] = component is Transform
                    ? (component is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform)
                    : copy.AddComponent(component.GetType());
            }
            foreach (var child in source.transform.Children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            bool engineType = source.GetType().Assembly == typeof(Cloner).Assembly;
            for (var type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || (field.IsInitOnly && !engineType))
                    {
                        continue;
                    }
                    if (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopyValue(field.GetValue(source), engineType, map, out value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool TryCopyValue(object value, bool engineType, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            var array = value as Array;
            if (array != null)
            {
                var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    TryCopyValue(array.GetValue(i), engineType, map, out element);
                    newArray.SetValue(element, i);
                }
                copy = newArray;
                return true;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    object element;
                    TryCopyValue(item, engineType, map, out element);
                    list.Add(element);
                }
                copy = list;
                return true;
            }
            if (type.IsSerializable && !(value is Delegate))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            // Unity does not serialize other references: a script's copy keeps its own default.
            return engineType;
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are public fields that any code can write, and Step advances them. In Unity, time,
        /// deltaTime, unscaledTime, unscaledDeltaTime and frameCount are read-only.
        /// </summary>
        public static float time;
        public static float deltaTime;
        public static float unscaledTime;
        public static float unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static List<KeyCode> _keys = new List<KeyCode>();

        public static bool multiTouchEnabled = true;

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.Contains(key);
        }

        internal static void NextFrame(Touch[] touches, List<KeyCode> keys)
        {
            // With multi-touch off, only the first finger is reported.
            _touches = !multiTouchEnabled && touches.Length > 1 ? new[] { touches[0] } : touches;
            _keys = new List<KeyCode>(keys);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values that only SetScreenSize or direct writes change, whereas Unity
        /// reports the real screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Step never reads this value, so frames advance by whatever frameTime the caller passes,
        /// unlike Unity, which paces the player toward this rate.
        /// </summary>
        public static int targetFrameRate = -1;

        /// <summary>
        /// This always returns the host's folder under the system temp path unless
        /// EngineHost.PersistentDataPath is reassigned; Unity gives a per-application folder chosen
        /// by the platform.
        /// </summary>
        public static string persistentDataPath
        {
            get { return EngineHost.PersistentDataPath; }
        }

        /// <summary>
        /// This returns whatever EngineHost.InternetReachability holds, local network by default,
        /// instead of querying the device's connection as Unity does.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return EngineHost.InternetReachability; }
        }

        public static void Quit()
        {
            // This only sets a flag for the host to read; nothing stops running, whereas Unity
            // shuts the player down.
            EngineHost.QuitRequested = true;
        }

        /// <summary>Loads the scene at the end of the frame, through EngineHost.LevelLoader.</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLevel(name);
        }
    }
}
