// Stand-in for the Unity engine: only the types and members that the game's scripts call, with a
// frame loop (Engine) that a host program drives. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }
        internal virtual bool alive { get { return true; } }

        /// <summary>
        /// Only this conversion treats a destroyed object as missing. This stub does not overload
        /// == and !=, so a destroyed object still compares unequal to null, whereas Unity's ==
        /// reports it as null.
        /// </summary>
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.alive; }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Awake runs on every MonoBehaviour in the copy, inactive objects included. Unity
            // calls Awake only on objects that are active.
            Engine.AwakeTree(copy);
            return copy;
        }

        public static void Destroy(Object o)
        {
            // Given a component, this stub destroys the whole GameObject it is on. Unity's Destroy
            // on a component removes only that component.
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) Engine.Destroy(go);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            go.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true, destroyed, kept;
        bool active = true;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene) Engine.objects.Add(this);
        }

        internal override bool alive { get { return !destroyed; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A fresh object's Transform is swapped for the RectTransform asked for.
                components[0] = t;
                transform = t;
                return c;
            }
            components.Add(c);
            if (c is TextMesh) AddComponent<Renderer>();
            // Awake runs at once even when the object is inactive. Unity holds Awake until the
            // object first becomes active.
            if (c is MonoBehaviour m && inScene) Engine.Awake(m);
            return c;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool alive { get { return !gameObject.destroyed; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        // World positions add up the parents' positions; parents' scale and rotation are not applied.
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public override string ToString() { return "(" + x.ToString("0.#") + ", " + y.ToString("0.#") + ")"; }
    }

    public struct Quaternion
    {
        public float angle;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion AngleAxis(float angle, Vector3 axis) { return new Quaternion { angle = angle }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    // Blank placeholders that carry a name.
    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }
    public class Font : Object { public Material material; }

    public class Renderer : Component { public Material sharedMaterial; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        // The box's size, which the scene sets.
        public Vector3 size;
        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public enum TextAnchor { MiddleCenter }

    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
        public string text;
    }

    public class Animator : Behaviour
    {
        public void Play(string state) { Console.WriteLine("animator " + name + " plays " + state); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop. In Unity it turns false by itself when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Console.WriteLine("music plays " + clip?.name); }
        public void Stop() { isPlaying = false; Console.WriteLine("music stops " + clip?.name); }
        public void PlayOneShot(AudioClip c) { Console.WriteLine("effect " + c.name); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns the first camera on an active object, whatever its tag. Unity returns the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(); } }

        // An orthographic camera at scale 1: a screen point is the same world point.
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, transform.position.z), Vector3.forward); }
    }

    // A box of the given size around its object's position.
    public class Collider2D : Behaviour { public Vector3 size; }

    public struct RaycastHit2D { public Collider2D collider; }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector3 origin, Vector3 direction)
        {
            // Only boxes that contain the origin are hit, the direction is ignored, and the first
            // in creation order wins. Unity's Raycast finds colliders along the ray and returns
            // the nearest.
            Collider2D hit = Engine.Live<Collider2D>().FirstOrDefault(c =>
                Mathf.Abs(c.transform.position.x - origin.x) <= c.size.x / 2 && Mathf.Abs(c.transform.position.y - origin.y) <= c.size.y / 2);
            return new RaycastHit2D { collider = hit };
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static void OpenURL(string url) { Console.WriteLine("url " + url); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static bool down;
        public static Vector3 mousePosition;
        /// <summary>
        /// The button number is ignored, so every button reports the tap. Unity reports each button
        /// on its own.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return down; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) { return rng.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so max itself never comes back. Unity's float Range can return
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return (float)(min + rng.NextDouble() * (max - min)); }
    }

    public static class Mathf
    {
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Abs(float v) { return Math.Abs(v); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Kept in a file in the working folder, read when first used and written by Save.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> all
        {
            get
            {
                return values ??= File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))
                    : new Dictionary<string, string>();
            }
        }

        public static string GetString(string key, string def) { return all.TryGetValue(key, out string v) ? v : def; }
        public static void SetString(string key, string value) { all[key] = value; }
        public static int GetInt(string key, int def) { return int.Parse(GetString(key, def.ToString())); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void DeleteAll() { all.Clear(); }
        public static void Save() { File.WriteAllLines(file, all.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value))); }
    }

    // The frame loop, as the host program drives it: not part of Unity's API.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static List<MonoBehaviour> unawakened;
        static string nextScene;
        static bool inFrame;
        static int frame;
        static bool tapped;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
            public WWW www;
            public int frame;
        }

        // The live objects, in the order they were made.
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static IEnumerable<T> Live<T>() where T : Component
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
        }

        // A new run: no objects, time at normal speed.
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            nextScene = null;
            tapped = false;
            Time.timeScale = 1;
        }

        // A mouse press at the given world point, on the next frame.
        public static void Tap(Vector3 point)
        {
            Input.mousePosition = point;
            tapped = true;
        }

        // A prefab: an object kept out of the scene, for Instantiate to copy.
        public static GameObject Asset(string name) { return new GameObject(name, false); }

        // One frame: Start where it is due, Update, then the coroutines; then what was destroyed goes
        // and a scene that was asked for is loaded.
        public static void Frame(float seconds)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Input.down = tapped;
            tapped = false;
            try
            {
                MonoBehaviour[] live = Live<MonoBehaviour>().Where(m => m.enabled).ToArray();
                foreach (MonoBehaviour m in live.Where(m => !m.started))
                {
                    m.started = true;
                    Call(m, "Start");
                }
                foreach (MonoBehaviour m in live.Where(m => m.gameObject.alive))
                {
                    Call(m, "Update");
                }
                // While a request waits for its answer, frames take their real time.
                if (routines.Any(r => r.www != null && !r.www.isDone)) System.Threading.Thread.Sleep((int)(seconds * 1000));
                foreach (Routine r in routines.ToArray())
                {
                    if (r.frame == frame) continue;
                    if (r.www != null ? r.www.isDone : (r.wait -= Time.deltaTime) <= 0) Step(r);
                }
            }
            finally
            {
                Input.down = false;
                inFrame = false;
            }
            doomed.ForEach(Remove);
            doomed.Clear();
            if (nextScene != null) Load(nextScene);
        }

        // Asked for in a frame, the scene loads at its end; asked for between frames, at once.
        internal static void LoadScene(string name)
        {
            nextScene = name;
            if (!inFrame) Load(name);
        }

        static void Load(string name)
        {
            nextScene = null;
            Console.WriteLine("scene " + name);
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Remove);
            unawakened = new List<MonoBehaviour>();
            SceneManagement.SceneManager.build(name);
            List<MonoBehaviour> built = unawakened;
            unawakened = null;
            built.ForEach(m => Call(m, "Awake"));
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (unawakened != null) unawakened.Add(m);
            else Call(m, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            go.components.OfType<MonoBehaviour>().ToList().ForEach(Awake);
            foreach (Transform child in go.transform) AwakeTree(child.gameObject);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            if (original.transform is RectTransform) copy.AddComponent<RectTransform>();
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component c in original.components.Skip(1))
            {
                // This is a shallow member-by-member copy. Fields that point at objects or
                // components inside the original still point there, whereas Unity's Instantiate
                // points them at the matching clones.
                Component k = c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.started = false;
                copy.components.Add(k);
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform);
            return copy;
        }

        internal static void Destroy(GameObject go)
        {
            if (inFrame) doomed.Add(go);
            else Remove(go);
        }

        static void Remove(GameObject go)
        {
            foreach (Transform child in go.transform) Remove(child.gameObject);
            go.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Step(new Routine { owner = owner, steps = steps });
        }

        // Runs a coroutine to its next yield; it ends with its object.
        static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.owner || !r.steps.MoveNext()) return;
            r.www = r.steps.Current as WWW;
            r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
            r.frame = frame;
            routines.Add(r);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Unity's messages are private methods, found by name.
        static void Call(MonoBehaviour m, string message)
        {
            var key = (m.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                methods[key] = method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            try
            {
                method?.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Builds the scene of that name: set by the host program, which holds the scenes.
        public static Action<string> build = name => { };

        public static void LoadScene(string name) { Engine.LoadScene(name); }
    }
}

namespace UnityEngine.Networking
{
    // A real HTTP GET (HttpClient, which follows the http_proxy setting).
    public class WWW : IDisposable
    {
        readonly System.Threading.Tasks.Task request;
        readonly System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource();
        public string text = "";
        public string error;

        public WWW(string url) { request = Get(url); }

        public bool isDone { get { return request.IsCompleted; } }

        // Ends a request that is still running.
        public void Dispose() { cancel.Cancel(); }

        async System.Threading.Tasks.Task Get(string url)
        {
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                using (var answer = await client.GetAsync(url, cancel.Token))
                {
                    text = await answer.Content.ReadAsStringAsync();
                    if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
