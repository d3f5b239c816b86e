// Stand-in for the Unity engine's objects and player loop: GameObjects, components and the messages the
// engine sends them. A host builds a scene in code, runs frames with Engine.Frame and quits with
// Application.Quit. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null;

        // Nothing is rendered, so there is nothing to free.
        public static void DestroyImmediate(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object =>
            original is Material material ? (T)(Object)new Material(material) : (T)original.MemberwiseClone();
    }

    public class ScriptableObject : Object { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Active objects only, this one included.</summary>
        public T[] GetComponentsInChildren<T>() =>
            gameObject.activeInHierarchy ? InChildren<T>(transform).ToArray() : Array.Empty<T>();

        static IEnumerable<T> InChildren<T>(Transform t) =>
            t.gameObject.components.OfType<T>().Concat(t.children.Where(c => c.gameObject.activeSelf).SelectMany(InChildren<T>));
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>Calls a message by name, private ones too; outside play mode only [ExecuteInEditMode]
        /// scripts get it. What the script throws is logged and the frame goes on.</summary>
        internal void Send(string message)
        {
            if (!Application.isPlaying && !GetType().IsDefined(typeof(ExecuteInEditMode), true)) return;
            try
            {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<(IEnumerator routine, int frame, float until)> routines = new();

        /// <summary>Runs the routine to its first yield at once, then on from the frames it waits for.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            routines.Add((routine, Time.frameCount, routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0));
        }

        internal void Resume(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                var ready = endOfFrame
                    ? r.routine.Current is WaitForEndOfFrame
                    : r.routine.Current is not WaitForEndOfFrame && r.frame < Time.frameCount && Time.time >= r.until;
                if (ready && routines.Remove(r)) StartCoroutine(r.routine);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new();
        internal readonly List<Component> components = new();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public int layer;

        /// <summary>A Transform type among the components (RectTransform) takes the place of the plain one.</summary>
        public GameObject(string name = null, params Type[] components)
        {
            this.name = name;
            foreach (var type in components.Prepend(typeof(Transform))) AddComponent(type);
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            // The engine deserializes a serialized string as "", never null.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(string) && field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    field.SetValue(component, "");
            }
            if (activeInHierarchy && component is Behaviour behaviour) behaviour.Send("OnEnable");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Runs OnEnable or OnDisable on what this changes; deactivating stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) Notify(value);
        }

        void Notify(bool active)
        {
            foreach (var behaviour in components.OfType<Behaviour>().Where(b => b.enabled).ToList())
            {
                if (!active && behaviour is MonoBehaviour mono) mono.routines.Clear();
                behaviour.Send(active ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf) child.gameObject.Notify(active);
            }
        }
    }

    /// <summary>The engine's side of the player loop, for the host that runs the scene.</summary>
    public static class Engine
    {
        internal static readonly List<Func<bool>> tweens = new();

        /// <summary>One frame of the given real seconds: Start once, Update, coroutines, LateUpdate, tweens,
        /// end-of-frame coroutines, on active, enabled scripts.</summary>
        public static void Frame(float seconds = 1 / 60f)
        {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in Live()) b.Send("Update");
            foreach (var b in Live()) b.Resume(false);
            foreach (var b in Live()) b.Send("LateUpdate");
            foreach (var tween in tweens.ToList())
            {
                if (!tween()) tweens.Remove(tween);
            }
            foreach (var b in Live()) b.Resume(true);
            Input.Clear();
        }

        public static void Frames(int count, float seconds = 1 / 60f)
        {
            for (var i = 0; i < count; i++) Frame(seconds);
        }

        /// <summary>An empty scene, the clock and settings back at their start.</summary>
        public static void Reset()
        {
            GameObject.scene.Clear();
            tweens.Clear();
            Input.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Application.isPlaying = true;
        }

        internal static List<MonoBehaviour> Live() => GameObject.scene.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
    }
}
