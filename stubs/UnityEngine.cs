// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): a plain host, not
// a rebuild. It holds the members that the game's scripts call, and Engine, a small frame loop that
// plays Unity's player loop (Awake, Start, FixedUpdate, Update, coroutines) for the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// A component leaves its GameObject; a GameObject goes with its components and children.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, while Unity waits until the end of the
            // current frame.
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                Engine.objects.Remove(gameObject);
                foreach (Component part in gameObject.components)
                {
                    part.destroyed = true;
                }
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// The first live one on an active object.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }
#pragma warning restore 660, 661

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Off while this object or any parent is off.
        /// </summary>
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag: Unity runs Awake for a first-activated object's behaviours
            // inside SetActive, here they wait for the next Engine.Step.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Unity calls Awake at once when a component is added to an active object; here it
            // waits for the next Engine.Step.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield at once; Engine resumes it on later frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// World position and rotation are the parent's plus the local ones (translation and euler
    /// angles only).
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localEuler;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity, where a child's offset is
            // rotated and scaled by its parent.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation
        {
            // Rotations combine by adding euler angles per axis here, while Unity composes
            // quaternions.
            get { return new Quaternion { eulerAngles = Wrap(parent == null ? localEuler : parent.rotation.eulerAngles + localEuler) }; }
            set { localEuler = parent == null ? value.eulerAngles : value.eulerAngles - parent.rotation.eulerAngles; }
        }

        public Quaternion localRotation
        {
            get { return new Quaternion { eulerAngles = localEulerAngles }; }
            set { localEuler = value.eulerAngles; }
        }

        /// <summary>
        /// Read back in 0 to 360, as Unity does.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return Wrap(localEuler); }
            set { localEuler = value; }
        }

        public void Rotate(Vector3 eulers)
        {
            localEuler += eulers;
        }

        private static Vector3 Wrap(Vector3 euler)
        {
            return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
        }

        private static float Wrap(float angle)
        {
            angle %= 360;
            return angle < 0 ? angle + 360 : angle;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right
        {
            get { return new Vector3(1, 0, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            // Drops trailing zeros, giving (20, 0, 40), where Unity prints a fixed number of
            // decimals.
            return FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
        }
    }

    /// <summary>
    /// Holds euler angles.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Unity's Quaternion stores x, y, z and w; here only euler angles are kept.
        /// </summary>
        public Vector3 eulerAngles;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here; in Unity deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Kept in memory until Engine.Reset.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity saves these between runs of the program; here they last only as long as the
        /// process.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public class ParticleSystem : Component
    {
        public int maxParticles;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>
    /// No physics runs here: velocity is only stored and never moves the object.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>
    /// The frame loop that Unity's player loop plays for the host: one Step is a frame of 0.02 s.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        public static GameObject[] Objects
        {
            get { return objects.ToArray(); }
        }

        /// <summary>
        /// Awake for every behaviour on an active object not yet awoken, then Start for every
        /// enabled one not yet started, then FixedUpdate, Update, and the coroutines whose wait is
        /// over, in the order they were started.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            foreach (MonoBehaviour behaviour in Live(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Live(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame here; Unity may run it zero or several times
            // per frame.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour behaviour in Live(b => b.started))
                {
                    Call(behaviour, message);
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                // A coroutine whose owner is destroyed or inactive is dropped.
                if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy || (frame >= routine.resume && !Advance(routine)))
                {
                    routines.Remove(routine);
                }
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>
        /// Destroys every object and clears time, coroutines and PlayerPrefs.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in Objects)
            {
                Object.Destroy(gameObject);
            }
            routines.Clear();
            PlayerPrefs.ints.Clear();
            frame = 0;
            Time.time = 0;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        private static List<MonoBehaviour> Live(Func<MonoBehaviour, bool> which)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(which).ToList();
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy || (!behaviour.enabled && message != "Awake"))
            {
                return;
            }
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A Start written as a coroutine is called, but its enumerator is discarded here,
            // where Unity would run it as a coroutine.
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// Runs to the next yield: WaitForSeconds resumes by game time, anything else next frame.
        /// </summary>
        private static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resume = frame + (wait == null ? 1 : (int)Math.Ceiling(wait.seconds / Time.deltaTime - 0.001f));
            return true;
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resume;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}
