// Stand-in for the Unity engine, not Unity itself: the UnityEngine, UnityEngine.Events,
// UnityEngine.UI and UnityEngine.SceneManagement types and members that src/, example/ and tests/
// call, behaving as Unity does for those calls, plus Engine, the frame loop that Unity's player runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own part: the loaded objects and the frame loop that Unity's player runs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frameCount;

        internal static void Log(string line) { Console.WriteLine("  [stand-in] " + line); }

        static List<MonoBehaviour> Behaviours() { return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList(); }

        /// <summary>One frame: time moves on, pending Starts run, then Update, then the coroutines.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            for (MonoBehaviour next; (next = Behaviours().FirstOrDefault(b => b.live && !b.started)) != null;)
            {
                next.started = true;
                next.Call("Start");
            }
            foreach (MonoBehaviour b in Behaviours()) if (b.live && b.started) b.Call("Update");
            foreach (MonoBehaviour b in Behaviours()) b.StepCoroutines();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
        }

        /// <summary>Unloads the scene: its objects are destroyed and what the stand-ins recorded is
        /// forgotten. PlayerPrefs stay, as saved data does.</summary>
        public static void Clear()
        {
            foreach (GameObject o in objects) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            Time.time = 0f;
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            SceneManager.loaded.Clear();
            AdsManager.instance = null;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>False for a missing or destroyed object, as Unity's null test.</summary>
        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, live, started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Calls a lifecycle or coroutine method by name, private ones too, as Unity does.</summary>
        internal object Call(string method, params object[] args)
        {
            return GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal void Enable()
        {
            if (live) return;
            live = true;
            if (!awoken) { awoken = true; Call("Awake"); }
            Call("OnEnable");
        }

        internal void Disable()
        {
            if (!live) return;
            live = false;
            coroutines.Clear();
            Call("OnDisable");
        }

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(new Coroutine(routine)); }

        /// <summary>Starts the named method, private ones too, with value as its argument, so that
        /// StopCoroutine(string) can stop it.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator routine = (IEnumerator)(value == null ? Call(methodName) : Call(methodName, value));
            return Begin(new Coroutine(routine) { methodName = methodName });
        }

        Coroutine Begin(Coroutine coroutine)
        {
            coroutines.Add(coroutine);
            if (!coroutine.Step()) coroutines.Remove(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.routine == routine); }

        public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }

        /// <summary>Stops only the coroutines started by that name.</summary>
        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.methodName == methodName); }

        public static void print(object message) { Console.WriteLine(message); }

        internal void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && c.Due && !c.Step()) coroutines.Remove(c);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal string methodName;
        float resumeAt;
        int steppedFrame;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        /// <summary>Once a frame: after `yield return null` the next frame, after WaitForSeconds
        /// when Time.time reaches its end.</summary>
        internal bool Due { get { return steppedFrame != Engine.frameCount && Time.time >= resumeAt; } }

        internal bool Step()
        {
            steppedFrame = Engine.frameCount;
            if (!routine.MoveNext()) return false;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            resumeAt = wait == null ? 0f : Time.time + wait.seconds;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool self = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>Awake and OnEnable run on what becomes active in the hierarchy, OnDisable on what
        /// stops being so.</summary>
        public void SetActive(bool value)
        {
            if (value == self) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        void Propagate(bool active)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (active) b.Enable(); else b.Disable();
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.self) child.gameObject.Propagate(active);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour b) b.Enable();
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position here is only the parent's position plus the local offset, ignoring
            // parent rotation and scale, unlike Unity, which applies the parent's full transform.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        /// <summary>Approximate: within 1e-5 of each other. Equals is exact.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    /// <summary>A blank image: no pixels are drawn here.</summary>
    public class Sprite : Object { }

    /// <summary>A blank clip: no sound is played here.</summary>
    public class AudioClip : Object { }

    /// <summary>Plays nothing aloud: a played clip counts as playing until Stop.</summary>
    public sealed class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Log("play " + clip?.name + (loop ? " looped" : "") + " at volume " + volume);
        }

        public void Stop() { isPlaying = false; }
    }

    public sealed class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Engine.Log(gameObject.name + " animator " + name + " = " + value);
        }

        public void SetTrigger(string name) { Engine.Log(gameObject.name + " animator trigger " + name); }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        static void Set(string key, object value)
        {
            values[key] = value;
            Engine.Log("PlayerPrefs " + key + " = " + value);
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 1/60 here, so Run(2f) always gives 120 frames, unlike Unity, where deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>The upper bound is exclusive.</summary>
        public static int Range(int minInclusive, int maxExclusive) { return source.Next(minInclusive, maxExclusive); }
    }

    /// <summary>Records what was asked of the device, so a run and a test can see it.</summary>
    public static class Application
    {
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested { get; internal set; }

        /// <summary>The bundle identifier that the player settings would give.</summary>
        public static string identifier { get { return "com.example.mainmenu"; } }

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Engine.Log("open URL " + url);
        }

        /// <summary>
        /// Only sets a flag, which Program's input loop checks before reading the next line;
        /// Unity's Quit ends the running player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            Engine.Log("quit");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here, unlike Unity, where RangeAttribute keeps min and max for
        /// the inspector.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Component
    {
        public string text { get; set; } = "";
    }

    public class Slider : Component
    {
        float current;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        /// <summary>A new value calls onValueChanged, as dragging the slider does.</summary>
        public float value
        {
            get { return current; }
            set
            {
                // No clamping here, unlike Unity's Slider, which clamps value to its minValue and
                // maxValue (0 to 1 by default) before storing it or firing onValueChanged.
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>No scene file exists to load: each load is recorded as "index mode".</summary>
    public static class SceneManager
    {
        public static readonly List<string> loaded = new List<string>();

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            loaded.Add(sceneBuildIndex + " " + mode);
            Engine.Log("load scene " + sceneBuildIndex + " " + mode);
        }
    }
}
