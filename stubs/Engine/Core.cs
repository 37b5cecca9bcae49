// Stand-in for the Unity engine's core: objects, components, the transform hierarchy, the
// behaviour lifecycle, coroutines, time, input, camera, screen and logging. The frame loop that
// Unity runs is Engine.Frame, driven by the console player (stubs/Player) or by the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, position, rotation, parent);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                Engine.pendingDestroy.Add((obj, Time.timeAsDouble + t));
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which marks the object so that it survives a
        /// scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
            {
                return Engine.scene.Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            }
            return Engine.Active<Component>().OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool _active = true;
        private Transform _transform;

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            isAsset = asset;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.Attach(this);
            if (!asset)
            {
                Engine.scene.Add(this);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _active = value;
            // Activating here only runs Awake on scripts not yet awoken, and deactivating only
            // stops coroutines; Unity also calls OnEnable and OnDisable, which this stub never
            // sends.
            if (!was && activeInHierarchy)
            {
                Engine.Awaken(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Deactivated(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Cloner.InitSerialized(c);
            if (!isAsset && activeInHierarchy && c is MonoBehaviour mb)
            {
                Engine.Awake(mb);
            }
            return c;
        }

        /// <summary>
        /// Compares the whole name only, unlike Unity, which reads a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        /// <summary>Calls the named method on every enabled script of this object that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.enabled && !mb.destroyed)
                {
                    Engine.Call(mb, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        internal void Attach(GameObject go)
        {
            _gameObject = go;
            go.components.Add(this);
        }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        /// <summary>
        /// Only the getter is overridden, so setting name on a component writes the component's own
        /// field and leaves the object's name unchanged, unlike Unity, which renames the
        /// GameObject.
        /// </summary>
        public override string name
        {
            get { return _gameObject.name; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(transform, list);
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> list)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            list.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t)
            {
                Collect(child, list);
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>
        /// Changing this only stores the flag; Unity also calls OnEnable or OnDisable on the script
        /// when it changes.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.Stop());
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.Where(c => c.methodName == methodName).ToList().ForEach(c => c.Stop());
        }

        public void StopAllCoroutines()
        {
            coroutines.ToList().ForEach(c => c.Stop());
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running coroutine: resumed after Update, once per frame, until its routine ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private int waitFrame;
        private double waitUntil;
        private Coroutine waitFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready => !done && Time.frameCount > waitFrame && Time.timeAsDouble >= waitUntil && (waitFor == null || waitFor.done);

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                waitFrame = Time.frameCount;
                waitUntil = 0;
                waitFor = null;
                object y = top.Current;
                if (y is WaitForSeconds w)
                {
                    waitUntil = Time.timeAsDouble + w.seconds;
                }
                else if (y is Coroutine c)
                {
                    waitFor = c;
                }
                else if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                return;
            }
        }
    }

    public static class Time
    {
        internal static float _deltaTime;
        internal static bool inFixedStep;
        internal static double _time;
        internal static double realtime;
        internal static int _frameCount;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : _deltaTime;
        internal static double timeAsDouble => _time;
        public static float realtimeSinceStartup => (float)realtime;
        public static int frameCount => _frameCount;
    }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3];
        internal static readonly bool[] down = new bool[3];
        internal static readonly bool[] up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Sets button 0 for the coming frame: pressed, held, or released.</summary>
        internal static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            down[0] = pressed && !held[0];
            up[0] = !pressed && held[0];
            held[0] = pressed;
        }

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3);
            Array.Clear(up, 0, 3);
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub; Unity reports the size of the actual screen or
        /// window.
        /// </summary>
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Only writes a line to standard error; Unity vibrates the device.
            Debug.Write("Vibrate", "device vibrates");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        internal static void Write(string kind, object message)
        {
            Console.Error.WriteLine(kind + ": " + message);
        }
    }

    public struct LayerMask
    {
        private static Dictionary<string, int> layers;

        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                // Layers are read once from ProjectSettings/Layers.txt under ProjectRoot, one
                // index and name per line, and then cached; Unity takes them from the project's
                // layer settings. A name that appears twice makes ToDictionary throw.
                layers = File.ReadAllLines(Path.Combine(Engine.ProjectRoot, "ProjectSettings", "Layers.txt"))
                    .Select(l => l.Trim().Split(new[] { ' ' }, 2)).Where(p => p.Length == 2)
                    .ToDictionary(p => p[1].Trim(), p => int.Parse(p[0]));
            }
            return layers.TryGetValue(layerName, out int i) ? i : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int i = NameToLayer(n);
                if (i >= 0)
                {
                    mask |= 1 << i;
                }
            }
            return mask;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        /// <summary>
        /// Returns the first active, enabled camera whatever its tag, unlike Unity, which returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault();

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always maps as an orthographic camera that looks along z with no rotation; Unity uses
        /// the camera's own projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = 2f * orthographicSize;
            return new Vector3(c.x + (position.x / Screen.width - 0.5f) * h * aspect, c.y + (position.y / Screen.height - 0.5f) * h, c.z + position.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 c = transform.position;
            float h = 2f * orthographicSize;
            return new Vector3(((world.x - c.x) / (h * aspect) + 0.5f) * Screen.width, ((world.y - c.y) / h + 0.5f) * Screen.height, 0);
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>Active components T under every canvas, in the order they are drawn (later on top).</summary>
        internal static List<T> DrawOrder<T>() where T : Component
        {
            var list = new List<T>();
            foreach (Canvas canvas in Engine.Active<Canvas>())
            {
                Collect(canvas.transform, list);
            }
            return list;
        }

        private static void Collect<T>(Transform t, List<T> list) where T : Component
        {
            if (t.gameObject.activeInHierarchy)
            {
                list.AddRange(t.gameObject.components.OfType<T>());
                foreach (Transform child in t.children)
                {
                    Collect(child, list);
                }
            }
        }
    }

    public class CanvasGroup : Component
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            set { m_Enabled = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        public Vector2 size = new Vector2(1, 1);
    }

    public class LineRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Only records the value; no animation state changes, unlike Unity, where parameters drive
        /// the animator's transitions.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;
        public bool loop;

        /// <summary>
        /// No sound plays: a clip that is not muted is only logged with its scaled volume, and loop
        /// is stored but never read here.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute && clip != null)
            {
                Debug.Write("Sound", clip.name + " volume " + volume * volumeScale);
            }
        }
    }

    public class Sprite : Object
    {
        internal Vector2 size = new Vector2(1, 1);
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>Unity's player loop: the scene, one frame at a time.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static Action BeforeUpdate;
        internal static bool quitRequested;
        private static double fixedAccum;
        private static string projectRoot;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The folder that holds Resources/ and ProjectSettings/.</summary>
        internal static string ProjectRoot
        {
            get
            {
                if (projectRoot == null)
                {
                    foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    {
                        for (var d = new DirectoryInfo(start); d != null && projectRoot == null; d = d.Parent)
                        {
                            if (Directory.Exists(Path.Combine(d.FullName, "ProjectSettings")) && Directory.Exists(Path.Combine(d.FullName, "Resources")))
                            {
                                projectRoot = d.FullName;
                            }
                        }
                    }
                }
                return projectRoot ?? throw new DirectoryNotFoundException("No Resources/ and ProjectSettings/ found");
            }
        }

        internal static List<T> Active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed && !(c is Behaviour b && !b.enabled))
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a script and goes on with the next one.
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        internal static void Awaken(GameObject go)
        {
            foreach (GameObject g in Subtree(go).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    Awake(mb);
                }
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            }
            return list;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Active<MonoBehaviour>().Where(mb => mb.awoken).ToList();
        }

        /// <summary>One frame of dt seconds of real time, scaled by Time.timeScale.</summary>
        internal static void Frame(float dt = 1f / 60f)
        {
            // This loop sends Start, FixedUpdate, Update and the coroutine steps, but never
            // LateUpdate, OnEnable or OnDisable, which Unity calls in each frame or on enabling
            // and disabling.
            Time._frameCount++;
            Time.realtime += dt;
            Time._deltaTime = dt * Time.timeScale;
            Time._time += Time._deltaTime;
            foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started))
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            fixedAccum += Time._deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Send("FixedUpdate", true);
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Action events = BeforeUpdate;
            BeforeUpdate = null;
            events?.Invoke();
            Send("Update", true);
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb.coroutines.ToList())
                {
                    if (c.Ready && mb.gameObject.activeInHierarchy)
                    {
                        c.Step();
                    }
                }
            }
            DG.Tweening.TweenManager.Tick(Time._deltaTime);
            DestroyDue();
            Input.EndFrame();
        }

        private static void Send(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy && mb.enabled && (mb.started || !startedOnly))
                {
                    Call(mb, message);
                }
            }
        }

        private static void DestroyDue()
        {
            foreach (var p in pendingDestroy.Where(p => p.due <= Time.timeAsDouble + 1e-9).ToList())
            {
                pendingDestroy.Remove(p);
                DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    mb.StopAllCoroutines();
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            // Destroying a Transform here destroys its whole GameObject and subtree, unlike Unity,
            // which refuses to destroy a Transform and logs an error.
            GameObject go = obj is Transform t ? t.gameObject : obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            List<GameObject> all = Subtree(go);
            foreach (MonoBehaviour mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken).ToList())
            {
                mb.StopAllCoroutines();
                Call(mb, "OnDestroy");
            }
            go.transform.SetParent(null, true);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(x => x.destroyed = true);
                scene.Remove(g);
            }
        }

        /// <summary>OnApplicationPause(true), then (false), as when the app goes to the background and back.</summary>
        internal static void Suspend()
        {
            foreach (bool pause in new[] { true, false })
            {
                foreach (MonoBehaviour mb in Behaviours())
                {
                    Call(mb, "OnApplicationPause", pause);
                }
                if (pause)
                {
                    // Going to the background writes PlayerPrefs, as on a phone.
                    PlayerPrefs.Save();
                }
            }
        }

        internal static void Quit()
        {
            if (quitRequested)
            {
                return;
            }
            quitRequested = true;
            foreach (MonoBehaviour mb in Behaviours())
            {
                Call(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
            Debug.Write("Log", "Application.Quit");
        }

        /// <summary>Drops the whole scene and the engine's state, as a new launch of the app.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                go.components.ForEach(x => x.destroyed = true);
            }
            scene.Clear();
            pendingDestroy.Clear();
            BeforeUpdate = null;
            quitRequested = false;
            fixedAccum = 0;
            Time.timeScale = 1f;
            Time._time = 0;
            Time.realtime = 0;
            Time._frameCount = 0;
            Input.EndFrame();
            Input.held[0] = false;
            DG.Tweening.TweenManager.Clear();
            Physics2D.Clear();
            PlayerPrefs.Reload();
        }
    }
}
