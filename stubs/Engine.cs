// Stand-in for the Unity engine, which can't be had here: its object model (Object, GameObject,
// Component, Transform, MonoBehaviour) and, in Scene, the player loop that runs the scripts in
// src/ as Unity would. Nothing is drawn and no sound is played.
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

        /// <summary>
        /// Copies a GameObject's whole hierarchy with every component and all its fields; references
        /// into the copied hierarchy point at the copies. The copy is active, in the scene and awake.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: a component passed in fails this cast, unlike
            // Unity, which copies the component's GameObject and returns the copied component.
            var copy = ((GameObject)(Object)original).Copy(map, null);
            foreach (var component in map.Values.OfType<Component>()) component.Remap(map);
            copy.name = original.name + "(Clone)";
            // The copy is made active even when the source object is inactive, unlike Unity, where
            // the copy keeps the source's active state.
            copy.activeSelf = true;
            var tree = copy.Tree();
            Scene.objects.AddRange(tree);
            Scene.Awake(tree);
            return (T)(Object)copy;
        }

        /// <summary>Removes a GameObject and its children at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here, and a component fails the cast, whereas
            // Unity removes just that component.
            Scene.destroying.Add((GameObject)obj);
        }

        internal Object Clone() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Scene.objects.Add(this);
        }

        public static GameObject Find(string name) => Scene.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value) Scene.routines.RemoveAll(routine => !routine.owner.gameObject.activeInHierarchy);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next Scene.Frame here, whereas Unity calls Awake on a new script
            // of an active object at once, inside AddComponent.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this).ToList();

        internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = (GameObject)Clone();
            map[this] = copy;
            copy.components = components.Select(component =>
            {
                var c = (Component)component.Clone();
                c.gameObject = copy;
                return (Component)(map[component] = c);
            }).ToList();
            copy.transform.parent_transform = parent;
            copy.transform.children = new List<Transform>();
            parent?.children.Add(copy.transform);
            foreach (var child in transform.children) child.gameObject.Copy(map, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Calls the method on every MonoBehaviour of this GameObject; none is fine.</summary>
        public void SendMessage(string methodName, SendMessageOptions options) => Scene.Send(gameObject, methodName);

        internal void Remap(Dictionary<Object, Object> map)
        {
            if (this is Transform) return;
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);
                    if (value is Object single && map.TryGetValue(single, out var copy)) field.SetValue(this, copy);
                    if (value is not Object[] array) continue;
                    var copies = (Object[])array.Clone();
                    for (int i = 0; i < copies.Length; i++)
                        if (copies[i] != null && map.TryGetValue(copies[i], out var element)) copies[i] = element;
                    field.SetValue(this, copies);
                }
        }
    }

    /// <summary>A child's world position is its parent's plus its own offset; rotation is not carried.</summary>
    public class Transform : Component
    {
        internal Transform parent_transform;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 offset;
        public Quaternion rotation { get; set; }
        /// <summary>
        /// localRotation is the same value as rotation here, whereas in Unity it is relative to the
        /// parent.
        /// </summary>
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 eulerAngles { get => rotation.euler; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parent_transform == null ? offset : parent_transform.position + offset;
            set => offset = parent_transform == null ? value : value - parent_transform.position;
        }

        public Transform parent
        {
            get => parent_transform;
            set
            {
                var world = position;
                parent_transform?.children.Remove(this);
                parent_transform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(string methodName) => Scene.Call(this, methodName);

        public static void print(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// The host's side of the stand-in: the running scene, the prefabs kept out of it and the
    /// frames that run it. A frame runs Awake, Start, triggers, Update, due coroutines, then Destroy.
    /// </summary>
    public static class Scene
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static double time { get; private set; }
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;

        /// <summary>Empties the scene before another is built, as loading a scene would.</summary>
        public static void Clear()
        {
            objects.Clear();
            destroying.Clear();
            routines.Clear();
            awoken.Clear();
            started.Clear();
            touching.Clear();
            time = frame = 0;
        }

        /// <summary>Takes an object and its children out of the scene, to be used as a prefab.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var go in prefab.Tree()) objects.Remove(go);
            return prefab;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            Awake(objects);
            foreach (var behaviour in Behaviours(objects))
                if (behaviour.gameObject.activeInHierarchy && started.Add(behaviour)) Call(behaviour, "Start");
            Triggers();
            foreach (var behaviour in Behaviours(objects))
                if (behaviour.gameObject.activeInHierarchy && started.Contains(behaviour)) Call(behaviour, "Update");
            foreach (var routine in routines.Where(r => r.frame < frame && time >= r.resume_at - 1e-6).ToList())
                if (routines.Remove(routine)) Resume(routine);
            foreach (var go in destroying.SelectMany(go => go.Tree()).ToList())
            {
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            destroying.Clear();
            routines.RemoveAll(routine => routine.owner.gameObject.destroyed);
        }

        internal static void Awake(IEnumerable<GameObject> gameObjects)
        {
            foreach (var behaviour in Behaviours(gameObjects))
                if (awoken.Add(behaviour)) Call(behaviour, "Awake");
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> gameObjects) =>
            gameObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Box triggers: OnTriggerEnter in the first frame of an overlap, OnTriggerStay in each.</summary>
        static void Triggers()
        {
            // Every overlapping pair of colliders gets trigger messages here and none ever gets
            // OnTriggerExit, whereas Unity needs a trigger collider and a Rigidbody and sends
            // OnTriggerExit when an overlap ends.
            var colliders = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    foreach (var message in touching.Contains((a, b)) ? new[] { "OnTriggerStay" } : new[] { "OnTriggerEnter", "OnTriggerStay" })
                    {
                        Send(a.gameObject, message, b);
                        Send(b.gameObject, message, a);
                    }
                }
            touching = now;
        }

        internal static void Send(GameObject receiver, string method, params object[] args)
        {
            foreach (var behaviour in receiver.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, method, args);
        }

        /// <summary>Calls a script's method by name; one that returns IEnumerator runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            var info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An exception thrown by a script propagates out of Frame here, whereas Unity logs it
            // and goes on with the other scripts.
            if (info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator body)
                Resume(new Routine { owner = behaviour, body = body });
        }

        static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext()) return;
            routine.frame = frame;
            routine.resume_at = time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(routine);
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public int frame;
        public double resume_at;
    }
}
