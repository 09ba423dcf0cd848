// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI), so the game's scripts
// build and run on plain .NET: scene objects, components, script messages, coroutines, game time
// and a frame loop (Engine). It has no renderer, physics or audio device: a renderer keeps its
// material, an animator its parameters, an audio source whether it plays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        /// <summary>
        /// A component passed here fails the cast, whereas Unity accepts a component and keeps its
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        internal virtual void Kill() => destroyed = true;

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ((object)a == null || a.destroyed) ? ((object)b == null || b.destroyed) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        /// <summary>
        /// Only the flag changes here. Unity would also run Awake and OnEnable on the scripts when
        /// the object turns active, and OnDisable when it turns inactive; in this stub, a script
        /// not yet woken gets Awake at the next Engine.Frame.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script && activeInHierarchy)
            {
                script.Wake();
            }
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>Calls the named method, private ones too, on every script of an active object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no script has is skipped silently, while Unity's default
            // RequireReceiver option logs an error.
            if (activeInHierarchy)
            {
                foreach (var script in components.OfType<MonoBehaviour>().ToList())
                {
                    script.Call(methodName, value);
                }
            }
        }

        internal override void Kill()
        {
            base.Kill();
            all.Remove(this);
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Kill();
            }
            foreach (var component in components.ToList())
            {
                component.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override void Kill()
        {
            base.Kill();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (coroutine.Step())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        internal void Wake()
        {
            awoken = true;
            Call("Awake");
        }

        internal void Call(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    /// <summary>A running coroutine: it goes on when what it last yielded is due.</summary>
    public class Coroutine
    {
        readonly IEnumerator routine;
        WaitForSeconds wait;
        double from;

        internal Coroutine(IEnumerator routine) => this.routine = routine;

        // The allowance absorbs the rounding of the summed frame times.
        internal bool Due => wait == null || (wait.realtime ? Engine.realtime : Engine.time) - from >= wait.seconds - 1e-6;

        /// <summary>Runs to the next yield; false once the coroutine has ended.</summary>
        internal bool Step()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            // Anything but a WaitForSeconds resumes at the next frame, including a yielded
            // Coroutine, which Unity would wait for to the end.
            wait = routine.Current as WaitForSeconds;
            from = wait != null && wait.realtime ? Engine.realtime : Engine.time;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        internal bool realtime;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) => realtime = true;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// A plain world position: children do not follow a moved parent here, unlike in Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Quaternion localRotation
        {
            get => parent == null ? rotation : parent.rotation.Inverse * rotation;
            set => rotation = parent == null ? value : parent.rotation * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public Transform GetChild(int index) => children[index];
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal Quaternion Inverse => new Quaternion(-x, -y, -z, w);

        /// <summary>Degrees about z, then x, then y, as the engine turns them.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float x, float y, float z, float degrees)
        {
            var half = degrees * Math.PI / 360;
            var sin = (float)Math.Sin(half);
            return new Quaternion(x * sin, y * sin, z * sin, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0) * q.Inverse;
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material material { set => sharedMaterial = value; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// An unknown parameter reads as false or 0 here, without the warning Unity logs.
        /// </summary>
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Playing never ends by itself here; in Unity a non-looping source stops when its clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, unlike Unity, which saves the values to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// The stand-in's frame loop, for the start and the tests: 60 frames a game second, each one
    /// Start where due, Update, the due coroutines and LateUpdate on every enabled script of an
    /// active object, then the objects destroyed during the frame are removed.
    /// </summary>
    public static class Engine
    {
        internal static double time, realtime;
        internal static readonly List<Object> doomed = new List<Object>();

        /// <summary>Starts an empty scene; objects marked DontDestroyOnLoad stay.</summary>
        public static void LoadScene()
        {
            foreach (var gameObject in GameObject.all.ToList())
            {
                var root = gameObject.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                if (!root.gameObject.keep)
                {
                    gameObject.Kill();
                }
            }
        }

        public static void Run(float seconds)
        {
            for (var frames = Math.Round(seconds * 60); frames > 0; frames--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60;
            time += Time.deltaTime;
            realtime += 1.0 / 60;
            var scripts = GameObject.all.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            IEnumerable<MonoBehaviour> live = scripts.Where(s => !s.destroyed && s.enabled && s.gameObject.activeInHierarchy);
            foreach (var script in live.Where(s => !s.started))
            {
                if (!script.awoken)
                {
                    script.Wake();
                }
                script.started = true;
                script.Call("Start");
            }
            foreach (var script in live)
            {
                script.Call("Update");
            }
            // The coroutines of a disabled script or an inactive object pause here and go on once
            // it is live again. In Unity, disabling the script leaves them running, and
            // deactivating the object stops them for good.
            foreach (var script in live)
            {
                foreach (var coroutine in script.coroutines.ToList())
                {
                    if (coroutine.Due && !coroutine.Step())
                    {
                        script.coroutines.Remove(coroutine);
                    }
                }
            }
            foreach (var script in live)
            {
                script.Call("LateUpdate");
            }
            foreach (var obj in doomed.ToList())
            {
                obj.Kill();
            }
            doomed.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill;

        /// <summary>Kept within 0..1, as the engine does.</summary>
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
