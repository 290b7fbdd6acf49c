// Stand-in for the Unity engine (UnityEngine): not the engine, only a plain frame loop, the
// MonoBehaviour lifecycle and the object hierarchy, enough for the plug-in to run outside Unity.
// Positions add up along the hierarchy without parent rotation or scale; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// As in Unity, the object stays until the end of the frame, then leaves the hierarchy.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Only a GameObject can be passed here, with no delay; Unity's Object.Destroy also
            // takes components or assets and an optional delay.
            PlayerLoop.destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            PlayerLoop.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            // Compares names only and returns the first object in creation order; Unity reads a
            // name containing '/' as a hierarchy path.
            return PlayerLoop.objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// The engine calls Awake as soon as a MonoBehaviour is added.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                PlayerLoop.behaviours.Add(behaviour);
                // Only Awake is sent here; Unity also calls OnEnable, which this stub never sends.
                behaviour.Send("Awake");
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        internal void Remove()
        {
            if (!PlayerLoop.objects.Remove(this))
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Remove();
            }
            transform.parent = null;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                PlayerLoop.behaviours.Remove(behaviour);
                behaviour.Send("OnDestroy");
            }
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

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 eulerAngles
        {
            // Returns the local rotation, whereas Unity's Transform.eulerAngles is the world
            // rotation.
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            // Returns the first object with any Camera; Unity's Camera.main needs an enabled
            // camera tagged MainCamera.
            get { return PlayerLoop.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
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

        public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    /// <summary>
    /// Holds its Euler angles, each in [0, 360), rather than four quaternion components.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler)
        {
            Func<float, float> wrap = a => (a % 360 + 360) % 360;
            return new Quaternion { eulerAngles = new Vector3(wrap(euler.x), wrap(euler.y), wrap(euler.z)) };
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class GUI
    {
        /// <summary>
        /// The label of the on-screen button the host presses for the next frame.
        /// </summary>
        public static string pressedLabel;

        public static bool Button(Rect position, string text)
        {
            // Draws nothing and ignores position. It returns true while pressedLabel equals this
            // text, where Unity returns true on a user click.
            return text == pressedLabel;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime
        {
            // Fixed at 1/32 s, so 32 frames make one second of Time.time; Unity measures each
            // frame's real duration.
            get { return 1f / 32; }
        }

        internal static void Advance()
        {
            time += deltaTime;
        }
    }

    public static class Caching
    {
        /// <summary>
        /// Nothing is downloaded into an engine cache here, so clearing always succeeds.
        /// </summary>
        public static bool ClearCache()
        {
            return true;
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
            Console.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                    : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get { return dataPath + "/PersistentData"; }
        }
    }

    /// <summary>
    /// The engine's frame loop; the host runs it one frame at a time.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();

        /// <summary>
        /// Start for behaviours that have not had it, then Update, LateUpdate and OnGUI, then the
        /// destruction that the frame asked for.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance();
            MonoBehaviour[] current = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in current.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            // OnGUI runs once a frame here, while Unity may call it several times a frame, once
            // per GUI event.
            foreach (string message in new[] { "Update", "LateUpdate", "OnGUI" })
            {
                foreach (MonoBehaviour behaviour in current)
                {
                    behaviour.Send(message);
                }
            }
            GUI.pressedLabel = null;
            foreach (GameObject obj in destroyed.ToArray())
            {
                obj.Remove();
            }
            destroyed.Clear();
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (Action call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> calls = new List<Action<T>>();

        public void AddListener(Action<T> call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T arg)
        {
            foreach (Action<T> call in calls.ToArray())
            {
                call(arg);
            }
        }
    }
}
