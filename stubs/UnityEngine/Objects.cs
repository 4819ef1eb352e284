// Stand-in for the Unity engine: objects, components and the frame loop (no rendering).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool gone;
        internal virtual bool dead => gone;

        //a destroyed object equals null, as in Unity
        static bool Alive(Object o) => (object)o != null && !o.dead;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unity copies the whole hierarchy and points references at the copies; this copies
            // only the top object's components, each one shallowly, so children are left behind
            // and fields naming the original's components still name them.
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Skip(1))
            {
                copy.Add((Component)component.MemberwiseClone());
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here, and a component passed in is ignored, whereas
            // Unity would remove that component.
            if (obj is GameObject o) Engine.dying.Add(o);
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Objects().SelectMany(o => o.components.OfType<T>()).ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// SetActive sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(o => o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects().FirstOrDefault(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool dead => gameObject.gone;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        //calls a script's own message (Awake, Start, Update, OnTriggerEnter2D...) where it has one
        internal void Send(string message, object argument = null)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);
        }
    }

    //rotation is about z only: a child keeps its place under its parent and follows it
    public class Transform : Component
    {
        Vector3 place;
        float angle;
        public Vector3 localScale = Vector3.one;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => place;
            set
            {
                foreach (var child in children) child.position += value - place;
                place = value;
            }
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0f, 0f, angle);
            set
            {
                float turn = value.angle - angle, radians = turn * Mathf.PI / 180f;
                foreach (var child in children)
                {
                    Vector3 d = child.place - place;
                    child.position = place + new Vector3(d.x * MathF.Cos(radians) - d.y * MathF.Sin(radians), d.x * MathF.Sin(radians) + d.y * MathF.Cos(radians), d.z);
                    child.rotation = Quaternion.Euler(0f, 0f, child.angle + turn);
                }
                angle = value.angle;
            }
        }

        public Vector3 up => new Vector3(-MathF.Sin(angle * Mathf.PI / 180f), MathF.Cos(angle * Mathf.PI / 180f), 0f);
        public Vector3 right => new Vector3(MathF.Cos(angle * Mathf.PI / 180f), MathF.Sin(angle * Mathf.PI / 180f), 0f);
        public Vector3 forward => new Vector3(0f, 0f, 1f);

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    //the host side: what Unity's player does for the example and the tests
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> pressed = new HashSet<string>();
        public static Vector3 mouse;
        public static bool quit;
        public static string scene;
        internal static string nextScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> dying = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        //the active objects of the loaded scene
        public static IEnumerable<GameObject> Objects() => objects.Where(o => o.activeInHierarchy);

        //an object kept out of the scene, to be instantiated
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        //one frame, in Unity's order
        public static void Step()
        {
            Time.time += Time.deltaTime;
            if (nextScene != null)
            {
                foreach (var o in objects) o.gone = true;
                objects.Clear();
                touching.Clear();
                scene = nextScene;
                nextScene = null;
                scenes[scene]();
            }
            var scripts = Objects().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var script in scripts)
            {
                if (!script.started && script.enabled && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    script.Send("Start");
                }
            }
            foreach (var script in scripts)
            {
                if (script.started && script.enabled && script.gameObject.activeInHierarchy) script.Send("Update");
            }
            Physics();
            for (int i = 0; i < dying.Count; i++)
            {
                var o = dying[i];
                if (o.gone) continue;
                foreach (var script in o.components.OfType<MonoBehaviour>()) script.Send("OnDestroy");
                o.gone = true;
                objects.Remove(o);
                dying.AddRange(o.transform.children.Select(child => child.gameObject));
                o.transform.SetParent(null);
            }
            dying.Clear();
            pressed.Clear();
        }

        //trigger and collision messages for each overlapping pair where one of the two moves
        static void Physics()
        {
            var all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (((Vector2)(a.transform.position - b.transform.position)).magnitude >= a.size + b.size) continue;
                    now.Add((a, b));
                    bool enter = !touching.Contains((a, b));
                    // Unlike Unity, this never sends OnTriggerExit2D, OnCollisionStay2D or
                    // OnCollisionExit2D; a pair that separates is simply left out of the next
                    // frame's set.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (enter) Tell(a, "OnTriggerEnter2D", b);
                        Tell(a, "OnTriggerStay2D", b);
                    }
                    else if (enter)
                    {
                        Tell(a, "OnCollisionEnter2D", b);
                    }
                }
            }
            touching = now;
        }

        //to the scripts of both objects, disabled ones too
        static void Tell(Collider2D a, string message, Collider2D b)
        {
            foreach (var (to, other) in new[] { (a, b), (b, a) })
            {
                foreach (var script in to.gameObject.components.OfType<MonoBehaviour>())
                    script.Send(message, message == "OnCollisionEnter2D" ? new Collision2D { gameObject = other.gameObject } : other);
            }
        }

        internal static IEnumerable<CircleCollider2D> Colliders() => Objects().SelectMany(o => o.components.OfType<CircleCollider2D>());
    }
}
