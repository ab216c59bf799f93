// Stand-in for the Unity engine (UnityEngine): objects, components and the scene tree.
// Only the members that the game's scripts and the example call; no rendering.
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
        internal bool dead;
        internal virtual bool Dead => dead;

        public static implicit operator bool(Object o) => !(o is null) && !o.Dead;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, t => { t.position = position; t.rotation = rotation; });

        /// <summary>Copies the original's hierarchy and its components' fields; references inside the original point at the copies.</summary>
        static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(Tree(original), map);
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                            f.SetValue(c, mapped);
            if (parent) root.transform.SetParent(parent, false);
            else PlayerLoop.roots.Add(root);
            place?.Invoke(root.transform);
            PlayerLoop.Wake(root);
            return (T)map[original];
        }

        internal static GameObject Tree(Object o) => o as GameObject ?? ((Component)o).gameObject;

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { activeSelf = source.activeSelf, layer = source.layer, tag = source.tag };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                copy.awoken = copy.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) PlayerLoop.destroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object obj) => Tree(obj).keep = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.Active().OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public bool activeSelf { get; internal set; } = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && !dead && (transform.parent ? transform.parent.gameObject.activeInHierarchy : PlayerLoop.roots.Contains(this));

        public GameObject(string name = "GameObject") : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (inScene) PlayerLoop.roots.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            PlayerLoop.Wake(this);
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeSelf;
            activeSelf = value;
            if (value && !was) PlayerLoop.Wake(this);
        }

        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => PlayerLoop.Components(this).OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        internal override bool Dead => dead || gameObject.Dead;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component { }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> waiting;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (PlayerLoop.Step(c)) PlayerLoop.coroutines.Add(c);
            return c;
        }

        /// <summary>The player loop drops a coroutine that has no owner.</summary>
        public void StopCoroutine(Coroutine routine) => routine.owner = null;
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentTransform ? parentTransform.position + localPosition : localPosition;
            set => localPosition = parentTransform ? value - parentTransform.position : value;
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            if (parentTransform) parentTransform.children.Remove(this);
            else PlayerLoop.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent) newParent.children.Add(this);
            else PlayerLoop.roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
