// Stand-in for the Unity engine (UnityEngine), not the engine itself: only the members that the
// game's scripts and its own classes call, and a frame loop on a simulated clock (Engine) in place
// of Unity's player loop. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones a GameObject, or a component's GameObject, with its components' values, and
        /// returns the like of what it was given. The clone is placed active at the root of the
        /// scene, as a clone of a prefab asset is (the scene host keeps its prefabs inactive, off
        /// the screen).
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is not used; Unity gives the clone that rotation.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)");
            // Only the object's own components are copied, and shallowly: its children are not
            // cloned and reference fields stay shared with the original, whereas Unity clones the
            // whole hierarchy.
            foreach (Component component in source.components)
            {
                clone.Attach(component.Copy());
            }
            clone.transform.SetParent(null);
            clone.transform.position = position;
            return original is GameObject ? clone as T : clone.GetComponent(original.GetType()) as T;
        }

        /// <summary>Applied at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.toDestroy.Add(obj);

        public static void DestroyImmediate(Object obj) => obj.Kill();

        public static T FindObjectOfType<T>() where T : Component => FindObjectOfType(typeof(T)) as T;

        public static Component FindObjectOfType(Type type) =>
            Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).FirstOrDefault(c => !(c is null));

        internal virtual void Kill() => destroyed = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Adding a RectTransform replaces the Transform, as in Unity.</summary>
        public T AddComponent<T>() where T : Component
        {
            // Awake is never called here, on adding or later, while Unity calls it as the
            // component is added; Engine drives only Start and Update.
            T component = (T)Activator.CreateInstance(typeof(T));
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.destroyed = false;
            if (component is Transform t)
            {
                components.Remove(transform);
                components.Insert(0, t);
                transform = t;
            }
            else
            {
                components.Add(component);
            }
        }

        /// <summary>Calls the method on each of this object's components that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    received = true;
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        /// <summary>Active objects only.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal override void Kill()
        {
            base.Kill();
            Engine.objects.Remove(this);
            foreach (GameObject child in Engine.objects.Where(o => ReferenceEquals(o.transform.parent, transform)).ToArray())
            {
                child.Kill();
            }
            foreach (Component component in components.ToArray())
            {
                component.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component Copy() => (Component)MemberwiseClone();

        internal override void Kill()
        {
            base.Kill();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            // The parent's rotation and scale are left out, so world position is just the sum of
            // local positions; Unity applies both.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// The local position is kept, so the world position moves with the new parent; Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent) => parent = newParent;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, around a centred pivot.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 c = position;
            float halfWidth = sizeDelta.x * localScale.x / 2f, halfHeight = sizeDelta.y * localScale.y / 2f;
            fourCornersArray[0] = new Vector3(c.x - halfWidth, c.y - halfHeight, c.z);
            fourCornersArray[1] = new Vector3(c.x - halfWidth, c.y + halfHeight, c.z);
            fourCornersArray[2] = new Vector3(c.x + halfWidth, c.y + halfHeight, c.z);
            fourCornersArray[3] = new Vector3(c.x + halfWidth, c.y - halfHeight, c.z);
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal int sinceFrame;
        internal double sinceTime;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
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

    /// <summary>
    /// Unity's player loop, on a simulated clock; not a Unity API. Each frame: the answers that
    /// the stand-in services queued, Start once and then Update on every active behaviour, the
    /// coroutines that are due, those waiting for the end of the frame, then Destroy.
    /// </summary>
    public static class Engine
    {
        public const double FrameSeconds = 0.02;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Action>> answers = new List<KeyValuePair<double, Action>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        internal static int frameCount;

        /// <summary>The scene's objects, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        internal static double time => frameCount * FrameSeconds;

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void RunSeconds(double seconds) => RunFrames((int)Math.Ceiling(seconds / FrameSeconds - 1e-9));

        /// <summary>Empties the scene and sets the clock back, for a fresh launch.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
            {
                o.Kill();
            }
            toDestroy.Clear();
            answers.Clear();
            coroutines.Clear();
            started.Clear();
            frameCount = 0;
        }

        public static void Frame()
        {
            frameCount++;
            foreach (KeyValuePair<double, Action> answer in answers.Where(a => a.Key <= time + 1e-6).ToArray())
            {
                answers.Remove(answer);
                Guard(answer.Value);
            }
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b != null && b.gameObject.activeInHierarchy && started.Add(b)))
            {
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b != null && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
            Resume(false);
            Resume(true);
            foreach (Object obj in toDestroy.ToArray())
            {
                obj.Kill();
            }
            toDestroy.Clear();
        }

        /// <summary>A stand-in service's answer, given on the first frame that many seconds on.</summary>
        internal static void Answer(double seconds, Action answer) => answers.Add(new KeyValuePair<double, Action>(time + seconds, answer));

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info != null)
            {
                // A Start that returns IEnumerator is invoked but its enumerator is dropped, so
                // its body never runs; Unity runs such a Start as a coroutine.
                Guard(() => info.Invoke(behaviour, null));
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            if (Step(coroutine))
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        static bool Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                return false;
            }
            coroutine.waitingFor = coroutine.routine.Current;
            coroutine.sinceFrame = frameCount;
            coroutine.sinceTime = time;
            return true;
        }

        static bool Due(Coroutine c, bool endOfFrame)
        {
            if (c.waitingFor is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (c.waitingFor is WaitForSeconds wait)
            {
                return !endOfFrame && time >= c.sinceTime + wait.seconds - 1e-6;
            }
            return !endOfFrame && c.sinceFrame < frameCount;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (Due(c, endOfFrame))
                {
                    bool goesOn = false;
                    Guard(() => goesOn = Step(c));
                    if (!goesOn)
                    {
                        coroutines.Remove(c);
                    }
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 seconds, where Unity reports each frame's real duration.
        /// </summary>
        public static float deltaTime => (float)Engine.FrameSeconds;

        public static float time => (float)Engine.time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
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

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// Unity includes the maximum; here NextDouble is below 1, so the maximum comes out only by
        /// float rounding or when it equals the minimum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public enum TextureFormat
    {
        RGB24
    }

    /// <summary>With no renderer, the pixels that ReadPixels reads stay blank.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Apply does nothing here; Unity uploads the texture's pixels to the graphics card.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Any camera on an active object is returned, with no check of the MainCamera tag that
        /// Unity's Camera.main requires.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>A plain mapping: one world unit is one screen pixel.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// Settable here, and GameTest sets it; in Unity it is read-only and reports the running
        /// player.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// A fixed identifier, where Unity reports the one set for the build.
        /// </summary>
        public static string identifier => "com.example.puzzle";

        /// <summary>
        /// Settable here, unlike Unity's read-only path; GameTest points it at a fresh temporary
        /// folder for each test.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), identifier);
    }

    /// <summary>Kept in a file under Application.persistentDataPath, so that it survives a restart.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> prefs;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Read from the file once for each persistentDataPath; every write goes through to it.
        static Dictionary<string, string> Read()
        {
            if (loadedFrom != File)
            {
                prefs = System.IO.File.Exists(File)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                    : new Dictionary<string, string>();
                loadedFrom = File;
            }
            return prefs;
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : string.Empty;

        public static void SetString(string key, string value)
        {
            Read()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Button : Component
    {
        public bool interactable { get; set; } = true;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Stand-in for Unity's analytics service: prints the event and its data.</summary>
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
    }
}
