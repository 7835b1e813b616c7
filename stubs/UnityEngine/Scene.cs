// Plain stand-in for the Unity engine, which can't run here: the scene, the player loop and the
// inspector, with only the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name and none of its children, unlike Unity, which
            // appends "(Clone)" and copies the whole hierarchy. Components are copied member by
            // member, so their reference fields still point where the original's did.
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.components.Clear();
            foreach (Component component in original.components)
                copy.Attach((Component)component.MemberwiseClone());
            copy.transform.parent = null;
            copy.SetActive(original.activeSelf);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    /// <summary>
    /// The rotation is kept as the forward and up directions.
    /// </summary>
    public class Transform : Component
    {
        /// <summary>
        /// Positions here are world positions that ignore the parent, unlike Unity, where moving a
        /// parent moves its children.
        /// </summary>
        public Vector3 position;
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 up = new Vector3(0, 1, 0);
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, body = routine });

        public void Invoke(string methodName, float time) =>
            Engine.Run(new Engine.Routine { owner = this, body = Delay(methodName, time), invoke = true });

        public void CancelInvoke() => Engine.routines.RemoveAll(r => r.owner == this && r.invoke);

        IEnumerator Delay(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Send(methodName);
        }

        internal void Send(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame { }

    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool invoke, endOfFrame;
            public int frame;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static int _frame;

        /// <summary>
        /// Start once, Update, then the due coroutines and Invokes, WaitForEndOfFrame ones last.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            _frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
                behaviour.Send("Update");
            Resume(false);
            Resume(true);
        }

        /// <summary>
        /// Empties the scene: objects, coroutines, invokes and time.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            _frame = 0;
            Time.time = 0;
        }

        /// <summary>
        /// Sets a serialized field by name, as a scene file does through the inspector.
        /// </summary>
        public static T Set<T>(this T component, string field, object value) where T : Component
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
            return component;
        }

        internal static void Run(Routine routine)
        {
            if (!routine.body.MoveNext()) return;
            object current = routine.body.Current;
            routine.endOfFrame = current is WaitForEndOfFrame;
            routine.frame = routine.endOfFrame ? _frame : _frame + 1;
            routine.time = current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            routines.Add(routine);
        }

        static void Resume(bool endOfFrame)
        {
            // Routines here resume even after their owner's object is deactivated, unlike Unity,
            // which stops a GameObject's coroutines when it is deactivated.
            foreach (Routine routine in routines.Where(r => r.endOfFrame == endOfFrame && r.frame <= _frame && r.time <= Time.time).ToList())
                if (routines.Remove(routine)) Run(routine);
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent { }
}
